using BRASATRA.Focus.Model;

namespace LineArrayPlugin
{
    /// <summary>
    /// A system definition of the catalog as a sound source sees it: its kind, names, stored data
    /// and decoded model. The catalog tiles (CredentialTileBase) implement it.
    /// </summary>
    internal interface ISystemInfo
    {
        SystemDefinitionType Kind { get; }

        string Title { get; }

        string Description { get; }

        IArchiveEntry Data { get; }

        AcousticModel Payload { get; }

        /// <summary>The content of the decoded definition (Payload.Definition).</summary>
        DefinitionContent Definition { get; }

        bool IsEnabled { get; }

        bool IsLocked { get; }

        System.Drawing.Color Color { get; }

        /// <summary>Whether the definition's arrays can be optimized.</summary>
        bool SupportsOptimization { get; }
    }
}
