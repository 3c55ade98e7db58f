namespace LineArrayPlugin
{
    /// <summary>
    /// The actions a catalog record names (EaseEntry.fdcl): an ItemList of ActionItem, empty
    /// when no record has the target name (CredentialTile.GetActionResult).
    /// </summary>
    internal class ActionResult : ItemList<ActionItem>
    {
    }
}
