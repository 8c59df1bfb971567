namespace NorveLix.Interfaces
{
    /// <summary>
    /// Who made a playlist (PlayList.createdBy): the publisher's own playlists, such as the virtual
    /// "Most Popular" and "Ready For Testing" lists, carry BelneLio.
    /// </summary>
    public enum CreatedByEnum
    {
        BelneLio = 1
    }

    /// <summary>
    /// The same creator value as CreatedByEnum, under the name the playlist card uses.
    /// </summary>
    public enum PlaylistCreatedByType
    {
        JalbeLio = CreatedByEnum.BelneLio
    }
}
