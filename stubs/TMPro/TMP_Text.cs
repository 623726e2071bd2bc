// Stand-in for TextMesh Pro's text components (TMPro is not available here): the text, its style and
// colour held as values, with TMP's SetText formatting; nothing is drawn.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
	[Flags] public enum FontStyles { Normal = 0, Bold = 1, Italic = 2, Underline = 4, LowerCase = 8, UpperCase = 16, SmallCaps = 32, Strikethrough = 64, Superscript = 128, Subscript = 256, Highlight = 512 }
	public enum TextAlignmentOptions { TopLeft = 257, Top = 258, TopRight = 260, Left = 513, Center = 514, Right = 516, BottomLeft = 1025, Bottom = 1026, BottomRight = 1028, Justified = 520, Midline = 4610, Capline = 8706 }


	public class TMP_TextInfo
	{
		public int characterCount;
		public TMP_LinkInfo[] linkInfo;
	}

	public abstract class TMP_Text : MaskableGraphic
	{
		private string _text = "";

		public virtual string text { get => _text; set => _text = value ?? ""; }
		public float alpha { get => color.a; set { Color c = color; c.a = value; color = c; } }
		public float fontSize { get; set; } = 36f;
		public TextAlignmentOptions alignment { get; set; } = TextAlignmentOptions.TopLeft;
		public Vector4 margin { get; set; }
		public int maxVisibleCharacters { get; set; } = 99999;
		public bool isTextTruncated => TMP_TextUtilities.Overflows(this);

		/// <summary>The text without its rich-text tags, as TMP shows it.</summary>
		public string GetParsedText() => Regex.Replace(_text, "<[^>]+>", "");
		public TMP_TextInfo textInfo
		{
			get
			{
				string parsed = GetParsedText();
				return new TMP_TextInfo { characterCount = parsed.Length, linkInfo = TMP_TextUtilities.Links(_text) };
			}
		}

		public void SetText(string sourceText) => text = sourceText;
		public void SetText(StringBuilder sourceText) => text = sourceText.ToString();
		public void SetText(string sourceText, float arg0) => text = Format(sourceText, arg0);
		public void SetText(string sourceText, float arg0, float arg1) => text = Format(sourceText, arg0, arg1);
		public void SetText(string sourceText, float arg0, float arg1, float arg2) => text = Format(sourceText, arg0, arg1, arg2);

		/// <summary>TMP's format: {n} takes argument n, {n:d} shows it with d decimals.</summary>
		private static string Format(string format, params float[] args) =>
			Regex.Replace(format, @"\{(\d)(?::(\d+))?\}", m =>
			{
				float v = args[int.Parse(m.Groups[1].Value)];
				return m.Groups[2].Success ? v.ToString("F" + m.Groups[2].Value, CultureInfo.InvariantCulture) : v.ToString(CultureInfo.InvariantCulture);
			});

		public void ForceMeshUpdate(bool ignoreActiveState = false, bool forceTextReparsing = false) { }
	}

	public class TextMeshProUGUI : TMP_Text { }

	/// <summary>The 3D text component; it lives in world space rather than under a canvas.</summary>
	public class TextMeshPro : TMP_Text { }

}
