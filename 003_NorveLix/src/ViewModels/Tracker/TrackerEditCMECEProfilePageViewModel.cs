namespace NorveLix.ViewModels.Tracker
{
    /// <summary>
    /// Page model of the states of licensure edited from the tracker: the profile's states of
    /// licensure page model, going back with the refresh flag so the tracker reloads after a save.
    /// </summary>
    public class TrackerEditCMECEProfilePageViewModel : StatesofLicensureViewModel
    {
        /// <summary>
        /// Marks the page as opened from the tracker.
        /// </summary>
        public TrackerEditCMECEProfilePageViewModel()
        {
            IsTrackerEditPage = true;
        }
    }
}
