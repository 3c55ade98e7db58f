using System;

namespace LineArrayPlugin
{
    /// <summary>
    /// The level view's camera (IEnvelope): where the side view's canvas shows the model, so the
    /// level view's distance axis lines up with it. Attack is the model length one metre of screen
    /// shows (the reciprocal of the canvas's scale, screen metres a model unit), Decay the pixel
    /// column of the shown section's left edge and Release the model x there; Changed follows the
    /// canvas's scale and shown section.
    /// </summary>
    internal class SectionCamera : IEnvelope
    {
        private readonly ApplicationContext canvas;

        public SectionCamera(ApplicationContext canvas)
        {
            this.canvas = canvas;
            canvas.sesv += OnChanged;
            canvas.ujbp.vdjl += OnChanged;
        }

        public event Action Changed;

        public double Attack => 1 / canvas.ujbn;

        public double Decay => 0d;

        public double Release => canvas.ujbp.Min.X;

        private void OnChanged()
        {
            EventHelper.Raise(Changed);
        }
    }
}
