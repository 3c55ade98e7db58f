/*
 * Turns every ValueChanged notification from the object collection into a Paste on the edit
 * commands, ignoring the value the event carries.
 */
namespace LineArrayPlugin
{
    class ChangeRefresher
    {
        private readonly IEditCommands editCommands;

        private readonly IObjectCollection collection;

        public ChangeRefresher(IEditCommands commands, IObjectCollection objectCollection)
        {
            editCommands = commands;
            collection = objectCollection;
            collection.ValueChanged += OnValueChanged;
        }

        private void OnValueChanged(object value)
        {
            editCommands.Paste();
        }
    }
}
