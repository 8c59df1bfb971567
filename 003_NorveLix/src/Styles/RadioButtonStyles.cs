/*
 * Builds in code a resource dictionary that holds a shared radio group key and one keyed style for
 * Syncfusion radio buttons, giving them start alignment, theme-driven checked, unchecked and text
 * colors, and a fixed font.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace NorveLix.Styles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public class RadioButtonStyles : ResourceDictionary
    {
        public RadioButtonStyles ()
		{
            // A single SfRadioGroupKey instance is stored, so every radio button whose GroupKey
            // refers to "PaymentOptionGroup" shares the same object and joins one group, where
            // checking one button unchecks the others.
            this.Add("PaymentOptionGroup", new Syncfusion.XForms.Buttons.SfRadioGroupKey());

            this.Add("RadioButtonStyle", new Style(typeof(Syncfusion.XForms.Buttons.SfRadioButton))
            {
                Setters =
                {
                    new Setter
                    {
                        // The colors below use DynamicResource keys, so they follow runtime
                        // changes to the theme dictionary. The font size is written as 14d because
                        // the bindable property expects a double.
                        Property = Syncfusion.XForms.Buttons.ToggleButton.HorizontalTextAlignmentProperty,
                        Value = TextAlignment.Start
                    },
                    new Setter
                    {
                        Property = RadioButton.HorizontalOptionsProperty,
                        Value = LayoutOptions.Start
                    },
                    new Setter
                    {
                        Property = Syncfusion.XForms.Buttons.ToggleButton.CheckedColorProperty,
                        Value = new DynamicResource("PrimaryColor")
                    },
                    new Setter
                    {
                        Property = Syncfusion.XForms.Buttons.ToggleButton.TextColorProperty,
                        Value = new DynamicResource("Gray-900")
                    },
                    new Setter
                    {
                        Property = Syncfusion.XForms.Buttons.ToggleButton.FontSizeProperty,
                        Value = 14d
                    },
                    new Setter
                    {
                        Property = Syncfusion.XForms.Buttons.ToggleButton.UncheckedColorProperty,
                        Value = new DynamicResource("Gray-300")
                    },
                    new Setter
                    {
                        Property = Syncfusion.XForms.Buttons.ToggleButton.FontFamilyProperty,
                        Value = "Montserrat-SemiBold"
                    }
                }
            });
        }
    }
}
