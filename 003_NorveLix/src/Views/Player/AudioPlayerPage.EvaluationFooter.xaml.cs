/*
 * Builds the audio player page's evaluation footer in code as a grid holding one outlined Submit
 * button. The template's factory builds new controls each time it is inflated. The button's
 * command binds to the inherited binding context, and its visibility binds to the page element
 * named PlayerPageViewModel.
 */
using Xamarin.Forms;
using NorveLix.Services;
using NorveLix.ViewModels;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using NorveLix.Models;
using NorveLix.Utils;

namespace NorveLix.Views.Player
{
    public partial class AudioPlayerPage : ContentPage
    {
        private DataTemplate CreateEvaluationFooterTemplate()
        {
            // Passing the method as the factory means each inflation builds new controls.
            return new DataTemplate(LoadEvaluationFooter);
        }

        private object LoadEvaluationFooter()
        {
            // A fully transparent background leaves only the themed border and text visible.
            var submitButton = new Button
            {
                BackgroundColor = new Color(1d, 1d, 1d, 0d),
                BorderWidth = 2d,
                CornerRadius = 10,
                FontFamily = "AvenirHeavy",
                FontSize = 16d,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Text = "Submit",
                TextTransform = TextTransform.None,
                StyleId = "EvaluationSubmitBtn"
            };
            submitButton.SetAppThemeColor(Button.BorderColorProperty, Color.FromHex("#0083CA"), Color.FromHex("#DBE8F3"));
            // With no explicit source, this resolves against whatever binding context the footer
            // inherits.
            submitButton.SetBinding(Button.CommandProperty, "SubmitEvaluation");
            // The explicit source makes visibility follow the named element, not the inherited
            // context.
            submitButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsEvaluationFooterVisible", source: this.FindByName<object>("PlayerPageViewModel")));
            submitButton.SetAppThemeColor(Button.TextColorProperty, Color.FromHex("#0083CA"), Color.FromHex("#F6F6F6"));

            var footerGrid = new Grid
            {
                Margin = new Thickness(15d, 10d, 15d, 25d),
                HeightRequest = 50d,
                VerticalOptions = LayoutOptions.EndAndExpand
            };

            // Each footer gets its own scope, so registering the same name on every inflation
            // cannot collide.
            var nameScope = new NameScope();
            NameScope.SetNameScope(footerGrid, nameScope);
            ((INameScope)nameScope).RegisterName("EvaluationSubmitBtn", submitButton);

            footerGrid.Children.Add(submitButton);
            return footerGrid;
        }
    }
}
