/*
 * Hands the base node zero and an export menu tree item wrapping the given toggle.
 */
using S4.Core;
using BRASATRA.Focus.GUI;

namespace LineArrayPlugin
{
  internal class DefaultZoneVisual : ModelNode2, IItemMirror
  {
    public DefaultZoneVisual(IToggle toggle) : base(0, new ExportMenuTreeItem(toggle))
    {
    }
  }
}
