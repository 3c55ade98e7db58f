/*
 * Exposes the saved side-view color legend open flag as a MEF-exported toggle that reads and
 * writes the default GUI settings directly.
 */
using System.ComponentModel.Composition;
using BRASATRA.Focus;

namespace LineArrayPlugin
{
    [Export]
    class ColorLegendSettings : IToggle2
    {
        public bool IsOn
        {
            get => GuiSettings.Default.SideviewColorLegendOpen;
            set => GuiSettings.Default.SideviewColorLegendOpen = value;
        }
    }
}
