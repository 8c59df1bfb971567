namespace NorveLix.Models
{
    /// <summary>
    /// A row of the Topics page: a specialty name, or the "State Requirements" entry.
    /// </summary>
    public class SearchTopic
    {
        public string TopicName { get; set; }
    }
}
