/*
 * Checks how UserData saves and loads the user preferences. The save file holds two
 * BinaryFormatter records in order: a save-format number, then a UserPref. The facts cover several
 * cases. A save written on quit is read by the next instance. An older format clears the save
 * folder and the cache. A bad, empty or foreign payload gives fresh preferences. The language is
 * readable without an instance. Applied options are written on pause. Exception reports are
 * formatted and mailed.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using SELVILIN.FileManager;
using SELVILIN.User;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace SELVILIN.Tests
{
	public class Part018UserTests : EngineTest
	{
		/// <summary>
		/// The facts check loaded state right after this call, so each instance is expected to have
		/// read any existing save when it is added.
		/// </summary>
		private static UserData NewUserData() => Scene.Add<UserData>();

		/// <summary>Writes a user file as UserData does, in the given format.</summary>
		private static void WriteSave(int pFormat, object pPref)
		{
			// File.Create throws when the folder is missing; CreateDirectory does nothing if the
			// folder already exists.
			Directory.CreateDirectory(AppUtility.SaveUserPath);
			using FileStream file = File.Create(AppUtility.SaveUserFilePath);
#pragma warning disable SYSLIB0011
			var formatter = new BinaryFormatter();
#pragma warning restore SYSLIB0011
			// The format number goes first and the preference second, as two records on one
			// stream, so a reader must deserialize them in that order.
			formatter.Serialize(file, pFormat);
			formatter.Serialize(file, pPref);
		}

		[Fact]
		public void PreferencesSavedOnQuitAreLoadedByTheNextRun()
		{
			// French here and English later lets the final assertion tell a stored language apart
			// from the current system language.
			Application.systemLanguage = SystemLanguage.French;
			UserData first = NewUserData();
			first.Pref.Options.MusicVolume = 0.25f;
			// The quit message is what writes the save; Reset then clears the scene, but the file
			// stays, so the next instance must load French and 0.25.
			Engine.SendToAll("OnApplicationQuit");
			Engine.Reset();
			Application.systemLanguage = SystemLanguage.English;

			UserData next = NewUserData();

			Assert.True(next.IsReady);
			Assert.Equal((SystemLanguage.French, 0.25f, AppUtility.LastSaveFormat), (next.Pref.Language, next.Pref.Options.MusicVolume, UserData.CurrentSaveFormat));
		}

		[Fact]
		public void AnOlderSaveFormatWipesTheSaveFolderAndTheCaches()
		{
			// One below LastSaveFormat counts as older; with a LastSaveFormat of 3, the stored
			// number would be 2.
			WriteSave(AppUtility.LastSaveFormat - 1, new UserPref(SystemLanguage.German));
			// Unrelated files in both folders show that the whole save folder and the cache folder
			// are emptied, not just the save file.
			File.WriteAllText(Path.Combine(AppUtility.SaveUserPath, "other.dat"), "x");
			File.WriteAllText(Path.Combine(Application.temporaryCachePath, "cached.bin"), "x");

			UserData data = NewUserData();

			Assert.Empty(Directory.GetFiles(AppUtility.SaveUserPath));
			Assert.Empty(Directory.GetFileSystemEntries(Application.temporaryCachePath));
			// The stored German is dropped and CurrentSaveFormat is brought up to LastSaveFormat.
			Assert.Equal((SystemLanguage.English, AppUtility.LastSaveFormat), (data.Pref.Language, UserData.CurrentSaveFormat));
		}

		[Fact]
		public void AnUnreadableOrEmptySaveGivesFreshPreferences()
		{
			// A string in place of a UserPref makes the cast fail; the failure is logged as an
			// exception and fresh preferences are used.
			WriteSave(AppUtility.LastSaveFormat, "not a preference");

			UserData data = NewUserData();

			Assert.Equal((true, SystemLanguage.English), (data.IsReady, data.Pref.Language));
			Assert.Contains(Logs, l => l.type == LogType.Exception && l.text.Contains("InvalidCast"));

			Engine.Reset();
			// A zero-length file has no format record at all; it must still give fresh preferences
			// and an Unknown stored language.
			File.WriteAllBytes(AppUtility.SaveUserFilePath, new byte[0]);
			data = NewUserData();
			Assert.Equal((true, SystemLanguage.English), (data.IsReady, data.Pref.Language));
			Assert.Equal(SystemLanguage.Unknown, UserData.UserLanguage);

			// A save holding some other type is refused before that object is built.
			Engine.Reset();
			WriteSave(AppUtility.LastSaveFormat, new OtherSaved());
			data = NewUserData();
			Assert.Equal((false, SystemLanguage.English), (OtherSaved.Built, data.Pref.Language));
		}

		[Serializable]
		private class OtherSaved
		{
			/// <summary>
			/// The OnDeserialized callback sets this flag, so it stays false unless the formatter
			/// actually builds the object.
			/// </summary>
			public static bool Built;
			[System.Runtime.Serialization.OnDeserialized] private void Done(System.Runtime.Serialization.StreamingContext pContext) => Built = true;
		}

		[Fact]
		public void StoredLanguageIsReadWithoutAnInstanceAndUnknownWithoutAFile()
		{
			// Before any file exists, the static property answers Unknown instead of failing.
			Assert.Equal(SystemLanguage.Unknown, UserData.UserLanguage);
			WriteSave(AppUtility.LastSaveFormat, new UserPref(SystemLanguage.Italian));

			Assert.Equal(SystemLanguage.Italian, UserData.UserLanguage);
		}

		[Fact]
		public void AppliedOptionsAreKeptInMemoryAndWrittenOnPause()
		{
			UserData data = NewUserData();
			var options = new Options { SFXVolume = 0.5f };

			data.ApplyOptions(options);
			// A false pause flag means the app is resuming, so no file may appear yet.
			Engine.SendToAll("OnApplicationPause", false);
			bool savedBeforePause = File.Exists(AppUtility.SaveUserFilePath);
			Engine.SendToAll("OnApplicationPause", true);

			// The applied Options object is kept by reference, not copied.
			Assert.Same(options, data.Pref.Options);
			Assert.False(savedBeforePause);
			Assert.True(File.Exists(AppUtility.SaveUserFilePath));
		}

		[Fact]
		public void ExceptionMessagesTellClientErrorsOtherCodesAndOtherExceptions()
		{
			var other = new InvalidOperationException("boom");

			// Code 400 gets the client-side wording plus the message; code 503 gets the code and
			// the message; a non-HTTP exception gives its full ToString.
			Assert.Equal("An error client side : bad form", UserData.FormatExceptionMessage(new HTTPException(400, "bad form")));
			Assert.Equal("An error 503 down", UserData.FormatExceptionMessage(new HTTPException(503, "down")));
			Assert.Equal(other.ToString(), UserData.FormatExceptionMessage(other));
		}

		[Fact]
		public void AnExceptionReportIsMailedWithAScreenshot()
		{
			// The mail server is shared with another test class, so the count is taken first and
			// only a newer mail counts.
			var server = Part003ApiTests.Server;
			int before = server.Mails.Length;
			UserData data = NewUserData();
			Engine.Step();

			data.LogExceptionAndSendMail(LogManager.Error, new InvalidOperationException("broken save"));

			Assert.True(StepUntil(() => server.Mails.Length > before));
			var mail = server.Mails[^1];
			// The sender is "UnknowUser", spelled as the code produces it; the subject carries the
			// exception's full type name.
			Assert.Equal(("UnknowUser", "An exception has occur: System.InvalidOperationException"), (mail.Sender, mail.Subject));
			Assert.StartsWith("Message: broken save\nSource: ", mail.Message);
			Assert.Contains(Logs, l => l.type == LogType.Exception && l.text.Contains("broken save"));
		}
	}
}
