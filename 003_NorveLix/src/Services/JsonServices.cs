/*
 * Loads a JSON file embedded in this assembly and wraps its raw text in a JsonRes with status 200
 * and an empty error, the same result type the web client returns.
 */
using NorveLix.Models;
using NorveLix.Utils;
using Newtonsoft.Json;
using System.Reflection;

namespace NorveLix.Services
{
    public class JsonServices
    {
        public static JsonRes<T> Execute<T>(string jsonFile)
        {
            var  jsonFileName = jsonFile + ".json";
            var assembly = typeof(JsonServices).GetTypeInfo().Assembly;
            // For example, jsonFile "Courses" in assembly "NorveLix" reads
            // "NorveLix.JsonFiles.Courses.json".
            var resName = assembly.GetName().Name + ".JsonFiles." + jsonFileName;
            // When no resource has that name, GetManifestResourceStream returns null and the
            // StreamReader constructor throws ArgumentNullException, so the caller gets an
            // exception rather than an error status.
            using (var stream = assembly.GetManifestResourceStream(resName))
            using (var reader = new System.IO.StreamReader(stream))
            {
                var json = reader.ReadToEnd();
                var modelData = new JsonRes<T>()
                {
                    Status = 200,
                    Error = "",
                    Message = json
                };
                return modelData;
            }
        }
    }
}
