namespace NorveLix.Views.MainContent.Playlists
{
    /// <summary>
    /// Which group a sub-group page of playlists belongs to; picks the default sort label and the
    /// group name sent when sorting by last played.
    /// </summary>
    public enum SubGroupType
    {
        NEW,
        Collections,
        RENRORIA,
        ByBelneLio,
        BelneLio = ByBelneLio,
        Melririx,
        Continnum
    }
}
