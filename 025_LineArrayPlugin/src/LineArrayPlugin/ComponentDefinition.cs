using System.Collections.Generic;

namespace LineArrayPlugin
{
    /// <summary>
    /// What an acoustic component of an array is: its name and caption, its main axis (engine
    /// frame), whether it is shown opened, and the frame type it hangs in, given as the frame's
    /// edges in the component's own coordinates (its handles). Setting the frame type raises
    /// PropertyChanged with "FrameTypeDefinition".
    /// </summary>
    internal class ComponentDefinition : PropertyOwner
    {
        private IList<ISurface> frameTypeDefinition;

        public ComponentDefinition(string name, string caption, Location2 direction, bool isOpen, IList<ISurface> frames)
        {
            Name = name;
            Caption = caption;
            Direction = direction;
            IsOpen = isOpen;
            frameTypeDefinition = frames;
        }

        public ComponentDefinition(string name, string caption, Location2 direction, bool isOpen, IList<ISurface> frames, IDictionary<string, InputConfiguration> inputConfigurations)
            : this(name, caption, direction, isOpen, frames)
        {
            InputConfigurations = inputConfigurations;
        }

        /// <summary>The component's input configurations by name (none unless given).</summary>
        public IDictionary<string, InputConfiguration> InputConfigurations { get; } = new Dictionary<string, InputConfiguration>();

        public string Name { get; }

        public string Caption { get; }

        public Location2 Direction { get; }

        public bool IsOpen { get; }

        public IList<ISurface> FrameTypeDefinition
        {
            get => frameTypeDefinition;
            set
            {
                frameTypeDefinition = value;
                RaisePropertyChanged(nameof(FrameTypeDefinition));
            }
        }

        /// <summary>The edges of the frame type (FrameTypeDefinition).</summary>
        public IList<ISurface> Frames => frameTypeDefinition;
    }
}
