using System;

namespace LineArrayPlugin
{
    /// <summary>
    /// Makes a sound source from a catalog entry when its licence allows (LicensedSourceFactory):
    /// an unlicensed source is not made (null, with isLicensed false).
    /// </summary>
    internal interface IInstantiatorTry
    {
        IWorkspaceItem TryCreate(IArchiveEntry entry, IPlacement placement, ChannelInfo2 input, ChannelInfo2 output, ChainConfig chain, IObjectCollection selection, out bool isLicensed);

        IWorkspaceItem TryCreate(IArchiveEntry entry, IPlacement placement, ChannelInfo2 input, ChannelInfo2 output, ChainConfig chain, out bool isLicensed);
    }

    /// <summary>Makes a line array's filter table (FilterAccessorFactory).</summary>
    internal interface ITableFactory2
    {
        IStringTable Create(LinearArraySource source);
    }

    /// <summary>Gives the element selector of a line array's sub-array.</summary>
    internal interface ISessionResolver
    {
        IItemSelector Resolve(IAudioClip subArray);
    }

    /// <summary>
    /// A plugin's optimisation run in the line array editor: Run gives its view (a control),
    /// Completed is raised when it ends, Dispose ends it.
    /// </summary>
    internal interface IRunner2 : IDisposable
    {
        object Run();

        event Action Completed;
    }

    internal interface IRunnerFactory2
    {
        IRunner2 CreateRunner(IToolWorkspace workspace);
    }
}

namespace LineArrayPlugin
{
    /// <summary>Makes the profile elements of an audience zone, new or read from a store (SoundSourceFactory).</summary>
    internal interface IElementFactory2
    {
        IElement2 Create(AudienceZoneBase zone, string name, double x, double y, double width, double height, Alignment3 alignment, bool visible);

        IElement2 Create(SourceTarget store, string prefix, AudienceZoneBase zone);
    }
}
