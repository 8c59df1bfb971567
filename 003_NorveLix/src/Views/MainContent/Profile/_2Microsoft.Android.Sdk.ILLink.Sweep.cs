/*
 * Builds one answer row on the page: a two-column grid holding a toggle bound to IsSelected, an
 * empty label laid over both columns, and an HTML label showing AnswerText. Tapping anywhere on
 * the grid calls EvaluationAnswerView_SelectionChanged. The bindings set no source here, so the
 * grid's BindingContext must come from whatever hosts the returned view.
 */
namespace NorveLix.Views.MainContent.Profile
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using Xamarin.Forms;
    using Xamarin.Forms.Internals;
    
    
    public partial class CDTestingIssuePage : global::Xamarin.Forms.ContentPage
    {
        private object CreateEvaluationAnswerView() {
            // Each call makes a new name scope and attaches it to the grid, so several rows built
            // by this method can each register the same grid name without clashing.
            Xamarin.Forms.Internals.INameScope __namescope = new Xamarin.Forms.Internals.NameScope();
            Xamarin.Forms.TapGestureRecognizer EvaluationAnswerView_SelectionChangedMessageTapGestureRecognizer1 = new Xamarin.Forms.TapGestureRecognizer();
            Xamarin.Forms.Grid EvaluationAnswerViewInnerGridName = new Xamarin.Forms.Grid();
            Syncfusion.XForms.Buttons.SfRadioButton Messagetoggle = new Syncfusion.XForms.Buttons.SfRadioButton();
            Xamarin.Forms.Label MessageLabel = new Xamarin.Forms.Label();
            Xamarin.Forms.Label OpenMessage = new Xamarin.Forms.Label();
            Xamarin.Forms.Internals.NameScope.SetNameScope(EvaluationAnswerViewInnerGridName, __namescope);
            __namescope.RegisterName("EvaluationAnswerViewInnerGridName", EvaluationAnswerViewInnerGridName);
            EvaluationAnswerViewInnerGridName.StyleId = "EvaluationAnswerViewInnerGridName";
            EvaluationAnswerViewInnerGridName.ColumnSpacing = 0;
            // The first column is fixed at 40 units and the star column takes the rest. For
            // example, on a 360-wide grid with no column spacing, the text column gets 320.
            EvaluationAnswerViewInnerGridName.ColumnDefinitions.Add(new Xamarin.Forms.ColumnDefinition() {Width = new Xamarin.Forms.GridLength(40, Xamarin.Forms.GridUnitType.Absolute)});
            EvaluationAnswerViewInnerGridName.ColumnDefinitions.Add(new Xamarin.Forms.ColumnDefinition() {Width = new Xamarin.Forms.GridLength(1, Xamarin.Forms.GridUnitType.Star)});
            EvaluationAnswerViewInnerGridName.Margin = new Xamarin.Forms.Thickness(0, 0, 0, 0);
            EvaluationAnswerViewInnerGridName.Padding = new Xamarin.Forms.Thickness(0);
            EvaluationAnswerViewInnerGridName.VerticalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand;
            EvaluationAnswerViewInnerGridName.HorizontalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand;
            EvaluationAnswerViewInnerGridName.GestureRecognizers.Add(EvaluationAnswerView_SelectionChangedMessageTapGestureRecognizer1);
            // The recognizer sits on the grid itself, so a tap on any child that passes the
            // gesture through reaches the same handler as a tap on empty grid space.
            EvaluationAnswerView_SelectionChangedMessageTapGestureRecognizer1.Tapped += new System.EventHandler(this.EvaluationAnswerView_SelectionChanged);
            global::Xamarin.Forms.Grid.SetColumn(Messagetoggle, 0);
            Messagetoggle.FontSize = 10;
            
            // With TwoWay mode, checking the toggle writes IsSelected back to the bound item, and
            // a change to IsSelected in code updates the toggle.
            Messagetoggle.SetBinding(Syncfusion.XForms.Buttons.ToggleButton.IsCheckedProperty, new Xamarin.Forms.Binding() {Path = "IsSelected", Mode = Xamarin.Forms.BindingMode.TwoWay});
            
            Messagetoggle.HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Center;
            
            // The first colour applies in the light app theme and the second in the dark theme.
            // The same pair is used for the checked and unchecked states.
            Messagetoggle.SetAppThemeColor(Syncfusion.XForms.Buttons.ToggleButton.CheckedColorProperty, Xamarin.Forms.Color.FromHex("#086193"), Xamarin.Forms.Color.FromHex("#DBE8F3"));
            
            Messagetoggle.SetAppThemeColor(Syncfusion.XForms.Buttons.ToggleButton.UncheckedColorProperty, Xamarin.Forms.Color.FromHex("#086193"), Xamarin.Forms.Color.FromHex("#DBE8F3"));
            
            Messagetoggle.VerticalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand;
            Messagetoggle.HorizontalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand;
            global::Xamarin.Forms.Grid.SetColumn(MessageLabel, 0);
            MessageLabel.BackgroundColor = Xamarin.Forms.Color.FromHex("#00FFFFFF");
            // This empty label spans both columns and is added after the toggle, so it is drawn on
            // top of it across the whole row.
            global::Xamarin.Forms.Grid.SetColumnSpan(MessageLabel, 2);
            MessageLabel.VerticalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand;
            MessageLabel.HorizontalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand;
            MessageLabel.Text = "";
            global::Xamarin.Forms.Grid.SetColumn(OpenMessage, 1);
            OpenMessage.LineBreakMode = Xamarin.Forms.LineBreakMode.WordWrap;
            
            OpenMessage.SetBinding(Xamarin.Forms.Label.TextProperty, new Xamarin.Forms.Binding() {Path = "AnswerText"});
            
            // Light theme uses the first text colour and dark theme uses the second, so the answer
            // text follows the theme just like the toggle.
            OpenMessage.SetAppThemeColor(Xamarin.Forms.Label.TextColorProperty, Xamarin.Forms.Color.FromHex("#086193"), Xamarin.Forms.Color.FromHex("#FFFFFF"));
            
            OpenMessage.FontFamily = "AvenirLTStd-Roman";
            OpenMessage.FontSize = 14;
            // Only iOS gets 15 units of top padding. Every other platform uses zero.
            OpenMessage.Padding = Device.RuntimePlatform == Device.iOS ? new Xamarin.Forms.Thickness(0, 15, 0, 0) : new Xamarin.Forms.Thickness(0, 0, 0, 0);
            // AnswerText is rendered as HTML, so markup in the bound string formats the text
            // rather than appearing literally.
            OpenMessage.TextType = Xamarin.Forms.TextType.Html;
            OpenMessage.VerticalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand;
            OpenMessage.HorizontalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand;
            OpenMessage.HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Start;
            // The order in which children are added sets the drawing order: the toggle is drawn
            // first, then the overlay label, then the answer text on top in column 1.
            EvaluationAnswerViewInnerGridName.Children.Add(Messagetoggle);
            EvaluationAnswerViewInnerGridName.Children.Add(MessageLabel);
            EvaluationAnswerViewInnerGridName.Children.Add(OpenMessage);
            // The grid is returned typed only as object, so callers must cast it to use it as a
            // view.
            return EvaluationAnswerViewInnerGridName;
        }
    }
}
