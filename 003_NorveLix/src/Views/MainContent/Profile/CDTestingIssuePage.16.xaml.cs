/*
 * Builds a test page from a view model, the chosen issue and the user's profile. The constructor
 * tags each grouped question of the issue with the user and the view model's provider, then passes
 * view-model values to named page elements through their Insert method. It also writes the
 * assessment answers to the console. OnAppearing sets up the navigation bar each time the page
 * shows.
 */
using NorveLix.ViewModels.CDTesting.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.MainContent.Profile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CDTestingIssuePage : ContentPage
    {
        private CdTestingViewModel viewModel;
        public CDTestingIssuePage(CdTestingViewModel viewModel, CDWatchVideoResponse selectedIssue, UserProfileResponse.UserProfile user)
        {
            // With no user the page pops itself and returns before InitializeComponent, so the
            // binding context and named elements are never set up.
            if(user == null)
            {
                Navigation.PopAsync();
                return;
            }
            // The same view model is kept in the field and used as the binding context, so
            // bindings and the Insert calls below read one source.
            BindingContext = this.viewModel = viewModel;            

            // The named elements used below are assigned by InitializeComponent, so it must run
            // before any Insert call.
            InitializeComponent();
            // Only the questions come from selectedIssue; a null selectedIssue or question list
            // throws here.
            foreach(var question in selectedIssue.PostPreGroupedQuestions)
            {
                question.userProfile = user;
                question.accreditationStampName = viewModel.LrBodyProvider;
            }

            //Insert Page Title using Resources
            pageTitle.Insert(viewModel.SelectedIssue);
            pageTitleAccrediting.Insert(viewModel.LrBodyProvider);
            videoSelectedIssueTest.Insert(viewModel.SelectedIssue);
            accreditationStampName.Insert(viewModel.LrBodyProvider);

            //Insert Post Test Title using Resource
            postTestTitle.Insert(viewModel.PostQuestionTitle);

            //Insert Post Result using Resources
            postResultTitle.Insert(viewModel.PostTestResultTitle);
            // Gives the post-test quiz's question count as text, for example "10" for ten
            // questions.
            postTestQuestionLength.Insert(viewModel.PostTestQuizDetailResponse.QuizQuestions.Count.ToString());
            postCompletedQuestion.Insert(viewModel.AnsweredQuestions.ToString());
            postReachBackMessage.Insert(viewModel.AudioMessage.PostQuestionResultMessage);

            //Insert Quiz Result using Resources
            quizResultTitle.Insert(viewModel.QuizResultTitle);
            testPaperPoint.Insert(viewModel.PercentageResult.ToString());
            IncreaseOrDecreaseMessage.Insert(viewModel.AudioMessage.QuizResultMessage);
            selectedIssueMessage.Insert(viewModel.SelectedIssue);

            // Writes each answer's score and description once, and a second time when its Count is
            // above 1.
            foreach(var assessmentAns in viewModel.AssessmentAnswerResponse)
            {
                Console.WriteLine(assessmentAns.Score + " - " + assessmentAns.Description);
                var count = assessmentAns.Count;
                if(count > 1)
                {
                    Console.WriteLine(assessmentAns.Score + " - " + assessmentAns.Description);
                }
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Both branches show the navigation bar and set the title "Test" with topStackLayout
            // as the title view, while the Shell back button is hidden and disabled.
            if (App.IsDarkTheme)
            {
                NavigationPage.SetBackButtonTitle(this, null);
                NavigationPage.SetHasNavigationBar(this, true);
                NavigationPage.SetHasBackButton(this, true);
                Shell.SetBackButtonBehavior(this, new BackButtonBehavior
                {
                    TextOverride = "",
                    IsEnabled = false,
                    IsVisible = false
                });
                this.Title = "Test";
                NavigationPage.SetTitleView(this, topStackLayout);
                NavigationPage.SetTitleIconImageSource(this, null);
            }
            else
            {
                NavigationPage.SetBackButtonTitle(this, null);
                NavigationPage.SetHasNavigationBar(this, true);
                NavigationPage.SetHasBackButton(this, true);
                Shell.SetBackButtonBehavior(this, new BackButtonBehavior
                {
                    TextOverride = "",
                    IsEnabled = false,
                    IsVisible = false
                });
                this.Title = "Test";
                NavigationPage.SetTitleView(this, topStackLayout);
                NavigationPage.SetTitleIconImageSource(this, null);
            }
        }
    }
}
