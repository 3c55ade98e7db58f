/*
 * Brings an array element's title and tags in line with the groups and records of an entry.
 * Synchronize picks the group named by the title, or falls back to the first group. It then sizes
 * the tags to the group's binding count and resets any tag not found in its bound record.
 * SelectGroup must run before SynchronizeBindings, which reads the group field.
 */
namespace LineArrayPlugin
{
#pragma warning disable SA1600
    internal class ParameterSynchronizer
    {
        private readonly EaseEntry entry;
        private readonly ActionRecordList records;
        private readonly ArrayElement element;
        private ActionGroup group;
        private int bindingCount;

        public ParameterSynchronizer(EaseEntry entry, ActionRecordList records, ArrayElement element)
        {
            this.entry = entry;
            this.records = records;
            this.element = element;
        }

        public void Synchronize()
        {
            SelectGroup();
            SynchronizeBindings();
        }

        private void SelectGroup()
        {
            group = entry.Groups.Find(element.Title);
            if (group == null)
            {
                // With no groups the title becomes empty and group stays null, so all tags are
                // removed below.
                element.Title = entry.Groups.Count == 0 ? "" : entry.Groups[0].Name;
                group = entry.Groups.Find(element.Title);
            }
        }

        private void SynchronizeBindings()
        {
            bindingCount = group == null ? 0 : group.Bindings.Count;
            ResizeTags();
            for (int index = 0; index < bindingCount; index++)
            {
                SynchronizeTag(index);
            }
        }

        private void ResizeTags()
        {
            if (element.Tags.Count == bindingCount)
            {
                return;
            }

            // A count mismatch discards every existing tag and refills the list with empty
            // strings; no existing prefix is kept.
            element.Tags.Clear();

            while (element.Tags.Count < bindingCount)
            {
                element.Tags.Add("");
            }
        }

        private void SynchronizeTag(int index)
        {
            var record = FindRecord(index);
            if (record == null)
            {
                // A binding whose record is not found leaves its tag unchanged.
                return;
            }

            if (record.Items.Find(element.Tags[index]) == null)
            {
                element.Tags[index] = record.Items.Count > 0 ? record.Items[0].Name : "";
            }
        }

        private ActionRecord FindRecord(int index)
        {
            string recordName;
            string groupName;
            group.Bindings[index].GetNames(out groupName, out recordName);
            return records.Find(recordName);
        }
    }
}
