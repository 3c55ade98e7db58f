/*
 * Chooses how to load a file. When nameCheck.DllExists reports the file name, the key lookup
 * resolves it; otherwise the name lookup finds it by name. The result of either lookup is returned
 * as it is.
 */
using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
    [Export]
    internal class ProviderSelector : IFileLoader
    {
        private readonly INameCheck nameCheck;
        private readonly ILookupByName nameLookup;
        private readonly IKeyLookup keyLookup;

        /// <summary>
        /// Constructor.
        /// </summary>
        public ProviderSelector(INameCheck nameCheck, IKeyLookup keyLookup, ILookupByName nameLookup)
        {
            this.nameCheck = nameCheck;
            this.nameLookup = nameLookup;
            this.keyLookup = keyLookup;
        }

        public IItemView LoadFile(string fileName)
        {
            if (this.nameCheck.DllExists(fileName))
                return this.keyLookup.Lookup(fileName);
            return this.nameLookup.FindByName(fileName);
        }
    }
}
