/*
 * Shows text as a temporary overlay on a page, using the single static Shared instance: Show adds
 * it to the page's Grid, and TimerElapsed removes it three seconds later.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.Custom_Views {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ToastView : ContentView {        
        public static ToastView Shared = new ToastView();
        
        public View superView { get; set; }
        public ToastView() {
            InitializeComponent();
        }
        public void Show(string text,ContentPage page) {
            // page.Content must be a Grid, or the cast below yields null and adding throws.
            this.superView = page.Content;
            ToastLbl.Text = text;
            (this.superView as Grid).Children.Add(this);
            Device.StartTimer(TimeSpan.FromMilliseconds(3000), TimerElapsed);
        }
        bool TimerElapsed() {
            // Removes this toast from the Grid when the timer fires.
            Device.BeginInvokeOnMainThread(() => {
                (this.superView as Grid).Children.Remove(this);
                return;
            });
            // Returning false keeps the timer from repeating, so removal happens once.
            return false;
        }
    }
}
