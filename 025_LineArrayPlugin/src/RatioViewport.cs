/*
 * Widens the maximum visible section to the screen's width-to-height ratio and exposes the result
 * as Source. It recomputes when either the section bounds or the ratio change, and once in the
 * constructor so Source is valid right away. For a section of positive size, the result has ratio
 * Level and contains the input section.
 */
using System;
using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
    /// <summary>
    /// Describes the visible part of the model.
    /// The strategy ensures the width/height-ratio of the actual screen.
    /// </summary>
    [Export]
    internal class RatioViewport : IOrigin
    {
        public RatioViewport(IProvidedItem maximumVisibleModelSection, IFader actualScreenRatio)
        {
            if (maximumVisibleModelSection == null)
            {
                throw new ArgumentNullException("Parameter sideViewProjection must not be null.");
            }

            if (actualScreenRatio == null)
            {
                throw new ArgumentNullException("Parameter actualScreenRatio must not be null.");
            }

            this.maximumVisibleModelSection = maximumVisibleModelSection;
            this.maximumVisibleModelSection.Source.Changed += OnMaximumVisibleModelSectionValueChanged;
            this.actualScreenRatio = actualScreenRatio;
            this.actualScreenRatio.LevelChanged += OnActualScreenRatioValueChanged;

            UpdateModelSectionValue();
        }

        public IBoundingBox Source => modelSection;

        private void UpdateModelSectionValue()
        {
            IBoundingBox visibleSection = maximumVisibleModelSection.Source;

            double width = visibleSection.Max.X - visibleSection.Min.X;
            double height = visibleSection.Max.Y - visibleSection.Min.Y;

            // Too wide: keeps the width and extends the height from Min.Y. For example, 40 by 10
            // at Level 2 gives a height of 20.
            if (width / height > actualScreenRatio.Level)
            {
                double newHeight = width / actualScreenRatio.Level;
                double bottom = visibleSection.Min.Y + newHeight;
                modelSection.SetBounds(visibleSection.Min, new Point2D(visibleSection.Max.X, bottom));
                return;
            }

            // Otherwise keeps the height and widens symmetrically about the center. For example,
            // 10 by 10 at Level 2 gives width 20, from centerX - 10 to centerX + 10.
            double centerX = 0.5 * (visibleSection.Min.X + visibleSection.Max.X);
            double halfWidth = 0.5 * height * actualScreenRatio.Level;
            double left = centerX - halfWidth;
            double right = centerX + halfWidth;
            modelSection.SetBounds(new Point2D(left, visibleSection.Min.Y), new Point2D(right, visibleSection.Max.Y));
        }

        private void Refresh()
        {
            UpdateModelSectionValue();
        }

        private void OnMaximumVisibleModelSectionValueChanged()
        {
            Refresh();
        }

        private void OnActualScreenRatioValueChanged()
        {
            Refresh();
        }

        private readonly IProvidedItem maximumVisibleModelSection;

        private readonly IFader actualScreenRatio;

        /// <summary>
        /// The initial bounds are overwritten by the constructor's first update. Source returns
        /// this same instance for the object's lifetime.
        /// </summary>
        private readonly Rectangle2 modelSection = new Rectangle2(new Point2D(0, 0), new Point2D(1, 1));
    }
}
