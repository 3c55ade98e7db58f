using System;
using S4.SoundSources.DllInterfaceTypes;

// What a sound-source plugin of the plugin-instance model offers the host (ExternalSoundSource
// reads them from its IPluginInstance), and what the host injects into it.
namespace S4.Plugin.Interfaces
{
    /// <summary>The plugin's configuration as ASCII data, and its change event.</summary>
    internal interface IExternalGll
    {
        byte[] GetAsciiXglc();

        void SetAsciiXglc(byte[] configuration);

        event Action XglcChanged;
    }

    /// <summary>The plugin's own state, stored with the project.</summary>
    internal interface IExternalPersistence
    {
        byte[] GetState();

        void SetState(byte[] state);
    }

    /// <summary>The plugin's properties panel (a WinForms control).</summary>
    internal interface IExternalPropertiesController
    {
        object WinFormsGui { get; }
    }

    /// <summary>The legacy interfaces a plugin-instance plugin still offers on its GUI side.</summary>
    internal interface ILegacyExternalGui
    {
        IAutoSplay AutoSplay { get; }

        IHeightLimitEditor HeightLimitEditor { get; }
    }

    /// <summary>The legacy interfaces a plugin-instance plugin still offers on its model side.</summary>
    internal interface ILegacyExternalModel
    {
        ISourceProperties SourceProperties { get; }

        ILinearrayPinPoints LinearrayPinPoints { get; }

        IMessages Messages { get; }

        IReportProvider ReportProvider { get; }
    }

    /// <summary>The unit system of lengths a plugin shows.</summary>
    internal enum UnitSystem
    {
        Metric,
        Imperial,
    }

    /// <summary>The host's display settings a plugin follows (injected as a model).</summary>
    internal interface ICommonGuiConfiguration
    {
        UnitSystem ActiveUnitSystem { get; set; }

        event Action ActiveUnitSystemChanged;
    }
}
