// Stand-in for the ink compiler (inkle's Ink.Compiler and IFileHandler): inkjs' compiler, run inside
// Jint, compiles the source; INCLUDE lines are resolved through the given file handler.
using System;
using Jint;
using Jint.Native;
using Jint.Runtime;

namespace Ink
{
	/// <summary>Finds and reads the files an ink source INCLUDEs.</summary>
	public interface IFileHandler
	{
		string ResolveInkFilename(string includeName);
		string LoadInkFileContents(string fullFilename);
	}

	public class Compiler
	{
		public class Options
		{
			public bool countAllVisits;
			public IFileHandler fileHandler;
		}

		readonly string _source;
		readonly Options _options;

		public Compiler(string inkSource, Options options = null)
		{
			_source = inkSource;
			_options = options ?? new Options();
		}

		/// <summary>Compiles the source into a story; throws with the compiler's errors when it has any.</summary>
		public Runtime.Story Compile()
		{
			var lJs = new InkJs();
			JsValue lHandler = JsValue.Null;
			if (_options.fileHandler != null)
			{
				var lHandlerObj = new Jint.Native.JsObject(lJs.Engine);
				lHandlerObj.Set("ResolveInkFilename", lJs.Function(a => _options.fileHandler.ResolveInkFilename(a[0].AsString())));
				lHandlerObj.Set("LoadInkFileContents", lJs.Function(a => _options.fileHandler.LoadInkFileContents(a[0].AsString())));
				lHandler = lHandlerObj;
			}
			var lCompiler = lJs.New("Compiler", _source,
				lJs.New("CompilerOptions", JsValue.Null, new JsArray(lJs.Engine), _options.countAllVisits, JsValue.Null, lHandler));
			try
			{
				return new Runtime.Story(lJs, lJs.Call(lCompiler, "Compile"));
			}
			catch (JavaScriptException e)
			{
				var lErrors = lCompiler.Get("errors");
				throw new Exception(lErrors.AsArray().Length > 0 ? string.Join("\n", lErrors.AsArray()) : e.Message, e);
			}
		}
	}
}
