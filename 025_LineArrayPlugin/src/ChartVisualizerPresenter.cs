/*
 * Presenter that places an ApplicationContext chart, its two toolbars and a progress bar into a
 * gui view and keeps shared values in step with the chart. The requested plane drives the chart's
 * ujbg; the chart's ujbp drives actualShownModelSection and the screen ratio; the chart's ujbn and
 * ujbo drive the scaling factors as reciprocals; the cursor drives buvm; and theme laxy drives the
 * background color. The constructor pushes each value once before subscribing, so the view starts
 * consistent without waiting for events, and Dispose detaches every handler and disposes the
 * tracked calculation chain.
 */
namespace LineArrayPlugin
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using S3;
    using BRASATRA.Drawing.TwoD.GuiInterfaces;
    using BRASATRA.Focus.GUI.Interfaces;
    using S4.Utils;

    internal class ChartVisualizerPresenter : IHolder, IDisposable
    {
        #region IHolder implementation
        #region Facade
        /// <summary>
        /// Each read calls tazb on the gui anew.
        /// </summary>
        public object Content => this.gui.tazb();
        #endregion // Facade
        #endregion // IHolder implementation

        #region Construction and destruction
        public ChartVisualizerPresenter(Geometry.ngev gui, ApplicationContext visualizer, IObjectProvider primaryToolbarController, IObjectProvider secondaryToolbarController, IHandleFactory3 mappingCalculationProgressFactory, IRunnerFactory mappingCalculationProgressBarControllerFactory, ITracker mappingCalculationChainFactory, IEnumerable<ChildItem> visus, IEnumerable<IMeasureProvider> editors, IBasePlane requestedVisibleSection, IPositionHolder actualShownModelSection, IFader actualScreenRatioOutput, ThemeResources themeManager, IPoint2D actualScreenScalingFactors, ISlider currentCursor)
        {
            Guard.NotNull(gui, nameof(gui));
            Guard.NotNull(visualizer, nameof(visualizer));
            Guard.NotNull(primaryToolbarController, nameof(primaryToolbarController));
            Guard.NotNull(secondaryToolbarController, nameof(secondaryToolbarController));
            Guard.NotNull(mappingCalculationProgressFactory, nameof(mappingCalculationProgressFactory));
            Guard.NotNull(mappingCalculationProgressBarControllerFactory, nameof(mappingCalculationProgressBarControllerFactory));
            Guard.NotNull(mappingCalculationChainFactory, nameof(mappingCalculationChainFactory));
            Guard.NotNull(visus, nameof(visus));
            Guard.NotNull(editors, nameof(editors));
            Guard.NotNull(requestedVisibleSection, nameof(requestedVisibleSection));
            Guard.NotNull(actualShownModelSection, nameof(actualShownModelSection));
            Guard.NotNull(actualScreenRatioOutput, nameof(actualScreenRatioOutput));
            Guard.NotNull(themeManager, nameof(themeManager));
            Guard.NotNull(actualScreenScalingFactors, nameof(actualScreenScalingFactors));
            Guard.NotNull(currentCursor, nameof(currentCursor));
            this.themeManager = themeManager;
            this.currentCursor = currentCursor;
            this.visualizer = visualizer;
            this.requestedVisibleSection = requestedVisibleSection;
            this.actualShownModelSection = actualShownModelSection;
            this.actualScreenScalingFactors = actualScreenScalingFactors;
            this.gui = gui;
            this.actualScreenRatioOutput = actualScreenRatioOutput;
            // The same handle feeds both the progress bar runner and the tracked chain, so the bar
            // follows the calculation the chain tracks; only the chain is kept for disposal.
            var calc = mappingCalculationProgressFactory.CreateHandle();
            var calcProgressBar = mappingCalculationProgressBarControllerFactory.CreateRunner(calc);
            this.mappingCalculationChain = mappingCalculationChainFactory.Track(calc);
            gui.tayx(visualizer.buvp());
            gui.tayy(primaryToolbarController.GetObject());
            gui.tayz(secondaryToolbarController.GetObject());
            gui.taza(calcProgressBar.Tag);
            // GetMeasure is called lazily, once per editor, while InitializeVisualizer iterates.
            this.InitializeVisualizer(visus, editors.Select(e => e.GetMeasure()));
            this.UpdateBackgroundColor();
            // These calls run before Subscribe so the initial state is pushed without waiting for
            // an event.
            this.OnRequestedSectionChanged();
            this.OnVisibleSectionChanged();
            this.OnScalingChanged();
            this.UpdateScreenRatio();
            this.Subscribe();
        }
        #endregion // Construction and destruction

        #region IDisposable implementation
        /// <summary>
        /// Handlers removed here mirror those added in Subscribe and InitializeVisualizer; a
        /// handler added in either place must also be removed here.
        /// </summary>
        public void Dispose()
        {
            this.mappingCalculationChain.Dispose();
            this.themeManager.laxy -= this.UpdateBackgroundColor;
            this.requestedVisibleSection.Plane.vdjl -= this.OnRequestedSectionChanged;
            this.visualizer.ujbp.vdjl -= this.OnVisibleSectionChanged;
            this.visualizer.sesv -= this.OnScalingChanged;
            this.currentCursor.PositionChanged -= this.OnCursorMoved;
        }
        #endregion // IDisposable implementation

        #region Work methods
        private void UpdateScreenRatio()
        {
            // Example: ujbp from (0,0) to (4,2) with ujbn 100 and ujbo 50 gives h 400, v 100 and
            // Level 4. When v is zero the double division gives infinity or NaN instead of
            // throwing.
            var h = this.visualizer.ujbp.siwk.X - this.visualizer.ujbp.siwj.X;
            var v = this.visualizer.ujbp.siwk.Y - this.visualizer.ujbp.siwj.Y;
            h *= this.visualizer.ujbn;
            v *= this.visualizer.ujbo;
            this.actualScreenRatioOutput.Level = h / v;
        }

        private void InitializeVisualizer(IEnumerable<ChildItem> visus, IEnumerable<IChartElement> editors)
        {
            // buvn is called only for a non-empty sequence; visus is enumerated twice, once by Any
            // and once by buvn.
            var allVisus = visus.Any();

            if (allVisus)
            {
                this.visualizer.buvn(visus);
            }

            foreach (var editor in editors)
            {
                this.visualizer.buvq(editor);
            }
            
            this.visualizer.ujbe = true;

            this.visualizer.ujbj = AxisScale.Secondary;

            this.visualizer.ujbm = AxisKind.MousePosition;

            const double LabelPrecision = 0.01;
            // The same 0.01 precision is used for all four brjg arguments.
            this.visualizer.ujbh = new brjg(LabelPrecision, LabelPrecision, LabelPrecision, LabelPrecision);
            // The cursor's current position is pushed before subscribing so the chart starts in
            // step.
            this.visualizer.buvm(this.currentCursor.Position);
            this.currentCursor.PositionChanged += this.OnCursorMoved;
        }

        private void Subscribe()
        {
            this.themeManager.laxy += this.UpdateBackgroundColor;
            this.requestedVisibleSection.Plane.vdjl += this.OnRequestedSectionChanged;
            this.visualizer.ujbp.vdjl += this.OnVisibleSectionChanged;
            this.visualizer.sesv += this.OnScalingChanged;
        }

        private void OnScalingChanged()
        {
            // Example: ujbn 4 gives X 0.25. If the injected point is ScreenRatioOutput, a negative
            // result throws ArgumentException, while ujbn 0 gives positive infinity, which it
            // accepts.
            this.actualScreenScalingFactors.X = 1.0 / this.visualizer.ujbn;
            this.actualScreenScalingFactors.Y = 1.0 / this.visualizer.ujbo;
            this.UpdateScreenRatio();
        }

        private void OnVisibleSectionChanged()
        {
            this.actualShownModelSection.Position.uudi(this.visualizer.ujbp.siwj, this.visualizer.ujbp.siwk);
            this.UpdateScreenRatio();
        }

        private void OnRequestedSectionChanged()
        {
            // Only the requested plane flows into ujbg; the opposite direction runs through ujbp
            // in OnVisibleSectionChanged, so the two handlers do not feed each other here.
            this.visualizer.ujbg.uudi(this.requestedVisibleSection.Plane.siwj, this.requestedVisibleSection.Plane.siwk);
        }

        private void UpdateBackgroundColor()
        {
            this.visualizer.ujbq = this.themeManager.GetColor("Charts_BackroundColor");
        }

        private void OnCursorMoved()
        {
            this.visualizer.buvm(this.currentCursor.Position);
        }
        #endregion // Work methods

        #region Implementation
        #region Fields
        private const string BackroundColorThemeKey = "Charts_BackroundColor";
        private readonly IFader actualScreenRatioOutput;
        private readonly IPoint2D actualScreenScalingFactors;
        private readonly IPositionHolder actualShownModelSection;
        private readonly ISlider currentCursor;
        private readonly Geometry.ngev gui;
        private readonly IDisposable mappingCalculationChain;
        private readonly IBasePlane requestedVisibleSection;
        private readonly ThemeResources themeManager;
        private readonly ApplicationContext visualizer;
        #endregion // Fields
        #endregion // Implementation
    }
}
