using System;
using System.Collections.Generic;
using System.Linq;

namespace LineArrayPlugin
{
    /// <summary>
    /// The background images (skins) of the project's zones and lines: the skin of a zone or line
    /// is its placement's image with its calibration, once an image is set. One skin is kept per
    /// placement, so a skin keeps its Id while the image stays. SkinChanged is raised when a
    /// placement seen here tells of a change, or the project's model changes.
    /// </summary>
    internal class SkinProvider : ISkinProvider
    {
        private readonly IDocumentContext context;
        private readonly Dictionary<PlacementOptions, BitmapCalibration> skins = new Dictionary<PlacementOptions, BitmapCalibration>();

        public SkinProvider(IDocumentContext context)
        {
            this.context = context;
            this.context.Changed += (sender, args) => SkinChanged?.Invoke();
        }

        public event Action SkinChanged;

        public bool TryGetSkin(object key, out ISkin skin)
        {
            skin = null;
            var placement = FindPlacement(key);
            if (placement == null)
            {
                return false;
            }
            BitmapCalibration calibration;
            if (!skins.TryGetValue(placement, out calibration))
            {
                calibration = new BitmapCalibration(placement);
                skins.Add(placement, calibration);
                placement.Changed += () => SkinChanged?.Invoke();
            }
            if (placement.Image == null)
            {
                return false;
            }
            skin = calibration;
            return true;
        }

        /// <summary>The placement of the zone or line that is the key (compared by reference), else null.</summary>
        private PlacementOptions FindPlacement(object key)
        {
            if (key == null)
            {
                return null;
            }
            var zone = context.Diagram.Nodes.OfType<AudienceZoneBase>().FirstOrDefault(node => (object)node == key);
            if (zone != null)
            {
                return zone.Placement;
            }
            var segment = context.ItemSet.nxyi.FirstOrDefault(line => (object)line == key);
            return segment?.Placement;
        }
    }
}
