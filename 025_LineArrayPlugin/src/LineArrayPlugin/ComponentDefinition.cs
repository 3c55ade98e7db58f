using System.Collections.Generic;
using System.Linq;

namespace LineArrayPlugin
{
    /// <summary>
    /// What an acoustic component of an array is: its name and caption, its main axis (engine
    /// frame), whether it sounds (IsOpen: a box does, a frame not), and the frame type it hangs
    /// in, given as the frame's edges in the component's own coordinates (its handles). Setting
    /// the frame type raises PropertyChanged with "FrameTypeDefinition".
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

        /// <summary>The input configurations, as an element's input library names them.</summary>
        public IDictionary<string, InputConfiguration> Configurations => InputConfigurations;

        /// <summary>
        /// What a box of a system definition is: its name, aimed forward, sounding, framed by the
        /// edges of its outline (turned a quarter into the component's coordinates, as the mesh's
        /// points are by ToAxisVector), with the input configurations its entry gives (no frame and
        /// none for an entry the definition lacks).
        /// </summary>
        public static ComponentDefinition Of(string name, EaseEntry entry)
        {
            var configurations = entry == null ? new Dictionary<string, InputConfiguration>() : new BoxDefinition(entry).InputConfigurations;
            var frames = entry == null ? new List<ISurface>() : entry.Outline.Edges.Select(edge => new ISurface(
                entry.Outline.Vertices[edge[0] - 1].gtif.ToAxisVector(), entry.Outline.Vertices[edge[1] - 1].gtif.ToAxisVector())).ToList();
            return new ComponentDefinition(name, name, new Location2(1.0, 0.0, 0.0), true, frames, configurations);
        }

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
