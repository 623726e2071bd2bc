using System.IO;
using Ink;
using Xunit;

namespace SELVILIN.Tests
{
	public class Part017EventTests : EngineTest
	{
		[Fact]
		public void InkSourcesFromAddressablesCompileWithTheirIncludes()
		{
			var handler = new TextAssetFileHandler();
			Await(handler.Load().ContinueWith(_ => 0));
			var story = new Compiler(handler.LoadInkFileContents("MAIN"), new Compiler.Options { fileHandler = handler }).Compile();
			story.BindExternalFunction("SetSpeakerNarrator", (System.Action<string, string>)((a, b) => { }));

			story.ChoosePathString("Prologue");
			Assert.Equal("Intro_01", story.Continue().Trim());
			Assert.Equal("Intro", TextAssetFileHandler.ResolveInkFileName("Ch1\\Intro.ink"));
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
	}
}
