using System.Collections.Generic;
using System.Linq;
using S4.ObjectModel.Interfaces;

namespace LineArrayPlugin
{
    /// <summary>
    /// The input delays of a source, accumulated: each input's own delay (its delay block) plus the
    /// delays of the filter banks its signal passes (the source's VEQ, then the global filter), in
    /// seconds. They are written into the weights (the source's input delays) whenever a delay
    /// block or a bank changes.
    /// </summary>
    internal class EnergyAccumulatingSink : CalculationBase
    {
        private readonly MappingPointCollection<MappingPoint> delays;
        private readonly IList<FilterCache> filters;
        private readonly WeightList weights;
        private readonly List<ConvolutionInput> watched;

        public EnergyAccumulatingSink(MappingPointCollection<MappingPoint> delays, IList<FilterCache> filters, WeightList weights)
            : base(weights)
        {
            this.delays = delays;
            this.filters = filters;
            this.weights = weights;
            watched = new ChannelDefinition[] { delays }.Concat(filters).Select(block => new ConvolutionInput(block, DataObjectType.Undefined)).ToList();
            foreach (ConvolutionInput input in watched)
            {
                bqwx(input);
            }
            bqwx();
        }

        /// <summary>Stops following the delays (as Dispose).</summary>
        public void Detach()
        {
            Dispose();
        }

        protected override void UpdateSink(IList<IChangeNotifier> sources)
        {
            double filterDelay = filters.Sum(filter => filter.Delay);
            weights.Count = delays.Count;
            for (int index = 0; index < delays.Count; index++)
            {
                weights[index] = delays[index].Delay + filterDelay;
            }
            weights.xerj();
        }

        protected override void Terminate()
        {
            foreach (ConvolutionInput input in watched)
            {
                input.Detach();
            }
        }
    }
}
