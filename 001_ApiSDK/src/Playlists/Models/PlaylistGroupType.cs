namespace ApiSDK.Playlists.Models
{
    /// <summary>
    /// Values follow member order, so myPlaylistGroup is 0; append new groups rather than inserting
    /// them.
    /// </summary>
    public enum PlaylistGroupType
    {
        myPlaylistGroup,
        renroriaPlaylistGroup,
        byBelneLioGroup,
        melririxPlaylistGroup,
        continnumPlaylistGroup,
        downloadedGroup,
        archivedGroup
    }
}
