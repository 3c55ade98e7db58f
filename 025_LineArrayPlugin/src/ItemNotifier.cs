/*
 * Runs an action on whichever diagram zone or item-set segment is the given object, matched by
 * reference identity. RefreshMatching draws a calibration bitmap for each match into the skin,
 * RefreshSelected calls yiqp on each match's placement, and ReportIdle applies a project-state
 * event with EdgeFlags.Center to the context.
 */
using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
    [Export]
    internal class ItemNotifier : IMessageSink
    {
        private IDocumentContext context;

        public ItemNotifier(IDocumentContext context)
        {
            this.context = context;
        }

        public void RefreshMatching(object item, ISkin skin)
        {
            foreach (AudienceZoneBase zone in context.Diagram.Nodes)
            {
                // Reference comparison only; an object that is neither a node nor in nxyi causes
                // no action.
                if ((object)zone == item)
                {
                    DrawCalibration(skin, zone.Placement);
                }
            }

            // Both loops always run in full, so an object found in both lists is handled once per
            // match.
            foreach (LineSegment segment in context.ItemSet.nxyi)
            {
                if ((object)segment == item)
                {
                    DrawCalibration(skin, segment.Placement);
                }
            }
        }

        public void RefreshSelected(object item)
        {
            foreach (AudienceZoneBase zone in context.Diagram.Nodes)
            {
                if ((object)zone == item)
                {
                    Refresh(zone.Placement);
                }
            }

            foreach (LineSegment segment in context.ItemSet.nxyi)
            {
                if ((object)segment == item)
                {
                    Refresh(segment.Placement);
                }
            }
        }

        private void DrawCalibration(ISkin skin, PlacementOptions options)
        {
            // A new calibration is built from the placement options on every call; nothing is
            // cached between calls.
            BitmapCalibration calibration = new BitmapCalibration(options);
            // Draws into the skin's image at its width and height, passing its primary, secondary
            // and accent values.
            calibration.Draw(skin.Image, skin.Width, skin.Height, skin.Primary, skin.Secondary, skin.Accent);
        }

        private void Refresh(PlacementOptions options)
        {
            options.yiqp();
        }

        public void ReportIdle()
        {
            context.Apply(new ProjectStateEventArgs(EdgeFlags.Center));
        }
    }
}
