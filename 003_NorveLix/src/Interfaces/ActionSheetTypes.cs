namespace NorveLix.Interfaces
{
    /// <summary>
    /// What an overflow (more) menu row does.
    /// </summary>
    public enum OverflowEventType
    {
        None,
        MoreInformation,
        AddToPlaylist,
        Rate,
        Share,
        Archive,
        unArchive,
        RemoveDownloadedLecture,
        RemoveFromPlaylist,
        AddLecturesPlaylist,
        ArchivePlaylist,
        UnArchivePlaylist,
        DeletePlaylist,
        DownloadPlaylist,
        RemoveDownloadPlaylist,
        EditNamePlaylist,
        ReorderPlaylist
    }

    /// <summary>
    /// How the rating sheet was closed.
    /// </summary>
    public enum RateEventType
    {
        Submit,
        Cancel
    }

    /// <summary>
    /// How a text alert was closed.
    /// </summary>
    public enum TextAlertEnum
    {
        OK,
        Cancel
    }
}
