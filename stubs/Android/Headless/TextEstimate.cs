// Stand-in for Android text measurement (not usable on this platform: no fonts are rendered): an estimate of the
// size of wrapped text from its length, the font size and the width available.
using System;

namespace Android.Headless
{
    /// <summary>
    /// Estimates the size of text: a character is half the font size wide, a line 1.2 font sizes high, and
    /// words wrap at the width available.
    /// </summary>
    internal static class TextEstimate
    {
        /// <summary>
        /// Estimates the size of text.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="fontSize">The font size (in the unit of the result).</param>
        /// <param name="maxWidth">The width available (infinity for none).</param>
        /// <param name="maxLines">The most lines shown (0 or less for no limit).</param>
        /// <returns>The width and height.</returns>
        public static (double Width, double Height) Measure(string text, double fontSize, double maxWidth, int maxLines = 0)
        {
            var charWidth = fontSize * 0.5;
            var lines = 0;
            var widest = 0.0;
            foreach (var paragraph in (text ?? string.Empty).Split('\n'))
            {
                var lineWidth = 0.0;
                lines++;
                foreach (var word in paragraph.Split(' '))
                {
                    var wordWidth = word.Length * charWidth;
                    var needed = lineWidth > 0 ? lineWidth + charWidth + wordWidth : wordWidth;
                    if (needed <= maxWidth || lineWidth == 0 && wordWidth <= maxWidth)
                    {
                        lineWidth = needed;
                        continue;
                    }

                    if (lineWidth > 0)
                    {
                        widest = Math.Max(widest, lineWidth);
                        lines++;
                    }

                    var wrapped = (int)Math.Max(0, Math.Ceiling(wordWidth / maxWidth) - 1);
                    lines += wrapped;
                    lineWidth = wrapped > 0 ? wordWidth - wrapped * maxWidth : wordWidth;
                    widest = Math.Max(widest, Math.Min(wordWidth, maxWidth));
                }

                widest = Math.Max(widest, lineWidth);
            }

            if (maxLines > 0)
            {
                lines = Math.Min(lines, maxLines);
            }

            return (Math.Min(widest, maxWidth), lines * fontSize * 1.2);
        }
    }
}
