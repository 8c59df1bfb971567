namespace NorveLix.Views.MainContent.Profile
{
    [global::Xamarin.Forms.Xaml.XamlCompilation(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    [global::Xamarin.Forms.Xaml.XamlFilePathAttribute("Views\\MainContent\\Profile\\CDTestingIssuePage.xaml")]
    public partial class CDTestingIssuePage : global::Xamarin.Forms.ContentPage
    {
    }
}
