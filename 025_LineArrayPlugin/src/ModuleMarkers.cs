// The marker types by which AppContainer names the assemblies it scans for exported components
// (Classes.FromAssemblyContaining<T>). The program is one assembly now, so each names this one.

namespace LineArrayPlugin
{
    /// <summary>Names the assembly of the dialogs.</summary>
    internal sealed class DialogModule
    {
    }

    /// <summary>Names the assembly of the plugin host.</summary>
    internal sealed class PluginModule
    {
    }

    /// <summary>Names the assembly of the edit handlers.</summary>
    internal sealed class HandlerModule
    {
    }
}

namespace ssogw
{
    /// <summary>Names the assembly of the position and orientation editors.</summary>
    internal sealed class OrientationModule
    {
    }
}

namespace s4fsg
{
    /// <summary>Names the assembly of the system-definition GUI.</summary>
    internal sealed class GuiModule
    {
    }
}

namespace ReportFactoryBase
{
    /// <summary>Names the assembly of the commands.</summary>
    internal sealed class CommandModule
    {
    }

    /// <summary>Names the assembly of the editors and views.</summary>
    internal sealed class EditorModule
    {
    }
}
