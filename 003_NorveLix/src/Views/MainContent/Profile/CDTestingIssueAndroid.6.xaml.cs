/*
 * A Xamarin.Forms page whose content is defined in its XAML, compiled at build time; the
 * code-behind only builds that layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

using NorveLix.Views.MainContent.Global;
using NorveLix.Models;
using NorveLix.Misc;
using Syncfusion.SfRating.XForms;
using HtmlAgilityPack;

namespace NorveLix.Views.MainContent.Profile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CDTestingIssueAndroid : ContentPage
	{
		#region Constructors
		public CDTestingIssueAndroid()
		{
			// Builds the controls declared in the XAML; any element named there stays null until
			// this call has run.
			InitializeComponent();
		}
		#endregion
	}
}
