using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
    /// <summary>
    /// Exported through MEF. Keeps the opener it is given.
    /// </summary>
    [Export]
    internal class ChangeOutputsAdapter : IOutputChangeHandler
    {
        private readonly IOpener2 opener;

        public ChangeOutputsAdapter(IOpener2 opener)
        {
            this.opener = opener;
        }
    }
}
