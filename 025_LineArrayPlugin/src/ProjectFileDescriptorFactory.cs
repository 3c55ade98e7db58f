/*
 * Creates a new ProjectFileDescriptor for each entry from the four shared services. The descriptor
 * runs its check and lookup in its constructor, so any failure there surfaces from FindField.
 */
using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
    [Export]
    internal class ProjectFileDescriptorFactory : IFieldLookup
    {
        private readonly IFlagCheck flagCheck;
        private readonly IRecordLookup recordLookup;
        private readonly IOrderService orderService;
        private readonly DatabaseService databaseService;

        public ProjectFileDescriptorFactory(IFlagCheck flagCheck, IRecordLookup recordLookup, IOrderService orderService, DatabaseService databaseService)
        {
            this.databaseService = databaseService;
            this.orderService = orderService;
            this.recordLookup = recordLookup;
            this.flagCheck = flagCheck;
        }

        public IItemView FindField(IArchiveEntry entry)
        {
            return new ProjectFileDescriptor(entry, flagCheck, recordLookup, orderService, databaseService);
        }
    }
}
