// Stand-in for TextMesh Pro's link info and link hit-test (TMPro is not available here). Nothing is laid
// out, so the parsed text is taken as monospaced from the top-left of its rect: each character half the
// font size wide, each line (split at '\n' only) one font size high.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

namespace TMPro
{
	public struct TMP_LinkInfo
	{
		internal string linkId;
		public int linkTextfirstCharacterIndex;
		public int linkTextLength;

		public string GetLinkID() => linkId;
	}

	public static class TMP_TextUtilities
	{
		/// <summary>The index in textInfo.linkInfo of the link under the screen point, or -1.</summary>
		public static int FindIntersectingLink(TMP_Text text, Vector3 position, Camera camera)
		{
			int character = CharacterAt(text, position, camera);
			TMP_LinkInfo[] links = text.textInfo.linkInfo;
			for (int i = 0; i < links.Length; i++)
				if (character >= links[i].linkTextfirstCharacterIndex && character < links[i].linkTextfirstCharacterIndex + links[i].linkTextLength) return i;
			return -1;
		}

		private static int CharacterAt(TMP_Text text, Vector3 position, Camera camera)
		{
			RectTransformUtility.ScreenPointToLocalPointInRectangle(text.rectTransform, position, camera, out Vector2 local);
			Rect rect = text.rectTransform.rect;
			int line = Mathf.FloorToInt((rect.yMax - local.y) / text.fontSize);
			int column = Mathf.FloorToInt((local.x - rect.xMin) / (text.fontSize / 2f));
			string[] lines = text.GetParsedText().Split('\n');
			if (line < 0 || line >= lines.Length || column < 0 || column >= lines[line].Length) return -1;
			for (int i = 0; i < line; i++) column += lines[i].Length + 1;
			return column;
		}

		/// <summary>Whether the monospaced text runs past its rect's width or height.</summary>
		internal static bool Overflows(TMP_Text text)
		{
			Rect rect = text.rectTransform.rect;
			string[] lines = text.GetParsedText().Split('\n');
			if (lines.Length * text.fontSize > rect.height) return true;
			foreach (string line in lines)
				if (line.Length * text.fontSize / 2f > rect.width) return true;
			return false;
		}

		/// <summary>The &lt;link="id"&gt;…&lt;/link&gt; spans, counted in characters of the parsed text.</summary>
		internal static TMP_LinkInfo[] Links(string text)
		{
			var links = new List<TMP_LinkInfo>();
			int parsed = 0, last = 0, start = 0;
			string id = null;
			foreach (Match tag in Regex.Matches(text, "<[^>]+>"))
			{
				parsed += tag.Index - last;
				last = tag.Index + tag.Length;
				Match open = Regex.Match(tag.Value, "^<link=\"?([^\">]*)\"?>$");
				if (open.Success) { id = open.Groups[1].Value; start = parsed; }
				else if (tag.Value == "</link>" && id != null)
				{
					links.Add(new TMP_LinkInfo { linkId = id, linkTextfirstCharacterIndex = start, linkTextLength = parsed - start });
					id = null;
				}
			}
			return links.ToArray();
		}
	}
}
