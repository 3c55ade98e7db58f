/*
 * Decorator for IDataTransfer. It runs the wrapped transfer, and if the target is in the project's
 * ydqy list, it reassigns that list twice so that a change is seen even though the list ends up
 * with the same content.
 */
namespace LineArrayPlugin
{
    internal class ProjectAwareOperation : IDataTransfer
    {
        private readonly IDataTransfer _operation;
        private readonly IDocumentContext _project;

        public ProjectAwareOperation(IDataTransfer operation, IDocumentContext project)
        {
            _operation = operation;
            _project = project;

            Guard.NotNull(operation, "operation");
            Guard.NotNull(project, "project");

        }

        public void Transfer(IWorkspaceItem src, IWorkspaceItem target, object userData)
        {
            // The inner transfer runs first, so the refresh below happens after the target has
            // been updated.
            _operation.Transfer(src, target, userData);

            if (_project.ydqy.Contains(target)) // found the previous root sound source!
            {
                RefreshRootSoundSources(target);
            }
        }

        private void RefreshRootSoundSources(IWorkspaceItem src)
        {
            //hack.. u have to adjust the rootSoundSources hard, otherwise it will not call the change event!
            var originalList = new System.Collections.Generic.List<IWorkspaceItem>(_project.ydqy);
            var modifiedList = new System.Collections.Generic.List<IWorkspaceItem>(originalList);
            // If the target appears more than once, Remove drops only the first occurrence. For
            // [a, b, a] with src a, the lists assigned are [b, a] and then [a, b, a].
            modifiedList.Remove(src);

            _project.ydqy = modifiedList;
            // The second assignment uses a copy taken before the first, so ydqy ends with the same
            // items in the same order as before the call.
            _project.ydqy = originalList;
        }
    }
}
