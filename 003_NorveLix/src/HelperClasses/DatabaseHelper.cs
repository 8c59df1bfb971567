using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ApiSDK.MyLibrary;
using ApiSDK.Playlists.Models;
using SQLite;

namespace NorveLix.HelperClasses
{
    /// <summary>
    /// The device's own store (SQLite): downloaded lectures with their offline bookmark and status,
    /// downloaded playlists and their lectures, and the inbox messages already read.
    /// </summary>
    public class DatabaseHelper
    {
        readonly SQLiteAsyncConnection _database;

        /// <summary>
        /// An inbox message the member has opened.
        /// </summary>
        public class ReadMessage
        {
            [PrimaryKey]
            public int MessageId { get; set; }
        }

        public DatabaseHelper(string dbPath)
        {
            _database = new SQLiteAsyncConnection(dbPath);
            _database.CreateTableAsync<LibraryForSP>().Wait();
            _database.CreateTableAsync<PlayList>().Wait();
            _database.CreateTableAsync<PlayListLecture>().Wait();
            _database.CreateTableAsync<ReadMessage>().Wait();
        }

        #region Lectures

        public Task<List<LibraryForSP>> GetLecturesAsync() => _database.Table<LibraryForSP>().ToListAsync();

        public Task<LibraryForSP> GetLectureAsyncById(int lectureId) => _database.Table<LibraryForSP>().Where(l => l.LectureId == lectureId).FirstOrDefaultAsync();

        public Task<List<LibraryForSP>> GetLectureAsyncByIds(List<int> lectureIds) => _database.Table<LibraryForSP>().Where(l => lectureIds.Contains(l.LectureId)).ToListAsync();

        public Task<List<LibraryForSP>> GetDownloadLecturesAsync() => _database.Table<LibraryForSP>().Where(l => l.isDownloaded).ToListAsync();

        /// <summary>
        /// Lectures whose bookmark or status changed offline and still has to reach the server.
        /// </summary>
        public Task<List<LibraryForSP>> GetLectureAsyncToSync() => _database.Table<LibraryForSP>().Where(l => l.SyncAPI).ToListAsync();

        /// <summary>
        /// Inserts the lecture, or updates its row when the lecture is already stored; 1 when saved.
        /// </summary>
        public async Task<int> SaveLectureAsync(LibraryForSP lecture)
        {
            var stored = await GetLectureAsyncById(lecture.LectureId);
            if (stored != null)
            {
                lecture.ID = stored.ID;
                return await _database.UpdateAsync(lecture);
            }
            return await _database.InsertAsync(lecture);
        }

        /// <summary>
        /// Deletes the stored lecture; the number of rows deleted, -1 when it failed.
        /// </summary>
        public async Task<int> DeleteLectureAsync(int lectureId)
        {
            try
            {
                return await _database.ExecuteAsync("DELETE FROM LibraryForSP WHERE LectureId = ?", lectureId);
            }
            catch (SQLiteException)
            {
                return -1;
            }
        }

        public Task UpdateLectureBookmarkAsync(int lectureId, int bookmark, bool syncApi) =>
            _database.ExecuteAsync("UPDATE LibraryForSP SET Bookmark = ?, SyncAPI = ? WHERE LectureId = ?", bookmark, syncApi, lectureId);

        public Task UpdateLectureStatusAsync(int lectureId, int status, bool syncApi) =>
            _database.ExecuteAsync("UPDATE LibraryForSP SET Status = ?, SyncAPI = ? WHERE LectureId = ?", status, syncApi, lectureId);

        /// <summary>
        /// Marks the lecture as synced with the server.
        /// </summary>
        public Task ResetLectureSyncAsync(int lectureId) =>
            _database.ExecuteAsync("UPDATE LibraryForSP SET SyncAPI = ? WHERE LectureId = ?", false, lectureId);

        #endregion

        #region Playlists

        public Task<List<PlayList>> GetPlaylistsAsync() => _database.Table<PlayList>().ToListAsync();

        public Task<PlayList> GetPlayListAsyncById(int playListId) => _database.Table<PlayList>().Where(p => p.playListID == playListId).FirstOrDefaultAsync();

        /// <summary>
        /// The stored playlist whose name, without its HTML, is the one given.
        /// </summary>
        public async Task<PlayList> GetPlayListAsyncByName(string nameWithoutHtml)
        {
            return (await GetPlaylistsAsync()).FirstOrDefault(p => p.PlayListNameWithOutHTML == nameWithoutHtml);
        }

        /// <summary>
        /// Inserts the playlist, or updates its row when it is already stored; 1 when saved.
        /// </summary>
        public async Task<int> SavePlayListAsync(PlayList playList)
        {
            var stored = await GetPlayListAsyncById(playList.playListID);
            if (stored != null)
            {
                playList.ID = stored.ID;
                return await _database.UpdateAsync(playList);
            }
            return await _database.InsertAsync(playList);
        }

        public Task DeletePlaylist(int playListId) => _database.ExecuteAsync("DELETE FROM PlayList WHERE playListID = ?", playListId);

        public Task<List<PlayListLecture>> GetPlayListLecturesAsyncByPlaylistId(int playListId) => _database.Table<PlayListLecture>().Where(p => p.playListID == playListId).ToListAsync();

        /// <summary>
        /// Stores that the playlist holds the lecture (once); 1 when saved.
        /// </summary>
        public async Task<int> SavePlayListLectureAsync(PlayListLecture playListLecture)
        {
            var stored = await _database.Table<PlayListLecture>().Where(p => p.playListID == playListLecture.playListID && p.LectureId == playListLecture.LectureId).FirstOrDefaultAsync();
            if (stored != null)
            {
                playListLecture.ID = stored.ID;
                return await _database.UpdateAsync(playListLecture);
            }
            return await _database.InsertAsync(playListLecture);
        }

        public Task DeletePlayListLectureAsync(int playListId) => _database.ExecuteAsync("DELETE FROM PlayListLecture WHERE playListID = ?", playListId);

        /// <summary>
        /// The stored lectures of the playlist.
        /// </summary>
        public async Task<List<LibraryForSP>> GetLecturesforPlaylistAsync(int playListId)
        {
            var lectureIds = (await GetPlayListLecturesAsyncByPlaylistId(playListId)).Select(p => p.LectureId).ToList();
            return await GetLectureAsyncByIds(lectureIds);
        }

        #endregion

        #region Inbox

        public Task SaveMessageAsync(int messageId) => _database.InsertOrReplaceAsync(new ReadMessage { MessageId = messageId });

        #endregion
    }
}
