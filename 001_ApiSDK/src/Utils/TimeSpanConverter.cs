/*
 * Stores TimeSpan values as JSON strings and reads them back with TimeSpan.Parse.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace ApiSDK.Utils;

public class TimeSpanConverter : JsonConverter<TimeSpan>
{
    public override TimeSpan Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        // A JSON null or a malformed string makes Parse throw. For example, "1.02:03:04" reads as
        // one day, two hours, three minutes and four seconds.
        return TimeSpan.Parse(reader.GetString());
    }

    public override void Write(Utf8JsonWriter writer, TimeSpan value, JsonSerializerOptions options)
    {
        // Produces the invariant "c" form, such as 1.02:03:04, which Read parses back.
        writer.WriteStringValue(value.ToString());
    }
}
