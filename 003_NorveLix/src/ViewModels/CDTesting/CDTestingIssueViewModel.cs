/*
 * Drives the test page of one CD issue. The constructor sets the attestation flags from the issue,
 * builds the commands and starts a load that is not awaited. That load reads the member's name
 * claims, then loads the lectures, pre-test, post-test and evaluation in that order, and each step
 * catches its own errors. LoadPostTest derives every post-test button, selection and header flag
 * from the server's AllowSubmit, Submitted and Passed, and both save and submit end by calling it
 * again. A retake edits the loaded post-test in place rather than reloading it, and every instance
 * shares the static lecture cache.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using ApiSDK.Accreditation;
using ApiSDK.CDTesting;
using Microsoft.AppCenter.Analytics;
using Newtonsoft.Json;
using NorveLix.Resources;
using NorveLix.Services;
using NorveLix.Utils;
using Refit;
using Xamarin.Forms;

namespace NorveLix.ViewModels.CDTesting
{
    /// <summary>
    /// One CD issue as its test page shows it: the issue's lectures, the attestation that unlocks the tests,
    /// the pre-test, the post-test (save, submit, retake) and the evaluation. Everything loads from the server
    /// when the view model is made; the lectures last seen for an issue stay available offline.
    /// </summary>
    public class CDTestingIssueViewModel : BaseViewModel
    {
        /// <summary>
        /// Test-type values passed to GetPrePostTestsForIssue to choose the issue's pre-test or its
        /// post-test.
        /// </summary>
        private const int PreTestType = 1;
        private const int PostTestType = 2;

        /// <summary>
        /// The last lecture list fetched for each issue id, shared by every instance for the life
        /// of the process. LoadLectures overwrites an entry on each successful fetch and reads it
        /// back when a fetch fails.
        /// </summary>
        private static readonly Dictionary<int, List<IssueLecture>> LecturesSeen = new Dictionary<int, List<IssueLecture>>();

        private CustomerIssueData _issueObj;
        private ObservableCollection<IssueLecture> _issueLectures = new ObservableCollection<IssueLecture>();
        private bool _isUserEligibleForTest;
        private bool _isAgreeEnabled;
        private AccreditationTestDto _preTest;
        private AccreditationTestDto _postTest;
        private TestEvaluation _testEvaluation;
        private bool _isPreTestSubmitAllowed;
        private bool _isPreTestValid;
        private bool _isPostTestSubmitAllowed;
        private bool _isPostTestValid;
        private bool _isPostSaveValid;
        private bool _isPostTestSaveButtonVisible;
        private bool _isPostTestSubmitButtonVisible;
        private bool _isPostTestRetakeButtonVisible;
        private bool _isPostTestRetakeCommandExecuted;
        private bool? _isPostTestSubmitted;
        /// <summary>
        /// Attempt id sent with post-test saves and submissions: the server's AttemptId while an
        /// unsubmitted test is loaded, and 0 when the test is missing, already submitted, or a
        /// retake has just started.
        /// </summary>
        private int _postTestAttemptId;
        private SelectionMode _postTestSelectionMode = SelectionMode.None;
        private string _submitButtonText = AppResource.PostTestSubmitButtonText;
        private string _postTestHeaderText;
        private bool _evaluationThankyouVisible;
        private bool _isEvaluationHeaderVisible;
        private bool _isEvaluationFooterVisible;
        private bool _isCRNAHeaderVisible;
        private string _fullName;
        private string _crnaId;
        private string _crnaLectureEvaluationHeaderMessage;

        /// <summary>
        /// Makes the view model of <paramref name="issue"/> and starts loading its lectures, tests and
        /// evaluation. A reviewed issue starts with the tests unlocked and the attestation box disabled.
        /// </summary>
        public CDTestingIssueViewModel(CustomerIssueData issue)
        {
            IssueObj = issue;
            IsUserEligibleForTest = issue.ReviewStatus;
            IsAgreeEnabled = !issue.ReviewStatus;
            // A null CRNA attribute counts as not CRNA. The value is read once here, so the texts
            // and gates chosen from it do not follow later changes.
            IsCRNAUser = UserAttributes.Instance.IsCRNAUser == true;
            SubmitButtonText = IsCRNAUser ? AppResource.PostTestCRNASubmitButtonText : AppResource.PostTestSubmitButtonText;

            // The commands must exist before anything sets IsPostTestValid or IsPostSaveValid,
            // because those setters cast them to Command to call ChangeCanExecute. The pre-test
            // command has no can-execute, so SubmitPreTestAnswers guards itself.
            SubmitPreTest = new Command(async () => await SubmitPreTestAnswers());
            SubmitPostTest = new Command(async () => await SubmitPostTestAnswers(), () => IsPostTestValid);
            SavePostTest = new Command(async () => await SavePostTestAnswers(), () => IsPostSaveValid);
            RetakePostTest = new Command(ResetForRetakePostTest);
            // Running under RunIsBusyTaskAsync sets IsBusy for the whole submission, alerts
            // included, and logs any exception that escapes it.
            SubmitEvaluation = new Command(async () => await RunIsBusyTaskAsync(SubmitTestEvaluation));

            // Not awaited, so the page shows at once and the properties fill in as each step
            // finishes; the steps run one after another, not in parallel.
            _ = LoadAsync();
        }

        #region Properties

        /// <summary>
        /// The issue shown.
        /// </summary>
        public CustomerIssueData IssueObj
        {
            get => _issueObj;
            set
            {
                _issueObj = value;
                OnPropertyChanged(nameof(IssueObj));
            }
        }

        /// <summary>
        /// The lectures of the issue.
        /// </summary>
        public ObservableCollection<IssueLecture> IssueLectures
        {
            get => _issueLectures;
            set
            {
                _issueLectures = value;
                OnPropertyChanged(nameof(IssueLectures));
            }
        }

        /// <summary>
        /// Whether the member has attested and may answer the tests.
        /// </summary>
        public bool IsUserEligibleForTest
        {
            get => _isUserEligibleForTest;
            set
            {
                _isUserEligibleForTest = value;
                OnPropertyChanged(nameof(IsUserEligibleForTest));
            }
        }

        /// <summary>
        /// Whether the attestation box may still be changed.
        /// </summary>
        public bool IsAgreeEnabled
        {
            get => _isAgreeEnabled;
            set
            {
                _isAgreeEnabled = value;
                OnPropertyChanged(nameof(IsAgreeEnabled));
            }
        }

        /// <summary>
        /// Whether the member is a CRNA (evaluation gated by the post-test, CRNA texts).
        /// </summary>
        public bool IsCRNAUser { get; }

        /// <summary>
        /// The issue's pre-test (null when it has none or it could not be loaded).
        /// </summary>
        public AccreditationTestDto PreTest
        {
            get => _preTest;
            set
            {
                _preTest = value;
                OnPropertyChanged(nameof(PreTest));
            }
        }

        /// <summary>
        /// The issue's post-test (null when it has none or it could not be loaded).
        /// </summary>
        public AccreditationTestDto PostTest
        {
            get => _postTest;
            set
            {
                _postTest = value;
                OnPropertyChanged(nameof(PostTest));
            }
        }

        /// <summary>
        /// The issue's evaluation while it is still to be answered, else null.
        /// </summary>
        public TestEvaluation TestEvaluation
        {
            get => _testEvaluation;
            set
            {
                _testEvaluation = value;
                OnPropertyChanged(nameof(TestEvaluation));
            }
        }

        /// <summary>
        /// Whether the pre-test may still be answered and submitted.
        /// </summary>
        public bool IsPreTestSubmitAllowed
        {
            get => _isPreTestSubmitAllowed;
            set
            {
                _isPreTestSubmitAllowed = value;
                OnPropertyChanged(nameof(IsPreTestSubmitAllowed));
            }
        }

        /// <summary>
        /// Whether every pre-test question has an answer (and the member has attested).
        /// </summary>
        public bool IsPreTestValid
        {
            get => _isPreTestValid;
            set
            {
                _isPreTestValid = value;
                OnPropertyChanged(nameof(IsPreTestValid));
            }
        }

        /// <summary>
        /// Whether the post-test may be answered and submitted.
        /// </summary>
        public bool IsPostTestSubmitAllowed
        {
            get => _isPostTestSubmitAllowed;
            set
            {
                _isPostTestSubmitAllowed = value;
                OnPropertyChanged(nameof(IsPostTestSubmitAllowed));
            }
        }

        /// <summary>
        /// Whether every post-test question has an answer (and the member has attested); enables Submit.
        /// </summary>
        public bool IsPostTestValid
        {
            get => _isPostTestValid;
            set
            {
                _isPostTestValid = value;
                OnPropertyChanged(nameof(IsPostTestValid));
                ((Command)SubmitPostTest).ChangeCanExecute();
            }
        }

        /// <summary>
        /// Whether post-test answers changed since the last load; enables Save.
        /// </summary>
        public bool IsPostSaveValid
        {
            get => _isPostSaveValid;
            set
            {
                _isPostSaveValid = value;
                OnPropertyChanged(nameof(IsPostSaveValid));
                ((Command)SavePostTest).ChangeCanExecute();
            }
        }

        /// <summary>
        /// Whether the post-test Save button shows.
        /// </summary>
        public bool IsPostTestSaveButtonVisible
        {
            get => _isPostTestSaveButtonVisible;
            set
            {
                _isPostTestSaveButtonVisible = value;
                OnPropertyChanged(nameof(IsPostTestSaveButtonVisible));
            }
        }

        /// <summary>
        /// Whether the post-test Submit button shows.
        /// </summary>
        public bool IsPostTestSubmitButtonVisible
        {
            get => _isPostTestSubmitButtonVisible;
            set
            {
                _isPostTestSubmitButtonVisible = value;
                OnPropertyChanged(nameof(IsPostTestSubmitButtonVisible));
            }
        }

        /// <summary>
        /// Whether the post-test Re-take button shows (after a failed submission).
        /// </summary>
        public bool IsPostTestRetakeButtonVisible
        {
            get => _isPostTestRetakeButtonVisible;
            set
            {
                _isPostTestRetakeButtonVisible = value;
                OnPropertyChanged(nameof(IsPostTestRetakeButtonVisible));
            }
        }

        /// <summary>
        /// Whether a retake is in progress (the answers already right stay locked).
        /// </summary>
        public bool IsPostTestRetakeCommandExecuted
        {
            get => _isPostTestRetakeCommandExecuted;
            set
            {
                _isPostTestRetakeCommandExecuted = value;
                OnPropertyChanged(nameof(IsPostTestRetakeCommandExecuted));
            }
        }

        /// <summary>
        /// Answer ids of the questions answered right in the last attempt, locked during a retake.
        /// </summary>
        public List<int> SelectedCorrectAnswersinCurrentAttempt { get; } = new List<int>();

        /// <summary>
        /// Whether the post-test was submitted (null when it could not be loaded).
        /// </summary>
        public bool? IsPostTestSubmitted
        {
            get => _isPostTestSubmitted;
            set
            {
                _isPostTestSubmitted = value;
                OnPropertyChanged(nameof(IsPostTestSubmitted));
            }
        }

        /// <summary>
        /// Single while post-test answers may be chosen, None while the submitted test is shown.
        /// </summary>
        public SelectionMode PostTestSelectionMode
        {
            get => _postTestSelectionMode;
            set
            {
                _postTestSelectionMode = value;
                OnPropertyChanged(nameof(PostTestSelectionMode));
            }
        }

        /// <summary>
        /// Text of the post-test Submit button.
        /// </summary>
        public string SubmitButtonText
        {
            get => _submitButtonText;
            set
            {
                _submitButtonText = value;
                OnPropertyChanged(nameof(SubmitButtonText));
            }
        }

        /// <summary>
        /// The post-test header (HTML): what to do, or the result of the last submission.
        /// </summary>
        public string PostTestHeaderText
        {
            get => _postTestHeaderText;
            set
            {
                _postTestHeaderText = value;
                OnPropertyChanged(nameof(PostTestHeaderText));
            }
        }

        /// <summary>
        /// Whether the evaluation was already submitted (thank-you line shown).
        /// </summary>
        public bool EvaluationThankyouVisible
        {
            get => _evaluationThankyouVisible;
            set
            {
                _evaluationThankyouVisible = value;
                OnPropertyChanged(nameof(EvaluationThankyouVisible));
            }
        }

        /// <summary>
        /// Whether the general evaluation header shows.
        /// </summary>
        public bool IsEvaluationHeaderVisible
        {
            get => _isEvaluationHeaderVisible;
            set
            {
                _isEvaluationHeaderVisible = value;
                OnPropertyChanged(nameof(IsEvaluationHeaderVisible));
            }
        }

        /// <summary>
        /// Whether the evaluation Submit button shows.
        /// </summary>
        public bool IsEvaluationFooterVisible
        {
            get => _isEvaluationFooterVisible;
            set
            {
                _isEvaluationFooterVisible = value;
                OnPropertyChanged(nameof(IsEvaluationFooterVisible));
            }
        }

        /// <summary>
        /// Whether the CRNA evaluation header (name, id, message) shows.
        /// </summary>
        public bool IsCRNAHeaderVisible
        {
            get => _isCRNAHeaderVisible;
            set
            {
                _isCRNAHeaderVisible = value;
                OnPropertyChanged(nameof(IsCRNAHeaderVisible));
            }
        }

        /// <summary>
        /// Salutation and name of the member, from the sign-in token.
        /// </summary>
        public string FullName
        {
            get => _fullName;
            set
            {
                _fullName = value;
                OnPropertyChanged(nameof(FullName));
            }
        }

        /// <summary>
        /// "AANA ID: " and the member's CRNA id, from the sign-in token.
        /// </summary>
        public string CrnaId
        {
            get => _crnaId;
            set
            {
                _crnaId = value;
                OnPropertyChanged(nameof(CrnaId));
            }
        }

        /// <summary>
        /// The message of the CRNA evaluation header.
        /// </summary>
        public string CRNALectureEvaluationHeaderMessage
        {
            get => _crnaLectureEvaluationHeaderMessage;
            set
            {
                _crnaLectureEvaluationHeaderMessage = value;
                OnPropertyChanged(nameof(CRNALectureEvaluationHeaderMessage));
            }
        }

        /// <summary>
        /// Submits the pre-test answers.
        /// </summary>
        public ICommand SubmitPreTest { get; }

        /// <summary>
        /// Submits the post-test answers (enabled while <see cref="IsPostTestValid"/>).
        /// </summary>
        public ICommand SubmitPostTest { get; }

        /// <summary>
        /// Saves the post-test answers to finish later (enabled while <see cref="IsPostSaveValid"/>).
        /// </summary>
        public ICommand SavePostTest { get; }

        /// <summary>
        /// Starts a retake of a failed post-test.
        /// </summary>
        public ICommand RetakePostTest { get; }

        /// <summary>
        /// Submits the evaluation answers.
        /// </summary>
        public ICommand SubmitEvaluation { get; }

        #endregion

        /// <summary>
        /// Sets <see cref="IsPreTestValid"/>: the member has attested and every pre-test question has an answer.
        /// </summary>
        public void ValidatePreTestAnswers()
        {
            // Never valid before attesting, even with every answer chosen. The value is not
            // recomputed on its own, so it stays stale until this is called again after an answer
            // or the attestation changes.
            IsPreTestValid = IsUserEligibleForTest && AllAnswered(PreTest);
        }

        /// <summary>
        /// Sets <see cref="IsPostTestValid"/>: the member has attested and every post-test question has an answer.
        /// </summary>
        public void ValidatePostTestAnswers()
        {
            // Setting IsPostTestValid also refreshes Submit's can-execute, so this call is what
            // enables or disables the post-test Submit button.
            IsPostTestValid = IsUserEligibleForTest && AllAnswered(PostTest);
        }

        /// <summary>
        /// Requires at least one question and a selected answer in each one. A null test, a null
        /// question list or an empty list gives false, so a test without questions can never be
        /// submitted.
        /// </summary>
        private static bool AllAnswered(AccreditationTestDto test)
        {
            return test?.Questions != null && test.Questions.Count > 0
                && test.Questions.All(q => q.Answers != null && q.Answers.Any(a => a.IsSelected));
        }

        private async Task LoadAsync()
        {
            try
            {
                // GetClaimValue gives null for an absent claim or token. A null salutation leaves
                // just the name, because null concatenates as empty and Trim drops the leading
                // space.
                var name = await Utility.GetClaimValue("FullName");
                var salutation = await Utility.GetClaimValue("Salutation");
                var crnaId = await Utility.GetClaimValue("CrnaId");
                FullName = (salutation + " " + name).Trim();
                // A missing CRNA id still yields the bare "AANA ID: " prefix.
                CrnaId = "AANA ID: " + crnaId;
                CRNALectureEvaluationHeaderMessage = AppResource.CRNALectureEvaluationHeaderMessage;
            }
            catch (Exception ex)
            {
                ex.AnalyticsLogError("Error reading the member's name for a CD issue.");
            }

            // The order matters here. LoadEvaluation may rewrite the post-test header for a CRNA
            // member who has finished the evaluation, and that rewrite only sticks because
            // LoadPostTest has already run.
            await LoadLectures();
            await LoadPreTest();
            await LoadPostTest();
            await LoadEvaluation();
        }

        private async Task LoadLectures()
        {
            List<IssueLecture> lectures = null;
            try
            {
                var response = await _mobileApi.GetLecutuesForIssue(IssueObj.IssueId);
                // Only a successful response with a body is parsed. Any other result, or an
                // exception, leaves lectures null so that the cached list is used.
                if (response is ApiResponse<HttpContent> body && body.IsSuccessStatusCode && body.Content != null)
                {
                    lectures = JsonConvert.DeserializeObject<List<IssueLecture>>(await body.Content.ReadAsStringAsync());
                    LecturesSeen[IssueObj.IssueId] = lectures;
                }
            }
            catch (Exception ex)
            {
                ex.AnalyticsLogError("Error loading the lectures of a CD issue.");
            }

            // When the fetch failed, the last list seen for this issue is used, or an empty
            // collection when there is none, so IssueLectures is never null.
            if (lectures == null)
            {
                LecturesSeen.TryGetValue(IssueObj.IssueId, out lectures);
            }

            IssueLectures = new ObservableCollection<IssueLecture>(lectures ?? new List<IssueLecture>());
        }

        private async Task LoadPreTest()
        {
            try
            {
                PreTest = await _mobileApi.GetPrePostTestsForIssue(IssueObj.IssueId, PreTestType);
            }
            catch (Exception ex)
            {
                // Reset so that a failed reload does not leave an earlier test on show with its
                // old flags.
                PreTest = null;
                ex.AnalyticsLogError("Error loading the pretest of a CD issue.");
            }

            // Answerable only while the server allows submission and has recorded none; a null
            // test gives false.
            IsPreTestSubmitAllowed = PreTest != null && PreTest.AllowSubmit && !PreTest.Submitted;
            ValidatePreTestAnswers();
        }

        private async Task LoadPostTest(bool redirectToEvaluation = false)
        {
            try
            {
                PostTest = await _mobileApi.GetPrePostTestsForIssue(IssueObj.IssueId, PostTestType);
            }
            catch (Exception ex)
            {
                PostTest = null;
                ex.AnalyticsLogError("Error loading the post-test of a CD issue.");
            }

            // open guards every later read of PostTest, so a null test short-circuits before
            // Submitted or Passed is read. Open and unsubmitted: answers are selectable and Save
            // and Submit show. Open, submitted and failed: only Re-take shows. Passed, closed or
            // missing: no post-test button shows.
            var open = PostTest != null && PostTest.AllowSubmit;
            IsPostTestSubmitted = PostTest?.Submitted;
            IsPostTestSubmitAllowed = open;
            // Every load ends any retake in progress: the locked-answer list is cleared and the
            // server's copy of the test replaces the locally edited one.
            IsPostTestRetakeCommandExecuted = false;
            SelectedCorrectAnswersinCurrentAttempt.Clear();
            _postTestAttemptId = PostTest != null && !PostTest.Submitted ? PostTest.AttemptId : 0;
            PostTestSelectionMode = open && !PostTest.Submitted ? SelectionMode.Single : SelectionMode.None;
            IsPostTestSaveButtonVisible = open && !PostTest.Submitted;
            IsPostTestSubmitButtonVisible = open && !PostTest.Submitted;
            IsPostTestRetakeButtonVisible = open && PostTest.Submitted && !PostTest.Passed;
            SetPostTestHeader(redirectToEvaluation);
            ValidatePostTestAnswers();
            // The answers were just loaded, so Save stays disabled until something sets this
            // again.
            IsPostSaveValid = false;
        }

        /// <summary>
        /// Writes the post-test header from the test's state; after a CRNA pass with
        /// <paramref name="redirectToEvaluation"/> it also asks the page to open the evaluation.
        /// </summary>
        private void SetPostTestHeader(bool redirectToEvaluation, bool isEvaluationCompleted = false)
        {
            if (PostTest == null)
            {
                PostTestHeaderText = string.Empty;
                return;
            }

            // A CRNA member with no CRNA credits gets 0. The format "0.##" drops trailing zeros,
            // so 2 prints "2" and 1.5 prints "1.5".
            var credits = IsCRNAUser ? (IssueObj.CreditsCRNA ?? 0) : IssueObj.Credits;
            // A Score of 0.8 gives {score} "80". {correctlyAnsweredQuestionsCount} counts the
            // questions whose selected answer is marked right, for example 7 of a {totalQuestions}
            // of 10.
            var tokens = new Dictionary<string, string>
            {
                { "{score}", Math.Round(PostTest.Score * 100, 0).ToString() },
                { "{correctlyAnsweredQuestionsCount}", PostTest.Questions?.Count(q => q.Answers != null && q.Answers.Any(a => a.IsSelected && a.IsRight)).ToString() ?? "0" },
                { "{totalQuestions}", (PostTest.Questions?.Count ?? 0).ToString() },
                { "{LectureCreditsCrna}", credits.ToString("0.##") }
            };

            // The branches run in order: passed; closed with a server message, shown as it is; not
            // yet submitted, the default instructions; anything else, which is submitted and not
            // passed, gets the failure text.
            if (PostTest.Submitted && PostTest.Passed)
            {
                if (IsCRNAUser)
                {
                    // The CRNA success text depends on the evaluation. The first load passes false
                    // here, and only LoadEvaluation calls this again with true once the evaluation
                    // exists.
                    PostTestHeaderText = Utility.ReplaceTokens(isEvaluationCompleted
                        ? AppResource.CRNAPostTestSuccessMessage
                        : AppResource.CRNAPostTestSuccessButEvaluationNotCompletedMessage, tokens);
                    if (redirectToEvaluation)
                    {
                        // Only a fresh submission passes redirectToEvaluation, so the page is
                        // asked to open the evaluation right after a CRNA pass, not each time a
                        // passed test is reloaded.
                        MessagingCenter.Send(this, Constants.kOpenEvaluationSection, Utility.ReplaceTokens(AppResource.PostTestCRNAModalContentMessage, tokens));
                    }
                }
                else
                {
                    PostTestHeaderText = Utility.ReplaceTokens(AppResource.PostTestSuccessMessage, tokens);
                }
            }
            else if (!PostTest.AllowSubmit && !string.IsNullOrEmpty(PostTest.Message))
            {
                PostTestHeaderText = PostTest.Message;
            }
            else if (!PostTest.Submitted)
            {
                PostTestHeaderText = IsCRNAUser
                    ? Utility.ReplaceTokens(AppResource.CRNAPostTestDefaultMessage, tokens)
                    : AppResource.PostTestHeaderDefaultMessage;
            }
            else
            {
                // Reached for a submitted test that did not pass, including a closed one without a
                // message; CRNA and other members get the same template.
                PostTestHeaderText = Utility.ReplaceTokens(AppResource.CRNAPostTestFailureMessage, tokens);
            }
        }

        private async Task LoadEvaluation()
        {
            try
            {
                var exists = await _mobileApi.IsIssueEvaluationExist(IssueObj.IssueId);
                // On a null or failed response the visibility flags keep their current values,
                // which are all false on the first load, so no evaluation section shows.
                if (exists == null || !exists.IsSuccessStatusCode)
                {
                    return;
                }

                // The body must read exactly "true". Any other text, including other casing or
                // whitespace, is taken as not yet evaluated, and the questions are fetched.
                if (await exists.Content.ReadAsStringAsync() == "true")
                {
                    IsEvaluationHeaderVisible = false;
                    IsEvaluationFooterVisible = false;
                    IsCRNAHeaderVisible = false;
                    EvaluationThankyouVisible = true;
                    // A null evaluation also makes SubmitTestEvaluation return early.
                    TestEvaluation = null;
                    if (IsCRNAUser)
                    {
                        // Rewrites the header with isEvaluationCompleted set, which changes it
                        // only when the post-test was passed; no redirect message is sent.
                        SetPostTestHeader(false, isEvaluationCompleted: true);
                    }
                }
                else
                {
                    TestEvaluation = await _mobileApi.GetIssueEvaluation(IssueObj.IssueId);
                    // CRNA members see the header with their name and AANA id; other members see
                    // the general header.
                    IsCRNAHeaderVisible = IsCRNAUser;
                    IsEvaluationHeaderVisible = !IsCRNAUser;
                    IsEvaluationFooterVisible = true;
                    EvaluationThankyouVisible = false;
                }
            }
            catch (Exception ex)
            {
                ex.AnalyticsLogError("Error while loading evaluation for a lecture/issue");
            }
        }

        /// <summary>
        /// Builds one response per selected answer, so a question with several selections yields
        /// several entries and an unanswered question yields none. It expects non-null question and
        /// answer lists. The submit paths reach it only after AllAnswered passed, but Save does not
        /// check, so partial answers are sent as they are.
        /// </summary>
        private AttemptRequestPostTest CollectAnswers(AccreditationTestDto test, int attemptId)
        {
            var request = new AttemptRequestPostTest
            {
                AccreditationTestId = test.Id,
                AttemptId = attemptId,
                Responses = new List<AttemptResponse>()
            };
            foreach (var question in test.Questions)
            {
                foreach (var answer in question.Answers.Where(a => a.IsSelected))
                {
                    request.Responses.Add(new AttemptResponse(question.Id, answer.Id));
                }
            }

            return request;
        }

        private async Task SubmitPreTestAnswers()
        {
            // The command has no can-execute, so this guard is what stops a submission before the
            // member attests or while questions are unanswered.
            if (PreTest == null || !IsPreTestValid)
            {
                return;
            }

            try
            {
                // Reuses the post-test collector and copies only the test id and the responses;
                // the pre-test request carries no attempt id.
                var answers = CollectAnswers(PreTest, PreTest.AttemptId);
                var response = await _mobileApi.SubmitIssuePreTest(new AttemptRequestPreTest
                {
                    AccreditationTestId = answers.AccreditationTestId,
                    Responses = answers.Responses
                });
                if (response.IsSuccessStatusCode)
                {
                    Analytics.TrackEvent("CDTesting_Pretest_Submitted", new Dictionary<string, string>
                    {
                        { "IssueId", IssueObj.IssueId.ToString() },
                        { "UserId", UserAttributes.Instance.CustId ?? "" }
                    });
                    // The reload picks up the server's Submitted flag, which then closes the
                    // pre-test through IsPreTestSubmitAllowed.
                    await LoadPreTest();
                }
                else
                {
                    // On an error status the toast shows the error body Refit carries, when there
                    // is one, and a generic message otherwise.
                    await Utility.ShortAlert((response.Error as ApiException)?.Content ?? AppResource.SystemSomethingWrongMessage);
                }
            }
            catch (Exception ex)
            {
                await Utility.ShortAlert(AppResource.SystemSomethingWrongMessage);
                ex.AnalyticsLogError("Error while submitting pretest.");
            }
        }

        private async Task SavePostTestAnswers()
        {
            if (PostTest == null)
            {
                return;
            }

            try
            {
                // Saves under the current attempt id, which is 0 right after a retake starts.
                var response = await _mobileApi.SavePostTest(CollectAnswers(PostTest, _postTestAttemptId));
                if (response.IsSuccessStatusCode)
                {
                    Analytics.TrackEvent("CDTesting_Posttest_Saved", new Dictionary<string, string>
                    {
                        { "IssueId", IssueObj.IssueId.ToString() },
                        { "UserId", UserAttributes.Instance.CustId ?? "" }
                    });
                    // The reload replaces the local test with the server's copy and disables Save
                    // again.
                    await LoadPostTest();
                }
                else
                {
                    await Utility.ShortAlert(AppResource.PostTestAnswersSaveFailureMessage);
                }
            }
            catch (Exception ex)
            {
                await Utility.ShortAlert(AppResource.PostTestAnswersSaveFailureMessage);
                ex.AnalyticsLogError("Error while saving posttest answers.");
            }
        }

        private async Task SubmitPostTestAnswers()
        {
            if (PostTest == null || !IsPostTestValid)
            {
                return;
            }

            try
            {
                var response = await _mobileApi.SubmitIssuePostTest(CollectAnswers(PostTest, _postTestAttemptId));
                if (response.IsSuccessStatusCode)
                {
                    Analytics.TrackEvent("CDTesting_Posttest_Submitted", new Dictionary<string, string>
                    {
                        { "IssueId", IssueObj.IssueId.ToString() },
                        { "UserId", UserAttributes.Instance.CustId ?? "" }
                    });
                    // Listeners are told to refresh the credit score before the reload; the reload
                    // with redirectToEvaluation can then ask a CRNA member to open the evaluation.
                    MessagingCenter.Send(this, Constants.kUpdateCreditScore);
                    await LoadPostTest(redirectToEvaluation: true);
                }
                else
                {
                    await Utility.ShortAlert((response.Error as ApiException)?.Content ?? AppResource.SystemSomethingWrongMessage);
                }
            }
            catch (Exception ex)
            {
                await Utility.ShortAlert(AppResource.SystemSomethingWrongMessage);
                ex.AnalyticsLogError("Error while submitting posttest answers.");
            }
        }

        /// <summary>
        /// Starts a retake: the questions answered right stay answered and locked, the others are cleared and
        /// their right answers and rationale hidden again, and a new attempt is answered.
        /// </summary>
        private void ResetForRetakePostTest()
        {
            if (PostTest == null)
            {
                return;
            }

            // The locked list is rebuilt from the last attempt. For each question answered right,
            // every answer id of that question is added, not only the chosen one, so the whole
            // question stays locked.
            Analytics.TrackEvent("CDTesting_Retake_Posttest", new Dictionary<string, string>
            {
                { "IssueId", IssueObj.IssueId.ToString() },
                { "UserId", UserAttributes.Instance.CustId ?? "" }
            });

            SelectedCorrectAnswersinCurrentAttempt.Clear();
            var retake = PostTest;
            foreach (var question in retake.Questions)
            {
                var answeredRight = question.Answers.Any(a => a.IsSelected && a.IsRight);
                foreach (var answer in question.Answers)
                {
                    if (answeredRight)
                    {
                        SelectedCorrectAnswersinCurrentAttempt.Add(answer.Id);
                    }
                    else
                    {
                        // This clears only the local copy; the next LoadPostTest brings back the
                        // server's values.
                        answer.IsSelected = false;
                        answer.IsRight = false;
                    }
                }

                if (!answeredRight)
                {
                    question.RationalStatement = null;
                }
            }

            // Marking the local copy unsubmitted sends SetPostTestHeader to the instructions
            // branch instead of the failure text, unless the server closed the test with a
            // message.
            retake.Submitted = false;
            _postTestAttemptId = 0;
            IsPostTestRetakeCommandExecuted = true;
            PostTestSelectionMode = SelectionMode.Single;
            IsPostTestSaveButtonVisible = true;
            IsPostTestSubmitButtonVisible = true;
            IsPostTestRetakeButtonVisible = false;
            // Passing through null gives the PostTest binding a different value and makes it
            // redraw from the edited answers. Assigning the same instance alone would leave the
            // bound reference unchanged.
            PostTest = null;
            PostTest = retake;
            SetPostTestHeader(false);
            // Questions locked from the last attempt already count as answered, so Submit is
            // enabled once each cleared question has a new choice.
            ValidatePostTestAnswers();
            IsPostSaveValid = false;
        }

        /// <summary>
        /// Sends the evaluation: a choice question counts when an option is picked or a comment written, an
        /// open question when answered, the share-comments question always. CRNA members must answer every
        /// multiple-option question; others at least one question.
        /// </summary>
        private async Task SubmitTestEvaluation()
        {
            // There is nothing to send when no questions were loaded, or when the evaluation is
            // already done, since TestEvaluation is cleared then.
            if (TestEvaluation?.Questions == null)
            {
                return;
            }

            // Show is sent as false; Allow and Comment are filled in below from the
            // additional-comment and open-ended questions.
            var request = new TestEvaluationResponse
            {
                ContentId = new ContentId { Id = IssueObj.IssueId, Type = ContentType.Issue },
                Show = false,
                Responses = new List<UserEvaluationResponse>()
            };
            foreach (var question in TestEvaluation.Questions)
            {
                var response = new UserEvaluationResponse
                {
                    QuestionItemGuid = question.QuestionItemGuid,
                    AssociatedItemGuid = question.AssociatedItemGuid ?? Guid.Empty
                };
                // Only the first selected answer is sent for a choice question, even under the
                // multiple-choice template.
                var chosen = question.Answers?.FirstOrDefault(a => a.IsSelected);
                switch (question.Template)
                {
                    case EvaluationQuestionTemplateType.MultipleChoice:
                    case EvaluationQuestionTemplateType.SingleChoice:
                    case EvaluationQuestionTemplateType.YesNo:
                        if (chosen != null || !string.IsNullOrEmpty(question.QuestionComment))
                        {
                            // A choice question with only a comment is still sent, but
                            // isMultipleQuestion false keeps it out of the CRNA all-answered
                            // count.
                            response.Response = question.QuestionComment;
                            response.ResponseItemGuid = chosen?.AnswerGuid;
                            response.isMultipleQuestion = chosen != null;
                            request.Responses.Add(response);
                        }

                        break;
                    case EvaluationQuestionTemplateType.OpenEnded:
                        if (!string.IsNullOrEmpty(question.QuestionComment))
                        {
                            // When several open questions are answered, the request's Comment
                            // keeps the last one, while each still gets its own response.
                            request.Comment = question.QuestionComment;
                            response.Response = question.QuestionComment;
                            request.Responses.Add(response);
                        }

                        break;
                    case EvaluationQuestionTemplateType.AdditionalComment:
                        request.Allow = question.ShareYourComments;
                        // Always added, with no response text or item guid, so it never counts
                        // toward the answered total below.
                        request.Responses.Add(response);
                        break;
                }
            }

            // A response counts as answered when it carries a chosen option or non-empty text.
            var answered = request.Responses.Count(r => r.ResponseItemGuid != null || !string.IsNullOrEmpty(r.Response));
            // Checked before the at-least-one rule. For example, a CRNA form with 3 questions
            // flagged IsMultipleOptions, of which 2 have a selected option, compares 3 against 2
            // and stops here.
            if (IsCRNAUser && TestEvaluation.Questions.Count(q => q.IsMultipleOptions) != request.Responses.Count(r => r.isMultipleQuestion))
            {
                await Application.Current.MainPage.DisplayAlert("", "You have to answer all multiple choice questions to submit the evaluation.", "Close");
                return;
            }

            // For example, a form where only the share-comments answer was given counts 0 answered
            // and is refused.
            if (answered == 0)
            {
                await Application.Current.MainPage.DisplayAlert("", "You have to answer at least one question to submit the evaluation.", "Close");
                return;
            }

            try
            {
                var result = await _mobileApi.SaveLectureEvalution(request);
                if (result.IsSuccessStatusCode)
                {
                    Analytics.TrackEvent(IsCRNAUser ? "CDTesting_Evaluation_Submitted_CRNA" : "CDTesting_Evaluation_Submitted", new Dictionary<string, string>
                    {
                        { "IssueId", IssueObj.IssueId.ToString() },
                        { "UserId", UserAttributes.Instance.CustId ?? "" }
                    });
                    // The reload finds the evaluation on the server and switches to the thank-you
                    // line; for a CRNA member it also rewrites the post-test header.
                    await LoadEvaluation();
                }
                else
                {
                    await Utility.ShortAlert(AppResource.SystemSomethingWrongMessage);
                }
            }
            catch (Exception ex)
            {
                await Utility.ShortAlert(AppResource.SystemSomethingWrongMessage);
                ex.AnalyticsLogError("Error  submitting test evaluation");
            }
        }
    }
}
