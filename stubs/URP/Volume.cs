// Stand-in for the render pipeline's volumes (UnityEngine.Rendering, Unity's Core RP package; Unity is not
// available here): a profile holds its effect components and their values; nothing is rendered.
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
	[System.Serializable]
	public class VolumeParameter<T>
	{
		public T value;
	}

	public class ColorParameter : VolumeParameter<Color> { }

	public class ClampedFloatParameter : VolumeParameter<float> { }

	public class VolumeComponent : ScriptableObject
	{
		public bool active = true;
	}

	public class VolumeProfile : ScriptableObject
	{
		public List<VolumeComponent> components = new List<VolumeComponent>();

		public bool TryGet<T>(out T component) where T : VolumeComponent
		{
			component = components.Find(c => c is T) as T;
			return component != null;
		}
	}

	public class Volume : MonoBehaviour
	{
		public VolumeProfile sharedProfile;
		private VolumeProfile _profile;

		/// <summary>As Unity: the first read makes this volume its own copy of the shared profile, effects included.</summary>
		public VolumeProfile profile
		{
			get
			{
				if (_profile == null)
				{
					_profile = ScriptableObject.CreateInstance<VolumeProfile>();
					if (sharedProfile != null) _profile.components = sharedProfile.components.ConvertAll(c => Instantiate(c));
				}
				return _profile;
			}
			set => _profile = value;
		}
	}
}
