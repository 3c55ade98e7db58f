using System;
using System.Globalization;

namespace LineArrayPlugin
{
    /// <summary>Opens the end texts of an audience area (a new one for each area).</summary>
    internal class AreaEndLabelsFactory : IDialogFactory
    {
        public IDialog Open(IEditableItem area)
        {
            return new AreaEndLabels(area);
        }
    }

    /// <summary>
    /// The texts at an audience area's two ends: its start (Background) and its end (Foreground),
    /// each as distance along the zone and height in the chosen length unit. Closed tells that
    /// they changed: when the area settles after a change, or the unit system changes.
    /// </summary>
    internal class AreaEndLabels : IDialog
    {
        private readonly IEditableItem area;

        public AreaEndLabels(IEditableItem area)
        {
            Guard.NotNull(area, "area");
            this.area = area;
            this.area.StateChanged += OnStateChanged;
            DisplayUnits.UnitsChanged += OnUnitsChanged;
        }

        public event Action Closed;

        public string Title => Format(area.Background);

        public string Subtitle => Format(area.Foreground);

        public void Dispose()
        {
            area.StateChanged -= OnStateChanged;
            DisplayUnits.UnitsChanged -= OnUnitsChanged;
        }

        private static string Format(Point2D point)
        {
            return string.Format(CultureInfo.CurrentCulture, "{0:0.00}; {1:0.00} {2}", DisplayUnits.ConvertDistanceToDisplay(point.X), DisplayUnits.ConvertDistanceToDisplay(point.Y), DisplayUnits.DistanceUnitLabel);
        }

        private void OnStateChanged(PlaybackState state)
        {
            if (state == PlaybackState.Stopped)
            {
                EventHelper.Raise(Closed);
            }
        }

        private void OnUnitsChanged(bool useMetric)
        {
            EventHelper.Raise(Closed);
        }
    }
}
