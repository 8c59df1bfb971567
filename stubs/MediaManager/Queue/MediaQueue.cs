// Stand-in for MediaManager.Queue.IMediaQueue and MediaQueue (Plugin.MediaManager): the items the
// player plays in order.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using MediaManager.Library;

namespace MediaManager.Queue
{
    /// <summary>
    /// Items to play in order.
    /// </summary>
    public interface IMediaQueue : IList<IMediaItem>
    {
        /// <summary>The item playing (or paused), null when the queue is empty.</summary>
        IMediaItem Current { get; }
    }

    /// <summary>
    /// Items to play in order.
    /// </summary>
    public class MediaQueue : Collection<IMediaItem>, IMediaQueue
    {
        /// <summary>Index of <see cref="Current"/>.</summary>
        internal int CurrentIndex { get; set; }

        /// <inheritdoc/>
        public IMediaItem Current => CurrentIndex >= 0 && CurrentIndex < Count ? this[CurrentIndex] : null;
    }
}
