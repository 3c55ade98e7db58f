namespace LineArrayPlugin
{
    /// <summary>
    /// The limits an optimization keeps a source's horizontal aim within (ExternalSoundSource hands
    /// it to the optimizer's variable factory and constraint set). No caller reads a member
    /// through it yet.
    /// </summary>
    internal interface IHorizontalAimConstraint
    {
    }
}
