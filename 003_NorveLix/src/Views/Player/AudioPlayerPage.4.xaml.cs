using NorveLix.ViewModels.Player;
using Plugin.Connectivity;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using NorveLix.Utils;
using Xamarin.Essentials;
using Syncfusion.XForms.PopupLayout;
using NorveLix.Models.Player;
using static NorveLix.ViewModels.Player.PlayerPageViewModel;
using NorveLix.Helpers;
using NorveLix.Controls;
using Syncfusion.XForms.Pickers;
using NorveLix.Models.Accreditation;
using NorveLix.ViewModels.Common;
using NorveLix.Models.BelneLio;
using static NorveLix.Converters.Accreditation.EnumValueToDescriptionConverter;
using static NorveLix.Converters.Accreditation.EnumAccreditationCategoryValueToDescriptionConverter;
using static NorveLix.Views.Common.RootPage;
using NorveLix.Fonts;

namespace NorveLix.Views.Player
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AudioPlayerPage : ContentPage
	{
		public AudioPlayerPage()
		{
			InitializeComponent();
		}

		private DataTemplate CreatePreTestHeaderTemplate()
		{
			// The factory runs each time the template is instantiated, so every header gets its
			// own grid and labels rather than sharing views.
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
				// The first colour applies under the light theme and the second under the dark
				// theme, and it switches when the theme changes.
				pretestLabel.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#086193"), Color.FromHex("#F6F6F6"));
				stack.Children.Add(pretestLabel);

				var headerLabel = new Label
				{
					Padding = new Thickness(10, 5, 0, 20),
					FontFamily = "AvenirMedium",
					FontSize = 16
				};
				// The source is set explicitly, so the text follows PlayerPageViewModel and
				// ignores whatever BindingContext the template is given when it is used.
				headerLabel.SetBinding(Label.TextProperty, new Binding("PreTestHeaderText", source: PlayerPageViewModel));
				headerLabel.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#086193"), Color.FromHex("#F6F6F6"));
				stack.Children.Add(headerLabel);

				grid.Children.Add(stack);
				return grid;
			});
		}
	}
}
