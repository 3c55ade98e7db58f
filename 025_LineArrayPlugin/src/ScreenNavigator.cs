/*
 * Zooms and pans an editable section inside the maximum visible section and writes each result
 * back through actualSection. Cut and Insert zoom in, Copy and Replace zoom out, and Paste resets
 * to the full maximum section. Clear followed by Remove performs a drag. Every change passes
 * through SetNewSection, which resets the section if it would be wider than the maximum and
 * otherwise shifts it back inside. While zoomIsOn is set, the section follows changes to the
 * maximum section.
 */
using System;
using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
    using BoundingBox = Rectangle2;

    /// <summary>
    /// <para>Zooms and drags the editable section within the maximum visible part of the model.</para>
    /// </summary>
    [Export]
    internal class ScreenNavigator : IEditCommands
    {
        public ScreenNavigator(IOrigin maximumVisibleModelSection, IPlaneBounds actualSection)
        {
            if (maximumVisibleModelSection == null)
            {
                throw new ArgumentNullException("Parameter maximumVisibleModelSection must not be null.");
            }

            if (actualSection == null)
            {
                throw new ArgumentNullException("Parameter editableModelSection must not be null.");
            }

            this.maximumVisibleModelSection = maximumVisibleModelSection;
            this.maximumVisibleModelSection.Source.Changed += OnMaximumVisibleModelSectionChanged;
            this.actualSection = actualSection;

            UpdateEditableModelSection();
        }

        public void Cut()
        {
            this.Insert(GetCenter());
        }

        public void Copy()
        {
            this.Replace(GetCenter());
        }

        public void Paste()
        {
            UpdateEditableModelSection();
        }

        public void Insert(Point2D center)
        {
            center = GetBoundedPoint(center);

            // Zooming in stops once the maximum section's diagonal is 32 times the current one,
            // which is 20 steps of 2^0.25.
            if (this.IsMaxZoom())
            {
                return;
            }

            // From the first zoom-in on, changes to the maximum section no longer reset the
            // section.
            zoomIsOn = false;

            IBoundingBox model = actualSection.Plane;

            // Dividing each distance from the clamped center by 2^0.25 keeps the center's relative
            // position. For example, X 0 to 40 zoomed about 10 gives about 1.59 to 35.23.
            double left = center.X - (center.X - model.Min.X) / zoomFactor;
            double top = center.Y - (center.Y - model.Min.Y) / zoomFactor;
            double right = center.X + (model.Max.X - center.X) / zoomFactor;
            double bottom = center.Y + (model.Max.Y - center.Y) / zoomFactor;

            SetNewSection(left, top, right, bottom);
        }

        public void Replace(Point2D center)
        {
            center = GetBoundedPoint(center);

            IBoundingBox model = actualSection.Plane;

            // Zooming out mirrors Insert with multiplication and has no limit of its own.
            // SetNewSection resets to the maximum section once the width grows past it, and that
            // reset turns tracking back on.
            double left = center.X - (center.X - model.Min.X) * zoomFactor;
            double top = center.Y - (center.Y - model.Min.Y) * zoomFactor;
            double right = center.X + (model.Max.X - center.X) * zoomFactor;
            double bottom = center.Y + (model.Max.Y - center.Y) * zoomFactor;

            SetNewSection(left, top, right, bottom);
        }

        /// <summary>
        /// Shifts the section recorded by Clear by the negated argument, so the argument acts as an
        /// offset from the drag start. For example, a start of X 10 to 50 with argument X 3 gives 7
        /// to 47. The result then goes through SetNewSection.
        /// </summary>
        public void Remove(Point2D mouseDownPosition)
        {
            if (editableModelSectionOnDragStart is null)
            {
                throw new Exception("StartDrag must be called before calling DoRelatriveDrag.");
            }

            // relative left
            double left = editableModelSectionOnDragStart.Min.X - mouseDownPosition.X;

            // relative top
            double top = editableModelSectionOnDragStart.Min.Y - mouseDownPosition.Y;

            // relative right
            double right = editableModelSectionOnDragStart.Max.X - mouseDownPosition.X;

            // relative bottom
            double bottom = editableModelSectionOnDragStart.Max.Y - mouseDownPosition.Y;

            // new absolute section
            SetNewSection(left, top, right, bottom);
        }

        public void Clear()
        {
            // Records the section at the start of a drag in a new Rectangle2, which Remove
            // measures from.
            editableModelSectionOnDragStart = new BoundingBox(actualSection.Plane);
        }

        /// <summary>
        /// Returns the diagonal length, not the area; for example, 30 by 40 gives 50.
        /// </summary>
        private double GetAreaSize(IBoundingBox rect)
        {
            double width = rect.Max.X - rect.Min.X;
            double height = rect.Max.Y - rect.Min.Y;

            return Math.Sqrt(width * width + height * height);
        }

        private bool IsMaxZoom()
        {
            double zoomFactorMaximumVisibleModelSection =
                GetAreaSize(maximumVisibleModelSection.Source);
            // With a zero-size editable section and a non-zero maximum, the ratio is infinite and
            // counts as maximum zoom.
            double zoomFactorEditableModelSection = GetAreaSize(actualSection.Plane);

            // Maximum Zooming
            return (zoomFactorMaximumVisibleModelSection / zoomFactorEditableModelSection) >= maximumZoomFactor;
        }

        private Point2D GetCenter()
        {
            IBoundingBox editableModelSection = actualSection.Plane;

            return new Point2D(0.5 * (editableModelSection.Min.X + editableModelSection.Max.X), 0.5 * (editableModelSection.Min.Y + editableModelSection.Max.Y));
        }

        private void SetNewSection(double left, double top, double right, double bottom)
        {
            // Only widths are compared; an over-wide result discards the request and restores the
            // full maximum section.
            if (IsLargerThanMaximumVisibleModelSection(left, right))
            {
                UpdateEditableModelSection();
                return;
            }

            // Shifts without resizing; the width check above ensures the horizontal shifts can fit
            // the section inside.
            CorrectNewSection(ref left, ref top, ref right, ref bottom);

            actualSection.SetBounds(left, top, right, bottom);
        }

        /// <summary>
        /// Clamps the point into the current editable section, one coordinate at a time.
        /// </summary>
        private Point2D GetBoundedPoint(Point2D location)
        {
            IBoundingBox editableSection = actualSection.Plane;

            // ensure mouse is bounded by the editable section
            if (location.X < editableSection.Min.X)
            {
                location = location.WithX(editableSection.Min.X);
            }

            if (location.X > editableSection.Max.X)
            {
                location = location.WithX(editableSection.Max.X);
            }

            if (location.Y < editableSection.Min.Y)
            {
                location = location.WithY(editableSection.Min.Y);
            }

            if (location.Y > editableSection.Max.Y)
            {
                location = location.WithY(editableSection.Max.Y);
            }

            return location;
        }

        private void OnMaximumVisibleModelSectionChanged()
        {
            // Follows the maximum section only while not zoomed in, so a zoom-in survives changes
            // to the maximum.
            if (zoomIsOn)
            {
                UpdateEditableModelSection();
            }
        }

        private void UpdateEditableModelSection()
        {
            IBoundingBox maximumVisibleModelSection = this.maximumVisibleModelSection.Source;

            actualSection.SetBounds(maximumVisibleModelSection.Min.X, maximumVisibleModelSection.Min.Y, maximumVisibleModelSection.Max.X,
                maximumVisibleModelSection.Max.Y);
            // Paste, construction and an over-wide zoom-out all pass through here and turn
            // tracking back on.
            zoomIsOn = true;
        }

        private bool IsLargerThanMaximumVisibleModelSection(double left, double right)
        {
            return right - left > maximumVisibleModelSection.Source.Max.X - maximumVisibleModelSection.Source.Min.X;
        }

        // ensures user can scroll to model size => (model area) = big restriction
        // ensures the visible are is sufficient => (visible area) = small restriction
        private void CorrectNewSection(ref double left, ref double top, ref double right, ref double bottom)
        {
            IBoundingBox visibleSection = maximumVisibleModelSection.Source;

            // fix to stay above edge
            double deltaLengthDown = bottom - visibleSection.Max.Y;
            if (deltaLengthDown > 0)
            {
                top -= deltaLengthDown;
                bottom -= deltaLengthDown;
            }

            // fix to stay below edge
            double deltaLengthTop = visibleSection.Min.Y - top;
            // Applied after the bottom fix, so a section taller than the maximum ends up aligned
            // to Min.Y. For example, visible Y 0 to 10 with section 2 to 14 first moves to -2 to
            // 10, then to 0 to 12.
            if (deltaLengthTop > 0)
            {
                top += deltaLengthTop;
                bottom += deltaLengthTop;
            }

            // fix to stay right of edge
            double deltaLengthLeft = visibleSection.Min.X - left;
            if (deltaLengthLeft > 0)
            {
                left += deltaLengthLeft;
                right += deltaLengthLeft;
            }

            // fix to stay left of edge
            double deltaLengthRight = right - visibleSection.Max.X;
            if (deltaLengthRight > 0)
            {
                left -= deltaLengthRight;
                right -= deltaLengthRight;
            }
        }

        private readonly IOrigin maximumVisibleModelSection;

        private readonly IPlaneBounds actualSection;

        /// <summary>
        /// Set by UpdateEditableModelSection and cleared only by Insert; decides whether changes to
        /// the maximum reset the section.
        /// </summary>
        private bool zoomIsOn;

        private BoundingBox editableModelSectionOnDragStart;

        /// <summary>
        /// Each zoom step scales distances by the fourth root of 2, so four steps halve or double
        /// the size.
        /// </summary>
        private readonly double zoomFactor = Math.Pow(2, 0.25);

        private readonly double maximumZoomFactor = Math.Pow(2, 5);
    }
}
