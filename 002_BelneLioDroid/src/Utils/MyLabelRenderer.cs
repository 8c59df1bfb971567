/*
 * Applies Android's uniform text auto-sizing to labels of the custom MyLabel type, using the
 * label's minimum size, maximum size and step granularity. The setting is applied when the
 * renderer attaches to a new element. It is applied again whenever one of those three properties
 * changes. Both paths need all three values to be positive; otherwise the label's sizing is left
 * unchanged.
 */
using System.ComponentModel;
using NorveLix.Controls;
using AndroidX.Core.Widget;
using Android.Content;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace BelneLio.Droid.Utils
{
    /// <summary>
    /// Defines the <see cref="MyLabelRenderer" />.
    /// </summary>
    internal class MyLabelRenderer : LabelRenderer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MyLabelRenderer"/> class.
        /// </summary>
        /// <param name="context">The context<see cref="Context"/>.</param>
        public MyLabelRenderer(Context context)
            : base(context)
        {
        }

        /// <summary>
        /// The OnElementChanged.
        /// </summary>
        /// <param name="e">The e<see cref="ElementChangedEventArgs{Label}"/>.</param>
        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            base.OnElementChanged(e);

            // Plain Labels and detach events, where NewElement is null, are skipped. The pattern
            // match binds the element to Label for the checks below.
            if (Control == null || e.NewElement == null || e.NewElement as MyLabel is not MyLabel Label)
            {
                 return;
            }

            if (Label.AutoSizeMaxTextSize > 0 && Label.AutoSizeMinTextSize > 0 && Label.AutoSizeStepGranularity > 0)
            {
                // The last argument, 2, is Android's TypedValue COMPLEX_UNIT_SP, so sizes are in
                // scale-independent pixels. For example, min 12, max 24 and step 2 let Android
                // choose 12, 14, … 24 sp.
                TextViewCompat.SetAutoSizeTextTypeUniformWithConfiguration(this.Control,
                    Label.AutoSizeMinTextSize,
                    Label.AutoSizeMaxTextSize,
                    Label.AutoSizeStepGranularity,
                    2);
            }
        }

        /// <summary>
        /// The OnElementPropertyChanged.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="PropertyChangedEventArgs"/>.</param>
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (Control == null)
            {
                return;
            }

            // Only changes to the three auto-size properties re-apply the setting. Other property
            // changes are left to the base renderer.
            if (e?.PropertyName == nameof(MyLabel.AutoSizeMaxTextSize) ||
                e?.PropertyName == nameof(MyLabel.AutoSizeMinTextSize) ||
                e?.PropertyName == nameof(MyLabel.AutoSizeStepGranularity))
            {
                var Label = Element as MyLabel;
                // Setting the values one by one raises three changes. The setting is applied only
                // once all three are positive, and each later change re-applies it with the
                // current values.
                if (Label.AutoSizeMaxTextSize > 0 && Label.AutoSizeMinTextSize > 0 && Label.AutoSizeStepGranularity > 0)
                {
                    TextViewCompat.SetAutoSizeTextTypeUniformWithConfiguration(this.Control,
                        Label.AutoSizeMinTextSize,
                        Label.AutoSizeMaxTextSize,
                        Label.AutoSizeStepGranularity,
                        2);
                }
            }
        }
    }
}
