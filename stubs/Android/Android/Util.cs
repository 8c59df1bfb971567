// Stand-in for Mono.Android (not usable on this platform): Android.Util, the log, display metrics and units.
using System.Diagnostics;

namespace Android.Util
{
    /// <summary>
    /// The system log; lines go to the .NET trace listeners ("D/tag: message").
    /// </summary>
    public static class Log
    {
        /// <summary>
        /// Writes a debug line.
        /// </summary>
        /// <param name="tag">The tag.</param>
        /// <param name="msg">The message.</param>
        /// <returns>The number of characters written.</returns>
        public static int Debug(string tag, string msg)
        {
            return Write("D", tag, msg);
        }

        /// <summary>
        /// Writes an error line.
        /// </summary>
        /// <param name="tag">The tag.</param>
        /// <param name="msg">The message.</param>
        /// <returns>The number of characters written.</returns>
        public static int Error(string tag, string msg)
        {
            return Write("E", tag, msg);
        }

        private static int Write(string level, string tag, string msg)
        {
            var line = level + "/" + tag + ": " + msg;
            Trace.WriteLine(line);
            return line.Length;
        }
    }

    /// <summary>
    /// Units of a dimension value.
    /// </summary>
    public enum ComplexUnitType
    {
        /// <summary>Raw pixels.</summary>
        Px = 0,

        /// <summary>Density-independent pixels.</summary>
        Dip = 1,

        /// <summary>Scaled pixels.</summary>
        Sp = 2,
    }

    /// <summary>
    /// The size and density of the display.
    /// </summary>
    public class DisplayMetrics
    {
        /// <summary>
        /// Gets or sets the logical density (pixels per dp).
        /// </summary>
        public float Density { get; set; }

        /// <summary>
        /// Gets or sets the font scaling density (pixels per sp).
        /// </summary>
        public float ScaledDensity { get; set; }

        /// <summary>
        /// Gets or sets the width of the display in pixels.
        /// </summary>
        public int WidthPixels { get; set; }

        /// <summary>
        /// Gets or sets the height of the display in pixels.
        /// </summary>
        public int HeightPixels { get; set; }

        /// <summary>
        /// Converts a value in the given unit to pixels.
        /// </summary>
        /// <param name="unit">The unit.</param>
        /// <param name="value">The value.</param>
        /// <returns>The value in pixels.</returns>
        internal float ToPixels(ComplexUnitType unit, float value)
        {
            switch (unit)
            {
                case ComplexUnitType.Dip:
                    return value * Density;
                case ComplexUnitType.Sp:
                    return value * ScaledDensity;
                default:
                    return value;
            }
        }
    }
}
