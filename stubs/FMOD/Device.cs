// Stand-in only (FMOD is not available here): the audio device behind the FMOD stand-in. It keeps every
// event instance with its playback state, parameters, 3D attributes and programmer sound, the bus
// volumes, the global parameters and the loaded banks with their audio tables; nothing is played.
// Events play until they are stopped; a released event is destroyed once it is stopped, as in FMOD.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using FMOD.Studio;

namespace FMOD.StandIn
{
	/// <summary>One event instance as the device holds it.</summary>
	public sealed class FmodEvent
	{
		private IntPtr _sound;

		internal FmodEvent(string path, IntPtr handle) { Path = path; Handle = handle; }

		public string Path { get; }
		public IntPtr Handle { get; }
		public PLAYBACK_STATE State { get; private set; } = PLAYBACK_STATE.STOPPED;
		public int Starts { get; private set; }
		public bool Released { get; private set; }
		public bool Destroyed { get; private set; }
		public Dictionary<string, float> Parameters { get; } = new Dictionary<string, float>();
		public ATTRIBUTES_3D Attributes { get; internal set; }
		public UnityEngine.GameObject AttachedTo { get; internal set; }
		internal IntPtr UserData;
		internal EVENT_CALLBACK Callback;
		internal EVENT_CALLBACK_TYPE CallbackMask;

		/// <summary>The audio table key of the programmer sound the event plays now, if any.</summary>
		public string ProgrammerSound => _sound != IntPtr.Zero && Device.Sounds.TryGetValue(_sound, out string key) ? key : null;

		internal void Start()
		{
			if (State == PLAYBACK_STATE.PLAYING) EndSound();
			State = PLAYBACK_STATE.PLAYING;
			Starts++;
			_sound = WithProperties(EVENT_CALLBACK_TYPE.CREATE_PROGRAMMER_SOUND, IntPtr.Zero);
		}

		internal void Stop()
		{
			if (State == PLAYBACK_STATE.STOPPED) return;
			State = PLAYBACK_STATE.STOPPED;
			EndSound();
			if (Released) Destroy();
		}

		internal void Release()
		{
			Released = true;
			if (State == PLAYBACK_STATE.STOPPED) Destroy();
		}

		private void Destroy()
		{
			Destroyed = true;
			Raise(EVENT_CALLBACK_TYPE.DESTROYED, IntPtr.Zero);
			Device.Live.Remove(Handle);
		}

		private void EndSound()
		{
			if (_sound == IntPtr.Zero) return;
			WithProperties(EVENT_CALLBACK_TYPE.DESTROY_PROGRAMMER_SOUND, _sound);
			_sound = IntPtr.Zero;
		}

		/// <summary>Hands the callback a programmer-sound block in unmanaged memory, as FMOD does; gives back the sound it holds after.</summary>
		private IntPtr WithProperties(EVENT_CALLBACK_TYPE type, IntPtr sound)
		{
			if (Callback == null || (CallbackMask & type) == 0) return IntPtr.Zero;
			IntPtr block = Marshal.AllocHGlobal(Marshal.SizeOf<PROGRAMMER_SOUND_PROPERTIES>());
			try
			{
				Marshal.StructureToPtr(new PROGRAMMER_SOUND_PROPERTIES { sound = sound }, block, false);
				Raise(type, block);
				return Marshal.PtrToStructure<PROGRAMMER_SOUND_PROPERTIES>(block).sound;
			}
			finally { Marshal.FreeHGlobal(block); }
		}

		private void Raise(EVENT_CALLBACK_TYPE type, IntPtr parameters)
		{
			if (Callback != null && (CallbackMask & type) != 0) Callback(type, Handle, parameters);
		}
	}

	public static class Device
	{
		private static long _nextHandle;
		private static readonly List<FmodEvent> _events = new List<FmodEvent>();
		private static readonly Dictionary<IntPtr, string> _busPaths = new Dictionary<IntPtr, string>();
		private static readonly List<string> _parameterNames = new List<string>();
		private static readonly Dictionary<string, string[]> _audioTables = new Dictionary<string, string[]>();
		private static readonly Dictionary<string, IntPtr> _keyNames = new Dictionary<string, IntPtr>();
		private static readonly Dictionary<string, string> _routes = new Dictionary<string, string>();
		internal static readonly Dictionary<IntPtr, FmodEvent> Live = new Dictionary<IntPtr, FmodEvent>();
		internal static readonly Dictionary<IntPtr, string> Sounds = new Dictionary<IntPtr, string>();

		/// <summary>Every event instance created since the last Reset, in order.</summary>
		public static IReadOnlyList<FmodEvent> Events => _events;
		/// <summary>Bus volumes by path ("bus:/Master/SFX"), as last set.</summary>
		public static Dictionary<string, float> Buses { get; } = new Dictionary<string, float>();
		/// <summary>Global parameter values by name.</summary>
		public static Dictionary<string, float> Globals { get; } = new Dictionary<string, float>();
		public static HashSet<string> LoadedBanks { get; } = new HashSet<string>();

		/// <summary>The last instance created for the path, or null.</summary>
		public static FmodEvent Last(string path) => _events.LastOrDefault(e => e.Path == path);

		/// <summary>What a bank's audio table holds: the keys of the programmer sounds it provides.</summary>
		public static void AudioTable(string bank, params string[] keys) => _audioTables[bank] = keys;

		/// <summary>Sends an event's output to a bus, as the Studio project's mixer does.</summary>
		public static void Route(string eventPath, string busPath) => _routes[eventPath] = busPath;

		public static void Reset()
		{
			foreach (IntPtr p in _keyNames.Values) Marshal.FreeCoTaskMem(p);
			_keyNames.Clear(); _events.Clear(); _busPaths.Clear(); _parameterNames.Clear(); _audioTables.Clear(); _routes.Clear();
			Live.Clear(); Sounds.Clear(); Buses.Clear(); Globals.Clear(); LoadedBanks.Clear();
		}

		internal static IntPtr NewHandle() => new IntPtr(++_nextHandle);

		internal static FmodEvent Create(string path)
		{
			var e = new FmodEvent(path, NewHandle());
			_events.Add(e);
			Live[e.Handle] = e;
			return e;
		}

		internal static FmodEvent Find(IntPtr handle) => Live.TryGetValue(handle, out FmodEvent e) ? e : null;

		internal static IntPtr BusHandle(string path)
		{
			foreach (var pair in _busPaths) if (pair.Value == path) return pair.Key;
			IntPtr handle = NewHandle();
			_busPaths[handle] = path;
			if (!Buses.ContainsKey(path)) Buses[path] = 1f;
			return handle;
		}

		internal static string PathOf(IntPtr handle) => _busPaths.TryGetValue(handle, out string path) ? path : Find(handle)?.Path;

		/// <summary>Stops every live event routed to the bus or to a bus under it.</summary>
		internal static void StopBus(string busPath)
		{
			foreach (FmodEvent e in Live.Values.ToArray())
				if (_routes.TryGetValue(e.Path, out string route) && (route == busPath || route.StartsWith(busPath + "/"))) e.Stop();
		}

		internal static RESULT Describe(string name, out PARAMETER_DESCRIPTION parameter)
		{
			parameter = default;
			if (string.IsNullOrEmpty(name)) return RESULT.ERR_EVENT_NOTFOUND;
			int index = _parameterNames.IndexOf(name);
			if (index < 0) { _parameterNames.Add(name); index = _parameterNames.Count - 1; }
			parameter = new PARAMETER_DESCRIPTION { name = name, id = new PARAMETER_ID { data1 = (uint)index + 1 } };
			return RESULT.OK;
		}

		internal static string NameOf(PARAMETER_ID id) => id.data1 > 0 && id.data1 <= _parameterNames.Count ? _parameterNames[(int)id.data1 - 1] : null;

		internal static RESULT SoundInfo(string key, out SOUND_INFO info)
		{
			info = default;
			if (key == null || !LoadedBanks.Any(b => _audioTables.TryGetValue(b, out string[] keys) && keys.Contains(key))) return RESULT.ERR_EVENT_NOTFOUND;
			if (!_keyNames.TryGetValue(key, out IntPtr name)) _keyNames[key] = name = Marshal.StringToCoTaskMemUTF8(key);
			info.name_or_data = name;
			return RESULT.OK;
		}
	}
}
