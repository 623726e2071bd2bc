// Stand-in for Unity's ColorUtility (UnityEngine is not available here): real maths, only the members the project uses.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public static class ColorUtility
    {
        private static readonly Dictionary<string, uint> NamedColors = new Dictionary<string, uint>(StringComparer.OrdinalIgnoreCase)
        {
            { "red", 0xFF0000FFu }, { "cyan", 0x00FFFFFFu }, { "blue", 0x0000FFFFu }, { "darkblue", 0x0000A0FFu },
            { "lightblue", 0xADD8E6FFu }, { "purple", 0x800080FFu }, { "yellow", 0xFFFF00FFu }, { "lime", 0x00FF00FFu },
            { "fuchsia", 0xFF00FFFFu }, { "white", 0xFFFFFFFFu }, { "silver", 0xC0C0C0FFu }, { "grey", 0x808080FFu },
            { "black", 0x000000FFu }, { "orange", 0xFFA500FFu }, { "brown", 0xA52A2AFFu }, { "maroon", 0x800000FFu },
            { "green", 0x008000FFu }, { "olive", 0x808000FFu }, { "navy", 0x000080FFu }, { "teal", 0x008080FFu },
            { "aqua", 0x00FFFFFFu }, { "magenta", 0xFF00FFFFu },
        };

        // Accepts "#RGB", "#RGBA", "#RRGGBB", "#RRGGBBAA" and the HTML colour names listed above.
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = default;
            if (string.IsNullOrEmpty(htmlString)) return false;
            string s = htmlString.Trim();
            uint rgba;
            if (s[0] != '#')
            {
                if (!NamedColors.TryGetValue(s, out rgba)) return false;
                color = ToColor(rgba);
                return true;
            }
            string hex = s.Substring(1);
            if (hex.Length == 3 || hex.Length == 4)
            {
                var sb = new System.Text.StringBuilder();
                foreach (char ch in hex) sb.Append(ch).Append(ch);
                hex = sb.ToString();
            }
            if (hex.Length == 6) hex += "FF";
            if (hex.Length != 8) return false;
            if (!uint.TryParse(hex, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out rgba)) return false;
            color = ToColor(rgba);
            return true;
        }

        private static Color ToColor(uint rgba)
            => new Color32((byte)(rgba >> 24), (byte)(rgba >> 16), (byte)(rgba >> 8), (byte)rgba);

        public static string ToHtmlStringRGB(Color color)
        {
            Color32 c = color;
            return c.r.ToString("X2", CultureInfo.InvariantCulture) + c.g.ToString("X2", CultureInfo.InvariantCulture) + c.b.ToString("X2", CultureInfo.InvariantCulture);
        }

    }
}
