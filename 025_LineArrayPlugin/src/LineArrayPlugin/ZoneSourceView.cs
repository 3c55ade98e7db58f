using System;
using System.Collections.Generic;
using BRASATRA.Focus.Model;

namespace LineArrayPlugin
{
    /// <summary>
    /// One audience area of a zone as an editable item of the views: Background is its start
    /// (distance along the zone, height), Foreground its end, Opacity its ear height above the
    /// floor, Shapes its triangles in the zone's frame. Edits go to the area and are reported as a
    /// profile change of the zone.
    /// </summary>
    internal class ZoneSourceView : IEditableItem
    {
        private readonly IElement2 element;
        private readonly AudienceZoneBase zone;
        private ICollection<EdgeLoop> shapes;

        public ZoneSourceView(IElement2 element, AudienceZoneBase zone)
        {
            this.element = element;
            this.zone = zone;
            shapes = zone.CollectMarkers(element);
        }

        public event Action<string> TextChanged;

        public event Action<PlaybackState> StateChanged;

        public object Payload => element;

        public FrameInfo Key => element.Content;

        public Point2D Background
        {
            get { return new Point2D(element.X, element.Y); }
            set
            {
                element.X = value.X;
                element.Y = value.Y;
                Update();
            }
        }

        public Point2D Foreground
        {
            get { return new Point2D(element.Rotation, element.Scale); }
            set
            {
                element.Rotation = value.X;
                element.Scale = value.Y;
                Update();
            }
        }

        public Point2D Border { get; set; }

        public double Opacity => element.Weight;

        public Alignment3 Style
        {
            get { return element.Alignment; }
            set
            {
                element.Alignment = value;
                Update();
            }
        }

        public ICollection<EdgeLoop> Shapes => shapes;

        public string Text
        {
            get { return element.Label; }
            set
            {
                if (element.Label == value)
                {
                    return;
                }
                element.Label = value;
                zone.RaiseZoneChanged(element, AudienceZoneChangedTypes.Metadata, ProjectChangedStage.FromGUI);
                TextChanged?.Invoke(value);
            }
        }

        /// <summary>
        /// Reports the area as changed, so the zone reflows it, and then reports the states as
        /// Invalidate does, so the area's rows, header and handles follow the edit.
        /// </summary>
        public void Update()
        {
            shapes = zone.CollectMarkers(element);
            zone.RaiseZoneChanged(element, AudienceZoneChangedTypes.Profile, ProjectChangedStage.FromGUI);
            Invalidate();
        }

        /// <summary>
        /// Rebuilds the triangles after the zone's geometry changed, and tells the listeners of
        /// StateChanged that the area's start (Idle) and end (Starting) may have moved, that the
        /// area changed (Running) and is settled again (Stopped).
        /// </summary>
        public void Invalidate()
        {
            shapes = zone.CollectMarkers(element);
            StateChanged?.Invoke(PlaybackState.Idle);
            StateChanged?.Invoke(PlaybackState.Starting);
            StateChanged?.Invoke(PlaybackState.Running);
            StateChanged?.Invoke(PlaybackState.Stopped);
        }
    }
}
