/*
 * Supplies a new default MappingPoint each time the delay processor array grows.
 */
namespace LineArrayPlugin
{
    public class DelayProcessorFactory : IFactory3<MappingPoint>
    {
        public MappingPoint Create()
        {
            return new MappingPoint();
        }
    }
}
