/*
 * Lets the user translate or rotate the owners of the active sections through a view. Distance and
 * angle are synced both ways between the view and a shared IPositioned, with X as distance and Y
 * as angle. Each direction request moves every owner by plus or minus X along one axis, and each
 * rotate request turns every owner by plus or minus Y about the -Z axis through the owners' mean
 * XY position. A flag records any change so Dispose can rebuild the first section once; Execute
 * hands out the view and OK raises Finished.
 */
namespace LineArrayPlugin
{
    using System;
    using System.Linq;

    using Geometry;

    internal class ActiveSourcesMover : IOperation, IDisposable
    {
        private readonly ISectionSource activeSoundSources;
        private readonly IPositioned moveDeltas;
        private readonly IMoveSourcesView views;
        /// <summary>
        /// Set by both Move_OK overloads before owners are touched; read only in Dispose to decide
        /// on the rebuild.
        /// </summary>
        private bool hasChanged;

        public event Action Finished;

        public ActiveSourcesMover(ISectionSource activeSoundSources, IMoveSourcesViewFactory moveActiveSourcesViewFactory, IPositioned moveDeltas)
        {
            Guard.NotNull(activeSoundSources, "activeSoundSources");
            Guard.NotNull(moveActiveSourcesViewFactory, "moveActiveSourcesViewFactory");
            Guard.NotNull(moveDeltas, "moveDeltas");

            this.activeSoundSources = activeSoundSources;
            this.moveDeltas = moveDeltas;
            this.views = moveActiveSourcesViewFactory.CreateView();

            // Resized pushes X into the view's Distance and Moved pushes Y into its Angle.
            this.moveDeltas.Resized += moveDeltasViewmodel_WindowPositionChanged;
            this.moveDeltas.Moved += moveDeltasViewmodel_BoxPositionChanged;

            this.views.OkRequested += views_OK;
            this.views.DistanceChanged += views_XTextChanged;
            this.views.AngleChanged += views_YTextChanged;
            this.views.MoveRightRequested += FormatGUI_MoveRightTextChanged;
            this.views.MoveUpRequested += FormatGUI_MoveUpTextChanged;
            this.views.MoveFarRequested += FormatGUI_MoveFarTextChanged;
            this.views.MoveLeftRequested += FormatGUI_MoveLeftTextChanged;
            this.views.MoveDownRequested += FormatGUI_MoveDownTextChanged;
            this.views.MoveNearRequested += FormatGUI_MoveNearTextChanged;
            // RotateInvertedRequested rotates by +Y and RotateRequested by -Y.
            this.views.RotateInvertedRequested += FormatGUI_MoveInvertedTextChanged;
            this.views.RotateRequested += FormatGUI_MoveFlatTextChanged;

            // Runs both sync handlers once so the view starts with the current X and Y before any
            // event fires.
            moveDeltasViewmodel_WindowPositionChanged();
            moveDeltasViewmodel_BoxPositionChanged();
        }

        private void FormatGUI_MoveFlatTextChanged()
        {
            Move_OK(false);
        }

        public object Execute()
        {
            return views.GetView();
        }

        private void FormatGUI_MoveInvertedTextChanged()
        {
            Move_OK(true);
        }

        private void Move_OK(bool inverted)
        {
            // With no sections there is nothing to average, and Average throws on an empty
            // sequence, so the method returns with hasChanged unchanged.
            if (!activeSoundSources.Sections.Any())
            {
                return;
            }

            // Pivot is the mean owner X and Y with Z fixed at 0; owners at (0,0) and (4,2) give
            // (2,1,0).
            Point3D mountingCenter = new Point3D(
                activeSoundSources.Sections.Average(source => source.Owner.Position.X),
                activeSoundSources.Sections.Average(source => source.Owner.Position.Y),
                0.0);

            this.hasChanged = true;
            // With Y = 10 a plain rotate uses -10 and an inverted one +10, both about axis
            // (0,0,-1).
            var rotationAngle = inverted ? moveDeltas.Y : -moveDeltas.Y;
            // One definition is built and applied to every owner, so all turn about the same pivot
            // computed before any of them moves.
            var mydef = new MoveRotateDefinition(new Position3D(new Placement(mountingCenter)), new AxisAngle(new Point3D(0.0, 0.0, -1), rotationAngle));
            foreach (var itemToMove in activeSoundSources.Sections)
            {
                mydef.Apply(itemToMove.Owner);
            }
        }

        /// <summary>
        /// Far and near move along +Z and -Z, up and down along +Y and -Y, right and left along +X
        /// and -X, each by the current X (distance) value.
        /// </summary>
        private void FormatGUI_MoveFarTextChanged()
        {
            Move_OK(new Placement(new Point3D(0.0, 0.0, moveDeltas.X)));
        }

        private void FormatGUI_MoveUpTextChanged()
        {
            Move_OK(new Placement(new Point3D(0.0, moveDeltas.X, 0.0)));
        }

        private void FormatGUI_MoveRightTextChanged()
        {
            Move_OK(new Placement(new Point3D(moveDeltas.X, 0.0, 0.0)));
        }

        private void FormatGUI_MoveNearTextChanged()
        {
            Move_OK(new Placement(new Point3D(0.0, 0.0, -moveDeltas.X)));
        }

        private void FormatGUI_MoveDownTextChanged()
        {
            Move_OK(new Placement(new Point3D(0.0, -moveDeltas.X, 0.0)));
        }

        private void FormatGUI_MoveLeftTextChanged()
        {
            Move_OK(new Placement(new Point3D(-moveDeltas.X, 0.0, 0.0)));
        }

        /// <summary>
        /// Unlike the rotate overload this has no empty check: it sets hasChanged even with no
        /// sections, and Dispose's Any test then skips the rebuild.
        /// </summary>
        private void Move_OK(Placement moveDefinition)
        {
            this.hasChanged = true;

            foreach (var item in activeSoundSources.Sections)
            {
                item.Owner.Transform(moveDefinition);
            }
        }

        private void moveDeltasViewmodel_WindowPositionChanged()
        {
            views.Distance = moveDeltas.X;
        }

        private void moveDeltasViewmodel_BoxPositionChanged()
        {
            views.Angle = moveDeltas.Y;
        }

        /// <summary>
        /// View-to-model direction: typing in the view writes X and Y, which may raise Resized or
        /// Moved and write the same value back.
        /// </summary>
        private void views_XTextChanged()
        {
            moveDeltas.X = views.Distance;
        }

        private void views_YTextChanged()
        {
            moveDeltas.Y = views.Angle;
        }

        /// <summary>
        /// Only the moveDeltas subscriptions are removed, since that object is shared by every
        /// mover the factory creates; the view's events are not unhooked and the view is disposed
        /// last.
        /// </summary>
        public void Dispose()
        {
            moveDeltas.Resized -= moveDeltasViewmodel_WindowPositionChanged;
            moveDeltas.Moved -= moveDeltasViewmodel_BoxPositionChanged;

            if (hasChanged && activeSoundSources.Sections.Any())
            {
                // Only the first section is rebuilt, once, after all moves of this operation.
                activeSoundSources.Sections.First().Rebuild();
            }

            views.Dispose();
        }

        /// <summary>
        /// OK does not move anything; it only raises Finished through EventHelper.
        /// </summary>
        private void views_OK()
        {
            EventHelper.Raise(Finished);
        }
    }
}
