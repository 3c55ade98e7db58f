namespace LineArrayPlugin
{
    /// <summary>Moves a sound source up or down so its box reaches a height (metres).</summary>
    internal interface IScaler
    {
        /// <summary>Puts the bottom of the source at the height.</summary>
        void Expand(double height);

        /// <summary>Puts the top of the source at the height.</summary>
        void Shrink(double height);
    }

    /// <summary>Gives the height adjuster of a source.</summary>
    internal interface IScalerProvider
    {
        IScaler Get(ISectionItem source);
    }

    /// <summary>Gives the box (bounds) of a source.</summary>
    internal interface IFormattingFactory
    {
        IFormatting Create(ISectionItem section);
    }

    /// <summary>Gives the acoustic side (IKeyedCollection) of a project entry.</summary>
    internal interface ICollectionFactory
    {
        IKeyedCollection Create(ISectionItem section);
    }

    /// <summary>What can be drawn and dragged on a view, a shape's host.</summary>
    internal interface IShapeHost
    {
    }

    /// <summary>
    /// What a line array is built from: it makes the array's definition and names the format its
    /// source group is written in (LinearArray's request).
    /// </summary>
    internal interface IRequest
    {
        LinearrayDefinition CreateDefinition();

        /// <summary>The definition's boxes by their type name, each with its input configurations.</summary>
        System.Collections.Generic.IDictionary<string, BoxDefinition> Boxes { get; }

        string FormatName { get; }
    }
}
