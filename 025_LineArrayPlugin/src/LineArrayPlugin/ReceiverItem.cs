using System;
using BRASATRA.Focus.Model;

namespace LineArrayPlugin
{
    /// <summary>
    /// A receiver as the views place it: its frame (Owner) stands at its place in the plan and its
    /// height and turns by the direction it faces, its own x axis (Position) points where it faces.
    /// Each change of the receiver moves the frame and is told as Activated (the views redraw it).
    /// </summary>
    internal class ReceiverItem : IPlacedItem, IDisposable
    {
        private readonly ReceiverModel receiver;
        private readonly DefaultSolver owner = new DefaultSolver();

        public ReceiverItem(ReceiverModel receiver)
        {
            this.receiver = receiver;
            UpdateFrame();
            receiver.Changed += OnReceiverChanged;
        }

        public event Action Activated;

        public object Payload => receiver;

        public FrameInfo Key => receiver.Content;

        public DefaultSolver Owner => owner;

        public IPosition Position => new Point3D(1, 0, 0);

        public bool IsVisible => receiver.IsVisible;

        public int Index => receiver.Index;

        /// <summary>Tells the receiver's listeners that all of it changed.</summary>
        public void Update()
        {
            receiver.tlpj(this, AccessFlags.pcam | AccessFlags.pcan | AccessFlags.Execute, ProjectChangedStage.FromGUI);
        }

        public void Dispose()
        {
            receiver.Changed -= OnReceiverChanged;
        }

        private void OnReceiverChanged(object sender, ChangeArgs args)
        {
            UpdateFrame();
            Activated?.Invoke();
        }

        private void UpdateFrame()
        {
            owner.Translation.Position = new Point3D(receiver.Position.X, receiver.Position.Y, receiver.Z);
            owner.Rotation.Axis = new Point3D(0, 0, 1);
            owner.Rotation.Angle = receiver.Fill.Radians;
        }
    }
}
