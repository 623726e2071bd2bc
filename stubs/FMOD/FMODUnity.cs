// Stand-in for FMOD's Unity integration (FMOD is not available here): the RuntimeManager hands out
// instances, buses and banks of the stand-in device (FMOD.StandIn.Device); nothing is played.
using System;
using FMOD.StandIn;
using FMOD.Studio;
using UnityEngine;

namespace FMODUnity
{
	public class EventNotFoundException : Exception
	{
		public EventNotFoundException(string path) : base("[FMOD] Event not found: " + path) { }
	}

	public static class RuntimeManager
	{
		public static FMOD.Studio.System StudioSystem => default;
		public static FMOD.System CoreSystem => default;

		public static EventInstance CreateInstance(string path)
		{
			if (string.IsNullOrEmpty(path)) throw new EventNotFoundException(path);
			return new EventInstance(Device.Create(path).Handle);
		}

		public static Bus GetBus(string path) => new Bus(Device.BusHandle(path));

		public static void LoadBank(string bankName, bool loadSamples = false) => Device.LoadedBanks.Add(bankName);
		public static void UnloadBank(string bankName) => Device.LoadedBanks.Remove(bankName);

		/// <summary>The instance follows the object: its 3D attributes are taken from the object's transform.</summary>
		public static void AttachInstanceToGameObject(EventInstance instance, GameObject gameObject)
		{
			FmodEvent e = Device.Find(instance.handle);
			if (e == null) return;
			e.AttachedTo = gameObject;
			e.Attributes = gameObject.transform.To3DAttributes();
		}
	}

	public static class RuntimeUtils
	{
		public static FMOD.VECTOR ToFMODVector(this Vector3 v) => new FMOD.VECTOR { x = v.x, y = v.y, z = v.z };

		public static FMOD.ATTRIBUTES_3D To3DAttributes(this Transform transform) => new FMOD.ATTRIBUTES_3D
		{
			position = transform.position.ToFMODVector(),
			forward = transform.forward.ToFMODVector(),
			up = transform.up.ToFMODVector(),
		};
	}
}
