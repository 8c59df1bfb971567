/*
 * Shows one playlist's lectures by handing the playlist to a header view and a lectures library
 * view, keeping a course-count label in step and starting playback of every playable lecture.
 * MessagingCenter messages show or hide the mini player, reload the lectures when this playlist
 * changes and refresh the count. A switch of the current tab on the shell's TabBar ends
 * multi-select mode. The TabBar handler is attached in the constructor and, in OnParentSet, is
 * attached again only while the page has a parent.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using NorveLix.Models;
using NorveLix.Services;
using NorveLix.ViewModels;
using NorveLix.Views.MainContent.Library;
using ApiSDK.MyLibrary;
using ApiSDK.Playlists.Models;
using Microsoft.AppCenter.Analytics;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AudioPlayerInterface = NorveLix.Interfaces.AudioPlayerInterface;
using NorveLix.Utils;
using NorveLix.Views.Player;
using NorveLix.Interfaces;
using NorveLix.Fonts;

namespace NorveLix.Views.MainContent.Views.Playlists
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PlaylistLecturesPage : ContentPage
	{
		PlayList playList;
		public bool isDownloadedPlayList = false;
		/// <summary>
		/// Blocks a second Play All tap while an earlier one is still awaiting playback setup.
		/// </summary>
		bool PlayAllDoubleTap = false;
		TabBar tabBar;


		public PlaylistLecturesPage(PlayList playlist, bool isDownloadedPlaylist = false)
		{
			InitializeComponent();

			playList = playlist;
			plLecturesHeaderView.Playlist = playlist;
			isDownloadedPlayList = isDownloadedPlaylist;
			this.NewLecturesLib.Playlist = playlist;
			this.NewLecturesLib.IsDownloadedPlaylistLectures = isDownloadedPlayList;
			this.NewLecturesLib.OnViewAppeared();
			setUpSubscribers();
			setUpPublishers();

			// The page keeps the TabBar that is current when it is built, and tab changes on that
			// bar end multi-select.
			tabBar = Shell.Current.CurrentItem as TabBar;
			tabBar.PropertyChanged += OnTabBarPropertyChanged;

		}

		void OnTabBarPropertyChanged(object o, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "CurrentItem")
			{
				DisableMultiSelect();
			}
		}

		protected override void OnParentSet()
		{
			base.OnParentSet();
			// Removing the handler first means it is never attached twice, and it stays detached
			// once the page has no parent.
			tabBar.PropertyChanged -= OnTabBarPropertyChanged;
			if (Parent != null)
				tabBar.PropertyChanged += OnTabBarPropertyChanged;
		}

		void setUpPublishers()
		{
			MessagingCenter.Send<ContentPage, bool>(this, "ShouldIShowMiniPlayer", true);
		}

		void setUpSubscribers()
		{
			MessagingCenter.Subscribe<AudioPlayerPageViewModel, bool>(this, "ShowMiniPlayer", (sender, arg) =>
			{
				miniplayerpl.IsVisible = true;
			});

			MessagingCenter.Subscribe<MiniPlayerModel>(this, "HideMiniPlayer", (sender) =>
			{
				miniplayerpl.IsVisible = false;
			});

			// Updating The Course Count
			MessagingCenter.Subscribe<PlayListViewModel, int>(this,
															  Constants.kRefreshPlaylistLectures, (sender, arg) =>
															  {
																  // Only the message for this page's playlist ID
																  // reloads the lectures, so pages for other playlists
																  // ignore it.
																  if (playList.playListID == arg)
																	  setUpPlayListLectures();
															  });

			MessagingCenter.Subscribe<LibraryViewModel>(this,
														Constants.kUpdateCoursesCount, (sender) =>
														{
															setUpCoursesCount();
														});
		}

		public void DisableMultiSelect()
		{
			if (NewLecturesLib.ViewModel.IsTableviewEdited == true)
			{
				NewLecturesLib.ViewModel.ShowMultiSelectListView(false, "");
			}
		}

		void setUpPlayListLectures()
		{
			Task.Run(async () => {
				// The fetch and the label update run on the main thread because they change UI
				// elements.
				await Device.InvokeOnMainThreadAsync(async () => {
					await NewLecturesLib.ViewModel.FetchLectures(-1, (error) =>
					{
						// The callback does not read the error argument, so the label comes only
						// from the loaded lecture count.
						if (NewLecturesLib.ViewModel.Lectures.Count > 0)
							playlistCountLabel.Text = $"{NewLecturesLib.ViewModel.Lectures.Count} Courses";
						else
							playlistCountLabel.Text = $"0 Courses";
					});
				}).ConfigureAwait(false);
			}).ConfigureAwait(false);
		}

		void setUpCoursesCount()
		{
			// Starts at "0 Courses" to cover a null or empty list, then 1 gives "1 Course" and 3
			// gives "3 Courses".
			playlistCountLabel.Text = $"0 Courses";
			if (NewLecturesLib.ViewModel.Lectures != null && NewLecturesLib.ViewModel.Lectures.Count > 1)
				playlistCountLabel.Text = $"{NewLecturesLib.ViewModel.Lectures.Count} Courses";
			else if (NewLecturesLib.ViewModel.Lectures != null && NewLecturesLib.ViewModel.Lectures.Count == 1)
				playlistCountLabel.Text = $"{NewLecturesLib.ViewModel.Lectures.Count} Course";
		}

		async void PlayAllTapped(object sender, EventArgs args)
		{
			if (PlayAllDoubleTap == true)
				return;

			PlayAllDoubleTap = true;

			DisableMultiSelect();
			var nextPage = AudioPlayerPage.AudioPlayerPageInstance();
			// Static flags mark this start as play-all rather than a single lecture for code that
			// reads them later.
			Constants.PlayAll = true;
			Constants.PlaySingle = false;

			// Keeps lectures with AccessStatus 0 or PurchaseState 2, so of (0, 1), (1, 2) and (1,
			// 0) the first two stay; a null list yields an empty collection.
			var lectues = new ObservableCollection<LibraryForSP>(NewLecturesLib.ViewModel.Lectures?.Where(l => l.AccessStatus == 0 || l.PurchaseState == 2) ?? Enumerable.Empty<LibraryForSP>());

			if (lectues.Count > 0)
			{
				// The ID list is rebuilt in the same order as the filtered lectures.
				nextPage.LectureIds = new List<int>();
				for (int i = 0; i < lectues.Count; i++)
				{
					nextPage.LectureIds.Add(lectues[i].LectureId);
				}

				// Playback starts before the player page is shown, and the page is then registered
				// with the mini player.
				await nextPage.startPlaylingPlaylist(lectues, false);
				MiniAudioPlayerViewModel.SetAudioPlayerInstance(nextPage);

				if (Device.RuntimePlatform == "iOS")
				{
					DependencyService.Get<AudioPlayerInterface>().ShowLoadingPage(nextPage);
				}
				else
					await Shell.Current.Navigation.PushModalAsync(nextPage);

				Analytics.TrackEvent($"Playlist_PlayAll_AudioPlaying");
			}

			// With no playable lectures nothing opens, and the flag is cleared again here.
			PlayAllDoubleTap = false;

		}
	}
}
