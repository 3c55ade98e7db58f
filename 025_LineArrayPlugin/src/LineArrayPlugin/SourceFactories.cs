using System;
using System.Collections.Generic;

namespace LineArrayPlugin
{
    /// <summary>Makes the listed-boxes view of a source's engine data (SoundSourceViewFactory2).</summary>
    internal interface IValueHolderFactory
    {
        IValueHolder2 Create(IPathSink sink);
    }

    /// <summary>Makes the project-workspace entry of a line array (PresenterFactory).</summary>
    internal interface IClipFactory
    {
        IShapeWorkspace Create(LinearArraySource source);
    }

    /// <summary>The editable view of a source built from a document editor (SpatialSource).</summary>
    internal interface ISpatialSource : IDocumentView
    {
    }

    /// <summary>
    /// Orders array elements as they hang, top first (by the height of their top, Offset.Z), so the
    /// last of a sorted map is the lowest box and the one before it the box above; elements at one
    /// height by their Id.
    /// </summary>
    internal class KeyComparer : IComparer<ArrayElement>
    {
        public int Compare(ArrayElement x, ArrayElement y)
        {
            if (ReferenceEquals(x, y))
                return 0;
            if (x == null)
                return -1;
            if (y == null)
                return 1;
            int height = y.Offset.Z.CompareTo(x.Offset.Z);
            return height != 0 ? height : x.Id.CompareTo(y.Id);
        }
    }

    /// <summary>
    /// Holds subscriptions made on an owner's behalf; disposing it ends them all, in the reverse
    /// order of Add.
    /// </summary>
    internal class SubscriptionScope : IDisposable
    {
        private readonly List<IDisposable> subscriptions = new List<IDisposable>();

        public void Add(IDisposable subscription)
        {
            lock (subscriptions)
                subscriptions.Add(subscription);
        }

        public void Dispose()
        {
            IDisposable[] ended;
            lock (subscriptions)
            {
                ended = subscriptions.ToArray();
                subscriptions.Clear();
            }
            for (int i = ended.Length - 1; i >= 0; i--)
                ended[i].Dispose();
        }
    }
}
