using System.Net;

namespace ApiSDK.Utils1
{
    /// <summary>
    /// Text helpers for the HTML the server sends in lecture fields.
    /// </summary>
    public static class Utility
    {
        /// <summary>
        /// Decodes HTML entities again and again until the text stops changing, so doubly encoded
        /// text ("&amp;amp;lt;") comes back plain. Null stays null.
        /// </summary>
        public static string RecursiveHtmlDecode(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }
            string decoded = WebUtility.HtmlDecode(text);
            return decoded == text ? text : RecursiveHtmlDecode(decoded);
        }
    }
}
