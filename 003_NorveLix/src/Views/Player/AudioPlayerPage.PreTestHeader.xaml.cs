/*
 * Builds the data template for a pretest header: a grid with a fixed "Pretest" title above a label
 * bound to the page's view model, both recolored for light and dark themes.
 */
using Xamarin.Forms;

namespace NorveLix.Views.Player
{
	public partial class AudioPlayerPage : ContentPage
	{
		private DataTemplate CreatePreTestHeaderTemplate()
		{
			// The factory runs each time the template is inflated, so every header gets its own
			// controls.
			return new DataTemplate(() =>
			{
				var grid = new Grid { MinimumHeightRequest = 100 };
				var stack = new StackLayout();

				var pretestLabel = new Label
				{
					Padding = new Thickness(10, 10, 10, 0),
					FontFamily = "AvenirHeavy",
					FontSize = 17,
					Text = "Pretest"
				};
				pretestLabel.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#086193"), Color.FromHex("#F6F6F6"));
				stack.Children.Add(pretestLabel);

				var headerLabel = new Label
				{
					Padding = new Thickness(10, 5, 0, 20),
					FontFamily = "AvenirMedium",
					FontSize = 16
				};
				// The source is set explicitly, so the text ignores the header's own binding
				// context.
				headerLabel.SetBinding(Label.TextProperty, new Binding("PreTestHeaderText", source: PlayerPageViewModel));
				headerLabel.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#086193"), Color.FromHex("#F6F6F6"));
				stack.Children.Add(headerLabel);

				grid.Children.Add(stack);
				return grid;
			});
		}
	}
}
