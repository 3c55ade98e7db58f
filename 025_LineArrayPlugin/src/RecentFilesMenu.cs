using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;

namespace LineArrayPlugin
{
    /// <summary>
    /// The most recently used project files under a menu item, newest first. The list is kept in
    /// the per-user registry key of the application, as values key1, key2, ...
    /// </summary>
    internal class RecentFilesMenu
    {
        private readonly ToolStripMenuItem parentMenu;
        private readonly ToolStripMenuItem recentMenu;
        private readonly OptionsPageBase.hoxc fileSelected;
        private readonly bool asSubmenu;
        private readonly int maxFiles;
        private readonly List<string> files = new List<string>();
        private readonly List<ToolStripItem> inlineItems = new List<ToolStripItem>();

        /// <param name="asSubmenu">True: the files are the drop-down of recentMenu; false: they
        /// stand in parentMenu below recentMenu.</param>
        public RecentFilesMenu(ToolStripMenuItem parentMenu, ToolStripMenuItem recentMenu, OptionsPageBase.hoxc fileSelected, string key, bool asSubmenu, int maxFiles)
        {
            this.parentMenu = parentMenu;
            this.recentMenu = recentMenu;
            this.fileSelected = fileSelected;
            this.asSubmenu = asSubmenu;
            this.maxFiles = Math.Max(1, maxFiles);
            Load(key);
            Rebuild();
        }

        /// <summary>
        /// Puts the file at the top of the list.
        /// </summary>
        public void acw(string fileName)
        {
            files.RemoveAll(f => string.Equals(f, fileName, StringComparison.OrdinalIgnoreCase));
            files.Insert(0, fileName);
            if (files.Count > maxFiles)
            {
                files.RemoveRange(maxFiles, files.Count - maxFiles);
            }
            Rebuild();
        }

        /// <summary>
        /// Takes the file off the list (it could not be opened).
        /// </summary>
        public void acx(string fileName)
        {
            if (files.RemoveAll(f => string.Equals(f, fileName, StringComparison.OrdinalIgnoreCase)) > 0)
            {
                Rebuild();
            }
        }

        /// <summary>
        /// Writes the list under the key.
        /// </summary>
        public void yxfq(string key)
        {
            using (RegistryKey registry = Application.UserAppDataRegistry)
            {
                for (int i = 0; i < maxFiles; i++)
                {
                    string name = key + (i + 1);
                    if (i < files.Count)
                    {
                        registry.SetValue(name, files[i]);
                    }
                    else if (registry.GetValue(name) != null)
                    {
                        registry.DeleteValue(name, false);
                    }
                }
            }
        }

        private void Load(string key)
        {
            using (RegistryKey registry = Application.UserAppDataRegistry)
            {
                for (int i = 0; i < maxFiles; i++)
                {
                    string fileName = registry.GetValue(key + (i + 1)) as string;
                    if (!string.IsNullOrEmpty(fileName))
                    {
                        files.Add(fileName);
                    }
                }
            }
        }

        private void Rebuild()
        {
            ToolStripItem[] items = files.Select((fileName, index) => CreateItem(fileName, index)).ToArray();
            if (asSubmenu)
            {
                recentMenu.DropDownItems.Clear();
                recentMenu.DropDownItems.AddRange(items);
                recentMenu.Enabled = items.Length > 0;
                return;
            }
            foreach (ToolStripItem item in inlineItems)
            {
                parentMenu.DropDownItems.Remove(item);
            }
            inlineItems.Clear();
            int position = parentMenu.DropDownItems.IndexOf(recentMenu) + 1;
            foreach (ToolStripItem item in items)
            {
                parentMenu.DropDownItems.Insert(position++, item);
                inlineItems.Add(item);
            }
            recentMenu.Visible = items.Length == 0;
        }

        private ToolStripItem CreateItem(string fileName, int index)
        {
            // "&1 name.ext" for the first nine, so the digit is the mnemonic.
            string text = (index < 9 ? "&" : string.Empty) + (index + 1) + " " + Path.GetFileName(fileName);
            ToolStripMenuItem item = new ToolStripMenuItem(text) { ToolTipText = fileName };
            item.Click += (sender, e) => fileSelected(index, fileName);
            return item;
        }
    }
}
