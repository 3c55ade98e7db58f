using System.Collections.Generic;
using System.Linq;

namespace LineArrayPlugin
{
    internal partial class EaseEntry
    {
        /// <summary>The arc a loudspeaker of this type covers: its horizontal coverage (degrees).</summary>
        public double ArcAngle => Box.HorizontalCoverage;

        /// <summary>
        /// The box's inputs: the inputs its configurations' bindings feed ("noinput" is none), each
        /// with the records bound to it, in the order first met.
        /// </summary>
        public List<ElementChannel> GetChannels()
        {
            var bindings = new List<ActionBinding>();
            foreach (ActionGroup group in Groups)
            {
                foreach (ActionBinding binding in group.Bindings)
                {
                    bindings.Add(binding);
                }
            }
            return bindings
                .Where(binding => binding.dyfj != "noinput")
                .GroupBy(binding => binding.dyfj)
                .Select(inputs => new ElementChannel(inputs.Key, inputs.Select(Record).Distinct()))
                .ToList();
        }

        private static string Record(ActionBinding binding)
        {
            binding.GetNames(out _, out var record);
            return record;
        }
    }
}
