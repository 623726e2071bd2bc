// Stand-in for Unity Localization's SmartFormat extensions (the package is not available here): the
// plural, choose and default formatters and the persistent variables source with its update scope.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine.Localization.SmartFormat.Core.Extensions;
using UnityEngine.Localization.SmartFormat.Core.Parsing;
using UnityEngine.Localization.SmartFormat.PersistentVariables;

namespace UnityEngine.Localization.SmartFormat.Extensions
{
	/// <summary>{n:plural:one|many} or {n:plural:zero|one|many}; French counts 0 and 1 as singular.</summary>
	[Serializable]
	public class PluralLocalizationFormatter : FormatterBase
	{
		public override string[] DefaultNames => new[] { "plural", "p", "" };

		public override bool TryEvaluateFormat(IFormattingInfo formattingInfo)
		{
			if (formattingInfo.Format == null) return false;
			object value = formattingInfo.CurrentValue;
			if (value == null || value is string || value is bool || !(value is IConvertible)) return false;
			IList<Format> forms = formattingInfo.Format.Split('|');
			if (forms.Count < 2)
			{
				if (formattingInfo.Placeholder.FormatterName == "") return false;
				formattingInfo.Write(forms[0], value);
				return true;
			}
			decimal n = Math.Abs(Convert.ToDecimal(value, CultureInfo.InvariantCulture));
			string language = formattingInfo.FormatterOptions != "" ? formattingInfo.FormatterOptions
				: (formattingInfo.FormatDetails.Provider as CultureInfo)?.TwoLetterISOLanguageName;
			bool singular = language == "fr" ? n < 2 : n == 1;
			int index = forms.Count >= 3 ? (n == 0 ? 0 : singular ? 1 : 2) : (singular ? 0 : 1);
			formattingInfo.Write(forms[Math.Min(index, forms.Count - 1)], value);
			return true;
		}
	}

	/// <summary>{value:choose(First|Second|Third):suis|es|est}: the form at the place of the value among the options; one more form is the fallback.</summary>
	[Serializable]
	public class ChooseFormatter : FormatterBase
	{
		public override string[] DefaultNames => new[] { "choose", "c" };

		public override bool TryEvaluateFormat(IFormattingInfo formattingInfo)
		{
			if (formattingInfo.Format == null || formattingInfo.FormatterOptions == "") return false;
			string[] options = formattingInfo.FormatterOptions.Split('|');
			IList<Format> forms = formattingInfo.Format.Split('|');
			int index = Array.IndexOf(options, formattingInfo.CurrentValue?.ToString() ?? "null");
			if (index < 0 && forms.Count > options.Length) index = forms.Count - 1;
			if (index < 0 || index >= forms.Count) throw new FormattingException($"No form for \"{formattingInfo.CurrentValue}\" in {formattingInfo.Placeholder.RawText}");
			formattingInfo.Write(forms[index], formattingInfo.CurrentValue);
			return true;
		}
	}

	/// <summary>Writes the value: through its nested format when it has placeholders, else with the format as a .NET format string.</summary>
	[Serializable]
	public class DefaultFormatter : FormatterBase
	{
		public override string[] DefaultNames => new[] { "default", "d", "" };

		public override bool TryEvaluateFormat(IFormattingInfo formattingInfo)
		{
			object value = formattingInfo.CurrentValue;
			Format format = formattingInfo.Format;
			if (format != null && format.HasNested) { formattingInfo.Write(format, value); return true; }
			IFormatProvider provider = formattingInfo.FormatDetails.Provider;
			string text = format == null ? null : string.Concat(format.Items);
			formattingInfo.Write(value is IFormattable f ? f.ToString(text, provider) : value?.ToString() ?? "");
			return true;
		}
	}

	/// <summary>The global variable groups, by name (e.g. "Story"); changes are batched inside UpdateScope.</summary>
	[Serializable]
	public class PersistentVariablesSource : ISource
	{
		private readonly Dictionary<string, VariablesGroupAsset> _groups = new Dictionary<string, VariablesGroupAsset>();
		private static int _scopeDepth;
		private static bool _pending;

		/// <summary>Raised after a variable changed, once per update scope.</summary>
		internal static event Action VariablesChanged;

		public VariablesGroupAsset this[string name]
		{
			get => _groups[name];
			set => _groups[name] = value;
		}
		public int Count => _groups.Count;
		public void Add(string name, VariablesGroupAsset group) => _groups.Add(name, group);
		public bool ContainsKey(string name) => _groups.ContainsKey(name);
		public bool TryGetValue(string name, out VariablesGroupAsset group) => _groups.TryGetValue(name, out group);

		/// <summary>Until disposed, variable changes wait and refresh the strings once at the end.</summary>
		public static IDisposable UpdateScope()
		{
			_scopeDepth++;
			return new Scope();
		}

		internal static void NotifyChanged()
		{
			if (_scopeDepth > 0) { _pending = true; return; }
			VariablesChanged?.Invoke();
		}

		internal static void ResetState()
		{
			_scopeDepth = 0; _pending = false; VariablesChanged = null;
		}

		private sealed class Scope : IDisposable
		{
			private bool _disposed;
			public void Dispose()
			{
				if (_disposed) return;
				_disposed = true;
				if (--_scopeDepth > 0 || !_pending) return;
				_pending = false;
				VariablesChanged?.Invoke();
			}
		}
	}
}
