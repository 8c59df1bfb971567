// Stand-in for Syncfusion.XForms.Buttons.SfCheckBox (Syncfusion.Buttons.XForms, licensed): a check box
// that a tap checks and unchecks.
namespace Syncfusion.XForms.Buttons
{
    /// <summary>
    /// A check box: each tap flips <see cref="ToggleButton.IsChecked"/>.
    /// </summary>
    public class SfCheckBox : ToggleButton
    {
    }
}
