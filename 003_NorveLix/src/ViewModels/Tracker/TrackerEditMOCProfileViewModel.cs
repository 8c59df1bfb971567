/*
 * Lets the user edit a MOC profile that arrives through Shell navigation query parameters.
 * ApplyQueryAttributes decodes the profile JSON and the cycle years, then runs Initialize on the
 * main thread. Initialize fills two specialty combos from a static, once-fetched specialty list, a
 * board combo from the profile details, the two certified Yes/No choices and the reporting due
 * date. Each combo gets a placeholder entry at index 0 that stands for no value and is selected
 * when the stored value has no match. The Apply command turns the selections back into a
 * MocProfileUpdateRequest and sends it through PutMOCProfile. On 200 OK it navigates back with
 * IsRefreshNeeded=True in the query.
 */
using ApiSDK;
using ApiSDK.Tracker;
using NorveLix.Resources;
using NorveLix.Services;
using NorveLix.Services.API_Services;
using NorveLix.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Syncfusion.DataSource.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Web;
using System.Windows.Input;

namespace NorveLix.ViewModels.Tracker
{
    public class TrackerEditMOCProfileViewModel : BaseViewModel, IQueryAttributable
    {
        private MocProfile trackerMoc = null;
        private bool isSaveBtnEnabled = false;
        private string speciality2BoardCertifiedSelectedItem;
        private string cycleYears;
        private List<BoardItem> abmsBoardComboDataSource = null;
        private BoardItem abmsBoardComboDataSourceSelectedItem = null;
        private ObservableCollection<RegistrationSpecialy> speciality2ComboDataSource = null;
        private RegistrationSpecialy speciality2ComboDataSourceSelectedItem = null;
        private DateTime selectSpecialtyBoardReportingDate;
        private string selectSpecialtyBoardReportingDateString;
        private string speciality1BoardCertifiedSelectedItem;
        private ObservableCollection<RegistrationSpecialy> speciality1ComboDataSource = null;
        private RegistrationSpecialy speciality1ComboDataSourceSelectedItem = null;
        private bool selectSpecialtyBoardDateIsOpen = false;
        private bool isApiRefreshNeeded = false;
        /// <summary>
        /// Separate view model instance, used here only to fetch profile details for the board list
        /// in Initialize.
        /// </summary>
        PersonalProfileViewModel personalprofilemdl = new PersonalProfileViewModel();
        /// <summary>
        /// Placeholder text inserted at the top of each combo; when it is selected, saving sends an
        /// empty string, and the fallback lookups find the placeholder by this text.
        /// </summary>
        string defaultComboOption = "Select an option";

        public MocProfile TrackerMoc
        {
            get { return trackerMoc; }
            set
            {
                trackerMoc = value;
                OnPropertyChanged(nameof(TrackerMoc));
            }
        }

        public bool IsSaveBtnEnabled
        {
            get { return isSaveBtnEnabled; }
            // The setter dereferences ApplyBtnClickedCommand, so it must not run before the
            // constructor has created the command.
            set
            {
                isSaveBtnEnabled = value;
                ApplyBtnClickedCommand.ChangeCanExecute();
                OnPropertyChanged(nameof(IsSaveBtnEnabled));
            }
        }

        /// <summary>
        /// Static, so the fetched specialties are shared by every instance and requested again only
        /// while the list is null or empty. The placeholder that Initialize inserts therefore stays
        /// in this shared list for later instances too.
        /// </summary>
        public static ObservableCollection<RegistrationSpecialy> SpecialtyDetailList { get; set; }

        public string Speciality2BoardCertifiedSelectedItem
        {
            get => speciality2BoardCertifiedSelectedItem;
            set
            {
                speciality2BoardCertifiedSelectedItem = value;
                OnPropertyChanged(nameof(Speciality2BoardCertifiedSelectedItem));
            }
        }

        public string CycleYears
        {
            get => cycleYears;
            set
            {
                cycleYears = value;
                OnPropertyChanged(nameof(CycleYears));
            }
        }

        public List<BoardItem> AbmsBoardComboDataSource
        {
            get => abmsBoardComboDataSource;
            set
            {
                abmsBoardComboDataSource = value;
                OnPropertyChanged(nameof(AbmsBoardComboDataSource));
            }
        }

        public BoardItem AbmsBoardComboDataSourceSelectedItem
        {
            get => abmsBoardComboDataSourceSelectedItem;
            set
            {
                abmsBoardComboDataSourceSelectedItem = value;
                OnPropertyChanged(nameof(AbmsBoardComboDataSourceSelectedItem));
            }
        }

        public ObservableCollection<RegistrationSpecialy> Speciality2ComboDataSource
        {
            get => speciality2ComboDataSource;
            set
            {
                speciality2ComboDataSource = value;
                OnPropertyChanged(nameof(Speciality2ComboDataSource));
            }
        }

        public RegistrationSpecialy Speciality2ComboDataSourceSelectedItem
        {
            get => speciality2ComboDataSourceSelectedItem;
            set
            {
                speciality2ComboDataSourceSelectedItem = value;
                OnPropertyChanged(nameof(Speciality2ComboDataSourceSelectedItem));
            }
        }

        public DateTime SelectSpecialtyBoardReportingDate
        {
            get => selectSpecialtyBoardReportingDate;
            set
            {
                selectSpecialtyBoardReportingDate = value;
                OnPropertyChanged("SelectSpecialtyBoardReportingDate");
            }
        }

        public string SelectSpecialtyBoardReportingDateString
        {
            get => selectSpecialtyBoardReportingDateString;
            set
            {
                selectSpecialtyBoardReportingDateString = value;
                OnPropertyChanged("SelectSpecialtyBoardReportingDateString");
            }
        }

        public string Speciality1BoardCertifiedSelectedItem
        {
            get => speciality1BoardCertifiedSelectedItem;
            set
            {
                speciality1BoardCertifiedSelectedItem = value;
                OnPropertyChanged(nameof(Speciality1BoardCertifiedSelectedItem));
            }
        }

        public ObservableCollection<RegistrationSpecialy> Speciality1ComboDataSource
        {
            get => speciality1ComboDataSource;
            set
            {
                speciality1ComboDataSource = value;
                OnPropertyChanged(nameof(Speciality1ComboDataSource));
            }
        }

        public RegistrationSpecialy Speciality1ComboDataSourceSelectedItem
        {
            get => speciality1ComboDataSourceSelectedItem;
            set
            {
                speciality1ComboDataSourceSelectedItem = value;
                OnPropertyChanged(nameof(Speciality1ComboDataSourceSelectedItem));
            }
        }

        public bool SelectSpecialtyBoardDateIsOpen
        {
            get => selectSpecialtyBoardDateIsOpen;
            set
            {
                selectSpecialtyBoardDateIsOpen = value;
                OnPropertyChanged("SelectSpecialtyBoardDateIsOpen");
            }
        }

        public bool IsApiRefreshNeeded
        {
            get => isApiRefreshNeeded;
            set
            {
                isApiRefreshNeeded = value;
                OnPropertyChanged("IsApiRefreshNeeded");
            }
        }

        DateTime selectSpecialtyBoardDateIsOpenSelectedDate;
        /// <summary>
        /// Working value of the date picker; it reaches SelectSpecialtyBoardReportingDate and its
        /// display string only when the OK command runs.
        /// </summary>
        public DateTime SelectSpecialtyBoardDateIsOpenSelectedDate
        {
            get => selectSpecialtyBoardDateIsOpenSelectedDate;
            set
            {
                selectSpecialtyBoardDateIsOpenSelectedDate = value;
                OnPropertyChanged(nameof(SelectSpecialtyBoardDateIsOpenSelectedDate));
            }
        }

        public Command ApplyBtnClickedCommand { get; protected set; }
        public ICommand GoBackCommand { get; protected set; }
        public ICommand SelectSpecialtyBoardReportingDateCommand { get; set; }
        public ICommand SelectSpecialtyBoardDateOkCommand { get; set; }
        /// <summary>
        /// Seconds passed to ShortAlert; the iOS wait after a save multiplies it by 1000, giving
        /// 2000 ms.
        /// </summary>
        int shortAlertDelay = 2;
        public TrackerEditMOCProfileViewModel()
        {
            ApplyBtnClickedCommand = new Command(async parameter =>
                {
                    // Disabling first makes CanExecute false, so a second tap cannot start another
                    // save. Nothing in this command re-enables it on failure, so EnableSaveBtn
                    // must run again before a retry.
                    IsSaveBtnEnabled = false;

                    await Utility.ShowLoadingPage();

                    try
                    {
                        DateTime? specialtyBoardReportingDueDateNullable;
                        // An empty string sends a null due date. A non-empty string must match one
                        // of Constants.DateFormats; the OK command writes MM/dd/yyyy, and a string
                        // matching none throws FormatException, which lands in the catch below.
                        if (!String.IsNullOrEmpty(SelectSpecialtyBoardReportingDateString))
                        {
                            specialtyBoardReportingDueDateNullable = DateTime.ParseExact(SelectSpecialtyBoardReportingDateString,
                            Constants.DateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None);
                        }
                        else
                        {
                            specialtyBoardReportingDueDateNullable = null;
                        }

                        // Each selected item must be non-null, which Initialize ensures by falling
                        // back to the placeholder, and the placeholder is sent as an empty string.
                        // A certified flag is true only for the exact string Yes, so No or null
                        // both send false.
                        var result = await _mobileApi.PutMOCProfile(new MocProfileUpdateRequest
                        {
                            Specialty = Speciality1ComboDataSourceSelectedItem.SpecialtyName == defaultComboOption ? string.Empty : Speciality1ComboDataSourceSelectedItem.SpecialtyName,
                            SpecialtyCertified = Speciality1BoardCertifiedSelectedItem == "Yes" ? true : false,
                            Specialty2 = Speciality2ComboDataSourceSelectedItem.SpecialtyName == defaultComboOption ? string.Empty : Speciality2ComboDataSourceSelectedItem.SpecialtyName,
                            SpecialtyCertified2 = Speciality2BoardCertifiedSelectedItem == "Yes" ? true : false,
                            BoardCertified = AbmsBoardComboDataSourceSelectedItem.Name == defaultComboOption ? string.Empty : AbmsBoardComboDataSourceSelectedItem.Name,
                            SpecialtyBoardReportingDueDate = specialtyBoardReportingDueDateNullable
                        }
                        );

                        // Only 200 OK counts as success; any other status hides the loading page
                        // and shows the generic error without leaving the page.
                        if (result.StatusCode == HttpStatusCode.OK)
                        {
                            // Set before navigating so the query below carries True; the
                            // interpolation reads the field that this property has just updated.
                            IsApiRefreshNeeded = true;
                            await Utility.ShortAlert(AppResource.SystemSavedSuccessfully, shortAlertDelay);
                            if (DeviceInfo.Platform == DevicePlatform.iOS)
                            {
                                await Task.Delay(shortAlertDelay * 1000);
                            }

                            await Utility.HideLoadingPage();

                            // A bool formats as True or False, so the back navigation here passes
                            // IsRefreshNeeded=True.
                            await Shell.Current.GoToAsync($"..?IsRefreshNeeded={isApiRefreshNeeded}", true);
                        }
                        else
                        {
                            await Utility.HideLoadingPage();
                            await Utility.ShortAlert(AppResource.SystemSomethingWrongMessage);
                        }
                    }
                    catch (Exception ex)
                    {
                        await Utility.HideLoadingPage();
                        await Utility.ShortAlert(AppResource.SystemSomethingWrongMessage);
                        ex.AnalyticsLogError("Error while updating/editing MOC Prodile data");
                    }

                }, arg => IsSaveBtnEnabled);

            // Back navigation passes the current refresh flag, which stays False unless a save
            // succeeded on this instance.
            GoBackCommand = new Command(async parameter => await Shell.Current.GoToAsync($"..?IsRefreshNeeded={isApiRefreshNeeded}", true));

            SelectSpecialtyBoardReportingDateCommand = new Command(async parameter =>
            {
                SelectSpecialtyBoardDateIsOpen = true;
            });

            // Copies the picked date into both the DateTime and the display string, then enables
            // saving. The MM/dd/yyyy string written here is what ParseExact must accept in the
            // Apply command.
            SelectSpecialtyBoardDateOkCommand = new Command(async parameter =>
            {
                SelectSpecialtyBoardReportingDate = SelectSpecialtyBoardDateIsOpenSelectedDate;
                SelectSpecialtyBoardReportingDateString = SelectSpecialtyBoardDateIsOpenSelectedDate.ToString(
                    "MM/dd/yyyy",
                    CultureInfo.InvariantCulture);
                EnableSaveBtn();
            });
        }

        public void EnableSaveBtn()
        {
            IsSaveBtnEnabled = true;
        }

        /// <summary>
        /// Requires TrackerMoc to be set, which ApplyQueryAttributes does first. Any failure,
        /// including a null profile or an unparsable date, is caught, shown as an alert and logged,
        /// and the combos not yet filled stay unset.
        /// </summary>
        async Task Initialize()
        {
            try
            {
                if (SpecialtyDetailList == null || SpecialtyDetailList.Count == 0)
                {
                    SpecialtyDetailList = (await _mobileApi.GetRegistrationSpecialy()).ToObservableCollection();
                }

                // Both combos point at the same collection, so the placeholder inserted for the
                // first is also in the second; the second check below finds it and does not insert
                // it again.
                Speciality1ComboDataSource = SpecialtyDetailList;
                Speciality2ComboDataSource = SpecialtyDetailList;
                // This match against the stored specialty runs before the placeholder is inserted;
                // when nothing matches, the fallback below selects the placeholder.
                Speciality1ComboDataSourceSelectedItem =
                    Speciality1ComboDataSource.Where(p => p.SpecialtyName == TrackerMoc.Specialty).FirstOrDefault();

                if (Speciality1ComboDataSource.Where(p => p.SpecialtyName == defaultComboOption).FirstOrDefault() == null)
                {
                    Speciality1ComboDataSource.Insert(0, new RegistrationSpecialy { SpecialtyName = defaultComboOption });
                }

                if (Speciality1ComboDataSourceSelectedItem == null)
                {
                    Speciality1ComboDataSourceSelectedItem = Speciality1ComboDataSource
                        .Where(p => p.SpecialtyName == defaultComboOption)
                        .FirstOrDefault();
                }

                Speciality2ComboDataSourceSelectedItem = Speciality2ComboDataSource
                    .Where(p => p.SpecialtyName == TrackerMoc.Specialty2)
                    .FirstOrDefault();

                if (Speciality2ComboDataSource.Where(p => p.SpecialtyName == defaultComboOption).FirstOrDefault() == null)
                {
                    Speciality2ComboDataSource.Insert(0, new RegistrationSpecialy { SpecialtyName = defaultComboOption });
                }

                if (Speciality2ComboDataSourceSelectedItem == null)
                {
                    Speciality2ComboDataSourceSelectedItem = Speciality2ComboDataSource
                        .Where(p => p.SpecialtyName == defaultComboOption)
                        .FirstOrDefault();
                }

                // Turns the booleans into the Yes/No strings that the Apply command compares
                // against.
                Speciality1BoardCertifiedSelectedItem = TrackerMoc.SpecialtyCertified ? "Yes" : "No";
                Speciality2BoardCertifiedSelectedItem = TrackerMoc.SpecialtyCertified2 ? "Yes" : "No";

                if (TrackerMoc.SpecialtyBoardReportingDueDate != null && TrackerMoc.SpecialtyBoardReportingDueDate.Length > 0)
                {
                    SelectSpecialtyBoardReportingDateString = TrackerMoc.SpecialtyBoardReportingDueDate;

                    // First tries the exact invariant formats, then falls back to DateTime.Parse
                    // with the current culture, which throws on text that neither accepts.
                    if (!DateTime.TryParseExact(SelectSpecialtyBoardReportingDateString, Constants.DateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime date))
                    {
                        date = DateTime.Parse(SelectSpecialtyBoardReportingDateString);
                    }

                    SelectSpecialtyBoardDateIsOpenSelectedDate = date;
                }
                else
                {
                    SelectSpecialtyBoardReportingDateString = string.Empty;
                    // With no stored due date, the picker opens on the current date and the string
                    // stays empty, so saving sends a null due date unless the user picks one.
                    SelectSpecialtyBoardDateIsOpenSelectedDate = DateTime.Now;
                }

                // ToList builds a new list, so inserting the placeholder leaves the Boards
                // collection returned with the profile unchanged; a null Boards throws and is
                // caught below.
                List<BoardItem> sList = (await personalprofilemdl.GetProfileDetails()).Boards.ToList();
                if (sList.Where(p => p.Name == defaultComboOption).FirstOrDefault() == null)
                {
                    sList.Insert(0, new BoardItem { Name = defaultComboOption, Value = defaultComboOption });
                }

                AbmsBoardComboDataSource = sList;

                // Selects the board whose Name equals the stored BoardCertified value, or else the
                // placeholder, which was ensured just above so that fallback finds it.
                AbmsBoardComboDataSourceSelectedItem = AbmsBoardComboDataSource.Where(
                    p => p.Name == TrackerMoc.BoardCertified)
                    .FirstOrDefault();

                if (AbmsBoardComboDataSourceSelectedItem == null)
                {
                    AbmsBoardComboDataSourceSelectedItem = AbmsBoardComboDataSource
                        .Where(p => p.Name == defaultComboOption)
                        .FirstOrDefault();
                }
            }
            catch (Exception ex)
            {
                await Utility.ShortAlert(AppResource.SystemSomethingWrongMessage);
                ex.AnalyticsLogError("Error when initializing Tracker Edit MOC.");
            }
        }

        public void ViewAppearing()
        { }

        public void ViewDisappearing()
        { }

        public void ApplyQueryAttributes(IDictionary<string, string> query)
        {
            try
            {
                // Both query keys must be present; a missing one throws KeyNotFoundException,
                // which is logged, and Initialize is then not run.
                string MOCDataKeyJson = HttpUtility.UrlDecode(query["MOCDataKey"]);
                // DateTime values in the JSON are read with the dd/MM/yyyy pattern, while
                // SpecialtyBoardReportingDueDate is a string that Initialize parses itself.
                TrackerMoc = JsonConvert.DeserializeObject<MocProfile>(MOCDataKeyJson, new JsonConverter[] { new IsoDateTimeConverter { DateTimeFormat = "dd/MM/yyyy" } });
                CycleYears = HttpUtility.UrlDecode(query["CycleYears"]);
                // Initialize is queued without being awaited, so this method returns before the
                // combos are filled. The work runs on the main thread because it sets bound
                // properties and inserts into bound collections.
                Task.Run(async () =>
                {
                    await Xamarin.Forms.Device.InvokeOnMainThreadAsync(async () =>
                    {
                        await Initialize();
                    }).ConfigureAwait(false);
                });
            }
            catch (Exception ex)
            {
                ex.AnalyticsLogError("Error while applying Filter Attributes Tracker Edit MOC.");
            }
        }
    }
}
