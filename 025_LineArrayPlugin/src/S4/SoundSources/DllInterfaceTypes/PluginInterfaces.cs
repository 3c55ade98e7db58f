using System;
using System.Collections.Generic;
using LineArrayPlugin;

// The legacy sound-source plugin interface set: a plugin DLL implements the ones it offers, and
// ExternalSoundSource reads them (each is optional except ISourceProperties).
namespace S4.SoundSources.DllInterfaceTypes
{
    /// <summary>A point or direction as plugins hand it over (metres).</summary>
    internal class Vector3
    {
        public Vector3(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; }

        public double Y { get; }

        public double Z { get; }
    }

    /// <summary>An orientation as a turn by RotationAngle (radians) about RotationAxis.</summary>
    internal class Orientation
    {
        public Orientation(Vector3 rotationAxis, double rotationAngle)
        {
            RotationAxis = rotationAxis;
            RotationAngle = rotationAngle;
        }

        public Vector3 RotationAxis { get; }

        public double RotationAngle { get; }
    }

    internal class SourceLabelChangedEventArgs : EventArgs
    {
        public SourceLabelChangedEventArgs(string label)
        {
            Label = label;
        }

        public string Label { get; }
    }

    /// <summary>The new horizontal and vertical aiming, in radians.</summary>
    internal class SourceOrientationChangedEventArgs : EventArgs
    {
        public SourceOrientationChangedEventArgs(double hor, double ver)
        {
            Hor = hor;
            Ver = ver;
        }

        public double Hor { get; }

        public double Ver { get; }
    }

    /// <summary>The new position, in metres.</summary>
    internal class SourcePositionChangedEventArgs : EventArgs
    {
        public SourcePositionChangedEventArgs(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; }

        public double Y { get; }

        public double Z { get; }
    }

    /// <summary>
    /// The plugin's configuration changed: the new data, its encoding, and whether the edit is
    /// finished (false while it is still going on).
    /// </summary>
    internal class GllConfigurationChangedEventArgs : EventArgs
    {
        public GllConfigurationChangedEventArgs(byte[] configuration, int encoding, bool finished)
        {
            Configuration = configuration;
            Encoding = encoding;
            Finished = finished;
        }

        public byte[] Configuration { get; }

        public int Encoding { get; }

        public bool Finished { get; }
    }

    /// <summary>The label, position and aiming of the source, kept in step both ways.</summary>
    internal interface ISourceProperties
    {
        string Label { get; set; }

        event EventHandler<SourceLabelChangedEventArgs> LabelChanged;

        event EventHandler<SourceOrientationChangedEventArgs> OrientationChanged;

        event EventHandler<SourcePositionChangedEventArgs> PositionChanged;

        void SetOrigin(double x, double y, double z);

        void SetPosition(double x, double y, double z);

        /// <summary>Horizontal, vertical and roll, in radians.</summary>
        void SetOrientation(double horizontal, double vertical, double roll);
    }

    /// <summary>The plugin's own configuration of the source.</summary>
    internal interface IConfiguration
    {
        event EventHandler<GllConfigurationChangedEventArgs> GllConfigurationChanged;

        void GetGllConfiguration(out byte[] data, out int encoding);

        byte[] GetConfiguration();

        void SetConfiguration(byte[] state);

        void SetUnitOfLength(double factor, string unitName);

        void SetAirProperties(double temperature, double humidity, double pressure, double speedOfSound);

        List<TableRow> CreateReportTable();
    }

    internal interface IEmbeddedGui
    {
        IntPtr GetGuiHandle();

        void SendKey(int key);
    }

    internal interface ILinearrayPinPoints
    {
        /// <summary>The pin-point mode and the low and high pin indices.</summary>
        Tuple<PinPointMode, int, int> PinPointModusAndIndicees { get; }

        event Action<PinPointMode> PinPointModeChanged;

        event Action<int, int> PinPointsChanged;
    }

    internal interface IMessages
    {
        /// <summary>The plugin's messages together with ExternalMessages.</summary>
        IEnumerable<Message> CompleteMessageList { get; }

        /// <summary>The messages the host adds (height limits).</summary>
        List<Message> ExternalMessages { get; set; }
    }

    /// <summary>A graphic a plugin adds to the report: its image and description.</summary>
    internal interface IReportGraphics
    {
        ReportGraphic Image { get; }

        string Description { get; }
    }

    internal class ReportGraphic
    {
        public ReportGraphic(System.Drawing.Image image)
        {
            Image = image;
        }

        public System.Drawing.Image Image { get; }
    }

    internal interface IReportProvider
    {
        IEnumerable<IReportGraphics> AdditionalRiggingInfo { get; }
    }

    internal interface IAutoSplay
    {
        event Action AutoSplayRequested;
    }

    internal interface IHeightLimitEditor
    {
        event Action SpawnInternalHeightLimitEditor;
    }

    internal interface ISignalNetworkController
    {
        ISignalNetwork SignalNetwork { get; set; }
    }

    internal interface IOptimizationEngine
    {
        string PreferredOptimizationEngineUniqueIdentifier { get; }
    }

    /// <summary>A plugin that draws with the host's colour theme.</summary>
    internal interface IGuiTheme
    {
    }

    /// <summary>A plugin's optimizer: the filter sets it offers, by id and name, and the selected one.</summary>
    public interface IOptimizer
    {
        List<Tuple<ulong, string>> FilterSets { get; set; }

        ulong SelectedSet { get; set; }
    }

    public interface IOptimizerWithFilterExport : IOptimizer
    {
        IEnumerable<string> PreferredVirtualDSPModelUniqueIdentifier { get; }

        bool EnableFilterExport { get; set; }

        event Action NewOptimization;

        event Action<ulong> RemoveFilterSet;

        event Action<ulong> FilterSetSelected;

        event Action<ulong> EditFilterSet;

        event Action ExportCurrentFilters;

        event Action TransmitCurrentFilters;
    }

    internal enum TiltAngleHandling
    {
        FixedOrientation,
        KeepSystemTiltAngle,
        DefinedSystemRollOff,
        UserDefinedMaximumRollOff,
    }

    /// <summary>A box of a splayable system, chained to the next one (null ends the chain).</summary>
    internal interface ISplayBox
    {
        string Label { get; }

        bool HasSource { get; }

        Vector3 AcousticAxis { get; }

        Vector3 AcousticCenter { get; }

        Vector3 Position { get; }

        Orientation Orientation { get; }

        Vector3 RotationAxis { get; }

        IList<double> AllowedRotationAngles { get; }

        int RotationIndex { get; set; }

        ISplayBox Next { get; }
    }

    internal interface ISplayableSystem
    {
        IEnumerable<ISplayBox> FirstBoxes { get; }

        Orientation Orientation { get; }

        Vector3 Position { get; }

        Vector3 AllowedRotationAxis { get; }

        TiltAngleHandling TiltHandling { get; }

        void Rotate(double angle);

        void RefreshSystem();
    }

    /// <summary>The properties of a mouse handle a plugin offers.</summary>
    internal class MouseHandleProperties
    {
    }

    /// <summary>A line handle: its start point and angle (degrees).</summary>
    internal class MouseHandlePropertiesLine : MouseHandleProperties
    {
        public double StartX { get; set; }

        public double StartY { get; set; }

        public double AngleDegrees { get; set; }
    }

    /// <summary>Which mouse handle changed: its index, or -1 when the set itself changed.</summary>
    internal class MouseHandlesChangedEventArgs : EventArgs
    {
        public MouseHandlesChangedEventArgs()
            : this(-1)
        {
        }

        public MouseHandlesChangedEventArgs(int handleIndex)
        {
            HandleIndex = handleIndex;
        }

        public int HandleIndex { get; }
    }

    internal interface IMouseHandles
    {
        event EventHandler<MouseHandlesChangedEventArgs> MouseHandlesChanged;

        int GetMouseHandleCount();

        MouseHandleProperties GetMouseHandleProperties(int index);

        void SetMouseHandleProperties(int index, MouseHandleProperties properties, bool finished);
    }

    /// <summary>
    /// A plugin's report content, each element with its position in the report (the element
    /// interfaces are in ReportTypes.cs).
    /// </summary>
    internal interface IReportProviderV2
    {
        IEnumerable<IReportHeading> Headings { get; }

        IEnumerable<IReportImage> Images { get; }

        IEnumerable<IReportMulticolumn> MultiColumn { get; }

        IEnumerable<IReportParagraph> Paragraphs { get; }

        IEnumerable<IReportTable> Tables { get; }
    }
}

namespace LineArrayPlugin
{
    /// <summary>The kind of a plugin message.</summary>
    internal enum MessageType
    {
        Info,
        Warning,
        Error,
    }

    /// <summary>A message of a plugin or of the host about a source (IMessages).</summary>
    internal class Message
    {
        public MessageType Type { get; set; }

        public string Category { get; set; }

        public string Text { get; set; }
    }
}

namespace LineArrayPlugin
{
    using S4.SoundSources.DllInterfaceTypes;

    /// <summary>
    /// A legacy plugin's mouse handles as the source hands them to the views: every call goes to
    /// the plugin's handles, and MouseHandlesChanged is raised when they report a change and when
    /// the plugin's configuration changes (the handles follow the configuration).
    /// </summary>
    internal class MouseHandlesAdapter : IMouseHandles
    {
        private readonly IMouseHandles inner;

        public MouseHandlesAdapter(IMouseHandles inner, IConfiguration configuration)
        {
            this.inner = inner;
            inner.MouseHandlesChanged += (sender, e) => MouseHandlesChanged?.Invoke(this, e);
            if (configuration != null)
                configuration.GllConfigurationChanged += (sender, e) => MouseHandlesChanged?.Invoke(this, new MouseHandlesChangedEventArgs());
        }

        public event EventHandler<MouseHandlesChangedEventArgs> MouseHandlesChanged;

        public int GetMouseHandleCount()
        {
            return inner.GetMouseHandleCount();
        }

        public MouseHandleProperties GetMouseHandleProperties(int index)
        {
            return inner.GetMouseHandleProperties(index);
        }

        public void SetMouseHandleProperties(int index, MouseHandleProperties properties, bool finished)
        {
            inner.SetMouseHandleProperties(index, properties, finished);
        }
    }
}
