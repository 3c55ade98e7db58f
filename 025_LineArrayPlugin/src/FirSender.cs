/*
 * Sends project files once the user confirms. Publish reads the input once and shows an OK/Cancel
 * warning that lists the files. Only on Ok does each file go to the database's lgcm, paired with a
 * fresh psbv() value from the order service. A ProjectLoadException ends the loop and is reported
 * through the error target.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using BRASATRA.Focus;

namespace LineArrayPlugin
{
    [Export]
    class FirSender : IPublisher
    {
        private readonly DatabaseService database;
        private readonly IMessageBoxFactory messageBoxFactory;
        private readonly IOrderService orderService;
        private readonly IResettable errorTarget;

        /// <summary>
        /// Constructor.
        /// </summary>
        public FirSender(DatabaseService database,
                    IOrderService orderService,
                    IResettable errorTarget,
                    IMessageBoxFactory messageBoxFactory)
        {
            this.database = database;
            this.orderService = orderService;
            this.errorTarget = errorTarget;
            this.messageBoxFactory = messageBoxFactory;
        }

        public void Publish(IEnumerable<ProjectFile> files)
        {
            // Materialized so that the count in the confirmation and the sending loop see the same
            // files.
            var projectFiles = files.ToArray();
            if (Confirm(projectFiles) != DialogOutcome.Ok)
                return;

            Send(projectFiles);
        }

        private void Send(IEnumerable<ProjectFile> files)
        {
            try
            {
                // Files are sent in order. A ProjectLoadException stops at the failing file:
                // earlier files stay sent and later ones are not sent. Other exception types
                // propagate to the caller.
                foreach (var projectFile in files)
                {
                    this.database.lgcm(this.orderService.psbv(), projectFile);
                }
            }
            catch (ProjectLoadException)
            {
                this.errorTarget.ShowMessage();
            }
        }

        private DialogOutcome Confirm(ProjectFile[] files)
        {
            return CreateConfirmation(files).ttes();
        }

        private MessageBox CreateConfirmation(ProjectFile[] files)
        {
            var messageBox = this.messageBoxFactory.vdpx();
            messageBox.cljy = Strings.sesy;
            messageBox.cljv = MessageButtons.OkCancel;
            messageBox.cljw = MessageIcon.Warning;

            var text = new StringBuilder();
            text.AppendLine(string.Format(Strings.sesz, files.Length));
            text.AppendLine("");
            // At most five "Name Author" lines are listed. With seven files the text shows the
            // count line, a blank line, five names and "...". With no files only the count line
            // and blank line appear.
            bool hasMore = files.Length > 5;
            for (int i = 0; i < Math.Min(5, files.Length); i++)
            {
                text.AppendLine(files[i].Name + " " + files[i].Author);
            }
            if (hasMore)
            {
                text.AppendLine("...");
            }

            messageBox.cljx = text.ToString();
            return messageBox;
        }
    }
}
