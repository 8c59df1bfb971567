/*
 * Edits one state-of-licensure entry on a profile: a state picked from a combo box, a license ID
 * typed into an entry, and a reporting due date chosen from a date picker. Each user change is
 * written straight into the bound LicenseObj, which is flagged IsEdited and reported to the owner
 * through OnSelectCardItem as MoreInformation. The remove command reports the same object as
 * StatesRemove instead. The state list comes from the mobile API and is kept in a static cache
 * shared by every cell, and a dismiss message from the licensure page closes the open dropdown.
 */
using ApiSDK;
using ApiSDK.Tracker;
using NorveLix.Controls;
using NorveLix.Services;
using Syncfusion.DataSource.Extensions;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.Cells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StateOfLicensureForProfileViewCell : MyViewCell, INotifyPropertyChanged
    {
        /// <summary>
        /// Resolved once, when the type is first used, and shared by every cell.
        /// </summary>
        private static IMobileApi _mobileApi = App.ServiceProvider.GetService<IMobileApi>();
        public static readonly BindableProperty LicenseObjProperty = BindableProperty.Create(nameof(LicenseObj), typeof(StateOfLicensureForProfile), typeof(StateOfLicensureForProfileViewCell), null, BindingMode.OneWay);
        public StateOfLicensureForProfile LicenseObj { get => (StateOfLicensureForProfile)GetValue(LicenseObjProperty); set => SetValue(LicenseObjProperty, value); }
        /// <summary>
        /// Static cache shared by all cells, so the API is called only while it is null or empty.
        /// </summary>
        public static ObservableCollection<StateOfLicensure> StateNameComboList { get; set; }

        private ObservableCollection<StateOfLicensure> stateNameComboDataSource;
        public ObservableCollection<StateOfLicensure> StateNameComboDataSource
        {
            get => stateNameComboDataSource;
            set
            {
                stateNameComboDataSource = value;
                OnPropertyChanged("StateNameComboDataSource");
            }
        }
        private StateOfLicensure stateNameComboDataSourceSelectedItem;
        public StateOfLicensure StateNameComboDataSourceSelectedItem
        {
            get => stateNameComboDataSourceSelectedItem;
            set
            {
                stateNameComboDataSourceSelectedItem = value;
                OnPropertyChanged("StateNameComboDataSourceSelectedItem");
            }
        }

        private string stateLicenseId;

        public string StateLicenseId
        {
            get => stateLicenseId;
            set
            {
                stateLicenseId = value;
                OnPropertyChanged("StateLicenseId");
            }
        }

        private DateTime? stateReportingDueDate;

        public DateTime? StateReportingDueDate
        {
            get => stateReportingDueDate;
            set
            {
                stateReportingDueDate = value;
                OnPropertyChanged("StateReportingDueDate");
            }
        }
        private ICommand selectDateCommand;

        public ICommand SelectDateCommand
        {
            get => selectDateCommand;
            set
            {
                selectDateCommand = value;
                OnPropertyChanged("SelectDateCommand");
            }
        }
        private ICommand removeStatesCommand;

        public ICommand RemoveStatesCommand
        {
            get => removeStatesCommand;
            set
            {
                removeStatesCommand = value;
                OnPropertyChanged("RemoveStatesCommand");
            }
        }

        public event OnSelectCardViewItem OnSelectCardItem;
        public StateOfLicensureForProfileViewCell()
        {
            InitializeComponent();
            // The inner view binds to the cell itself, so the combo source, selected item, ID,
            // date and commands are read from these properties. The row's data arrives separately
            // through LicenseObj.
            View.BindingContext = this;
            // On OK the picked date is stored locally and copied into LicenseObj. A NewValue that
            // is not a DateTime becomes null through the as-cast.
            this.SelectDateDatepicker.OkButtonClicked += (s, e) =>
            {
                this.StateReportingDueDate = e.NewValue as DateTime?;
                LicenseObj.IsEdited = true;
                LicenseObj.ReportingDueDate = StateReportingDueDate;
                OnSelectCardItem(this, new MyCardEventArgs(this.LicenseObj, CardSelectionType.MoreInformation));
            };
            this.ComboBoxStateOfLicName.SelectionChanged += (s, e) =>
             {
                 var selectedItem = (StateOfLicensure)e.Value;
                 // Comparing abbreviations keeps a non-user selection from marking the entry
                 // edited. For example, when Initialize selects the item whose StateAbrv already
                 // equals LicenseObj's, nothing is written or reported.
                 if (selectedItem.StateAbrv != this.LicenseObj.StateAbrv)
                 {
                     LicenseObj.StateAbrv = selectedItem.StateAbrv; LicenseObj.StateName = selectedItem.StateName; LicenseObj.StateId = selectedItem.ID; LicenseObj.IsEdited = true;
                     OnSelectCardItem(this, new MyCardEventArgs(this.LicenseObj, CardSelectionType.MoreInformation));
                 }
             };
            this.StateLicenseIDEntryName.TextChanged += (s, e) =>
             {
                 // A text change that only repeats the stored ID, such as the value first bound
                 // into the entry, is ignored.
                 if (LicenseObj.StateLicenceId != e.NewTextValue)
                 {
                     LicenseObj.IsEdited = true; LicenseObj.StateLicenceId = e.NewTextValue;
                     OnSelectCardItem(this, new MyCardEventArgs(this.LicenseObj, CardSelectionType.MoreInformation));
                 }
             };
            SelectDateCommand = new Command((object parameter) =>
            {
                SelectDateDatepicker.IsOpen = true;
            });
            RemoveStatesCommand = new Command((object parameter) =>
            {
                OnSelectCardItem(this, new MyCardEventArgs(this.LicenseObj, CardSelectionType.StatesRemove));
            });
            // Loading runs only for a new entry whose LicenseObj is already set at construction.
            // It runs through Task.Run and is not awaited, so the constructor returns before the
            // list is loaded.
            if (LicenseObj != null && LicenseObj.IsNew)
            {
                Task.Run(async () =>
                {
                    await Initialize();
                });
            }
            // The page sends this message to close the state dropdown, for example before it
            // leaves or scrolls.
            MessagingCenter.Subscribe<MainContent.Profile.StatesofLicensurePage>(this, Constants.kDismissDropDowns, (sender) =>
            {
                ComboBoxStateOfLicName.IsDropDownOpen = false;
            });
        }
        /// <summary>
        /// Fills the shared cache if needed, then builds this cell's combo source and picks the
        /// selected state.
        /// </summary>
        private async Task Initialize()
        {
            if (StateNameComboList == null || StateNameComboList.Count == 0)
            {
                // States are sorted by StateName before caching, so every cell lists them
                // alphabetically.
                StateNameComboList = new ObservableCollection<StateOfLicensure>((await _mobileApi.GetAllStatesOfLicensure()).OrderBy(x => x.StateName));
            }
            StateNameComboDataSource = StateNameComboList.ToObservableCollection();
            if (LicenseObj != null)
            {
                // Matches on StateAbrv. When no state matches, the first state in alphabetical
                // order is selected instead.
                StateNameComboDataSourceSelectedItem = StateNameComboDataSource.Where(p => p.StateAbrv == LicenseObj.StateAbrv).FirstOrDefault();
                if (StateNameComboDataSourceSelectedItem == null)
                {
                    StateNameComboDataSourceSelectedItem = StateNameComboDataSource.FirstOrDefault();
                }
            }
        }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName supplies the caller's name when none is passed; the setters above pass
        /// their names explicitly.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Opens the same date picker as SelectDateCommand, for a tap gesture declared in the XAML.
        /// </summary>
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            this.SelectDateDatepicker.IsOpen = true;
        }


    }
}
