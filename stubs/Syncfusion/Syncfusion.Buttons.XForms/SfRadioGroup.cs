// Stand-in for Syncfusion.XForms.Buttons.SfRadioGroup and SfRadioGroupKey (Syncfusion.Buttons.XForms,
// licensed): a stack of radio buttons of which at most one is checked.
using Xamarin.Forms;

namespace Syncfusion.XForms.Buttons
{
    /// <summary>
    /// A key object naming a group of radio buttons; the app keeps it as a resource.
    /// </summary>
    public class SfRadioGroupKey
    {
    }

    /// <summary>
    /// A vertical stack whose <see cref="SfRadioButton"/> children are exclusive: checking one unchecks
    /// the others.
    /// </summary>
    public class SfRadioGroup : StackLayout
    {
        /// <summary>
        /// Starts watching a radio button added to the group.
        /// </summary>
        protected override void OnChildAdded(Element child)
        {
            base.OnChildAdded(child);
            if (child is SfRadioButton radioButton)
            {
                radioButton.StateChanged += OnRadioButtonStateChanged;
            }
        }

        /// <summary>
        /// Stops watching a radio button taken out of the group.
        /// </summary>
        protected override void OnChildRemoved(Element child, int oldLogicalIndex)
        {
            base.OnChildRemoved(child, oldLogicalIndex);
            if (child is SfRadioButton radioButton)
            {
                radioButton.StateChanged -= OnRadioButtonStateChanged;
            }
        }

        private void OnRadioButtonStateChanged(object sender, StateChangedEventArgs e)
        {
            if (e.IsChecked != true)
            {
                return;
            }

            foreach (var child in Children)
            {
                if (child != sender && child is SfRadioButton other && other.IsChecked == true)
                {
                    other.IsChecked = false;
                }
            }
        }
    }
}
