/*
 * Stands in as a header item for an AcousticComponent. It exposes the component's name, caption
 * and frame handles, always reports itself closed, and throws if asked for Start or End. Its
 * frames are rebuilt only when the definition reports a FrameTypeDefinition property change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace LineArrayPlugin
{
    internal class AcousticPlaceholderViewModel : IHeaderItem, IPayloadHolder
    {
        private readonly DefaultSolver _solver = new DefaultSolver();
        private readonly AcousticComponent _component;

        public AcousticPlaceholderViewModel(AcousticComponent component)
        {
            _component = component;
            _frames = new FrameCollection(_component.Definition.Frames);
            _component.DefinitionPropertyChanged += OnComponentPropertyChanged;
        }

        private void OnComponentPropertyChanged(Type type, PropertyOwner owner, PropertyChangedEventArgs args)
        {
            // Other definition properties are ignored, because only a frame definition change can
            // alter Handles.
            if (args.PropertyName == "FrameTypeDefinition")
            {
                _frames = new FrameCollection(_component.Definition.Frames);
                RaiseStateChanged();
            }
        }

        private void RaiseStateChanged()
        {
            // Only Off is raised here, not the Off/On pair that AcousticComponentViewModel sends
            // after a definition change.
            StateChanged?.Invoke(Phase.Off);
        }

        private FrameCollection _frames;
        public   IScene Anchor            => _solver;
        public   ICollection<ISurface> Handles  => _frames.Surfaces;
        public Point3D                    Start => throw new Exception("No acoustic component");
        public Point3D                    End => throw new Exception("No acoustic component");
        public   bool                     IsOpen => false;

        public event Action<Phase> StateChanged;

        private IRowItem _body;

        public IRowItem Body
        {
            get => _body;
            set
            {
                _body = value;
                // Opened is raised on each assignment, including the same value.
                EventHelper.Raise (Opened);
            }
        }

        public object Payload    => _component;
        public string Text    => _component.Definition.Name;
        public string Caption    => _component.Definition.Caption;

        public event Action Opened;
    }
}
