/*
 * Small factories. Each Process, Compile or Export call returns a new object: an input source
 * model for a single item, a ContributionCalculator, or a ParametricResampler with a freshly
 * generated id.
 */
namespace LineArrayPlugin {
    using System.ComponentModel.Composition;

    [Export]
    internal class FilterChannelFactory : IProcessor {
        public IFilterChannel Process(IWorkspaceItem item, IPlacement placement, FrameInfo frame) {
            // The single item is wrapped in a one-element array together with the placement and
            // frame.
            return new InputSourceModel(new IWorkspaceItem[] { item }, placement, frame);
        }
    }

    public class EvaluatorFactory : ICompiler {
        public IFilterEvaluator Compile() {
            return new ContributionCalculator();
        }
    }

    [Export]
    public class ResamplerFactory : IExporter {
        public ITransferFunctionResampler Export() {
            return new ParametricResampler(IdGenerator.NewId());
        }
    }
}
