namespace LineArrayPlugin
{
    /// <summary>The reports' name for looking up a source's view in the workspace.</summary>
    internal static class WorkspaceExtensions
    {
        /// <summary>The view of the source with the given identity (GetView).</summary>
        public static IResultSet Find(this IWorkspace workspace, FrameInfo id)
        {
            return workspace.GetView(id);
        }
    }
}
