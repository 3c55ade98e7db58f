/*
 * Creates one ReportIssueCommand per content item, sharing the message box factory, slider and
 * opener across all commands; each of the three is checked for null once, at construction.
 */
namespace LineArrayPlugin
{
    internal class ReportIssueFactory : IPathFactoryFor
    {
        private readonly ITimer messageBoxFactory;
        private ISlider slider;
        private readonly IOpenerUntyped opener;


        public ReportIssueFactory(ITimer messageBoxFactory, ISlider slider, IOpenerUntyped opener)
        {
            Guard.NotNull(messageBoxFactory);
            Guard.NotNull(slider);
            Guard.NotNull(opener);
            this.messageBoxFactory = messageBoxFactory;
            this.slider = slider;
            this.opener = opener;
        }


        public ITool CreatePathFor(IContentItem item)
        {
            // A new command on every call; the item itself is not checked here.
            return new ReportIssueCommand(item, messageBoxFactory, slider, opener);
        }
    }
}
