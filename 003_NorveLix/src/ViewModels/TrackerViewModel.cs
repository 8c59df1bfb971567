/*
 * Backs a credit tracker screen with a CME/CE tab for licensed states and an optional MOC tab.
 * Initialize runs from the constructor, from a profile-refresh message and from a refresh query
 * value. It reads product access, fetches creditTracker when it is missing or a reload is asked
 * for, and hands off to LoadTrakerData to fill the state list, the selected state, the time
 * periods and the charts. Setting SelectedCmeDateRange or SelectedMocDateRange takes the start and
 * end dates out of the period label and starts an asynchronous credit fetch, and its result
 * rebuilds the earned, remaining and chart values. Every selection setter and load method reads
 * creditTracker, so it must be loaded before they run.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

using NorveLix.Models;
using NorveLix.Resources;
using NorveLix.Services;
using NorveLix.Services.Resource;
using NorveLix.Utils;
using NorveLix.Views.MainContent.Profile;

using ApiSDK;
using ApiSDK.Tracker;

using Newtonsoft.Json;

using Syncfusion.DataSource.Extensions;
using Syncfusion.XForms.Buttons;

using Xamarin.Forms;

namespace NorveLix.ViewModels
{
    /// <summary>
    /// Implements IQueryAttributable, so Shell hands the navigation query values to
    /// ApplyQueryAttributes when this page's route is visited.
    /// </summary>
    public class TrackerViewModel : BaseViewModel, IQueryAttributable
    {
        #region "MemberVariables"

        public delegate void TrackerCallBack(object sender, Boolean success);
        /// <summary>
        /// Set in the constructor to an animated Shell navigation to "..", which is the previous
        /// page.
        /// </summary>
        public ICommand GoBackCommand { protected set; get; }
        /// <summary>
        /// Last list returned by GetAdditionalReq. LoadRequirements is only called when this is
        /// non-null, so a null response leaves the requirement panels as they were.
        /// </summary>
        public List<string> requirementNotes;
        /// <summary>
        /// Tracker snapshot that every load method reads. It stays null until the first Initialize
        /// fetch, and Initialize fetches again only while it is null or ReInitializePage is true.
        /// </summary>
        public CreditTracker creditTracker;
        /// <summary>
        /// True by default. The constructor sets it to false when the AppManager app-variant flag
        /// is set.
        /// </summary>
        public bool canShowEarnCreditsOption { set; get; } = true;
        /// <summary>
        /// Raw text returned by the CME credits call. LoadCMEData turns it into a decimal with
        /// Convert.ToDecimal, so a value that cannot be parsed throws inside GetCMECredits, which
        /// catches it and shows an alert.
        /// </summary>
        public string cecCredits = string.Empty;

        /// <summary>
        /// Chart series for the CME tab. Load methods replace it with a new collection instead of
        /// changing its items, so the setter's change notice is what updates the chart.
        /// </summary>
        private ObservableCollection<TackerChart> tackerChartsSourceCME = null;
        private string cmeStateWatermark = null;
        private bool cmeStateIsEnabled = true;
        public ICommand MoreCreditEarnClickedCommand { protected set; get; }
        private string _mocYearText;
        #endregion

        public ObservableCollection<TackerChart> TackerChartsSourceCME
        {
            get
            {
                return tackerChartsSourceCME;
            }
            set
            {
                tackerChartsSourceCME = value;
                OnPropertyChanged("TackerChartsSourceCME");
            }
        }


        /// <summary>
        /// State entries copied from creditTracker.CMECE.CmeCeStateList each time LoadTrakerData
        /// runs.
        /// </summary>
        private ObservableCollection<CmeCeStateList> cmeCeStateList;
        public ObservableCollection<CmeCeStateList> CmeCeStateList
        {
            get
            {
                return cmeCeStateList;
            }
            set
            {
                cmeCeStateList = value;
                OnPropertyChanged("CmeCeStateList");
            }
        }

        /// <summary>
        /// LoadTrakerData sets this to the first state's name when at least one state exists.
        /// </summary>
        public string CmeStateWatermark
        {
            get
            {
                return cmeStateWatermark;
            }
            set
            {
                cmeStateWatermark = value;
                OnPropertyChanged("CmeStateWatermark");
            }
        }

        /// <summary>
        /// LoadTrakerData turns this off when exactly one state exists, because there is nothing
        /// else to choose.
        /// </summary>
        public bool CmeStateIsEnabled
        {
            get
            {
                return cmeStateIsEnabled;
            }
            set
            {
                cmeStateIsEnabled = value;
                OnPropertyChanged("CmeStateIsEnabled");
            }
        }

        private CmeCeStateList cmeSelectedState = null;
        /// <summary>
        /// Choosing a state reloads its periods, credits and extra requirements before the change
        /// is announced.
        /// </summary>
        public CmeCeStateList CmeSelectedState
        {
            get
            {
                return cmeSelectedState;
            }
            set
            {
                // Null and the already selected object are ignored. For that reason LoadTrakerData
                // clears the selection by writing the field directly, and calls the load methods
                // itself in case this guard skipped them.
                if (value != null && cmeSelectedState != value)
                {
                    //Reset the Values
                    cmeSelectedState = value;

                    // This must run before LoadCreditValues. It sets SelectedCmeDateRange, and
                    // that setter starts an asynchronous credit fetch for the chosen period.
                    // LoadCreditValues then draws at once from the cached JalneviaCreditsEarned, and
                    // the fetch overwrites those values when it returns.
                    LoadStateTimePeriod(cmeSelectedState.StateName);

                    //Loadd Credits
                    LoadCreditValues(cmeSelectedState.StateName, creditTracker.CMECE.JalneviaCreditsEarned);

                    //Additional Req
                    Task.Run(async () => await GetAdditionalReq(Convert.ToString(cmeSelectedState.StateId))); 
                    // Raised after the loads have started. The additional-requirement request
                    // started on a pool thread may still be running, and LoadRequirements updates
                    // its panels when that request returns.
                    OnPropertyChanged("CmeSelectedState");
                }
            }
        }

        /// <summary>
        /// Starts at 2. LoadTrakerData sets TabCount to 1 or 2 depending on whether MOC is enabled.
        /// </summary>
        private int tabCount = 2;

        private int tabViewItemSelectedIndex;
        /// <summary>
        /// LoadTrakerData forces this to 0 when MOC is disabled, so the tab view never stays on a
        /// tab that no longer exists.
        /// </summary>
        public int TabViewItemSelectedIndex
        {
            get
            {
                return tabViewItemSelectedIndex;
            }
            set
            {
                tabViewItemSelectedIndex = value;
                OnPropertyChanged("TabViewItemSelectedIndex");
            }
        }

        #region "BindingVariables"

        /// <summary>
        /// Keys of the selected state's TimePeriod dictionary. Each key is a period label with its
        /// dates in parentheses, which CMEDateChanged parses.
        /// </summary>
        private ObservableCollection<string> cmeDateRangeList;
        public ObservableCollection<string> CmeDateRangeList
        {
            get
            {
                return cmeDateRangeList;
            }
            set
            {
                cmeDateRangeList = value;
                OnPropertyChanged("CmeDateRangeList");
            }
        }

        /// <summary>
        /// Turned off by LoadStateTimePeriod when a state has a single period or is handled as a
        /// no-credits state, and when no states exist.
        /// </summary>
        private bool cmeDateRangeIsEnabled = true;
        public bool CmeDateRangeIsEnabled
        {
            get
            {
                return cmeDateRangeIsEnabled;
            }
            set
            {
                cmeDateRangeIsEnabled = value;
                OnPropertyChanged("CmeDateRangeIsEnabled");
            }
        }

        /// <summary>
        /// Only set to false, in the no-state branch of LoadTrakerData. Nothing shown here sets it
        /// back to true.
        /// </summary>
        private bool cmeRemianingCreditsIsVisible = true;
        public bool CMERemianingCreditsIsVisible
        {
            get
            {
                return cmeRemianingCreditsIsVisible;
            }
            set
            {
                cmeRemianingCreditsIsVisible = value;
                OnPropertyChanged("CMERemianingCreditsIsVisible");
            }
        }

        private string selectedCmeDateRange;
        /// <summary>
        /// Picking a period fetches credits for the dates in its label.
        /// </summary>
        public string SelectedCmeDateRange
        {
            get
            {
                return selectedCmeDateRange;
            }
            set
            {
                // Only a different value triggers CMEDateChanged, so choosing the same label again
                // does not fetch again. The fetch starts before the change is announced.
                if (selectedCmeDateRange != value)
                {
                    selectedCmeDateRange = value;
                    CMEDateChanged(selectedCmeDateRange);
                    OnPropertyChanged("SelectedCmeDateRange");
                }
            }
        }

        /// <summary>
        /// The requirement notes joined with "&lt;br&gt;" markup by LoadRequirements.
        /// </summary>
        private string additionalReqMsg;
        public string AdditionalReqMsg
        {
            get
            {
                return additionalReqMsg;
            }
            set
            {
                additionalReqMsg = value;
                OnPropertyChanged("AdditionalReqMsg");
            }
        }


        private bool cmeRequiredCreditsIsVisible = true;
        /// <summary>
        /// Set together with CmeRequiredCreditsNoStateIsVisible, and the two always take opposite
        /// values: required credits are shown when a state exists, and the no-state layout
        /// otherwise.
        /// </summary>
        public bool CmeRequiredCreditsIsVisible
        {
            get
            {
                return cmeRequiredCreditsIsVisible;
            }
            set
            {
                cmeRequiredCreditsIsVisible = value;
                OnPropertyChanged("CmeRequiredCreditsIsVisible");
            }
        }

        private bool cmeRequiredCreditsNoStateIsVisible = true;
        public bool CmeRequiredCreditsNoStateIsVisible
        {
            get
            {
                return cmeRequiredCreditsNoStateIsVisible;
            }
            set
            {
                cmeRequiredCreditsNoStateIsVisible = value;
                OnPropertyChanged("CmeRequiredCreditsNoStateIsVisible");
            }
        }

        private bool slAdditionalReqMsgIsVisible;
        /// <summary>
        /// This and the two flags below are set by LoadRequirements from whether the requirement
        /// list is empty.
        /// </summary>
        public bool SlAdditionalReqMsgIsVisible
        {
            get
            {
                return slAdditionalReqMsgIsVisible;
            }
            set
            {
                slAdditionalReqMsgIsVisible = value;
                OnPropertyChanged("SlAdditionalReqMsgIsVisible");
            }
        }

        private bool additionalReqLblIsVisible;
        public bool AdditionalReqLblIsVisible
        {
            get
            {
                return additionalReqLblIsVisible;
            }
            set
            {
                additionalReqLblIsVisible = value;
                OnPropertyChanged("AdditionalReqLblIsVisible");
            }
        }

        private bool additionalReqLblMsgIsVisible;
        public bool AdditionalReqLblMsgIsVisible
        {
            get
            {
                return additionalReqLblMsgIsVisible;
            }
            set
            {
                additionalReqLblMsgIsVisible = value;
                OnPropertyChanged("AdditionalReqLblMsgIsVisible");
            }
        }

        private int cmeRequiredCredits;
        /// <summary>
        /// Comes from StateRequiredCredits.GetValueOrDefault(), so a state with no required value
        /// shows 0.
        /// </summary>
        public int CmeRequiredCredits
        {
            get
            {
                return cmeRequiredCredits;
            }
            set
            {
                cmeRequiredCredits = value;
                OnPropertyChanged("CmeRequiredCredits");
            }
        }

        private decimal cmeEarnedCredits;
        /// <summary>
        /// Credits from this app plus the other credits, as computed by the LoadCreditValues
        /// variants.
        /// </summary>
        public decimal CmeEarnedCredits
        {
            get
            {
                return cmeEarnedCredits;
            }
            set
            {
                cmeEarnedCredits = value;
                OnPropertyChanged("CmeEarnedCredits");
            }
        }

		/// <summary>
		/// Empty when the chosen period label contains "Reporting", and the current-year message
		/// from AppResource otherwise (see CMEDateChanged and LoadStateTimePeriod).
		/// </summary>
		public string CreditsEarnedMessage
        {
            get
            {
                return _creditsEarnedMessage;
            }
            set
            {
                _creditsEarnedMessage = value;
                OnPropertyChanged(nameof(CreditsEarnedMessage));
            }
        }
        private string _creditsEarnedMessage = string.Empty;

        public string MocYearText
        {
            get
            {
                return _mocYearText;
            }
            set
            {
                _mocYearText = value;
                OnPropertyChanged(nameof(MocYearText));
            }
        }

        /// <summary>
        /// This and the two disclaimer texts below are read from resources once, when the view
        /// model is built.
        /// </summary>
        public string CMEAllCreditsEarnedText
        {
            get;
            set;
        } = ResourceService.GetString(Constants.CMEAllCreditsEarned);

        public string CMEDisclaimerOneText
        {
            get;
            set;
        } = ResourceService.GetString(Constants.CMEDisclaimerOne);

        public string CMEDisclaimerTwoText
        {
            get;
            set;
        } = ResourceService.GetString(Constants.CMEDisclaimerTwo);


        private decimal cmeRemianingCredits;
        /// <summary>
        /// Required minus earned, as computed in LoadCreditValues, which then raises it to 0 if it
        /// is negative.
        /// </summary>
        public decimal CmeRemianingCredits
        {
            get
            {
                return cmeRemianingCredits;
            }
            set
            {
                cmeRemianingCredits = value;

                OnPropertyChanged("CmeRemianingCredits");
            }
        }

        private string cmeDeadline;
        /// <summary>
        /// Deadline and reporting cycle text copied from the selected state in LoadCreditValues.
        /// </summary>
        public string CmeDeadline
        {
            get
            {
                return cmeDeadline;
            }
            set
            {
                cmeDeadline = value;
                OnPropertyChanged("CmeDeadline");
            }
        }

        private string cmeReportingCycle;
        public string CmeReportingCycle
        {
            get
            {
                return cmeReportingCycle;
            }
            set
            {
                cmeReportingCycle = value;
                OnPropertyChanged("CmeReportingCycle");
            }
        }

        private string cmeDay;
        /// <summary>
        /// Day, month and year countdown parts come from the server as strings. LoadCreditValues
        /// sets all three to "0" when any of them parses to a negative number.
        /// </summary>
        public string CmeDay
        {
            get
            {
                return cmeDay;
            }
            set
            {
                cmeDay = value;
                OnPropertyChanged("CmeDay");
            }
        }

        private string cmeMonth;
        public string CmeMonth
        {
            get
            {
                return cmeMonth;
            }
            set
            {
                cmeMonth = value;
                OnPropertyChanged("CmeMonth");
            }
        }

        private string cmeYear;
        public string CmeYear
        {
            get
            {
                return cmeYear;
            }
            set
            {
                cmeYear = value;
                OnPropertyChanged("CmeYear");
            }
        }

        private bool slCountdownIsVisible = true;
        /// <summary>
        /// Hidden for states with a single period, states with no reporting cycle and the listed
        /// no-credits states, and shown when a reporting due date exists.
        /// </summary>
        public bool SlCountdownIsVisible
        {
            get
            {
                return slCountdownIsVisible;
            }
            set
            {
                slCountdownIsVisible = value;
                OnPropertyChanged("SlCountdownIsVisible");
            }
        }

        private bool _cmeRemainingCreditsLabelIsVisible = true;
        /// <summary>
        /// Shown only for periods whose label contains "Reporting".
        /// </summary>
        public bool CmeRemainingCreditsLabelIsVisible
        {
            get
            {
                return _cmeRemainingCreditsLabelIsVisible;
            }
            set
            {
                _cmeRemainingCreditsLabelIsVisible = value;
                OnPropertyChanged("CmeRemainingCreditsLabelIsVisible");
            }
        }

        private bool _mocRemainingCreditsLabelIsVisible = true;
        /// <summary>
        /// The MOC counterpart, set in LoadMocCredits from whether the chosen MOC label contains
        /// "Reporting".
        /// </summary>
        public bool MocRemainingCreditsLabelIsVisible
        {
            get
            {
                return _mocRemainingCreditsLabelIsVisible;
            }
            set
            {
                _mocRemainingCreditsLabelIsVisible = value;
                OnPropertyChanged("MocRemainingCreditsLabelIsVisible");
            }
        }

        private bool stateCmeLblIsVisisble = true;
        public bool StateCmeLblIsVisisble
        {
            get
            {
                return stateCmeLblIsVisisble;
            }
            set
            {
                stateCmeLblIsVisisble = value;
                OnPropertyChanged("StateCmeLblIsVisisble");
            }
        }

        private bool miniplayerVIsVisible;
        /// <summary>
        /// Set by the mini-player messages subscribed in setUpSubscribers.
        /// </summary>
        public bool MiniplayerVIsVisible
        {
            get
            {
                return miniplayerVIsVisible;
            }
            set
            {
                miniplayerVIsVisible = value;
                OnPropertyChanged("MiniplayerVIsVisible");
            }
        }

 
        private bool stateCmeIsVisisble = true;
        /// <summary>
        /// Hidden together with StateCmeLblIsVisisble when the tracker has no states.
        /// </summary>
        public bool StateCmeIsVisisble
        {
            get
            {
                return stateCmeIsVisisble;
            }
            set
            {
                stateCmeIsVisisble = value;
                OnPropertyChanged("StateCmeIsVisisble");
            }
        }

        /// <summary>
        ///  To set the Other Credits Cme Button Visibilty based on Api Responce
        /// </summary>
        private bool otherCreditsCmeIsEnabled;
        /// <summary>
        /// Also serves as the CanExecute result of AddOtherCreditsCommand.
        /// </summary>
        public bool OtherCreditsCmeIsEnabled
        {
            get
            {
                return otherCreditsCmeIsEnabled;
            }

            set
            {
                // Acts only when the value changes. The field is updated first, so the CanExecute
                // that is queried again reads the new value.
                if (otherCreditsCmeIsEnabled != value)
                {
                    otherCreditsCmeIsEnabled = value;

                    try
                    {
                        // ChangeCanExecute is marshalled to the UI thread from a pool task and is
                        // not awaited, so the setter returns at once and the button state updates
                        // shortly after.
                        Task.Run(async () =>
                        await Device.InvokeOnMainThreadAsync(() => AddOtherCreditsCommand.ChangeCanExecute()).ConfigureAwait(false));
                    }
                    catch (Exception ex)
                    {
                        ex.AnalyticsLogError("Error while saving otherCreditsCmeIsEnabled");
                        throw;
                    }

                    OnPropertyChanged("OtherCreditsCmeIsEnabled");
                }
            }
        }

        private bool countdownNoStateIsVisible;
        /// <summary>
        /// Shown when the countdown is replaced by the no-reporting layout, which happens in both
        /// "NoReporting" load paths and in LoadStateTimePeriod.
        /// </summary>
        public bool CountdownNoStateIsVisible
        {
            get
            {
                return countdownNoStateIsVisible;
            }
            set
            {
                countdownNoStateIsVisible = value;
                OnPropertyChanged("CountdownNoStateIsVisible");
            }
        }
     
        private bool isMOCEnable;
        /// <summary>
        /// Copied from creditTracker.IsMocEnabled, and it controls whether the MOC tab is counted.
        /// </summary>
        public bool IsMOCEnable
        {
            get
            {
                return isMOCEnable;
            }
            set
            {
                isMOCEnable = value;
                OnPropertyChanged("IsMOCEnable");
            }
        }

        //MOC Fields
        private string mocDay;
        /// <summary>
        /// MOC countdown parts taken from creditTracker.MOC. LoadMocCredits sets all three to "0"
        /// when any of them parses to a negative number.
        /// </summary>
        public string MocDay
        {
            get
            {
                return mocDay;
            }
            set
            {
                mocDay = value;
                OnPropertyChanged("MocDay");
            }
        }

        private string mocMonth;
        public string MocMonth
        {
            get
            {
                return mocMonth;
            }
            set
            {
                mocMonth = value;
                OnPropertyChanged("MocMonth");
            }
        }

        private string mocYear;
        public string MocYear
        {
            get
            {
                return mocYear;
            }
            set
            {
                mocYear = value;
                OnPropertyChanged("MocYear");
            }
        }

        private ObservableCollection<TackerChart> tackerChartsSourceMoc;
        /// <summary>
        /// Two chart points, the app's earned credits and the remaining credits, rebuilt by
        /// LoadMocCredits.
        /// </summary>
        public ObservableCollection<TackerChart> TackerChartsSourceMoc
        {
            get
            {
                return tackerChartsSourceMoc;
            }
            set
            {
                tackerChartsSourceMoc = value;
                OnPropertyChanged("TackerChartsSourceMoc");
            }
        }

        /// <summary>
        /// TransformNoteSection sets this on each call: a left margin of -6 when the note contains
        /// a "&lt;ul" list and -5 otherwise. The last note it processes decides the final value.
        /// </summary>
        private Thickness _marginMOCNotesLabel;

        public Thickness MarginMOCNotesLabel
        {
            get
            {
                return _marginMOCNotesLabel;
            }
            set
            {
                _marginMOCNotesLabel = value;
                OnPropertyChanged(nameof(MarginMOCNotesLabel));
            }
        }

        private bool _showMOCNotesIOS;

        /// <summary>
        /// used to show the notes section 2 and section3 under adobe for iOS
        /// we are using set this bool from TrackerViewModel and binding this bool with view
        /// </summary>
        public bool ShowMOCNotesIOS
        {
            get
            {
                return _showMOCNotesIOS;
            }
            set
            {
                _showMOCNotesIOS = value;
                OnPropertyChanged(nameof(ShowMOCNotesIOS));
            }
        }

        private bool _isCreditTrackerVisible = true;
        /// <summary>
        /// Initialize sets this to false, and stops, when the access details disable the tracker
        /// and transcript.
        /// </summary>
        public bool IsCreditTrackerVisible
        {
            get { return _isCreditTrackerVisible; }
            set
            {
                _isCreditTrackerVisible = value;
                OnPropertyChanged(nameof(IsCreditTrackerVisible));
            }
        }

        private string _nonCMEAccessText = string.Empty;
        /// <summary>
        /// Text shown in place of the tracker when access is disabled. It is cleared when access is
        /// allowed.
        /// </summary>
        public string NonCMEAccessText
        {
            get { return _nonCMEAccessText; }
            set
            {
                _nonCMEAccessText = value;
                OnPropertyChanged(nameof(NonCMEAccessText));
            }
        }

        private string mocNotesSection2;
        /// <summary>
        /// HTML body built by LoadMocCredits from the trimmed note section. MocNotesSection3 below
        /// is built the same way.
        /// </summary>
        public string MocNotesSection2
        {
            get
            {
                return mocNotesSection2;
            }
            set
            {
                mocNotesSection2 = value;
                OnPropertyChanged("MocNotesSection2");
            }
        }

        private string mocNotesSection3;
        public string MocNotesSection3
        {
            get
            {
                return mocNotesSection3;
            }
            set
            {
                mocNotesSection3 = value;
                OnPropertyChanged("MocNotesSection3");
            }
        }

        private int certificationCycleMoc;
        public int CertificationCycleMoc
        {
            get
            {
                return certificationCycleMoc;
            }
            set
            {
                certificationCycleMoc = value;
                OnPropertyChanged("CertificationCycleMoc");
            }
        }

        private string deadLineMoc;
        /// <summary>
        /// Board deadline text, and its emptiness also decides
        /// NonMOCReportingDueDateMessageVisible.
        /// </summary>
        public string DeadLineMoc
        {
            get
            {
                return deadLineMoc;
            }
            set
            {
                deadLineMoc = value;
                OnPropertyChanged("DeadLineMoc");
            }
        }

        private bool countdownMOCNoReportingVisible;
        /// <summary>
        /// Shown, and the MOC countdown hidden, when the MOC data has exactly one period.
        /// </summary>
        public bool CountdownMOCNoReportingVisible
        {
            get
            {
                return countdownMOCNoReportingVisible;
            }
            set
            {
                countdownMOCNoReportingVisible = value;
                OnPropertyChanged("CountdownMOCNoReportingVisible");
            }
        }

        private bool slCountdownMOC;
        /// <summary>
        /// Set to true when a board reporting due date exists, and forced to false when there is
        /// only one period.
        /// </summary>
        public bool SlCountdownMOC
        {
            get
            {
                return slCountdownMOC;
            }
            set
            {
                slCountdownMOC = value;
                OnPropertyChanged("SlCountdownMOC");
            }
        }


        private bool nonMOCReportingDueDateMessageVisible;
        /// <summary>
        /// True only when creditTracker.MOC.DeadLine is non-empty.
        /// </summary>
        public bool NonMOCReportingDueDateMessageVisible
        {
            get
            {
                return nonMOCReportingDueDateMessageVisible;
            }
            set
            {
                nonMOCReportingDueDateMessageVisible = value;
                OnPropertyChanged("NonMOCReportingDueDateMessageVisible");
            }
        }

        private bool slAdditionalReqMsgMocIsVisible;
        /// <summary>
        /// LoadRequirements always sets this to false. The two MOC label flags below follow whether
        /// state requirements exist.
        /// </summary>
        public bool SlAdditionalReqMsgMocIsVisible
        {
            get
            {
                return slAdditionalReqMsgMocIsVisible;
            }
            set
            {
                slAdditionalReqMsgMocIsVisible = value;
                OnPropertyChanged("SlAdditionalReqMsgMocIsVisible");
            }
        }

        private bool additionalReqLblMocIsVisible;
        public bool AdditionalReqLblMocIsVisible
        {
            get
            {
                return additionalReqLblMocIsVisible;
            }
            set
            {
                additionalReqLblMocIsVisible = value;
                OnPropertyChanged("AdditionalReqLblMocIsVisible");
            }
        }

        private bool additionalReqLblMocMsgIsVisible;
        public bool AdditionalReqLblMocMsgIsVisible
        {
            get
            {
                return additionalReqLblMocMsgIsVisible;
            }
            set
            {
                additionalReqLblMocMsgIsVisible = value;
                OnPropertyChanged("AdditionalReqLblMocMsgIsVisible");
            }
        }

        private string mocSpecialityDescription;
        /// <summary>
        /// Terminology and specialty wrapped in an HTML body that sets the font.
        /// </summary>
        public string MocSpecialityDescription
        {
            get
            {
                return mocSpecialityDescription;
            }
            set
            {
                mocSpecialityDescription = value;
                OnPropertyChanged("MocSpecialityDescription");
            }
        }

        private ObservableCollection<string> mocDateRangeList;
        /// <summary>
        /// Keys of creditTracker.MOC.TimePeriod. It becomes null when the MOC data or its periods
        /// are missing.
        /// </summary>
        public ObservableCollection<string> MocDateRangeList
        {
            get
            {
                return mocDateRangeList;
            }
            set
            {
                mocDateRangeList = value;
                OnPropertyChanged("MocDateRangeList");
            }
        }

        private bool mocDateRangeIsEnabled = true;
        public bool MocDateRangeIsEnabled
        {
            get
            {
                return mocDateRangeIsEnabled;
            }
            set
            {
                mocDateRangeIsEnabled = value;
                OnPropertyChanged("MocDateRangeIsEnabled");
            }
        }

        private string selectedMocDateRange;
        /// <summary>
        /// Picking a MOC period fetches MOC credits for the dates in its label.
        /// </summary>
        public string SelectedMocDateRange
        {
            get
            {
                return selectedMocDateRange;
            }
            set
            {
                // Unlike the CME setter, this has no equality check, so every assignment,
                // including the same label, starts another fetch.
                selectedMocDateRange = value;
                MocDateChanged(selectedMocDateRange);
                OnPropertyChanged("SelectedMocDateRange");
            }
        }

        private int mocRequiredCredits;
        public int MocRequiredCredits
        {
            get
            {
                return mocRequiredCredits;
            }
            set
            {
                mocRequiredCredits = value;
                OnPropertyChanged("MocRequiredCredits");
            }
        }

        private string mocRequiredCreditsText;
        /// <summary>
        /// Formatted in LoadMocCredits as "Required {units}: {count}".
        /// </summary>
        public string MocRequiredCreditsText
        {
            get
            {
                return mocRequiredCreditsText;
            }
            set
            {
                mocRequiredCreditsText = value;
                OnPropertyChanged("MocRequiredCreditsText");
            }
        }

        private string mocUnitsText;
        public string MocUnitsText
        {
            get
            {
                return mocUnitsText;
            }
            set
            {
                mocUnitsText = value;
                OnPropertyChanged("MocUnitsText");
            }
        }

        private string mocEarnedCreditsText;
        public string MocEarnedCreditsText
        {
            get
            {
                return mocEarnedCreditsText;
            }
            set
            {
                mocEarnedCreditsText = value;
                OnPropertyChanged("MocEarnedCreditsText");
            }
        }

        private decimal mocEarnedCredits;
        /// <summary>
        /// Stored rounded to two places with .NET's default round-half-to-even, so 12.345 becomes
        /// 12.34 and 12.355 becomes 12.36.
        /// </summary>
        public decimal MocEarnedCredits
        {
            get
            {
                return mocEarnedCredits;
            }
            set
            {
                mocEarnedCredits = Math.Round(value, 2);
                OnPropertyChanged("MocEarnedCredits");
            }
        }

        private decimal mocRemianingCredits;
        /// <summary>
        /// Rounded the same way. It can be negative when more than the required amount is earned,
        /// and only the chart value is raised to 0.
        /// </summary>
        public decimal MocRemianingCredits
        {
            get
            {
                return mocRemianingCredits;
            }
            set
            {
                mocRemianingCredits = Math.Round(value, 2);
                OnPropertyChanged("MocRemianingCredits");
            }
        }


        private bool reInitializePage;
        /// <summary>
        /// When true, the next Initialize fetches the tracker data again even if creditTracker
        /// already holds data.
        /// </summary>
        public bool ReInitializePage
        {
            get => reInitializePage;
            set
            {
                reInitializePage = value;
                OnPropertyChanged(nameof(ReInitializePage));
            }
        }

        public int TabCount
        {
            get
            {
                return tabCount;
            }
            set
            {
                tabCount = value;
                OnPropertyChanged(nameof(TabCount));
            }
        }

        #endregion

        /// <summary>
        /// Builds the commands, subscribes to messages before publishing, then starts Initialize on
        /// a pool thread without waiting. The constructor therefore returns before any data is
        /// loaded.
        /// </summary>
        public TrackerViewModel()
        {
            //Free Commands
            btn_Transcript_Clicked = new Command(async obj => await ClickTranscript(obj));
            // The second argument ties the button's enabled state to OtherCreditsCmeIsEnabled.
            AddOtherCreditsCommand = new Command<SfButton>(async (obj) =>
            {
                await ClickAddOtherCredits(obj);
            }, CanExecuteAddOtherCreditsClickCommand);

            btn_EditCMECEProfile_Clicked = new Command(async obj => await ClickEditCMECEProfile(obj));
            btn_EditMOCProfile_Clicked = new Command(async obj => await ClickEditMOCProfile(obj));
            GoBackCommand = new Command(async parameter =>
                                        {
                                            await Shell.Current.GoToAsync("..", true);
                                        });

            // Switches to the search tab, then sends kReadyForTestingView. If the shell section at
            // index 3 has no presented page yet, it waits one second first. The message is sent in
            // both cases, and any error is logged.
            MoreCreditEarnClickedCommand = new Command(async (parameter) =>
            {
                try
                {
                    ((AppShell)Application.Current.MainPage).switchMainTabTo(MainTabBarType.SearchTab);

                    if (((IShellSectionController)AppShell.MainTabBarCtrl.Items[3]).PresentedPage == null)
                    {
                        await Task.Delay(1000);
                    }
                    MessagingCenter.Send<TrackerViewModel>(this, "kReadyForTestingView");

                }
                catch (System.Exception ex) { ex.AnalyticsLogError("Error More credits earn button failed click event"); }
            });

            // Subscribing before publishing means a mini-player reply sent in answer to the
            // request is caught by these handlers.
            setUpSubscribers();
            setUpPublishers();

            // Started without awaiting. Errors are handled inside Initialize, which logs them.
            Task.Run(async () =>
            {
                await Initialize();
            });

            if (AppManager.Instance.IsPrisaNexClinicalPulseApp)
			{
                canShowEarnCreditsOption = false;
            }
        }

        /// <summary>
        /// Read by the command whenever ChangeCanExecute is raised.
        /// </summary>
        private bool CanExecuteAddOtherCreditsClickCommand(object arg) => OtherCreditsCmeIsEnabled;

        /// <summary>
        /// Checks access, fetches tracker data when needed, then rebuilds all bound values from
        /// creditTracker. Any exception is logged and not rethrown, so callers cannot tell that it
        /// failed.
        /// </summary>
        public async Task Initialize()
        {
            try
            {
                var nonCmeProductAccessDetails = await ProfileManager.Instance.GetNonCmeProductAccessDetailsAsync();
                // When access is disabled it returns before loading, so the fields keep whatever
                // an earlier load had set.
                if (nonCmeProductAccessDetails.IsCreditTrackerAndTranscriptDisabled)
                {
                    IsCreditTrackerVisible = false;
                    NonCMEAccessText = nonCmeProductAccessDetails.MobileCreditTrackerNonCmeDisplaytext;
                    return;
                }
                else
                {
                    IsCreditTrackerVisible = true;
                    NonCMEAccessText = string.Empty;
                }

                // A fetch happens on first use or when a reload is asked for. Otherwise the cached
                // snapshot is shown again.
                if (creditTracker == null || ReInitializePage)
                {
                    // The loading overlay surrounds both server calls, the tracker data and the
                    // licensed-states check.
                    await Utility.ShowLoadingPage();
                    creditTracker = await _mobileApi.GetTrackerData(AppManager.Instance.AppName);
                    //Other credits are enabled only when the licensed states API returns any states.
                    OtherCreditsCmeIsEnabled = await IsOtherCreditsCmeEnabled();
                    await Utility.HideLoadingPage();
                }

                // Runs on every Initialize, even without a new fetch, so selections and charts are
                // rebuilt from creditTracker.
                await LoadTrakerData();
                ShowMOCNotesIOS = Xamarin.Forms.Device.RuntimePlatform == Device.iOS ? true : false;
            }
            catch (System.Exception ex)
            {
                ex.AnalyticsLogError("Error initializing tracker");

            }

        }

        #region "Private Methods"

        /// <summary>
        /// Registers the mini-player show and hide messages and the profile-refresh message, using
        /// this instance as the subscriber.
        /// </summary>
        private void setUpSubscribers()
        {
            MessagingCenter.Subscribe<AudioPlayerPageViewModel, Boolean>(this, "ShowMiniPlayer", (sender, arg) =>
             {
                 MiniplayerVIsVisible = true;
             });

            MessagingCenter.Subscribe<Models.MiniPlayerModel>(this, "HideMiniPlayer", (sender) =>
            {
                MiniplayerVIsVisible = false;
            });

            // A profile change marks the page for a reload and runs Initialize again, which
            // fetches new tracker data.
            MessagingCenter.Subscribe<PersonalProfilePage>(this, Constants.kRefreshTrackerPage, async (sender) =>
            {
                ReInitializePage = true;
                await Initialize();
            });
        }

        /// <summary>
        /// Hides the mini player first, then asks whether it should be shown. Any answer arrives
        /// through the subscriptions above.
        /// </summary>
        private void setUpPublishers()
        {
            MiniplayerVIsVisible = false;
            MessagingCenter.Send(Models.MiniPlayerModel.GetMiniPlayerModel(), "ShouldIShowMiniPlayer");
        }

        /// <summary>
        /// Fills the tab count, the state selection, the CME period and credits and the MOC periods
        /// from creditTracker, in that order. It must run after creditTracker is set.
        /// </summary>
        private async Task LoadTrakerData()
        {
            //============= load moc data =========================
            IsMOCEnable = creditTracker.IsMocEnabled;
            if (!IsMOCEnable)
            {
                TabViewItemSelectedIndex = 0;
            }

            // One tab when MOC is off, two when it is on.
            TabCount = IsMOCEnable ? 2 : 1;

            CmeStateIsEnabled = true;
            // Replaced on every load, so the picker always reflects the latest snapshot.
            CmeCeStateList = creditTracker.CMECE.CmeCeStateList.ToObservableCollection();
            // The branch with states shows per-state requirements. The else branch shows credits
            // for the current calendar year without a state.
            if (CmeCeStateList.Count > 0)
            {
                StateCmeLblIsVisisble = true;
                StateCmeIsVisisble = true;
                CmeRequiredCreditsIsVisible = true;
                CmeRequiredCreditsNoStateIsVisible = false;

                CmeStateWatermark = CmeCeStateList.FirstOrDefault().StateName;
                // With a single state the picker is disabled, although it still shows that state.
                if (CmeCeStateList.Count == 1)
                {
                    CmeStateIsEnabled = false;
                }

                // Assigning through the setter loads the state when it differs from the current
                // one. The calls below repeat the load in every case.
                CmeSelectedState = CmeCeStateList.FirstOrDefault();

                if (CmeSelectedState != null)
                {
                    LoadStateTimePeriod(CmeSelectedState.StateName);
                    await GetAdditionalReq(Convert.ToString(CmeSelectedState.StateId));

                    // More than one period means a full load with required, remaining and three
                    // chart points. A single period hides the countdown and uses the lighter load,
                    // which adds OtherCreditsEarned.
                    if (CmeSelectedState.TimePeriod.Count > 1)
                    {
                        LoadCreditValues(CmeCeStateList.FirstOrDefault().StateName, creditTracker.CMECE.JalneviaCreditsEarned);
                    }
                    else
                    {
                        SlCountdownIsVisible = false;
                        LoadCreditValuesWithStateNoReporting(CmeSelectedState.StateName, creditTracker.CMECE.JalneviaCreditsEarned);
                    }
                }
            }
            else
            {
                StateCmeLblIsVisisble = false;
                StateCmeIsVisisble = false;
                SlCountdownIsVisible = false;
                CmeRequiredCreditsIsVisible = false;
                CmeRequiredCreditsNoStateIsVisible = true;
                CMERemianingCreditsIsVisible = false;

                // The field is written directly because the property setter ignores null.
                cmeSelectedState = null;

                //Other Row
                int currentCalendarYear = DateTime.Now.Year;
                DateTime startDateThisYear = new DateTime(currentCalendarYear, 1, 1);
                DateTime endDateThisYear = new DateTime(currentCalendarYear, 12, 31);

                // Builds a label of the form "This Year (MM/dd/yyyy - MM/dd/yyyy)" running from
                // January 1 to December 31 of the current year. CMEDateChanged parses that label
                // to fetch credits for the same dates.
                string strSelectedDateRange = $"This Year ({startDateThisYear.ToString("MM/dd/yyyy")} - {endDateThisYear.ToString("MM/dd/yyyy")})";
                SelectedCmeDateRange = strSelectedDateRange;

                CmeDateRangeIsEnabled = false;

                // Draws the cached credits at once. The fetch started by the setter above replaces
                // them when it returns.
                LoadCreditValuesNoStateNoReporting(creditTracker.CMECE.JalneviaCreditsEarned);
            }

            // MOC periods are bound only when MOC is enabled, and their setter starts the MOC
            // credit fetch.
            if (creditTracker.IsMocEnabled)
            {
                BindMocDatesDropdown();
            }
        }

        /// <summary>
        /// Finds the state by trimmed, case-sensitive name, fills the period list, picks the first
        /// period and sets the countdown layout. If no state matches, nothing changes.
        /// </summary>
        public void LoadStateTimePeriod(string stateName)
        {
            var ceState = creditTracker.CMECE.CmeCeStateList.ToList().Find(a => a.StateName.Trim().Equals(stateName.Trim()));

            if (ceState != null)
            {
                CmeDateRangeList = ceState.TimePeriod.Keys.ToObservableCollection();
               

                // With no reporting cycle, or a state in the no-credits list, the first period is
                // used, the picker is locked and the no-reporting countdown is shown.
                if (ceState.ReportingCycle == null || IsNoCreditsState(stateName))
                {
                    SelectedCmeDateRange = ceState.TimePeriod.Keys.FirstOrDefault();
                    CreditsEarnedMessage = AppResource.CreditsEarnedCurrentYearMessage;

                    CmeDateRangeIsEnabled = false;
                    SlCountdownIsVisible = false;
                    CountdownNoStateIsVisible = true;
                    CmeRemainingCreditsLabelIsVisible = false;
                }
                else
                {
                    if (ceState.StateReportingDueDate != null)
                    {
                        // When a due date exists, the period shown first is the member's default
                        // (tracker preferences), else the one labelled "Reporting"; choosing it sets
                        // the earned message and the remaining label (CMEDateChanged). If no key
                        // contains "Reporting", Find returns null and ToString throws.
                        SelectedCmeDateRange = ceState.TimePeriod.Keys.ToList().Find(a => a.Contains(DefaultPeriod)) ?? ceState.TimePeriod.Keys.ToList().Find(a => a.Contains("Reporting")).ToString();
                        // A due date exists, so the countdown is shown and the no-state message is
                        // hidden.
                        SlCountdownIsVisible = true;
                        CountdownNoStateIsVisible = false;
                    }
                    else
                    {
                        // No due date: the first period is used and the remaining-credits label is
                        // hidden.
                        SelectedCmeDateRange = ceState.TimePeriod.Keys.FirstOrDefault();
                        CreditsEarnedMessage = AppResource.CreditsEarnedCurrentYearMessage;
                        CmeRemainingCreditsLabelIsVisible = false;
                    }

                    // The picker is enabled only when there is more than one period to choose
                    // from.
                    if (ceState.TimePeriod.Count == 1)
                    {
                        CmeDateRangeIsEnabled = false;
                    }
                    else
                    {
                        CmeDateRangeIsEnabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// The period the member chose to see first (tracker preferences, e.g. "This Year"), or
        /// "Reporting" when none is saved.
        /// </summary>
        private string DefaultPeriod => string.IsNullOrEmpty(creditTracker?.DefaultTimePeriod) ? "Reporting" : creditTracker.DefaultTimePeriod;

        /// <summary>
        /// Compares the lower-cased name with five fixed names. For example, "New York" matches,
        /// while "NY" and "Colorado " (with a trailing space) do not. Null or empty input returns
        /// false.
        /// </summary>
        public bool IsNoCreditsState(string stateName)
        {
            var stateNames = new List<string>() { "colorado", "indiana", "montana", "new york", "south dakota" };
            var isNoCreditsState = false;
            if (!string.IsNullOrEmpty(stateName))
            {
                isNoCreditsState = stateNames.Contains(stateName.ToLower());
            }
            return isNoCreditsState;
        }

        /// <summary>
        /// Joins the notes with "&lt;br&gt;" after each one, so ["A", "B"] becomes
        /// "A&lt;br&gt;B&lt;br&gt;". It sets the CME panel and the MOC label flags together. An
        /// empty list hides them and leaves AdditionalReqMsg holding its earlier text.
        /// </summary>
        private void LoadRequirements(List<string> requirements)
        {
            var reqNote = new System.Text.StringBuilder();
            List<string> reqs = requirements;
            if (reqs.Count > 0)
            {
                foreach (var req in reqs)
                {
                    reqNote.Append(req + "<br>");
                }
                AdditionalReqMsg = reqNote.ToString();
                SlAdditionalReqMsgIsVisible = true;
                AdditionalReqLblIsVisible = true;
                AdditionalReqLblMsgIsVisible = true;

                SlAdditionalReqMsgMocIsVisible = false;
                AdditionalReqLblMocIsVisible = true;
                AdditionalReqLblMocMsgIsVisible = true;
            }
            else
            {
                SlAdditionalReqMsgIsVisible = false;
                AdditionalReqLblIsVisible = false;

                SlAdditionalReqMsgMocIsVisible = false;
                AdditionalReqLblMocIsVisible = false;
                AdditionalReqLblMocMsgIsVisible = false;
            }
        }

        /// <summary>
        /// The state name must match an entry in the list, because the result is used without a
        /// null check. Example: 30 required, 12.5 from this app and external entries of 5 and 2.5
        /// give earned 20 and remaining 10. With 35 earned, remaining would be -5 and is set to 0.
        /// </summary>
        public void LoadCreditValues(string stateName, decimal CmeCredits)
        {
            var ceState = creditTracker.CMECE.CmeCeStateList.ToList().Find(a => a.StateName.Trim().Equals(stateName.Trim()));

            CmeRequiredCredits = ceState.StateRequiredCredits.GetValueOrDefault();
            decimal externalCreditValue = 0;
            foreach (var item in ceState.stateExternalCredits)
            {
                externalCreditValue += item.Credits;
            }
            CmeEarnedCredits = CmeCredits + externalCreditValue;
            CmeRemianingCredits = CmeRequiredCredits - (CmeCredits + externalCreditValue);

            if (CmeRemianingCredits < 0)
            {
                CmeRemianingCredits = 0;
            }
            CmeDeadline = ceState.DeadLine;
            CmeReportingCycle = ceState.ReportingCycle;
            CmeDay = ceState.Days;
            CmeMonth = ceState.Months;
            CmeYear = ceState.Years;

            //Chck for negative valuesif negative set to 0
            try
            {
                // TryParse leaves 0 when a value cannot be parsed, so non-numeric text counts as 0
                // and is kept. Only a negative number resets all three parts.
                int.TryParse(CmeDay, out int day);
                int.TryParse(CmeMonth, out int month);
                int.TryParse(CmeYear, out int year);

                if (day < 0 || month < 0 || year < 0)
                {
                    setCountDownToZero();
                }
            }
            catch (Exception e)
            {
                setCountDownToZero();
				e.AnalyticsLogError("Error while parsing credits");
            }

            var chatRemainingLabelCME = Constants.kChartRemainingLabel;
            // Worked out again from the unrounded state values and raised to 0 when earned exceeds
            // required, so the chart never shows a negative slice.
            var chadRemainingValueCME = ceState.StateRequiredCredits.GetValueOrDefault() - (CmeCredits + externalCreditValue);

            if (ceState.StateRequiredCredits.GetValueOrDefault() < (CmeCredits + externalCreditValue))
            {
                chadRemainingValueCME = 0;
            }

            // Three chart points: this app's credits, the external credits shown as "Other", and
            // the remaining credits.
            TackerChartsSourceCME = new ObservableCollection<TackerChart>()
            {
                new TackerChart(ResourceService.GetString("AppShortName"), (double)CmeCredits),
                new TackerChart("Other", (double)externalCreditValue),
                new TackerChart(chatRemainingLabelCME, (double)chadRemainingValueCME)
            };

        }

        private void setCountDownToZero()
        {
            CmeDay = "0";
            CmeMonth = "0";
            CmeYear = "0";
        }

        private void setMOCCountDownToZero()
        {
            MocDay = "0";
            MocMonth = "0";
            MocYear = "0";
        }

        /// <summary>
        /// Used for states with a single period. It adds creditTracker.CMECE.OtherCreditsEarned
        /// instead of summing the state's external credits, and it draws no remaining slice.
        /// </summary>
        private void LoadCreditValuesWithStateNoReporting(string stateName, decimal CmeCredits)
        {
            var ceState = creditTracker.CMECE.CmeCeStateList.ToList().Find(a => a.StateName.Trim().Equals(stateName.Trim()));

            CountdownNoStateIsVisible = true;

            CmeRequiredCredits = ceState.StateRequiredCredits.GetValueOrDefault();
            CmeEarnedCredits =  CmeCredits + creditTracker.CMECE.OtherCreditsEarned;

            TackerChartsSourceCME = new ObservableCollection<TackerChart>()
                                    {
                                        new TackerChart(ResourceService.GetString("AppShortName"), (double)CmeCredits),
                                        new TackerChart("Other", (double)creditTracker.CMECE.OtherCreditsEarned)
                    };
        }


        /// <summary>
        /// Used when the tracker has no states. It shows only this app's credits and the no-state
        /// layout.
        /// </summary>
        private void LoadCreditValuesNoStateNoReporting(decimal CmeCredits)
        {
            CountdownNoStateIsVisible = true;

            CmeEarnedCredits = CmeCredits;

            CmeRequiredCreditsIsVisible = false;
            CmeRequiredCreditsNoStateIsVisible = true;

            TackerChartsSourceCME = new ObservableCollection<TackerChart>()
                                        {
                                            new TackerChart(ResourceService.GetString("AppShortName"), (double)CmeCredits)
                    };
        }

        /// <summary>
        /// Does nothing when isSuccess is false. Otherwise it reloads the selected state, or the
        /// no-state layout when no state is selected.
        /// </summary>
        private void LoadCMEData(string credits, bool isSuccess)
        {
            if (isSuccess)
            {
                if (CmeSelectedState != null)
                {
                    LoadCreditValues(CmeSelectedState.StateName, Convert.ToDecimal(credits));
                }
                else
                {
                    LoadCreditValuesNoStateNoReporting(Convert.ToDecimal(credits));
                }
            }
        }

        /// <summary>
        /// async void and started by the period setters without waiting, so each response is
        /// applied whenever it arrives. Errors, including a value that cannot be parsed, show a
        /// short alert and are logged.
        /// </summary>
        public async void GetCMECredits(string stDate, string stEndDate)
        {
            try
            {
                cecCredits = await _mobileApi.GetCMECeCredits(stDate, stEndDate, AppManager.Instance.AppName);

                if (cecCredits != null)
                {
                    LoadCMEData(cecCredits, true);
                }
                else
                {
                    LoadCMEData(cecCredits, false);
                }
            }
            catch (Exception e)
            {
                await Utility.ShortAlert(AppResource.SystemSomethingWrongMessage);
				e.AnalyticsLogError("Error while fetching CME credits");
            }
        }
        /// <summary>
        /// The label must contain "(", " - " and ")" in that order. For "Label (S - E)", temp2 is
        /// the text between "(" and " -", which is "S". temp22 is the text after "- " and before
        /// ")", which is "E" once trimmed.
        /// </summary>
        private void CMEDateChanged(string selectedCmeDateRange)
        {
            if (!string.IsNullOrEmpty(selectedCmeDateRange))
            {
                // Reporting periods show the remaining-credits label and clear the message. Any
                // other period shows the current-year message.
                if (selectedCmeDateRange.Contains("Reporting"))
                {
                    CreditsEarnedMessage = string.Empty;
                    CmeRemainingCreditsLabelIsVisible = true;
                }
                else
                {
                    CreditsEarnedMessage = AppResource.CreditsEarnedCurrentYearMessage;
                    CmeRemainingCreditsLabelIsVisible = false;
                }
                //Substring
                var temp1 = selectedCmeDateRange.Substring(selectedCmeDateRange.IndexOf("(") + 1);
                var temp2 = temp1.Substring(0, temp1.IndexOf(" -")).Trim();

                var temp11 = selectedCmeDateRange.Substring(selectedCmeDateRange.IndexOf("- ") + 1);
                var temp22 = temp11.Substring(0, temp11.IndexOf(")")).Trim();

                GetCMECredits(temp2, temp22);
            }
           
        }

        /// <summary>
        /// Fetches the notes for the state id and applies them. A failure shows a short alert and
        /// is logged, and the panels keep their earlier state.
        /// </summary>
        public async Task GetAdditionalReq(string stateId)
        {
            try
            {
                requirementNotes = await _mobileApi.GetAdditionalStateRequirement(stateId);

                if (requirementNotes != null)
                {
                    LoadRequirements(requirementNotes);
                }
            }
            catch (Exception e)
            {
                await Utility.ShortAlert(AppResource.SystemSomethingWrongMessage);
				e.AnalyticsLogError("Error while fetching Additional State Requirement");
            }

        }

        /// <summary>
        /// Builds the MOC specialty text, earned message, required and remaining amounts, notes,
        /// countdown and chart from creditTracker.MOC and the given count.
        /// </summary>
        private void LoadMocCredits(decimal mocCredits)
        {
            var specialityText = string.Format("{0} in {1}", creditTracker.MOC.MOCDataSheet.TerminologyVerbiage,
                                               creditTracker.MOC.MOCDataSheet.Specialty);

            MocSpecialityDescription = "<body style=\"font-family:Avenir-Heavy;font-size:18px;\">" + specialityText + "</body>";

            MocEarnedCredits = mocCredits;
            MocUnitsText = creditTracker.MOC.MOCDataSheet.Units;

            // With a chosen period the message follows whether its label contains "Reporting".
            // Without one, an empty deadline selects the "this year" wording.
            if (SelectedMocDateRange != null)
            {
                if (SelectedMocDateRange.Contains("Reporting"))
                {
                    MocEarnedCreditsText = string.Format(AppResource.MOCCreditsEarnedMessageCurrentCycle, MocEarnedCredits,
                                                        MocUnitsText);
                    MocRemainingCreditsLabelIsVisible = true;
                }
                else
                {
                    MocEarnedCreditsText = string.Format(AppResource.MOCCreditsEarnedMessageThisYear, MocEarnedCredits, MocUnitsText);
                    MocRemainingCreditsLabelIsVisible = false;
                }
            }
            else if (string.IsNullOrEmpty(creditTracker.MOC.DeadLine))
            {
                MocEarnedCreditsText = $"You've earned {MocEarnedCredits} {MocUnitsText} this year";
            }
            else
            {
                MocEarnedCreditsText = $"You've earned {MocEarnedCredits} {MocUnitsText}";
            }

            // Units equal to "credits", in any letter case, use CMECreditsRequired. Any other unit
            // uses the Part 2 points. Example: 100 required and 40 earned leave 60.
            if (MocUnitsText != string.Empty && MocUnitsText.ToLower() == "credits")
            {
                MocRequiredCredits = creditTracker.MOC.MOCDataSheet.CMECreditsRequired;
                MocRemianingCredits = creditTracker.MOC.MOCDataSheet.CMECreditsRequired - mocCredits;
            }
            else
            {
                MocRequiredCredits = creditTracker.MOC.MOCDataSheet.MOCPart2PointsRequired;
                MocRemianingCredits = creditTracker.MOC.MOCDataSheet.MOCPart2PointsRequired - mocCredits;
            }

            MocRequiredCreditsText = string.Format("Required {0}: {1}", MocUnitsText, MocRequiredCredits);

            string notesSection2 = creditTracker.MOC.MOCDataSheet.NotesSection2;
            string notesSection3 = creditTracker.MOC.MOCDataSheet.NotesSection3;
            //replace AD to LC
            if (AppManager.Instance.IsPrisaNexClinicalPulseApp)
            {
                // For the flagged app variant, both note sections pass through replaceADWithLC
                // before they are formatted.
                notesSection2 = notesSection2.replaceADWithLC();
                notesSection3 = notesSection3.replaceADWithLC();
            }

            MocNotesSection2 = "<body style=\"font-family:Avenir-Light;font-size:14px;\">" +
                               TransformNoteSection(notesSection2) + "</body>";
            MocNotesSection3 = "<body style=\"font-family:Avenir-Light;font-size:14px;\">" + TransformNoteSection(notesSection3) + "</body>";
           
            CertificationCycleMoc = creditTracker.MOC.MOCDataSheet.CertificationCycleyears;
            DeadLineMoc = creditTracker.MOC.DeadLine;
            // The deadline message is shown only when a MOC deadline string is present.
            NonMOCReportingDueDateMessageVisible = string.IsNullOrEmpty(creditTracker.MOC.DeadLine) ? false : true;
            MocDay = creditTracker.MOC.Days;
            MocMonth = creditTracker.MOC.Months;
            MocYear = creditTracker.MOC.Years;

            //Chck for negative valuesif negative set to 0
            try
            {
                // The same negative check as the CME countdown. Text that cannot be parsed counts
                // as 0 and is not reset.
                int.TryParse(MocDay, out int day);
                int.TryParse(MocMonth, out int month);
                int.TryParse(MocYear, out int year);

                if (day < 0 || month < 0 || year < 0)
                {
                    setMOCCountDownToZero();
                }
            }
            catch (Exception e)
            {
                setMOCCountDownToZero();
				e.AnalyticsLogError("Error while parsing MOC credits");
            }

            var chatRemainingLabelMoc = Constants.kChartRemainingLabel;
            // MocRemianingCredits can be negative, so the chart value alone is raised to 0.
            var chadRemainingValueMoc = MocRemianingCredits;
            if (chadRemainingValueMoc < 0)
            {
                chadRemainingValueMoc = 0;
            }

            TackerChartsSourceMoc = new ObservableCollection<TackerChart>()
                                    {
                                        new TackerChart(ResourceService.GetString("AppShortName"), (double)MocEarnedCredits),
                                        new TackerChart(chatRemainingLabelMoc, (double)chadRemainingValueMoc)
                                    };
        }

        /// <summary>
        /// When the note has a "&lt;ul" list, it returns the text from "&lt;ul" up to the character
        /// just before "&lt;/ul&gt;" and drops everything outside. Without a list, the whole note
        /// is returned. Empty input gives "". It also sets MarginMOCNotesLabel.
        /// </summary>
        private string TransformNoteSection(string strNoteSection)
        {
            if (!string.IsNullOrEmpty(strNoteSection))
            {
                var ulIndex = strNoteSection.IndexOf("<ul");
                var ulEndIndex = strNoteSection.IndexOf("</ul>");

                var returnSec = strNoteSection;

                if (ulIndex == -1)
                {
                    MarginMOCNotesLabel = new Thickness(-5, 0, 0, 25);
                }
                else
                {
                    MarginMOCNotesLabel = new Thickness(-6, 0, 0, 25);
                    returnSec = strNoteSection.Substring(ulIndex, (ulEndIndex - ulIndex) - 1);
                }
                return returnSec;
            }
            else return "";
        }

        /// <summary>
        /// Fills the MOC period list and picks the period to show first. Its setter then starts the
        /// MOC credit fetch.
        /// </summary>
        private void BindMocDatesDropdown()
        {
            MocDateRangeList = creditTracker?.MOC?.TimePeriod?.Keys.ToObservableCollection();

            // A board reporting due date makes the member's default period (else "Reporting") the
            // one shown first and shows the countdown. If no key contains "Reporting", Find returns
            // null and ToString throws.
            if (!String.IsNullOrEmpty(creditTracker?.MOC?.MocProfile?.SpecialtyBoardReportingDueDate))
            {
                SelectedMocDateRange = creditTracker?.MOC?.TimePeriod.Keys.ToList().Find(a => a.Contains(DefaultPeriod)) ?? creditTracker?.MOC?.TimePeriod.Keys.ToList().Find(a => a.Contains("Reporting")).ToString();
                SlCountdownMOC = true;
                CountdownMOCNoReportingVisible = false;
            }
            else
            {
                // No reporting due date: the first period is selected.
                SelectedMocDateRange = creditTracker?.MOC?.TimePeriod.Keys.FirstOrDefault();
            }

            // A single period locks the picker and swaps the countdown for the no-reporting
            // message, even when a due date was found above.
            if (creditTracker?.MOC?.TimePeriod?.Count == 1)
            {
                MocDateRangeIsEnabled = false;
                SlCountdownMOC = false;
                CountdownMOCNoReportingVisible = true;
            }
            else
            {
                MocDateRangeIsEnabled = true;
            }
        }

        /// <summary>
        /// Splits on the first "-" anywhere in the label, so the text before "(" and the start date
        /// must not contain "-". For "Label (S - E)" it passes "S" and "E" to GetMOCCredits.
        /// </summary>
        private void MocDateChanged(string selectedMocDateRange)
        {
            if (!string.IsNullOrEmpty(selectedMocDateRange))
            {
                var temp1 = selectedMocDateRange.Substring(selectedMocDateRange.IndexOf("(") + 1);
                var temp2 = temp1.Substring(0, temp1.IndexOf("-")).Trim();

                var temp11 = selectedMocDateRange.Substring(selectedMocDateRange.IndexOf("-") + 1);
                var temp22 = temp11.Substring(0, temp11.IndexOf(")")).Trim();

                GetMOCCredits(temp2, temp22);
            }
           
        }

        /// <summary>
        /// Uses the item's specialty acronym and falls back to the profile's. With no acronym it
        /// skips the call and loads 0 credits. Errors show a short alert and are logged.
        /// </summary>
        private async void GetMOCCredits(string strStartDate, string strEndDate)
        {
            try
            {
                decimal creditCount = 0;
                var acronym = creditTracker.MOC.MOCItemSpecialtyAcronym != null ? creditTracker.MOC.MOCItemSpecialtyAcronym : creditTracker.MOC.MocProfile.SpecialtyAcronym;
                if (!string.IsNullOrEmpty(acronym))
                {
                    creditCount = await _mobileApi.GetMocCredits(acronym, strStartDate, strEndDate,
                                                                                        AppManager.Instance.AppName);
                }

                LoadMocCredits(creditCount);
            }
            catch (Exception e)
            {
                await Utility.ShortAlert(AppResource.SystemSomethingWrongMessage);
				e.AnalyticsLogError("Error while fetching MOC credits");
            }
        }
        #endregion

        #region "Buttons"

        /// <summary>
        /// Bound to the transcript button and runs ClickTranscript.
        /// </summary>
        public Command btn_Transcript_Clicked { get; }

        /// <summary>
        /// The static Constants.MocTranscriptGestureTap flag ignores taps while a navigation is in
        /// progress. Because it is static, the guard is shared by every instance.
        /// </summary>
        private async Task ClickTranscript(object obj)
        {
            if (Constants.MocTranscriptGestureTap == true)
            {
                return;
            }
            Constants.MocTranscriptGestureTap = true;
            await Utility.ShowLoadingPage();
            await Shell.Current.GoToAsync("TrackerTranscriptPage");
            await Utility.HideLoadingPage();

            Constants.MocTranscriptGestureTap = false;
        }

        public Command AddOtherCreditsCommand { get; }

        /// <summary>
        /// Nothing happens without a selected state. The state id travels to the add-credits page
        /// as a route query value.
        /// </summary>
        private async Task ClickAddOtherCredits(object obj)
        {
            if (CmeSelectedState == null) { return; }

            await Shell.Current.GoToAsync($"TrackerAddOtherCreditsPage?stateId={CmeSelectedState.StateId}");
        }

        public Command btn_EditCMECEProfile_Clicked { get; }

        private async Task ClickEditCMECEProfile(object obj)
        {
            // Navigates to the CME/CE profile editor without any parameters.
            await Shell.Current.GoToAsync($"TrackerEditCMECEProfilePage");
        }


        public Command btn_EditMOCProfile_Clicked { get; }

        /// <summary>
        /// Guarded by the static MocEditGestureTap flag. It fetches the MOC profile, then passes it
        /// as JSON together with the certification cycle years in the route query.
        /// </summary>
        private async Task ClickEditMOCProfile(object obj)
        {
            if (Constants.MocEditGestureTap == true)
            {
                return;
            }
            Constants.MocEditGestureTap = true;
            await Utility.ShowLoadingPage();
            var mocProfile = await _mobileApi.GetMOCProfile();
            await Shell.Current.GoToAsync($"TrackerEditMOCProfilePage?MOCDataKey={JsonConvert.SerializeObject(mocProfile)}&" +
                                          $"CycleYears={ creditTracker.MOC.MOCDataSheet.CertificationCycleyears}");
            await Utility.HideLoadingPage();
            Constants.MocEditGestureTap = false;
        }
        #endregion

        //Checks whether the licensed states API returns any states.
        public async Task<bool> IsOtherCreditsCmeEnabled()
        {
            // Returns true only when the licensed-states call gives a non-null, non-empty list.
            // Initialize stores the result in OtherCreditsCmeIsEnabled.
            var resultValue = await _mobileApi.GetProfileStatesOfLicensures();
            if (resultValue != null && resultValue.Count > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// setup query string variable here to check if we need to refresh the Tracker Page
        /// </summary>
        /// <param name="query"></param>
        public void ApplyQueryAttributes(IDictionary<string, string> query)
        {
            // Convert.ToBoolean accepts "true" or "false" in any letter case. Other text throws
            // and is logged. A true value sets ReInitializePage and starts Initialize on a pool
            // thread without waiting.
            try
            {
                if (query != null)
                {
                    if (query.ContainsKey("IsRefreshNeeded"))
                    {
                        var isRefreshNeeded = query["IsRefreshNeeded"];
                        if (!string.IsNullOrEmpty(isRefreshNeeded))
                        {
                            ReInitializePage = Convert.ToBoolean(isRefreshNeeded);
                            if (ReInitializePage)
                            {
                                Task.Run(async () =>
                                {
                                    await Initialize();
                                });
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                ex.AnalyticsLogError("Error while applying Filter Attributes Tracker.");

            }
        }
    }
}
