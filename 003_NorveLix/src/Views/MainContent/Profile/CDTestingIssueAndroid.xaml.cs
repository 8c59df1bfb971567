/*
 * Code-behind for an issue's testing page whose sections sit in an accordion. The constructor
 * registers the section templates, binds the given view model and listens for that view model's
 * message to switch from the post-test section to the evaluation section and show a modal with the
 * message text. The selection handlers keep one answer selected per list and, for the pretest and
 * post-test lists, ask the view model to revalidate. The download button turns a signed URL into
 * an in-memory PDF shown modally. Opening a section is blocked while offline, and for CRNA users
 * the evaluation section stays locked until the post-test is submitted.
 */
using ApiSDK.Accreditation;
using NorveLix.Controls;
using NorveLix.Resources;
using NorveLix.Services;
using NorveLix.Utils;
using NorveLix.ViewModels.CDTesting;
using NorveLix.Views.MainContent.Profile.CDTesting;
using NorveLix.Views.Player;
using Microsoft.AppCenter.Analytics;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net;
using Syncfusion.ListView.XForms;
using Syncfusion.XForms.Accordion;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using ApiSDK;

namespace NorveLix.Views.MainContent.Profile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CDTestingIssueAndroid : ContentPage
    {
		private CDTestingIssueViewModel cDTestingIssueViewModelObj;
		/// <summary>
		/// Accordion indices that may open without a connection; Accordion_Expanding cancels any
		/// other index while offline.
		/// </summary>
		private readonly int[] allowedAccordionsinOfflineMode = { 0, 2 };
		/// <summary>
		/// Used as fixed positions in Accordion.Items, so they must match the section order of the
		/// accordion or the message handler and the evaluation gate act on the wrong section.
		/// </summary>
		private readonly int evaluationItemIndex = 4;
		private readonly int postTestItemIndex = 3;
        public CDTestingIssueAndroid(CDTestingIssueViewModel cDTestingIssueViewModel)
        {
			InitializeComponent();

			// The section templates are built in code; the page's lists take them as dynamic resources.
			Resources["LectureHeaderTemplate"] = new DataTemplate(CreateLectureHeaderView);
			Resources["PretestHeaderTemplate"] = CreatePretestHeaderTemplate();
			Resources["PretestQuestionTemplate"] = new DataTemplate(LoadPretestQuestionTemplate);
			Resources["PostTestHeaderTemplate"] = PostTestHeaderTemplate;
			Resources["PostTestQuestionTemplate"] = new DataTemplate(CreatePostTestQuestionView);
			Resources["PostTestButtonsTemplate"] = new DataTemplate(CreatePostTestButtonsView);
			Resources["EvaluationHeaderTemplate"] = new DataTemplate(CreateEvaluationHeader);
			Resources["EvaluationFooterTemplate"] = CreateEvaluationFooterTemplate();

			this.cDTestingIssueViewModelObj = cDTestingIssueViewModel;
			this.BindingContext = cDTestingIssueViewModelObj;
			// Passing the view model as the source means only messages from this page's own view
			// model are handled; arg becomes the modal's body text.
			MessagingCenter.Subscribe<CDTestingIssueViewModel, string>(this, Constants.kOpenEvaluationSection, async (sender, arg) =>
			   {
				   MainThread.BeginInvokeOnMainThread(() =>
				   {
					   Accordion.Items[postTestItemIndex].IsExpanded = false;
					   Accordion.Items[evaluationItemIndex].IsExpanded = true;

					   // One second later the modal is pushed and the same collapse and expand is
					   // applied again; returning false makes the timer fire only once.
					   Device.StartTimer(TimeSpan.FromMilliseconds(1000), () =>
						 {
							 MoreInformationPage moreInformationPage = new MoreInformationPage();
							 moreInformationPage.InitForm(AppResource.CRNAPosttestModalHeader, arg);
							 Shell.Current.Navigation.PushModalAsync(moreInformationPage);

							 Accordion.Items[postTestItemIndex].IsExpanded = false;
							 Accordion.Items[evaluationItemIndex].IsExpanded = true;

							 return false; //This return value to indicate whether to repeat the timer. And when repeat, still executing the logic in that timer.
							 //true = repeat
							 //False = not repeat
						 });
				   });
			   }, cDTestingIssueViewModel);
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
		}

		private async void Download_Clicked(object sender, EventArgs e)
		{
			if (cDTestingIssueViewModelObj != null)
			{
				// For example, an IssueJalneviaId of "ABC12" gives the path "/pdf/abc12.pdf".
				var url = "/pdf/" + cDTestingIssueViewModelObj.IssueObj.IssueJalneviaId.ToLower() + ".pdf";

				var fileUrl = await _mobileApi.GetSignedUrl(url);
				if (!string.IsNullOrEmpty(fileUrl) && !string.IsNullOrWhiteSpace(fileUrl))
				{
					// The signed URL comes back as a JSON-encoded string, so it is deserialized to
					// get the plain URL text.
					var fileUrlDeserialized = JsonConvert.DeserializeObject<string>(fileUrl);
					OpenPDF(fileUrlDeserialized);
				}
			}
		}
		private async void OpenPDF(string fileUrl)
		{
			await Utility.ShowLoadingPage();
			MemoryStream stream = new MemoryStream();
			try
			{
				// The loading page stays up until the whole PDF is read into memory.
				HttpWebRequest request = HttpWebRequest.Create(fileUrl) as HttpWebRequest;
				using (HttpWebResponse response = await request.GetResponseAsync() as HttpWebResponse)
				{
					using (Stream ms = response.GetResponseStream())
					{
						// The response is copied into memory in 4096-byte chunks, so the viewer
						// gets the whole file at once.
						await ms.CopyToAsync(stream, 4096);
					}
				}
				if (stream != null)
				{
					// Rewinds the copied stream so the viewer reads from the first byte.
					stream.Position = 0;
					await Shell.Current.Navigation.PushModalAsync(new PDFViewer(stream, "Written Summary", true), false);
					Analytics.TrackEvent("CDTesting_WrittenSummary_Downloaded", null);
				}
				else
				{
					await Utility.ShortAlert("No data to show");
				}
			}
			catch (Exception ex)
			{
				// On failure the buffer is closed and the error logged; execution then falls
				// through, so the loading page is hidden on both paths.
				if (stream != null) stream.Close();
				ex.AnalyticsLogError("Error while opening PDF.");
			}
			await Utility.HideLoadingPage();
		}

		private async void chkAgree_StateChanged(object sender, StateChangedEventArgs e)
		{
			// Runs only while the review is not yet recorded; once ReviewStatus is true, toggling
			// the box makes no server call.
			if (cDTestingIssueViewModelObj != null && !cDTestingIssueViewModelObj.IssueObj.ReviewStatus)
			{
				await Utility.ShowLoadingPage();
				var response = await _mobileApi.SetAttestReviewedfield(cDTestingIssueViewModelObj.IssueObj.IssueId, (bool)e.IsChecked);
				await Utility.HideLoadingPage();
				if (response)
				{
					// Only after the server accepts the change does checking make the user
					// eligible and disable the box; if the call fails, the view model is left
					// unchanged.
					cDTestingIssueViewModelObj.IsUserEligibleForTest = (bool)e.IsChecked;
					cDTestingIssueViewModelObj.IsAgreeEnabled = !(bool)e.IsChecked;
					cDTestingIssueViewModelObj.ValidatePostTestAnswers();
				}
				this.BindingContext = cDTestingIssueViewModelObj;
			}
		}

		private async void BackButton_Clicked(object sender, EventArgs e)
		{
			await Shell.Current.GoToAsync("..");
		}

		void PretestAnswerView_SelectionChanged(object sender, ItemSelectionChangedEventArgs e)
		{
			var pretestanswerList = (sender as SfListView).ItemsSource as ObservableCollection<AnswerDto>;
			if (e.AddedItems == null || e.AddedItems.Count == 0)
			{
				return;
			}

			var selectedItem = e.AddedItems[0];
			// Pretest answers change only for an eligible user; the loop clears every other
			// answer, so the list acts as single choice.
			if (pretestanswerList != null && cDTestingIssueViewModelObj.IsUserEligibleForTest)
			{
				foreach (var item in pretestanswerList)
				{
					item.IsSelected = selectedItem == item ? true : false;
				}

				cDTestingIssueViewModelObj.ValidatePreTestAnswers();
			}
		}

		void PostestAnswerView_SelectionChanged(object sender, ItemSelectionChangedEventArgs e)
		{
			var posttestanswerList = (sender as SfListView).ItemsSource as ObservableCollection<AnswerDto>;
			if (e.AddedItems == null ||
				(e.AddedItems != null && e.AddedItems.Count == 0))
			{
				return;
			}

			var selectedItem = e.AddedItems[0];

			// During a retake, tapping an answer that is already recorded as correct in the
			// current attempt is ignored.
			if (cDTestingIssueViewModelObj.IsPostTestRetakeCommandExecuted
				&& cDTestingIssueViewModelObj.SelectedCorrectAnswersinCurrentAttempt
				.Contains(((AnswerDto)selectedItem).Id))
			{
				return;
			}

			if (posttestanswerList != null && cDTestingIssueViewModelObj.IsPostTestSubmitAllowed)
			{
				foreach (var item in posttestanswerList)
				{
					// IsPostSaveValid is set only when an item's selection actually changes, so
					// tapping the answer that is already selected does not mark the answers as
					// changed.
					var currentstate = item.IsSelected;
					item.IsSelected = selectedItem == item ? true : false;
					if (currentstate != item.IsSelected)
						cDTestingIssueViewModelObj.IsPostSaveValid = true;
				}

				cDTestingIssueViewModelObj.ValidatePostTestAnswers();
			}
		}

		private void EvaluationAnswerView_SelectionChanged(object sender, Xamarin.Forms.SelectionChangedEventArgs e)
		{
			var evaluationAnswerList = (sender as CollectionView).ItemsSource as ObservableCollection<EvaluationAnswer>;
			// A cleared selection is ignored; unlike the test lists, this handler only updates
			// IsSelected and asks for no validation.
			if (e.CurrentSelection.Count == 0)
			{
				return;
			}

			var selectedItem = e.CurrentSelection[0];

			if (evaluationAnswerList != null)
			{
				foreach (var item in evaluationAnswerList)
				{
					item.IsSelected = selectedItem == item ? true : false;
				}
			}
		}

		private async void Accordion_Expanding(object sender, ExpandingAndCollapsingEventArgs e)
		{
			// Both checks run one after the other, so an offline CRNA user opening the evaluation
			// section can see two alerts.
			if (!allowedAccordionsinOfflineMode.Contains(e.Index)
				 && !InternetConnectivity.Instance.IsConnected)
			{
				e.Cancel = true;
				await Utility.ShortAlert(AppResource.SystemAppFunctionalityNotAvailableInOfflineModeMessage);
			}

			if (e.Index == evaluationItemIndex)
			{
				// The evaluation section stays closed for CRNA users until IsPostTestSubmitted is
				// true; a null value counts as not submitted.
				if (UserAttributes.Instance.IsCRNAUser == true && cDTestingIssueViewModelObj.IsPostTestSubmitted != true)
				{
					e.Cancel = true;
					await Utility.ShortAlert(AppResource.CompletePosttestBeforeEvaluationMessage);
				}
			}
		}
	}
}
