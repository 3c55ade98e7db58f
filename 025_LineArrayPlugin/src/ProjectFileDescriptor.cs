/*
 * Describes one archive entry for import. The constructor copies the entry's display fields and
 * sets IsReadOnly from the flag check on the model read from the entry's data. It then looks up
 * the matching project file and sets IsVisible from one of its properties. Refresh adds that
 * project file to the database service under the order service's current value.
 */
using System.Drawing;

namespace LineArrayPlugin
{
    internal class ProjectFileDescriptor : IItemView
    {
        private readonly IOrderService orderService;
        private readonly DatabaseService databaseService;
        private readonly ProjectFile projectFile;

        public ProjectFileDescriptor(IArchiveEntry entry, IFlagCheck flagCheck, IRecordLookup recordLookup, IOrderService orderService, DatabaseService databaseService)
        {
            this.databaseService = databaseService;
            Description = entry.Comment;
            Caption = entry.Name;
            Hint = entry.Filename;
            Footer = entry.Tag;
            Icon = entry.Preview;
            this.orderService = orderService;
            Entry = entry;
            IsReadOnly = flagCheck.Validate(SystemDefinitionRepository.GetAcousticModel(entry.Data));
            projectFile = recordLookup.Lookup(Entry);
            // Only the exact string "true" makes the item visible. Any other value, including a
            // different letter case, leaves it hidden.
            IsVisible = projectFile.Properties["FocusCompatibilityV3_1_13"] == "true";
        }

        private IArchiveEntry Entry { get; set; }

        public bool IsReadOnly { get; private set; }

        public bool IsVisible { get; private set; }

        public string Title
        {
            get
            {
                return projectFile.Name;
            }
        }

        public string Description { get; private set; }

        public string Caption { get; private set; }

        public string Hint { get; private set; }

        public string Footer { get; private set; }

        public Image Icon { get; private set; }

        public void Refresh()
        {
            databaseService.Add(orderService.GetCurrent(), projectFile);
        }
    }
}
