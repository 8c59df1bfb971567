/*
 * Shows a modal text prompt with a title and a placeholder-labelled entry, and reports what the
 * user typed through a callback. ShowTextAlertPage sets the bound properties, clears the entry,
 * stores the callback and hands the page to ILodingPageService for display. Each button click
 * hides the page through the same service before invoking the stored callback with the entry text
 * and a TextAlertEnum value.
 */
using System;
using System.ComponentModel;
using Xamarin.Forms.Xaml;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using NorveLix.Interfaces;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;

namespace NorveLix.Views.ActionSheet
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [SuppressMessage("ReSharper", "RedundantExtendsListEntry")]
    [SuppressMessage("ReSharper", "CoVariantArrayConversion")]
    public partial class AlertWithTextPage : ContentPage, INotifyPropertyChanged
    {
        #region Variables
        string titleName;
        string subTitleName;
        string textPlaceholderName;
        /// <summary>
        /// Kept between ShowTextAlertPage and a button click; it receives the entry text and which
        /// button was pressed.
        /// </summary>
        Action<string, TextAlertEnum> CompletionHandler;
        #endregion

        #region Properties

        public string TitleName
        {
            get
            {
                return titleName;
            }
            set
            {
                titleName = value;
                OnPropertyChanged();
            }
        }
     

        public string SubTitleName
        {
            get
            {
                return subTitleName;
            }
            set
            {
                subTitleName = value;
                OnPropertyChanged();
            }
        }

        public string TextPlaceholderName
        {
            get
            {
                return textPlaceholderName;
            }
            set
            {
                textPlaceholderName = value;
                OnPropertyChanged();
            }
        }
        #endregion
        
        public AlertWithTextPage()
        {
            InitializeComponent();
        }

        #region INotifyPropertyChanged
        /// <summary>
        /// Declared with new, so OnPropertyChanged raises this event rather than the one inherited
        /// from ContentPage.
        /// </summary>
        public new event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        public async Task ShowTextAlertPage(string tilte, string placeholderName, Action<string,TextAlertEnum> completionHandler = null) {
            TitleName = tilte;
            TextPlaceholderName = placeholderName;
            // Clears text left from a previous showing, so OK does nothing until the user types
            // again.
            MyEntryTextBox.Text = "";
            // Replaces any earlier callback; with null, the buttons only hide the page.
            this.CompletionHandler = completionHandler;
            DependencyService.Get<ILodingPageService>().ShowLoadingPage(this);
        }
        private void SfButton_Cancel_Clicked(object sender, EventArgs e)
        {
            DependencyService.Get<ILodingPageService>().HideLoadingPage();
            // Cancel still passes the current text, which may be empty.
            CompletionHandler?.Invoke(MyEntryTextBox.Text, TextAlertEnum.Cancel);


        }

        private  void SfButton_Ok_Clicked(object sender, EventArgs e)
        {
            // With empty or null text, the page stays shown and the callback is not invoked.
            if (!string.IsNullOrEmpty(MyEntryTextBox.Text))
            {
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                CompletionHandler?.Invoke(MyEntryTextBox.Text, TextAlertEnum.OK);

            }
        }
        
    }
}
