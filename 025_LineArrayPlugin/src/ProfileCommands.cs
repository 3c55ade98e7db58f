/*
 * Acts as history for audience zone profiles. Record adds a profile line to the zone carried as
 * the item's payload and raises a Profile change. Undo takes the profile line carried as the
 * item's payload and raises ProfileAreaRemoved on its zone. Both throw InvalidOperationException
 * when the payload is not of the expected type.
 */
using System;
using BRASATRA.Focus.Model;

namespace LineArrayPlugin
{
    /// <summary>
    /// Adds and removes profile lines of audience zones.
    /// </summary>
    internal class ProfileCommands : IHistory
    {
        private readonly IDocumentContext _document;

        public ProfileCommands(IDocumentContext document)
        {
            _document = document;
        }

        /// <inheritdoc/>
        public void Record(IItemContainer item)
        {
            AudienceZoneBase zone = GetZone(item);
            double radius = zone.GetRadius() + 3d;
            int count = zone.Profile.Count;
            // The new line starts at Size times count over count plus one and ends at Size; with
            // Size 12 and three lines it starts at 9. Both radii are the zone's radius plus 3.
            zone.Profile.AddLine(zone, zone.Size * count / (count + 1), zone.Size, radius, radius, Alignment3.Center, false);
            zone.RaiseZoneChanged(this, AudienceZoneChangedTypes.Profile, ProjectChangedStage.FromGUI);
        }

        /// <inheritdoc/>
        public void Undo(IEditableItem item)
        {
            ProfileLine area = GetArea(item);
            area.Contains(_document);
            ((AudienceZoneBase)area.Shape).RaiseZoneChanged(this, AudienceZoneChangedTypes.ProfileAreaRemoved, ProjectChangedStage.FromGUI);
        }

        private static AudienceZoneBase GetZone(IItemContainer item)
        {
            var zone = item.Payload as AudienceZoneBase;
            if (zone == null)
            {
                throw new InvalidOperationException("The zone's SelectionObject should be its legacy pendant.");
            }
            return zone;
        }

        private static ProfileLine GetArea(IEditableItem item)
        {
            var area = item.Payload as ProfileLine;
            if (area == null)
            {
                throw new InvalidOperationException("The area's SelectionObject should be its legacy pendant.");
            }
            return area;
        }
    }
}
