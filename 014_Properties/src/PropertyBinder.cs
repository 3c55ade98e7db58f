/// <summary>
/// Binds a named part of a property to the settings store, under the key "key.name".
/// </summary>
public static class PropertyBinder
{
    /// <summary>
    /// Reads the part, or gives back the current value when the store has none.
    /// </summary>
    public static double spav(SettingsStore store, string key, string name, double value)
    {
        return store.miuk(key + "." + name, value);
    }

    /// <summary>
    /// Writes the part.
    /// </summary>
    public static void Write(SettingsStore store, string key, string name, double value)
    {
        store.miuz(key + "." + name, value);
    }
}
