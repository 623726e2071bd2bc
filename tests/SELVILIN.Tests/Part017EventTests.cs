using System.IO;
using FMOD.StandIn;
using Ink;
using TMPro;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace SELVILIN.Tests
{
	public class Part017EventTests : EngineTest
	{
		[Fact]
		public void InkSourcesFromAddressablesCompileWithTheirIncludes()
		{
			string data = Addressables.DataFolder;
			Addressables.DataFolder = Directory.CreateTempSubdirectory().FullName;
			try
			{
				string story = Directory.CreateDirectory(Path.Combine(Addressables.DataFolder, "Story")).FullName;
				File.WriteAllText(Path.Combine(story, "MAIN.ink"), "INCLUDE Ch1\\Intro.ink\n-> Intro\n");
				File.WriteAllText(Path.Combine(story, "Intro.ink"), "=== Intro ===\nIntro_01\n-> END\n");
				var handler = new TextAssetFileHandler();
				Await(handler.Load().ContinueWith(_ => 0));

				var compiled = new Compiler(handler.LoadInkFileContents("MAIN"), new Compiler.Options { fileHandler = handler }).Compile();
				Assert.Equal("Intro_01", compiled.Continue().Trim());
			}
			finally { Addressables.DataFolder = data; }
		}

		[Fact]
		public void InkSourcesFromDiskResolveIncludesUnderTheirFolder()
		{
			string root = Directory.CreateTempSubdirectory().FullName;
			Directory.CreateDirectory(Path.Combine(root, "Ch1"));
			File.WriteAllText(Path.Combine(root, "Ch1", "Intro.ink"), "=== Intro ===\nHello\n-> END\n");
			var handler = new UnityInkFileHandler(root);

			var story = new Compiler("INCLUDE Ch1\\Intro.ink\n-> Intro\n", new Compiler.Options { fileHandler = handler }).Compile();
			Assert.Equal("Hello", story.Continue().Trim());
		}

		[Fact]
		public void InkFunctionDocIsAFunctionElementValidatedByItsSchema()
		{
			var doc = new InkFunctionXml("GetActorName", "<summary>The name</summary>");
			Assert.Equal(("function", "GetActorName", "The name"), (doc.DocumentElement.Name, doc.DocumentElement.GetAttribute("name"), doc.DocumentElement.InnerText.Trim()));

			// ValidateFunction has no caller yet; it is reached as the class would reach it.
			var validate = typeof(InkFunctionXml).GetMethod("ValidateFunction", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
			string good = "<function name=\"F\"><summary>s</summary><param name=\"p\"><summary>s</summary><value>int</value></param><returns><summary>s</summary><value>int</value></returns></function>";
			Assert.True((bool)validate.Invoke(doc, new object[] { good }));
			Assert.False((bool)validate.Invoke(doc, new object[] { "<function name=\"F\"><summary>s</summary></function>" }));
		}
	
		[Fact]
		public void ChoiceButtonSelectsOnHoverSubmitsItsIndexOnClickAndGivesSelectionBack()
		{
			new GameObject("EventSystem").AddComponent<EventSystem>();
			using (Engine.Loading())
				Scene.Add<AudioManager>().Set("_overlay", "event:/UI/Overlay");
			var back = new GameObject("Back");
			var icon = Scene.Add<Image>("Icon");
			var choice = Scene.Add<ChoiceBtn>("Choice").Set("_text", Scene.Add<TextMeshProUGUI>("Text")).Set("_iconImg", icon).Set("_buttonEvent", "event:/UI/Choose");
			int submitted = -1, selected = -1, deselected = 0;
			choice.Init(2, back, i => submitted = i, i => selected = i, e => deselected++);

			UIInput.Click(choice.gameObject);
			Assert.Equal((2, 2, 1), (submitted, selected, deselected));
			Assert.Same(back, EventSystem.current.currentSelectedGameObject);
			Assert.Equal((Color.black, true), (choice.TextMesh.color, icon.gameObject.activeSelf));
			Assert.NotNull(Device.Last("event:/UI/Overlay"));
			Assert.NotNull(Device.Last("event:/UI/Choose"));

			var off = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
			choice.SetIconSprites(null, off);
			choice.Interactable = false;
			Assert.Equal((Color.grey, off, false), (choice.TextMesh.color, icon.sprite, icon.gameObject.activeSelf));
		}
	}
}
