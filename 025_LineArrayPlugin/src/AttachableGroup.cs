/*
 * Bundles several step controls into one: each StepUp or StepDown call is forwarded to every
 * contained control, in the order the sequence yields them.
 */
using System.Collections.Generic;

namespace LineArrayPlugin
{
    internal class AttachableGroup : IStepControl
    {
        public AttachableGroup(IEnumerable<IStepControl> scalingStrategies)
        {
            this.scalingStrategies = scalingStrategies;
        }

        public void StepUp()
        {
            foreach (var scalingStrategy in scalingStrategies)
            {
                scalingStrategy.StepUp();
            }
        }

        public void StepDown()
        {
            foreach (var scalingStrategy in scalingStrategies)
            {
                scalingStrategy.StepDown();
            }
        }

        /// <summary>
        /// The sequence is enumerated anew on every call, so a lazy sequence is re-evaluated each
        /// time.
        /// </summary>
        private IEnumerable<IStepControl> scalingStrategies;
    }
}
