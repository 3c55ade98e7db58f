/*
 * Composite child view that, for one header item, builds a projection plane from the parent solver
 * and then two child views on that plane: an aiming line from the IWireFactory, given the z order
 * and parent position, and a case from the IWireBuilder. Constructor order matters: Initialize
 * checks and stores the inputs, the plane must exist before both views are built because each
 * receives it, and CollectVisus runs last to copy them into Visus, aiming line first. Dispose
 * releases the plane and then each child view.
 */
namespace LineArrayPlugin
{
    using System;
    using System.Collections.Generic;
    using S3;
    using BRASATRA.Drawing.TwoD.GuiInterfaces;

    internal class CompositeElementVisu : OverlayBase, IChildView, ChildItem, IDisposable
    {
        #region ILayer implementation
        #region Facade
        /// <summary>
        /// Returns childItems, a copy filled once in the constructor; views added to visus later
        /// would not appear here.
        /// </summary>
        public override ICollection<ChildItem> Visus => this.childItems;
        #endregion // Facade
        #endregion // ILayer implementation

        #region IDisposable implementation
        public void Dispose()
        {
            // The plane is disposed before the views that were built on it.
            this.projectionPlane.Dispose();

            foreach (var visu in this.visus)
            {
                visu.Dispose();
            }
        }
        #endregion // IDisposable implementation

        #region Construction and destruction
        public CompositeElementVisu(IHeaderItem element, ElementMetrics parentPosition, DefaultSolver parent3DPosition, IWireFactory aimingLineVisuFactory, IWireBuilder box2DCaseVisuFactory, IChannelWriterFactory tiltedInnerProjectionPlaneFactory, int exactZOrder)
        {
            this.Initialize(element, parentPosition, parent3DPosition, aimingLineVisuFactory, box2DCaseVisuFactory, tiltedInnerProjectionPlaneFactory, exactZOrder);
            this.CreateProjectionPlane();
            this.AddAimingLine();
            this.AddCase();
            this.CollectVisus();
        }
        #endregion // Construction and destruction

        #region Work methods
        private void CollectVisus()
        {
            // AddRange accepts the IChildView list only because each IChildView converts to
            // ChildItem; the resulting order is aiming line, then case.
            this.childItems.AddRange(this.visus);
        }

        private void AddCase()
        {
            this.visus.Add(this.box2DCaseVisuFactory.BuildWire(this.element, this.projectionPlane));
        }

        private void AddAimingLine()
        {
            this.visus.Add(this.aimingLineVisuFactory.CreateWire(this.element, this.projectionPlane, this.exactZOrder, this.parentPosition));
        }

        private void CreateProjectionPlane()
        {
            // The plane is built from parent3DPosition alone and is passed as the extent source to
            // both child factories.
            this.projectionPlane = this.tiltedInnerProjectionPlaneFactory.CreateWriter(this.parent3DPosition);
        }

        private void Initialize(IHeaderItem element, ElementMetrics parentPosition, DefaultSolver parent3DPosition, IWireFactory aimingLineVisuFactory,
                          IWireBuilder box2DCaseVisuFactory, IChannelWriterFactory tiltedInnerProjectionPlaneFactory, int exactZOrder)
        {
            // All six reference arguments are checked before any field is assigned; exactZOrder,
            // an int, is not checked.
            Guard.NotNull(element, nameof(element));
            Guard.NotNull(parentPosition, nameof(parentPosition));
            Guard.NotNull(parent3DPosition, nameof(parent3DPosition));
            Guard.NotNull(aimingLineVisuFactory, nameof(aimingLineVisuFactory));
            Guard.NotNull(box2DCaseVisuFactory, nameof(box2DCaseVisuFactory));
            Guard.NotNull(tiltedInnerProjectionPlaneFactory, nameof(tiltedInnerProjectionPlaneFactory));
            this.element = element;
            this.parentPosition = parentPosition;
            this.parent3DPosition = parent3DPosition;
            this.box2DCaseVisuFactory = box2DCaseVisuFactory;
            this.aimingLineVisuFactory = aimingLineVisuFactory;
            this.tiltedInnerProjectionPlaneFactory = tiltedInnerProjectionPlaneFactory;
            this.exactZOrder = exactZOrder;
        }
        #endregion // Work methods

        #region Implementation
        #region Fields
        private readonly List<IChildView> visus = new List<IChildView>();
        private readonly List<ChildItem> childItems = new List<ChildItem>();
        private IChannelWriterFactory tiltedInnerProjectionPlaneFactory;
        private PlaneBase projectionPlane;
        private int exactZOrder;
        private IWireFactory aimingLineVisuFactory;
        private IWireBuilder box2DCaseVisuFactory;
        private DefaultSolver parent3DPosition;
        private ElementMetrics parentPosition;
        private IHeaderItem element;
        #endregion // Fields
        #endregion // Implementation
    }
}
