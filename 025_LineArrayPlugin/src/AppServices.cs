using System;
using System.Collections.Generic;
using System.Linq;
using AppHost;

namespace LineArrayPlugin
{
    /// <summary>
    /// The root the main window resolves from the container (AppContainer.ResolveRoot): every
    /// service the window uses, handed in by Windsor through the constructor. Disposing it
    /// disposes the services it holds that are disposable (before the container goes), but not
    /// the database service, which the launcher owns.
    /// </summary>
    internal class AppServices : IDisposable
    {
        private bool disposed;
        private readonly IChartContainer chartContainer;

        public AppServices(IClipFactory mwah,
            IObjectCollection mwak,
            IItemCollection2<ISectionItem> mwaq,
            IObjectCollection mwar,
            IToggle mwas,
            ITimer mwat,
            Geometry.IViewFactory2 mwax,
            LevelViewDockContent mwaz,
            IValueSource mwbd,
            IBatchRecorder mwbf,
            IInstantiatorTry mwbj,
            IWindowHost mwbl,
            IStartable mwbm,
            IQueryEngine mwbu,
            IStateProvider mwbv,
            ISectionSource mwbw,
            IViewSettings mwby,
            IFileDialogFactory mwbz,
            IEntryFormatter mwca,
            IApplierProvider mwcb,
            ISessionProvider mwcd,
            IVectorProvider mwce,
            IRelationFactory mwcf,
            IRecordLookup mwcg,
            IOrderService mwch,
            IQueryObjectFactory mwci,
            DatabaseService mwcj,
            IServiceTwentyFour mwck,
            IServiceTwentyFive mwcl,
            IReader mwcp,
            IItemProvider mwcu,
            IFileLoader mwcv,
            System.IO.Abstractions.IFileSystem mwcw,
            ISelectionSource mwcx,
            IPluginLookup mwcy,
            IAuditLogger mwda,
            IValueReader mwde,
            IImportViewFactory mwdg,
            ITagProvider mwdj,
            IFinalizerFactory mwdi,
            IBinder<int> mwdo,
            IHashFromFileBundle mwdp,
            IWorkflowContext mwdq,
            ISubmitter mwdr,
            IVisibilityState visibilityState,
            IResolver resolver,
            IRequestHandler requestHandler,
            IRunner runner,
            IFactory lineArraySettings,
            IPositionHolder positionHolder,
            IChartContainer chartContainer,
            ColorSpectrumModel colorSpectrum,
            ICollection<ChildItem> childItems,
            IEntryTracker mwbb,
            ITransaction mwbr,
            IRecorder transmitter,
            ISecondaryPropertiesState mwdk,
            IPayload mwaj,
            IItemCollection2<IConnection> mwau,
            IEnabledSession mway,
            IItemCollection2<IItemContainer> mwav,
            IRunnerFactory2 mwaw,
            IActivator mwbe,
            IHandleFactory mwbs,
            ISourceRefProvider mwbt,
            IOpenerUntyped mwcn,
            IDockPanel mwco,
            Geometry.GuiFramework mwcz,
            IStateSourceFactory mwdm,
            ISessionProvider2 mwdl,
            IMessageSink mwcr,
            IChangeSource mwbx,
            ISignalHolder mwam,
            IHasShape mwbg,
            Geometry.IRulerView mwbh,
            IOpenerUntyped mwbi,
            IDataTransfer mwbo,
            ILockable mwbn,
            IPositioned mwbq,
            IPlacementWriter mwag,
            IStepControl mwcs,
            IScopedSession mwba,
            IConnector3 mwbc)
        {
            this.mwbx = mwbx;
            this.mwcr = mwcr;
            this.mwau = mwau;
            this.mway = mway;
            this.mwav = mwav;
            this.mwaw = mwaw;
            this.mwbe = mwbe;
            this.mwbs = mwbs;
            this.mwbt = mwbt;
            this.mwcn = mwcn;
            this.mwco = mwco;
            this.mwcz = mwcz;
            this.mwdm = mwdm;
            this.mwdl = mwdl;
            this.mwam = mwam;
            this.mwbg = mwbg;
            this.mwbh = mwbh;
            this.mwbi = mwbi;
            this.mwbo = mwbo;
            this.mwbn = mwbn;
            this.mwbq = mwbq;
            this.mwag = mwag;
            this.mwcs = mwcs;
            this.mwba = mwba;
            this.mwbc = mwbc;
            this.mwaj = mwaj;
            this.mwdk = mwdk;
            this.mwbb = mwbb;
            this.mwbr = mwbr;
            mwai = transmitter;
            VisibilityState = visibilityState;
            Resolver = resolver;
            RequestHandler = requestHandler;
            Runner = runner;
            LineArraySettings = lineArraySettings;
            PositionHolder = positionHolder;
            this.chartContainer = chartContainer;
            ColorSpectrum = colorSpectrum;
            ChildItems = childItems;
            this.mwah = mwah;
            this.mwak = mwak;
            this.mwaq = mwaq;
            this.mwar = mwar;
            this.mwas = mwas;
            this.mwat = mwat;
            this.mwax = mwax;
            this.mwaz = mwaz;
            this.mwbd = mwbd;
            this.mwbf = mwbf;
            this.mwbj = mwbj;
            this.mwbl = mwbl;
            this.mwbm = mwbm;
            this.mwbu = mwbu;
            this.mwbv = mwbv;
            this.mwbw = mwbw;
            this.mwby = mwby;
            this.mwbz = mwbz;
            this.mwca = mwca;
            this.mwcb = mwcb;
            this.mwcd = mwcd;
            this.mwce = mwce;
            this.mwcf = mwcf;
            this.mwcg = mwcg;
            this.mwch = mwch;
            this.mwci = mwci;
            this.mwcj = mwcj;
            this.mwck = mwck;
            this.mwcl = mwcl;
            this.mwcp = mwcp;
            this.mwcu = mwcu;
            this.mwcv = mwcv;
            this.mwcw = mwcw;
            this.mwcx = mwcx;
            this.mwcy = mwcy;
            this.mwda = mwda;
            this.mwde = mwde;
            this.mwdg = mwdg;
            this.mwdj = mwdj;
            this.mwdi = mwdi;
            this.mwdo = mwdo;
            this.mwdp = mwdp;
            this.mwdq = mwdq;
            this.mwdr = mwdr;
        }

        /// <summary>
        /// The clip factory the project's workspace takes.
        /// </summary>
        public IClipFactory mwah { get; }

        /// <summary>
        /// The first object store (ComponentKey17).
        /// </summary>
        public IObjectCollection mwak { get; }

        /// <summary>
        /// The the project's sound sources as sections.
        /// </summary>
        public IItemCollection2<ISectionItem> mwaq { get; }

        /// <summary>
        /// The the selection (ComponentKey18, ProjectSelectionService).
        /// </summary>
        public IObjectCollection mwar { get; }

        /// <summary>
        /// The side view's image export.
        /// </summary>
        public IToggle mwas { get; }

        /// <summary>
        /// The message box factory.
        /// </summary>
        public ITimer mwat { get; }

        /// <summary>
        /// What sends a source's filters to the amplifiers (the exported IRecorder, FirTransmitter),
        /// from the program-wide locator, for the sources that are made without the container.
        /// </summary>
        public static IRecorder Dispatcher => global::ServiceLocator.Current().Resolve<IRecorder>();

        /// <summary>
        /// The beam-steering view factory.
        /// </summary>
        public Geometry.IViewFactory2 mwax { get; }

        /// <summary>
        /// The level view.
        /// </summary>
        public LevelViewDockContent mwaz { get; }

        /// <summary>
        /// The options source.
        /// </summary>
        public IValueSource mwbd { get; }

        /// <summary>
        /// The FIR transmission of all sources.
        /// </summary>
        public IBatchRecorder mwbf { get; }

        /// <summary>
        /// The source instantiator.
        /// </summary>
        public IInstantiatorTry mwbj { get; }

        /// <summary>
        /// The busy window.
        /// </summary>
        public IWindowHost mwbl { get; }

        /// <summary>
        /// The start-up initializer.
        /// </summary>
        public IStartable mwbm { get; }

        /// <summary>
        /// The query engine the workspace takes.
        /// </summary>
        public IQueryEngine mwbu { get; }

        /// <summary>
        /// The move-active-sources window.
        /// </summary>
        public IStateProvider mwbv { get; }

        /// <summary>
        /// The active sound sources.
        /// </summary>
        public ISectionSource mwbw { get; }

        /// <summary>
        /// The save-file dialogs of the exports.
        /// </summary>
        public IViewSettings mwby { get; }

        /// <summary>
        /// The open-file dialogs.
        /// </summary>
        public IFileDialogFactory mwbz { get; }

        /// <summary>
        /// The create-sound-source dialog.
        /// </summary>
        public IEntryFormatter mwca { get; }

        /// <summary>
        /// The sound-source query applier.
        /// </summary>
        public IApplierProvider mwcb { get; }

        /// <summary>
        /// The manage-system-definitions session.
        /// </summary>
        public ISessionProvider mwcd { get; }

        /// <summary>
        /// The plan view bounds.
        /// </summary>
        public IVectorProvider mwce { get; }

        /// <summary>
        /// The creates a source from a system definition entry.
        /// </summary>
        public IRelationFactory mwcf { get; }

        /// <summary>
        /// The record lookup the workspace takes.
        /// </summary>
        public IRecordLookup mwcg { get; }

        /// <summary>
        /// The database command objects.
        /// </summary>
        public IOrderService mwch { get; }

        /// <summary>
        /// The database query objects.
        /// </summary>
        public IQueryObjectFactory mwci { get; }

        /// <summary>
        /// The the local database service.
        /// </summary>
        public DatabaseService mwcj { get; }

        /// <summary>
        /// The database item factory.
        /// </summary>
        public IServiceTwentyFour mwck { get; }

        /// <summary>
        /// The database image factory.
        /// </summary>
        public IServiceTwentyFive mwcl { get; }

        /// <summary>
        /// The reader the workspace takes.
        /// </summary>
        public IReader mwcp { get; }

        /// <summary>
        /// The system definitions stored in a project.
        /// </summary>
        public IItemProvider mwcu { get; }

        /// <summary>
        /// The system-definition file importer.
        /// </summary>
        public IFileLoader mwcv { get; }

        /// <summary>
        /// The file system.
        /// </summary>
        public System.IO.Abstractions.IFileSystem mwcw { get; }

        /// <summary>
        /// The plugin selections of a system definition.
        /// </summary>
        public ISelectionSource mwcx { get; }

        /// <summary>
        /// The plugin instances by source.
        /// </summary>
        public IPluginLookup mwcy { get; }

        /// <summary>
        /// The modal host factory.
        /// </summary>
        public IAuditLogger mwda { get; }

        /// <summary>
        /// The status-bar surface of a project.
        /// </summary>
        public IValueReader mwde { get; }

        /// <summary>
        /// The import dialog views.
        /// </summary>
        public IImportViewFactory mwdg { get; }

        /// <summary>
        /// The secondary-properties view of the selection.
        /// </summary>
        public ITagProvider mwdj { get; }

        /// <summary>
        /// The project status dialog.
        /// </summary>
        public IFinalizerFactory mwdi { get; }

        /// <summary>
        /// The progress stepper.
        /// </summary>
        public IBinder<int> mwdo { get; }

        /// <summary>
        /// The bundle hashes.
        /// </summary>
        public IHashFromFileBundle mwdp { get; }

        /// <summary>
        /// The data types of the database.
        /// </summary>
        public IWorkflowContext mwdq { get; }

        /// <summary>
        /// The speaker layout (.xld) export.
        /// </summary>
        public ISubmitter mwdr { get; }

        /// <summary>
        /// Whether the expert-only parts show (the reports ask it).
        /// </summary>
        public IVisibilityState VisibilityState { get; }

        /// <summary>
        /// The reports' resolver, request handler and runner (SoundSourceReport).
        /// </summary>
        public IResolver Resolver { get; }

        public IRequestHandler RequestHandler { get; }

        public IRunner Runner { get; }

        /// <summary>
        /// The report document factory the line array report takes.
        /// </summary>
        public IFactory LineArraySettings { get; }

        /// <summary>
        /// The side view's shown section (the side view report).
        /// </summary>
        public IPositionHolder PositionHolder { get; }

        /// <summary>
        /// The side view's visualizer (the chart container AppContainer pins under ComponentKey22),
        /// its colour spectrum and its visuals, as the side view report draws them.
        /// </summary>
        public ApplicationContext ApplicationContext => (ApplicationContext)chartContainer;

        public ColorSpectrumModel ColorSpectrum { get; }

        public ICollection<ChildItem> ChildItems { get; }

        /// <summary>
        /// The receivers' direct sound results (the frequency response and time-of-arrival views).
        /// </summary>
        public IEntryTracker mwbb { get; }

        /// <summary>
        /// The snap of the selected source below its upper (xebh) or above its lower (xebi) height
        /// limit.
        /// </summary>
        public ITransaction mwbr { get; }

        /// <summary>
        /// Whether the selection has secondary properties (the window mwdj shows them).
        /// </summary>
        public ISecondaryPropertiesState mwdk { get; }

        /// <summary>
        /// The side view's panel (ColorLegendBinding): its payload, the chart framed by its ruler
        /// beside the colour legend, goes into the side view window.
        /// </summary>
        public IPayload mwaj { get; }

        /// <summary>
        /// The object properties view's services (LogSink): the project's coverage links, whether
        /// coverage areas show, the audience zones (ComponentKey26), the line array editor's
        /// optimisation runs, the zones' project-settings link, the reports' resolver (mwbp, the
        /// line array editor's warnings), the warnings views, the zones' area editors, the name
        /// watches (the view's title), the theme, the plugin views' wrapper, and the IIR
        /// optimisation's state and start (mwdl also starts it from the main menu).
        /// </summary>
        public IItemCollection2<IConnection> mwau { get; }

        public IEnabledSession mway { get; }

        public IItemCollection2<IItemContainer> mwav { get; }

        public IRunnerFactory2 mwaw { get; }

        public IActivator mwbe { get; }

        public IResolver mwbp => Resolver;

        public IHandleFactory mwbs { get; }

        public ISourceRefProvider mwbt { get; }

        public IOpenerUntyped mwcn { get; }

        public IDockPanel mwco { get; }

        public Geometry.GuiFramework mwcz { get; }

        public IStateSourceFactory mwdm { get; }

        public ISessionProvider2 mwdl { get; }

        /// <summary>
        /// What writes a zone's or line's background image and tells the views to redraw it
        /// (ItemNotifier): the calibration dialog and the top view take it.
        /// </summary>
        public IMessageSink mwcr { get; }

        /// <summary>
        /// The level statistics calculation of the mapping (ComponentKey02, shared with the mapping
        /// levels updater and the point grouper); the window stops it when it closes.
        /// </summary>
        public IChangeSource mwbx { get; }

        /// <summary>
        /// The top view's sound source visuals (TopViewSoundSourcesController).
        /// </summary>
        public ISignalHolder mwam { get; }

        /// <summary>
        /// The section of the plan the top view shows (TopViewHost).
        /// </summary>
        public IHasShape mwbg { get; }

        /// <summary>
        /// The top view's ruler.
        /// </summary>
        public Geometry.IRulerView mwbh { get; }

        /// <summary>
        /// The names of the objects the top view's pointer is over.
        /// </summary>
        public IOpenerUntyped mwbi { get; }

        /// <summary>
        /// Pastes a copied source's settings onto another source.
        /// </summary>
        public IDataTransfer mwbo { get; }

        /// <summary>
        /// The object the side views show, which the top view selects unless it is locked.
        /// </summary>
        public ILockable mwbn { get; }

        /// <summary>
        /// The steps the arrow keys move and turn the selected object by (NavigationSettings).
        /// </summary>
        public IPositioned mwbq { get; }

        /// <summary>
        /// Places a new receiver (LabelAdder).
        /// </summary>
        public IPlacementWriter mwag { get; }

        /// <summary>
        /// Holds back updates while an object is dragged (StepUp at its start, StepDown at its end).
        /// </summary>
        public IStepControl mwcs { get; }

        /// <summary>
        /// The level at the top view's pointer, shown with its position in the status bar
        /// (DirectSoundCalculation).
        /// </summary>
        public IScopedSession mwba { get; }

        /// <summary>
        /// Follows the mouse handles of a plugin source.
        /// </summary>
        public IConnector3 mwbc { get; }

        /// <summary>
        /// The FIR transmission of one source's virtual EQ (the last root made; its menu reaches it
        /// statically).
        /// </summary>
        public static IRecorder mwai { get; private set; }

        public void Dispose()
        {
            if (disposed)
            {
                return;
            }
            disposed = true;
            foreach (IDisposable service in Services().OfType<IDisposable>().Distinct())
            {
                service.Dispose();
            }
        }

        /// <summary>
        /// The services to dispose: all but the database service, which the launcher owns and
        /// stops itself.
        /// </summary>
        private IEnumerable<object> Services()
        {
            yield return mwah;
            yield return mwak;
            yield return mwaq;
            yield return mwar;
            yield return mwas;
            yield return mwat;
            yield return mwax;
            yield return mwaz;
            yield return mwbd;
            yield return mwbf;
            yield return mwbj;
            yield return mwbl;
            yield return mwbm;
            yield return mwbu;
            yield return mwbv;
            yield return mwbw;
            yield return mwby;
            yield return mwbz;
            yield return mwca;
            yield return mwcb;
            yield return mwcd;
            yield return mwce;
            yield return mwcf;
            yield return mwcg;
            yield return mwch;
            yield return mwci;
            yield return mwck;
            yield return mwcl;
            yield return mwcp;
            yield return mwcu;
            yield return mwcv;
            yield return mwcw;
            yield return mwcx;
            yield return mwcy;
            yield return mwda;
            yield return mwde;
            yield return mwdg;
            yield return mwdj;
            yield return mwdi;
            yield return mwdo;
            yield return mwdp;
            yield return mwdq;
            yield return mwdr;
            yield return mwbr;
            yield return mwaj;
            yield return mwau;
            yield return mwav;
            yield return mwaw;
            yield return mwbe;
            yield return mwbs;
            yield return mwbt;
            yield return mwcn;
            yield return mwdm;
            yield return mwdl;
            yield return mwam;
            yield return mwbg;
            yield return mwbh;
            yield return mwbi;
            yield return mwbo;
            yield return mwbn;
            yield return mwbq;
            yield return mwag;
            yield return mwcs;
            yield return mwba;
            yield return mwbc;
        }
    }
}
