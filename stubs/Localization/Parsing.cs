// Stand-in for Unity Localization's SmartFormat parser (the package is not available here): a smart
// string is parsed into literal texts and placeholders {Selector.Selector:formatter(options):format},
// nested formats included; '\' escapes the next character.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine.Localization.SmartFormat.Core.Parsing
{
	public abstract class FormatItem
	{
		public string RawText { get; internal set; }
		public override string ToString() => RawText;
	}

	public class LiteralText : FormatItem
	{
		/// <summary>The text with its escapes removed.</summary>
		public string Text { get; internal set; }
		public override string ToString() => Text;
	}

	public class Selector
	{
		public string RawText { get; internal set; }
		/// <summary>"" for the first selector, "." for those after it.</summary>
		public string Operator { get; internal set; }
		public int SelectorIndex { get; internal set; }
		public override string ToString() => RawText;
	}

	public class Placeholder : FormatItem
	{
		public List<Selector> Selectors { get; } = new List<Selector>();
		public string FormatterName { get; internal set; } = "";
		public string FormatterOptions { get; internal set; } = "";
		/// <summary>The text after the formatter, parsed; null when there is none.</summary>
		public Format Format { get; internal set; }
		public Format Parent { get; internal set; }
	}

	public class Format
	{
		public List<FormatItem> Items { get; } = new List<FormatItem>();
		public string RawText { get; internal set; }
		public Placeholder Parent { get; internal set; }
		public bool HasNested => Items.Exists(i => i is Placeholder);

		/// <summary>Cuts the format at each top-level, unescaped separator, e.g. "one|many".</summary>
		public IList<Format> Split(char separator)
		{
			var parts = new List<Format>();
			int depth = 0, start = 0;
			for (int i = 0; i < RawText.Length; i++)
			{
				char c = RawText[i];
				if (c == '\\') { i++; continue; }
				if (c == '{') depth++;
				else if (c == '}') depth--;
				else if (c == separator && depth == 0) { parts.Add(Parser.ParseFormat(RawText.Substring(start, i - start), Parent)); start = i + 1; }
			}
			parts.Add(Parser.ParseFormat(RawText.Substring(start), Parent));
			return parts;
		}

		public override string ToString() => RawText;
	}

	public class ParsingErrors : FormatException
	{
		public ParsingErrors(string message) : base(message) { }
	}

	public static class Parser
	{
		public static Format ParseFormat(string text) => ParseFormat(text, null);

		internal static Format ParseFormat(string text, Placeholder parent)
		{
			int i = 0;
			Format format = Parse(text, ref i, false, parent);
			return format;
		}

		private static Format Parse(string s, ref int i, bool nested, Placeholder parent)
		{
			var format = new Format { Parent = parent };
			int start = i, literalStart = i;
			var literal = new StringBuilder();
			void Flush(int end)
			{
				if (literal.Length == 0) return;
				format.Items.Add(new LiteralText { Text = literal.ToString(), RawText = s.Substring(literalStart, end - literalStart) });
				literal.Clear();
			}
			while (i < s.Length)
			{
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length) { if (literal.Length == 0) literalStart = i; literal.Append(s[i + 1]); i += 2; continue; }
				if (c == '{')
				{
					Flush(i);
					Placeholder p = ParsePlaceholder(s, ref i);
					p.Parent = format;
					format.Items.Add(p);
					continue;
				}
				if (c == '}' && nested) break;
				if (literal.Length == 0) literalStart = i;
				literal.Append(c);
				i++;
			}
			Flush(i);
			format.RawText = s.Substring(start, i - start);
			return format;
		}

		private static Placeholder ParsePlaceholder(string s, ref int i)
		{
			int open = i++;
			var p = new Placeholder();
			int selStart = i;
			while (i < s.Length && s[i] != ':' && s[i] != '}')
			{
				if (s[i] == '{') throw new ParsingErrors($"'{{' inside a selector at {i} in \"{s}\"");
				i++;
			}
			// Only '.' splits selectors, so an alignment such as {0,10} stays in the selector
			// text; SmartFormat reads it as a padding width.
			string[] names = s.Substring(selStart, i - selStart).Split('.');
			for (int n = 0; n < names.Length; n++)
				p.Selectors.Add(new Selector { RawText = names[n].Trim(), Operator = n == 0 ? "" : ".", SelectorIndex = n });
			if (i < s.Length && s[i] == ':')
			{
				i++;
				int j = i;
				while (j < s.Length && (char.IsLetterOrDigit(s[j]) || s[j] == '_')) j++;
				int nameEnd = j;
				string options = "";
				if (j < s.Length && s[j] == '(' && j > i)
				{
					int close = s.IndexOf(')', j);
					if (close > 0) { options = s.Substring(j + 1, close - j - 1); j = close + 1; }
				}
				if (j < s.Length && s[j] == ':' && nameEnd > i)
				{
					p.FormatterName = s.Substring(i, nameEnd - i);
					p.FormatterOptions = options;
					i = j + 1;
				}
				p.Format = Parse(s, ref i, true, p);
			}
			if (i >= s.Length || s[i] != '}') throw new ParsingErrors($"Placeholder opened at {open} is not closed in \"{s}\"");
			i++;
			p.RawText = s.Substring(open, i - open);
			return p;
		}
	}
}
