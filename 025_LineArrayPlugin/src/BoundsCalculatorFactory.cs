/*
 * Exported through MEF, this class keeps an item collection and a formatting factory and passes
 * both to a new BoundsCalculator on each CreateBoundsCalculator call; a null argument is only
 * rejected then, by that constructor's guards.
 */
using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
    [Export]
    internal class BoundsCalculatorFactory : IVectorProvider
    {
        private readonly IItemCollection2<ISectionItem> sourceCollection;
        private readonly IFormattingFactory boxFactory;

        public BoundsCalculatorFactory(IItemCollection2<ISectionItem> sourceCollection, IFormattingFactory boxFactory)
        {
            this.sourceCollection = sourceCollection;
            this.boxFactory = boxFactory;
        }

        public IVectorSource CreateBoundsCalculator()
        {
            return new BoundsCalculator(sourceCollection, boxFactory);
        }
    }
}
