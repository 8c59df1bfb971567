/*
 * Holds four playlist sources and builds display items from them. SetUpByBelneLioItems replaces
 * SubGroupItems with up to four summary items in a fixed order: Subscriptions, Board Reviews,
 * Collections, Auto-Updated Playlists, skipping any source that is empty.
 * SetUpByBelneLioCollectionItems separately builds one item per collection into
 * CollectionSubGroupItems. Both methods start fresh lists, so repeat calls do not pile up items,
 * and every count label comes from PluralizeText.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;
using ApiSDK.Playlists.Models;

namespace ApiSDK.Playlists.Models
{
    public class PlaylistSubGroup : BaseModel
    {
        public List<PlayList> subscriptionsPlayListGroup { get; set; } = new List<PlayList>();

        public List<PlayList> boardReviewsPlayListGroup { get; set; } = new List<PlayList>();

        public List<PlayList> autoUpdatePlayListGroup { get; set; } = new List<PlayList>();

        public List<MobileCollectionPlaylistGroup> collectionsPlayListGroup { get; set; } = new List<MobileCollectionPlaylistGroup>();

        public List<PlaylistSubGroupItem> SubGroupItems { get; set; } = new List<PlaylistSubGroupItem>();

        public List<PlaylistSubGroupItem> CollectionSubGroupItems { get; set; } = new List<PlaylistSubGroupItem>();

        public PlaylistSubGroup()
        {
        }

        public void SetUpByBelneLioItems()
        {
            SubGroupItems = new List<PlaylistSubGroupItem>();
            ///Subscriptions

            if (subscriptionsPlayListGroup.Count > 0)
            {
                PlaylistSubGroupItem subscription = new PlaylistSubGroupItem();
                subscription.SubGroupName = "Subscriptions";
                subscription.CountInformation = PluralizeText(subscriptionsPlayListGroup.Count, "Playlist");
                // Sorted oldest lastUpdatedDate first. The source property itself is replaced by
                // the sorted copy, so later readers see the new order.
                List<PlayList> sortedList = subscriptionsPlayListGroup.OrderBy(i => i.lastUpdatedDate).ToList();
                subscriptionsPlayListGroup = sortedList;
                // The item and the property now hold the same list object.
                subscription.Playlists = subscriptionsPlayListGroup;
                SubGroupItems.Add(subscription);
            }

            ///BoardReviews
            if (boardReviewsPlayListGroup.Count > 0)
            {
                PlaylistSubGroupItem boardReviews = new PlaylistSubGroupItem();
                boardReviews.SubGroupName = "Board Reviews";
                boardReviews.CountInformation = PluralizeText(boardReviewsPlayListGroup.Count, "Playlist");
                List<PlayList> sortedList = boardReviewsPlayListGroup.OrderBy(i => i.lastUpdatedDate).ToList();
                boardReviewsPlayListGroup = sortedList;
                boardReviews.Playlists = boardReviewsPlayListGroup;
                SubGroupItems.Add(boardReviews);
            }

            ///Collections
            if (collectionsPlayListGroup.Count > 0)
            {
                PlaylistSubGroupItem collections = new PlaylistSubGroupItem();
                collections.SubGroupName = "Collections";
                // Totals the playlists across all collections, skipping null lists. For example,
                // collections of 2, null and 3 give "5 Playlists".
                int sum = 0;
                foreach (MobileCollectionPlaylistGroup group in collectionsPlayListGroup)
                {
                    if (group.PlayLists != null)
                    {
                        sum += group.PlayLists.Count;
                    }
                }
                collections.CountInformation = PluralizeText(sum, "Playlist");
                // This summary item carries an empty list. Per-collection items come from
                // SetUpByBelneLioCollectionItems.
                collections.Playlists = new List<PlayList>();
                SubGroupItems.Add(collections);
            }

            ///Auto-Updated Playlists
            if (autoUpdatePlayListGroup.Count > 0)
            {
                PlaylistSubGroupItem autoUpdated = new PlaylistSubGroupItem();
                autoUpdated.SubGroupName = "Auto-Updated Playlists";
                autoUpdated.CountInformation = PluralizeText(autoUpdatePlayListGroup.Count, "Playlist");
                // ToList only copies without sorting, so auto-updated playlists keep their
                // incoming order.
                List<PlayList> sortedList = autoUpdatePlayListGroup.ToList();
                autoUpdatePlayListGroup = sortedList;
                autoUpdated.Playlists = autoUpdatePlayListGroup;
                SubGroupItems.Add(autoUpdated);
            }
        }

        /// <summary>
        /// Rebuilds one item per collection, named after it. A null PlayLists counts as none.
        /// </summary>
        public void SetUpByBelneLioCollectionItems()
        {
            CollectionSubGroupItems = new List<PlaylistSubGroupItem>();
            // With no collections, CollectionSubGroupItems is left empty but not null.
            if (collectionsPlayListGroup.Count > 0)
            {
                foreach (MobileCollectionPlaylistGroup collectionG in collectionsPlayListGroup)
                {
                    PlaylistSubGroupItem collections = new PlaylistSubGroupItem();
                    // The raw name is passed in, and the item's SubGroupName getter adds the HTML
                    // wrapping when it is read.
                    collections.SubGroupName = collectionG.PlayListGroupName;
                    collections.CountInformation = PluralizeText(collectionG.PlayLists?.Count ?? 0, "Playlist");
                    collections.Playlists = collectionG.PlayLists ?? new List<PlayList>();
                    CollectionSubGroupItems.Add(collections);
                }
            }
        }

        /// <summary>
        /// Builds "count word", trimming the word and adding "s" only for counts above 1. So 4
        /// gives "4 Playlists", while 1, 0 and negatives give the singular, for example "0
        /// Playlist". A null or empty word yields an empty string.
        /// </summary>
        private string PluralizeText(int count, string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return "";
            }
            return string.Format("{0} {1}", count, count > 1 ? value.Trim() + "s" : value.Trim());
        }
    }
}
