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
    /// A two-way table (EnumMapping's system modes): slwf maps either way. It is the keyed
    /// caches' BiMap.
    /// </summary>
    public class exhv<TFirst, TSecond> : BiMap<TFirst, TSecond>
    {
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
