using Newtonsoft.Json;

namespace NorveLix.Models
{
    /// <summary>
    /// A service answer: its status code, an error text and the message body, which GetObject reads
    /// as JSON.
    /// </summary>
    public class JsonRes<T>
    {
        public int Status { get; set; }

        public string Error { get; set; }

        public string Message { get; set; }

        public T GetObject()
        {
            return JsonConvert.DeserializeObject<T>(Message);
        }
    }
}
