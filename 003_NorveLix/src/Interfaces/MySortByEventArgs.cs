using System;

namespace NorveLix.Views.ActionSheet
{
    /// <summary>
    /// What the sort sheet reports: its option list with the chosen row marked, and the chosen
    /// row's name ("Cancel" when the sheet was closed without a choice).
    /// </summary>
    public class MySortByEventArgs : EventArgs
    {
        public MySortByEventArgs(object result, string type)
        {
            Result = result;
            Type = type;
        }

        /// <summary>
        /// The sheet's options (an ObservableCollection of SortByModel), or null on cancel.
        /// </summary>
        public object Result { get; }

        /// <summary>
        /// The chosen option's name, or "Cancel".
        /// </summary>
        public string Type { get; }
    }
}
