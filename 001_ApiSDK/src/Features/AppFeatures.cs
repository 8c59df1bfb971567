/*
 * Root of the feature-flag settings, with one group per app area. Each group is created inline, so
 * a freshly constructed AppFeatures has no null group.
 */
namespace ApiSDK.Features
{
    public class AppFeatures
    {
        public LibaryFeatures Library { get; set; } = new LibaryFeatures();

        public ProfileFeatures Profile { get; set; } = new ProfileFeatures();

        public PlaylistFeatures Playlist { get; set; } = new PlaylistFeatures();

        public SearchFeatures Search { get; set; } = new SearchFeatures();

        public TrackerFeatures Tracker { get; set; } = new TrackerFeatures();

        public MiscallaneousFeatures Miscallaneous { get; set; } = new MiscallaneousFeatures();
    }
}
