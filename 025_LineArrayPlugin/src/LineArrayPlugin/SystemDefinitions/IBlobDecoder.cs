namespace LineArrayPlugin
{
    /// <summary>
    /// Decodes the bytes of a system definition (.gll) into its model.
    /// </summary>
    internal interface IBlobDecoder
    {
        AcousticModel Decode(byte[] data);
    }
}
