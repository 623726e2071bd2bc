// Stand-in for Unity's LookAtConstraint (UnityEngine.Animations; Unity is not available here): the
// sources are held, nothing is turned.
using System.Collections.Generic;

namespace UnityEngine.Animations
{
	public struct ConstraintSource
	{
		public Transform sourceTransform { get; set; }
		public float weight { get; set; }
	}

	public class LookAtConstraint : Behaviour
	{
		private readonly List<ConstraintSource> _sources = new List<ConstraintSource>();

		public int AddSource(ConstraintSource source) { _sources.Add(source); return _sources.Count - 1; }
		public ConstraintSource GetSource(int index) => _sources[index];
		public void SetSource(int index, ConstraintSource source) => _sources[index] = source;
	}
}
