namespace LineArrayPlugin
{
    /// <summary>What changed on a placed acoustic component (its Changed event).</summary>
    internal enum ComponentEvent
    {
        DefinitionChanged,
        PositionChanged,
        AngleChanged
    }
}
