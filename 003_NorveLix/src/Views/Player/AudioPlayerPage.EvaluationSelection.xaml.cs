/*
 * Mirrors a CollectionView's selection onto the IsSelected flag of each EvaluationAnswer in its
 * items source.
 */
using System.Collections.ObjectModel;
using ApiSDK.Accreditation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.Player
{
    public partial class AudioPlayerPage : ContentPage
    {
        private void EvaluationAnswerView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // mark only the selected answer as selected, clear all others
            if ((sender as CollectionView).ItemsSource is ObservableCollection<EvaluationAnswer> questions)
            {
                // Only the first selected item counts; an empty selection yields null, which
                // clears every answer.
                var selectedItem = e.CurrentSelection.Count > 0 ? e.CurrentSelection[0] : null;
                // The comparison is by reference, since one side is typed object.
                foreach (var item in questions)
                    item.IsSelected = selectedItem == item;
            }
        }
    }
}
