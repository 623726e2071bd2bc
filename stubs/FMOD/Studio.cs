// Stand-in for the FMOD Studio API (FMOD is not available here): event instances, descriptions, buses,
// parameters and programmer-sound callbacks keep their state in the stand-in device; nothing is played.
using System;
using System.Runtime.InteropServices;
using FMOD.StandIn;

namespace FMOD.Studio
{
	public enum STOP_MODE { ALLOWFADEOUT, IMMEDIATE }
	public enum PLAYBACK_STATE { PLAYING, SUSTAINING, STOPPED, STARTING, STOPPING }

	[Flags]
	public enum EVENT_CALLBACK_TYPE : uint { CREATE_PROGRAMMER_SOUND = 0x80, DESTROY_PROGRAMMER_SOUND = 0x100, DESTROYED = 0x200, ALL = 0xFFFFFFFF }

	public delegate RESULT EVENT_CALLBACK(EVENT_CALLBACK_TYPE type, IntPtr _event, IntPtr parameters);

	public struct PARAMETER_ID { public uint data1, data2; }
	public struct PARAMETER_DESCRIPTION { public string name; public PARAMETER_ID id; }

	[StructLayout(LayoutKind.Sequential)]
	public struct PROGRAMMER_SOUND_PROPERTIES { public IntPtr name; public IntPtr sound; public int subsoundIndex; }

	public struct SOUND_INFO { public IntPtr name_or_data; public MODE mode; public CREATESOUNDEXINFO exinfo; public int subsoundindex; }

	public struct EventDescription
	{
		public IntPtr handle;
		public EventDescription(IntPtr ptr) { handle = ptr; }
		public RESULT getPath(out string path) => (path = Device.PathOf(handle)) != null ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
		public RESULT getParameterDescriptionByName(string name, out PARAMETER_DESCRIPTION parameter) => Device.Describe(name, out parameter);
	}

	public struct EventInstance
	{
		public IntPtr handle;
		public EventInstance(IntPtr ptr) { handle = ptr; }

		private FmodEvent Event => Device.Find(handle);
		private RESULT Do(Action<FmodEvent> action)
		{
			FmodEvent e = Event;
			if (e == null) return RESULT.ERR_INVALID_HANDLE;
			action(e);
			return RESULT.OK;
		}

		public bool isValid() => Event != null;
		public RESULT start() => Do(e => e.Start());
		/// <summary>
		/// The stop mode is ignored in this stub: the event stops at once. In FMOD, ALLOWFADEOUT
		/// lets it fade out through the STOPPING state first.
		/// </summary>
		public RESULT stop(STOP_MODE mode) => Do(e => e.Stop());
		public RESULT release() => Do(e => e.Release());
		public RESULT getDescription(out EventDescription description)
		{
			description = new EventDescription(handle);
			return isValid() ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
		}
		public RESULT getPlaybackState(out PLAYBACK_STATE state)
		{
			state = Event?.State ?? PLAYBACK_STATE.STOPPED;
			return isValid() ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
		}
		/// <summary>
		/// The ignoreseekspeed argument is ignored in this stub: the value is stored as given. In
		/// FMOD, a parameter with a seek speed moves towards the value gradually unless
		/// ignoreseekspeed is true.
		/// </summary>
		public RESULT setParameterByID(PARAMETER_ID id, float value, bool ignoreseekspeed = false) => Do(e => e.Parameters[Device.NameOf(id)] = value);
		public RESULT getParameterByID(PARAMETER_ID id, out float value)
		{
			value = 0f;
			FmodEvent e = Event;
			if (e == null) return RESULT.ERR_INVALID_HANDLE;
			e.Parameters.TryGetValue(Device.NameOf(id), out value);
			return RESULT.OK;
		}
		public RESULT setParameterByName(string name, float value, bool ignoreseekspeed = false) => Do(e => e.Parameters[name] = value);
		public RESULT set3DAttributes(ATTRIBUTES_3D attributes) => Do(e => e.Attributes = attributes);
		public RESULT setUserData(IntPtr userdata) => Do(e => e.UserData = userdata);
		public RESULT getUserData(out IntPtr userdata)
		{
			userdata = Event?.UserData ?? IntPtr.Zero;
			return isValid() ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
		}
		public RESULT setCallback(EVENT_CALLBACK callback, EVENT_CALLBACK_TYPE callbackmask = EVENT_CALLBACK_TYPE.ALL) => Do(e => { e.Callback = callback; e.CallbackMask = callbackmask; });
	}

	public struct Bus
	{
		public IntPtr handle;
		public Bus(IntPtr ptr) { handle = ptr; }
		public RESULT setVolume(float volume) { Device.Buses[Device.PathOf(handle)] = volume; return RESULT.OK; }
		/// <summary>
		/// The stop mode is ignored here too: the bus's routed events stop at once, with no
		/// fade-out.
		/// </summary>
		public RESULT stopAllEvents(STOP_MODE mode) { Device.StopBus(Device.PathOf(handle)); return RESULT.OK; }
	}

	/// <summary>The Studio system: global parameters and the audio tables of the loaded banks.</summary>
	public struct System
	{
		public RESULT getParameterDescriptionByName(string name, out PARAMETER_DESCRIPTION parameter) => Device.Describe(name, out parameter);
		public RESULT getParameterByID(PARAMETER_ID id, out float value)
		{
			Device.Globals.TryGetValue(Device.NameOf(id) ?? "", out value);
			return RESULT.OK;
		}
		public RESULT setParameterByID(PARAMETER_ID id, float value, bool ignoreseekspeed = false)
		{
			string name = Device.NameOf(id);
			if (name == null) return RESULT.ERR_INVALID_PARAM;
			Device.Globals[name] = value;
			return RESULT.OK;
		}
		public RESULT getSoundInfo(string key, out SOUND_INFO info) => Device.SoundInfo(key, out info);
	}
}
