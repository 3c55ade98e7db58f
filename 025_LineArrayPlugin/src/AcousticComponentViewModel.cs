/*
 * Wraps one ArrayElement as a header item. The solver follows the element's position and
 * orientation, the handles come from the definition's frames, and the open flag mirrors the
 * definition unless ignoreOpenState was set. The constructor reads all three once. After that,
 * each case of the element's Changed event refreshes only its matching part.
 */
using System;
using System.Collections.Generic;

namespace LineArrayPlugin
{
    internal class AcousticComponentViewModel : IHeaderItem, IPayloadHolder
    {
        private readonly DefaultSolver _solver = new DefaultSolver();
        private readonly ArrayElement _element;
        private readonly bool _ignoreOpenState;
        private IRowItem _body;
        private FrameCollection _frames;
        private bool _isOpen;

        public event Action<Phase> StateChanged;

        public AcousticComponentViewModel(ArrayElement element, bool ignoreOpenState)
        {
            _ignoreOpenState = ignoreOpenState;
            _element = element;
            _frames = new FrameCollection (_element.Definition.Frames);
            UpdateRotation ();
            UpdatePosition ();
            // _isOpen starts false, so an open definition raises StateChanged(Auto) here. No
            // handler can be attached yet, so only the stored flag takes effect.
            UpdateOpenState ();
            // The handler is attached after all state is read, so no change event can reach a
            // half-built object.
            _element.Changed += OnElementChanged;
        }

        public IScene Anchor            => _solver;
        public ICollection<ISurface> Handles  => _frames.Surfaces;
        public Point3D                    Start => GeometryExtensions.ToAxisVector(_element.Definition.Direction);
        public Point3D                    End => new Point3D(1, 0, 0);
        public bool                       IsOpen => _isOpen;

        public IRowItem Body
        {
            get => _body;
            set
            {
                _body = value;
                // Opened is raised on every assignment, including when the same row item is set
                // again.
                EventHelper.Raise (Opened);
            }
        }

        public object Payload    => _element;
        public string Text    => _element.Definition.Name;
        public string Caption    => _element.Definition.Caption;

        public event Action Opened;

        private void UpdateOpenState()
        {
            if (_ignoreOpenState)
            {
                return;
            }

            // Only a real change raises Auto, so repeated definition events with the same open
            // flag stay silent.
            if (_element.Definition.IsOpen != _isOpen)
            {
                _isOpen = _element.Definition.IsOpen;
                RaiseStateChanged (Phase.Auto);
            }
        }

        private void UpdatePosition()
        {
            _solver.Translation.Set(new Placement(GeometryExtensions.ToAxisVector(_element.Position)));
        }

        private void UpdateRotation()
        {
            // The orientation passes through RotateQuarterCcw and then InvertRotation.
            // SplayAngleViewModel uses the same chain, so both anchors turn alike.
            _solver.Rotation.Set(GeometryExtensions.InvertRotation(GeometryExtensions.RotateQuarterCcw(_element.Orientation)));
        }

        private void OnElementChanged(ComponentEvent change)
        {
            switch (change)
            {
            case ComponentEvent.DefinitionChanged:
                _frames = new FrameCollection (_element.Definition.Frames);
                UpdateOpenState ();
                // The Off then On pair lets listeners tear down and rebuild against the new
                // frames. It comes after UpdateOpenState, so a changed open flag is reported as
                // Auto first.
                RaiseStateChanged (Phase.Off);
                RaiseStateChanged (Phase.On);
                break;
            case ComponentEvent.PositionChanged:
                UpdatePosition ();
                break;
            case ComponentEvent.AngleChanged:
                UpdateRotation ();
                break;
            }
        }

        private void RaiseStateChanged(Phase phase)
        {
            StateChanged?.Invoke (phase);
        }
    }
}
