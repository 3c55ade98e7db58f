/*
 * Supplies a new default SimulationOutput each time the gain processor array grows.
 */
namespace LineArrayPlugin
{
    public class GainProcessorFactory : IFactory3<SimulationOutput>
    {
        public SimulationOutput Create()
        {
            return new SimulationOutput();
        }
    }
}
