using NorveLix.Models;
using NorveLix.Utils;
using ApiSDK.Resources;
using NorveLix.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;

namespace NorveLix.Views.Player
{
  public partial class AudioPlayerPage : ContentPage
  {

  }
}
