using System.Collections.Generic;
using System.Linq;

namespace LineArrayPlugin
{
    /// <summary>
    /// How a view's axes are drawn: the default axes, labels that follow the mouse position,
    /// discrete (one tick per item), or hidden.
    /// </summary>
    public enum AxisKind
    {
        Default,
        MousePosition,
        Discrete,
        Hidden
    }

    /// <summary>How a visual is drawn: Default is the plain kind every visual starts with.</summary>
    public enum briz
    {
        Default
    }

    /// <summary>
    /// How a system definition's data compares to the project's: matching, or the crosstalk or
    /// room resonance data unequal.
    /// </summary>
    public enum gteu
    {
        Matching,
        CrosstalkUnequal,
        RoomResonanceUnequal
    }

    /// <summary>
    /// A new item a tool places (a receiver to insert): a placed item, as the joint and port
    /// factories take it.
    /// </summary>
    internal interface IActivatable2 : IPlacedItem
    {
    }

    /// <summary>Hands a tool the new item it is to place.</summary>
    internal interface IAcceptorProvider
    {
        IActivatable2 Acquire();
    }
}

namespace LineArrayPlugin
{
    /// <summary>
    /// Something kept alive for its effect on item changes (the unlocker that clears the lock of
    /// removed items); holders do not call it.
    /// </summary>
    internal interface ChangeTracker
    {
    }
}

namespace LineArrayPlugin
{
    /// <summary>
    /// A projection plane of the views (the plane of a source, tilted or aligned): the extent it
    /// maps model points onto, disposed with the visual that uses it.
    /// </summary>
    internal interface PlaneBase : IExtentSource, System.IDisposable
    {
    }
}

namespace LineArrayPlugin
{
    /// <summary>
    /// A two-way table (EnumMapping's system modes, a line array's elements and their headers):
    /// slwf maps either way, Keys lists the first sides in the order they were added.
    /// </summary>
    public class exhv<TFirst, TSecond> : IEnumerable<KeyValuePair<TFirst, TSecond>>
    {
        private readonly List<TFirst> order = new List<TFirst>();
        private readonly Dictionary<TFirst, TSecond> forward = new Dictionary<TFirst, TSecond>();
        private readonly Dictionary<TSecond, TFirst> backward = new Dictionary<TSecond, TFirst>();

        public IEnumerable<TFirst> Keys => order;

        public TSecond this[TFirst first] => forward[first];

        public void Add(TFirst first, TSecond second)
        {
            forward.Add(first, second);
            backward.Add(second, first);
            order.Add(first);
        }

        public TSecond slwf(TFirst first)
        {
            return forward[first];
        }

        public TFirst slwf(TSecond second)
        {
            return backward[second];
        }

        public void Clear()
        {
            order.Clear();
            forward.Clear();
            backward.Clear();
        }

        public IEnumerator<KeyValuePair<TFirst, TSecond>> GetEnumerator()
        {
            return order.Select(first => new KeyValuePair<TFirst, TSecond>(first, forward[first])).GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}

namespace LineArrayPlugin
{
    /// <summary>
    /// A transfer function that a filter can be applied to: aouk multiplies it, band by band, by
    /// the filter's complex response (the speaker export filters each speaker's response so).
    /// </summary>
    internal interface larn
    {
        void aouk(larn filter);
    }
}

namespace LineArrayPlugin
{
    /// <summary>
    /// A source's three turning angles in radians (about the vertical, then the side, then the
    /// forward axis), as the data engine is handed them; read by index 0..2.
    /// </summary>
    internal class lasu
    {
        private readonly double[] angles;

        public lasu(double first, double second, double third)
        {
            angles = new[] { first, second, third };
        }

        public double this[int index] => angles[index];

        /// <summary>The angle at the index (the indexer), as the reports read it.</summary>
        public double get_wlys(int index)
        {
            return this[index];
        }
    }
}
