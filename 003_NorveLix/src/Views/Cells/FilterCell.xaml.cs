/*
 * Displays one filter option as a list cell: its name, plus either an on/off switch (Select cells)
 * or a forward image with an edited marker (MultiSelect cells). All values come from the
 * FIlterModel in Model. OnBindingContextChanged copies the model's name, and the flag that matches
 * its type, into the cell's bindable properties. When the user flips the switch,
 * SfSwitch_StateChanged writes the new value back into the matching model field and passes the
 * model to SwitchCommand. A FilterPageViewModel message can toggle the switch from outside, and
 * the _switchingBack flag makes the next StateChanged skip that write and the command.
 */
using System;
using NorveLix.Models;
using NorveLix.Services;
using NorveLix.Utils;
using NorveLix.ViewModels.Library.FilterandSort;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.Cells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FilterCell : ViewCell
    {
        /// <summary>
        /// Model is read when the binding context changes and written by the switch handler, so it
        /// needs a value before the context arrives.
        /// </summary>
        public static readonly BindableProperty ModelProperty =
            BindableProperty.Create(nameof(Model), typeof(FIlterModel), typeof(FilterCell), null, BindingMode.OneWay);
        public FIlterModel Model
        {
            get => (FIlterModel)GetValue(ModelProperty);
            set => SetValue(ModelProperty, value);
        }

        public static readonly BindableProperty NameProperty =
            BindableProperty.Create(nameof(Name), typeof(string), typeof(FilterCell), null, BindingMode.OneWay);
        public string Name
        {
            get => (string)GetValue(NameProperty);
            set => SetValue(NameProperty, value);
        }

        public static readonly BindableProperty IsCellEditedImgVisibleProperty =
            BindableProperty.Create(nameof(IsCellEditedImgVisible), typeof(bool), typeof(FilterCell), null, BindingMode.OneWay);
        public bool IsCellEditedImgVisible
        {
            get => (bool)GetValue(IsCellEditedImgVisibleProperty);
            set => SetValue(IsCellEditedImgVisibleProperty, value);
        }

        public static readonly BindableProperty IsForwardImgVisibleProperty =
            BindableProperty.Create(nameof(IsForwardImgVisible), typeof(bool), typeof(FilterCell), null, BindingMode.OneWay);
        public bool IsForwardImgVisible
        {
            get => (bool)GetValue(IsForwardImgVisibleProperty);
            set => SetValue(IsForwardImgVisibleProperty, value);
        }

        /// <summary>
        /// The code uses this as the switch's on/off value, not as whether it can be used. It is
        /// loaded from a model flag and inverted by the message handler.
        /// </summary>
        public static readonly BindableProperty IsSwitchEnabledProperty =
            BindableProperty.Create(nameof(IsSwitchEnabled), typeof(bool), typeof(FilterCell), null, BindingMode.OneWay);
        public bool IsSwitchEnabled
        {
            get => (bool)GetValue(IsSwitchEnabledProperty);
            set => SetValue(IsSwitchEnabledProperty, value);
        }

        public static readonly BindableProperty IsSwitchViewVisibleProperty =
            BindableProperty.Create(nameof(IsSwitchViewVisible), typeof(bool), typeof(FilterCell), null, BindingMode.OneWay);
        public bool IsSwitchViewVisible
        {
            get => (bool)GetValue(IsSwitchViewVisibleProperty);
            set => SetValue(IsSwitchViewVisibleProperty, value);
        }

        /// <summary>
        /// Runs after each user-driven switch change, with the updated model. If it is unbound, the
        /// Execute call throws and the catch logs the error.
        /// </summary>
        public static readonly BindableProperty SwitchCommandProperty =
            BindableProperty.Create(nameof(SwitchCommand), typeof(Command), typeof(FilterCell), null, BindingMode.OneWay);
        public Command SwitchCommand
        {
            get => (Command)GetValue(SwitchCommandProperty);
            set => SetValue(SwitchCommandProperty, value);
        }

        public static readonly BindableProperty SelectedBackgroundColorProperty =
            BindableProperty.Create(nameof(SelectedBackgroundColor), typeof(Color), typeof(FilterCell), Color.Default,
                                    BindingMode.OneWay);
        public Color SelectedBackgroundColor
        {
            get => (Color)GetValue(SelectedBackgroundColorProperty);
            set => SetValue(SelectedBackgroundColorProperty, value);
        }

        /// <summary>
        /// True while the switch is being turned back by the locked-filters message.
        /// </summary>
        bool _switchingBack;

        public FilterCell()
        {
            InitializeComponent();
            // Each cell subscribes on its own, so every cell receives every message. That is why
            // the handler compares types. A null Model throws here and is logged.
            MessagingCenter.Subscribe<FilterPageViewModel, FIlterModel>(this, Constants.kFIlterCellSwitchOnOffIdentifier, async (sender, arg) =>
            {
                try
                {
                    // For example, a message carrying a FilterLock model inverts only the cell
                    // whose Model.type is FilterLock. All other cells ignore it.
                    if (Model.type == arg.type)
                    {
                        // This toggles rather than sets, so two messages restore the original
                        // state. The change reaches the switch through its IsOn binding; the
                        // StateChanged it raises is skipped, or SwitchCommand would send this
                        // message again without end.
                        _switchingBack = true;
                        IsSwitchEnabled = !IsSwitchEnabled;
                    }
                }
                catch (Exception ex)
                {
                    ex.AnalyticsLogError("Error while hadling Filter Cell switch on off.");
                }
            });
        }

        protected override void OnBindingContextChanged()
        {
            // Only a non-null context is handled. Clearing the context resets nothing and skips
            // the base call.
            if (BindingContext != null)
            {
                if (Model != null)
                {
                    Name = Model.name;
                    // Select shows the switch and MultiSelect shows the forward image. Any other
                    // cellType shows neither.
                    IsSwitchViewVisible = Model.cellType == FilterCellType.Select;
                    IsForwardImgVisible = Model.cellType == FilterCellType.MultiSelect;
                    if (Model.cellType == FilterCellType.MultiSelect)
                    {
                        IsCellEditedImgVisible = Model.isEdited;
                        // MultiSelect cells have no switch value, so it is forced off. The edited
                        // marker mirrors model.isEdited.
                        IsSwitchEnabled = false;
                    }
                    else
                    {
                        // Each switch-type filter keeps its state in a different model field.
                        // Types not listed leave IsSwitchEnabled at its previous value.
                        switch (Model.type)
                        {
                            case ApiSDK.MyLibrary.SearchFields.FilterLock:
                                IsSwitchEnabled = Model.isLockEnable;
                                break;
                            case ApiSDK.MyLibrary.SearchFields.ShowZeroCredits:
                                IsSwitchEnabled = Model.isHideCourcesEnabled;
                                break;
                            case ApiSDK.MyLibrary.SearchFields.ContentType:
                                IsSwitchEnabled = Model.isFreeContent;
                                break;
                            default:
                                break;
                        }
                        IsCellEditedImgVisible = false;
                    }
                }
                base.OnBindingContextChanged();
            }
        }

        //To handle toggle switch state changes.To update the value of the view model accordingly.
        void SfSwitch_StateChanged(object sender, Syncfusion.XForms.Buttons.SwitchStateChangedEventArgs e)
        {
            try
            {
                // Trace: a message inverts the switch from true to false and sets the flag. The
                // resulting StateChanged clears the flag and returns. The user's next flip then
                // goes through normally.
                if (_switchingBack)
                {
                    _switchingBack = false;
                    return;
                }
                var model = Model;
                // The field chosen here matches the one read in OnBindingContextChanged, so a
                // value written here is shown again when the context is rebound. If e.NewValue is
                // null, .Value throws and the error is logged.
                switch (model.type)
                {
                    case ApiSDK.MyLibrary.SearchFields.ShowZeroCredits:
                        model.isHideCourcesEnabled = e.NewValue.Value;
                        break;
                    case ApiSDK.MyLibrary.SearchFields.FilterLock:
                        model.isLockEnable = e.NewValue.Value;
                        break;
                    case ApiSDK.MyLibrary.SearchFields.ContentType:
                        model.isFreeContent = e.NewValue.Value;
                        break;
                    default:
                        break;
                }
                // The command runs for every type, including the default case, where the model is
                // passed on unchanged.
                SwitchCommand.Execute(model);
            }
            catch (Exception ex)
            {
                ex.AnalyticsLogError("Error while hadling Filter Cell switch state changed.");
            }
        }

        /// <summary>
        /// The subscription is removed only when the cell is finalized. Until then, messages can
        /// still reach this instance.
        /// </summary>
        ~FilterCell() => MessagingCenter.Unsubscribe<FilterPageViewModel, FIlterModel>(this, Constants.kFIlterCellSwitchOnOffIdentifier);
    }
}
