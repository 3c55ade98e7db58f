/*
 * Declares provider contracts that hand out views such as audience areas, line-array elements,
 * suspension data, mechanics, splay angles, filters and positions, and a set of settings
 * interfaces that pair values with change events. Many providers take an IToolWorkspace, an
 * ISectionItem, an IWorkspaceItem or a SystemSpec. IElementFactory builds an IElementAngleSource,
 * the type that IMechanicsProvider and ISplayAngleProvider take as input. Many settings interfaces
 * are IDisposable, so whoever obtains one owns its release.
 */
using S4.Plugin.AudienceAreas;
using S4.Plugin.LineArrayElements;
using S4.Plugin.LineArrayMechanics;
using S4.Plugin.LineArraySplayAngles;
using S4.Plugin.LineArraySuspension;
using S4.Plugin.LineArraySuspension_v02;
using S4.Plugin.PositionOrientation;
using S4.Plugin.SecondaryProperties;
using S4.Plugin.SystemDefinitionFilterData;
using S4.Plugin.VirtualDSP.OutputFilters;

namespace LineArrayPlugin
{
    internal interface IAudienceAreaProvider
    {
        /// <summary>
        /// Takes no argument, unlike the other providers here, so which audience areas it returns
        /// rests on the implementer's own state.
        /// </summary>
        IAudienceAreas GetAudienceAreas();
    }

    internal interface ILineArrayElementProvider
    {
        ILineArrayElements GetElements(IToolWorkspace workspace);
    }

    /// <summary>
    /// ISuspensionProvider and ILineArraySuspensionProvider both take an IToolWorkspace, but return
    /// the _v02 and the plain suspension interface in turn, from two separately imported
    /// namespaces.
    /// </summary>
    internal interface ISuspensionProvider
    {
        ILineArraySuspension_v02 GetSuspension(IToolWorkspace workspace);
    }

    /// <summary>
    /// Builds an IElementCollection from one ISectionItem.
    /// </summary>
    internal interface IRuleFactory
    {
        IElementCollection CreateRule(ISectionItem section);
    }

    internal interface IMechanicsProvider
    {
        ILineArrayMechanics GetMechanics(IElementAngleSource source);
    }

    internal interface IElementFactory
    {
        IElementAngleSource CreateElements(ISectionItem section, IOptionSet options);
    }

    internal interface ISplayAngleProvider
    {
        ILineArraySplayAngles GetSplayAngles(IElementAngleSource source);
    }

    internal interface ISystemDefinitionProvider
    {
        ISystemDefinitionFilterData GetSystemFilter(SystemSpec spec);
    }

    /// <summary>
    /// IOutputChannelProvider and IOutputFilterProvider both key on an IWorkspaceItem, one
    /// returning IOutputChannelsAccess and the other IOutputFilterAccess.
    /// </summary>
    internal interface IOutputChannelProvider
    {
        IOutputChannelsAccess GetChannels(IWorkspaceItem item);
    }

    internal interface IOutputFilterProvider
    {
        IOutputFilterAccess GetFilter(IWorkspaceItem item);
    }

    internal interface ILineArraySuspensionProvider
    {
        ILineArraySuspension GetSuspensionData(IToolWorkspace workspace);
    }

    /// <summary>
    /// IItemSource and ISelectionSource both take a SystemSpec, as ISystemDefinitionProvider does,
    /// and yield manifests and registrations in turn.
    /// </summary>
    internal interface IItemSource
    {
        System.Collections.Generic.IEnumerable<PluginManifest> GetItems(SystemSpec spec);
    }

    /// <summary>
    /// The handler reads an IKeyValue from a controller, while the writer takes a value and returns
    /// an IKeyValueSource, so reading and applying secondary properties go through two separate
    /// interfaces.
    /// </summary>
    internal interface ISecondaryPropertiesHandler
    {
        IKeyValue GetSecondary(ISecondaryPropertiesController controller);
    }

    internal interface ISecondaryPropertiesWriter
    {
        IKeyValueSource ApplySecondary(ISecondaryPropertiesController controller, object value);
    }

    internal interface IPositionProvider
    {
        IPositionOrientation GetPositionOrientation(ISectionItem section);
    }

    /// <summary>
    /// Consumes the ModuleConfiguration type that IRecordHolder.Record exposes and produces an
    /// IModule.
    /// </summary>
    internal interface IRecordFactory
    {
        IModule CreateRecord(ModuleConfiguration configuration);
    }

    internal interface ISelectionSource
    {
        System.Collections.Generic.IEnumerable<PluginRegistration> GetSelections(SystemSpec spec);
    }

    /// <summary>
    /// ILabelSource, IItemNames and IKeyNames each expose one read-only sequence of strings and
    /// nothing else.
    /// </summary>
    internal interface ILabelSource
    {
        System.Collections.Generic.IEnumerable<string> Labels
        {
            get;
        }
    }

    internal interface IItemNames
    {
        System.Collections.Generic.IEnumerable<string> ItemNames
        {
            get;
        }
    }

    internal interface IKeyNames
    {
        System.Collections.Generic.IEnumerable<string> KeyNames
        {
            get;
        }
    }

    /// <summary>
    /// Level is read-only and has no change event; only opening and closing are announced.
    /// </summary>
    internal interface IToggleState
    {
        bool IsEnabled
        {
            get;
        }

        int Level
        {
            get;
        }

        event System.Action Opened;

        event System.Action Closed;
    }

    /// <summary>
    /// Label is settable, but no change event is declared for it.
    /// </summary>
    public interface INamedItem
    {
        string Label
        {
            get;
            set;
        }
    }

    public interface IVisibilityState
    {
        bool IsVisible
        {
            get;
        }

        event System.Action VisibilityChanged;
    }

    /// <summary>
    /// IsActive is settable and ActiveChanged announces changes to it, and the session is
    /// IDisposable.
    /// </summary>
    internal interface IEnabledSession : System.IDisposable
    {
        bool IsActive
        {
            get;
            set;
        }

        event System.Action ActiveChanged;
    }

    /// <summary>
    /// Each side pairs a Has flag with a double value and gets two events, one for its value and
    /// one for its limit; no limit values are exposed here.
    /// </summary>
    internal interface IDualRangeSource : System.IDisposable
    {
        bool HasLow
        {
            get;
        }

        bool HasHigh
        {
            get;
        }

        double LowValue
        {
            get;
        }

        double HighValue
        {
            get;
        }

        event System.Action LowChanged;

        event System.Action HighChanged;

        event System.Action LowLimitChanged;

        event System.Action HighLimitChanged;
    }

    /// <summary>
    /// Both Value and IsLocked are settable, but only Value has a change event.
    /// </summary>
    internal interface IValueSource
    {
        double Value
        {
            get;
            set;
        }

        bool IsLocked
        {
            get;
            set;
        }

        event System.Action ValueChanged;
    }

    /// <summary>
    /// Each of the six settable properties has its own change event; Mode is typed LoadStage and
    /// Slope SaveStage.
    /// </summary>
    public interface IParameterSet : System.IDisposable
    {
        double Gain
        {
            get;
            set;
        }

        LoadStage Mode
        {
            get;
            set;
        }

        bool IsMuted
        {
            get;
            set;
        }

        SaveStage Slope
        {
            get;
            set;
        }

        bool IsBypassed
        {
            get;
            set;
        }

        int Index
        {
            get;
            set;
        }

        event System.Action GainChanged;

        event System.Action ModeChanged;

        event System.Action MuteChanged;

        event System.Action SlopeChanged;

        event System.Action BypassChanged;

        event System.Action IndexChanged;
    }

    internal interface IMeasurement : System.IDisposable
    {
        /// <summary>
        /// Unit and Levels share the Alignment4 type and Value and GridSpacing are both doubles,
        /// but UnitChanged is the only event, so changes to the other three are not announced
        /// through this interface.
        /// </summary>
        Alignment4 Unit
        {
            get;
        }

        double Value
        {
            get;
        }

        /// <summary>The resolution tiers (Unit).</summary>
        Alignment4 Levels
        {
            get;
        }

        /// <summary>The spacing of the finest tier's points, in metres (Value).</summary>
        double GridSpacing
        {
            get;
        }

        event System.Action UnitChanged;
    }

    internal interface IRecordHolder
    {
        ModuleConfiguration Record
        {
            get;
        }
    }

    public interface IResultHandle : System.IDisposable
    {
        /// <summary>
        /// Result is settable and typed Geometry.TimeDisplayMode; ResultChanged announces changes
        /// to it, and the handle is IDisposable.
        /// </summary>
        Geometry.TimeDisplayMode Result
        {
            get;
            set;
        }

        event System.Action ResultChanged;
    }

    /// <summary>
    /// With no explicit values, Primary is 0, Secondary 1 and Tertiary 2, and a default ChannelKind
    /// is Primary.
    /// </summary>
    internal enum ChannelKind
    {
        Primary,

        Secondary,

        Tertiary
    }

    /// <summary>
    /// Automatic is 0, so a default SpeakerSide is Automatic.
    /// </summary>
    internal enum SpeakerSide
    {
        Automatic,

        Manual
    }

    /// <summary>
    /// Kind, Angle, Distance and Side each have a change event; Count has none.
    /// </summary>
    internal interface ISpeakerSetting : System.IDisposable
    {
        ChannelKind Kind
        {
            get;
        }

        double Angle
        {
            get;
        }

        double Distance
        {
            get;
        }

        SpeakerSide Side
        {
            get;
        }

        int Count
        {
            get;
        }

        event System.Action KindChanged;

        event System.Action AngleChanged;

        event System.Action DistanceChanged;

        event System.Action SideChanged;
    }

    /// <summary>
    /// Top and bottom each get a Has flag, a value and two events; IsLocked and IsEnabled have no
    /// events.
    /// </summary>
    internal interface IBoundsSetting : System.IDisposable
    {
        bool HasTop
        {
            get;
        }

        bool HasBottom
        {
            get;
        }

        double TopValue
        {
            get;
        }

        double BottomValue
        {
            get;
        }

        bool IsLocked
        {
            get;
        }

        bool IsEnabled
        {
            get;
        }

        event System.Action TopChanged;

        event System.Action BottomChanged;

        event System.Action TopValueChanged;

        event System.Action BottomValueChanged;
    }

    internal interface ISettingsHolder
    {
        /// <summary>
        /// Settings is settable, so a holder's ISystemInfo can be replaced whole.
        /// </summary>
        ISystemInfo Settings
        {
            get;
            set;
        }
    }

    internal interface IWindowHost
    {
        /// <summary>
        /// Show takes a Windows Forms IWin32Window as the owner; Hide takes no argument.
        /// </summary>
        void Show(System.Windows.Forms.IWin32Window owner);

        void Hide();
    }

    /// <summary>
    /// Center, Origin and Size return ColorBlendSettings, and Changed uses the SelectionHandler
    /// delegate declared below.
    /// </summary>
    internal interface ISelectableItem
    {
        bool IsSelected
        {
            get;
            set;
        }

        bool IsHighlighted
        {
            get;
            set;
        }

        ColorSpectrumControl Start
        {
            get;
        }

        ColorSpectrumControl End
        {
            get;
        }

        bool CanMove
        {
            get;
        }

        bool CanResize
        {
            get;
        }

        event SelectionHandler Changed;

        ColorBlendSettings Center();

        void Refresh();

        /// <summary>
        /// Apply carries two flags beside the value, notify and force, and since they have no
        /// defaults every caller must supply both.
        /// </summary>
        void Apply(
            object value,
            bool notify,
            bool force);

        /// <summary>
        /// Any class already meets this member through object.ToString, so naming it here adds no
        /// work for an implementer.
        /// </summary>
        string ToString();

        ColorBlendSettings Origin();

        ColorBlendSettings Size();

        /// <summary>
        /// Move takes deltas, SetBounds four absolute edges and Scale two factors, all as float.
        /// </summary>
        void Move(
            float deltaX,
            float deltaY);

        void SetBounds(
            float left,
            float top,
            float right,
            float bottom);

        void Scale(
            float factorX,
            float factorY);
    }

    internal interface IElementEditor
    {
        /// <summary>
        /// The same IEditorView is passed to Attach, Drag and Detach, with Drag adding integer x
        /// and y.
        /// </summary>
        void Attach(IEditorView view);

        void Drag(
            IEditorView view,
            int x,
            int y);

        void Detach(IEditorView view);
    }

    /// <summary>
    /// Handlers receive the sender and a SettingsChangedArgs; ISelectableItem.Changed is declared
    /// with this type.
    /// </summary>
    internal delegate void SelectionHandler(
        object sender,
        SettingsChangedArgs e);
}
