/*
 * Defines the mobile app's backend as a Refit HTTP contract. Each method pairs one verb and a path
 * under /v1 with its parameters and the type the JSON reply is read into, and Refit supplies the
 * implementation that builds and sends the request. Nothing is stored here; shared behaviour comes
 * only from the headers on the interface and on each method. The return type decides failure
 * handling: ApiResponse, untyped ApiResponse and HttpResponseMessage hand a non-success status
 * back to the caller, while plain Task<T> methods throw Refit's ApiException. Simple-typed
 * parameters that are not named in the route are sent as query-string values.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using ApiSDK.MyLibrary;
using Refit;
using ApiSDK.CDTesting;
using ApiSDK.Notifications;
using ApiSDK.Playlists;
using ApiSDK.Playlists.Requests;
using ApiSDK.Playlists.Models;
using ApiSDK.DiscoverabilitySearch;
using ApiSDK.QuickGuide;
using ApiSDK.Tracker;
using ApiSDK.Search;
using ApiSDK.MyLibrary.Overflowmenu;
using ApiSDK.Utils;
using ApiSDK.Features;
using ApiSDK.Playlists.Responses;
using ApiSDK.Accreditation;
using System.Net;

namespace ApiSDK
{
	/// <summary>
	/// These three headers go on every request made through the interface, together with any
	/// method-level headers. Accept-Encoding only advertises gzip, deflate and br; a reply is
	/// decompressed only if the HttpClient's handler is set to decompress.
	/// </summary>
	[Headers("Accept: application/json", "Accept-Encoding: gzip,deflate,br", "Cache-control: no-cache" )]
	public interface IMobileApi
	{
		#region Login Methods

		/// <summary>
		/// No Authorization header is declared here. The ApiResponse wrapper means a rejected
		/// login, such as a 401, comes back with IsSuccessStatusCode false instead of throwing.
		/// </summary>
		[Post("/v1/Account/login")]
		Task<ApiResponse<AuthenticationResult>> Login([Body] LoginRequest request);

		/// <summary>
		/// Like login, this call declares no Authorization header, unlike the bearer-tagged calls
		/// that follow.
		/// </summary>
		[Post("/v1/Account/refresh")]
		Task<ApiResponse<AuthenticationResult>> Refresh(RefreshTokenRequest request);

		[Post("/v1/Account/forgotpassword")]
		Task<ApiResponse<ForgotpasswordResult>> ForgotPassword([Body] ForgotPassRequest request);

		/// <summary>
		/// Goes to the ClinicalPulse path instead of Account but reuses the same ForgotPassRequest
		/// body. The reply is read as a plain string.
		/// </summary>
		[Post("/v1/ClinicalPulse/resetclinicalpassword")]
		Task<ApiResponse<string>> LCPForgotPassword([Body] ForgotPassRequest request);

		#endregion Login Methods

		#region Accreditation Methods

		/// <summary>
		/// lectureId fills the {lectureId} route segment. The Authorization attribute gives only
		/// the scheme name, so the token itself must come from how the Refit client is configured.
		/// </summary>
		[Get("/v1/Lecture/pretest/{lectureId}")]
		[Headers("Authorization: Bearer")]
		Task<ApiResponse<AccreditationTestDto>> GetLectureTestPretest(int lectureId);

		/// <summary>
		/// Returns the list directly rather than an ApiResponse, so a non-success status throws
		/// ApiException. appname is optional and is sent as a query value.
		/// </summary>
		[Get("/v1/Account/inbox")]
		[Headers("Authorization: Bearer")]
		Task<List<CustomerMessageResult>> Inbox(string appname = null);

		[Get("/v1/Account/freeTrial")]
		[Headers("Authorization: Bearer")]
		Task<ApiResponse<bool>> FreeTrial();

		[Get("/v1/Lecture/posttest/{lectureId}")]
		[Headers("Authorization: Bearer")]
		Task<ApiResponse<AccreditationTestDto>> GetLectureTestPosttest(int lectureId);

		[Post("/v1/Lecture/pretest")]
		[Headers("Authorization: Bearer")]
		Task<ApiResponse<string>> SubmitPreTest(AttemptRequestPreTest attempt);

		/// <summary>
		/// app is a string that is not in the route, so Refit sends it as a query value.
		/// </summary>
		[Post("/v1/Lecture/posttest")]
		[Headers("Authorization: Bearer")]
		Task<ApiResponse<string>> SubmitPostTest(AttemptRequestPostTest attempt, string app);

		/// <summary>
		/// Posts the same attempt type as SubmitPostTest to a separate saveposttest path and takes
		/// no app value.
		/// </summary>
		[Post("/v1/Lecture/saveposttest")]
		[Headers("Authorization: Bearer")]
		Task<ApiResponse<string>> SavePostTest(AttemptRequestPostTest attempt);

		#endregion Accreditation Methods

		#region Playlists Apis

		/// <summary>
		/// The query string is written into the route template, so playlistId is filled in by name
		/// there. The reply is read as a SearchRequest, the same type the search endpoints accept.
		/// </summary>
		[Get("/v1/Playlist/getPlaylistQuery?playlistId={playlistId}")]
		[Headers("Authorization: Bearer")]
		Task<SearchRequest> GetPlaylistSubQuery(int playlistId);

		[Get("/v1/Playlist")]
		[Headers("Authorization: Bearer")]
		Task<PlaylistGroup> GetAllPlaylist();

		[Get("/v1/Playlist/playliststabstoshow")]
		[Headers("Authorization: Bearer")]
		Task<List<PlaylistTabsDisplay>> GetAllPlaylistTabs();

		/// <summary>
		/// Neither the enum nor app appears in the route, so both become query values.
		/// </summary>
		[Get("/v1/Playlist/playlistsbytype")]
		[Headers("Authorization: Bearer")]
		Task<PlaylistGroup> GetsPlaylistsByType(PlaylistGroupType playlistGroupType, string app);

		[Get("/v1/Playlist/sortedplaylistlectures")]
		[Headers("Authorization: Bearer")]
		Task<List<PlaylistSortByLastPlayed>> GetPlaylistsSortedByLastPlayed(string playlistGroupName);

		/// <summary>
		/// All three arguments become query values; specaility keeps that spelling as its query
		/// key.
		/// </summary>
		[Get("/v1/Playlist/playlistsbybelnelio")]
		[Headers("Authorization: Bearer")]
		Task<PlaylistGroup> GetsBelneLioPlaylists(PlaylistGroupType playlistGroupType, string specaility, string app);

		[Post("/v1/Playlist")]
		[Headers("Authorization: Bearer")]
		Task<PlaylistResult> CreatePlaylist([Body] CreatePlaylistRequest request);

		/// <summary>
		/// Uses PUT on the same path that CreatePlaylist POSTs to, so only the verb separates
		/// editing from creating.
		/// </summary>
		[Put("/v1/Playlist")]
		[Headers("Authorization: Bearer")]
		Task<PlaylistResult> EditPlaylist([Body] EditPlaylistRequest request);

		/// <summary>
		/// AliasAs binds the C# name playlistid to the {id} token. Without it, Refit could not
		/// match the template to a parameter.
		/// </summary>
		[Get("/v1/Playlist/{id}")]
		[Headers("Authorization: Bearer")]
		Task<ObservableCollection<LibraryForSP>> GetLecturesByPlaylist([AliasAs("id")] int playlistid);

		/// <summary>
		/// ArchivePlaylist and UnArchivePlaylist differ only in their path segment. Both PUT with
		/// no body and read a PlaylistResult.
		/// </summary>
		[Put("/v1/Playlist/archived/{id}")]
		[Headers("Authorization: Bearer")]
		Task<PlaylistResult> ArchivePlaylist([AliasAs("id")] int playlistid);

		[Post("/v1/Playlist/removelecture")]
		[Headers("Authorization: Bearer")]
		Task<bool> RemoveLecturesFromPlaylist([Body] RemoveLectureFromPlaylistRequest request);

		[Put("/v1/Playlist/unarchive/{id}")]
		[Headers("Authorization: Bearer")]
		Task<PlaylistResult> UnArchivePlaylist([AliasAs("id")] int playlistid);

		/// <summary>
		/// DELETE on the same route shape that GetLecturesByPlaylist reads with GET.
		/// </summary>
		[Delete("/v1/Playlist/{id}")]
		[Headers("Authorization: Bearer")]
		Task<PlaylistResult> DeletePlaylist([AliasAs("id")] int playlistid);

		[Post("/v1/Playlist/addlectures")]
		[Headers("Authorization: Bearer")]
		Task<ApiResponse<HttpResponseMessage>> AddLecturesToPlaylist([Body] AddLecturesRequest request);

		/// <summary>
		/// Here the {id} token sits in the query part of the template, so the aliased id is sent as
		/// playlistId=.
		/// </summary>
		[Get("/v1/Playlist/GetLectures?playlistId={id}")]
		[Headers("Authorization: Bearer")]
		Task<IEnumerable<Library>> GetLectures([AliasAs("id")] int playlistid);

		/// <summary>
		/// Both ids become query values. A Task&lt;string&gt; return gives the raw response text
		/// without JSON deserialization.
		/// </summary>
		[Get("/v1/Playlist/getShareUrl")]
		[Headers("Authorization: Bearer")]
		Task<string> GetShareUrl(int playlistId, int lectureId);

		#endregion Playlists Apis

		#region Preferences

		[Get("/v1/Preferences/autoplay")]
		[Headers("Authorization: Bearer")]
		Task<bool> GetAutoPlayPreference();

		/// <summary>
		/// The bool fills {id} inside the query part of the template. HttpResponseMessage is
		/// returned unread, so the caller has to check the status.
		/// </summary>
		[Put("/v1/Preferences/autoplay?autoplay={id}")]
		[Headers("Authorization: Bearer")]
		Task<HttpResponseMessage> SetAutoPlayPreference([AliasAs("id")] bool autoPlayPreference);

		[Get("/v1/Account/profile/preference")]
		[Headers("Authorization: Bearer")]
		Task<UserPreferencesDto> GetPreferences(string appname);

		[Get("/v1/Account/profile/products")]
		[Headers("Authorization: Bearer")]
		Task<ApiResponse<CustomerProducts>> GetSubscriptions(string app);

		/// <summary>
		/// The interests object is the JSON body and appname rides in the query string.
		/// </summary>
		[Put("/v1/Account/saveareasofinterest")]
		[Headers("Authorization: Bearer")]
		Task<HttpResponseMessage> SaveAreasofInterest([Body] AreaOfInterest userInterests, string appname);


		#endregion
		#region Search

		[Post("/v1/Search/recommendedforyou")]
		[Headers("Authorization: Bearer")]
		Task<RecommendationResponse> Recommendedforyou([Body] RecommendationRequest request);

		#endregion

		#region Profile
		/// <summary>
		/// Both values are aliased into tokens in the query part of the template. The content comes
		/// back as a Stream inside ApiResponse, so a failed status can be checked before the stream
		/// is read.
		/// </summary>
		[Get("/v1/Account/profile/customerreceipt?orderId={orderId}&app={appId}")]
		[Headers("Authorization: Bearer")]
		Task<ApiResponse<Stream>> GetDownloadPurchaseDetails([AliasAs("orderId")] long orderId, [AliasAs("appId")] string appId);

		#endregion

		#region My Libaray

		/// <summary>
		/// POSTs the SearchRequest as a JSON body with app as a query value. The GET variant on the
		/// same path sends the filter in the query string instead.
		/// </summary>
		[Post("/v1/Library/librarieswithfilter")]
		[Headers("Authorization: Bearer")]
		Task<List<LibraryForSP>> GetLibraryLecturesPost([Body] SearchRequest request, string app);


		/// <summary>
		/// Query with RefitParameterFormatter on an object makes Refit write each SearchRequest
		/// property as its own query key. Collection values are formatted by the client's URL
		/// parameter formatter.
		/// </summary>
		[Get("/v1/Library/librarieswithfilter")]
		[Headers("Authorization: Bearer")]
		Task<List<LibraryForSP>> GetLibraryLectures([Query(CollectionFormat.RefitParameterFormatter)] SearchRequest request);


		[Get("/v1/Lecture/mediainfo/{id}")]
		[Headers("Authorization: Bearer")]
		Task<DownloadLectureAudio> GetDownloadLectureAudio([AliasAs("id")] long lectureId);

		/// <summary>
		/// Unlike the mediainfo call, this media call declares no Authorization header, so only the
		/// interface-level headers are sent.
		/// </summary>
		[Get("/v1/Library/media/{id}")]
		Task<DownloadLectureAudio> GetSampleDownloadLectureAudio([AliasAs("id")] long lectureId);

		/// <summary>
		/// The template has no {id}, so the aliased lectureId is appended as an id query value on
		/// this GET.
		/// </summary>
		[Get("/v1/Library/delete")]
		[Headers("Authorization: Bearer")]
		Task<DownloadLectureAudio> DeleteLectures([AliasAs("id")] long lectureId);

		/// <summary>
		/// SetLectureRating POSTs and UpdateLectureRating PUTs the same LectureRatingRequest to
		/// /v1/Rating; the verb alone decides which one runs.
		/// </summary>
		[Post("/v1/Rating")]
		[Headers("Authorization: Bearer")]
		Task<bool> SetLectureRating([Body] LectureRatingRequest request);

		[Put("/v1/Rating")]
		[Headers("Authorization: Bearer")]
		Task<bool> UpdateLectureRating([Body] LectureRatingRequest request);

		[Put("/v1/Library/archive")]
		[Headers("Authorization: Bearer")]
		Task<bool> SetLectureArchive([Body] ArchiveLectureRequest request);

		/// <summary>
		/// Returns a bare Task, so the caller gets only completion or an ApiException on failure.
		/// </summary>
		[Get("/v1/Account/logout")]
		[Headers("Authorization: Bearer")]
		Task LogOut();

		[Get("/v1/Specialty")]
		[Headers("Authorization: Bearer")]
		Task<ObservableCollection<SpecialtyDetail>> GetAllSpecialties();

		/// <summary>
		/// Overloaded by parameter list: this version pages through speakers, and the next one adds
		/// a BeginWith value to its template.
		/// </summary>
		[Headers("Authorization: Bearer")]
		[Get("/v1/Speaker?PageNumber={PageNumber}&PageSize={PageSize}")]
		Task<ObservableCollection<SpeakerDetail>> GetAllSpeakers(int PageNumber, int PageSize);

		[Headers("Authorization: Bearer")]
		[Get("/v1/Speaker?BeginWith={BeginWith}&PageNumber={PageNumber}&PageSize={PageSize}")]
		Task<ObservableCollection<SpeakerDetail>> GetAllSpeakers(string BeginWith, int PageNumber, int PageSize);

		/// <summary>
		/// Institutions follow the same two-overload pattern as speakers, with and without
		/// BeginWith.
		/// </summary>
		[Headers("Authorization: Bearer")]
		[Get("/v1/Institution?PageNumber={PageNumber}&PageSize={PageSize}")]
		Task<ObservableCollection<Institution>> GetAllInstitutions(int PageNumber, int PageSize);

		[Headers("Authorization: Bearer")]
		[Get("/v1/Institution?BeginWith={BeginWith}&PageNumber={PageNumber}&PageSize={PageSize}")]
		Task<ObservableCollection<Institution>> GetAllInstitutions(string BeginWith, int PageNumber,
			int PageSize);

		/// <summary>
		/// Topics repeat the pattern, with the BeginWith overload declared first.
		/// </summary>
		[Headers("Authorization: Bearer")]
		[Get("/v1/Topic?BeginWith={BeginWith}&PageNumber={PageNumber}&PageSize={PageSize}")]
		Task<ObservableCollection<TopicsDetail>> GetAllTopics(string BeginWith, int PageNumber, int PageSize);

		[Headers("Authorization: Bearer")]
		[Get("/v1/Topic?PageNumber={PageNumber}&PageSize={PageSize}")]
		Task<ObservableCollection<TopicsDetail>> GetAllTopics(int PageNumber, int PageSize);

		[Headers("Authorization: Bearer")]
		[Get("/v1/Qualifies")]
		Task<ObservableCollection<QualifiesDetail>> GetAllQualifies();

		/// <summary>
		/// The int lectureId is aliased to {id}. The media calls take the lecture id as a long
		/// instead.
		/// </summary>
		[Get("/v1/Lecture/{id}")]
		[Headers("Authorization: Bearer")]
		Task<LibraryForSP> GetLibraryLectureByID([AliasAs("id")] int lectureId);

		[Headers("Authorization: Bearer")]
		[Get("/v1/CreditTracker")]
		Task<CreditTracker> GetTrackerData(string app);

		/// <summary>
		/// POST variant of lecture search: the body is the SearchRequest and app is a query value.
		/// It pairs with the GET variant that flattens the request into the query.
		/// </summary>
		[Post("/v1/Lecture/Search")]
		[Headers("Authorization: Bearer")]
		Task<List<LibraryForSP>> SearchPost([Body] SearchRequest request, string app);


		[Get("/v1/Lecture/Search")]
		[Headers("Authorization: Bearer")]
		Task<List<LibraryForSP>> SearchGet([Query(CollectionFormat.RefitParameterFormatter)] SearchRequest request);

		[Post("/v1/Search/readyfortesting")]
		[Headers("Authorization: Bearer")]
		Task<List<LibraryForSP>> SearchReadyForTest([Body] ReadyForTestingRequest request, string appname);

		/// <summary>
		/// All four arguments are named in the template's query part, so each is placed by name.
		/// </summary>
		[Get("/v1/Search/mostpopularlibrary?speciality={speciality}&PageNumber={PageNumber}&PageSize={PageSize}&appname={appname}")]
		[Headers("Authorization: Bearer")]
		Task<List<LibraryForSP>> SearchMostPopularLibrary(string speciality, int PageNumber, int PageSize, string appname);

		/// <summary>
		/// Same query shape as the library version, but the reply is read as a MostPopularResponse
		/// instead of a list.
		/// </summary>
		[Get("/v1/Search/mostpopularcatalog?speciality={speciality}&PageNumber={PageNumber}&PageSize={PageSize}&appname={appname}")]
		[Headers("Authorization: Bearer")]
		Task<MostPopularResponse> SearchMostPopularCatalog(string speciality, int PageNumber, int PageSize, string appname);

		#endregion

		#region PushNotification

		/// <summary>
		/// None of the push-notification calls declares an Authorization header. All four read the
		/// reply as an AuthenticationResult inside ApiResponse.
		/// </summary>
		[Post("/v1/PushNotifications/AddUserPhoneLog")]
		Task<ApiResponse<AuthenticationResult>> AddUserPhoneLog([Body] UserPhoneLogRequest request, string appname);

		[Put("/v1/PushNotifications/UpdateCustomerId")]
		Task<ApiResponse<AuthenticationResult>> UpdateCustomerId([Body] UpdateCustomerIDRequest request, string appname);

		[Put("/v1/PushNotifications/UpdateLastNotificationDate")]
		Task<ApiResponse<AuthenticationResult>> UpdateNotificationDate([Body] UpdateNotificationRequest request);

		[Put("/v1/PushNotifications/UpdateNotificationSchedule")]
		Task<ApiResponse<AuthenticationResult>> UpdateNotificationSchedule([Body] NotificationScheduleRequest request);

		#endregion

		#region CE & Disclosure
		
		[Get("/v1/Credits")]
		[Headers("Authorization: Bearer")]
		Task<CreditScore> Credits();

		/// <summary>
		/// The reply is deserialized straight into a decimal, and app is sent as a query value.
		/// </summary>
		[Get("/v1/Credits/getAllCredits")]
		[Headers("Authorization: Bearer")]
		Task<decimal> AllCredits(string app);
		#endregion

		/// <summary>
		/// The body is read as an untyped object, so the caller gets the status and an untyped
		/// result rather than a typed model.
		/// </summary>
		[Put("/v1/Lecture/bookmark")]
		[Headers("Authorization: Bearer")]
		Task<ApiResponse<object>> SetBookmark([Body] BookmarkRequest request);

		[Put("/v1/Playlist/setLastPlayed")]
		[Headers("Authorization: Bearer")]
		Task<PlaylistResult> SetLastPlayed([Body] PlaylistLastUpdatedRequest request);

		/// <summary>
		/// The dates are plain strings, so their format is whatever the caller builds. All three go
		/// as query values.
		/// </summary>
		[Headers("Authorization: Bearer")]
		[Get("/v1/CreditTracker/cmeceadfcredits")]
		Task<string> GetCMECeCredits(string FromDate, string ToDate, string app);

		[Get("/v1/Account/profile")]
		[Headers("Authorization: Bearer")]
		Task<Profile> GetProfile();

		[Get("/v1/Account/personalprofile")]
		[Headers("Authorization: Bearer")]
		Task<PersonalProfile> GetPersonalProfile();


		/// <summary>
		/// Returns HttpResponseMessage unread, so success has to be judged from its status code.
		/// </summary>
		[Put("/v1/Account/Update")]
		[Headers("Authorization: Bearer")]
		Task<HttpResponseMessage> SaveProfileInformation([Body] UpdateProfileRequest request);

		[Post("/v1/Account/Changeusername")]
		[Headers("Authorization: Bearer")]
		Task<ChangeUserNameResult> ChangeUserName([Body] ChangeUsername request);

		/// <summary>
		/// Unlike ChangeUserName, this call wraps its result in ApiResponse and adds app as a query
		/// value.
		/// </summary>
		[Post("/v1/Account/Changepassword")]
		[Headers("Authorization: Bearer")]
		Task<ApiResponse<ChangePasswordResult>> ChangePassword([Body] ChangePassword request, string app);

		[Get("/v1/Account/noncme")]
		[Headers("Authorization: Bearer")]
		Task<NonCmeProductAccessDetails> GetUserNonCMEAccessDetails();

		[Post("/v1/Library/addlectures")]
		[Headers("Authorization: Bearer")]
		Task<ApiResponse<ApiSDK.MyLibrary.Library>> AddLecturesToLibrary([Body] AddUpdateLecturesRequest request,string app);

		[Headers("Authorization: Bearer")]
		[Get("/v1/CreditTracker/GetStateNotes")]
		Task<List<string>> GetAdditionalStateRequirement(string StateId);

		/// <summary>
		/// Library and Issue status changes use separate paths and request types but the same
		/// PUT-and-ApiResponse shape.
		/// </summary>
		[Put("/v1/Library/changeStatus")]
		[Headers("Authorization: Bearer")]
		Task<ApiResponse<object>> ChangeStatus([Body] ChangeStatusRequest request);

		[Put("/v1/Issue/changeStatus")]
		[Headers("Authorization: Bearer")]
		Task<ApiResponse<object>> ChangeIssueStatus([Body] ChangeIssueStatusRequest request);

		/// <summary>
		/// Takes no parameters, so the PUT carries no body. The response is wrapped rather than
		/// thrown on failure.
		/// </summary>
		[Put("/v1/Library/autoArchiveCustomerLectures")]
		[Headers("Authorization: Bearer")]
		public Task<ApiResponse<HttpResponseMessage>> AutoArchiveCustomerLectures();

		#region Transcripte

		/// <summary>
		/// specialtyGuid is nullable. It goes into the query with the two dates and appname, and
		/// the transcript content returns as a Stream.
		/// </summary>
		[Get("/v1/Account/profile/transcript")]
		[Headers("Authorization: Bearer")]
		Task<ApiResponse<Stream>> Transcript(Guid? specialtyGuid, DateTime startDate, DateTime endDate, string appname = null);


		/// <summary>
		/// Uses the same route, verb, header and return type as GetProfile, so the two calls send
		/// identical requests.
		/// </summary>
		[Get("/v1/Account/profile")]
		[Headers("Authorization: Bearer")]
		Task<Profile> Profile();

		#endregion

		#region CME Tracker

		[Headers("Authorization: Bearer")]
		[Get("/v1/CreditTracker/allstatesoflicensure")]
		Task<List<StateOfLicensure>> GetAllStatesOfLicensure();

		/// <summary>
		/// All four strings are sent as query values, and the reply is deserialized as a decimal.
		/// </summary>
		[Headers("Authorization: Bearer")]
		[Get("/v1/CreditTracker/mocadfcredits")]
		Task<decimal> GetMocCredits(string SpecialtyAbbreviation, string FromDate, string ToDate, string app);

		[Headers("Authorization: Bearer")]
		[Get("/v1/CreditTracker/RegistrationSpecialy")]
		Task<List<RegistrationSpecialy>> GetRegistrationSpecialy();

		/// <summary>
		/// PutMOCProfile and GetMOCProfile share the mocprofile path and differ only in verb.
		/// </summary>
		[Headers("Authorization: Bearer")]
		[Put("/v1/CreditTracker/mocprofile")]
		Task<HttpResponseMessage> PutMOCProfile([Body] MocProfileUpdateRequest request);

		[Headers("Authorization: Bearer")]
		[Get("/v1/CreditTracker/mocprofile")]
		Task<MocProfile> GetMOCProfile();

		[Headers("Authorization: Bearer")]
		[Get("/v1/CreditTracker/externalcredits/{stateId}")]
		Task<List<ExternalCredit>> GetTrackerExternalCredits(int stateId);

		[Headers("Authorization: Bearer")]
		[Get("/v1/account/profile/statelicence")]
		Task<List<StateOfLicensureForProfile>> GetProfileStatesOfLicensures();

		/// <summary>
		/// The whole list is serialized as one JSON array body.
		/// </summary>
		[Headers("Authorization: Bearer")]
		[Post("/v1/account/creditStateLicensure")]
		Task<HttpResponseMessage> AddEditStateLicensures([Body] List<StateOfLicensureForProfile> request);

		/// <summary>
		/// The customer state id fills the route segment, and the raw response is returned.
		/// </summary>
		[Headers("Authorization: Bearer")]
		[Delete("/v1/account/creditStateLicensure/{customerStateId}")]
		Task<HttpResponseMessage> DeleteStateLicensures(int customerStateId);

		/// <summary>
		/// Same pattern as state licensures: a list body to save, and a route id to delete.
		/// </summary>
		[Headers("Authorization: Bearer")]
		[Post("/v1/CreditTracker/externalCredits")]
		Task<HttpResponseMessage> SaveTrackerExternalCredits([Body] List<ExternalCredit> externalCreditsRequest);

		[Headers("Authorization: Bearer")]
		[Delete("/v1/CreditTracker/externalcredits/{externalCreditId}")]
		Task<HttpResponseMessage> DeleteExternalCredits(int externalCreditId);

		#endregion

		#region  CD Testing

		[Headers("Authorization: Bearer")]
		[Get("/v1/issues/issuesvolume")]
		Task<List<CustomerIssuesGroup>> GetCustomerIssuesGroupBySpecialtyVolume();

		[Headers("Authorization: Bearer")]
		[Get("/v1/issues/specialtyVolumeListByCustomer")]
		Task<List<CustomerIssuesGroup>> GetCustomerIssuesGroup();

		/// <summary>
		/// specialtyVolume is not in the route, so it is sent as a query value.
		/// </summary>
		[Headers("Authorization: Bearer")]
		[Get("/v1/issues/customerIssuesBySpecialtyVolume")]
		Task<CustomerIssuesBySpecialtyVolume> CustomerIssuesBySpecialtyVolume(string specialtyVolume);

		/// <summary>
		/// A non-generic ApiResponse does not deserialize the content; the caller reads the status
		/// and, if needed, the raw content.
		/// </summary>
		[Headers("Authorization: Bearer")]
		[Get("/v1/Lecture/getissueslectures/{issueid}")]
		Task<ApiResponse> GetLecutuesForIssue(int issueid);

		#endregion

		/// <summary>
		/// path is sent as a query value, and the reply is returned as raw text.
		/// </summary>
		[Headers("Authorization: Bearer")]
		[Get("/v1/Library/GetSignedUrl")]
		Task<string> GetSignedUrl(string path);

		[Headers("Authorization: Bearer")]
		[Get("/v1/AccreditationTests/IsFreeTrialUserEligibleForPostTest")]
		Task<ApiResponse<bool>> UserEligibleForPostTest(string appName);

		/// <summary>
		/// Neither argument is a body, so issueId and reviewed both go into the query string of
		/// this PUT.
		/// </summary>
		[Put("/v1/Issues/setattestreviewedfield")]
		[Headers("Authorization: Bearer")]
		Task<bool> SetAttestReviewedfield(int issueId, bool reviewed);

		#region Evaluation

		/// <summary>
		/// Takes lectureId as a query value and reads the reply into TestEvaluation.
		/// </summary>
		[Get("/v1/Evaluation/lecture")]
		[Headers("Authorization: Bearer")]
		Task<TestEvaluation> GetLectureEvaluation(int lectureId);

		/// <summary>
		/// Saves to Lecture/evaluationV2 while the evaluation reads use the Evaluation path.
		/// </summary>
		[Headers("Authorization: Bearer")]
		[Post("/v1/Lecture/evaluationV2")]
		Task<HttpResponseMessage> SaveLectureEvalution([Body] TestEvaluationResponse evaluationResponse);

		/// <summary>
		/// Returns HttpResponseMessage, so the caller has to read the status or content to learn
		/// the answer.
		/// </summary>
		[Get("/v1/Evaluation/lecture-exist")]
		[Headers("Authorization: Bearer")]
		Task<HttpResponseMessage> IsLectureEvaluationExist(int lectureId);
		#endregion
		#region Accreditation

		/// <summary>
		/// The test type is passed as an int query value, not an enum.
		/// </summary>
		[Headers("Authorization: Bearer")]
		[Get("/v1/AccreditationTests/Issue")]
		Task<AccreditationTestDto> GetPrePostTestsForIssue(int issueId, int accreditationTestType);

		/// <summary>
		/// Issue counterparts of the lecture pre- and post-test submissions, without an app
		/// parameter.
		/// </summary>
		[Post("/v1/issues/pretest")]
		[Headers("Authorization: Bearer")]
		Task<ApiResponse<string>> SubmitIssuePreTest(AttemptRequestPreTest attempt);

		[Post("/v1/issues/posttest")]
		[Headers("Authorization: Bearer")]
		Task<ApiResponse<string>> SubmitIssuePostTest(AttemptRequestPostTest attempt);

		#region Evaluation

		/// <summary>
		/// Mirrors the lecture evaluation pair: an existence check returned unread, and a typed
		/// TestEvaluation.
		/// </summary>
		[Get("/v1/Evaluation/issue-exist")]
		[Headers("Authorization: Bearer")]
		Task<HttpResponseMessage> IsIssueEvaluationExist(int issueId);

		[Get("/v1/Evaluation/issue")]
		[Headers("Authorization: Bearer")]
		Task<TestEvaluation> GetIssueEvaluation(int issueId);
		#endregion
		#endregion
		#region quick guide
		/// <summary>
		/// The template already has a query part. app is not in it, so it is appended after
		/// deviceResolution.
		/// </summary>
		[Get("/v1/Guide?deviceResolution={resolution}")]
		[Headers("Authorization: Bearer")]
		Task<QuickGuideImages> GetQuickGuideImages([AliasAs("resolution")] string deviceResolution, string app);
		#endregion

		#region Upload Post tests for JALNEVIA customers 

		/// <summary>
		/// Overloads SubmitIssuePostTest by taking the pre-test attempt type. Its path differs from
		/// the other issue post-test only in letter case.
		/// </summary>
		[Post("/v1/Issues/posttest")]
		[Headers("Authorization: Bearer")]
		Task<ApiResponse<string>> SubmitIssuePostTest(AttemptRequestPreTest attempt);


		#endregion

		#region  DiscoverabilitySearch

		[Get("/v1/Search/specialties")]
		[Headers("Authorization: Bearer")]
		Task<List<SearchSpecialty>> GetSearchSpecialities(string appname);

		[Get("/v1/Search/staterequirements")]
		[Headers("Authorization: Bearer")]
		Task<List<SearchStateRequirements>> GetStateRequirements();

		/// <summary>
		/// The specialty value is aliased into the query key name.
		/// </summary>
		[Get("/v1/Search/topics?name={specialty}")]
		[Headers("Authorization: Bearer")]
		Task<List<SearchSpecialtyTopic>> GetSearchTopics([AliasAs("specialty")] string specialty);

		/// <summary>
		/// The specialtyid value is sent as the id query key, and the state-requirement variant
		/// does the same.
		/// </summary>
		[Get("/v1/Search/subtopics?id={specialtyid}")]
		[Headers("Authorization: Bearer")]
		Task<List<SearchSpecialtyTopic>> GetSearchSubTopics([AliasAs("specialtyid")] string specialtyid);

		[Get("/v1/search/staterequirementtopics?id={specialtyid}")]
		[Headers("Authorization: Bearer")]
		Task<List<SearchSpecialtyTopic>> GetStateRequirementSearchSubTopics([AliasAs("specialtyid")] string specialtyid);

		#endregion

		#region In App Purchase

		/// <summary>
		/// Query forces lectureId into the query string, so this POST sends no body.
		/// </summary>
		[Post("/v1/Purchase/createpurchase")]
		[Headers("Authorization: Bearer")]
		Task<IndividualLecturePurchaseHistory> PurchaseStatusStart([Query] int lectureId);

		/// <summary>
		/// Lists of pending and completed purchases are read as IList of the same history type that
		/// the create and complete calls return.
		/// </summary>
		[Get("/v1/Purchase/pending")]
		[Headers("Authorization: Bearer")]
		Task<IList<IndividualLecturePurchaseHistory>> PurchaseStatusPending();

		[Put("/v1/Purchase/complete")]
		[Headers("Authorization: Bearer")]
		Task<IndividualLecturePurchaseHistory> PurchaseStatusComplete(PurchaseStatusCompleteRequest request);

		[Get("/v1/Purchase/completed")]
		[Headers("Authorization: Bearer")]
		Task<IList<IndividualLecturePurchaseHistory>> PurchaseStatusCompleted();

		/// <summary>
		/// Query puts the Guid in the query string of the DELETE, and the reply is read as an int.
		/// </summary>
		[Delete("/v1/Purchase/cancel")]
		[Headers("Authorization: Bearer")]
		Task<int> PurchaseStatusCancel([Query] Guid purchaseId);

		#endregion

		#region Discoverability

		[Post("/v1/Playlist/discoverability")]
		[Headers("Authorization: Bearer")]
		Task<ApiResponse<string>> AddDiscoverabilityPlaylist([Body] DiscoverabilityRequest request);

		[Get("/v1/Playlist/getautoupdatedplaylist")]
		[Headers("Authorization: Bearer")]
		Task<List<AutoUpdatePlaylistResponse>> GetDiscoverabilityPlaylists();

		/// <summary>
		/// The playlist name fills the route segment.
		/// </summary>
		[Headers("Authorization: Bearer")]
		[Delete("/v1/Playlist/removediscoverability/{playlistName}")]
		Task<HttpResponseMessage> RemoveDiscoverablityPlaylist(string PlaylistName);

		#endregion

		#region

		/// <summary>
		/// appVersion is sent as a query value, and the reply is read into AppFeatures.
		/// </summary>
		[Get("/v1/Features/getAppFeatures")]
		[Headers("Authorization: Bearer")]
		Task<AppFeatures> GetAppFeatures(string appVersion);

		#endregion

		#region
		/// <summary>
		/// The bool becomes a query value.
		/// </summary>
		[Post("/v1/Account/CustomerCDOptOut")]
		[Headers("Authorization: Bearer")]
		Task<ApiResponse<bool>> CustomerCDOptout(bool optout);

		#endregion

		#region
		/// <summary>
		/// No parameters; the reply is deserialized straight into an int.
		/// </summary>
		[Get("/v1/Account/signalRcomponentexecution")]
		[Headers("Authorization: Bearer")]
		Task<int> SignalRRequest();

		[Get("/v1/Account/IsUserCdMember")]
		[Headers("Authorization: Bearer")]
        Task<ApiResponse<bool>> ISCustomerCDMember();
        #endregion
        #region ClinicalPulse
        /// <summary>
        /// The email goes in the query string of a bearer-tagged GET.
        /// </summary>
        [Get("/v1/ClinicalPulse/checkresetpassword")]
		[Headers("Authorization: Bearer")]
		Task<ApiResponse<string>> CheckResetPassWord(string email);

		/// <summary>
		/// No Authorization header is declared. Both strings are simple types, so they travel as
		/// query values on this POST.
		/// </summary>
		[Post("/v1/ClinicalPulse/LCPTemporaryPasswordEmail")]
		Task<ApiResponse<string>> LcpTemporarySendEmail(string email,string tempPassword);
		[Get("/v1/ClinicalPulse/LCPTrialStatus")]
        [Headers("Authorization: Bearer")]
        Task<LCPTrialStatusResponse> LCPTrialStatus();

        /// <summary>
        /// No parameters; the bool result comes wrapped in ApiResponse, so a failed status does not
        /// throw.
        /// </summary>
        [Get("/v1/ClinicalPulse/SendLCPTrialExpirationEmail")]
        [Headers("Authorization: Bearer")]
        Task<ApiResponse<bool>> SendLCPTrialExpirationEmail();
        #endregion
    }
}
