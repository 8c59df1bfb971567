/*
 * Holds playlist sub-groups in an observable collection that views can bind to, and runs a setup
 * step from the constructor.
 */
namespace NorveLix.ViewModels
{
    /// <summary>
    /// Keeps every member from being stripped by the Xamarin linker, so members reached only
    /// through data binding survive.
    /// </summary>
    [Xamarin.Forms.Internals.Preserve(AllMembers = true)]
    public class PlaylistSubGroupsModel
    {
        public PlaylistSubGroupsModel()
        {
            setUpSubGroupsData();
        }

        /// <summary>
        /// Adding or removing items notifies bound views, but assigning a new collection does not,
        /// because this class raises no property-change events.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<ApiSDK.Playlists.Models.PlaylistSubGroup> SubGroups { get; set; }

        public void setUpSubGroupsData()
        {
        }
    }
}
