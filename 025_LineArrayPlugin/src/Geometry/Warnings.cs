using System.ComponentModel.Composition;

namespace Geometry
{
    /// <summary>How serious a line of a messages list is; it picks the line's icon.</summary>
    internal enum WarningKind
    {
        Info,
        Success,
        Warning,
        Error,
        InProcess,
    }

    /// <summary>One line of a messages list: its kind and its text.</summary>
    internal class WarningItem
    {
        public WarningItem(WarningKind kind, object message)
        {
            Kind = kind;
            Text = message == null ? string.Empty : message.ToString();
        }

        public WarningKind Kind { get; }

        public string Text { get; }

        public override string ToString() => Text;
    }

    /// <summary>Makes the control that lists a project's messages.</summary>
    internal interface IWarningsControlFactory
    {
        WarningsControl CreateWarningsControl();
    }

    /// <summary>Each call makes a new, empty messages list control.</summary>
    [Export]
    internal class WarningsControlFactory : IWarningsControlFactory
    {
        public WarningsControl CreateWarningsControl() => new WarningsControl();
    }
}
