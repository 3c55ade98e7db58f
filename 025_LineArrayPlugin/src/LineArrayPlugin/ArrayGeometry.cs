namespace LineArrayPlugin
{
    /// <summary>
    /// A slot of a source's array geometry, as its document lists them (GetCollection of
    /// ArrayGeometry; a line array's Cabinet), with the frame type loaded into it (LoadedCabinet).
    /// A slot taken by an acoustic component is an AcousticComponent.
    /// </summary>
    internal abstract class ArrayGeometry
    {
        public CabinetType LoadedCabinet { get; set; }
    }
}
