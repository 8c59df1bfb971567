/*
 * Backs an account screen whose commands navigate through the Xamarin.Forms Shell to named routes,
 * most of them then recording an App Center analytics event. GoBackCommand jumps to the absolute
 * "//main" route. Two loaders fetch the credit score and the profile, logging any exception
 * instead of rethrowing it.
 */
using System;
using System.Windows.Input;
using ApiSDK;
using NorveLix.Utils;
using Microsoft.AppCenter.Analytics;
using Syncfusion.SfRating.XForms;
using Xamarin.Forms;

namespace NorveLix.ViewModels
{
	public class AccountDetailsViewModel : BaseViewModel
	{
		public ICommand GoBackCommand { get; protected set; }
		public delegate void ProfileInformationCallBack(object sender, bool success);
		public Profile ProfileInformation { get; set; }

		public Command btn_Profile_Clicked { get; }
		public Command btn_inbox_Clicked { get; }
		public Command btn_Support_Clicked { get; }
		public Command btn_Preferences_Clicked { get; }
		public Command btn_Transcript_Clicked { get; }
		public Command btn_CDTesting_Clicked { get; }
		public Command CDTestingissuePage_Clicked { get; }

		public AccountDetailsViewModel()
		{
			GoBackCommand = new Command(async parameter =>
			{
				await Shell.Current.GoToAsync("//main");
			});

			// Command runs these async lambdas without awaiting them, so the click handler returns
			// before navigation finishes.
			btn_Profile_Clicked = new Command(async obj => { await ClickProfile(); });
			btn_inbox_Clicked = new Command(async obj => { await ClickInbox(); });
			btn_Support_Clicked = new Command(async obj => { await ClickSupport(); });
			btn_Preferences_Clicked = new Command(async obj => { await ClickPreferences(); });
			btn_Transcript_Clicked = new Command(async obj => { await ClickTranscriptGrid(); }); 
			btn_CDTesting_Clicked = new Command(async obj => { await ClickCDTesting(); });
			CDTestingissuePage_Clicked = new Command(async obj => { await ClickCDTestingissue(); });
		}


		async System.Threading.Tasks.Task ClickProfile()
		{
			// The event is tracked only after GoToAsync completes, so navigation that throws
			// records no event.
			await Shell.Current.GoToAsync("ProfilePage");
			Analytics.TrackEvent("Profile_DetailsPage");
		}

		async System.Threading.Tasks.Task ClickInbox()
		{
			await Shell.Current.GoToAsync("InboxPage");
			Analytics.TrackEvent("Profile_Click_Inbox");
		}

		async System.Threading.Tasks.Task ClickSupport()
		{
			await Shell.Current.GoToAsync("SupportPage");
			Analytics.TrackEvent("Profile_Click_Support");
		}

		async System.Threading.Tasks.Task ClickPreferences()
		{
			await Shell.Current.GoToAsync($"PreferencesPage");
			Analytics.TrackEvent("Profile_Click_Preference");
		}

		async System.Threading.Tasks.Task ClickTranscriptGrid()
		{
			// This route is the only one here that records no analytics event.
			await Shell.Current.GoToAsync($"TrackerTranscriptPage");
		}

		async System.Threading.Tasks.Task ClickCDTesting()
		{
			await Shell.Current.GoToAsync($"CDTestingPage");
			Analytics.TrackEvent("Profile_Click_CDTesting");
		}

		async System.Threading.Tasks.Task ClickCDTestingissue()
		{
			await Shell.Current.GoToAsync($"CDTestingIssuePage");
			Analytics.TrackEvent("Profile_CDTesting_Issues");
		}

		public async System.Threading.Tasks.Task<CreditScore> GetCreditScore()
		{
			try
			{
				// _mobileApi is inherited from BaseViewModel.
				return await _mobileApi.Credits();
			}
			catch (Exception ex)
			{
				ex.AnalyticsLogError("Error while getting credit score API value.");
				// Callers must treat null as a failed fetch.
				return null;
			}
		}

		public async System.Threading.Tasks.Task<Profile> GetProfileDetails()
		{
			// If the fetch throws, this empty Profile is returned. Callers then get a blank object
			// rather than null and cannot tell it from real data.
			Profile userProfile = new Profile();
			try
			{
				userProfile =  await ProfileManager.Instance.GetProfileAsync();

			}
			catch (Exception ex)
			{
				ex.AnalyticsLogError("Error while getting Profile detils.");
			}
			  // Whatever GetProfileAsync returned, including null, is passed through unchanged on
			  // success.
			  return userProfile;
		}
	}
}
