using FMOD.Studio;
using FMOD.StandIn;
using SELVILIN.User;
using UnityEngine;
using UnityEngine.Localization.Settings;
using UnityEngine.Localization.Tables;
using UnityEngine.StandIn;
using Xunit;

namespace SELVILIN.Tests
{
	public class Part001AudioTests : EngineTest
	{
		/// <summary>
		/// The field names must match the manager's serialized fields exactly. The event paths
		/// given here are the ones the tests below look up with Device.Last, so a change on either
		/// side breaks those lookups.
		/// </summary>
		internal static AudioManager Audio()
		{
			using (Engine.Loading())
				return Scene.Add<AudioManager>().Set("_cursorEvent", "event:/UI/Cursor").Set("_cursorType", "CursorType")
					.Set("_typeWritting", "event:/UI/Type").Set("_stopTypeWritting", "event:/UI/TypeStop")
					.Set("_combatEvent", "event:/MUSIC/Combat").Set("_combatNearParameter", "Near").Set("_combatStressParameter", "CombatStress").Set("_combatIsJaguarParameter", "IsJaguar")
					.Set("_angryAlphaMale", "event:/MUSIC/Monkeys").Set("_monkeyAngrinessParameter", "Angriness")
					.Set("_stressParameter", "Stress").Set("_timeGlobalParameter", "Time")
					.Set("_titleScreen", "event:/MUSIC/Title").Set("_titleScreenToggle", "Character").Set("_mainAmbiantMusicEvent", "event:/MUSIC/Ambiant")
					.Set("_footstepWalkGrass", "event:/FOLEY/WalkGrass").Set("_chestOpen", "event:/SFX/ChestOpen").Set("_alligatorSound", "event:/ANIMALS/Alligator")
					.Set("_dialogEventPath", "event:/DIALOG/Line").Set("_actualChapter", "Ch1");
		}

		[Fact]
		public void OneShotsByNameStartAndReleaseAndAnEmptyNameDoesNothing()
		{
			AudioManager audio = Audio();
			var feet = new GameObject("Feet").transform;
			feet.position = new Vector3(1, 2, 3);
			// The footstep takes the given transform's position, so its 3D attributes read y = 2.
			audio.PlayFootstepGrass(false, feet);
			audio.PlayBadMoodVoice("Anna");
			audio.PlaySFX(AudioManager.SFXSound.ChestOpen);

			FmodEvent step = Device.Last("event:/FOLEY/WalkGrass");
			// A one-shot is started and released at once, so PLAYING and Released hold together.
			Assert.Equal((PLAYBACK_STATE.PLAYING, true, 2f), (step.State, step.Released, step.Attributes.position.y));
			Assert.NotNull(Device.Last("event:/CHARACTER/VOICES/Global/Anna/VO_Anna_Angry"));
			Assert.NotNull(Device.Last("event:/SFX/ChestOpen"));
			// Neither a footstep with no transform nor a null event path may create an event, so
			// the count taken here must not change.
			int count = Device.Events.Count;
			audio.PlayFootstepGrass(true);
			audio.PlayEvent(null);
			Assert.Equal(count, Device.Events.Count);
		}

		[Fact]
		public void BusVolumesFollowThePlayersOptions()
		{
			// The options are set before the manager is built; the two steps then let the bus
			// volumes match them.
			new GameObject("UserData").AddComponent<UserData>().Pref.Options.SFXVolume = 0.3f;
			UserData.Instance.Pref.Options.MusicVolume = 0.6f;
			AudioManager audio = Audio();
			Engine.Step(2);

			Assert.Equal((0.3f, 0.3f, 0.6f, 1f), (Device.Buses["bus:/Master/SFX"], Device.Buses["bus:/Master/SFX/EVENTS"], Device.Buses["bus:/Master/MASTER MUSIC"], Device.Buses["bus:/Master"]));
			// Only the EVENTS sub-bus takes the new value; SFXVolume still reports 0.3 from the
			// options.
			audio.EventsVolume = 0.1f;
			Assert.Equal((0.1f, 0.3f), (Device.Buses["bus:/Master/SFX/EVENTS"], audio.SFXVolume));
			Assert.Equal(-40f, audio.ConvertPercentToDb(0.5f));
		}

		[Fact]
		public void MusicSlotsResumeTheSameTrackAndReplaceAnother()
		{
			AudioManager audio = Audio();
			audio.PlayMainMenuMusic();
			FmodEvent title = Device.Last("event:/MUSIC/Title");
			audio.EnterCharacterScreen();
			audio.StopMainMenuMusic();
			// Stopping and playing again restarts the same title instance, so Starts is 2, and it
			// keeps Character = 1 from the character screen.
			audio.PlayMainMenuMusic();
			Assert.Equal((PLAYBACK_STATE.PLAYING, 2, 1f), (title.State, title.Starts, title.Parameters["Character"]));

			// The ambient slot replaces the title, whose instance is destroyed.
			audio.PlayMainAmbiantMusic();
			FmodEvent ambiant = Device.Last("event:/MUSIC/Ambiant");
			Assert.True(title.Destroyed);
			// Ambient is put on the music bus before combat starts. Combat then stops it, and
			// StopCombat starts it again, which is its second start.
			Device.Route("event:/MUSIC/Ambiant", "bus:/Master/MASTER MUSIC");
			audio.PlayCombat();
			FmodEvent combat = Device.Last("event:/MUSIC/Combat");
			Assert.Equal((PLAYBACK_STATE.STOPPED, PLAYBACK_STATE.PLAYING), (ambiant.State, combat.State));
			audio.StopCombat();
			Assert.Equal((PLAYBACK_STATE.PLAYING, PLAYBACK_STATE.STOPPED, 2), (ambiant.State, combat.State, ambiant.Starts));
		}

		[Fact]
		public void MoodAndWorldParametersAreSavedRestoredAndMapped()
		{
			AudioManager audio = Audio();
			// The stress given before StartStress is what ResetStress later restores: 0.2, not the
			// 0.9 set in between.
			audio.ChangeStress(0.2f);
			audio.StartStress();
			audio.ChangeStress(0.9f);
			Assert.Equal(0.9f, Device.Globals["Stress"]);
			audio.ResetStress();
			Assert.Equal(0.2f, audio.Stress);

			// The test expects hour 8 to map to Night and hour 20 to Day.
			audio.SetTimeOfTheDay(8);
			Assert.Equal(AudioManager.SoundTime.Night, audio.TimeOfDay);
			audio.SetTimeOfTheDay(20);
			Assert.Equal(AudioManager.SoundTime.Day, audio.TimeOfDay);

			// The combat and monkey attack events carry their own parameters.
			audio.Near = 0.5f;
			// IsJaguar reaches the combat event as the parameter value 1.
			audio.IsJaguar = true;
			audio.MonkeyAngriness = 3f;
			Assert.Equal((0.5f, 1f), (Device.Last("event:/MUSIC/Combat").Parameters["Near"], Device.Last("event:/MUSIC/Combat").Parameters["IsJaguar"]));
			Assert.Equal((true, 3f), (audio.IsJaguar, Device.Last("event:/MUSIC/Monkeys").Parameters["Angriness"]));
		}

		/// <summary>
		/// Builds a bank whose keys file lists two keys, Intro_01 and Intro_01&amp;Line=2, and
		/// whose asset name is the bank name. It fills the KeysFile property's backing field by
		/// name. The bank is held as object so that the unboxed result carries the change even if
		/// DialogBank is a value type.
		/// </summary>
		private static AudioManager.DialogBank Bank(string pName)
		{
			object bank = new AudioManager.DialogBank();
			bank.Set("<KeysFile>k__BackingField", new TextAsset("Intro_01\r\nIntro_01&Line=2") { name = pName });
			return (AudioManager.DialogBank)bank;
		}

		[Fact]
		public void DialogueLinesPlayTheirLocalizedVoiceLineByLine()
		{
			// English is selected first, so only the _en chapter banks should load.
			LocalizationSettings.SelectedLocale = LocalizationSettings.AvailableLocales.GetLocale("en");
			object chapter = new AudioManager.AudioChapter();
			chapter.Set("<DialogBank>k__BackingField", new[] { Bank("PC_Anna_Ch1_en"), Bank("Bob_Ch1_en"), Bank("Bob_Ch1_fr"), Bank("Carl_Ch1_en") });
			AudioManager audio = Audio().Set("_audioChapters", new[] { (AudioManager.AudioChapter)chapter });
			Device.AudioTable("PC_Anna_Ch1_en", "Intro_01", "Intro_01&Line=2");

			// Bob and the player Anna get their Global banks and their English chapter banks.
			// Carl's bank and Bob's French bank stay unloaded.
			audio.LoadCharacter(new[] { "Bob" }, "Anna");
			Assert.True(Device.LoadedBanks.SetEquals(new[] { "Anna_Global", "Bob_Global", "PC_Anna_Ch1_en", "Bob_Ch1_en" }));
			var entry = new StringTable("MAIN", null).AddEntry("Intro_01", "Hello");
			// Each call plays the next key for Intro_01 as the line event's programmer sound.
			// After the two keys, the third call returns false.
			Assert.True(audio.PlayDialogue(entry));
			FmodEvent line = Device.Last("event:/DIALOG/Line");
			Assert.Equal("Intro_01", line.ProgrammerSound);
			Assert.True(audio.PlayDialogue(entry));
			Assert.Equal("Intro_01&Line=2", line.ProgrammerSound);
			Assert.False(audio.PlayDialogue(entry));
			// StopDialog clears the line event's programmer sound.
			audio.StopDialog();
			Assert.Null(line.ProgrammerSound);

			// Changing the locale swaps the chapter banks: Bob_Ch1_fr loads and the English ones
			// unload. Anna has no French bank, so none is added for her.
			LocalizationSettings.SelectedLocale = LocalizationSettings.AvailableLocales.GetLocale("fr");
			Assert.True(Device.LoadedBanks.SetEquals(new[] { "Anna_Global", "Bob_Global", "Bob_Ch1_fr" }));
			// Its release frees the line's key in the destroyed callback.
			Object.Destroy(audio.gameObject);
			// The step lets the destroy run, and the release may log no exception.
			Engine.Step();
			Assert.DoesNotContain(Logs, l => l.type == LogType.Exception);
		}

		[Fact]
		public void VoiceLoopsKeepOnePerCharacterAndTheTypewriterRestarts()
		{
			AudioManager audio = Audio();
			var mouth = new GameObject("Bob").transform;
			audio.PlayTalkVoice("Bob", mouth);
			FmodEvent talk = Device.Last("event:/CHARACTER/VOICES/Global/Bob/VO_Bob_Talk");
			audio.PlayMindVoice("Bob", mouth);
			FmodEvent mind = Device.Last("snapshot:/Effect_Mind");
			// The mind voice starts the Effect_Mind snapshot and a new talk event, which
			// Device.Last now returns. The first talk event is left released and still playing.
			FmodEvent again = Device.Last("event:/CHARACTER/VOICES/Global/Bob/VO_Bob_Talk");
			Assert.Equal((PLAYBACK_STATE.PLAYING, true, PLAYBACK_STATE.PLAYING), (talk.State, talk.Released, mind.State));
			// StopDialogVoices stops the character's current talk event and the snapshot, but not
			// the released first event.
			audio.StopDialogVoices("Bob");
			Assert.Equal((PLAYBACK_STATE.PLAYING, PLAYBACK_STATE.STOPPED, PLAYBACK_STATE.STOPPED), (talk.State, again.State, mind.State));

			audio.PlayTypeWritting();
			// The second call restarts the same typewriter instance, so it counts two starts.
			audio.PlayTypeWritting();
			FmodEvent type = Device.Last("event:/UI/Type");
			// After stop and cancel the typewriter is stopped, and the separate stop sound has
			// been played.
			audio.StopTypeWritting();
			audio.CancelTypeWritting();
			Assert.Equal((2, PLAYBACK_STATE.STOPPED), (type.Starts, type.State));
			Assert.NotNull(Device.Last("event:/UI/TypeStop"));
		}

		[Fact]
		public void AudioSourceSettingsLoopAndRandomizeOnlyWhatIsFlagged()
		{
			var source = Scene.Add<AudioSource>();
			source.volume = 0.5f;
			// Only loop and random pitch are flagged. The volume set beforehand stays 0.5, pan is
			// 0, and pitch falls between 1.5 and 1.6.
			var settings = new AudioSettings().Set("_loop", true).Set("_randomPitch", true).Set("_pitchMin", 1.5f).Set("_pitchMax", 1.6f);
			settings.SetSourceSettings(source);
			Assert.Equal((true, 0.5f, 0f), (source.loop, source.volume, source.panStereo));
			Assert.InRange(source.pitch, 1.5f, 1.6f);
		}
	}
}
