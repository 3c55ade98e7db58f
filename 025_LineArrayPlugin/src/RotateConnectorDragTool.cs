/*
 * Lets a drag pick one of a connector's discrete values by pointer direction. On drag start, each
 * value gets a long segment from the header's projected start point. The segment follows where the
 * header end lands when rotated by that value's offset from the current value. Each drag move sets
 * the connector's index to the nearest segment. Hovering highlights the parent payload and picks a
 * resize cursor from the pointer's screen angle around the header start. The dragging flag
 * enforces the order start, move, end. Start suspends updates; end resumes them and commits the
 * undo step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using BRASATRA.Drawing.TwoD;
using S4.Geometry.TwoD;
using S4.GUI.Interfaces.GuiElementActions;
using S4.GUI.Interfaces.GuiElementActions.Connectors;
using S4.ObjectModel;
using S4.Utils.TwoD;

namespace LineArrayPlugin
{
    internal class RotateConnectorDragTool : ZoneShapeBase, IDragTool, ITool,
    IDisposable
    {
        private const double FullTurn = 2d * Math.PI;

        /// <summary>
        /// There are 16 sectors of π/8 each. Neighbouring pairs share a cursor, so each cursor
        /// covers a 45° band centred on its axis; for example, sectors 15 and 0 both give SizeWE
        /// around angle 0. Keys run only from 0 to 15, so the lookup needs an angle in [0, 2π).
        /// </summary>
        private static readonly Dictionary<short, CursorKind>
        CursorBySector = new Dictionary<short, CursorKind>
        {
            {
                0, CursorKind.SizeWE
            },
            {
                1, CursorKind.SizeNESW
            },
            {
                2, CursorKind.SizeNESW
            },
            {
                3, CursorKind.SizeNS
            },
            {
                4, CursorKind.SizeNS
            },
            {
                5, CursorKind.SizeNWSE
            },
            {
                6, CursorKind.SizeNWSE
            },
            {
                7, CursorKind.SizeWE
            },
            {
                8, CursorKind.SizeWE
            },
            {
                9, CursorKind.SizeNESW
            },
            {
                10, CursorKind.SizeNESW
            },
            {
                11, CursorKind.SizeNS
            },
            {
                12, CursorKind.SizeNS
            },
            {
                13, CursorKind.SizeNWSE
            },
            {
                14, CursorKind.SizeNWSE
            },
            {
                15, CursorKind.SizeWE
            }
        };

        private readonly IRowItem connector;
        private readonly IExtentSource projection;
        private readonly IStepControl updateSuspender;
        private readonly IObjectCollection highlightingSelection;
        private readonly IObjectCollection draggedSelection;
        private readonly ParentPosition metrics;

        private readonly UndoRedoHandler undoRedo;

        /// <summary>
        /// Built from the parent, projection, record source and metrics. It is returned as
        /// DragBehaviour and released in Dispose.
        /// </summary>
        private readonly DragRangeLimiter rangeLimiter;
        private bool dragging;
        private List<Range2> segments;

        public RotateConnectorDragTool(IRowItem connector, IExtentSource projection, IStepControl updateSuspender,
IObjectCollection highlightingSelection, IObjectCollection draggedSelection, IRecordSource recordSource,
ParentPosition metrics, ISlider slider, UndoRedoHandler undoRedo) : base(
            new[] {
                         new ToolOption("LMB Drag", ActionKind.LeftDrag),
                         new ToolOption("Hover", ActionKind.Hover)
            },
            slider)
        {
            // Metrics, recordSource and undoRedo are not checked.
            if (connector == null)
            {
                throw new ArgumentNullException("connector");
            }
            if (projection == null)
            {
                throw new ArgumentNullException("projection");
            }
            if (updateSuspender == null)
            {
                throw new ArgumentNullException(
                    "updateSuspender");
            }
            if (highlightingSelection == null)
            {
                throw new ArgumentNullException(
                    "highlightingSelection");
            }
            if (draggedSelection == null)
            {
                throw new ArgumentNullException(
                    "draggedSelection");
            }
            this.connector = connector;
            this.projection = projection;
            this.updateSuspender = updateSuspender;
            this.highlightingSelection = highlightingSelection;
            this.draggedSelection = draggedSelection;
            this.metrics = metrics;
            this.undoRedo = undoRedo;

            this.rangeLimiter = new DragRangeLimiter(
             connector.Parent, projection,
             recordSource, metrics);
        }
        public override ToolState DragBehaviour => this.rangeLimiter;
        public override void OnHoverEnter(FrameInfo frame, Point2D position)
        {
            this.highlightingSelection.Add(this.connector.Parent.Payload);

            IHeaderItem header = this.connector.Parent;
            // The header start is resolved through the anchor, cast to IRenderTarget, and mapped
            // to 2D. Cursor angles are measured from this point.
            Point2D origin = this.projection.Extent.Map(
                                      ((IRenderTarget)header.Anchor).PositionOf(header.Start));

            this.UpdateCursor(position, origin);
        }

        public override void OnHoverLeave(FrameInfo frame, Point2D position)
        {
            this.highlightingSelection.Remove(this.connector.Parent.Payload);
        }

        public override void OnDragStart(FrameInfo frame, Point2D position)
        {
            // A second start before an end throws. This keeps the selection additions and the
            // StepUp/StepDown pair balanced.
            if (this.dragging)
            {
                throw new Exception(
                    "irregular drag sequence");
            }
            this.dragging = true;
            this.draggedSelection.Add(this.connector);
            this.highlightingSelection.Add(this.connector.Parent.Payload);
            this.updateSuspender.StepUp();

            IHeaderItem header = this.connector.Parent;
            List<Tuple<string, double>> values =
            this.connector.Values.ToList();

            // Offsets are relative to the current value, so the current index gets offset 0. For
            // example, values 10, 20, 35 at index 1 give offsets -10, 0, 15.
            Tuple<string, double> current = values[this.connector.Index];
            IEnumerable<double> offsets = values.Select(value => value.Item2 - current.Item2);

            Point2D start = this.projection.Extent.Map(
                ((IRenderTarget)header.Anchor).PositionOf(header.Start));
            IPosition end = RenderHelper.PositionAt((IRenderTarget)header.Anchor, header.End);

            // Each offset becomes a RenderCommand around the connector's Offset and is applied to
            // the header end. The rotated end is then normalized and mapped to 2D as a direction.
            // The carried offset and rotation fields are not used afterwards.
            IEnumerable<Point2D> directions = offsets.Select(offset =>
                new
                {
                     offset,
                     rotation = new RenderCommand(this.connector.Offset, offset)
                })
                .Select(sample => new
                {
                    sample.offset,
                     sample.rotation,
                     rotated = sample.rotation.Apply(end)
                })
                .Select(sample => this.projection.Extent.Map(
                    sample.rotated.Normalized()));

            // There is one segment per value, in value order, running from 0.1 to 1000 units out
            // from start. Because of that, a segment index equals the connector index it selects.
            this.segments = directions.Select(direction =>
                new Range2(start + (direction * 0.1),
                    start + (direction * 1000d))).ToList();
        }
        public override void OnDragMove(FrameInfo frame, Point2D position)
        {
            if (!this.dragging)
            {
                throw new Exception(
                    "irregular drag sequence");
            }

            // Linear search with wdid as the distance. Only a strictly smaller distance replaces
            // the best, so ties keep the lower index. At least one value must exist, or
            // segments[0] throws.
            int nearest = 0;
            double nearestDistance = this.segments[0].wdid(position);

            for (int i = 1; i < this.segments.Count; i++)
            {
                double distance = this.segments[i].wdid(position);
                if (distance < nearestDistance)
                {
                    nearest = i;
                    nearestDistance = distance;
                }
            }

            // The chosen value is applied at once while dragging; OnDragEnd commits it to
            // undo/redo.
            this.connector.Index = nearest;
        }
        public override void OnDragEnd(FrameInfo frame, Point2D position)
        {
            if (!this.dragging)
            {
                throw new Exception(
                    "irregular drag sequence");
            }

            // Reverses the start's two selection additions and its StepUp, then commits, and only
            // then clears the dragging flag.
            this.draggedSelection.Remove(this.connector);
            this.highlightingSelection.Remove(this.connector.Parent.Payload);
            this.updateSuspender.StepDown();
            this.undoRedo.Commit();

            this.dragging = false;
        }

        public void Dispose()
        {
            this.rangeLimiter.Dispose();
        }

        private void UpdateCursor(Point2D pointer, Point2D origin)
        {
            // Both points pass through metrics.ToScreen, so the angle is measured in screen space.
            Point2D originOnScreen = this.metrics.ToScreen(origin);
            Point2D direction = this.metrics.ToScreen(pointer) - originOnScreen;
            double angle = Angle2.FromVector(direction.X, direction.Y);

            this.Layout.Position = CursorForAngle(angle);
        }

        /// <summary>
        /// Worked example: angle π/2 gives floor(4.0) = 4, which is SizeNS. Angle 0.3 gives
        /// floor(0.76) = 0, which is SizeWE.
        /// </summary>
        private static CursorKind CursorForAngle(double angle)
        {
            short sector = Convert.ToInt16(Math.Floor(
                        angle / (Math.PI / 8d)));
            return CursorBySector[sector];
        }
    }
}
