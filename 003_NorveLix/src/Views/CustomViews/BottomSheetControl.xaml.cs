/*
 * A Xamarin.Forms bottom sheet that slides a content panel up over a dimmed backdrop and back down
 * again. It can be driven by the bindable Visible flag, by dragging the panel, or by taps. A
 * change to Visible runs OnValueChanged, which calls OpenSheet or CloseSheet. Those methods
 * animate the backdrop opacity and the vertical offsets, then assign Visible themselves so the
 * bound flag matches the sheet. When hidden, the panel sits SheetHeight + 60 below its resting
 * place and ParentLayout sits SheetHeight + 120 below its own.
 */
using NorveLix.Interfaces;
using NorveLix.Utils;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.CustomViews
{

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BottomSheetControl : ContentView
    {
        /// <summary>
        /// Defaults to 0. It is read as the distance the sheet hides below its open spot and as the
        /// basis for the drag threshold.
        /// </summary>
        public static BindableProperty SheetHeightProperty = BindableProperty.Create(nameof(SheetHeight), returnType: typeof(double), declaringType: typeof(BottomSheetControl), defaultValue: default(double), BindingMode.TwoWay);

        public static BindableProperty SheetContentProperty = BindableProperty.Create(nameof(SheetContent), returnType: typeof(View), declaringType: typeof(BottomSheetControl), defaultValue: default(View), BindingMode.TwoWay);
        /// <summary>
        /// Never assigned here, so it stays 0 and "open" means no translation at all.
        /// </summary>
        double openPosition;
        /// <summary>
        /// Holds the last TotalY seen while a pan is Running, so that the Completed branch can
        /// judge how far the finger dragged.
        /// </summary>
        double currentPosition;
        /// <summary>
        /// Shared length in milliseconds for every fade and slide.
        /// </summary>
        readonly uint duration = 250;
        public BottomSheetControl()
        {
            InitializeComponent();
        }
        protected override void OnBindingContextChanged()
        {
            try
            {
                base.OnBindingContextChanged();
                // Starts the sheet hidden below the screen. For example, SheetHeight 300 gives
                // offsets of 360 and 420, so SheetHeight must already be set when the binding
                // context changes.
                PanContainerRef.Content.TranslationY = SheetHeight + 60;
                ParentLayout.TranslationY = SheetHeight + 120;
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, and the same holds for every handler below.
                ex.AnalyticsLogError("Error while Binding Context Changed in Bottom Sheet Control.");
            }
        }

        public double SheetHeight
        {
            get { return (double)GetValue(SheetHeightProperty); }
            set
            {
                SetValue(SheetHeightProperty, value);
                OnPropertyChanged(nameof(SheetHeight));
            }
        }

        public View SheetContent
        {
            get { return (View)GetValue(SheetContentProperty); }
            set
            {
                SetValue(SheetContentProperty, value);
                OnPropertyChanged(nameof(SheetContent));
            }
        }


        public async void PanGestureRecognizer_PanUpdated(object sender, PanUpdatedEventArgs e)
        {
            try
            {
                if (e.StatusType == GestureStatus.Running)
                {
                    currentPosition = e.TotalY;
                    // Only downward drags (positive TotalY) move the sheet, so it cannot be pulled
                    // above its open spot. Upward values are still recorded in currentPosition.
                    if (e.TotalY > 0)
                    {
                        PanContainerRef.Content.TranslationY = openPosition + e.TotalY;
                        ParentLayout.TranslationY = openPosition + e.TotalY;
                    }
                }
                else if (e.StatusType == GestureStatus.Completed)
                {
                    // With SheetHeight 400 the threshold is 220: releasing after a 200 drag snaps
                    // the sheet back open, while 250 closes it. Any upward drag ends with it
                    // reopening.
                    var threshold = SheetHeight * 0.55;
                    if (currentPosition < threshold)
                        await OpenSheet();
                    else
                        await CloseSheet();
                }
            }
            catch (Exception ex)
            {
                ex.AnalyticsLogError("Error while Pan Gesture Pan Updated in Bottom Sheet Control.");
            }
        }

        public async Task OpenSheet()
        {
            try
            {
                // Dismisses the soft keyboard before the sheet animates in.
                DependencyService.Get<IKeyboardHelper>().HideKeyboard();
                // Open Sheet
                await Task.WhenAll(Backdrop.FadeTo(0.4, duration), Sheet.TranslateTo(0, openPosition, duration, Easing.SinIn), ParentLayout.TranslateTo(0, openPosition, duration, Easing.SinIn));
                // Make the Background interactable to tap event to close the Bottom Sheet
                // Make the Sheet visible
                PanContainerRef.VerticalOptions = LayoutOptions.End;
                ParentLayout.VerticalOptions = LayoutOptions.End;
                // The layout is shown only after the slide has finished, while CloseSheet hides it
                // again.
                ParentLayout.IsVisible = true;
                // Lets the sheet and backdrop take touches again, since CloseSheet made them
                // ignore input.
                BottomSheetRef.InputTransparent = Backdrop.InputTransparent = false;
                // Setting the flag here keeps a gesture-started open in step with whatever is
                // bound to Visible.
                Visible = true;

            }
            catch (Exception ex)
            {
                ex.AnalyticsLogError("Error while opening sheet in Bottom Sheet Control.");
            }
        }

        /// <summary>
        /// Does nothing while the sheet is closed. Showing the keyboard pins ParentLayout to the
        /// top, and hiding it pins it back to the bottom. Both cases reset the offsets to 0 without
        /// awaiting the animations.
        /// </summary>
        public void AdjustSheet(bool isKeyboardShowing)
        {
            if (Visible)
            {
                if (isKeyboardShowing)
                {
                    ParentLayout.VerticalOptions = LayoutOptions.Start;
                    PanContainerRef.Content.TranslateTo(0, 0, duration, Easing.SinIn);
                    ParentLayout.TranslateTo(0, 0, duration, Easing.SinIn);
                }
                else
                {
                    ParentLayout.VerticalOptions = LayoutOptions.End;
                    PanContainerRef.Content.TranslateTo(0, 0, duration, Easing.SinIn);
                    ParentLayout.TranslateTo(0, 0, duration, Easing.SinIn);
                }
            }
        }

        public async Task CloseSheet()
        {
            try
            {
                // translate Background and Sheet to hide them
                await Task.WhenAll(Backdrop.FadeTo(0, duration), PanContainerRef.Content.TranslateTo(0, SheetHeight + 60, duration, Easing.SinIn), ParentLayout.TranslateTo(0, SheetHeight + 120, duration, Easing.SinIn));
                PanContainerRef.VerticalOptions = LayoutOptions.End;
                ParentLayout.VerticalOptions = LayoutOptions.End;
                // Hidden only after the slide-out has finished, so the animation stays visible.
                ParentLayout.IsVisible = false;
                // make it non-interactable for NOT to receive tap
                BottomSheetRef.InputTransparent = Backdrop.InputTransparent = true;
                // Clears the bound flag after a close, whichever path started it.
                Visible = false;
            }
            catch (Exception ex)
            {
                ex.AnalyticsLogError("Error while closing sheet in Bottom Sheet Control.");
            }
        }

        /// <summary>
        /// Tapping here simply closes the sheet, the same as CancelTapped.
        /// </summary>
        async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            try
            {
                await CloseSheet();
            }
            catch (Exception ex)
            {
                ex.AnalyticsLogError("Error while Tap Gesture Tapped in Bottom Sheet Control.");
            }
        }

        async void CancelTapped(object sender, EventArgs e)
        {
            try
            {
                await CloseSheet();
            }
            catch (Exception ex)
            {
                ex.AnalyticsLogError("Error while Cancel Tapped in Bottom Sheet Control.");
            }
        }

        public bool Visible
        {
            get { return (bool)GetValue(VisibleProperty); }
            set
            {
                SetValue(VisibleProperty, value);
                OnPropertyChanged(nameof(Visible));
            }
        }

        public static readonly BindableProperty VisibleProperty =
       BindableProperty.Create(nameof(Visible),
                               typeof(bool),
                               typeof(BottomSheetControl),
                               false,
                               BindingMode.TwoWay, propertyChanged: OnValueChanged);

        /// <summary>
        /// Property-changed callback for Visible: true runs OpenSheet, false runs CloseSheet.
        /// Failures inside those methods are caught and logged there.
        /// </summary>
        private static async void OnValueChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var panningLayout = (BottomSheetControl)bindable;

            if (panningLayout != null)
            {
                if ((bool)newValue)
                    await panningLayout.OpenSheet();
                else
                    await panningLayout.CloseSheet();
            }
        }
    }
}
