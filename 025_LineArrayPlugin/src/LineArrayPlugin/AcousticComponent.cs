using System;
using System.ComponentModel;

namespace LineArrayPlugin
{
    /// <summary>
    /// A slot of the array geometry holding an acoustic component. A property change of its
    /// definition is passed on as DefinitionPropertyChanged with the definition's type, the
    /// definition and the change's arguments.
    /// </summary>
    internal class AcousticComponent : ArrayGeometry
    {
        private ComponentDefinition definition;

        public AcousticComponent(ComponentDefinition definition)
        {
            Definition = definition;
        }

        public event Action<Type, PropertyOwner, PropertyChangedEventArgs> DefinitionPropertyChanged;

        public ComponentDefinition Definition
        {
            get => definition;
            set
            {
                if (definition != null)
                {
                    definition.PropertyChanged -= OnDefinitionPropertyChanged;
                }
                definition = value;
                if (definition != null)
                {
                    definition.PropertyChanged += OnDefinitionPropertyChanged;
                }
            }
        }

        private void OnDefinitionPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            DefinitionPropertyChanged?.Invoke(sender.GetType(), (PropertyOwner)sender, args);
        }
    }
}
