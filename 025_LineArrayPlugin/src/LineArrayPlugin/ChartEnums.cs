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

    /// <summary>A new item a tool places (a receiver to insert).</summary>
    internal interface IActivatable2
    {
    }

    /// <summary>Hands a tool the new item it is to place.</summary>
    internal interface IAcceptorProvider
    {
        IActivatable2 Acquire();
    }
}
