/*
 * Tests for the async helpers: frame and time waits, fades with cancel policies, animator waits,
 * scene swaps, texture loading, fill bars and material fades. Each test starts a task and then
 * drives frames with Engine.Step, Engine.RunUntil or StepUntil, asserting on which frame the task
 * ends or what value it leaves behind. By the count in the fade test, 12 frames span 0.24 s, so
 * one frame advances game time by 0.02 s.
 */
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using SELVILIN.Async;
using SELVILIN.Extensions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace SELVILIN.Tests
{
	public class Part004AsyncTests : EngineTest
	{
		[Fact]
		public void FrameAndTimeWaitsEndOnTheRightFrame()
		{
			bool open = false;
			Task seconds = AsyncUtility.WaitForSeconds(0.1f);
			Task until = AsyncUtility.WaitUntil(() => open);
			Task shot = ScreenCaptureAsync.CaptureScreenshotAsTexture();
			Assert.False(shot.IsCompleted);

			// After four frames, the screenshot is done but the 0.1 s wait is not; at 0.02 s a
			// frame, the wait ends on frame five.
			Engine.Step(4);
			Assert.True(shot.IsCompleted);
			Assert.False(seconds.IsCompleted);
			Engine.Step();
			Assert.True(seconds.IsCompleted);
			Assert.False(until.IsCompleted);

			open = true;
			Engine.Step();
			// WaitUntil ends only on the first frame after its condition becomes true.
			Assert.True(until.IsCompleted);
		}

		/// <summary>
		/// At cancel time, three steps of the fade have taken alpha from 1 to 0.7. Stop keeps 0.7,
		/// Initial restores 1, and Final jumps to 0.
		/// </summary>
		[Theory]
		[InlineData(CancelAction.Stop, 0.7f)]
		[InlineData(CancelAction.Initial, 1f)]
		[InlineData(CancelAction.Final, 0f)]
		public void CancelledFadeLeavesTheValueItsPolicyNames(CancelAction pPolicy, float pExpected)
		{
			var group = new GameObject("panel").AddComponent<CanvasGroup>();
			var cts = new CancellationTokenSource();
			// 10 steps of 0.1 alpha, one every 0.1 s: three steps are taken within 0.24 s.
			Task fade = group.FadeOutAsync(1f, 10, pPolicy, cts.Token);
			Engine.Step(12);
			cts.Cancel();

			Assert.True(Engine.RunUntil(() => fade.IsCompleted, 100));
			Assert.Equal(pExpected, group.alpha, 3);
		}

		[Fact]
		public void WaitsFollowTheAnimatorStates()
		{
			var animator = new GameObject("door").AddComponent<Animator>();
			// Idle and Open, with Open lasting 0.5 s. The Open trigger moves Idle into Open, and
			// Open goes back to Idle with no trigger.
			animator.AddState("Idle").AddState("Open", 0.5f)
				.AddTransition("Idle", "Open", "Open").AddTransition("Open", "Idle");
			Task completed = animator.WaitForAnimationCompletion(Animator.StringToHash("Open"));
			Engine.Step(5);
			// While the animator is still in Idle, the wait for Open's completion must not end.
			Assert.False(completed.IsCompleted);

			float start = Time.time;
			animator.SetTrigger("Open");
			Task entered = animator.WaitAnimatorTransition("Open");
			// The 0.1 s blend into Open ends, then Open plays to 0.99 of its 0.5 s.
			Assert.True(Engine.RunUntil(() => entered.IsCompleted, 100));
			Assert.InRange(Time.time - start, 0.09f, 0.13f);
			Assert.False(completed.IsCompleted);
			Assert.True(Engine.RunUntil(() => completed.IsCompleted, 100));
			// Completion is expected at 0.47 to 0.53 s after the trigger, which brackets Open's
			// 0.5 s length.
			Assert.InRange(Time.time - start, 0.47f, 0.53f);
		}

		[Fact]
		public void ChangeActiveSceneUnloadsTheOldOne()
		{
			Engine.RegisterScene("Menu", s => new GameObject("MenuRoot"));
			Engine.RegisterScene("Level", s => new GameObject("LevelRoot"));
			// Menu is loaded alone and Level is loaded additively, so Menu is the active scene
			// before the swap.
			SceneManager.LoadScene("Menu");
			SceneManager.LoadScene("Level", LoadSceneMode.Additive);
			Engine.Step();
			GameObject menuRoot = GameObject.Find("MenuRoot");

			Task swap = SceneManagerUtility.ChangeActiveScene("Menu", "Level");
			Assert.True(Engine.RunUntil(() => swap.IsCompleted, 10));

			Assert.Equal("Level", SceneManager.GetActiveScene().name);
			Assert.False(SceneManager.GetSceneByName("Menu").isLoaded);
			// The swap makes Level active, unloads Menu, and leaves Menu's root object destroyed.
			Assert.True(menuRoot == null);
		}

		[Fact]
		public void TextureLoadsBackFromAPngFile()
		{
			var source = new Texture2D(3, 2);
			source.SetPixel(2, 1, Color.red);
			// Backslashes are replaced so the path reads like a URL, the form the name helper on
			// the last assert takes.
			string path = Path.Combine(Directory.CreateTempSubdirectory().FullName, "selvilin_async_test.png").Replace('\\', '/');
			File.WriteAllBytes(path, source.EncodeToPNG());
			try
			{
				// The same file is read both by the blocking loader and by the task loader, and
				// their pixels must match.
				Texture2D loaded = path.LoadText2DFromPath();
				Task<Texture2D> loadedAsync = path.LoadText2DFromPathAsync(CancellationToken.None);
				// The read ends on a pool thread, so frames run until it is back.
				Assert.True(StepUntil(() => loadedAsync.IsCompleted));

				Assert.Equal(3, loaded.width);
				Assert.Equal(2, loaded.height);
				Assert.Equal((Color32)Color.red, (Color32)loaded.GetPixel(2, 1));
				// The texture takes its name from the file name without its extension.
				Assert.Equal("selvilin_async_test", loaded.name);
				Assert.Equal(loaded.GetPixels32(), loadedAsync.Result.GetPixels32());
				Assert.Equal("selvilin_async_test", path.GetFileNameWithoutExtFromUrl());
			}
			finally { File.Delete(path); }
		}

		[Fact]
		public void FillBarRunsOutOrJumpsToItsEndOnCancel()
		{
			var bar = new GameObject("bar").AddComponent<Image>();
			Task full = bar.FillUpdateAsync(0f, 0.2f);
			Engine.Step(5);
			// The bar runs for 0.2 s and five frames cover 0.1 s, so the fill must be somewhere
			// mid-way, not at either end.
			Assert.InRange(bar.fillAmount, 0.05f, 0.6f);
			Assert.True(Engine.RunUntil(() => full.IsCompleted, 20));
			Assert.Equal(0f, bar.fillAmount);

			// The reroll bar's form: LastStep is Final, so a cancel empties the bar at once.
			bar.fillAmount = 1f;
			var cts = new CancellationTokenSource();
			// A 2 s run cancelled after 10 frames (0.2 s) still ends with the bar at 0.
			Task cut = ImgAsync.FillUpdateAsync(bar, 0f, 2f, CancelAction.LastStep, cts.Token);
			Engine.Step(10);
			cts.Cancel();
			Engine.Step();
			Assert.True(cut.IsCompleted);
			Assert.Equal(0f, bar.fillAmount);
		}

		[Fact]
		public void ImageFadeOutShowsAndFadeInHides()
		{
			var black = new GameObject("black").AddComponent<Image>();
			black.color = new Color(0f, 0f, 0f, 0f);
			// Despite its name, FadeOutAsync raises alpha from 0 to 1, so it shows the black
			// image.
			Task show = ImgAsync.FadeOutAsync(black, 0.1f, 5);
			Assert.True(Engine.RunUntil(() => show.IsCompleted, 20));
			Assert.Equal(1f, black.color.a);

			// Resume is Final: a cancelled hide still ends hidden.
			var cts = new CancellationTokenSource();
			Task hide = ImgAsync.FadeInAsync(black, 1f, 10, CancelAction.Resume, cts.Token);
			Engine.Step(12);
			// The hide takes 10 steps over 1 s. Twelve frames cover 0.24 s, so three steps take
			// alpha from 1 to 0.7.
			Assert.Equal(0.7f, black.color.a, 3);
			cts.Cancel();
			Engine.Step();
			Assert.True(hide.IsCompleted);
			Assert.Equal(0f, black.color.a);
		}

		[Fact]
		public void MaterialFadeTurnsTheStandardShaderTransparentAndBack()
		{
			var mat = new Material(Shader.Find("Standard"));
			Task fadeOut = MaterialAsync.FadeOutAsync(mat, 0.1f, 0.3f);
			// Starting the fade switches the material at once to the Standard shader's transparent
			// setup: render queue 3000, a Transparent RenderType tag, and depth writes off.
			Assert.Equal(3000, mat.renderQueue);
			Assert.Equal("Transparent", mat.GetTag("RenderType", false));
			Assert.Equal(0, mat.GetInt("_ZWrite"));
			Assert.True(Engine.RunUntil(() => fadeOut.IsCompleted, 20));
			Assert.Equal(0.3f, mat.color.a);

			Task fadeIn = MaterialAsync.FadeInAsync(mat, 0.1f);
			Assert.True(Engine.RunUntil(() => fadeIn.IsCompleted, 20));
			Assert.Equal(1f, mat.color.a);
			// Fading back in restores the shader's default queue (-1), turns depth writes back on,
			// and turns off alpha blending.
			Assert.Equal(-1, mat.renderQueue);
			Assert.Equal(1, mat.GetInt("_ZWrite"));
			Assert.False(mat.IsKeywordEnabled("_ALPHABLEND_ON"));
		}
	}
}
