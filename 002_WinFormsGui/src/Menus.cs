using System.Collections.Generic;

/// <summary>
/// A context menu: its top-level entries.
/// </summary>
public class MenuDefinition
{
    public ICollection<MenuItemDefinition> DescriptionNodes { get; } = new List<MenuItemDefinition>();
}

/// <summary>
/// A menu entry: its text, the tag reported when it is clicked, and its sub-entries.
/// </summary>
public class MenuItemDefinition
{
    public MenuItemDefinition(string commandName, ObjectId mouseState)
    {
        CommandName = commandName;
        MouseState = mouseState;
    }

    public string CommandName { get; }

    public ObjectId MouseState { get; }

    public ICollection<MenuItemDefinition> SubNodes { get; } = new List<MenuItemDefinition>();
}
