/*
 * Extension helpers: a deep copy made by a Json.NET serialize-then-deserialize round trip, and a
 * count-plus-word label.
 */
using System;
using Newtonsoft.Json;

namespace NorveLix.Utils
{
    #region Classes
    public static class GenericUtility
    {
        public static T DeepClone<T>(this T obj)
        {
            var json = JsonConvert.SerializeObject(obj);
            return JsonConvert.DeserializeObject<T>(json);
        }


        public static string PluralizeText(this int count, string value)
        {
            if (string.IsNullOrEmpty(value))
                return "";
            // Only counts above one add "s", so 0 gives "0 item" and 2 gives "2 items". The word
            // is trimmed either way.
            return string.Format("{0} {1}", count, count > 1 ? value.Trim() + "s" : value.Trim());
        }
    }
    #endregion
}
