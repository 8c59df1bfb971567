/*
 * Pairs a display text with a value, both plain strings.
 */
using System.Net.Http;

namespace NorveLix.Models
{
    public class ListItem
    {
        public string Text { get; set; }

        public string Value { get; set; }

    }
}
