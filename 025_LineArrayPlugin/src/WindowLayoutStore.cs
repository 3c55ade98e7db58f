using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using BRASATRA.Focus.Properties;

namespace LineArrayPlugin
{
    /// <summary>
    /// The window layouts the user stored by name, each in a numbered slot (1 to MaxSlots; slots
    /// 1 to 12 get Shift+F1 to Shift+F12). They are kept as XML in Settings.WindowLayouts.
    /// </summary>
    internal class WindowLayoutStore
    {
        public const int MaxSlots = 20;

        private class Entry
        {
            public int Slot;
            public string Name;
            public string Layout;
        }

        /// <summary>
        /// The names of the stored layouts, by slot.
        /// </summary>
        public List<string> uwdk()
        {
            return Read().Select(entry => entry.Name).ToList();
        }

        /// <summary>
        /// True when every slot is taken.
        /// </summary>
        public bool aao()
        {
            return Read().Count >= MaxSlots;
        }

        /// <summary>
        /// The slot of the named layout, 0 when there is none.
        /// </summary>
        public int aal(string name)
        {
            Entry entry = Read().FirstOrDefault(e => e.Name == name);
            return entry == null ? 0 : entry.Slot;
        }

        /// <summary>
        /// The stored dock layout of the named layout, empty when there is none.
        /// </summary>
        public string aam(string name)
        {
            Entry entry = Read().FirstOrDefault(e => e.Name == name);
            return entry == null ? string.Empty : entry.Layout;
        }

        /// <summary>
        /// Stores a layout under a new name in the lowest free slot. Returns 0 on success, 1 for an
        /// empty or existing name, 2 when every slot is taken.
        /// </summary>
        public int uwdk(string name, string layout)
        {
            List<Entry> entries = Read();
            if (string.IsNullOrWhiteSpace(name) || entries.Any(e => e.Name == name))
            {
                return 1;
            }
            if (entries.Count >= MaxSlots)
            {
                return 2;
            }
            int slot = 1;
            while (entries.Any(e => e.Slot == slot))
            {
                slot++;
            }
            entries.Add(new Entry { Slot = slot, Name = name, Layout = layout });
            Write(entries);
            return 0;
        }

        /// <summary>
        /// Replaces a stored layout, possibly under a new name, keeping its slot. Returns the slot,
        /// or -1 when the old name is unknown or the new name is empty or taken by another layout.
        /// </summary>
        public int uwdk(string oldName, string newName, string layout)
        {
            List<Entry> entries = Read();
            Entry entry = entries.FirstOrDefault(e => e.Name == oldName);
            if (entry == null || string.IsNullOrWhiteSpace(newName) || entries.Any(e => e != entry && e.Name == newName))
            {
                return -1;
            }
            entry.Name = newName;
            entry.Layout = layout;
            Write(entries);
            return entry.Slot;
        }

        /// <summary>
        /// Removes the named layout; its slot becomes free.
        /// </summary>
        public void uwdk(string name)
        {
            List<Entry> entries = Read();
            if (entries.RemoveAll(e => e.Name == name) > 0)
            {
                Write(entries);
            }
        }

        private static List<Entry> Read()
        {
            string text = Settings.Default.WindowLayouts;
            if (string.IsNullOrEmpty(text))
            {
                return new List<Entry>();
            }
            return XElement.Parse(text).Elements("Layout")
                .Select(e => new Entry { Slot = (int)e.Attribute("Slot"), Name = (string)e.Attribute("Name"), Layout = e.Value })
                .OrderBy(e => e.Slot)
                .ToList();
        }

        private static void Write(IEnumerable<Entry> entries)
        {
            XElement root = new XElement("WindowLayouts",
                entries.OrderBy(e => e.Slot).Select(e => new XElement("Layout", new XAttribute("Slot", e.Slot), new XAttribute("Name", e.Name), e.Layout ?? string.Empty)));
            Settings.Default.WindowLayouts = root.ToString();
        }
    }
}
