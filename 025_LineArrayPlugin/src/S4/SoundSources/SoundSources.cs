namespace S4.SoundSources
{
    /// <summary>
    /// A sound-source plugin library (the DLL a system definition ships), found by
    /// SystemFileLoader.
    /// </summary>
    internal interface ILibrary
    {
        /// <summary>The language the plugin shows its texts in (a culture name).</summary>
        void SetLanguage(string language);

        /// <summary>How the plugin formats numbers.</summary>
        void SetFormatProvider(System.IFormatProvider formatProvider);

        /// <summary>The files the library consists of.</summary>
        System.Collections.Generic.IList<string> GetFiles();

        /// <summary>What the library needs stored with a project to be installed again.</summary>
        byte[] GetInstallationData();

        /// <summary>The version of the named host program the library recommends.</summary>
        System.Version GetRecommendedClientVersion(string client);
    }

    /// <summary>Lets a plugin mark an undo checkpoint in the host.</summary>
    internal interface IUndoStack
    {
        void CreateCheckpoint();
    }
}
