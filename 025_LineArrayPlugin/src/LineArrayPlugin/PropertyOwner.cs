using System.ComponentModel;

namespace LineArrayPlugin
{
    /// <summary>
    /// A model object whose properties notify their changes by name (a component's definition);
    /// the component passes the owner on with its DefinitionPropertyChanged.
    /// </summary>
    internal abstract class PropertyOwner : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
