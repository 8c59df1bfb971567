using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
namespace NorveLix.Views.MainContent.Profile {
    [XamlCompilation (XamlCompilationOptions.Compile)]
    [global::Xamarin.Forms.Xaml.XamlFilePathAttribute("Views\\MainContent\\Profile\\CDTestingIssuePage.xaml")]
    public partial class CDTestingIssuePage : global::Xamarin.Forms.ContentPage {
    }
}
