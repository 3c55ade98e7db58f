namespace BRASATRA.VirtualDSP.Schema;

public static class SchemaRegistry
{
    static bool initialized;

    /// <summary>
    /// Call this before using any other virtual DSP stuff to ensure that all serializable types are correctly registered
    /// </summary>
    public static void Initialize()
    {
        // Repeat calls return at once.
        if (initialized)
            return;

        ChannelPosition.RegisterType();
        FirLimit.Register();
        FirSchema.Register();
        ChannelSchema.Register();
        DspDescriptor.Register();
        MultiFirSchema.Register();
        OutputSchema.Register();
        DelaySchema.Register();

        // Set last, so a registration that throws leaves this false and the next call runs every
        // registration again.
        initialized = true;
    }
}
