// Stand-in for Mono.Android (not usable on this platform): Android.Graphics and Android.Graphics.Drawables,
// colours, typefaces and colour drawables.
namespace Android.Graphics
{
    /// <summary>
    /// A colour with alpha.
    /// </summary>
    public struct Color
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Color"/> struct.
        /// </summary>
        /// <param name="r">Red.</param>
        /// <param name="g">Green.</param>
        /// <param name="b">Blue.</param>
        /// <param name="a">Alpha.</param>
        public Color(int r, int g, int b, int a)
        {
            R = (byte)r;
            G = (byte)g;
            B = (byte)b;
            A = (byte)a;
        }

        /// <summary>
        /// Gets the transparent colour.
        /// </summary>
        public static Color Transparent => new Color(0, 0, 0, 0);

        /// <summary>
        /// Gets red.
        /// </summary>
        public byte R { get; }

        /// <summary>
        /// Gets green.
        /// </summary>
        public byte G { get; }

        /// <summary>
        /// Gets blue.
        /// </summary>
        public byte B { get; }

        /// <summary>
        /// Gets alpha.
        /// </summary>
        public byte A { get; }

        /// <summary>
        /// Returns the colour as one ARGB value.
        /// </summary>
        /// <returns>The value.</returns>
        public int ToArgb()
        {
            return (A << 24) | (R << 16) | (G << 8) | B;
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            return "#" + ToArgb().ToString("X8");
        }
    }

    /// <summary>
    /// A font family and style.
    /// </summary>
    public class Typeface
    {
        private Typeface(string familyName, TypefaceStyle style)
        {
            FamilyName = familyName;
            Style = style;
        }

        /// <summary>
        /// Gets the default typeface.
        /// </summary>
        public static Typeface Default { get; } = new Typeface("sans-serif", TypefaceStyle.Normal);

        /// <summary>
        /// Gets the family name.
        /// </summary>
        public string FamilyName { get; }

        /// <summary>
        /// Gets the style.
        /// </summary>
        public TypefaceStyle Style { get; }

        /// <summary>
        /// Returns the typeface of a family and style.
        /// </summary>
        /// <param name="familyName">The family, or null for the default.</param>
        /// <param name="style">The style.</param>
        /// <returns>The typeface.</returns>
        public static Typeface Create(string familyName, TypefaceStyle style)
        {
            return new Typeface(familyName ?? Default.FamilyName, style);
        }
    }

    /// <summary>
    /// Typeface styles.
    /// </summary>
    public enum TypefaceStyle
    {
        /// <summary>Normal.</summary>
        Normal = 0,

        /// <summary>Bold.</summary>
        Bold = 1,

        /// <summary>Italic.</summary>
        Italic = 2,

        /// <summary>Bold italic.</summary>
        BoldItalic = 3,
    }
}

namespace Android.Graphics.Drawables
{
    /// <summary>
    /// Something that can be drawn.
    /// </summary>
    public abstract class Drawable
    {
    }

    /// <summary>
    /// A drawable that fills with one colour.
    /// </summary>
    public class ColorDrawable : Drawable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ColorDrawable"/> class.
        /// </summary>
        /// <param name="color">The colour.</param>
        public ColorDrawable(Color color)
        {
            Color = color;
        }

        /// <summary>
        /// Gets or sets the colour.
        /// </summary>
        public Color Color { get; set; }
    }
}
