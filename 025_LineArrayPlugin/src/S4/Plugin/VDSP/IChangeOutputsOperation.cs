namespace S4.Plugin.VDSP.ChangeOutCountOp
{
    /// <summary>
    /// A plugin's request to change the number of outputs of the virtual DSP of its source; the
    /// host applies it through IOutputChangeHandler.
    /// </summary>
    public interface IChangeOutputsOperation
    {
    }
}
