namespace LineArrayPlugin
{
    /// <summary>
    /// Makes the rigging (Layout) of a line-array source from its system definition tile.
    /// </summary>
    internal interface ICreator
    {
        Layout Create(CredentialTile tile, IToolWorkspace workspace);
    }
}
