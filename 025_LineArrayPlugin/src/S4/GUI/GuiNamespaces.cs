// The files that import S4.GUI's namespaces take nothing from them that is missing: the GUI
// contracts they use (visuals, tools, handles) are in namespace LineArrayPlugin.
namespace S4.GUI.Interfaces
{
}

namespace S4.GUI.Interfaces.GuiElementActions
{
}

namespace S4.GUI.Interfaces.GuiElementActions.Connectors
{
}

namespace S4.GUI.WinForms.ExtendedControls
{
}
