/*
 * Tool for a content item that offers Report and Dismiss. Report resolves display labels for the
 * item's Data and Tag through the opener and shows them in a warning message box. Dismiss returns
 * the slider to its default cursor. The constructor also fixes the tool's drag options to a box on
 * the Z axis.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace LineArrayPlugin
{
    internal class ReportIssueCommand : EditHandleBase
    {
        private readonly IContentItem item;
        private readonly ISlider slider;
        private readonly IOpenerUntyped opener;
        private readonly ITimer messageBoxFactory;


        public ReportIssueCommand(IContentItem item, ITimer messageBoxFactory, ISlider slider, IOpenerUntyped opener)
            : base(new System.Collections.Generic.List<ToolOption>
            {
                new ToolOption("", ActionKind.Report),
                new ToolOption("", ActionKind.Dismiss)
            })
        {
            this.item = item;
            this.messageBoxFactory = messageBoxFactory;
            this.slider = slider;
            this.opener = opener;
            // Spans x from -12 to 12 and y from 7 to 29, a 24 by 22 box centred on x = 0.
            var bounds = new BoundingBox2(new Point2D(-12, 7), new Point2D(12, 29));
            Options = new DragBehavior(bounds, Axis.Z, 0, Axis.Z);
        }


        public override void ReportIssue(FrameInfo frame, Point2D point)
        {
            var parentName = opener.Open(item.Data).Label;
            var tagName = opener.Open(item.Tag).Label;
            var messageBox = messageBoxFactory.CreateMessageBox();
            var assemblyName = Assembly.GetExecutingAssembly().GetName();
            // The caption is the executing assembly's name and version, separated by a comma.
            messageBox.Caption = string.Concat(assemblyName.Name, ", ", assemblyName.Version);
            // parentName fills placeholder {0} and tagName fills placeholder {1} of the format
            // string.
            messageBox.Text = string.Format(BRASATRA.Focus.Strings.ReportIssueFormat, (object)parentName, (object)tagName);
            messageBox.Icon = MessageIcon.Warning;
            messageBox.Show();
        }


        public override void Dismiss(FrameInfo frame, Point2D point)
        {
            slider.Position = CursorKind.Default;
        }
    }
}
