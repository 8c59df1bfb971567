/*
 * Carries a collection of SearchFilter items as event data; Result is set once in the constructor
 * and cannot be reassigned afterwards.
 */
using ApiSDK.MyLibrary;
using System;
using System.Collections.ObjectModel;

namespace NorveLix.ViewModels.Library.FilterandSort
{
    public class ModalClosedEventArgs : EventArgs
    {
        public ModalClosedEventArgs(ObservableCollection<SearchFilter> result)
        {
            Result = result;            
        }

        public ObservableCollection<SearchFilter> Result { get; }
    }
}
