namespace LineArrayPlugin
{
    /// <summary>
    /// The slot of a line array's geometry that holds its frame (PatchFactory.Cabinet): the
    /// component the scene models make its placeholder header from, named after the frame, with
    /// no handles (the definition draws no frame outline).
    /// </summary>
    internal class FrameSlot : AcousticComponent
    {
        public FrameSlot(CabinetType cabinet)
            : base(new ComponentDefinition(cabinet.osoi, cabinet.osoi, new Location2(1.0, 0.0, 0.0), false, new System.Collections.Generic.List<ISurface>()))
        {
            LoadedCabinet = cabinet;
        }
    }
}
