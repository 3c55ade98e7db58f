namespace EASE.SB.Base
{
    /// <summary>
    /// The project section of a data store.
    /// </summary>
    public class voqy
    {
    }

    /// <summary>
    /// The settings section of a data store.
    /// </summary>
    public class voqr
    {
    }

    /// <summary>
    /// The options section of a data store.
    /// </summary>
    public class voqv
    {
    }

    /// <summary>
    /// The metadata of a data store.
    /// </summary>
    public class yevb
    {
    }
}
