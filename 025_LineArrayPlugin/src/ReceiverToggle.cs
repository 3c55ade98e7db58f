/*
 * Maps the step control onto the connection's enabled state: StepUp disables it and StepDown
 * enables it, each setting the flag outright rather than toggling it.
 */
namespace LineArrayPlugin
{
    internal class ReceiverToggle : IStepControl
    {
        readonly IEnabledState<IConnection> enabledState;

        public ReceiverToggle(IEnabledState<IConnection> state)
        {
            enabledState = state;
        }

        public void StepUp()
        {
            enabledState.IsEnabled = false;
        }

        public void StepDown()
        {
            enabledState.IsEnabled = true;
        }
    }
}
