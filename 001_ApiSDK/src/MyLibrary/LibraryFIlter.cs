/*
 * Carries one library filter: an integer type code, a value, an optional value and an untyped
 * occur map.
 */
using ApiSDK.Utils1;
using System.Collections;

namespace ApiSDK.MyLibrary
{
    public class LibraryFIlter
    {
        public int filterType { get; set; }
        public string value { get; set; }
        public string optionalValue { get; set; }
        public IDictionary occur { get; set; }
    }
}
