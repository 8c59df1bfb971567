/*
 * Builds the row view for each pre-test answer and wraps it in a DataTemplate, so every bound
 * answer item gets its own fresh row. Each row is a two-column grid. A radio button in the 40-unit
 * first column is bound two-way to the item's IsSelected. An HTML label in the star-sized second
 * column shows the item as formatted by a converter from the page's resources. A tap recognizer on
 * the grid sends taps on the row to PretestAnswerView_SelectionChanged.
 */
using System;
using NorveLix.ViewModels.CDTesting;
using NorveLix.Views.MainContent.Views;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.TextInputLayout;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.MainContent.Profile
{
    public partial class CDTestingIssuePage : ContentPage
    {
        private object CreatePreTestAnswerView() {
            // A new recognizer is made on every call, so each row carries its own subscription to
            // the handler.
            var tap = new TapGestureRecognizer();
            tap.Tapped += PretestAnswerView_SelectionChanged;

            var stackItem = new Grid { 
                StyleId = "PreAnswerViewInnerGridName",
                ColumnDefinitions = {
                    new ColumnDefinition { Width = new GridLength( 40 ) },
                    new ColumnDefinition { Width = new GridLength( 1, GridUnitType.Star ) }
                },
                ColumnSpacing = 0,
                Margin          = new Thickness( 0, 0, 0, 0 ),
                Padding         = new Thickness( 0 ),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                GestureRecognizers = {
                    tap,
                } ,
            };
            
            var toggle = new SfRadioButton {
                FontSize        = 10,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetColumn( toggle, 0 );

            // No Source is set, so the binding resolves against the row's BindingContext, which is
            // the answer item. TwoWay writes the radio button's checked state back to IsSelected.
            toggle.SetBinding( ToggleButton.IsCheckedProperty, new Binding { 
                Path = "IsSelected", 
                Mode = BindingMode.TwoWay } );

            // SetAppThemeColor takes the light-theme color first and the dark-theme color second;
            // the checked and unchecked states below use the same pair.
            toggle.SetAppThemeColor( ToggleButton.CheckedColorProperty,
                Color.FromHex( "#086193" ),
                Color.FromHex( "#DBE8F3" ) );

            toggle.SetAppThemeColor( ToggleButton.UncheckedColorProperty,
                Color.FromHex( "#086193" ),
                Color.FromHex( "#DBE8F3" ) );

            stackItem.Children.Add( toggle );

            // An empty, transparent label that spans both columns, placed in the grid after the
            // radio button.
            var boxViewWrapper = new Label {
                VerticalOptions     = LayoutOptions.FillAndExpand,
                HorizontalOptions   = LayoutOptions.FillAndExpand,
                BackgroundColor     = Color.Transparent,
                Text                = ""
            };
            Grid.SetColumn( boxViewWrapper, 0 );
            Grid.SetColumnSpan( boxViewWrapper, 2 );

            stackItem.Children.Add( boxViewWrapper );

            // The top padding is 15 on iOS and 0 on every other platform.
            var label = new Label {
                HorizontalOptions       = LayoutOptions.FillAndExpand,
                VerticalOptions         = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Start,
                LineBreakMode           = LineBreakMode.WordWrap,
                FontFamily              = "AvenirMedium",
                FontSize                = 14,
                LineHeight              = 1.2,
                Padding                 = new Thickness( 0, Device.RuntimePlatform == Device.iOS ? 15 : 0, 0, 0 ),
                VerticalTextAlignment   = TextAlignment.Center
            };
            Grid.SetColumn( label, 1 );

            // Path "." hands the whole choice object to the converter.
            label.SetBinding( Label.TextProperty, new Binding {
                 Path        = ".",
                 Converter   = Resources[ "TestAnswerFormattingConverter" ] as Xamarin.Forms.IValueConverter
            } );

            label.SetAppThemeColor( Label.TextColorProperty,
                Color.FromHex( "#086193" ),
                Color.FromHex( "#FFFFFF" ) );

            // With TextType set to Html, the converter's output is rendered as HTML markup rather
            // than shown as literal text.
            label.TextType = TextType.Html;

            stackItem.Children.Add( label );


            return stackItem;
        }

        /// <summary>
        /// Template of the pre-test answer rows: one <see cref="CreatePreTestAnswerView"/> row per answer.
        /// </summary>
        private DataTemplate CreatePreTestAnswerItemTemplate()
        {
            // The template calls CreatePreTestAnswerView once per realized item; that method
            // returns object so it fits the DataTemplate constructor's Func<object>.
            return new DataTemplate(CreatePreTestAnswerView);
        }
    }
}
