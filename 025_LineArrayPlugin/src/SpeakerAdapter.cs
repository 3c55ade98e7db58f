/*
 * Exposes a document editor as a data port: Value is the editor's whole text, and indexed reads
 * and writes work on its lines. Setting Value also reports a change to the editor.
 */
using BRASATRA.Focus.Model;
using System;

namespace LineArrayPlugin
{
    internal class SpeakerAdapter : IDataPort
    {
        private readonly IDocumentEditor editor;

        public SpeakerAdapter(IDocumentEditor editor)
        {
            this.editor = editor;
        }

        public string Value
        {
            get
            {
                return editor.Text;
            }

            set
            {
                editor.Text = value;
                NotifyChanged();
            }
        }

        public void Write(int index, string value)
        {
            if (index < 0)
            {
                throw new ArgumentOutOfRangeException();
            }

            // An index equal to the line count is allowed, so Write can insert after the last
            // line: with 3 lines, Write(3, …) is accepted while Read(3) throws.
            if (index > editor.Lines.Count)
            {
                throw new ArgumentOutOfRangeException();
            }

            editor.Insert(index, value);
        }

        public string Read(int index)
        {
            if (index < 0)
            {
                throw new ArgumentOutOfRangeException();
            }

            if (index >= editor.Lines.Count)
            {
                throw new ArgumentOutOfRangeException();
            }

            return editor.Lines[index];
        }

        private void NotifyChanged()
        {
            // Reports the change with ChangeFlags.Color at the Drag stage, passing this adapter as
            // sender.
            editor.Update(this, ChangeFlags.Color, ProjectChangedStage.Drag);
        }
    }
}
