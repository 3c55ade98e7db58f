/*
 * Exposes a frame that is a source extent converted into a frame provider's coordinates and then
 * shifted by a fixed offset. The constructor validates its inputs, subscribes Update to both the
 * provider's yogo and the source's Resized, and runs Update once, so the frame follows either
 * input. Every Update raises Resized, without comparing against the previous frame.
 */
using System;

namespace LineArrayPlugin
{
    class TransformedPlane : PlaneBase, IProjectionBinding
    {
        private readonly IExtentSource sourcePlane;

        private CoordinateFrame extent;

        private readonly FrameProvider innerFrame;

        private readonly Point3D offset;

        private System.Action resized;


        public TransformedPlane(IExtentSource plane, FrameProvider innerSystem, Point3D shift)
        {
            // Validation runs before any subscription, so a rejected argument leaves no handler
            // attached to either input.
            ValidateArguments(plane, innerSystem);

            sourcePlane = plane;

            innerFrame = innerSystem;

            offset = shift;

            ((CoordinateSource)innerSystem).yogo += Update;

            sourcePlane.Resized += Update; 

            Update();
        }

        private static void ValidateArguments(IExtentSource plane, FrameProvider innerSystem)
        {
            if (plane == null)
            {
                throw new ArgumentNullException(nameof(plane));
            }

            // Casting to object forces a reference check and bypasses any == operator that
            // FrameProvider may define.
            if ((object)innerSystem == null)
            {
                throw new ArgumentNullException(nameof(innerSystem));
            }
        }

        private void Update()
        {
            // ToCoordinateFrame runs first and TranslateFrame second, so offset is applied to the
            // converted frame.
            extent = GeometryExtensions2.TranslateFrame(GeometryExtensions2.ToCoordinateFrame(innerFrame, sourcePlane.Extent), offset);

            OnResized();
        }

        public event System.Action Resized
        {
            // Uses the same lock-free compare-and-swap loop as in AlignedPlane: it retries until
            // no other thread has replaced the delegate between the read and the swap.
            add
            {
                System.Action current = this.resized,
                                         expected,
                                         combined;

                do
                {
                    expected = current;

                    combined = (System.Action)System.Delegate.Combine(expected, value);

                    current = System.Threading.Interlocked.CompareExchange(ref this.resized,
                                                                        combined,
                                                                        expected);
                }
                while ((object)current != (object)expected);
            }
            remove
            {
                System.Action current = this.resized,
                                         expected,
                                         combined;

                do
                {
                    expected = current;

                    combined = (System.Action)System.Delegate.Remove(expected, value);

                    current = System.Threading.Interlocked.CompareExchange(ref this.resized,
                                                                        combined,
                                                                        expected);

                }
                while ((object)current != (object)expected);
            }
        }

        private void OnResized()
        {
            resized?.Invoke();
        }

        //Contract
        public CoordinateFrame Extent => extent;

        //Interface
        public void Dispose()
        {
            ((CoordinateSource)innerFrame).yogo -= Update;

            // Both handlers must be detached, or the inputs keep calling Update on this object
            // after Dispose.
            sourcePlane.Resized -= Update;
        }
    }
}
