/*
 * Declares a delegate type, nested in the partial CardView cell, for methods taking a sender and
 * MyCardEventArgs.
 */
using NorveLix.Services;
using Syncfusion.XForms.TabView;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.Cells
{
    public partial class CardView : Controls.MyViewCell, INotifyPropertyChanged
    {
        /// <summary>
        /// Because it is nested, code outside this class refers to it as
        /// CardView.OnSelectCardViewItem.
        /// </summary>
        public delegate void OnSelectCardViewItem(object sender, MyCardEventArgs e);
    }
}
