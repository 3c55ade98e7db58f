/*
 * Holds two float values and raises one event per operation. Begin resets X and raises Pressed,
 * End resets Y and raises Exited, and Cancel clears the active flag and raises Released. MoveBy
 * and ScaleBy store their argument times 100 in X or Y and raise Moved or Entered. Begin on a
 * tracker that is already active runs Cancel first, so Released fires before Pressed.
 */
namespace LineArrayPlugin
{
    using System;

    internal class ProgressTracker : ITouchTarget,
        IPointerSource
    {
        private bool isActive;

        private float x;

        private float y;

        public event Action Moved;

        public event Action Entered;

        public event Action Exited;

        public event Action Pressed;

        public event Action Released;

        public float X
        {
            get
            {
                return this.x;
            }

            private set
            {
                this.x = value;
            }
        }

        public float Y
        {
            get
            {
                return this.y;
            }

            private set
            {
                this.y = value;
            }
        }

        public void Begin()
        {
            if (this.isActive)
            {
                this.Cancel();
            }

            this.isActive = true;
            this.X = 0;
            EventHelper.Raise(this.Pressed);
        }

        public void End()
        {
            this.Y = 0;
            EventHelper.Raise(this.Exited);
        }

        public void Cancel()
        {
            this.isActive = false;
            EventHelper.Raise(this.Released);
        }

        public void MoveBy(float offset)
        {
            // Scaled by 100, so an offset of 0.25 gives X = 25; ScaleBy does the same for Y.
            this.X = offset * 100;
            EventHelper.Raise(this.Moved);
        }

        public void ScaleBy(float factor)
        {
            this.Y = factor * 100;
            EventHelper.Raise(this.Entered);
        }
    }
}
