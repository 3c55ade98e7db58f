namespace LineArrayPlugin
{
    /// <summary>
    /// A slot of a source's array geometry, as its document lists them (GetCollection of
    /// ArrayGeometry); a slot taken by an acoustic component is an AcousticComponent.
    /// </summary>
    internal abstract class ArrayGeometry
    {
    }
}
