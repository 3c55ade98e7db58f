/*
 * Drives a progress dialog from a progress channel. The maximum comes from Current at construction
 * and again on StepForward, which shows the dialog. Each ValueChanged sets the dialog's value, and
 * StepBack closes the dialog.
 */
using System;
using Geometry;

namespace LineArrayPlugin
{
    internal class ProgressDialogPresenter : IStepper<int>
    {
        private readonly IProgressDialog progressDialog;
        private readonly IValueChannel<int> progress;

        public ProgressDialogPresenter(IProgressDialog progressDialog, IValueChannel<int> progress)
        {
            Guard.NotNull(progressDialog, "progressDialog");
            Guard.NotNull(progress, "progress");
            this.progress = progress;
            this.progressDialog = progressDialog;
            this.progressDialog.Maximum = this.progress.Current;
            this.progress.ValueChanged += new Action<int>(OnProgressChanged);
        }

        public void StepForward()
        {
            // Reading Current again here picks up a count set after construction.
            progressDialog.Maximum = progress.Current;
            progressDialog.Show();
        }

        public void StepBack()
        {
            progressDialog.Close();
        }

        private void OnProgressChanged(int value)
        {
            progressDialog.Value = value;
        }
    }
}
