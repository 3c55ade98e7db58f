namespace LineArrayPlugin
{
    /// <summary>
    /// A system definition as a line-array system: the frames its arrays hang from (Frames) and
    /// its box types (BoxTypes), both found by key. The system-definition file names no frames of
    /// their own, so each box type is also the frame of an array of its boxes (as the catalog tile
    /// builds a profile for each entry).
    /// </summary>
    internal class ArraySystem
    {
        public ArraySystem(NamedItemList<EaseEntry> entries)
        {
            Frames = entries;
            BoxTypes = entries;
        }

        public NamedItemList<EaseEntry> Frames { get; }

        public NamedItemList<EaseEntry> BoxTypes { get; }
    }
}
