using System.Collections.Generic;
using LineArrayPlugin;

/// <summary>
/// A filter definition of a system definition: its name, the name shown, and one filter response
/// per channel key.
/// </summary>
public class FilterDefinition
{
    public FilterDefinition(string name, string displayName, IDictionary<string, ChannelInfo> filters)
    {
        Name = name;
        DisplayName = displayName;
        Filters = filters ?? new Dictionary<string, ChannelInfo>();
    }

    public string Name { get; }

    /// <summary>The definition's key in its library (its name).</summary>
    public string Key => Name;

    public string DisplayName { get; }

    public IDictionary<string, ChannelInfo> Filters { get; }
}

/// <summary>
/// An input configuration of a box in a system definition: its name (the value the speaker's
/// data port holds while it is chosen), its label, and its choices (presets), in order.
/// </summary>
internal class InputConfiguration
{
    public InputConfiguration(string name, string label, IList<ChoiceDefinition> choices)
    {
        Name = name;
        Label = label;
        Choices = choices ?? new List<ChoiceDefinition>();
    }

    public string Name { get; }

    /// <summary>The configuration's key in its library (its name).</summary>
    public string Key => Name;

    public string Label { get; }

    public IList<ChoiceDefinition> Choices { get; }
}
