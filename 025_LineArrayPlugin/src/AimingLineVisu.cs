/*
 * Wraps a dialog from the gui as an acquirable skin editor. The constructor fetches the dialog,
 * attaches OnCancelled to its lopg delegate and OnConfirmed to its lopf delegate, then seeds it
 * through lope with the skin's image, size and three values plus the position holder's lwbr.
 * Acquire invokes lopf directly, so it runs OnConfirmed along with any other handler attached to
 * that delegate.
 */
namespace LineArrayPlugin
{
    using System;
    using BRASATRA.Focus.GUI.Interfaces;

    internal class AimingLineVisu : IAcquirable
    {
        #region IAcquirable implementation
        #region Facade
        public event Action Acquired;

        public event Action Released;

        public void Acquire()
        {
            this.dialog.lopf();
        }
        #endregion // Facade
        #endregion // IAcquirable implementation

        #region Construction and destruction
        public AimingLineVisu(Geometry.ngfh gui, IPositionHolder positionHolder, ISkin skin)
        {
            this.skin = skin;
            // The as cast yields null when pohv returns another type, and the next line then
            // throws NullReferenceException.
            this.dialog = gui.pohv(typeof(Geometry.ngft)) as Geometry.ngft;
            this.dialog.lopg += this.OnCancelled;
            this.dialog.lopf += this.OnConfirmed;
            this.dialog.lope(this.skin.Image, this.skin.Width, this.skin.Height,
                           positionHolder.Position.lwbr, this.skin.Primary, this.skin.Secondary, this.skin.Accent);
        }
        #endregion // Construction and destruction

        #region Work methods
        private void OnCancelled()
        {
            this.OnReleased();
        }

        private void OnConfirmed()
        {
            if (this.dialog.kbfg)
            {
                // Only when kbfg is set are the dialog's six values passed to the skin's Draw.
                this.skin.Draw(this.dialog.kbfh, this.dialog.kbfi, this.dialog.kbfj, this.dialog.kbfk, this.dialog.kbfe,
                               this.dialog.kbff);
                // Invoking lopg runs every handler attached to it, including OnCancelled from the
                // constructor, which raises Released.
                this.dialog.lopg();
                this.OnAcquired();
            }
            else
            {
                this.dialog.lopg();
                this.OnReleased();
            }
        }

        private void OnAcquired()
        {
            this.Acquired?.Invoke();
        }

        private void OnReleased()
        {
            this.Released?.Invoke();
        }
        #endregion // Work methods

        #region Implementation
        #region Fields
        private readonly ISkin skin;
        private readonly Geometry.ngft dialog;
        #endregion // Fields
        #endregion // Implementation
    }
}
