namespace LineArrayPlugin
{
    /// <summary>
    /// The kind of a validation finding of a sound source (IProjectElement.Kind), which picks its
    /// message: the field checks of a system definition (Slot0 to Slot6), the height limits
    /// (Slot7 upper, Slot8 lower), and the fixed findings Slot9, Slot10 and Slot11.
    /// </summary>
    internal enum PaletteSlot
    {
        Slot0,
        Slot1,
        Slot2,
        Slot3,
        Slot4,
        Slot5,
        Slot6,
        Slot7,
        Slot8,
        Slot9,
        Slot10,
        Slot11,
    }

    /// <summary>
    /// Which ear height a profile line or an audience area follows: sitting (Left), standing
    /// (Center) or custom (Right). A new area follows the sitting one (Default, glsi: the names
    /// new zones and drawn areas are made with; the area editor knows only the three).
    /// </summary>
    public enum Alignment3
    {
        Left,
        Center,
        Right,
        Default = Left,
        glsi = Left,
    }
}
