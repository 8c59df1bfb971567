using System;

namespace NorveLix.Views.Cells
{
    /// <summary>
    /// What a card or cell asks its list to do.
    /// </summary>
    public enum CardSelectionType
    {
        AudioPlayer,
        AudioPlayerAutoplay,
        AddToPlaylist,
        SamplePlayer,
        Download,
        DownloadCancel,
        Overflow,
        MoreInformation,
        StatesRemove,
        Card
    }

    /// <summary>
    /// A card's request: the item it shows and what to do with it.
    /// </summary>
    public class MyCardEventArgs : EventArgs
    {
        public MyCardEventArgs(object result, CardSelectionType type)
        {
            Result = result;
            Type = type;
        }

        public object Result { get; set; }

        public CardSelectionType Type { get; set; }
    }
}
