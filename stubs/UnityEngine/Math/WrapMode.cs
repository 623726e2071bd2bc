// Stand-in for Unity's WrapMode (UnityEngine is not available here): real maths, only the members the project uses.
namespace UnityEngine
{
    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Clamp = 1,
        Loop = 2,
        PingPong = 4,
        ClampForever = 8,
    }
}
