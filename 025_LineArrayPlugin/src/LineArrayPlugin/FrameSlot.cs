namespace LineArrayPlugin
{
    /// <summary>
    /// The slot of a line array's geometry that holds its frame (PatchFactory.Cabinet): a slot
    /// taken by no acoustic component.
    /// </summary>
    internal class FrameSlot : ArrayGeometry
    {
        public FrameSlot(CabinetType cabinet)
        {
            LoadedCabinet = cabinet;
        }
    }
}
