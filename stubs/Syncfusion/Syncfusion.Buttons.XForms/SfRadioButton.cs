// Stand-in for Syncfusion.XForms.Buttons.SfRadioButton (Syncfusion.Buttons.XForms, licensed): a radio
// button that a tap checks but never unchecks.
namespace Syncfusion.XForms.Buttons
{
    /// <summary>
    /// A radio button: a tap checks it; it is unchecked by code or by its <see cref="SfRadioGroup"/>.
    /// </summary>
    public class SfRadioButton : ToggleButton
    {
        /// <summary>
        /// Checks the button; a tap on a checked radio button changes nothing.
        /// </summary>
        protected override void OnTapped(bool requested)
        {
            if (requested)
            {
                IsChecked = true;
            }
        }
    }
}
