/*
 * Reads server JSON straight into the SDK models with System.Text.Json, with no phone or server
 * involved, and checks three derived values. The three cases are a playlist duration sent as a
 * TimeSpan string, a lecture name holding doubly encoded HTML, and a playlist group whose playlist
 * list is null. The group case also runs the model's two set-up steps, which build the rows the
 * lists show.
 */
using System;
using System.Text.Json;
using ApiSDK.MyLibrary;
using ApiSDK.Playlists.Models;
using Xunit;

namespace NorveLix.Tests
{
    /// <summary>
    /// Rules of the SDK models that the lists rest on: how the server's JSON is read.
    /// </summary>
    public class ApiSdkTests
    {
        /// <summary>
        /// Web defaults read property names without regard to case and write them in camelCase, so
        /// keys such as playlistDuration bind in both directions.
        /// </summary>
        static readonly JsonSerializerOptions Web = new JsonSerializerOptions(JsonSerializerDefaults.Web);

        [Fact]
        public void PlaylistDurationIsReadFromTheServersTimeSpanString()
        {
            var playlist = JsonSerializer.Deserialize<PlayList>("{\"playlistDuration\":\"1.02:03:04\"}", Web);

            // "1.02:03:04" is 1 day, 2 h, 3 min and 4 s; serializing again must give back the same
            // string form, not a number.
            Assert.Equal(new TimeSpan(1, 2, 3, 4), playlist.playlistDuration);
            Assert.Contains("\"1.02:03:04\"", JsonSerializer.Serialize(playlist, Web));
        }

        [Fact]
        public void LectureNameShowsPlainTextOfDoublyEncodedHtml()
        {
            var lecture = JsonSerializer.Deserialize<LibraryForSP>("{\"lectureName\":\"Heart &amp;lt;i&amp;gt;Failure&amp;lt;/i&amp;gt; &amp;amp; Care\"}", Web);

            Assert.Equal("Heart Failure & Care", lecture.LectureNameWithOutHTML);
            Assert.Equal("No Data", new LibraryForSP().LectureNameWithOutHTML);
        }

        [Fact]
        public void ACollectionSentWithNoPlaylistListCountsNone()
        {
            var groups = new PlaylistSubGroup();
            groups.collectionsPlayListGroup.Add(JsonSerializer.Deserialize<MobileCollectionPlaylistGroup>("{\"playListGroupName\":\"Grand Rounds\",\"playLists\":null}", Web));

            groups.SetUpByBelneLioItems();
            groups.SetUpByBelneLioCollectionItems();

            // A null playLists counts as no playlists. Both set-up steps yield one row reading "0
            // Playlist", and the collection row holds an empty Playlists list rather than null.
            Assert.Equal("0 Playlist", Assert.Single(groups.SubGroupItems).CountInformation);
            var collection = Assert.Single(groups.CollectionSubGroupItems);
            Assert.Equal("0 Playlist", collection.CountInformation);
            Assert.Empty(collection.Playlists);
        }
    }
}
