/*
 * Drives a continuing-education test page whose accordion holds sections for the lecture,
 * pre-test, post-test and evaluation. The constructor binds the supplied view model and listens
 * for its signal to move from the post-test to the evaluation section. On the first appearance,
 * updateUI builds the section templates in code and, on iOS or Android, places the platform's
 * lists from CDtestingPage.Resources into scroll views sized from MainGrid's height. Answer taps
 * give single-choice selection and then ask the view model to re-validate. The attestation
 * checkbox reports to `_mobileApi`, and its success is what lets pre-test answers be selected.
 * Accordion_Expanding blocks most sections while offline and keeps CRNA users out of the
 * evaluation until the post-test is submitted.
 */
using NorveLix.Services;
using NorveLix.Utils;
using NorveLix.ViewModels.CDTesting;
using NorveLix.Views.MainContent.Profile.CDTesting;
using NorveLix.Views.Player;
using Microsoft.AppCenter.Analytics;
using Newtonsoft.Json;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.MainContent.Profile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CDTestingIssuePage : ContentPage
    {
        /// <summary>
        /// View model passed to the constructor; it is the binding context and the source of every
        /// test flag read by the handlers below.
        /// </summary>
        private CDTestingIssueViewModel cDTestingIssueViewModelObj;

        /// <summary>
        /// Set in the constructor and cleared by OnAppearing, so the UI is built only once per page
        /// instance and not on each return to it.
        /// </summary>
        public bool IsInitialLoad;

        /// <summary>
        /// Accordion item indexes that may expand with no connection; for example, index 0 or 2
        /// opens offline, while index 3 is cancelled.
        /// </summary>
        private readonly int[] allowedAccordionsinOfflineMode = new[] { 0, 2 };

        /// <summary>
        /// Position of the evaluation section in Accordion.Items; it is used both to switch
        /// sections and to gate expansion.
        /// </summary>
        private readonly int evaluationItemIndex = 4;
        /// <summary>
        /// Position of the post-test section in Accordion.Items; it is collapsed whenever the
        /// evaluation section is opened.
        /// </summary>
        private readonly int postTestItemIndex = 3;

        public CDTestingIssuePage(CDTestingIssueViewModel cDTestingIssueViewModel)
        {
            InitializeComponent();
            cDTestingIssueViewModelObj = cDTestingIssueViewModel;
            this.BindingContext = cDTestingIssueViewModelObj;
            IsInitialLoad = true;

            // The view model raises this after the post-test. The string argument is the body text
            // for the modal that follows. Only this page's own view model is listened to.
            MessagingCenter.Subscribe<CDTestingIssueViewModel,string>(this, Constants.kOpenEvaluationSection, async (sender,arg) =>
            {
                // Accordion state and navigation are changed on the main thread, whichever thread
                // delivered the message.
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    this.Accordion.Items[postTestItemIndex].IsExpanded = false;
                    this.Accordion.Items[evaluationItemIndex].IsExpanded = true;

                    // One-shot timer: returning false stops it, so the modal is shown once, one
                    // second after the sections switch.
                    Device.StartTimer(TimeSpan.FromMilliseconds(1000), () =>
                    {
                        // The modal shows a localized header with the message argument as its
                        // body; PushModalAsync is not awaited, so the timer callback returns at
                        // once.
                        var redirectPage = new NorveLix.Views.Player.MoreInformationPage();
                        redirectPage.InitForm(NorveLix.Resources.AppResource.CRNAPosttestModalHeader, arg);
                        Shell.Current.Navigation.PushModalAsync(redirectPage);

                      
                        // Applies the same collapse and expand again after the modal push, one
                        // second after the first time.
                        this.Accordion.Items[postTestItemIndex].IsExpanded = false;
                        this.Accordion.Items[evaluationItemIndex].IsExpanded = true;

                        return false;
                    });
                });
            }, cDTestingIssueViewModel);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Later appearances, such as returning from the PDF or info modals, keep the existing
            // views and templates.
            if(IsInitialLoad)
            {
                updateUI();
                IsInitialLoad = false;
            }
        }

        public void updateUI()
        {
            // The section templates are built in code; the lists in the page resources take them
            // from here as dynamic resources.
            Resources["LectureHeaderTemplate"] = new DataTemplate(CreateLectureHeaderView);
            Resources["PretestHeaderTemplate"] = CreatePretestHeaderTemplate();
            Resources["PreTestQuestionTemplate"] = CreatePreTestQuestionTemplate();
            Resources["PreTestSubmitButtonTemplate"] = CreatePreTestSubmitButtonTemplate();
            Resources["PostTestHeaderTemplate"] = CreatePostTestHeaderTemplate();
            Resources["PostAnswerViewTemplate"] = CreatePostAnswerViewTemplate();
            Resources["PostTestButtonsTemplate"] = new DataTemplate(CreatePostTestButtonsView);
            Resources["EvaluationHeaderTemplate"] = new DataTemplate(CreateEvaluationHeaderView);
            Resources["EvaluationAnswerTemplate"] = new DataTemplate(CreateEvaluationAnswerView);
            Resources["EvaluationFooterTemplate"] = CreateEvaluationFooterTemplate();

            // Only iOS and Android get the scroll-view wrapping below; any other platform gets the
            // templates alone.
            if (Device.RuntimePlatform == "iOS")
            {
                // The list is defined in CDtestingPage's resource dictionary, not in the visual
                // tree, and is inserted into the page here; iOS and Android use different resource
                // keys.
                var pretTestlistView = (this.CDtestingPage.Resources["PreTestIOSListKey"] as Syncfusion.ListView.XForms.SfListView);

                var preTestScrollView = new ScrollView()
                {
                    Content = pretTestlistView,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                };

                // The section grid and its scroll view share one height, derived by
                // CDTestingPrePostTestHeightConverter from MainGrid.Height, so they follow the
                // page size and scroll inside a bounded area.
                this.PreTestContentMainGrid.SetBinding(Grid.HeightRequestProperty, new Binding
                {
                    Path = "Height",
                    Source = this.MainGrid,
                    Converter = new NorveLix.Converters.CDTestingPrePostTestHeightConverter()
                });

                preTestScrollView.SetBinding(Grid.HeightRequestProperty, new Binding
                {
                    Path = "Height",
                    Source = this.MainGrid,
                    Converter = new NorveLix.Converters.CDTestingPrePostTestHeightConverter()
                });

                // The first existing child is removed before the scroll view is added, so a
                // repeated call swaps that child instead of appending another.
                if (this.PreTestContentMainGrid.Children.Count > 0)
                {
                    this.PreTestContentMainGrid.Children.RemoveAt(0);
                }

                this.PreTestContentMainGrid.Children.Add(preTestScrollView);

                #region Post Test
                var posttTestlistView = (this.CDtestingPage.Resources["PostTestListIOSKey"] as Syncfusion.ListView.XForms.SfListView);

                var postTestScrollView = new ScrollView()
                {
                    Content = posttTestlistView,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,

                };

                this.PostTestContentMainGrid.SetBinding(Grid.HeightRequestProperty, new Binding
                {
                    Path = "Height",
                    Source = this.MainGrid,
                    Converter = new NorveLix.Converters.CDTestingPrePostTestHeightConverter()
                });

                postTestScrollView.SetBinding(Grid.HeightRequestProperty, new Binding
                {
                    Path = "Height",
                    Source = this.MainGrid,
                    Converter = new NorveLix.Converters.CDTestingPrePostTestHeightConverter()
                });


                if (this.PostTestContentMainGrid.Children.Count > 0)
                {
                    this.PostTestContentMainGrid.Children.RemoveAt(0);
                }
                this.PostTestContentMainGrid.Children.Add(postTestScrollView);

                #endregion

                #region Evaluation

                // On iOS the evaluation scroll view wraps a grid from resources rather than the
                // list itself; the list goes separately into EvaluationContentMainGridIOS below.
                var gridObj = this.CDtestingPage.Resources["EvaluationContentScrollMainGridIOSKey"] as Grid;

                var evalListView = (this.CDtestingPage.Resources["EvaluationTestListIOSKey"] as Syncfusion.ListView.XForms.SfListView);

                var evalTestScrollview = new ScrollView()
                {
                    Content = gridObj,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                };

                this.EvaluationContentMainGrid.SetBinding(Grid.HeightRequestProperty, new Binding
                {
                    Path = "Height",
                    Source = this.MainGrid,
                    Converter = new NorveLix.Converters.CDTestingPrePostTestHeightConverter()
                });

                evalTestScrollview.SetBinding(Grid.HeightRequestProperty, new Binding
                {
                    Path = "Height",
                    Source = this.MainGrid,
                    Converter = new NorveLix.Converters.CDTestingPrePostTestHeightConverter()
                });

                if (this.EvaluationContentMainGrid.Children.Count > 0)
                {
                    this.EvaluationContentMainGrid.Children.RemoveAt(0);
                }
                this.EvaluationContentMainGrid.Children.Add(evalTestScrollview);


                // Places the iOS evaluation list into its own container, again replacing the first
                // child if one is present.
                if (this.EvaluationContentMainGridIOS.Children.Count > 0)
                {
                    this.EvaluationContentMainGridIOS.Children.RemoveAt(0);
                }
                this.EvaluationContentMainGridIOS.Children.Add(evalListView);

                #endregion


            }
            else if (Device.RuntimePlatform == "Android")
            {
                var pretTestlistView = (this.CDtestingPage.Resources["PreTestAndroidListKey"] as Syncfusion.ListView.XForms.SfListView);

                var preTestScrollView = new ScrollView()
                {
                    Content = pretTestlistView,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                };

                this.PreTestContentMainGrid.SetBinding(Grid.HeightRequestProperty, new Binding
                {
                    Path = "Height",
                    Source = this.MainGrid,
                    Converter = new NorveLix.Converters.CDTestingPrePostTestHeightConverter()
                });

                preTestScrollView.SetBinding(Grid.HeightRequestProperty, new Binding
                {
                    Path = "Height",
                    Source = this.MainGrid,
                    Converter = new NorveLix.Converters.CDTestingPrePostTestHeightConverter()
                });

                if (this.PreTestContentMainGrid.Children.Count > 0)
                {
                    this.PreTestContentMainGrid.Children.RemoveAt(0);
                }

                this.PreTestContentMainGrid.Children.Add(preTestScrollView);

                #region Post Test
                var posttTestlistView = (this.CDtestingPage.Resources["PostTestListAndroidKey"] as Syncfusion.ListView.XForms.SfListView);

                var postTestScrollView = new ScrollView()
                {
                    Content = posttTestlistView,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                };

                this.PostTestContentMainGrid.SetBinding(Grid.HeightRequestProperty, new Binding
                {
                    Path = "Height",
                    Source = this.MainGrid,
                    Converter = new NorveLix.Converters.CDTestingPrePostTestHeightConverter()
                });

                postTestScrollView.SetBinding(Grid.HeightRequestProperty, new Binding
                {
                    Path = "Height",
                    Source = this.MainGrid,
                    Converter = new NorveLix.Converters.CDTestingPrePostTestHeightConverter()
                });


                if (this.PostTestContentMainGrid.Children.Count > 0)
                {
                    this.PostTestContentMainGrid.Children.RemoveAt(0);
                }
                this.PostTestContentMainGrid.Children.Add(postTestScrollView);

                #endregion

                #region Evaluation

                // On Android the evaluation list itself is the scroll view's content, and there is
                // no separate iOS container step.
                var evalListView = (this.CDtestingPage.Resources["EvaluationTestListAndroidKey"] as Syncfusion.ListView.XForms.SfListView);

                var evalTestScrollview = new ScrollView()
                {
                    Content = evalListView,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                };

                this.EvaluationContentMainGrid.SetBinding(Grid.HeightRequestProperty, new Binding
                {
                    Path = "Height",
                    Source = this.MainGrid,
                    Converter = new NorveLix.Converters.CDTestingPrePostTestHeightConverter()
                });

                evalTestScrollview.SetBinding(Grid.HeightRequestProperty, new Binding
                {
                    Path = "Height",
                    Source = this.MainGrid,
                    Converter = new NorveLix.Converters.CDTestingPrePostTestHeightConverter()
                });

                if (this.EvaluationContentMainGrid.Children.Count > 0)
                {
                    this.EvaluationContentMainGrid.Children.RemoveAt(0);
                }
                this.EvaluationContentMainGrid.Children.Add(evalTestScrollview);

                #endregion
            }

        }

        /// <summary>
        /// Fetches a signed URL for the issue's written-summary PDF and opens it; nothing happens
        /// without a view model or when the URL comes back empty.
        /// </summary>
        private async void Download_Clicked(object sender, EventArgs e)
        {
            if (this.cDTestingIssueViewModelObj != null)
            {
                // Builds a lower-cased relative path; for example, an IssueJalneviaId of "X1"
                // gives "/pdf/x1.pdf".
                var fileUrl = "/pdf/" + cDTestingIssueViewModelObj.IssueObj.IssueJalneviaId.ToLower() + ".pdf";
                var signedURL = await _mobileApi.GetSignedUrl(fileUrl);
                
                if (!string.IsNullOrEmpty(signedURL) && !string.IsNullOrWhiteSpace(signedURL))
                {
                    // The response is a JSON-encoded string, so it is deserialized to remove the
                    // quoting before being used as a URL.
                    var deserializedURL = JsonConvert.DeserializeObject<string>(signedURL);
                    OpenPDF(deserializedURL);
                }
            }
        }

        /// <summary>
        /// Downloads the whole PDF into memory and shows it in a modal PDFViewer, with the loading
        /// page covering the download.
        /// </summary>
        private async void OpenPDF(string fileUrl)
        {
            await Utility.ShowLoadingPage();
            System.IO.MemoryStream stream = new System.IO.MemoryStream();
            HttpWebResponse response = null;
            try
            {
                HttpWebRequest httpReq = (HttpWebRequest)WebRequest.Create(fileUrl);
                response = (HttpWebResponse)await httpReq.GetResponseAsync();
                using (System.IO.Stream responseStream = response.GetResponseStream())
                {
                    // Copies the response body into the memory stream in 4096-byte chunks, so the
                    // full file is in memory before the viewer opens.
                    await responseStream.CopyToAsync(stream, 4096);
                }
                if (stream != null)
                {
                    // Rewinds to the start after the copy so the viewer reads the file from its
                    // first byte; on success the stream is left open and handed to the viewer.
                    stream.Position = 0;
                    // Pushes the viewer without animation, and the analytics event is recorded
                    // only after the push completes.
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
                // On any failure during the request, copy or push, the stream is closed and the
                // error is logged, with no alert shown.
                if(stream!=null)
                {
                    stream.Close();
                }
                ex.AnalyticsLogError("Error while opening PDF.");
            }
            finally
            {
                // The HTTP response is closed on both the success and the failure path.
                if (response != null)
                {
                    response.Close();
                }
            }
            // Runs after both the try and the catch, so the loading page is hidden whether or not
            // the PDF opened.
            await Utility.HideLoadingPage();
        }

        /// <summary>
        /// Records the attestation on the server and, if the call succeeds, lets the user take the
        /// tests.
        /// </summary>
        private async void chkAgree_StateChanged(object sender, Syncfusion.XForms.Buttons.StateChangedEventArgs e)
        {
            if (this.cDTestingIssueViewModelObj != null)
            {
                // Once the issue's ReviewStatus is true, toggling the checkbox sends nothing and
                // changes no flags.
                if (!cDTestingIssueViewModelObj.IssueObj.ReviewStatus)
                {
                    await Utility.ShowLoadingPage();
                    // Sends the new checked state for this issue; the loading page covers only
                    // this call.
                    var response = await _mobileApi.SetAttestReviewedfield(this.cDTestingIssueViewModelObj.IssueObj.IssueId, (bool)e.IsChecked);
                    await Utility.HideLoadingPage();

                    if (response)
                    {
                        // On success a checked box makes the user eligible and disables the
                        // checkbox, so the agreement cannot be undone from here. Post-test answers
                        // are then re-validated with the new eligibility.
                        this.cDTestingIssueViewModelObj.IsUserEligibleForTest = (bool)e.IsChecked;
                        this.cDTestingIssueViewModelObj.IsAgreeEnabled = !(bool)e.IsChecked;
                        cDTestingIssueViewModelObj.ValidatePostTestAnswers();
                    }

                    // Reassigns the same view model as binding context, whether or not the server
                    // call succeeded.
                    this.BindingContext = cDTestingIssueViewModelObj;
                }
            }
        }

        private async void BackButton_Clicked(object sender, EventArgs e)
        {
            // Pauses any media playing through the media manager before leaving, then pops one
            // level with animation.
            if (MediaManager.CrossMediaManager.Current != null)
            {
                await MediaManager.CrossMediaManager.Current.Pause();
            }
            await Shell.Current.GoToAsync("..", true);
        }

        /// <summary>
        /// Makes a tapped pre-test answer the only selected answer of its question, then
        /// re-validates the pre-test.
        /// </summary>
        private void PretestAnswerView_SelectionChanged(object sender, EventArgs e)
        {
            var ansViewObj = sender as Grid;

            ObservableCollection<ApiSDK.Accreditation.AnswerDto> dataSource = null;

            if (Device.RuntimePlatform == "iOS")
            {
                // On iOS the answer grid sits four parents below the SfListView, whose ItemsSource
                // holds the question's answers.
                dataSource = ((ansViewObj.Parent.Parent.Parent.Parent as Syncfusion.ListView.XForms.SfListView).ItemsSource as ObservableCollection<ApiSDK.Accreditation.AnswerDto>);
            }
            else
            {
                // On Android the answers are laid out with BindableLayout, so the parent's items
                // source holds them.
                dataSource = (Xamarin.Forms.BindableLayout.GetItemsSource(ansViewObj.Parent) as ObservableCollection<ApiSDK.Accreditation.AnswerDto>);
            }

            var selectedAns = ansViewObj.BindingContext as ApiSDK.Accreditation.AnswerDto;

            // Taps change nothing until the attestation has made the user eligible, or when the
            // answers cannot be found.
            if (dataSource != null && this.cDTestingIssueViewModelObj.IsUserEligibleForTest)
            {
                foreach (var item in dataSource)
                {
                    // Compares by reference, so exactly the tapped object is selected and every
                    // sibling is cleared; for example, tapping the second of three answers gives
                    // false, true, false.
                    if (selectedAns == item)
                    {
                        item.IsSelected = true;
                    }
                    else
                    {
                        item.IsSelected = false;
                    }
                }

                this.cDTestingIssueViewModelObj.ValidatePreTestAnswers();
            }
        }

        /// <summary>
        /// Post-test version of the single-choice selection; it also marks when the saved answers
        /// need saving again.
        /// </summary>
        private void PostestAnswerView_SelectionChanged(object sender, EventArgs e)
        {
            // A selection mode of None makes the whole post-test read-only.
            if (cDTestingIssueViewModelObj.PostTestSelectionMode == Xamarin.Forms.SelectionMode.None)
            {
                return;
            }
            var ansViewObj = sender as Grid;

            ObservableCollection<ApiSDK.Accreditation.AnswerDto> dataSource = null;

            if (Device.RuntimePlatform == "iOS")
            {
                dataSource = ((ansViewObj.Parent.Parent.Parent.Parent as Syncfusion.ListView.XForms.SfListView).ItemsSource as ObservableCollection<ApiSDK.Accreditation.AnswerDto>);
            }
            else
            {
                dataSource = (Xamarin.Forms.BindableLayout.GetItemsSource(ansViewObj.Parent) as ObservableCollection<ApiSDK.Accreditation.AnswerDto>);
            }

            var selectedAns = ansViewObj.BindingContext as ApiSDK.Accreditation.AnswerDto;

            // During a retake, answers already chosen correctly in the current attempt are locked,
            // so tapping one changes nothing.
            if (this.cDTestingIssueViewModelObj.IsPostTestRetakeCommandExecuted && selectedAns != null && this.cDTestingIssueViewModelObj.SelectedCorrectAnswersinCurrentAttempt.Contains(selectedAns.Id))
            {
                return;
            }

            // Selection is applied only while the view model allows post-test submission.
            if (dataSource != null && this.cDTestingIssueViewModelObj.IsPostTestSubmitAllowed)
            {
                foreach (var item in dataSource)
                {
                    var previouslySelectedAnsStatus = item.IsSelected;

                    if (selectedAns == item)
                    {
                        item.IsSelected = true;
                    }
                    else
                    {
                        item.IsSelected = false;
                    }

                    // IsPostSaveValid becomes true as soon as any answer's state flips; tapping
                    // the already-selected answer flips nothing and leaves the flag as it was.
                    if (previouslySelectedAnsStatus != item.IsSelected)
                    {
                        cDTestingIssueViewModelObj.IsPostSaveValid = true;
                    }
                }

                this.cDTestingIssueViewModelObj.ValidatePostTestAnswers();
                
            }
        }

        /// <summary>
        /// Single-choice selection for an evaluation question; it reads answers only through
        /// BindableLayout on both platforms and runs no validation.
        /// </summary>
        private void EvaluationAnswerView_SelectionChanged(object sender, EventArgs e)
        {
            var ansViewObj = sender as Grid;

            var dataSource = (Xamarin.Forms.BindableLayout.GetItemsSource(ansViewObj.Parent) as ObservableCollection<ApiSDK.Accreditation.EvaluationAnswer>);

            var selectedAns = ansViewObj.BindingContext as ApiSDK.Accreditation.EvaluationAnswer;

            if (dataSource != null)
            {
                foreach (var item in dataSource)
                {
                    if (selectedAns == item)
                    {
                        item.IsSelected = true;
                    }
                    else
                    {
                        item.IsSelected = false;
                    }
                }
            }
        }

        /// <summary>
        /// Runs before a section expands and may cancel it, showing a short alert with the reason.
        /// </summary>
        private async void Accordion_Expanding(object sender, Syncfusion.XForms.Accordion.ExpandingAndCollapsingEventArgs e)
        {
            // Indexes outside the offline list need a connection; for example, index 3 while
            // offline is cancelled, while index 0 is allowed.
            if (!allowedAccordionsinOfflineMode.Contains(e.Index))
            {
                if (!InternetConnectivity.Instance.IsConnected)
                {
                    e.Cancel = true;
                    await Utility.ShortAlert(NorveLix.Resources.AppResource.SystemAppFunctionalityNotAvailableInOfflineModeMessage);
                }
            }

           // The evaluation section can also be cancelled by the check below, after the connection
           // check and independent of its outcome.
           if(e.Index == evaluationItemIndex)
            {
                // CRNA users must submit the post-test first. A null or false IsPostTestSubmitted
                // counts as not submitted, because the comparison is with true.
                if (UserAttributes.Instance.IsCRNAUser == true &&
                    cDTestingIssueViewModelObj.IsPostTestSubmitted != true)
                {
                    e.Cancel = true;
                    await Utility.ShortAlert(NorveLix.Resources.AppResource.CompletePosttestBeforeEvaluationMessage);
                }
            }
        }
    }
}
