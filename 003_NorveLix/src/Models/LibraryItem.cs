/*
 * Holds an id, a text and a lecture name as plain strings.
 */
namespace NorveLix.Models
{
    public class LibraryItem
    {
        public string Id { get; set; }

        public string Text { get; set; }

        public string LectureName { get; set; }

    }
}
