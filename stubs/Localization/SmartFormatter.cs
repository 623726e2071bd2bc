// Stand-in for Unity Localization's SmartFormat engine (the package is not available here): evaluates a
// parsed smart string. Selectors are read from the arguments ({0}, {Name} on the first argument), the
// entry's metadata variables, the persistent variable groups and the enclosing placeholder values;
// formatters are chosen by name ({0:plural:one|many}), the default one writes the value.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine.Localization.SmartFormat.Core.Extensions;
using UnityEngine.Localization.SmartFormat.Core.Parsing;
using UnityEngine.Localization.SmartFormat.Extensions;
using UnityEngine.Localization.SmartFormat.PersistentVariables;

namespace UnityEngine.Localization.SmartFormat
{
	public class SmartFormatter
	{
		public List<ISource> SourceExtensions { get; } = new List<ISource>();
		public List<IFormatter> FormatterExtensions { get; } = new List<IFormatter>();

		public T GetSourceExtension<T>() where T : class, ISource => SourceExtensions.OfType<T>().FirstOrDefault();
		public T GetFormatterExtension<T>() where T : class, IFormatter => FormatterExtensions.OfType<T>().FirstOrDefault();

		public string Format(IFormatProvider provider, string format, params object[] args) =>
			Format(provider, Parser.ParseFormat(format), args, null);

		/// <summary>Formats a parsed smart string; metadata are the entry's metadata variables.</summary>
		public string Format(IFormatProvider provider, Format format, IList<object> args, IEnumerable<IMetadataVariable> metadata)
		{
			var details = new FormatDetails(this, provider ?? CultureInfo.CurrentCulture, args ?? Array.Empty<object>(), metadata);
			Write(details, format, null);
			return details.Output.ToString();
		}

		internal void Write(FormatDetails details, Format format, FormattingInfo parent)
		{
			foreach (FormatItem item in format.Items)
			{
				if (item is LiteralText literal) { details.Output.Append(literal.Text); continue; }
				var placeholder = (Placeholder)item;
				var info = new FormattingInfo(details, placeholder, Evaluate(details, placeholder, parent), parent);
				IFormatter named = null;
				if (placeholder.FormatterName != "")
				{
					named = FormatterExtensions.FirstOrDefault(f => f.Names.Contains(placeholder.FormatterName))
						?? throw new FormattingException($"No formatter named \"{placeholder.FormatterName}\" in {placeholder.RawText}");
					if (!named.TryEvaluateFormat(info))
						throw new FormattingException($"Formatter \"{placeholder.FormatterName}\" can't write {placeholder.RawText}");
					continue;
				}
				if (!FormatterExtensions.Where(f => f.Names.Contains("")).Any(f => f.TryEvaluateFormat(info)))
					throw new FormattingException($"No formatter could write {placeholder.RawText}");
			}
		}

		private object Evaluate(FormatDetails details, Placeholder placeholder, FormattingInfo parent)
		{
			string first = placeholder.Selectors[0].RawText;
			object value;
			if (first == "" && placeholder.Selectors.Count == 1) return parent != null ? parent.CurrentValue : details.Args.FirstOrDefault();
			if (int.TryParse(first, NumberStyles.None, CultureInfo.InvariantCulture, out int index))
			{
				if (index >= details.Args.Count) throw new FormattingException($"No argument {index} for {placeholder.RawText}");
				value = details.Args[index];
			}
			else if (!FindFirst(details, first, parent, out value))
				throw new FormattingException($"Could not evaluate the selector \"{first}\" of {placeholder.RawText}");
			for (int i = 1; i < placeholder.Selectors.Count; i++)
				if (!TryRead(value, placeholder.Selectors[i].RawText, out value))
					throw new FormattingException($"Could not evaluate the selector \"{placeholder.Selectors[i].RawText}\" of {placeholder.RawText}");
			return value;
		}

		/// <summary>
		/// Names are looked up in a fixed order here (enclosing placeholder values, the entry's
		/// metadata variables, the PersistentVariablesSource groups, then the first argument), and
		/// no other entry of SourceExtensions is consulted, whereas SmartFormat asks each
		/// registered source in list order.
		/// </summary>
		private bool FindFirst(FormatDetails details, string name, FormattingInfo parent, out object value)
		{
			for (FormattingInfo scope = parent; scope != null; scope = scope.Parent)
				if (TryRead(scope.CurrentValue, name, out value)) return true;
			if (details.Metadata != null)
				foreach (IMetadataVariable m in details.Metadata)
					if (m.VariableName == name) { value = m.GetSourceValue(null); return true; }
			foreach (PersistentVariablesSource source in SourceExtensions.OfType<PersistentVariablesSource>())
				if (source.TryGetValue(name, out VariablesGroupAsset group)) { value = group; return true; }
			if (details.Args.Count > 0 && TryRead(details.Args[0], name, out value)) return true;
			value = null;
			return false;
		}

		/// <summary>Reads a name on a value: a variable group, a dictionary, then a property or field.</summary>
		internal static bool TryRead(object current, string name, out object value)
		{
			value = null;
			switch (current)
			{
				case null: return false;
				case IVariableGroup group:
					if (!group.TryGetValue(name, out IVariable variable)) return false;
					value = variable.GetSourceValue(null);
					return true;
				case IDictionary<string, object> dict:
					return dict.TryGetValue(name, out value);
			}
			Type type = current.GetType();
			PropertyInfo prop = type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
			if (prop != null && prop.GetIndexParameters().Length == 0) { value = prop.GetValue(current); return true; }
			FieldInfo field = type.GetField(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
			if (field != null) { value = field.GetValue(current); return true; }
			return false;
		}
	}

	public class FormattingException : Exception
	{
		public FormattingException(string message) : base(message) { }
	}
}

namespace UnityEngine.Localization.SmartFormat.Core.Extensions
{
	public interface ISource { }

	public interface IFormatter
	{
		string[] Names { get; set; }
		bool TryEvaluateFormat(IFormattingInfo formattingInfo);
	}

	public interface ISelectorInfo
	{
		Selector Selector { get; }
		object CurrentValue { get; }
	}

	public interface IFormattingInfo
	{
		object CurrentValue { get; }
		Placeholder Placeholder { get; }
		/// <summary>The placeholder's nested format (after the formatter name), or null.</summary>
		Format Format { get; }
		string FormatterOptions { get; }
		FormatDetails FormatDetails { get; }
		void Write(string text);
		void Write(Format format, object value);
	}

	public abstract class FormatterBase : IFormatter
	{
		private string[] _names;
		public abstract string[] DefaultNames { get; }
		public string[] Names { get => _names ??= DefaultNames; set => _names = value; }
		public abstract bool TryEvaluateFormat(IFormattingInfo formattingInfo);
	}

	public class FormatDetails
	{
		public SmartFormatter Formatter { get; }
		public IFormatProvider Provider { get; }
		internal IList<object> Args { get; }
		internal IEnumerable<IMetadataVariable> Metadata { get; }
		internal StringBuilder Output { get; } = new StringBuilder();

		internal FormatDetails(SmartFormatter formatter, IFormatProvider provider, IList<object> args, IEnumerable<IMetadataVariable> metadata)
		{
			Formatter = formatter; Provider = provider; Args = args; Metadata = metadata;
		}
	}

	public class FormattingInfo : IFormattingInfo, ISelectorInfo
	{
		public object CurrentValue { get; }
		public Placeholder Placeholder { get; }
		public Format Format => Placeholder.Format;
		public string FormatterOptions => Placeholder.FormatterOptions;
		public FormatDetails FormatDetails { get; }
		public Selector Selector => Placeholder.Selectors[Placeholder.Selectors.Count - 1];
		internal FormattingInfo Parent { get; }

		internal FormattingInfo(FormatDetails details, Placeholder placeholder, object value, FormattingInfo parent)
		{
			FormatDetails = details; Placeholder = placeholder; CurrentValue = value; Parent = parent;
		}

		public void Write(string text) => FormatDetails.Output.Append(text);

		/// <summary>Writes a nested format; its placeholders see value as their enclosing scope.</summary>
		public void Write(Format format, object value) =>
			FormatDetails.Formatter.Write(FormatDetails, format, new FormattingInfo(FormatDetails, Placeholder, value, this));
	}
}
