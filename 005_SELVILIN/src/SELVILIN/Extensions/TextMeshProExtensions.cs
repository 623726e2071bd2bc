/*
 * Turns a string into TextMeshPro rich text that applies a set of FontStyles flags. Each style
 * flag adds a tag pair around the text, while the case flags rewrite the text itself.
 */
using System.Text;
using TMPro;

namespace SELVILIN.Extensions
{
    public static class TextMeshProExtensions 
    {
        /// <summary>
        /// Opening tags are appended in flag order and closing tags are inserted at the front, so
        /// the tags nest in reverse order. For example, Bold|Italic on "Hi" gives
        /// &lt;b&gt;&lt;i&gt;Hi&lt;/i&gt;&lt;/b&gt;.
        /// </summary>
        public static string ToRichText(this string pText, FontStyles pStyles)
        {
            StringBuilder Pre = new StringBuilder();
            StringBuilder Post = new StringBuilder();
            if (pStyles.HasFlag(FontStyles.Bold))
            {
                Pre.Append("<b>");
                Post.Insert(0, "</b>");
            }
            if (pStyles.HasFlag(FontStyles.Italic))
            {
                Pre.Append("<i>");
                Post.Insert(0, "</i>");
            }
            if (pStyles.HasFlag(FontStyles.Underline))
            {
                Pre.Append("<u>");
                Post.Insert(0, "</u>");
            }
            if (pStyles.HasFlag(FontStyles.Strikethrough))
            {
                Pre.Append("<s>");
                Post.Insert(0, "</s>");
            }
            if (pStyles.HasFlag(FontStyles.Superscript))
            {
                Pre.Append("<sup>");
                Post.Insert(0, "</sup>");
            }
            if (pStyles.HasFlag(FontStyles.Subscript))
            {
                Pre.Append("<sub>");
                Post.Insert(0, "</sub>");
            }
            if (pStyles.HasFlag(FontStyles.Highlight))
            {
                Pre.Append("<mark=#FFFF00AA>");
                Post.Insert(0, "</mark>");
            }
            // In this chain, UpperCase wins over LowerCase, and either case flag stops the
            // smallcaps tag from being added.
            if (pStyles.HasFlag(FontStyles.UpperCase))
            {
                pText = pText.ToUpper();
            }
            else if (pStyles.HasFlag(FontStyles.LowerCase))
            {
                pText = pText.ToLower();
            }
            else if (pStyles.HasFlag(FontStyles.SmallCaps))
            {
                Pre.Append("<smallcaps>");
                Post.Insert(0, "</smallcaps>");
            }

            // If none of the checked flags is set, the text comes back unchanged with no tags.
            return Pre.ToString() + pText + Post.ToString();
        }
    }
}
