namespace NorveLix.Views.MainContent.Library
{
    /// <summary>
    /// Which lecture list a view shows.
    /// </summary>
    public enum LibraryViewType
    {
        All,
        LastPlayed,
        Downloaded,
        Added,
        Archived,
        Catalog,
        MyLibrary,
        Playlist,
        MostPopular,
        MostPopularCatalog,
        ReadyForTesting
    }
}
