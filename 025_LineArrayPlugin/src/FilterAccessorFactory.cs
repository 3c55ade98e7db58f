/*
 * MEF export that wraps each given LinearArraySource in a new FilterAccessor.
 */
using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
    [Export]
    internal class FilterAccessorFactory : ITableFactory2
    {
        public IStringTable Create(LinearArraySource source)
        {
            return new FilterAccessor(source);
        }
    }
}
