namespace NorveLix.Models
{
    /// <summary>
    /// A book of the sample download list that the library and search pages keep (no page fills
    /// it).
    /// </summary>
    public class BookInfo
    {
    }
}
