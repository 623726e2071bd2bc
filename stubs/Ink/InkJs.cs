// Stand-in for the ink runtime and compiler (inkle's Ink): the work is handed to the npm package inkjs
// (its ink-full.js, copied beside the assembly) run inside the Jint JavaScript engine. This file holds
// the engine and the value conversions between C# and inkjs.
using System;
using System.IO;
using Jint;
using Jint.Native;
using Jint.Runtime.Interop;

namespace Ink
{
	/// <summary>One Jint engine with inkjs loaded; a compiler and the story it makes share it.</summary>
	internal sealed class InkJs
	{
		static readonly Lazy<Prepared<Acornima.Ast.Script>> _script = new(() =>
			Engine.PrepareScript(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "ink-full.js")), "ink-full.js"));

		internal readonly Engine Engine = new();
		internal readonly JsValue Lib;
		readonly JsValue _isList;

		internal InkJs()
		{
			Engine.Execute(_script.Value);
			Lib = Engine.GetValue("inkjs");
			_isList = Engine.Evaluate("v => v instanceof inkjs.InkList");
		}

		internal JsValue Call(JsValue pObj, string pMethod, params JsValue[] pArgs) => Engine.Call(pObj.Get(pMethod), pObj, pArgs);

		internal JsValue New(string pClass, params JsValue[] pArgs) => Engine.Construct(Lib.Get(pClass), pArgs);

		internal JsValue Function(Func<JsValue[], JsValue> pBody) => new ClrFunction(Engine, "host", (_, a) => pBody(a));

		internal JsValue ToJs(object pValue) => pValue switch
		{
			null => JsValue.Null,
			Runtime.InkList l => l.Js,
			_ => JsValue.FromObject(Engine, pValue),
		};

		/// <summary>An inkjs value as the C# runtime gives it: int, float, bool, string, InkList or a divert path as text.
		/// pValueType is inkjs' ValueType (0 int, 1 float) when known, otherwise a whole number is an int.</summary>
		internal object FromJs(JsValue pValue, Runtime.Story pStory, int pValueType = -99)
		{
			if (pValue.IsNull() || pValue.IsUndefined()) return null;
			if (pValue.IsBoolean()) return pValue.AsBoolean();
			if (pValue.IsString()) return pValue.AsString();
			if (pValue.IsNumber())
			{
				double d = pValue.AsNumber();
				return pValueType == 1 || (pValueType != 0 && d != Math.Floor(d)) ? (object)(float)d : (int)d;
			}
			if (Engine.Call(_isList, pValue).AsBoolean()) return new Runtime.InkList(pStory, pValue);
			return pValue.ToString();
		}

		/// <summary>Ink's argument coercion for externals (float→int rounds, int↔bool, anything→string).</summary>
		internal static object Coerce(object pValue, Type pType)
		{
			if (pValue == null || pType.IsInstanceOfType(pValue)) return pValue;
			if (pType == typeof(int)) return pValue is bool b ? (b ? 1 : 0) : (int)Math.Round(Convert.ToDouble(pValue));
			if (pType == typeof(float)) return Convert.ToSingle(pValue);
			if (pType == typeof(bool)) return Convert.ToDouble(pValue) != 0;
			if (pType == typeof(string)) return pValue.ToString();
			throw new InvalidCastException($"Failed to cast {pValue.GetType().Name} to {pType.Name}");
		}
	}
}
