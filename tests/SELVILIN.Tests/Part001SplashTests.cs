using SELVILIN.UI;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

namespace SELVILIN.Tests
{
	public class Part001SplashTests : EngineTest
	{
		/// <summary>
		/// Static so that the scene-building lambda can hand the image back to the test.
		/// </summary>
		private static Image _image;

		/// <summary>The splash scene holds the screen the builder makes; the menu is the next build index.</summary>
		private static void Splash(System.Action<GameObject> pBuild)
		{
			Scene.Localization();
			Engine.RegisterScene("Splash", s => pBuild(new GameObject("Splash")));
			Engine.RegisterScene("Menu", s => new GameObject("Menu"));
			SceneManager.LoadScene("Splash");
			Engine.Step();
		}

		private static void ImageSplash(bool pCanBeStopped) => Splash(go =>
		{
			_image = go.AddComponent<Image>();
			_image.color = new Color(1, 1, 1, 0);
			using (Engine.Loading())
				go.AddComponent<BaseImageSplashScreen>().Set("_image", _image).Set("_fadeDuration", 0.5f).Set("_fadeIteration", 5).Set("_readDuration", 0.5f).Set("_canBeStoped", pCanBeStopped);
		});

		private static bool InMenu() => SceneManager.GetActiveScene().name == "Menu";

		[Fact]
		public void TheImageSplashShowsItsImageThenOpensTheNextScene()
		{
			ImageSplash(true);
			Engine.Step(30);
			// Thirty frames in, the image is fully shown.
			Assert.Equal(1f, _image.color.a, 3);
			Assert.True(Engine.RunUntil(InMenu, 40));
			// Without a key press, the menu opens about one second in.
			Assert.InRange(Time.time, 0.98f, 1.1f);
		}

		[Fact]
		public void AKeyPressCutsTheFadeShortOnlyWhenSkippingIsAllowed()
		{
			ImageSplash(true);
			Engine.Step(5);
			DeviceInput.PressAndRelease("<Keyboard>/space");
			Assert.True(Engine.RunUntil(InMenu, 60));
			// A key pressed after five frames brings the menu between 0.6 and 0.75 s instead.
			Assert.InRange(Time.time, 0.6f, 0.75f);

			Engine.Reset();
			ImageSplash(false);
			Engine.Step(5);
			DeviceInput.PressAndRelease("<Keyboard>/space");
			Assert.True(Engine.RunUntil(InMenu, 60));
			// With skipping turned off, the same key leaves the full timing.
			Assert.InRange(Time.time, 0.98f, 1.1f);
		}

		[Fact]
		public void TheVideoSplashPlaysItsClipToTheEndOrUntilAKeyIsPressed()
		{
			Addressables.Register("SplashScreen", new VideoClip { length = 1 });
			VideoPlayer player = null;
			Splash(go =>
			{
				player = go.AddComponent<VideoPlayer>();
				using (Engine.Loading())
					go.AddComponent<BaseVideoSplashScreen>().Set("_videoPlayer", player);
			});
			Engine.Step(2);
			Assert.True(player.isPlaying);
			Assert.True(Engine.RunUntil(InMenu, 60));
			Assert.InRange(Time.time, 1f, 1.1f);

			Engine.Reset();
			Addressables.Register("SplashScreen", new VideoClip { length = 1 });
			Splash(go =>
			{
				using (Engine.Loading())
					go.AddComponent<BaseVideoSplashScreen>().Set("_videoPlayer", go.AddComponent<VideoPlayer>());
			});
			Engine.Step(10);
			DeviceInput.PressAndRelease("<Keyboard>/enter");
			// Enter after ten frames ends the video long before its second is up, and the menu
			// follows within five frames.
			Assert.True(Engine.RunUntil(InMenu, 5));
		}
	}
}
