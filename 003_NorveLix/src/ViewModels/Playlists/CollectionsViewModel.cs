/*
 * Exposes a change-notifying list of playlist sub-groups for binding, plus a fixed "Collections"
 * heading rendered as HTML.
 */
using ApiSDK;
using ApiSDK.Playlists.Models;
using NorveLix.Models;
using NorveLix.Services;
using NorveLix.Utils;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using NorveLix.Resources;
using NorveLix.Views.Player;
using ApiSDK.MyLibrary;
using Microsoft.AppCenter.Analytics;


namespace NorveLix.ViewModels.Playlists
{
    [Preserve(AllMembers = true)]
    public class CollectionsViewModel : BaseViewModel
    {
        private ObservableCollection<PlaylistSubGroupItem> subGroupItems;
        public ObservableCollection<PlaylistSubGroupItem> SubGroupItems
        {
            get
            {
                return subGroupItems;
            }
            set
            {
                // Assigning a new collection raises the change notification, but adding to or
                // removing from the existing collection relies on its own collection events.
                subGroupItems = value;
                OnPropertyChanged("SubGroupItems");
            }
        }

        public CollectionsViewModel()
        {
        }

        public string SubGroupNameTitle
        {
            
            // Builds an HTML body with inline font styling around the literal text, so the bound
            // view must render HTML rather than plain text.
            get { return "<body style=\"" + $"font-family:Avenir-Heavy;font-size:18px;" + "\">" +"Collections" + "</body>"; }
        }

 
    }
}
