/*
 * Turns a chosen entry into a workspace item by snapshotting the entry's project file. On a
 * project load failure it shows the database error message and returns null. Otherwise the entry's
 * IsValid flag chooses between creating a source and inserting an element at the given placement.
 */
namespace LineArrayPlugin
{
    [System.ComponentModel.Composition.Export]
    internal class SystemDefinitionLoader : IRelationFactory
    {
        private readonly ISnapshotFactory systemDefinitionInfoFactory;
        private readonly IResettable databaseErrorMessageBoxController;

        public SystemDefinitionLoader(ISnapshotFactory systemDefinitionInfoFactory, IResettable databaseErrorMessageBoxController)
        {
            Guard.NotNull((object)systemDefinitionInfoFactory, "systemDefinitionInfoFactory");
            Guard.NotNull((object)databaseErrorMessageBoxController, "databaseErrorMessageBoxController");
            this.systemDefinitionInfoFactory = systemDefinitionInfoFactory;
            this.databaseErrorMessageBoxController = databaseErrorMessageBoxController;
        }

        public IWorkspaceItem CreateRelation(IEntry entry, IWorkspace workspace, IPlacement placement)
        {
            IArchiveEntry archiveEntry;
            try
            {
                archiveEntry = systemDefinitionInfoFactory.Snapshot(entry.Key);
            }
            catch (ProjectLoadException)
            {
                databaseErrorMessageBoxController.ShowMessage();
                // Callers receive null here after the message has been shown.
                return null;
            }

            bool created;
            // IsValid comes from ItemSelection. When the loudspeaker filter was active it is true
            // and the snapshot is inserted as an element; otherwise a source is created.
            if (!entry.IsValid)
            {
                // The created flag from either call is not passed on.
                return workspace.CreateSource(archiveEntry, placement, out created);
            }
            return workspace.InsertElement(archiveEntry, placement, out created);
        }
    }
}
