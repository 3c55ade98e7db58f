namespace S4.Plugin
{
    /// <summary>
    /// A loaded plugin's entry object. The host injects its own models into it and asks it for the
    /// models, controllers and views the plugin provides.
    /// </summary>
    public interface IPluginInstance : System.IDisposable
    {
        void InjectModel<T>(T model);

        T GetModel<T>();

        T CreateController<T>();

        T CreateGui<T>();
    }
}
