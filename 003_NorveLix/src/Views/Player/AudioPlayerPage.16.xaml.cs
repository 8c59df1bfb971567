namespace NorveLix.Views.Player {
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class AudioPlayerPage : global::Xamarin.Forms.ContentPage {
    }
}
