/// <summary>
/// Registers every persistable model type with PersistenceHelper.
/// </summary>
public static class ModelRegistry
{
    #region Fields
    private static bool _IsInitialized = false;
    #endregion

    #region Methods

    public static void EnsureRegistered()
    {
        if (_IsInitialized)
            return;

        // Perform Initialization code here
        HighPassFilter.RegisterFactory();
        LowPassFilter.RegisterFactory();
        FilterBank.RegisterFactory();
        HighShelfFilter.RegisterModel();
        LowShelfFilter.RegisterModel();
        PeakSymFilter.RegisterModel();
        FilterCore.RegisterModels();

        // Set only after all the registrations return, so a throw leaves the flag false and a
        // later call runs them all again.
        _IsInitialized = true;
    }
    #endregion
}
