namespace S4.Plugin.VDSP.ChangeOutCountOp
{
    /// <summary>
    /// A plugin's operation on the outputs of the virtual DSP of its source: the host runs it
    /// (Execute) each time the number of the source's outputs has changed. The host applies it
    /// through IOutputChangeHandler.
    /// </summary>
    public interface IChangeOutputsOperation
    {
        void Execute();
    }
}
