using System.Collections.Generic;

namespace LineArrayPlugin
{
    /// <summary>
    /// The options stage of a validated convolution chain: the options block (its input built as
    /// Undefined) runs again only once everything it depends on is valid again: the output blocks
    /// and the project item (the notifiers). Then the options input is marked done, so the options
    /// convolution runs, and the chain's output buffer is told that its data changed.
    /// </summary>
    internal class ValidatedCalculationSink : CalculationBase
    {
        private readonly ChannelDefinition options;
        private readonly ConvolutionInput optionsInput;
        private readonly ChannelInfo2 output;

        public ValidatedCalculationSink(ChannelDefinition options, ConvolutionInput optionsInput, ChannelInfo2 output, IList<IChangeNotifier> notifiers)
            : base(output)
        {
            this.options = options;
            this.optionsInput = optionsInput;
            this.output = output;
            foreach (IChangeNotifier notifier in notifiers)
            {
                bqwx(notifier);
            }
            bqwx();
        }

        /// <summary>Stops following the notifiers (as Dispose).</summary>
        public void Detach()
        {
            Dispose();
        }

        protected override void UpdateSink(IList<IChangeNotifier> sources)
        {
            // Without a block there is nothing to run again.
            if (options == null || options.Storage == null)
            {
                return;
            }
            optionsInput.xerj();
            if (output != null)
            {
                output.Refresh();
            }
        }

        protected override void Terminate()
        {
        }
    }
}
