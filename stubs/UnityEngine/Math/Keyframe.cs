// Stand-in for Unity's Keyframe (UnityEngine is not available here): real maths, only the members the project uses.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Keyframe
    {
        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }

        public float time { get; set; }
        public float value { get; set; }
        public float inTangent { get; set; }
        public float outTangent { get; set; }

        public override string ToString() => FormattableString.Invariant($"Keyframe(time:{time}, value:{value}, in:{inTangent}, out:{outTangent})");
    }
}
