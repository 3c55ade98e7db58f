/*
 * Draws a background rectangle for one sound-source connection and highlights it while that
 * connection's payload is the selected value. The constructor subscribes to connection, selection
 * and theme events, then builds the shape and sets the highlight. A connection change rebuilds the
 * rectangle. Theme changes, and colour changes that include the background colour, only trigger a
 * redraw. Dispose removes all four subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mono.Collections.Generic;
using S4.Ascommon.Utils.Cs.Internal;

namespace LineArrayPlugin
{
    internal class SoundSourceBackgroundPresenter : VisuBase, ElementVisuBase, ElementVisu, IDisposable
    {
        /// <summary>
        /// This key is used to look up the background colour from the theme once, during
        /// construction.
        /// </summary>
        private const string BackgroundColorKey = "Rigging_SoundSource_BackgroundColor";

        private readonly IConnection connection;
        private readonly IObjectCollection selection;
        private readonly IColorSetting backgroundColor;
        private readonly IDockPanel theme;
        /// <summary>
        /// The polygon collection stays null until the first UpdateShape runs at the end of the
        /// constructor.
        /// </summary>
        private ICollection<Visu2> polygons;

        public SoundSourceBackgroundPresenter(IConnection soundSource, IObjectCollection selectedObjects, IDockPanel themeResources)
        {
            Alignment = Axis.None;
            Guard.NotNull(soundSource);
            Guard.NotNull(selectedObjects);
            Guard.NotNull(themeResources);
            connection = soundSource;
            selection = selectedObjects;
            theme = themeResources;
            backgroundColor = theme.GetColor(BackgroundColorKey);
            connection.Changed += OnConnectionChanged;
            selection.ValueChanged += OnValueChanged;
            theme.ThemeChanged += OnThemeChanged;
            theme.ColorsChanged += OnColorsChanged;
            UpdateShape();
            UpdateHighlight();
        }

        public override ICollection<Visu2> Polygons => polygons;

        public void Dispose()
        {
            connection.Changed -= OnConnectionChanged;
            selection.ValueChanged -= OnValueChanged;
            theme.ThemeChanged -= OnThemeChanged;
            theme.ColorsChanged -= OnColorsChanged;
        }

        private void UpdateShape()
        {
            // The corners run from Dx to Dy across and from 0 to 1 up, which is the same strip the
            // curve edit handler uses for dragging.
            var corners = new List<Point2D>
            {
                new Point2D(connection.Dx, 0.0),
                new Point2D(connection.Dy, 0.0),
                new Point2D(connection.Dy, 1.0),
                new Point2D(connection.Dx, 1.0)
            };
            polygons = new Collection<Visu2>
            {
                new ColorizedVisu(backgroundColor, new PointList(corners))
            };
            Invalidate();
        }

        private void UpdateHighlight()
        {
            // The payload is compared with == against the selected value, so the highlight follows
            // whichever single object is currently selected.
            IsHighlighted = selection.Value == connection.Payload;
        }

        private void OnConnectionChanged()
        {
            UpdateShape();
        }

        private void OnValueChanged(object value)
        {
            UpdateHighlight();
        }

        private void OnThemeChanged()
        {
            Invalidate();
        }

        private void OnColorsChanged(List<long> changedColorIds)
        {
            // A redraw happens only when the list of changed colour IDs includes the background
            // colour's ID.
            if (changedColorIds.Contains(backgroundColor.Id))
            {
                Invalidate();
            }
        }
    }
}
