namespace ssogw
{
    /// <summary>
    /// The aiming of a source as the optimizer's variable factory gets it (sssogi.IOrientationSource,
    /// which no caller reads a member of yet).
    /// </summary>
    internal class OrientationSource : sssogi.IOrientationSource
    {
    }
}
