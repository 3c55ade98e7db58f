/*
 * Shows or hides one mirror item in the host according to IsChecked. It starts checked, with the
 * item already added by the constructor.
 */
namespace LineArrayPlugin
{
    using System.Linq;

    internal class ToggleableItem : IToggleA
    {
        readonly IItemMirror item;
        readonly ChildrenHost host;
        bool isChecked = true;

        public ToggleableItem(IItemMirror mirror, ChildrenHost childrenHost)
        {
            item = mirror;
            host = childrenHost;
            Show();
        }

        void Show()
        {
            host.AddItems(Enumerable.Repeat(item, 1));
        }

        public bool IsChecked
        {
            get { return isChecked; }
            set
            {
                // Ignoring an unchanged value stops the item from being added twice or removed
                // when it is not shown.
                if (value == isChecked)
                    return;

                isChecked = value;

                if (isChecked)
                {
                    Show();
                }
                else
                {
                    Hide();
                }
            }
        }

        void Hide()
        {
            host.RemoveItems(Enumerable.Repeat(item.Surface ,1));
        }
    }
}
