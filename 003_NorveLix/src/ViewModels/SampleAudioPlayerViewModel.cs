namespace NorveLix.ViewModels
{
    /// <summary>
    /// View model of the sample player page: the player's own view model (InitPlay with isSample loads the
    /// 90-second sample; PlaySampleAudio, PlaySampleIcon and CloseSample drive the page).
    /// </summary>
    public class SampleAudioPlayerViewModel : AudioPlayerPageViewModel
    {
    }
}
