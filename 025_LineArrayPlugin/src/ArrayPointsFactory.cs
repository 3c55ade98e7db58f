/*
 * MEF export that builds a fresh ArrayPoints for each section it is given.
 */
using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
    [Export]
    internal class ArrayPointsFactory : IFormattingFactory
    {
        public IFormatting Create(ISectionItem section)
        {
            return new ArrayPoints(section);
        }
    }
}
