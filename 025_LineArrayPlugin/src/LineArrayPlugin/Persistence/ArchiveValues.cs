namespace LineArrayPlugin
{
    /// <summary>
    /// Reads and writes one value under prefix + "." + key. Exchange does either, by the store's
    /// direction: while it loads it gives the stored value (or the one passed when the key is
    /// missing), otherwise it writes the value passed and gives it back, so one list of Exchange
    /// calls serves both loading and saving.
    /// </summary>
    public static class ArchiveValues
    {
        public static T Exchange<T>(SourceTarget store, string prefix, string key, T value)
        {
            if (store.IsLoading)
            {
                return Read(store, prefix, key, value);
            }
            Write(store, prefix, key, value);
            return value;
        }

        public static T Read<T>(SourceTarget store, string prefix, string key, T defaultValue)
        {
            Guard.NotNull(store, "store");
            return store.GetValue(Key(prefix, key), defaultValue);
        }

        public static void Write<T>(SourceTarget store, string prefix, string key, T value)
        {
            Guard.NotNull(store, "store");
            store.SetValue(Key(prefix, key), value);
        }

        private static string Key(string prefix, string key)
        {
            return string.IsNullOrEmpty(prefix) ? key : prefix + "." + key;
        }
    }
}
