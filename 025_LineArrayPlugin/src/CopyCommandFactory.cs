/*
 * Factory that wraps the given source, target and flag set in a new SoundSourceSettingsCopier each
 * time Create is called.
 */
using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
    internal class CopyCommandFactory : IStepFactory
    {
        public IStepRunner Create(ISectionItem source, ISectionItem target, IFlagSet settings)
        {
            return new SoundSourceSettingsCopier(source, target, settings);
        }
    }
}
