// The host-side wrappers of the objects a plugin in its own AppDomain hands out
// (IsolatedPluginHost.Wrap): each is a MarshalByRefObject that implements the same plugin
// interface and passes every member on to the plugin's object.
using System;
using System.Collections.Generic;
using S4.SoundSources.DllInterfaceTypes;

namespace LineArrayPlugin
{
    /// <summary>
    /// Each wrapper keeps the plugin-side object in inner and forwards every member unchanged, with
    /// no caching, checks or conversion; values, side effects and exceptions are inner's. As a
    /// MarshalByRefObject, the wrapper crosses AppDomain boundaries by reference: callers there
    /// work through a proxy, and each call runs where the wrapper lives.
    /// </summary>
    internal class eesd : MarshalByRefObject, S4.SoundSources.DllInterfaceTypes.IConfiguration
    {
        private readonly S4.SoundSources.DllInterfaceTypes.IConfiguration inner;

        /// <summary>
        /// The constructor only stores inner; the wrapper holds no other state.
        /// </summary>
        public eesd(S4.SoundSources.DllInterfaceTypes.IConfiguration inner)
        {
            this.inner = inner;
        }

        /// <summary>
        /// Event accessors hand the caller's delegate straight to inner. The wrapper keeps no
        /// handler list and never raises the event itself, and a handler comes off only with a
        /// delegate equal to the one added.
        /// </summary>
        public event EventHandler<S4.SoundSources.DllInterfaceTypes.GllConfigurationChangedEventArgs> GllConfigurationChanged
        {
            add { inner.GllConfigurationChanged += value; }
            remove { inner.GllConfigurationChanged -= value; }
        }

        /// <summary>
        /// Both out values are exactly what inner assigns; the wrapper reads neither.
        /// </summary>
        public void GetGllConfiguration(out byte[] data, out int encoding)
        {
            inner.GetGllConfiguration(out data, out encoding);
        }

        public byte[] GetConfiguration()
        {
            return inner.GetConfiguration();
        }

        /// <summary>
        /// The state array goes to inner as given; the wrapper neither validates it nor keeps it.
        /// </summary>
        public void SetConfiguration(byte[] state)
        {
            inner.SetConfiguration(state);
        }

        public void SetUnitOfLength(double factor, string unitName)
        {
            inner.SetUnitOfLength(factor, unitName);
        }

        /// <summary>
        /// The arguments keep their order and aren't converted, so the caller must already supply
        /// them in the units inner expects.
        /// </summary>
        public void SetAirProperties(double temperature, double humidity, double pressure, double speedOfSound)
        {
            inner.SetAirProperties(temperature, humidity, pressure, speedOfSound);
        }

        /// <summary>
        /// The list comes back as inner returns it; the wrapper doesn't build one or hold on to it.
        /// </summary>
        public List<TableRow> CreateReportTable()
        {
            return inner.CreateReportTable();
        }
    }

    internal class eesf : MarshalByRefObject, S4.SoundSources.DllInterfaceTypes.IEmbeddedGui
    {
        private readonly S4.SoundSources.DllInterfaceTypes.IEmbeddedGui inner;

        public eesf(S4.SoundSources.DllInterfaceTypes.IEmbeddedGui inner)
        {
            this.inner = inner;
        }

        /// <summary>
        /// The handle passes through as a raw IntPtr; the wrapper neither creates nor releases the
        /// window behind it.
        /// </summary>
        public IntPtr GetGuiHandle()
        {
            return inner.GetGuiHandle();
        }

        /// <summary>
        /// The key code goes through as an int, untranslated.
        /// </summary>
        public void SendKey(int key)
        {
            inner.SendKey(key);
        }
    }

    /// <summary>
    /// Mouse handles are reached by index; the count and the properties at each index both come
    /// from inner.
    /// </summary>
    internal class eesq : MarshalByRefObject, S4.SoundSources.DllInterfaceTypes.IMouseHandles
    {
        private readonly S4.SoundSources.DllInterfaceTypes.IMouseHandles inner;

        public eesq(S4.SoundSources.DllInterfaceTypes.IMouseHandles inner)
        {
            this.inner = inner;
        }

        public event EventHandler<S4.SoundSources.DllInterfaceTypes.MouseHandlesChangedEventArgs> MouseHandlesChanged
        {
            add { inner.MouseHandlesChanged += value; }
            remove { inner.MouseHandlesChanged -= value; }
        }

        public int GetMouseHandleCount()
        {
            return inner.GetMouseHandleCount();
        }

        /// <summary>
        /// The index isn't checked against GetMouseHandleCount here; any range check, and what
        /// happens out of range, is up to inner.
        /// </summary>
        public S4.SoundSources.DllInterfaceTypes.MouseHandleProperties GetMouseHandleProperties(int index)
        {
            return inner.GetMouseHandleProperties(index);
        }

        /// <summary>
        /// finished is forwarded as given, so inner alone decides how a call with false differs
        /// from one with true.
        /// </summary>
        public void SetMouseHandleProperties(int index, S4.SoundSources.DllInterfaceTypes.MouseHandleProperties properties, bool finished)
        {
            inner.SetMouseHandleProperties(index, properties, finished);
        }
    }

    internal class eeth : MarshalByRefObject, S4.SoundSources.DllInterfaceTypes.ISourceProperties
    {
        private readonly S4.SoundSources.DllInterfaceTypes.ISourceProperties inner;

        public eeth(S4.SoundSources.DllInterfaceTypes.ISourceProperties inner)
        {
            this.inner = inner;
        }

        /// <summary>
        /// Get and set both go to inner, so a read after a write returns whatever inner then holds;
        /// the wrapper keeps no copy.
        /// </summary>
        public string Label
        {
            get { return inner.Label; }
            set { inner.Label = value; }
        }

        public event EventHandler<S4.SoundSources.DllInterfaceTypes.SourceLabelChangedEventArgs> LabelChanged
        {
            add { inner.LabelChanged += value; }
            remove { inner.LabelChanged -= value; }
        }

        public event EventHandler<S4.SoundSources.DllInterfaceTypes.SourceOrientationChangedEventArgs> OrientationChanged
        {
            add { inner.OrientationChanged += value; }
            remove { inner.OrientationChanged -= value; }
        }

        public event EventHandler<S4.SoundSources.DllInterfaceTypes.SourcePositionChangedEventArgs> PositionChanged
        {
            add { inner.PositionChanged += value; }
            remove { inner.PositionChanged -= value; }
        }

        /// <summary>
        /// These three setters pass their values in the order and units they receive, without
        /// conversion.
        /// </summary>
        public void SetOrigin(double x, double y, double z)
        {
            inner.SetOrigin(x, y, z);
        }

        public void SetPosition(double x, double y, double z)
        {
            inner.SetPosition(x, y, z);
        }

        public void SetOrientation(double horizontal, double vertical, double roll)
        {
            inner.SetOrientation(horizontal, vertical, roll);
        }
    }

    internal class eest : MarshalByRefObject, S4.SoundSources.DllInterfaceTypes.IOptimizerWithFilterExport
    {
        private readonly S4.SoundSources.DllInterfaceTypes.IOptimizerWithFilterExport inner;

        public eest(S4.SoundSources.DllInterfaceTypes.IOptimizerWithFilterExport inner)
        {
            this.inner = inner;
        }

        /// <summary>
        /// Makes the wrapper of an optimizer with filter export.
        /// </summary>
        public static readonly Creator jblp = new Creator();

        /// <summary>
        /// Creator has no state, so the one shared jblp instance can serve every caller.
        /// </summary>
        internal class Creator
        {
            /// <summary>
            /// Each call returns a new wrapper, even for an optimizer already wrapped, so comparing
            /// wrappers by reference doesn't identify the same optimizer.
            /// </summary>
            public eest uqdu(S4.SoundSources.DllInterfaceTypes.IOptimizerWithFilterExport optimizer)
            {
                return new eest(optimizer);
            }
        }

        public IEnumerable<string> PreferredVirtualDSPModelUniqueIdentifier
        {
            // Each read returns inner's sequence as it stands at that moment.
            get { return inner.PreferredVirtualDSPModelUniqueIdentifier; }
        }

        /// <summary>
        /// The wrapper keeps no list of its own; both the getter and the setter go to inner.
        /// </summary>
        public List<Tuple<ulong, string>> FilterSets
        {
            get { return inner.FilterSets; }
            set { inner.FilterSets = value; }
        }

        public ulong SelectedSet
        {
            // The id passes both ways unchecked; the wrapper doesn't compare it with FilterSets.
            get { return inner.SelectedSet; }
            set { inner.SelectedSet = value; }
        }

        public bool EnableFilterExport
        {
            get { return inner.EnableFilterExport; }
            set { inner.EnableFilterExport = value; }
        }

        public event Action NewOptimization
        {
            add { inner.NewOptimization += value; }
            remove { inner.NewOptimization -= value; }
        }

        /// <summary>
        /// These events carry the ulong that inner raises them with; the wrapper adds nothing and
        /// checks nothing.
        /// </summary>
        public event Action<ulong> RemoveFilterSet
        {
            add { inner.RemoveFilterSet += value; }
            remove { inner.RemoveFilterSet -= value; }
        }

        public event Action<ulong> FilterSetSelected
        {
            add { inner.FilterSetSelected += value; }
            remove { inner.FilterSetSelected -= value; }
        }

        public event Action<ulong> EditFilterSet
        {
            add { inner.EditFilterSet += value; }
            remove { inner.EditFilterSet -= value; }
        }

        public event Action ExportCurrentFilters
        {
            add { inner.ExportCurrentFilters += value; }
            remove { inner.ExportCurrentFilters -= value; }
        }

        public event Action TransmitCurrentFilters
        {
            add { inner.TransmitCurrentFilters += value; }
            remove { inner.TransmitCurrentFilters -= value; }
        }
    }

    /// <summary>
    /// Exposes only a read of the preferred engine identifier; nothing can be set through this
    /// wrapper.
    /// </summary>
    internal class eeso : MarshalByRefObject, S4.SoundSources.DllInterfaceTypes.IOptimizationEngine
    {
        private readonly S4.SoundSources.DllInterfaceTypes.IOptimizationEngine inner;

        public eeso(S4.SoundSources.DllInterfaceTypes.IOptimizationEngine inner)
        {
            this.inner = inner;
        }

        public string PreferredOptimizationEngineUniqueIdentifier
        {
            get { return inner.PreferredOptimizationEngineUniqueIdentifier; }
        }
    }

    internal class eess : MarshalByRefObject, S4.SoundSources.DllInterfaceTypes.ILinearrayPinPoints
    {
        private readonly S4.SoundSources.DllInterfaceTypes.ILinearrayPinPoints inner;

        public eess(S4.SoundSources.DllInterfaceTypes.ILinearrayPinPoints inner)
        {
            this.inner = inner;
        }

        /// <summary>
        /// Each read asks inner again. A Tuple can't change after it is created, so a kept tuple is
        /// a snapshot that won't follow later PinPointsChanged or PinPointModeChanged events.
        /// </summary>
        public Tuple<PinPointMode, int, int> PinPointModusAndIndicees
        {
            get { return inner.PinPointModusAndIndicees; }
        }

        public event Action<PinPointMode> PinPointModeChanged
        {
            add { inner.PinPointModeChanged += value; }
            remove { inner.PinPointModeChanged -= value; }
        }

        public event Action<int, int> PinPointsChanged
        {
            add { inner.PinPointsChanged += value; }
            remove { inner.PinPointsChanged -= value; }
        }
    }

    internal class eeti : MarshalByRefObject, S4.SoundSources.DllInterfaceTypes.IMessages
    {
        private readonly S4.SoundSources.DllInterfaceTypes.IMessages inner;

        public eeti(S4.SoundSources.DllInterfaceTypes.IMessages inner)
        {
            this.inner = inner;
        }

        /// <summary>
        /// CompleteMessageList can only be read. ExternalMessages can be replaced through the
        /// setter, and the wrapper keeps no list of its own.
        /// </summary>
        public IEnumerable<Message> CompleteMessageList
        {
            get { return inner.CompleteMessageList; }
        }

        public List<Message> ExternalMessages
        {
            get { return inner.ExternalMessages; }
            set { inner.ExternalMessages = value; }
        }
    }

    /// <summary>
    /// Only keeps inner; it passes no member on.
    /// </summary>
    internal class eesj : MarshalByRefObject, S4.SoundSources.DllInterfaceTypes.IGuiTheme
    {
        private readonly S4.SoundSources.DllInterfaceTypes.IGuiTheme inner;

        public eesj(S4.SoundSources.DllInterfaceTypes.IGuiTheme inner)
        {
            this.inner = inner;
        }
    }

    internal class eesc : MarshalByRefObject, S4.SoundSources.DllInterfaceTypes.IAutoSplay
    {
        private readonly S4.SoundSources.DllInterfaceTypes.IAutoSplay inner;

        public eesc(S4.SoundSources.DllInterfaceTypes.IAutoSplay inner)
        {
            this.inner = inner;
        }

        /// <summary>
        /// The handler is registered on inner, so it runs whenever inner raises AutoSplayRequested.
        /// </summary>
        public event Action AutoSplayRequested
        {
            add { inner.AutoSplayRequested += value; }
            remove { inner.AutoSplayRequested -= value; }
        }
    }

    /// <summary>
    /// Every getter reads through to inner on each access, so values read after Rotate or
    /// RefreshSystem reflect whatever inner reports at that point; nothing is cached.
    /// </summary>
    internal class eetj : MarshalByRefObject, S4.SoundSources.DllInterfaceTypes.ISplayableSystem
    {
        private readonly S4.SoundSources.DllInterfaceTypes.ISplayableSystem inner;

        public eetj(S4.SoundSources.DllInterfaceTypes.ISplayableSystem inner)
        {
            this.inner = inner;
        }

        public IEnumerable<S4.SoundSources.DllInterfaceTypes.ISplayBox> FirstBoxes
        {
            get { return inner.FirstBoxes; }
        }

        public S4.SoundSources.DllInterfaceTypes.Orientation Orientation
        {
            get { return inner.Orientation; }
        }

        public S4.SoundSources.DllInterfaceTypes.Vector3 Position
        {
            get { return inner.Position; }
        }

        public S4.SoundSources.DllInterfaceTypes.Vector3 AllowedRotationAxis
        {
            get { return inner.AllowedRotationAxis; }
        }

        public S4.SoundSources.DllInterfaceTypes.TiltAngleHandling TiltHandling
        {
            get { return inner.TiltHandling; }
        }

        public void Rotate(double angle)
        {
            // The angle goes to inner unconverted, so it must already be in the unit inner uses.
            inner.Rotate(angle);
        }

        public void RefreshSystem()
        {
            inner.RefreshSystem();
        }
    }

    /// <summary>
    /// One read-only sequence, fetched from inner on every read.
    /// </summary>
    internal class eetc : MarshalByRefObject, S4.SoundSources.DllInterfaceTypes.IReportProvider
    {
        private readonly S4.SoundSources.DllInterfaceTypes.IReportProvider inner;

        public eetc(S4.SoundSources.DllInterfaceTypes.IReportProvider inner)
        {
            this.inner = inner;
        }

        public IEnumerable<S4.SoundSources.DllInterfaceTypes.IReportGraphics> AdditionalRiggingInfo
        {
            get { return inner.AdditionalRiggingInfo; }
        }
    }

    internal class eesk : MarshalByRefObject, S4.SoundSources.DllInterfaceTypes.IHeightLimitEditor
    {
        private readonly S4.SoundSources.DllInterfaceTypes.IHeightLimitEditor inner;

        public eesk(S4.SoundSources.DllInterfaceTypes.IHeightLimitEditor inner)
        {
            this.inner = inner;
        }

        public event Action SpawnInternalHeightLimitEditor
        {
            add { inner.SpawnInternalHeightLimitEditor += value; }
            remove { inner.SpawnInternalHeightLimitEditor -= value; }
        }
    }

    internal class eesp : MarshalByRefObject, S4.SoundSources.ILibrary
    {
        private readonly S4.SoundSources.ILibrary inner;

        public eesp(S4.SoundSources.ILibrary inner)
        {
            this.inner = inner;
        }

        /// <summary>
        /// The language string goes to inner as given; the wrapper applies nothing itself.
        /// </summary>
        public void SetLanguage(string language)
        {
            inner.SetLanguage(language);
        }

        /// <summary>
        /// The format provider goes to inner as given; the wrapper formats nothing itself.
        /// </summary>
        public void SetFormatProvider(IFormatProvider formatProvider)
        {
            inner.SetFormatProvider(formatProvider);
        }

        /// <summary>
        /// The file list and the installation bytes come straight from inner; the wrapper neither
        /// caches nor alters them.
        /// </summary>
        public IList<string> GetFiles()
        {
            return inner.GetFiles();
        }

        public byte[] GetInstallationData()
        {
            return inner.GetInstallationData();
        }

        /// <summary>
        /// Both the client string and the returned Version pass through untouched.
        /// </summary>
        public Version GetRecommendedClientVersion(string client)
        {
            return inner.GetRecommendedClientVersion(client);
        }
    }

    /// <summary>
    /// Five read-only sequences, each fetched from inner on every read, with no caching.
    /// </summary>
    internal class eetd : MarshalByRefObject, S4.SoundSources.DllInterfaceTypes.IReportProviderV2
    {
        private readonly S4.SoundSources.DllInterfaceTypes.IReportProviderV2 inner;

        public eetd(S4.SoundSources.DllInterfaceTypes.IReportProviderV2 inner)
        {
            this.inner = inner;
        }

        public IEnumerable<IReportHeading> Headings
        {
            get { return inner.Headings; }
        }

        public IEnumerable<IReportImage> Images
        {
            get { return inner.Images; }
        }

        public IEnumerable<IReportMulticolumn> MultiColumn
        {
            get { return inner.MultiColumn; }
        }

        public IEnumerable<IReportParagraph> Paragraphs
        {
            get { return inner.Paragraphs; }
        }

        public IEnumerable<IReportTable> Tables
        {
            get { return inner.Tables; }
        }
    }

    internal class eetf : MarshalByRefObject, S4.SoundSources.DllInterfaceTypes.ISignalNetworkController
    {
        private readonly S4.SoundSources.DllInterfaceTypes.ISignalNetworkController inner;

        public eetf(S4.SoundSources.DllInterfaceTypes.ISignalNetworkController inner)
        {
            this.inner = inner;
        }

        /// <summary>
        /// Setting the value hands it to inner as received, and the getter returns what inner
        /// holds.
        /// </summary>
        public ISignalNetwork SignalNetwork
        {
            get { return inner.SignalNetwork; }
            set { inner.SignalNetwork = value; }
        }
    }
    /// <summary>
    /// The wrapper of a licensing client a plugin hands out; it passes nothing on, since the
    /// program calls no member of it.
    /// </summary>
    internal class eesg : MarshalByRefObject, AFMG.ExLicencing.Definitions.IExtendedLicencingClient
    {
        private readonly AFMG.ExLicencing.Definitions.IExtendedLicencingClient inner;

        public eesg(AFMG.ExLicencing.Definitions.IExtendedLicencingClient inner)
        {
            this.inner = inner;
        }
    }
}
