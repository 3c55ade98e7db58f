using System;
using System.Collections.Generic;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace LineArrayPlugin
{
    /// <summary>
    /// Whether the selection has secondary properties to show (soum); edmb tells when that
    /// changes.
    /// </summary>
    internal interface ISecondaryPropertiesState
    {
        bool soum { get; }

        event Action edmb;
    }

    /// <summary>
    /// The secondary properties the plugins register for their sources (IKeyValueWriter): the
    /// first registered source that has properties for an owner gives them.
    /// </summary>
    internal class SecondaryPropertiesRegistry : IKeyValueWriter
    {
        private readonly List<IKeyValueSource> sources = new List<IKeyValueSource>();

        public void Add(IKeyValueSource source)
        {
            sources.Add(source);
        }

        public void Remove(IKeyValueSource source)
        {
            sources.Remove(source);
        }

        public OptionalValue<IKeyValue> GetKeyValues(object owner)
        {
            foreach (IKeyValueSource source in sources.ToArray())
            {
                OptionalValue<IKeyValue> properties = source.GetKeyValues(owner);
                if (properties.mypj)
                {
                    return properties;
                }
            }
            return OptionalValue<IKeyValue>.ihkt();
        }
    }

    /// <summary>
    /// The secondary-properties window of a selection (GetTag): it shows the registered
    /// properties control of the selected object, titled by its key, and is empty while the
    /// selection has none. It also tells whether the followed selection has any (soum, edmb).
    /// </summary>
    internal class SecondaryPropertiesHost : ITagProvider, ISecondaryPropertiesState
    {
        private readonly IKeyValueSource properties;
        private bool available;

        public SecondaryPropertiesHost(IKeyValueWriter properties)
        {
            this.properties = properties;
        }

        public event Action edmb;

        public bool soum => available;

        public ITagged GetTag(IObjectCollection selection)
        {
            SecondaryPropertiesDock dock = new SecondaryPropertiesDock();
            selection.ValueChanged += value => Show(dock, value);
            Show(dock, selection.Value);
            return dock;
        }

        private void Show(SecondaryPropertiesDock dock, object selected)
        {
            OptionalValue<IKeyValue> found = selected == null ? OptionalValue<IKeyValue>.ihkt() : properties.GetKeyValues(selected);
            dock.ShowProperties(found.mypj ? found.mypi : null);
            if (available != found.mypj)
            {
                available = found.mypj;
                EventHelper.Raise(edmb);
            }
        }

        private sealed class SecondaryPropertiesDock : DockContent, ITagged
        {
            public SecondaryPropertiesDock()
            {
                Text = BRASATRA.Focus.Strings.seta;
                HideOnClose = true;
            }

            object ITagged.Tag => this;

            /// <summary>The key MainWindow.GetDockContent finds this window by in a saved layout.</summary>
            protected override string GetPersistString() => "SecondaryProperties";

            public void ShowProperties(IKeyValue properties)
            {
                Controls.Clear();
                Control control = properties?.Value as Control;
                if (control != null)
                {
                    control.Dock = DockStyle.Fill;
                    Controls.Add(control);
                }
                if (properties != null && !string.IsNullOrEmpty(properties.Key))
                {
                    Text = properties.Key;
                }
            }
        }
    }
}
