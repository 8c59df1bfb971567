/*
 * Builds a page bound to a new BelneLioPageVM, then fills three named text elements with strings
 * taken from the TextAndResource resources.
 */
using NorveLix.Helpers;
using NorveLix.Resources.Fonts;
using NorveLix.Resources.Strings;
using NorveLix.Sections.Account;
using NorveLix.Sections.Account.Models;
using NorveLix.Services;
using NorveLix.ViewModels.MainContent.Profile;
using NorveLix.Views.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.MainContent.Profile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CDTestingIssuePage : ContentPage
    {
        public CDTestingIssuePage()
        {
            // BindingContext is set before InitializeComponent so XAML bindings resolve against
            // BelneLioPageVM when the markup is built.
            BindingContext = new BelneLioPageVM();
            // Creates the XAML elements and assigns the named fields, so the three text
            // assignments below must come after this call; before it those fields are still null.
            InitializeComponent();
            TextRationale.Text = TextAndResource.CDTestingIssuePage_Rationale;
            TextInstructions.Text = TextAndResource.CDTestingIssuePage_Instructions;
            TextCredit.Text = TextAndResource.CDTestingIssuePage_Credit;
        }
    }
}
