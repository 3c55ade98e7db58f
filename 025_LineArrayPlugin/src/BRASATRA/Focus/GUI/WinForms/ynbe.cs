using System;
using LineArrayPlugin;

namespace BRASATRA.Focus.GUI.WinForms
{
    /// <summary>
    /// The receiver that the receiver placement mode shows under the pointer before it is
    /// inserted: a placed item of its own, standing where its frame (Owner) is moved to. It is not
    /// part of the project yet, so it carries no number and is its own payload.
    /// </summary>
    internal class ynbe : IActivatable2
    {
        private readonly FrameInfo key = new FrameInfo();
        private readonly DefaultSolver owner = new DefaultSolver();

        public ynbe()
        {
            // Moving the frame is a change of the shown receiver.
            owner.Moved += Update;
        }

        public event Action Activated;

        public FrameInfo Key => key;

        public DefaultSolver Owner => owner;

        public IPosition Position => owner.ToWorld(IPosition.Origin());

        public bool IsVisible => true;

        public int Index => 0;

        public object Payload => this;

        public void Update()
        {
            EventHelper.Raise(Activated);
        }
    }
}
