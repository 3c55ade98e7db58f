using System;
using System.Collections.Generic;

namespace Geometry
{
    /// <summary>
    /// The filter mode an optimizer view shows; the numbers are SoundSourceNetwork2.FilterMode's.
    /// </summary>
    public enum OptimizerMode
    {
        Bypass = 1,
        Disabled = 2,
        Filtered = 3,
    }

    /// <summary>
    /// An optimizer front end (built in, or an external optimizer bridged by OptimizerBridge): the
    /// filter sets it offers, the one selected, its mode, and the requests of its user.
    /// </summary>
    public interface OptimizerBase
    {
        OptimizerMode CurrentMode { get; set; }

        IList<Tuple<ulong, string>> FilterSets { set; }

        ulong SelectedSet { get; set; }

        bool EnableFilterExport { get; set; }

        event Action<OptimizerMode> ModeChanged;

        event Action<ulong> FilterSetAdded;

        event Action<ulong> FilterSetSelected;

        event Action ExportRequested;

        event Action<ulong> FilterSetRemoved;

        event Action EditRequested;

        event Action<string> TransmitRequested;

        object GetGui();
    }

    /// <summary>Gives the built-in optimizer.</summary>
    public interface IOptimizerProvider
    {
        OptimizerBase GetOptimizer();
    }

    /// <summary>One optimization run: its name, and the content it starts from.</summary>
    public interface IOptimization
    {
        string Name { get; set; }

        void Load(object content);
    }

    /// <summary>Makes the FIR optimizations (middle-stage items).</summary>
    public interface IFirOptimizationFactory
    {
        IOptimization Create();
    }

    /// <summary>Makes the vendor optimizations (late-stage items).</summary>
    public interface IVendorOptimizationFactory
    {
        IOptimization Create();
    }

    /// <summary>A filter of a preset choice: its name, display name and channel filters.</summary>
    public interface FilterDefinition
    {
        string Name { get; }

        string DisplayName { get; }

        IList<ChannelInfo> Filters { get; }
    }

    /// <summary>A preset choice: its filters and the one selected.</summary>
    public interface FilterDefinitionSet
    {
        string Name { get; }

        IList<FilterDefinition> Filters { get; }

        string SelectedValue { get; set; }

        /// <summary>SelectedValue as the layout settings write it.</summary>
        string FilterName { get; set; }

        event Action Changed;
    }

    /// <summary>A value field of a settings editor.</summary>
    public interface IChannelView
    {
        event Action ValueChanged;

        double Value { get; set; }
    }

    /// <summary>A check box of a settings editor.</summary>
    public interface CheckControl
    {
        event Action CheckedChanged;

        bool Checked { get; set; }
    }

    /// <summary>Makes the confirm/abort frame a settings editor is shown in.</summary>
    public interface ControlProvider
    {
        ActionControl CreateActionControl();
    }

    /// <summary>Makes the selection view of a filter choice.</summary>
    public interface IEditorViewFactory
    {
        IEditorView Create();
    }
}
