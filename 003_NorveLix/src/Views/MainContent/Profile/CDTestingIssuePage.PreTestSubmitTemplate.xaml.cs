/*
 * Builds a data template whose instances are submit buttons tied to the pre-test state. The color
 * bindings read IsPreTestValid from each button's own binding context through converters. The
 * command, enabled state and visibility bind through the element named CDtestingPage to that
 * element's binding context. Converters are looked up in the page's resources first, then in the
 * application's.
 */
using NorveLix.Views.MainContent.Views;
using Xamarin.Forms;
using Xamarin.Essentials;
using Xamarin.Forms.Xaml;
using NorveLix.Utils;
using Syncfusion.XForms.Buttons;

namespace NorveLix.Views.MainContent.Profile {
        public partial class CDTestingIssuePage : ContentPage {

                private DataTemplate CreatePreTestSubmitButtonTemplate() {
                        return new DataTemplate(() => {
                                // This lookup runs each time the template creates a button, so
                                // every button binds to the same page element.
                                var pageReference = FindByName("CDtestingPage");

                                var preTestSubmitBtn = new SfButton {
                                        StyleId = "PreTestSubmitBtn",
                                        MinimumHeightRequest = 44d,
                                        Margin = new Thickness(10d, 10d, 10d, 20d),
                                        CornerRadius = new Thickness(10d),
                                        BorderWidth = 2d,
                                        Text = "SUBMIT"
                                };

                                // These bindings have no source, so they resolve against the
                                // binding context the button inherits rather than the page's.
                                preTestSubmitBtn.SetBinding(SfButton.BackgroundColorProperty,
                                        new Binding("IsPreTestValid", converter: FindConverter("PostTestButtonBackgroundColorConverter")));
                                preTestSubmitBtn.SetBinding(SfButton.BorderColorProperty,
                                        new Binding("IsPreTestValid", converter: FindConverter("TestBorderColorConverter")));
                                preTestSubmitBtn.SetBinding(SfButton.CommandProperty,
                                        new Binding("BindingContext.SubmitPreTest", source: pageReference));
                                // IsEnabled reads IsPreTestValid from the page context, while the
                                // colors read it from the button's context, so the two agree only
                                // when both contexts agree.
                                preTestSubmitBtn.SetBinding(VisualElement.IsEnabledProperty,
                                        new Binding("BindingContext.IsPreTestValid", source: pageReference));
                                preTestSubmitBtn.SetBinding(VisualElement.IsVisibleProperty,
                                        new Binding("BindingContext.IsPreTestSubmitAllowed", source: pageReference));
                                preTestSubmitBtn.SetBinding(SfButton.TextColorProperty,
                                        new Binding("IsPreTestValid", converter: FindConverter("PostTestButtonsTextColorConverter")));

                                return preTestSubmitBtn;
                        });
                }

                /// <summary>
                /// Returns null when neither resource dictionary holds the key, and the binding
                /// then applies no conversion.
                /// </summary>
                private IValueConverter FindConverter(string key) {
                        if (Resources != null && Resources.TryGetValue(key, out var pageValue)) {
                                // A value under this key that is not a converter yields null here,
                                // and the application resources are not consulted.
                                return pageValue as IValueConverter;
                        }
                        if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out var appValue)) {
                                return appValue as IValueConverter;
                        }
                        return null;
                }
        }
}
