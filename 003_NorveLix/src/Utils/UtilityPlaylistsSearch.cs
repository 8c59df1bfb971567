using NorveLix.Views.MainContent.Playlists;

namespace NorveLix.Utils
{
    /// <summary>
    /// The playlists sub-group page on show, kept so it can be rebound when its playlists change.
    /// </summary>
    public static partial class Utility
    {
        static SubGroupPlaylistsPage _subGroupPlaylistsPage;

        /// <summary>
        /// Remembers the sub-group page last opened.
        /// </summary>
        public static void setInstance(SubGroupPlaylistsPage page)
        {
            _subGroupPlaylistsPage = page;
        }

        /// <summary>
        /// The sub-group page last opened, or null.
        /// </summary>
        public static SubGroupPlaylistsPage getInstance()
        {
            return _subGroupPlaylistsPage;
        }
    }
}
