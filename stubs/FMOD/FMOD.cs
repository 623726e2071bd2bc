// Stand-in for the FMOD core API (FMOD is not available here): results, sound modes and Sound handles
// kept by the stand-in device (FMOD.StandIn.Device); nothing is played.
using System;
using System.Runtime.InteropServices;

namespace FMOD
{
	public enum RESULT { OK, ERR_EVENT_NOTFOUND, ERR_INVALID_HANDLE, ERR_INVALID_PARAM }

	[Flags]
	public enum MODE : uint { DEFAULT = 0, LOOP_NORMAL = 0x2, CREATECOMPRESSEDSAMPLE = 0x200, NONBLOCKING = 0x10000 }

	public struct VECTOR { public float x, y, z; }

	public struct ATTRIBUTES_3D { public VECTOR position, velocity, forward, up; }

	[StructLayout(LayoutKind.Sequential)]
	public struct CREATESOUNDEXINFO { public int cbsize; }

	public struct Sound
	{
		public IntPtr handle;
		public Sound(IntPtr ptr) { handle = ptr; }
		public RESULT release() => StandIn.Device.Sounds.Remove(handle) ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
	}

	/// <summary>The core system: sounds made from the name in a loaded audio table.</summary>
	public struct System
	{
		public RESULT createSound(IntPtr name_or_data, MODE mode, ref CREATESOUNDEXINFO exinfo, out Sound sound)
		{
			sound = new Sound(StandIn.Device.NewHandle());
			StandIn.Device.Sounds[sound.handle] = Marshal.PtrToStringUTF8(name_or_data);
			return RESULT.OK;
		}
	}
}
