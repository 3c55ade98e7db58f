/*
 * Wires one movable probe point into a background calculation chain and reports the probe
 * position, and later the computed level, to a status display. The constructor builds the channel
 * that holds the point and the worker whose Items receive results, starts the chain with both, and
 * subscribes to the worker's Started event. Begin moves the point and arms reporting, and End
 * disarms it, so results that arrive afterwards are ignored. Dispose unsubscribes and then
 * disposes the running chain.
 */
namespace LineArrayPlugin
{
    using System;
    using System.Linq;

    internal class DirectSoundCalculation : IScopedSession,
        IDisposable
    {
        /// <summary>
        /// Handle to the chain started in the constructor; released in Dispose.
        /// </summary>
        private readonly IWorkerHandle calculation;

        /// <summary>
        /// Its Channel value is the point the chain computes at; Begin overwrites it.
        /// </summary>
        private readonly IChannelList mappingPoint;

        private readonly IDocumentContext project;

        private readonly IItemWorker levelSpectra;

        private readonly IDrawingListener statusBar;

        /// <summary>
        /// Set by Begin and cleared by End; while false, OnStarted reports nothing.
        /// </summary>
        private bool isRunning;

        public DirectSoundCalculation(
            IDrawingListener statusBar,
            IDocumentContext project,
            IParameterSet mappingSettings,
            IChannelFactory mappingPointDataObjectFactory,
            IWorkerProvider levelSpectraDataObjectFactory,
            IEnabledSource simulationSettings,
            IWorkerLauncher directSoundCalculationChainFactory,
            IWorkerFactoryProvider directSoundCalculatorFactory)
        {
            // Every dependency is checked before any is used, so a null argument throws before the
            // chain is started.
            Guard.NotNull(directSoundCalculatorFactory, "directSoundCalculatorFactory");
            Guard.NotNull(statusBar, "statusBar");
            Guard.NotNull(project, "project");
            Guard.NotNull(mappingSettings, "mappingSettings");
            Guard.NotNull(mappingPointDataObjectFactory, "mappingPointDataObjectFactory");
            Guard.NotNull(levelSpectraDataObjectFactory, "levelSpectraDataObjectFactory");
            Guard.NotNull(simulationSettings, "simulationSettings");
            Guard.NotNull(directSoundCalculationChainFactory, "directSoundCalculationChainFactory");
            this.statusBar = statusBar;
            this.project = project;
            this.mappingPoint = mappingPointDataObjectFactory.CreateChannel(Alignment4.ttex);
            this.levelSpectra = levelSpectraDataObjectFactory.CreateWorker();
            // The chain is started once per instance with the same channel and worker kept in the
            // fields, so writes to mappingPoint and results in levelSpectra are the ones this
            // object later sees.
            this.calculation = directSoundCalculationChainFactory.Start(
                simulationSettings,
                this.mappingPoint,
                this.levelSpectra,
                new CalculationObserver(),
                directSoundCalculatorFactory.CreateFactory(),
                false,
                System.Threading.ThreadPriority.Normal);
            // Removed again in Dispose.
            this.levelSpectra.Started += this.OnStarted;
        }

        public void Begin(Point3D position)
        {
            // The point is stored before reporting is armed, and the bare position is shown at
            // once; the level follows only when OnStarted runs.
            this.mappingPoint.Channel = position;
            this.isRunning = true;
            this.statusBar.ShowPoint(this.ConvertCoordinates(position));
        }

        public void End()
        {
            if (this.isRunning)
            {
                this.isRunning = false;
            }
        }

        public void Dispose()
        {
            this.levelSpectra.Started -= this.OnStarted;
            this.calculation.Dispose();
        }

        private void OnStarted()
        {
            if (!this.isRunning)
            {
                return;
            }

            // No items means no result to show yet; Single below throws if more than one marker is
            // present.
            if (!this.levelSpectra.Items.Any())
            {
                return;
            }

            BeamMarker marker = this.levelSpectra.Items.Single();
            // The level comes from the project's Viewport applied to the marker, while the shown
            // point is the marker's Position passed through qkau.
            double level = this.project.Viewport.Invoke(marker);
            this.statusBar.ShowPointWithValue(this.ConvertCoordinates(marker.Position.qkau()), level);
        }

        /// <summary>
        /// Only X and Y go through CoordinateConverter; Z is passed through unchanged.
        /// </summary>
        private Point3D ConvertCoordinates(Point3D position)
        {
            double x = CoordinateConverter.ToDisplayX(position.X);
            double y = CoordinateConverter.ToDisplayY(position.Y);
            return new Point3D(
                x,
                y,
                position.Z);
        }
    }
}
