/*
 * Reads and writes a display-coordinate setting as two values under a key prefix, the enabled flag
 * at "{prefix}.DisplayCoordinatesRelativeToReference" and the value at "{prefix}.Z". Reading
 * passes defaults of false and 0, and both methods build the same keys, so with prefix "Source" a
 * write followed by a read returns the same pair.
 */
using S4.Geometry;

namespace LineArrayPlugin
{
    static class DisplayCoordinatesStore
    {
        public static IValueControl ReadDisplayCoordinates(SourceTarget store, string prefix)
        {
            return new DisplayCoordinates
            {
                Enabled = store.GetValue(
                    $"{prefix}.DisplayCoordinatesRelativeToReference",
                    false),
                Value = store.GetValue($"{prefix}.Z", 0d)
            };
        }


        public static void WriteDisplayCoordinates(IValueControl coordinates, SourceTarget store, string prefix)
        {
            store.SetValue(
                $"{prefix}.DisplayCoordinatesRelativeToReference",
                coordinates.Enabled);
            store.SetValue(
                $"{prefix}.Z",
                coordinates.Value);
        }
    }
}
