/*
 * Declares the mobile backend's HTTP contract as a Refit interface, so Refit builds the
 * implementation at runtime from the attributes. Each method becomes one request. The verb and
 * path come from its attribute, a [Body] argument is serialized into the request content, and
 * every other argument becomes a query-string key. The interface holds no state between calls, and
 * every request goes through the one HttpClient and settings it is created with. How a failure
 * reaches the caller depends on each method's return type, which is why the wrappers differ from
 * method to method.
 */
using ApiSDK.Accreditation;
using ApiSDK.Authentication;
using ApiSDK.CDTesting;
using ApiSDK.DiscoverabilitySearch;
using ApiSDK.Features;
using ApiSDK.Login;
using ApiSDK.MyLibrary;
using ApiSDK.MyLibrary.Overflowmenu;
using ApiSDK.Playlists.Models;
using ApiSDK.Playlists.Requests;
using ApiSDK.Playlists.Responses;
using ApiSDK.QuickGuide;
using ApiSDK.Search;
using ApiSDK.Tracker;
using ApiSDK.Utils;
using Refit;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Threading.Tasks;

namespace ApiSDK
{
    /// <summary>
    /// Applies to every method below. The header names only the Bearer scheme and no token is set
    /// anywhere in this interface. The client Refit builds from it must therefore be configured to
    /// supply the token, or requests carry no usable credential.
    /// </summary>
    [Headers("Authorization: Bearer")]
    public interface IMobileApi
    {
        /// <summary>
        /// Wrapping in ApiResponse&lt;T&gt; reports a non-success status through the response's
        /// status and Error instead of throwing ApiException. Callers must check
        /// IsSuccessStatusCode before reading Content.
        /// </summary>
        [Post("/api/mobile/V2/Login")]
        Task<ApiResponse<AuthenticationResult>> Login([Body] LoginRequest request);

        [Post("/api/mobile/V1/Refresh")]
        Task<ApiResponse<AuthenticationResult>> Refresh([Body] RefreshTokenRequest request);

        [Post("/api/mobile/V2/ForgotPassword")]
        Task<ApiResponse<ForgotpasswordResult>> ForgotPassword([Body] ForgotPassRequest request);

        [Post("/api/mobile/v1/LCPForgotPassword")]
        Task<ApiResponse<string>> LCPForgotPassword([Body] ForgotPassRequest request);

        /// <summary>
        /// lectureId has no alias, so the query key is the parameter name itself: lectureId 42
        /// sends ?lectureId=42. Renaming the parameter changes the request.
        /// </summary>
        [Get("/api/mobile/v2/GetLectureTestPretest")]
        Task<ApiResponse<AccreditationTestDto>> GetLectureTestPretest(int lectureId);


        /// <summary>
        /// Returns the deserialized list directly, so a non-success status throws ApiException
        /// rather than giving an empty list.
        /// </summary>
        [Get("/api/mobile/v1/Inbox")]
        Task<List<CustomerMessageResult>> Inbox([AliasAs("appname")]string appname);

        [Get("/api/mobile/v2/FreeTrial")]
        Task<ApiResponse<bool>> FreeTrial();

        [Get("/api/mobile/v2/GetLectureTestPosttest")]
        Task<ApiResponse<AccreditationTestDto>> GetLectureTestPosttest(
    [AliasAs("lectureId")]int lectureId);

        [Post("/api/Lecture/v1/SubmitPreTest")]
        Task<ApiResponse<string>> SubmitPreTest([Body] AttemptRequestPreTest attempt);

        /// <summary>
        /// attempt becomes the request content and app becomes the app query key, so one call
        /// carries both a JSON body and a query string.
        /// </summary>
        [Post("/api/Lecture/v2/SubmitPostTest")]
        Task<ApiResponse<string>> SubmitPostTest(
    [Body] AttemptRequestPostTest attempt, [AliasAs("app")]string app);

        [Post("/api/Lecture/v1/SavePostTest")]
        Task<ApiResponse<string>> SavePostTest([Body] AttemptRequestPostTest attempt);

        [Get("/api/MyLibrary/GetPlaylistSubQuery")]
        Task<SearchRequest> GetPlaylistSubQuery([AliasAs("playlistId")]int playlistId);

        [Get("/api/Playlists/GetAllPlaylist")]
        Task<PlaylistGroup> GetAllPlaylist();

        [Get("/api/Playlists/GetAllPlaylistTabs")]
        Task<List<PlaylistTabsDisplay>> GetAllPlaylistTabs();

        /// <summary>
        /// The enum argument has no alias, so it is sent as the playlistGroupType query key,
        /// formatted by the client's URL parameter formatter.
        /// </summary>
        [Get("/api/Playlists/GetsPlaylistsByType")]
        Task<PlaylistGroup> GetsPlaylistsByType(
    PlaylistGroupType playlistGroupType, [AliasAs("app")]string app);

        [Get("/api/Playlists/GetPlaylistsSortedByLastPlayed")]
        Task<List<PlaylistSortByLastPlayed>> GetPlaylistsSortedByLastPlayed([AliasAs("playlistGroupName")] string playlistGroupName);



        /// <summary>
        /// Same verb and path as GetsPlaylistsByType. The extra specaility argument adds one more
        /// query key, spelled exactly as the parameter name because it has no alias.
        /// </summary>
        [Get("/api/Playlists/GetsPlaylistsByType")]
        Task<PlaylistGroup> GetsBelneLioPlaylists(
    PlaylistGroupType playlistGroupType, string specaility, [AliasAs("app")]string app);

        [Post("/api/Playlists/v2/CreatePlaylist")]
        Task<PlaylistResult> CreatePlaylist([Body] CreatePlaylistRequest request);

        [Put("/api/Playlists/EditPlaylist")]
        Task<PlaylistResult> EditPlaylist([Body] EditPlaylistRequest request);

        [Get("/api/MyLibrary/GetLecturesByPlaylist")]
        Task<ObservableCollection<LibraryForSP>> GetLecturesByPlaylist(int playlistid);

        /// <summary>
        /// playlistid is a plain value without [Body], so on this PUT it travels as the playlistid
        /// query key.
        /// </summary>
        [Put("/api/Playlists/ArchivePlaylist")]
        Task<PlaylistResult> ArchivePlaylist(int playlistid);

        [Put("/api/Playlists/RemoveLecturesFromPlaylist")]
        Task<bool> RemoveLecturesFromPlaylist([Body]RemoveLectureFromPlaylistRequest request);

        [Put("/api/Playlists/UnArchivePlaylist")]
        Task<PlaylistResult> UnArchivePlaylist(int playlistid);

        [Delete("/api/Playlists/DeletePlaylist")]
        Task<PlaylistResult> DeletePlaylist(int playlistid);

        [Put("/api/Playlists/v1/AddLecturesToPlaylist")]
        Task<ApiResponse<System.Net.Http.HttpResponseMessage>> AddLecturesToPlaylist([Body]AddLecturesRequest request);

        [Get("/api/Playlists/GetLectures")]
        Task<IEnumerable<Library>> GetLectures(int playlistid);

        /// <summary>
        /// With a string return type Refit hands back the response content as raw text instead of
        /// deserializing it, so a JSON-quoted value keeps its quotes.
        /// </summary>
        [Get("/api/Playlists/GetShare")]
        Task<string> GetShareUrl(int playlistId, int lectureId);

        [Get("/api/MyLibrary/GetAutoPlayPreference")]
        Task<bool> GetAutoPlayPreference();

        /// <summary>
        /// A raw HttpResponseMessage result does not throw on failure, so the caller must check
        /// IsSuccessStatusCode. The bool is sent as the autoPlayPreference query key.
        /// </summary>
        [Put("/api/MyLibrary/SetAutoPlayPreference")]
        Task<System.Net.Http.HttpResponseMessage> SetAutoPlayPreference(bool autoPlayPreference);

        [Get("/api/MyLibrary/GetPreferences")]
        Task<UserPreferencesDto> GetPreferences([AliasAs("appname")] string appname);

        [Get("/api/mobile/v2/GetSubscriptions")]
        Task<ApiResponse<CustomerProducts>> GetSubscriptions([AliasAs("app")]string app);

        [Put("/api/MyLibrary/v2/SaveAreasofInterest")]
        Task<System.Net.Http.HttpResponseMessage> SaveAreasofInterest(AreaOfInterest userInterests, [AliasAs("appname")]string appname);



        [Post("/api/MyLibrary/Recommendedforyou")]
        Task<RecommendationResponse> Recommendedforyou(RecommendationRequest request);

        /// <summary>
        /// The Stream is the live response content. The caller reads it and then disposes the
        /// ApiResponse to release the connection.
        /// </summary>
        [Get("/api/purchase/v2/DownloadPurchaseDetails")]
        Task<ApiResponse<Stream>> GetDownloadPurchaseDetails(
    [AliasAs("orderId")]long orderId, [AliasAs("appId")]string appId);

        /// <summary>
        /// The v2 route adds the app query key. The unversioned GetLibraryLectures below posts the
        /// same SearchRequest without it.
        /// </summary>
        [Post("/api/MyLibrary/v2/GetLibraryLectures")]
        Task<List<LibraryForSP>> GetLibraryLecturesPost([Body] SearchRequest request, [AliasAs("app")]string app);

        [Post("/api/MyLibrary/GetLibraryLectures")]
        Task<List<LibraryForSP>> GetLibraryLectures([Body] SearchRequest request);

        [Get("/api/MyLibrary/DownloadLectureAudio")]
        Task<DownloadLectureAudio> GetDownloadLectureAudio([AliasAs("lectureId")]long lectureId);

        [Get("/api/MyLibrary/GetSampleDownloadLectureAudio")]
        Task<DownloadLectureAudio> GetSampleDownloadLectureAudio([AliasAs("lectureId")]long lectureId);

        [Delete("/api/MyLibrary/DeleteLectures")]
        Task<DownloadLectureAudio> DeleteLectures(long lectureId);

        [Post("/api/MyLibrary/SetLectureRating")]
        Task<bool> SetLectureRating([Body] LectureRatingRequest request);

        [Put("/api/MyLibrary/UpdateLectureRating")]
        Task<bool> UpdateLectureRating([Body] LectureRatingRequest request);

        [Put("/api/MyLibrary/SetLectureArchive")]
        Task<bool> SetLectureArchive([Body] ArchiveLectureRequest request);


        [Get("/api/mobile/v1/LogOut")]
        Task LogOut();

        [Get("/api/Specialty/v1/GetAllSpecialties")]
        Task<ObservableCollection<SpecialtyDetail>> GetAllSpecialties();

        /// <summary>
        /// This overload omits BeginWith entirely, while the next one on the same path adds it as a
        /// query key. Overload resolution picks the one to use by whether a string is passed first.
        /// </summary>
        [Get("/api/Search/GetAllSpeakers")]
        Task<ObservableCollection<SpeakerDetail>> GetAllSpeakers(
            [AliasAs("PageNumber")]int PageNumber, [AliasAs("PageSize")]int PageSize);

        [Get("/api/Search/GetAllSpeakers")]
        Task<ObservableCollection<SpeakerDetail>> GetAllSpeakers(
            [AliasAs("BeginWith")]string BeginWith, [AliasAs("PageNumber")]int PageNumber, [AliasAs("PageSize")]int PageSize);

        [Get("/api/Search/GetAllInstitutions")]
        Task<ObservableCollection<Institution>> GetAllInstitutions(
            [AliasAs("PageNumber")]int PageNumber, [AliasAs("PageSize")]int PageSize);

        [Get("/api/Search/GetAllInstitutions")]
        Task<ObservableCollection<Institution>> GetAllInstitutions(
            [AliasAs("BeginWith")]string BeginWith, [AliasAs("PageNumber")]int PageNumber, [AliasAs("PageSize")]int PageSize);

        [Get("/api/Search/GetAllTopics")]
        Task<ObservableCollection<TopicsDetail>> GetAllTopics(
            [AliasAs("BeginWith")]string BeginWith, [AliasAs("PageNumber")]int PageNumber, [AliasAs("PageSize")]int PageSize);

        [Get("/api/Search/GetAllTopics")]
        Task<ObservableCollection<TopicsDetail>> GetAllTopics(
            [AliasAs("PageNumber")]int PageNumber, [AliasAs("PageSize")]int PageSize);

        [Get("/api/Search/GetAllQualifies")]
        Task<ObservableCollection<QualifiesDetail>> GetAllQualifies();

        [Get("/api/MyLibrary/GetLibraryLectureByID")]
        Task<LibraryForSP> GetLibraryLectureByID([AliasAs("lectureId")]int lectureId);

        [Get("/api/Tracker/v2/GetTrackerData")]
        Task<CreditTracker> GetTrackerData([AliasAs("appname")]string app);

        [Post("/api/search/v2/searchpost")]
        Task<List<LibraryForSP>> SearchPost([Body] SearchRequest request, [AliasAs("app")] string app);

        [Post("/api/search/searchget")]
        Task<List<LibraryForSP>> SearchGet([Body] SearchRequest request);

        [Post("/api/search/v2/SearchReadyForTest")]
        Task<List<LibraryForSP>> SearchReadyForTest([Body] ReadyForTestingRequest request, [AliasAs("appname")] string appname);

        /// <summary>
        /// All four arguments are query keys, for example PageNumber 2 and PageSize 20 send
        /// PageNumber=2&amp;PageSize=20 alongside speciality and appname.
        /// </summary>
        [Get("/api/search/v3/SearchMostPopularLibrary")]
        Task<List<LibraryForSP>> SearchMostPopularLibrary(
            [AliasAs("speciality")] string speciality,
            [AliasAs("PageNumber")]int PageNumber, [AliasAs("PageSize")]int PageSize,
            [AliasAs("appname")] string appname);

        /// <summary>
        /// Takes the same arguments as SearchMostPopularLibrary but uses a separate route. Its
        /// result is a MostPopularResponse object instead of a bare list.
        /// </summary>
        [Get("/api/search/v3/SearchMostPopularCatalog")]
        Task<MostPopularResponse> SearchMostPopularCatalog(
            [AliasAs("speciality")] string speciality,
            [AliasAs("PageNumber")]int PageNumber, [AliasAs("PageSize")]int PageSize,
            [AliasAs("appname")] string appname);

        //Login
        [Post("/api/Login/v1/PhoneLog")]
        Task<ApiResponse<AuthenticationResult>> AddUserPhoneLog([Body] UserPhoneLogRequest request, [AliasAs("appname")] string appname);

        [Post("/api/login/v2/updatecustomerid")]
        Task<ApiResponse<AuthenticationResult>> UpdateCustomerId([Body] UpdateCustomerIDRequest request, [AliasAs("appname")] string appname);

        [Post("/api/login/v1/UpdateNotificationDate")]
        Task<ApiResponse<AuthenticationResult>> UpdateNotificationDate([Body] UpdateNotificationRequest request);

        [Post("/api/login/v1/UpdateNotificationSchedule")] 
        Task<ApiResponse<AuthenticationResult>> UpdateNotificationSchedule([Body] NotificationScheduleRequest request);

        [Get("/api/mobile/V1/Credits")]
        Task<CreditScore> Credits();

        [Get("/api/mobile/V1/AllCredits")]
        Task<decimal> AllCredits([AliasAs("app")] string app);

        /// <summary>
        /// The result is deserialized into an untyped object. A caller that needs only the outcome
        /// can check IsSuccessStatusCode on the wrapper.
        /// </summary>
        [Post("/api/mobile/SetBookmark")]
        Task<ApiResponse<Object>> SetBookmark([Body] ApiSDK.MyLibrary.BookmarkRequest request);

        [Put("/api/Playlists/SetLastPlayed")]
        Task<PlaylistResult> SetLastPlayed([Body] PlaylistLastUpdatedRequest request);

        /// <summary>
        /// FromDate and ToDate are plain strings, so their format is whatever the caller builds.
        /// The string result is the raw response text, not parsed.
        /// </summary>
        [Get("/api/MyLibrary/GetCMECeCredits")]
        Task<string> GetCMECeCredits(string FromDate, string ToDate, [AliasAs("appname")] string app);

        [Get("/api/MyLibrary/GetProfile")]
        Task<Profile> GetProfile();

        [Get("/api/profile/v2/GetPersonalProfile")]
        Task<PersonalProfile> GetPersonalProfile();

        [Put("/api/Profile/V2/SaveProfileInformation")]
        Task<System.Net.Http.HttpResponseMessage> SaveProfileInformation([Body] UpdateProfileRequest request);
        
        [Put("/api/Profile/V2/ChangeUserName")]
        Task<ChangeUserNameResult> ChangeUserName([Body] ChangeUsername request);

        [Post("/api/Login/v1/ChangePassword")]
        Task<ApiResponse<ChangePasswordResult>> ChangePassword([Body] ChangePassword request, [AliasAs("appname")] string app);

        [Get("/api/MyLibrary/GetUserNonCMEAccessDetails")]
        Task<NonCmeProductAccessDetails> GetUserNonCMEAccessDetails();

        [Post("/api/MyLibrary/V2/AddLecturesToLibrary")]
        Task<ApiResponse<ApiSDK.MyLibrary.Library>> AddLecturesToLibrary([Body] AddUpdateLecturesRequest request, [AliasAs("app")] string app);

        [Get("/api/Profile/v1/GetAdditionalStateRequirement")]
        Task<List<string>> GetAdditionalStateRequirement(string StateId);

        [Post("/api/MyLibrary/V1/ChangeStatus")]
        Task<ApiResponse<Object>> ChangeStatus([Body] ChangeStatusRequest request);

        [Post("/api/CDTesting/v1/ChangeIssueStatus")]
        Task<ApiResponse<Object>> ChangeIssueStatus([Body] ChangeIssueStatusRequest request);

        [Put("/api/CloudKitPoller/AutoArchiveCustomerLectures")]
        Task<ApiResponse<System.Net.Http.HttpResponseMessage>> AutoArchiveCustomerLectures();

        /// <summary>
        /// specialtyGuid is nullable, so callers can pass null. The DateTime values go through the
        /// client's URL parameter formatter. As with other Stream results, dispose the ApiResponse
        /// after reading.
        /// </summary>
        [Get("/api/mobile/Transcript")]
        Task<ApiResponse<Stream>> Transcript([AliasAs("specialtyGuid")]Guid? specialtyGuid, [AliasAs("startDate")]DateTime startDate, [AliasAs("endDate")]DateTime endDate, [AliasAs("appname")]string appname);

        /// <summary>
        /// Returns the same Profile type as GetProfile, but requests it from the Profile
        /// controller's route instead of MyLibrary's.
        /// </summary>
        [Get("/api/Profile/GetProfile")]
        Task<Profile> Profile();

        //TRACKER
        [Get("/api/Tracker/v1/GetAllStatesOfLicensure")]
        Task<List<StateOfLicensure>> GetAllStatesOfLicensure();

        /// <summary>
        /// The verbatim string prefix has no effect here because the path contains no escape
        /// sequences.
        /// </summary>
        [Get(@"/api/Tracker/v1/GetMocCredits")]
        Task<decimal> GetMocCredits(string SpecialtyAbbreviation, string FromDate, string ToDate, [AliasAs("appname")] string app);

        [Get(@"/api/Tracker/v1/GetRegistrationSpecialy")]
        Task<List<RegistrationSpecialy>> GetRegistrationSpecialy();

        [Put("/api/Tracker/v2/PutMOCProfile")]
        Task<System.Net.Http.HttpResponseMessage> PutMOCProfile(MocProfileUpdateRequest request);

        [Get("/api/Tracker/v1/GetMOCProfile")]
        Task<MocProfile> GetMOCProfile();

        [Get(@"/api/Tracker/v1/GetTrackerExternalCredits")]
        Task<List<ExternalCredit>> GetTrackerExternalCredits(int stateId);

        [Get("/api/Tracker/v1/GetProfileStatesOfLicensures")]
        Task<List<StateOfLicensureForProfile>> GetProfileStatesOfLicensures();

        /// <summary>
        /// The whole list is the request body, so adds and edits for several states of licensure go
        /// in a single request.
        /// </summary>
        [Post("/api/Tracker/v1/AddEditStateLicensures")]
        Task<System.Net.Http.HttpResponseMessage> AddEditStateLicensures([Body] List<StateOfLicensureForProfile> request);

        /// <summary>
        /// The id is sent as the customerStateId query key. The raw response is returned without
        /// throwing, so check its status.
        /// </summary>
        [Delete("/api/Tracker/v1/DeleteStateLicensures")]
        Task<System.Net.Http.HttpResponseMessage> DeleteStateLicensures(int customerStateId);

        [Post("/api/Tracker/v1/SaveTrackerExternalCredits")]
        Task<System.Net.Http.HttpResponseMessage> SaveTrackerExternalCredits([Body] List<ExternalCredit> externalCreditsRequest);

        /// <summary>
        /// As with DeleteStateLicensures, the id is a query value and the caller must inspect the
        /// returned status itself.
        /// </summary>
        [Delete(@"/api/Tracker/v1/DeleteExternalCredits")]
        Task<System.Net.Http.HttpResponseMessage> DeleteExternalCredits(int externalCreditId);

        //CDTesting/v1/GetCustomerIssuesGroupBySpecialtyVolume
        [Get("/api/CDTesting/v1/GetCustomerIssuesGroupBySpecialtyVolume")]
        Task<List<CustomerIssuesGroup>> GetCustomerIssuesGroupBySpecialtyVolume();

        [Get("/api/CDTesting/v1/GetCustomerIssuesGroup")]
        Task<List<CustomerIssuesGroup>> GetCustomerIssuesGroup();

        [Get("/api/CDTesting/v1/CustomerIssuesBySpecialtyVolume")]
        Task<CustomerIssuesBySpecialtyVolume> CustomerIssuesBySpecialtyVolume(string specialtyVolume);

        /// <summary>
        /// A non-generic IApiResponse gives status, headers and Error without a typed body, and it
        /// does not throw on a failing status.
        /// </summary>
        [Get("/api/CDTesting/v1/GetLecutuesForIssue")]
        Task<IApiResponse> GetLecutuesForIssue(int issueid);

        [Get("/api/CDTesting/v1/GetSignedUrl")]
        Task<string> GetSignedUrl(string path);

        /// <summary>
        /// With no alias, the query key keeps the parameter's casing, appName. The bool result is
        /// wrapped so that false can be told apart from a failed call.
        /// </summary>
        [Get("/api/Accreditation/v1/UserEligibleForPostTest")]
        Task<ApiResponse<bool>> UserEligibleForPostTest(string appName);

        /// <summary>
        /// Both issueId and reviewed go in the query string of this PUT. The bool result is
        /// deserialized, and a failing status throws ApiException.
        /// </summary>
        [Put("/api/CDTesting/v1/SetAttestReviewedfield")]
        Task<bool> SetAttestReviewedfield(int issueId, bool reviewed);

        [Get("/api/Accreditation/v2/GetLectureEvaluation")]
        Task<TestEvaluation> GetLectureEvaluation(int lectureId);

        /// <summary>
        /// The evaluation object is passed without [Body], so Refit's own rules decide how it is
        /// sent. The raw response comes back for the caller to check.
        /// </summary>
        [Post("/api/Accreditation/v1/SaveLectureEvaluation")]
        Task<System.Net.Http.HttpResponseMessage> SaveLectureEvalution(TestEvaluationResponse evaluationResponse);

        [Get("/api/Accreditation/v1/IsLectureEvaluationExist")]
        Task<System.Net.Http.HttpResponseMessage> IsLectureEvaluationExist(int lectureId);

        [Get("/api/Accreditation/v1/GetPrePostTestsForIssue")]
        Task<AccreditationTestDto> GetPrePostTestsForIssue(int issueId, int accreditationTestType);

        [Post("/api/Accreditation/v1/SubmitIssuePreTest")]
        Task<ApiResponse<string>> SubmitIssuePreTest([Body] AttemptRequestPreTest attempt);

        /// <summary>
        /// Overload resolution on the argument type selects the endpoint. An AttemptRequestPostTest
        /// goes to this v1 route, while an AttemptRequestPreTest binds to the overload below on a
        /// different path.
        /// </summary>
        [Post("/api/Accreditation/v1/SubmitIssuePostTest")]
        Task<ApiResponse<string>> SubmitIssuePostTest([Body] AttemptRequestPostTest attempt);

        [Get("/api/Accreditation/v1/IsIssueEvaluationExist")]
        Task<System.Net.Http.HttpResponseMessage> IsIssueEvaluationExist(int issueId);

        [Get("/api/Accreditation/v1/GetIssueEvaluation")]
        Task<TestEvaluation> GetIssueEvaluation(int issueId);

        //Quickguide
        [Get("/api/Tutorial/v1/GetQuickGuideImages")]
        Task<QuickGuideImages> GetQuickGuideImages(
    [AliasAs("deviceResolution")] string deviceResolution, [AliasAs("app")] string app);

        /// <summary>
        /// Chosen only when the attempt is an AttemptRequestPreTest, even though the name matches
        /// the v1 post-test method above.
        /// </summary>
        [Post("/api/Accreditation/SubmitIssuePostTest")]
        Task<ApiResponse<string>> SubmitIssuePostTest([Body] AttemptRequestPreTest attempt);

        //Discoverability Search
        [Get("/api/search/v1/GetSearchSpecialities")]
        Task<List<SearchSpecialty>> GetSearchSpecialities([AliasAs("appname")] string appname);

        [Get("/api/search/v1/GetStateRequirements")]
        Task<List<SearchStateRequirements>> GetStateRequirements();

        [Get(@"/api/search/v1/GetSearchTopics")]
        Task<List<SearchSpecialtyTopic>> GetSearchTopics(string specialty);

        [Get(@"/api/search/v1/GetSearchSubTopics")]
        Task<List<SearchSpecialtyTopic>> GetSearchSubTopics(string specialtyid);
        
        [Get(@"/api/search/v1/GetStateRequirementSearchSubTopics")]
        Task<List<SearchSpecialtyTopic>> GetStateRequirementSearchSubTopics(string specialtyid);

        [Get("/api/purchase/v1/PurchaseStatusStart")]
        Task<IndividualLecturePurchaseHistory> PurchaseStatusStart(int lectureId);

        [Get(@"/api/purchase/v2/purchasestatuspending")]
        Task<IList<IndividualLecturePurchaseHistory>> PurchaseStatusPending();


        /// <summary>
        /// This POST sends the completion details as the body and gets one record back. The GET
        /// further down, on the lowercase path, lists records instead.
        /// </summary>
        [Post("/api/purchase/v2/PurchaseStatusComplete")]
        Task<IndividualLecturePurchaseHistory> PurchaseStatusComplete([Body] PurchaseStatusCompleteRequest request);

        /// <summary>
        /// Differs from PurchaseStatusComplete only by verb and path casing, and returns a list
        /// rather than a single record.
        /// </summary>
        [Get(@"/api/purchase/v2/purchasestatuscomplete")]
        Task<IList<IndividualLecturePurchaseHistory>> PurchaseStatusCompleted();

        [Post("/api/purchase/v1/PurchaseStatusCancel")]
        Task<int> PurchaseStatusCancel(Guid purchaseId);

        /// <summary>
        /// Returns the wrapped raw text of the response, so failure is read from the status, not
        /// from an exception.
        /// </summary>
        [Post("/api/Playlists/v3/AddDiscoverabilityPlaylist")]
        Task<ApiResponse<string>> AddDiscoverabilityPlaylist([Body] DiscoverabilityRequest request);

        [Get(@"/api/Playlists/v1/GetDiscoverabilityPlaylists")]
        Task<List<AutoUpdatePlaylistResponse>> GetDiscoverabilityPlaylists();

        /// <summary>
        /// With no alias, the query key is PlaylistName with a capital P, matching the parameter.
        /// </summary>
        [Delete("/api/Playlists/v1/RemoveDiscoverablityPlaylist")]
        Task<System.Net.Http.HttpResponseMessage> RemoveDiscoverablityPlaylist(string PlaylistName);

        /// <summary>
        /// The appVersion argument is sent as a query value, and the AppFeatures result is
        /// deserialized from the response.
        /// </summary>
        [Get(@"/api/Features/v1/GetAppFeatures")]
        Task<AppFeatures> GetAppFeatures(string appVersion);

        /// <summary>
        /// The body is the bare JSON value true or false, not an object wrapping it.
        /// </summary>
        [Post(@"/api/mobile/v3/CustomerCDOptout")]
        Task<ApiResponse<bool>> CustomerCDOptout([Body] bool optout);

        /// <summary>
        /// The int result is deserialized from the response content, and a failing status throws
        /// ApiException.
        /// </summary>
        [Get(@"/api/Profile/v2/SignalRRequest")]
		Task<int> SignalRRequest();

        [Get("/api/mobile/v5/iscustomercdmember")]
        Task<ApiResponse<bool>> ISCustomerCDMember();

        [Get("/api/Login/v1/CheckResetPassWord")]
        Task<ApiResponse<string>> CheckResetPassWord(string email);

        /// <summary>
        /// Both email and tempPassword are GET query values, so they appear in the request URL.
        /// </summary>
        [Get("/api/Login/v1/LcpTemporarySendEmail")]
        Task<ApiResponse<string>> LcpTemporarySendEmail(string email, string tempPassword);

        [Get("/api/Login/v1/lcptrialstatus")]
        Task<LCPTrialStatusResponse> LCPTrialStatus(); 
		
        /// <summary>
        /// The ApiResponse wrapper lets callers tell a false result apart from a request that
        /// failed.
        /// </summary>
        [Get("/api/Login/v1/sendlcptrialexpirationemail")]
        Task<ApiResponse<bool>> SendLCPTrialExpirationEmail();
	}
}
