namespace NorveLix.Views.MainContent.Search
{
    /// <summary>
    /// The search the results page runs, sent as its int "SearchType" query value: 0 is a keyword
    /// search, 1 searches a member's interest, and 3 searches by the sub-topic or sub-requirement
    /// filters passed in "SubTopicSubStateRequirementsArrFilter" (the results page applies those
    /// filters for 3 only).
    /// </summary>
    public enum SearchType
    {
        Recommended = 1,
        State_Requirements = 3
    }

    /// <summary>
    /// The search an auto-updated playlist opens: its saved topics, run as filters (see SearchType).
    /// </summary>
    public enum SearchResultType
    {
        Playlist = 3
    }
}
