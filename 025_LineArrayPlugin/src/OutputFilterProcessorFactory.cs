/*
 * Builds a new output filter entry with its own id, whose response is 1 + 0i, unit magnitude and
 * zero phase, at each grid point 1, 1000 and 20000.
 */
using System.Collections.Generic;
using System.Numerics;

namespace LineArrayPlugin
{
    public class OutputFilterProcessorFactory : IFactory3<FilterEntry>
    {
        public FilterEntry Create()
        {
             FrequencyGrid frequencies = new FrequencyGrid(new System.Collections.Generic.List<double>{
                    1d,
                    1000d,
                    20000d
                });
                return new FilterEntry(new FilterWrapper(new PathAttenuation(
                    frequencies,
                    new List<Complex>
                    {
                        new Complex(1d, 0d),
                        new Complex(1d, 0d),
                        new Complex(1d, 0d)
                    }),
                    IdGenerator.NewId()
                ));
        }
    }
}
