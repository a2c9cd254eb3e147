/*
 * Greedily packs space-separated words into lines of at most width characters, cutting any word
 * longer than width into width-sized pieces.
 */
using System.Collections.Generic;
using System.Text;

namespace Quadanor.Core.Texts
{
    public static class TextFormatter
    {
        /// <summary>
        /// Breaks text into lines of at most width characters, at spaces where it can; a longer
        /// word is cut.
        /// </summary>
        public static string VerticalWrap(int width, string text)
        {
            var lines = new List<string>();
            var line = new StringBuilder();
            foreach (string word in text.Split(' '))
            {
                string rest = word;
                // Flushes the line when a space plus this word would not fit, e.g. width 5 with
                // "ab" then "cde": 2+1+3=6, so "ab" goes out alone.
                if (line.Length > 0 && line.Length + 1 + rest.Length > width)
                {
                    lines.Add(line.ToString());
                    line.Clear();
                }
                // Only the word's last piece, at most width long, stays on the open line.
                while (rest.Length > width)
                {
                    lines.Add(rest.Substring(0, width));
                    rest = rest.Substring(width);
                }
                if (line.Length > 0)
                    line.Append(' ');
                line.Append(rest);
            }
            // Adds the open line even when empty, so empty text gives one empty line.
            lines.Add(line.ToString());
            return string.Join("\n", lines);
        }
    }
}
