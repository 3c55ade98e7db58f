namespace LineArrayPlugin
{
    /// <summary>
    /// Copies one source's settings onto another (paste onto a source), with the caller's data
    /// for the change notification.
    /// </summary>
    internal interface IDataTransfer
    {
        void Transfer(IWorkspaceItem src, IWorkspaceItem target, object userData);
    }
}
