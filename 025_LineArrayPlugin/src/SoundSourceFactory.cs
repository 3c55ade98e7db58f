/*
 * Produces ProfileLine elements for an audience zone, either from an explicit name, position,
 * size, alignment and visibility, or from values read out of a SourceTarget under a key prefix.
 */
namespace LineArrayPlugin
{
    internal class SoundSourceFactory : IElementFactory2
    {
        public IElement2 Create(AudienceZoneBase zone, string name, double x, double y, double width, double height, Alignment3 alignment, bool visible)
        {
            return new ProfileLine(zone, name, x, y, width, height, alignment, visible);
        }

        public IElement2 Create(SourceTarget store, string prefix, AudienceZoneBase zone)
        {
            return new ProfileLine(store, prefix, zone);
        }
    }
}
