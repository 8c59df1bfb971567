/*
 * Playlist group kinds: the first twelve members take implicit values 0 to 11, and every later
 * member is an alias for one of them.
 */
namespace ApiSDK.Playlists.Models
{
    public enum PlaylistGroupType
    {
        myPlaylistGroup,
        renroriaPlaylistGroup,
        byBelneLioGroup,
        melririxPlaylistGroup,
        continnumPlaylistGroup,
        downloadedGroup,
        archivedGroup,
        Shared,
        AudioLibrary,
        VideoLibrary,
        MostPopular,
        ReadyForTesting,
        /// <summary>
        /// Parsing any alias name gives its target's value, but turning that value back into text
        /// may produce any of its names.
        /// </summary>
        My = myPlaylistGroup,
        MyPlayList = myPlaylistGroup,
        MyPlaylists = myPlaylistGroup,
        selfmanagedPlaylists = myPlaylistGroup,
        ByRENRORIA = renroriaPlaylistGroup,
        ByBelneLio = byBelneLioGroup,
        ByBelneLioGroup = byBelneLioGroup,
        Melririx = melririxPlaylistGroup,
        Continuum = continnumPlaylistGroup,
        Downloaded = downloadedGroup,
        downloaded = downloadedGroup,
        Archived = archivedGroup,
        archivedPlaylists = archivedGroup
    }
}
