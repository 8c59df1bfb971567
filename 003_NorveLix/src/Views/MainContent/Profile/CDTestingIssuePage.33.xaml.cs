/*
 * Builds, in code, the row template for a list of answer choices on a XAML-compiled page. Each row
 * is a grid with a 40-unit radio button column, bound two-way to IsSelected, and a star column
 * showing AnswerText as HTML. A converter sets the row height, and a tap anywhere on the grid
 * raises the page's selection handler.
 */
using Syncfusion.ListView.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.MainContent.Profile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CDTestingIssuePage : ContentPage
    {
        public CDTestingIssuePage()
        {
            InitializeComponent();
        }

		/// <summary>
		/// The factory lambda runs each time a row is created, so every row gets its own grid, name
		/// scope, tap recognizer and bindings.
		/// </summary>
		DataTemplate LoadDataTemplate() 
			=> 
			new DataTemplate(() => 
			{ 
				var grid = new Grid {
						ColumnSpacing = 0, 
						ColumnDefinitions = { 
							new ColumnDefinition { Width = 40 }, 
							new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star) } }, 
						Margin = new Thickness (0, 0, 0, 0), 
						Padding = new Thickness (0), 
						VerticalOptions = LayoutOptions.FillAndExpand, 
						HorizontalOptions = LayoutOptions.FillAndExpand
					};
				// A fresh name scope per grid lets every row register the same name without
				// clashing.
				NameScope.SetNameScope (grid, new NameScope ());
				NameScope.GetNameScope (grid).RegisterName ("EvaluationAnswerViewInnerGridName", grid);
				if (grid.StyleId == null) 
					grid.StyleId = "EvaluationAnswerViewInnerGridName";
				// Falls back to the application's resources when the page lacks the key; that
				// indexer throws if neither dictionary has it.
				if (!Resources.TryGetValue ("AnswerViewInnerGridLabelHeightConverter", out var heightConverter))
					heightConverter = Application.Current.Resources ["AnswerViewInnerGridLabelHeightConverter"];
				// Path "." with the grid as Source hands the grid itself, not the row's item, to
				// the converter that yields HeightRequest.
				grid.SetBinding (
					VisualElement.HeightRequestProperty, 
					new Binding (
						".", 
						BindingMode.Default,
						(IValueConverter) heightConverter, 
						grid)
				);
				var tapGestureRecognizer = new TapGestureRecognizer();
				tapGestureRecognizer.Tapped += EvaluationAnswerView_SelectionChanged;
				grid.GestureRecognizers.Add(tapGestureRecognizer);
				var radioButton = new Syncfusion.XForms.Buttons.SfRadioButton { 
						HorizontalTextAlignment = TextAlignment.Center, 
						VerticalOptions = LayoutOptions.FillAndExpand,
						HorizontalOptions  = LayoutOptions.FillAndExpand, 
						FontSize = 10
					};
				radioButton.SetBinding (Syncfusion.XForms.Buttons.ToggleButton.IsCheckedProperty, new Binding ("IsSelected", BindingMode.TwoWay));
				// The first color is used in the light theme, the second in dark.
				radioButton.SetAppThemeColor (Syncfusion.XForms.Buttons.ToggleButton.CheckedColorProperty, Color.FromHex ("#086193"), Color.FromHex ("#DBE8F3"));
				radioButton.SetAppThemeColor (Syncfusion.XForms.Buttons.ToggleButton.UncheckedColorProperty, Color.FromHex ("#086193"), Color.FromHex ("#DBE8F3"));
				grid.Children.Add (radioButton, 0, 0);
				// Spans both columns (left 0, right 2) in row 0; it is added before answerLabel,
				// so the answer text draws above it.
				grid.Children.Add ( 
					new Label { 
						VerticalOptions = LayoutOptions.FillAndExpand, 
						HorizontalOptions = LayoutOptions.FillAndExpand, 
						BackgroundColor = Color.Transparent, 
						Text = "", 
					}, 
					0, 2, 0, 1
				);
				var answerLabel = new Label { 
						HorizontalOptions = LayoutOptions.FillAndExpand, 
						VerticalOptions = LayoutOptions.FillAndExpand, 
						HorizontalTextAlignment = TextAlignment.Start, 
						LineBreakMode = LineBreakMode.WordWrap, 
						FontFamily = "AvenirLTStd-Roman", 
						FontSize = 14, 
						Padding = new OnPlatform<Thickness> { Android = new Thickness (0), iOS = new Thickness (0), Default = new Thickness (0, 6, 0, 0) }, 
						TextType = TextType.Html
					};
				answerLabel.SetBinding (Label.TextProperty, new Binding ("AnswerText"));
				answerLabel.SetAppThemeColor (Label.TextColorProperty, Color.FromHex ("#086193"), Color.FromHex ("#FFFFFF"));
				grid.Children.Add (answerLabel, 1, 0);
				return grid; 
			});
    }
}
