using System;
using System.Linq;

namespace NorveLix.Services
{
    /// <summary>
    /// Static, so it is never instantiated and every member is reached as Constants.Member. Because
    /// most strings are const, changing one of their values only reaches assemblies that are
    /// recompiled against the new text, whereas the static fields further down are looked up at run
    /// time.
    /// </summary>
    public static class Constants
    {
        //Loadind event identifiers
        public const string kLibaryDataLoaded = "LibraryDataLoaded";
        /// <summary>
        /// Any comparison made with these identifiers compares their text, not the field names, so
        /// the value is what separates one loading event from another; this field's value, for
        /// example, is the singular PlaylistDataLoaded.
        /// </summary>
        public const string kPlaylistsDataLoaded = "PlaylistDataLoaded";
        public const string kTrackerDataLoaded = "TrackerDataLoaded";
        public const string kSearchDataLoaded = "SearchDataLoaded";

        /// <summary>
        /// From here through PrivacyURl most values repeat their own field name as key text.
        /// ByPrisaNex is the exception: its value is display text containing a space.
        /// </summary>
        public const string BelneLioReplaceIdentifier = "BelneLioReplaceIdentifier";
        public const string AudioHiphenDigestReplaceIdentifier = "AudioHiphenDigestReplaceIdentifier";
        public const string AudioSpaceDigestReplaceIdentifier = "AudioSpaceDigestReplaceIdentifier";
        public const string PrisanexIdentifier = "PrisanexIdentifier";
        public const string PlaylistByAppTabName = "PlaylistByAppTabName";
        public const string AppName = "AppName";
        public const string ByPrisaNex = "By Prisanex";
        public const string AppShortName = "AppShortName";
        /// <summary>
        /// These hold key text, not phone numbers or addresses; the Selection variants are separate
        /// keys with their own values, so reading one never yields the other.
        /// </summary>
        public const string ContactSupportNumberUSAndCanada = "ContactSupportNumberUSAndCanada";
        public const string ContactSupportNumberInternational = "ContactSupportNumberInternational";
        public const string ContactSupportNumberUSAndCanadaSelection = "ContactSupportNumberUSAndCanadaSelection";
        public const string ContactSupportNumberInternationalSelection = "ContactSupportNumberInternationalSelection";
        public const string ContactSupportEmail = "ContactSupportEmail";
        public const string SupportEmailSubject = "SupportEmailSubject";
        /// <summary>
        /// The value is PrivacyUrl with a lowercase final l, unlike the field name; string equality
        /// with == in .NET is ordinal and case-sensitive, so the value's exact casing is what a
        /// match needs.
        /// </summary>
        public const string PrivacyURl = "PrivacyUrl";

        //Default Bookmark interval in seconds
        public const int BookmarkInterval = 30;
        /// <summary>
        /// BookmarkInterval above is a const int in seconds: TimeSpan.FromSeconds(BookmarkInterval)
        /// gives 30 seconds, and a millisecond timer would need 30 * 1000 = 30000. This key has its
        /// own value, distinct from both kShowMiniPlayer and kHideMiniPlayer below.
        /// </summary>
        public const string kShouldIShowMiniPlayer = "ShouldIShowMiniPlayer";

        //Error Constants
        public const string kErrorCRNAOpeningSuccessMessageModalEvaluation = "Error while opening success message model in CRNA Evaluation";
        /// <summary>
        /// These error texts are plain sentences rather than format strings; in this class only
        /// ProfileURLByID contains a composite-format placeholder, so these can be passed unchanged
        /// wherever a message string is expected.
        /// </summary>
        public const string kErrorAlertIOS = "Error while showing alert in IOS";

        //MiniAudioPlayer
        public const string kShowMiniPlayer = "ShowMiniPlayer";
        /// <summary>
        /// Showing and hiding use two different values, so code that reacts to one text does not
        /// also react to the other.
        /// </summary>
        public const string kHideMiniPlayer = "HideMiniPlayer";

        //Notifications
        public static string notificationTime;

        #region  API Endpoint fields

        /// <summary>
        /// Paths in this region carry no host, so a base address has to be put in front of them
        /// before a request; LoginServiceUrl on the next line is the only absolute URL here, and
        /// its host is the same as EnvironmentQAUrl's.
        /// </summary>
        public const string LoginServiceUrlProd = "/services/account/login";
        public const string LoginServiceUrl = "https://qa-api.contoso.example/api/mobile/v1/Account/login";
        public const string LibraryServiceURL = "/services/Library";
        /// <summary>
        /// Meant for composite formatting: string.Format(ProfileURLByID, 42) yields
        /// /services/GetProfile?userid=42. Without a format call the {0} stays in the text.
        /// </summary>
        public const string ProfileURLByID = "/services/GetProfile?userid={0}";
        public const string PostFeedback = "/services/feedback";
        /// <summary>
        /// LoginUrl below equals the path part of LoginServiceUrl, and RefreshTokenUrl sits beside
        /// it under the same /api/mobile/v1/Account prefix, so both differ only in their last
        /// segment.
        /// </summary>
        public const string RefreshTokenUrl = "/api/mobile/v1/Account/refresh";
        public const string LoginUrl = "/api/mobile/v1/Account/login";
        /// <summary>
        /// LibraryServiceURL above and this field point to two different library paths, one under
        /// /services and one under /api/mobile/v1.
        /// </summary>
        public const string LibrayUrl = "/api/mobile/v1/Library";
        /// <summary>
        /// The archive and unarchive paths extend this one with the suffixes archived and
        /// unarchive, so one cannot be built from the other by simply adding or removing un.
        /// </summary>
        public const string PlaylistGroupServiceURL = "/api/mobile/v1/Playlist";
        public const string ArchivePlaylistServiceURL = "/api/mobile/v1/Playlist/archived";
        public const string UnArchivePlaylistServiceURL = "/api/mobile/v1/Playlist/unarchive";

        #endregion

        #region Sorting

        /// <summary>
        /// These are display labels with spaces and parentheses, unlike the key-style identifiers
        /// elsewhere. Any code that maps a chosen label back to a sort order has to compare against
        /// these exact values, including letter case.
        /// </summary>
        public const string Cancel = "Cancel";
        public const string SortByNewestToOldest = "Newest To Oldest";
        public const string SortByOldestToNewest = "Oldest To Newest";
        public const string SortByLastPlayed = "Last Played";
        public const string SortByLastUpdated = "Last Updated";
        public const string SortByDurationLongestToShortest = "Duration (Longest to Shortest)";
        public const string SortByDurationShortestToLongest = "Duratiion (Shortest to Longest)";
        public const string SortByCourseNameAToZ = "Course Name (A-Z)";
        public const string SortByCourseNameZToA = "Course Name (Z-A)";

        #endregion

        #region  Playlist Default Constants

        /// <summary>
        /// kReadyingForTestingPlaylist's value, Ready For Testing, differs from
        /// kReadyForTestingView's value in the event-tag region, so the two cannot stand in for
        /// each other.
        /// </summary>
        public const string kResetAddToLectures = "Reset add lectures to playlist";
        public const string kReadyingForTestingPlaylist = "Ready For Testing";
        public const string kMostPopularPlaylist = "Most Popular";

        #endregion

        #region Playlist Error Constants

        /// <summary>
        /// Being const strings, these messages can also be used where C# requires compile-time
        /// constants, such as switch case labels and attribute arguments, as well as in ordinary
        /// log calls.
        /// </summary>
        public const string kErrorDownloadPlaylistCancelled = "Error while cancelling Playlist Download.";
        public const string kErrorRemovingLectureFromPlaylist = "Error while removing Lecture from Playlist.";
        public const string kErrorRemovingLectureDownloadFromPlaylist = "Error while removing downloaded Lecture from Playlist.";
        public const string kErrorDowloadingPlaylist = "Error while downloading Playlist.";
        public const string kErrorHandleCancelDowloadingPlaylist = "Error while handling cancelling downloading Playlist.";
        public const string kErrorDownloadingFileInPlaylist = "Error while downloading file in Playlist.";
        public const string kErrorFetchWebClientPlaylist = "Error while fetching web client in Playlist.";
        public const string kErrorDownloadFileCompletedPlaylist = "Error while completing file download in Playlist.";
        public const string kErrorSavingPlaylistLectureToDB = "Error while saving Playlist Lecture to DB.";
        public const string kErrorDownloadProgrssChanged = "Error while playlist download progress is changed";
        public const string kErrorFetchingPlaylistsData = "Error while fetching Playlists Data";
        public const string kErrorDeletingPlaylistDownload = "Error while deleting Playlists Download";
        public const string kErrorArchivingPlaylist = "Error while archiving Playlist";
        public const string kErrorUnArchivingPlaylist = "Error while unarchiving Playlist";
        public const string kErrorDeletingPlaylist = "Error while deleting Playlist";
        public const string kErrorCreatePlaylist = "Error while creating Playlist";
        public const string kErrorEditPlaylist = "Error while editing Playlist";
        public const string kErrorPLMoreInteractionRemoveDownload = "Error while tapping more interaction Playlist download";
        public const string kErrorPLMoreInteractionRemoveLecture = "Error while tapping more interaction Playlist remove lecture";
        public const string kErrorIncrementalProgressForPlaylist = "Error while progressing incrementally in Playlists";
        public const string kErrorPlaylistDownloadRemoveUI = "Error while initializing remove Playlist download UI";
        public const string kErrorPlaylistDownloadUI = "Error while initializing Playlist download UI";
        public const string kErrorPlaylistDownloadUIReset = "Error while resetting Playlist download UI";
        public const string kErrorPlaylistCancelDownloadUI = "Error while initializing cancel Playlist download UI";
        public const string kErrorPlaylistDownloadCancelTapped = "Error while download plauylist cancel tapped";
        public const string kErrorPlaylistDownloadTapped = "Error while download plauylist tapped";
        public const string kErrorPlaylistDownloadProgressCalculation = "Error while download playlist progress calculation";
        public const string kErrorResetPlaylistDownload = "Error while playlist download reset";
        public const string kErrorUpdateProgressAlreadyDownloadedPlaylist = "Error while updating progress for already downloaded playlist";
        public const string kErrorCreatingDiscoverabilityPlaylist = "Error creating dynamic discoverability playlist";
        public const string kErrorCreatingFilterObject = "Error creating filter object";
        public const string kErrorRefreshingAutoUpdatePlaylist = "Error while refreshing autoupdating playlist page after remove button click";
        public const string kErrorFetchingPlaylistsofType = "Error fetching playlist by type";
        /// <summary>
        /// This name starts with an uppercase K, unlike most of its neighbours; C# identifiers are
        /// case-sensitive, so references must use exactly this casing.
        /// </summary>
        public const string KErrorFetchingByBelneLioPlaylist = "Error fetching ByBelnelio playlists";
        public const string kErrorSortingPlaylistsByLastPlayed = "Error while fetching sorted list of playlists by last played";
        public const string kErrorPlaylistPlay = "Error while playing playlist.";

        #endregion

        #region  Player Fields

        public const string kErrorDisclosuresPopup = "Error while displaying disclosures.";
        public const string kErrorCurrentInstanceiOS = "Error while getting current instance for iOS platform.";
        public const string kErrorGetLectures = "Error while getting lectures by LectureId.";
        public const string kErrorLoadPlayerEvaluation = "Error while loading evaluation for a lecture/issue";
        /// <summary>
        /// Saving post-test answers and submitting them have separate messages here. The Player
        /// View Model region repeats the idea with different texts (kErrorSavePostTestAnswers,
        /// kErrorSubmitPostTestAnswers), so a log search for one failure may need both wordings.
        /// </summary>
        public const string kErrorSubmitPretest = "Error while submitting pretest.";
        public const string kErrorSavePostTest = "Error while saving posttest answers.";
        public const string kErrorSubmitPostTest = "Error while submitting posttest answers.";
        /// <summary>
        /// The bookmark messages tell apart a write to the local database only, a write to the
        /// database or API, the reset to zero after a lecture is finished, and the update on pause;
        /// picking the one for the failing path keeps those cases apart in logs.
        /// </summary>
        public const string kErrorUpdatebookmarktoDb = "Error while updating bookmark value to local database.";
        public const string kErrorUpdatebookmark = "Error while updating bookmark value to local database/ API.";
        public const string kErrorLectureChangeStatus = "Error while updating lecture change status and bookmark status to Listened via API.";
        public const string kErrorUpdatebookmarktoZero = "Error while updating lecture bookmark to zero once lecture finished listening";
        public const string kErrorUpdatebookmarkPause = "Error while updating lecture bookmark while lecture paused.";
        public const string kErrorSeekToMediaPostion = "Error while seeking player to media position.";
        public const string kErrorInitializingPlay = "Error initializing lecture play";
        public const string kErrorPlayingSampleAudio = "Error playing sample audio";
        /// <summary>
        /// kErrorLoadingPosttest reads Error loading Post Test, while kErrorLoadPostTest further
        /// down reads Error while loading Post Test.; the texts differ, so they are separate
        /// messages.
        /// </summary>
        public const string kErrorLoadingPosttest = "Error loading Post Test";
        public const string kErrorNotificationPrefrences = "Error while saving up Notification schedule preferences.";
        public const string kErrorLoadingTestsEvaluation = "Error loading tests and evaluation";
        public const string KErrorLoadingPretest = "Error loading pretest";
        /// <summary>
        /// KErrorSubmittingEvaluation here and kErrorSubmittingEvaluation under Common Fields
        /// differ only in the case of their first letter, so C# keeps them as two members with
        /// different texts; this one has two spaces after Error.
        /// </summary>
        public const string KErrorSubmittingEvaluation = "Error  submitting test evaluation";
        public const string kErrorAutoArchiveSetup = "Error while setting up auto archive preferences.";
        public const string kErrorAutoArchiveSave = "Error while saving up auto archive preferences.";
        public const string kErrorAutoPlaySetup = "Error while setting up auto-play preferences.";
        public const string kErrorAutoPlaySave = "Error while saving up auto-play preferences.";

        #endregion

        #region  Library Fields

        /// <summary>
        /// Each library message names the view or command where the failure was caught, so the same
        /// kind of failure raised from another screen uses a different constant from its own
        /// region.
        /// </summary>
        public const string kErrorOverFlow = "Error while cliking overflow command from cradview flow.";
        public const string kErrorClickinCircularProgress = "Error while cliking circularprogressview while downloading from cradview flow.";
        public const string kErrorGetAllStates = "Error while getting all states of licensures info from API.";
        public const string kErrorGetCreditScore = "Error while getting credit score API value.";
        public const string kErrorGetFreeTrialStatus = "Error while getting for the LCP Free trial API value.";
        public const string kErrorSendFreeTrialExpireEmail = "Error while sending LCP Free trial expire email.";
        public const string kErrorUpdateInboxRead = "Error while updating inbox message id for read messages.";
        public const string kErrorInFormattingHtmlContent = "Error while formatting inbox message related content in html format.";
        public const string kErrorInboxMessages = "Error while getting inbox messages.";
        public const string kErrorFailedToLoad = "Error Failed to load item for itemdetailpage.";
        public const string kErrorArchiving = "Error while archiving lectures from multiselect view.";
        public const string kErrorUnArchiving = "Error while Un-archiving lectures from multiselect view.";
        public const string kErrorAddingLecturestoPlaylist = "Error while adding lectures to playlist.";
        public const string kErrorRemovingLecturesFromPlaylist = "Error while removing lectures from playlist.";
        public const string kErrorDownloadingLectures = "Error while downloading lectures.";
        public const string kErrorUpdatingLectureRating = "Error while updating lecture rating to the API.";
        public const string kErrorLectureSharing = "Error while sharing lecture through Native share intent.";
        public const string kErrorDownloadProgressNotify = "Error while updating downloading progress to the Lecture card UI.";
        public const string kErrorLoadingLectures = "Error while loading the lectures.";
        public const string kErrorPlaylistGroupData = "Error while loading the Playlistgroup data.";
        public const string kErrorPlaylistSave = "Error while saving the playlist by adding lectures to it.";
        public const string kErrorInNavigationStack = "Error in proper navigation stack ByBelneLio.";
        public const string kErrorPlayingPlaylist = "Error playing playlist";
        public const string kErrorPlayingLecture = "Error playing lecture";

        #endregion

        #region Login Fields

        /// <summary>
        /// kHandleUnautorizedError in this region is key text rather than a sentence, while the
        /// other entries are readable messages.
        /// </summary>
        public const string kErrorLogin = "Error while login to the app, An unexpected error occured.";
        public const string kHandleUnautorizedError = "HandleUnautorizedError";
        /// <summary>
        /// This text quotes the field name in single quotes and reads like a validation message
        /// shown to a user rather than a log line; it is a literal, so nothing is substituted into
        /// it.
        /// </summary>
        public const string kErrorEmailInvalidFormat = "'Email' is not in the correct format.";
        public const string kErrorPasswordChange = "Error while submitting for the password change, An unexpected error occured.";

        #endregion

        #region Tracker Fields
        public const string kErrorPlayListLectures = "Error while getting the playlist lectures data.";
        public const string kErrorSaveTrackerPreferences = "Error while saving the credit tracker preferences from content preferences page.";

        #endregion

        #region  Purchase Fields

        /// <summary>
        /// Mutable process-wide flags that start false. Nothing in this class sets or clears them,
        /// so any code that sets one is also responsible for setting it back.
        /// </summary>
        public static bool PlayAll = false;
        public static bool PlaySingle = false;

        #endregion

        #region  Profile Fields

        public const string kErrorProfileData = "Error while getting Profile detils.";
        public const string kErrorProductsDetails = "Error while navigating to product details page from Purchases tab from Profile.";
        public const string kErrorProductsPage = "Error while loading the products info from Purchases tab from Profile.";
        public const string kErrorSpecialityUsername = "Error while getting the speciality and username info from transcript page.";
        public const string kErrorTranscript = "Error while downloading the  trasncript.";
        public const string kErrorUpdatingExternalCreditScroe = "Error while updating external credit score";
        public const string kErrorNoBrowser = "An unexpected error occured. No browser may be installed on the device.";
        public const string kErrorProfilePageLoad = "Error in Get Profile Page load";
        public const string kErrorProfileDetailsPageLoad = "Error in Get ProfileDetails Page load";
        public const string kErrorInitializingTracker = "Error initializing tracker";
        public const string kErrorMoreCreditsEarnButton = "Error More credits earn button failed click event";
        public const string kErrorPurchaseDownloadDetails = "Error while downloading the  Purchase details.";

        #endregion

        #region Windows Manager Fields

        /// <summary>
        /// Both dialog messages cover showing and dismissing through the window manager; they are
        /// kept apart so a log shows which direction failed.
        /// </summary>
        public const string kErrorWindowManagerShowDialog = "Widnow manager error while showing a  dialog in one of the context";
        public const string kErrorWindowManagerHideDialog = "Widnow manager error while dismissing a  dialog in one of the context";

        #endregion

        #region Common Fields

        /// <summary>
        /// This lowercase-k member has a different text from KErrorSubmittingEvaluation in the
        /// player region; choose by exact name, since the compiler treats them as unrelated.
        /// </summary>
        public const string kErrorSubmittingEvaluation = "Error while submitting the evaluation";
        public const string kErrorImageResource = "Error while setting/updating image drawables to the views";
        public const string kErrorAppBackGroundtoForeground = "Error while app coming to foreground from background state";
        public const string kErrorQuickGuideCloseButton = "Error while clicking close button from QuickGuide page ";
        public const string kErrorEditMOCProfile = "Error while updating/editing MOC Prodile data";
        /// <summary>
        /// kLogOut is key text and kErrorLogout in the Shell View Model region is a message; their
        /// values differ, so one cannot replace the other.
        /// </summary>
        public const string kLogOut = "LogOut";

        #endregion

        #region Feeback View Model

        public const string kErrorAccountSendEnabled = "Error while enabling Account Send.";
        public const string kErrorFeedbackSubmit = "Error while submitting feedback.";
        public const string kErrorCallUsClicked = "Error when Call Us clicked.";
        public const string kErrorEmailUsClicked = "Error when Email Us clicked.";

        #endregion

        #region Player View Model

        /// <summary>
        /// These player messages overlap in meaning with those under Player Fields, but every text
        /// is distinct, so each constant still identifies one place in the logs.
        /// </summary>
        public const string kErrorLoadPreTest = "Error while loading Pre Test.";
        public const string kErrorLoadPostTest = "Error while loading Post Test.";
        public const string kErrorLoadEvaluation = "Error while loading Evaluation.";
        public const string kErrorSubmitPreTestAnswers = "Error while submitting Pre Test answers.";
        public const string kErrorSubmitPostTestAnswers = "Error while submitting Post Test answers.";
        public const string kErrorSavePostTestAnswers = "Error while saving Post Test answers.";
        public const string kErrorSavingPostSaveValid = "Error while saving IsPostSaveValid.";
        public const string kErrorSavingPostTestValid = "Error while saving IsPostTestValid.";

        #endregion

        #region Filter View Model

        /// <summary>
        /// Each filter facet (institutions, publications, qualifiers, speakers, status, topics) has
        /// its own applying and tapping message, so a new facet needs its own pair to stay
        /// distinguishable.
        /// </summary>
        public const string kErrorFetchingSpecialities = "Error while fetching Specialities.";
        public const string kErrorApplyingQueryAttributes = "Error while applying Attributes.";
        public const string kErrorApplyingFilterQueryAttributes = "Error while applying Filter Attributes.";
        public const string kErrorFilterSwitchCommand = "Error while Switch Command in Filter.";
        public const string kErrorApplyingQueryAttributesInstitutions = "Error while applying Filter Attributes Institutions.";
        public const string kErrorApplyingQueryAttributesPublications = "Error while applying Filter Attributes Publications.";
        public const string kErrorApplyingQueryAttributesQualifiers = "Error while applying Filter Attributes Qualifiers.";
        public const string kErrorApplyingQueryAttributesSpeakers = "Error while applying Filter Attributes Speakers.";
        public const string kErrorApplyingQueryAttributesStatus = "Error while applying Filter Attributes Status.";
        public const string kErrorApplyingQueryAttributesTopics = "Error while applying Filter Attributes Topics.";
        public const string kErrorFetchingInstitutions = "Error while fetching Institutions.";
        public const string kErrorFetchingQualifiers = "Error while fetching Qualifiers.";
        public const string kErrorFetchingSpeakers = "Error while fetching Speakers.";
        public const string kErrorFetchingTopics = "Error while fetching Topics.";
        public const string kErrorFilterPageInit = "Error while Filter Page Init.";
        public const string kErrorFilterPageDetailListItemTapped = "Error while tapping on list item on Filter Page Detail";
        public const string kErrorInstitutionsFilterPageDetailListItemTapped = "Error while tapping on list item on Institution Filter Page Detail";
        public const string kErrorPublicationPageDetailListItemTapped = "Error while tapping on list item on Publication Filter Page Detail";
        public const string kErrorQualifiersPageDetailListItemTapped = "Error while tapping on list item on Qualifiers Filter Page Detail";
        public const string kErrorSpeakerPageDetailListItemTapped = "Error while tapping on list item on Speaker Filter Page Detail";
        public const string kErrorStatusPageDetailListItemTapped = "Error while tapping on list item on Status Filter Page Detail";
        public const string kErrorTopicPageDetailListItemTapped = "Error while tapping on list item on Topic Filter Page Detail";

        #endregion

        #region Library View Model

        /// <summary>
        /// A general deserialization message; because it does not name a payload, the surrounding
        /// log context is what tells which JSON failed.
        /// </summary>
        public const string kErrorJSONConvertLibrary = "Error while deserializing JSON.";
        public const string kErrorArchiveLecture = "Error while archiving Lecture.";
        public const string kErrorUnArchiveLecture = "Error while unarchiving Lecture.";
        public const string kErrorLectureRating = "Error while rating Lecture.";
        public const string kErrorDownloadLecture = "Error while downloading Lecture.";
        public const string kErrorDownloadLectureCompleted = "Error while downloading Lecture Completed.";
        public const string kErrorLibrarySelectItem = "Error while selecting Library Item.";
        public const string kErrorLibraryDeSelectItem = "Error while de-selecting Library Item.";
        /// <summary>
        /// Unlike most neighbours, this text does not begin with Error, so a log filter keyed on
        /// that word would not catch it.
        /// </summary>
        public const string kErrorLectureGroupfetchinglecture = "LectureGroup fetching lecture";
        public const string kErrorCardViewOptions = "Error on library card view options";

        #endregion

        #region Profile View Model

        public const string kErrorSettingQuickGuide = "Error while showing Quick Guide.";
        public const string kErrorSavingRecommendation = "Error while saving Recommendation.";
        public const string kErrorFetchProfilePreferences = "Error while fetching Profile Preferences.";

        #endregion

        #region Search View Model

        /// <summary>
        /// The search screen has one message for applying filter attributes, separate from the
        /// filter and tracker versions with similar wording.
        /// </summary>
        public const string kErrorApplyingQueryAttributesSearch = "Error while applying Filter Attributes Search.";

        #endregion

        #region Tracker View Model

        /// <summary>
        /// The tracker keeps separate messages for the Apply button, the MOC edit page, credit
        /// parsing and credit fetching, so each step of loading or saving credits can be told
        /// apart.
        /// </summary>
        public const string kErrorApplyBtnTracker = "Error when Apply button tapped Tracker.";
        public const string kErrorApplyingQueryAttributesOtherCreditsTracker = "Error while applying Filter Attributes Tracker add other credits.";
        public const string kErrorLoadingTrackerData = "Error while loading Tracker Data.";
        public const string kErrorApplyBtnTrackerEditMOC = "Error when Apply button tapped Tracker Edit MOC.";
        public const string kErrorTrackerEditMOCInitialize = "Error when initializing Tracker Edit MOC.";
        public const string kErrorApplyingQueryAttributesTrackerEditMOC = "Error while applying Filter Attributes Tracker Edit MOC.";
        public const string kErrorOtherCreditsCMESaving = "Error while saving otherCreditsCmeIsEnabled";
        public const string kErrorLocalCreditsParse = "Error while parsing credits";
        public const string kErrorFetchingCMECredits = "Error while fetching CME credits";
        public const string kErrorGetAdditionalStateRequirement = "Error while fetching Additional State Requirement";
        public const string kErrorMOCCreditsParse = "Error while parsing MOC credits";
        public const string kErrorFetchingMOCCredits = "Error while fetching MOC credits";
        public const string kErrorApplyingQueryAttributesTracker = "Error while applying Filter Attributes Tracker.";

        #endregion

        #region Tracker Transcript View Model

        /// <summary>
        /// Transcript messages cover showing the data, initializing the page and sharing the PDF;
        /// saving the PDF file has its own message in the TranscriptPDF region.
        /// </summary>
        public const string kErrorShowingTranscriptData = "Error while showing transcript data.";
        public const string kErrorInitializingTrackerTranscript = "Error initializing tracker transcript page";
        public const string kErrorSharePDFClicked = "Error while tapping on share PDF.";

        #endregion

        #region Shell View Model

        /// <summary>
        /// Logout failures are logged with this text, which is separate from the kLogOut key in
        /// Common Fields.
        /// </summary>
        public const string kErrorLogout = "Error while logging out user.";

        #endregion

        #region InboxMessageModal

        public const string kErrorFetchingInboxDetails = "Error while fetching Inbox details.";

        #endregion

        #region  Discoverability View Model

        /// <summary>
        /// Opening a PDF on Android has its own message beside the general one, so a log shows
        /// whether the platform-specific path failed.
        /// </summary>
        public const string kErrorOpeningPDFAndroid = "Error while opening PDF Android.";
        public const string kErrorOpeningPDF = "Error while opening PDF.";
        public const string kErrorApplyingQueryAttributesCDTestingVolumePage = "Error while applying Filter Attributes CD Testing Volume Page.";
        /// <summary>
        /// The email messages tell apart sending not being supported at all from a send that was
        /// attempted and failed.
        /// </summary>
        public const string kErrorEmailFeatureNotSupported = "Error while sending mail. Seems sending email not supported.";
        public const string kErrorSendingEmail = "Error while sending mail.";
        /// <summary>
        /// Logged when checking whether a cache interval has elapsed fails.
        /// </summary>
        public const string kErrorEvaluationCacheInterval = "Error evaluating if cache elapsed";

        #endregion

        #region DependencyService

        /// <summary>
        /// Only this message covers the Android download service; other download failures use the
        /// library, playlist and card view messages.
        /// </summary>
        public const string kErrorAndroidServiceDownloadFile = "Error while downloading file using Android download service.";

        #endregion

        #region Inbox related Fields

        public const string kErrorInboxDetails = "Error while getting Inbox Details";

        #endregion

        #region ApiService

        /// <summary>
        /// The API service has one message for a failed send and one for a failed refresh-token
        /// fetch, so token problems can be told apart from general request failures.
        /// </summary>
        public const string kErrorSendAsync = "Error while Send Async.";
        public const string kErrorFetchingRefreshToken = "Error fetching refresh token";

        #endregion

        #region BottomSheetControl

        /// <summary>
        /// Every bottom sheet message ends in BSC in its field name and spells out Bottom Sheet
        /// Control in its text, so the source control is visible in both code and logs.
        /// </summary>
        public const string kErrorBindingContextChangedBSC = "Error while Binding Context Changed in Bottom Sheet Control.";
        public const string kErrorPanGesturePanUpdatedBSC = "Error while Pan Gesture Pan Updated in Bottom Sheet Control.";
        public const string kErrorOpenSheetBSC = "Error while opening sheet in Bottom Sheet Control.";
        public const string kErrorCloseSheetBSC = "Error while closing sheet in Bottom Sheet Control.";
        public const string kErrorTapGestureTappedBSC = "Error while Tap Gesture Tapped in Bottom Sheet Control.";
        public const string kErrorCancelTappedBSC = "Error while Cancel Tapped in Bottom Sheet Control.";

        #endregion

        #region BrotliDecoderHttpMessageHandler

        /// <summary>
        /// Logged by the Brotli decoding handler when sending fails, separate from kErrorSendAsync
        /// so decoding problems can be told apart from general sends.
        /// </summary>
        public const string kErrorBrotliDecodingSendAsync = "Error while Brotli Decoding Send Async.";

        #endregion

        #region CancelableDelay

        /// <summary>
        /// The single message for failures inside a cancelable delay.
        /// </summary>
        public const string kErrorCancelableDelay = "Error while Cancelable Delay delay.";

        #endregion

        #region CardView

        /// <summary>
        /// The start, cancel, exception, completion and progress messages in this region match the
        /// lecture download identifiers declared near the end of the class, one message for each
        /// kind of notification the card view handles.
        /// </summary>
        public const string kErrorCardViewOverFlowCommand = "Error while executing Card View Overflow command.";
        public const string kErrorCardViewMoreInformationCommand = "Error while executing Card View More Information command.";
        public const string kErrorCardViewCircularProgressViewCommand = "Error while executing Card View circular progress command.";
        public const string kErrorCardViewLectureStartDownload = "Error while starting Card View lecture download message.";
        public const string kErrorCardViewLectureCancelDownload = "Error while cancelling Card View lecture download message.";
        public const string kErrorCardViewLectureDownloadException = "Error while hadling Card View lecture download exception message.";
        public const string kErrorCardViewLectureDownloadCompletion = "Error while hadling  Card View lecture download completion message.";
        public const string kErrorCardViewLectureDownloadProgress = "Error while hadling Card View lecture download progress indicator message.";
        public const string kErrorCardViewAddToPlaylist = "Error while hadling Card View add to playlist message.";
        public const string kErrorCardViewUpdateProgress = "Error while hadling Card View udpate progress message.";
        public const string kErrorLoadingIndicator = "Error showing loading page";
        public const string kErrorBindingContextCardView = "Error OnBindingContextChanged  for cardview";

        #endregion

        #region FilterCell

        /// <summary>
        /// Separate texts for toggling a filter switch and for its state-changed handling.
        /// </summary>
        public const string kErrorFilterCellSwitchOnfOff = "Error while hadling Filter Cell switch on off.";
        public const string kErrorFilterCellSwitchStateChanged = "Error while hadling Filter Cell switch state changed.";

        #endregion

        #region FixedLabel

        /// <summary>
        /// Logged when changing a fixed label's font fails.
        /// </summary>
        public const string kErrorChangingFixedLabelFont = "Error while changing Fixed Label font.";

        #endregion

        #region  FreeTrailHelper

        /// <summary>
        /// The single initialization message for the free trial helper, separate from the
        /// free-trial status and expiry-email messages under Library Fields.
        /// </summary>
        public const string kErrorFreeTrailInit = "Error while initializing Free Trail.";
        #endregion

        #region InternetConnectivitySyncAPI

        /// <summary>
        /// Logged when syncing with the API after connectivity changes fails.
        /// </summary>
        public const string kErrorInternetConnectivitySyncAPI = "Error while syncing API Internet Connectivity.";

        #endregion

        #region LoginFormValidation

        /// <summary>
        /// Logged when the email rule itself fails to run, as opposed to kErrorEmailInvalidFormat,
        /// which is the text for an input that breaks the rule.
        /// </summary>
        public const string kErrorValidatingEmailRule = "Error while validating Email Rule.";

        #endregion

        #region MultiSelectionViewModel

        /// <summary>
        /// Covers deleting several downloaded lectures in one multi-select action.
        /// </summary>
        public const string kErrorDeleteMultipleDownloadedLectures = "Error while deleting multiple downloaded lectures.";

        #endregion

        #region MiniAudioPlayer

        /// <summary>
        /// Logged when the mini audio player fails to initialize, apart from the show and hide
        /// identifiers near the top of the class.
        /// </summary>
        public const string kErrorMiniAudioPlayerInit = "Error while initializing Mini Audio Player.";

        #endregion

        #region CreditsPersonalInfo

        /// <summary>
        /// Contact, personal and purchases information each have their own fetch message; contact
        /// information also has a separate one for failures during binding-context changes.
        /// </summary>
        public const string kErrorFetchingContactInfo = "Error while fetching Contact Info.";
        public const string kErrorFetchingContactInfoBinding = "Error while fetching Contact Information in Binding Context";
        public const string kErrorFetchingPersonalInfo = "Error while fetching Personal Info.";
        public const string kErrorGetPersonalProfileDetails = "Error in method GetPersonalProfileDetails";
        public const string kErrorFetchingPurchasesInfo = "Error while fetching Purchases Info.";

        #endregion

        #region EditContactInformationViewModel

        /// <summary>
        /// The contact information page separates applying query attributes, fetching the profile,
        /// saving, and reacting to address changes in the form.
        /// </summary>
        public const string kErrorApplyingQueryAttributesContactInformationPage = "Error while applying Query Attributes Contact Information page";
        public const string kErrorFetchingProfileContactInformationPage = "Error while fetching profile for Contact Information page";
        public const string kErrorErrorSavingContactInformation = "Error saving contact information";
        public const string kErrorAddressUpdatedContactInfo = "Error on Address Changed binding in ContactInfo form";

        #endregion

        #region TranscriptPDF

        /// <summary>
        /// Saving the transcript PDF file is logged here, separate from showing and sharing it.
        /// </summary>
        public const string kErrorSavingTranscriptPDFFile = "Error while saving Transcript PDF File.";

        #endregion

        #region EighteenpxBoldToTwentyonepxBoldLabelStyleConverter

        /// <summary>
        /// Each converter region below has its own message, so a formatting failure in the logs
        /// points to one converter.
        /// </summary>
        public const string kErrorAnswerFormattingConverter = "Error while converting Answer formatting";

        #endregion

        #region TestHeigt with heigh request converter

        public const string kErrorTestHeightConverter = "Error while converting Test Height";

        #endregion

        #region ThirtyfourpxBoldToTwentyonepxBoldLabelStyleConverter

        public const string kErrorTestQuestionFormattingConverter = "Error while converting Test Question Formatting";

        #endregion

        #region VisibiityBoolStringConverter

        public const string kErrorShowLoadingPage = "Error while showing Loading Page";

        #endregion

        #region

        /// <summary>
        /// This unnamed region holds the message for the question intro formatting converter.
        /// </summary>
        public const string kErrorQuestionIntroFomrattingConverter = "Error while converting Question Intro Formatting";
        #endregion


        #region Utilities

        /// <summary>
        /// Shared utility messages: running a busy wrapper, checking lecture expiry and checking
        /// the current audio player instance.
        /// </summary>
        public const string kErrorUtilsRunIsBusy = "Error while using Utility Run Is Busy";
        public const string kErrorUtilityCheckingIsLectureExpired = "Error while checking if lecture is expired";
        public const string kErrorIsCurrentAudioPlayerInstance = "Error while checking if it is current audio player instance";

        #endregion

        #region SearchDiscoverabilityViewModel

        /// <summary>
        /// The three discoverability search fetches (state requirements, specialty topics,
        /// specialty) each have a message so a failed section can be singled out.
        /// </summary>
        public const string kErrorFetchingStateRequirements = "Error while fetching Discoverability Search state requirements";
        public const string kErrorFetchingSpecialtyTopics = "Error while fetching Discoverability Search specialty topics";
        public const string kErrorFetchingSearchSpecialty = "Error while fetching Discoverability Search specialty";

        #endregion

        #region AppFeatures
        /// <summary>
        /// Fetching the feature list and resolving one feature are logged with different texts.
        /// </summary>
        public const string kErrorFetchingAppFeatures = "Error fetching App Features";
        public const string kErrorResolvingAppFeature = "Error resolving App Feature";

        #endregion

        #region Default Search Constants

        /// <summary>
        /// These are user-facing texts, two of them full sentences ending in a period, used where a
        /// search has a heading or no results.
        /// </summary>
        public const string kStateRequirements = "State Requirements";
        public const string kNoSpecialitiesFound = "No Specialities found.";
        public const string kNoItemsFound = "No items found.";

        #endregion

        #region Firebase Analytics Event Tags

        /// <summary>
        /// kReadyForTestingView's value is its own field name with the k prefix, while the other
        /// tags here are readable phrases; each value is the text the event carries.
        /// </summary>
        public const string kReadyForTestingView = "kReadyForTestingView";
        public const string kReadyForTestingLecturesLoaded = "ReadyForTesting Lectures Loaded";
        public const string kMostPopularLecturesLoaded = "MostPopular Lectures Loaded";
        public const string kTopicsOrRecommendedLecturesLoaded = "Topics/Recommended Lectures Loaded";
        /// <summary>
        /// The tab-switch tags use Switch To in their values even though the field names start with
        /// kSwith.
        /// </summary>
        public const string kSwithToLibrary = "Switch To Library Tab";
        public const string kSwithToPlaylists = "Switch To Playlist Tab";
        public const string kSwithToTracker = "Switch To Tracker Tab";
        public const string kSwithToSearch = "Switch To Search Tab";

        #endregion


        #region Push Notifications Tags and Errors

        /// <summary>
        /// The first two values are tags for normal steps, registering a token and updating the
        /// last notification time, and the remaining ones are error messages for the same steps
        /// plus customer ID updates and receiving.
        /// </summary>
        public const string kRegisterToken = "Register Token For Push Notifications";
        public const string kUpdateNotificationTime = "Updating time for last recived notifications";
        public const string kErrorRegisteringDeviceToken = "Error while registering device token for push notifications";
        public const string kErrorUpdatingNotificationTime = "Error while updating time for the last received notification";
        public const string kErrorUpdatingCustomerID = "Error while updating customer ID";
        public const string kErrorReceivingNotifications = "Error while receiving Push Notifications";

        #endregion

        #region Product Tags

        /// <summary>
        /// Each purchase state comes in three forms: a status tag, a lecture-level message and an
        /// error message, such as kProductPurchasedFail, kProductPurchasedFailMessage and
        /// kProductPurchasedFailErrorMessage.
        /// </summary>
        public const string kProductPurchasedCompleted = "Product is purchased";
        public const string kProductPurchasedInprogress = "Product purchased in progress";
        public const string kProductPurchasedFail = "Product purchased failed";
        public const string kProductPurchasedStarted = "Product purchased Started";
        public const string kProductPurchasedStatus = "Product purchase status";
        public const string kProductPurchasedCompletedMessage = "Lecture is purchased";
        public const string kProductPurchasedInprogressMessage = "Lecture purchase InProgress";
        public const string kProductPurchasedFailMessage = "Lecture purchase failed";
        public const string kProductPurchasedStartedMessage = "Lecture purchase Started";
        /// <summary>
        /// The already-purchased case has only a message and an error message, with no matching
        /// status tag.
        /// </summary>
        public const string kProductPurchasedAlreadyCompletedMessage = "Lecture already Purchased";
        public const string kProductPurchasedCompletedErrorMessage = "Error while Lecture is completed";
        public const string kProductPurchasedInprogressErrorMessage = "Error while Lecture is inProgress";
        public const string kProductPurchasedFailErrorMessage = "Error while Lecture is failed";
        public const string kProductPurchasedErrorMessage = "Error while purchasing the lecture";
        public const string kProductPurchasedStartedErrorMessage = "Error while Lecture is Started";
        public const string kProductPurchasedAlreadyCompletedErrorMessage = "Error while Lecture is Already completed";

        #endregion

        //Push Notifications

        public static string DeviceId = "PushNotifications_DeviceId";
        /// <summary>
        /// These push notification keys, like DeviceId above, are static fields rather than const,
        /// so they are read at run time and can be reassigned.
        /// </summary>
        public static string DeviceToken = "PushNotifications_DeviceToken";
        public static string CustomerIdUpdated = "CustomerId_Update_Status";
        public static string DeviceRegistered = "DeviceRegistered_PushNotifications";

        //Formats
        public static string[] DateFormats = new[] {
            "M/d/yyyy hh:mm:ss tt",
            "M/dd/yyyy hh:mm:ss tt",
            "MM/d/yyyy hh:mm:ss tt",
            "M/d/yyyy h:mm:ss tt",
            "M/dd/yyyy h:mm:ss tt",
            "MM/d/yyyy h:mm:ss tt",
            "MM/dd/yyyy hh:mm:ss",
            "MM/dd/yyyy h:mm:ss",
            "M/dd/yyyy hh:mm:ss",
            "M/dd/yyyy h:mm:ss",
            "MM/dd/yyyy hh:mm:ss tt",
            "yyyy-MM-dd hh:mm:ss",
            "MM/dd/yyyy h:mm:ss tt",
            "yyyyMMddTHHmmssZ",
            "yyyyMMddTHHmmss",
            "MM/dd/yyyy HH:mm:ss","MM/d/yyyy HH:mm:ss" ,  "M/d/yyyy HH:mm:ss",
            "MM/dd/yyyy", "M/dd/yyyy", "M/d/yyyy", "MM/d/yyyy"}.Union(System.Globalization.CultureInfo.InvariantCulture.DateTimeFormat.GetAllDateTimePatterns()).ToArray();

        /// <summary>
        /// Two app-name values kept as const; code that compares against them has to match the
        /// value text, which for the second is one word with no spaces.
        /// </summary>
        public const string kBelneLioAppName = "BelneLio";
        public const string kPrisaNexClinicalAppName = "PrisanexClinicalPulse";

        /// <summary>
        /// kUpdateCreditScore and the other string identifiers in this block are static, not const,
        /// so their values are fixed only until some code assigns new ones.
        /// </summary>
        public static string kUpdateCreditScore = "UpdateCreditScore";
        /// <summary>
        /// Gesture flags start false and are shared by every reader in the process; this class
        /// never resets them.
        /// </summary>
        public static bool GestureTap = false;
        public static bool MocEditGestureTap = false;
        public static bool MocTranscriptGestureTap = false;
        public static string kUpdateProgress = "UpdatedLectureProgress";
        public static string kOpenEvaluationSection = "OpenEvaluationSection";
        public static string kWhatsNewPostTest = "WhatsNewPostTest";
        /// <summary>
        /// Another process-wide flag starting false, separate from PlayAll in the Purchase Fields
        /// region.
        /// </summary>
        public static bool PlayAllDoubleTapMain = false;

        //InboxMessage
        public static string kInboxReadListIds = "kInboxReadListIds";

        /// <summary>
        /// Static and not readonly, so the base address can be changed at run time;
        /// EnvironmentQAUrl below differs from this one only in its host.
        /// </summary>
        public static string EnvironmentUrl = "https://www.contoso.example"; //PROD URL
        public static string EnvironmentQAUrl = "https://qa-api.contoso.example";

        //Login Touch Id
        public static string TouchIDStatus = "TouchIDStatus";
        /// <summary>
        /// FaceIDStatus here and TouchIDStatus above hold separate key texts, so the two biometric
        /// settings never share a value.
        /// </summary>
        public static string FaceIDStatus = "FaceIDStatus";
        /// <summary>
        /// Separate keys for the free-trial expiry email and for an email already in progress, so
        /// the two states are tracked apart.
        /// </summary>
        public static string FreeTrialExpireEmail = "FreeTrialExpireEmail";
        public static string FreeTrialExpireEmailInProgress = "FreeTrialExpireEmailInProgress";
        /// <summary>
        /// Starts false and is mutable shared state; nothing in this class changes it.
        /// </summary>
        public static bool RemembermeStatus = false;

        /// <summary>
        /// Six literal tags, an opening and closing pair each for span, p and strong. Elements can
        /// be changed in place, since the array is not read-only.
        /// </summary>
        public static string [] TagReplacelist = new string [] {"<span>", "</span>", "<p>", "</p>", "<strong>", "</strong>"};

        //MoreInformation

        public static string kMoreInformationSubIdentifier = "MoreInformationSubIdentifier";

        //LectureDownloads
        public static string kLectureDownloadIdentifier = "LectureDownloadIdentifier";
        /// <summary>
        /// Starting, cancelling, completing and reporting progress for a lecture download each use
        /// a different identifier value, so one handler cannot receive another's notification
        /// through equal text.
        /// </summary>
        public static string kLectureCancelDownloadIdentifier = "LectureCancelDownloadIdentifier";

        //Share
        public static string kShareSubIdentifier = "LectureCardShareIdentifiers";

        //Exception while downloading
        public static string kLectureExceptionWhileDownloadIdentifier = "LectureExceptionWhileDownloadIdentifier";

        //Completed
        public static string kLectureDownloadCompletedIdentifier = "LectureDownloadCompletedIdentifier";
        /// <summary>
        /// The progress identifier is separate from the completion identifier above, so progress
        /// updates and the final completion stay distinct.
        /// </summary>
        public static string kLectureDownloadProgressIdentifier = "LectureDownloadProgressIdentifier";
        public static string kLectureStartLectureDownloadIdentifier = "LectureStartLectureDownloadIdentifier";

        //AddtoPlaylist
        public static string kAddToPlaylistIdentifier = "AddToPlaylistIdentifier";
        /// <summary>
        /// Values here are plain key texts; kSelectionChangedCardView's value equals its field name
        /// without the k prefix.
        /// </summary>
        public static string kSelectionChangedCardView = "SelectionChangedCardView";

        //Playlist Identifiers
        public static string kDownloadPlaylistCancelled = "DownloadPlaylistcancelled";
        /// <summary>
        /// The playlist identifiers below are separate keys for download, archive, edit and refresh
        /// steps; kDownloadPlaylistCancelled above and kPlaylistDownloadCancelled below have
        /// different values, so they are not interchangeable.
        /// </summary>
        public static string kDownloadPlaylist = "DownloadPlaylist";
        public static string kCurrentDownloadProgress = "CurrentDownloadProgress";
        public static string kRemovelecturefromplaylist = "Removelecturefromplaylist";
        public static string kRefreshPlaylist = "RefreshPlaylist";
        public static string kArchivePlaylist = "ArchivePlaylist";
        public static string kUnArchivePlaylist = "UnarchivePlaylist";
        /// <summary>
        /// The value is DeletePlaylist, which is the text any comparison sees, whatever the field
        /// name.
        /// </summary>
        public static string kDeletePalylist = "DeletePlaylist";
        public static string kEditPlaylist = "EditPlaylist";
        public static string kCreatePLaylist = "CreatePlaylist";
        public static string kAddToLectures = "AddLectures";
        public static string kPlaylistdownloadDeleted = "PlaylistdownloadDeleted";
        public static string kRemovePlaylistDownload = "RemovePlaylistDownload";
        public static string kRemoveDiscoverabilityDownloadedPlaylist = "RemoveDiscoverabilityDownloadedPlaylist";
        public static string kRemoveLectureDownloadFromPlaylist = "RemoveLectureDownloadFromPlaylist";
        public static string kRefreshPlaylistLectures = "RefreshPlaylistLectures";
        public static string kUpdateCoursesCount = "UpdateCoursesCount";
        /// <summary>
        /// The value is spelled as InititalizePlaylistDownload, matching the field name, and any
        /// listener has to use that exact text.
        /// </summary>
        public static string kInititalizePlaylistDownload = "InititalizePlaylistDownload";
        public static string kUpdateProgressForFileAlreadyDownloaded = "UpdateProgressForFileAlreadyDownloaded";
        public static string kResetPlaylistDownloadCommand = "ResetPlaylistDownloadCommand";
        public static string kPlaylistDownloadCancelled = "PlaylistDownloadCancelled";
        public static string kUpdateProgressForPlaylistDownloaded = "UpdateProgressForPlaylistDownloaded";
        /// <summary>
        /// Incremental progress, progress for an already downloaded file, and progress for a
        /// finished playlist each get their own identifier.
        /// </summary>
        public static string kUpdateIncrementalProgressForPlaylist = "UpdateIncrementalProgressForPlaylist";

        //Player Page AutoPlay
        public static string kAutoPlayPreference = "AutoPlayPreference";

        /// <summary>
        /// The search bar values are not symmetric: the hide value is HideSearchBar, while the show
        /// value keeps the k prefix as kShowSearchBar.
        /// </summary>
        public static string kAddToNewPlaylistSelected = "AddToNewPlaylistSelected";
        public static string kHideSearchBar = "HideSearchBar";
        public static string kShowSearchBar = "kShowSearchBar";

        public static string kDismissDropDowns = "DismissDropDowns";

        //Playlists Notifications Frequency
        public static string kSelectedTimePreference = "SelectedTimePreference";
        /// <summary>
        /// Any lookup uses the value text exactly as written here, not the field name, so editing
        /// the value makes it a different key.
        /// </summary>
        public static string kSelectedTimeZonePreference = "SelectedTimeonePreference";
        public static string kNotifyContnetPreference = "NotifyContnetPreference";
        public static string kNotifyCreditsPreference = "NotifyCreditsPreference";
        public static string kRefreshPlaylistLecturesView = "RefreshPlaylistLecturesView";


        /// <summary>
        /// Display text, not a key: a label shown for the remaining part of a chart.
        /// </summary>
        public static string kChartRemainingLabel = "Remaining";

        public static string kRefreshTrackerPage = "RefreshTrackerPage";

        /// <summary>
        /// These three are key texts for credit tracker messages; each value equals its field name.
        /// </summary>
        public static string CMEAllCreditsEarned = "CMEAllCreditsEarned";
        public static string CMEDisclaimerOne = "CMEDisclaimerOne";
        public static string CMEDisclaimerTwo = "CMEDisclaimerTwo";

        //System Poperties Tags
        public static string kSystemBackOnlineEvent = "SystemBackOnlineEvent";
        /// <summary>
        /// Coming back online and going offline are two different values, so each state change is
        /// told apart by its text.
        /// </summary>
        public static string kSystemOfflineEvent = "SystemOfflineEvent";

        /// <summary>
        /// The value keeps the mixed casing of its field name, and equality with == is
        /// case-sensitive.
        /// </summary>
        public static string kFIlterCellSwitchOnOffIdentifier = "FIlterCellSwitchOnOffIdentifier";

        //Authentication Header Tags
        public static string kToken = "OAuthLoginToken";
        /// <summary>
        /// Access token and refresh token use different key texts, so storing one never overwrites
        /// the other.
        /// </summary>
        public static string kRefreshToken = "OAuthLoginRefershToken";

        //Download - Format(".mp3");
        public static string kLocalAudioPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
        /// <summary>
        /// kLocalAudioPath above comes from Environment.GetFolderPath with LocalApplicationData,
        /// resolved once during static initialization, so it reflects that folder as it was then;
        /// this extension includes the leading dot.
        /// </summary>
        public static string kAudioFileFormat = ".mp3";

        #region Database
        /// <summary>
        /// Holds only the database file name; any folder it is placed in has to be added
        /// separately.
        /// </summary>
        public static string kDatabaseName = "AdfLocalDd.db3";

        /// <summary>
        /// String literals are interned, so this field and any other literal with the same text
        /// refer to the same object; if it is passed to lock, all such code waits on one monitor.
        /// The field is not readonly, so assigning it a new string would give later lockers a
        /// different object.
        /// </summary>
        public static string kSharedFilterLockObject = "SharedFilterLockObject";

        #endregion

    }
}
