using System;

namespace ApiSDK
{
    /// <summary>
    /// A specialty of the catalog, as the filter and transcript pages list it.
    /// </summary>
    public class SpecialtyDetail
    {
        public int SpecialtyId { get; set; }
        public Guid SpecialtyGuid { get; set; }
        public string SpecialtyName { get; set; }
        public bool IsSelected { get; set; }
    }

    /// <summary>
    /// A speaker, with the number of lectures that name them.
    /// </summary>
    public class SpeakerDetail
    {
        public int SpeakerId { get; set; }
        public Guid SpeakerGuid { get; set; }
        public string SpeakerFullName { get; set; }
        public bool IsSelected { get; set; }
        public int TotalCount { get; set; }
    }

    /// <summary>
    /// An institution, with the number of lectures that name it.
    /// </summary>
    public class Institution
    {
        public int ID { get; set; }
        public string InstitutionName { get; set; }
        public bool IsSelected { get; set; }
        public int TotalCount { get; set; }
    }

    /// <summary>
    /// A topic, with the number of lectures that name it.
    /// </summary>
    public class TopicsDetail
    {
        public int TopicId { get; set; }
        public Guid TopicsGuid { get; set; }
        public string TopicsName { get; set; }
        public bool IsSelected { get; set; }
        public int TotalCount { get; set; }
    }

    /// <summary>
    /// A credit qualifier a lecture can count toward.
    /// </summary>
    public class QualifiesDetail
    {
        public int QualifiesId { get; set; }
        public Guid QualifiesGuid { get; set; }
        public string QualifiesName { get; set; }
        public bool IsSelected { get; set; }
    }
}
