/*
 * Lets the user opt in to Face ID from a pushed page: one button stores an enabled flag and pops
 * back, the other pops back without storing anything.
 */
using System;
using NorveLix.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using System.Net.Http;
using NorveLix.Services;
using Xamarin.Essentials;
using NorveLix.Views.MainContent.Views;
using Syncfusion.XForms.TabView;
using NorveLix.Fonts;

namespace NorveLix.Views.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FaceIDPage : ContentPage
    {
        public FaceIDPage()
        {
            InitializeComponent();
        }

        async void EnableFaceIDButton_Clicked(System.Object sender, System.EventArgs e)
        {
            // Stored through Xamarin.Essentials Preferences, so the flag persists across app
            // restarts.
            Preferences.Set(Constants.FaceIDStatus, true);
            await Navigation.PopAsync();
        }

        /// <summary>
        /// Leaves any earlier stored Face ID status unchanged.
        /// </summary>
        async void GobackButton_Clicked(System.Object sender, System.EventArgs e)
        {
            await Navigation.PopAsync();
        }
    }
}
