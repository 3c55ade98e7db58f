using System;
using System.Windows.Forms;

/// <summary>The symbol a message box shows.</summary>
public enum MessageIcon
{
    None,
    Information,
    Warning,
    Error,
    vfjx,
}

/// <summary>
/// A message box filled in before it is shown: caption (cljy), text (cljx), icon (cljw) and
/// buttons (cljv); Show/ttes shows it modally and gives the button pressed.
/// </summary>
public class MessageBox
{
    public string Caption { get; set; }

    public string Text { get; set; }

    public MessageIcon Icon { get; set; }

    public MessageButtons Buttons { get; set; }

    public string cljy
    {
        get { return Caption; }
        set { Caption = value; }
    }

    public string cljx
    {
        get { return Text; }
        set { Text = value; }
    }

    public MessageIcon cljw
    {
        get { return Icon; }
        set { Icon = value; }
    }

    public MessageButtons cljv
    {
        get { return Buttons; }
        set { Buttons = value; }
    }

    public DialogOutcome Show()
    {
        DialogResult result = System.Windows.Forms.MessageBox.Show(Text ?? "", Caption ?? "", ToButtons(Buttons), ToIcon(Icon));
        return (DialogOutcome)Enum.Parse(typeof(DialogOutcome), result.ToString(), true);
    }

    public DialogOutcome ttes()
    {
        return Show();
    }

    private static MessageBoxButtons ToButtons(MessageButtons buttons)
    {
        switch (buttons.ToString().ToLowerInvariant())
        {
            case "okcancel":
                return MessageBoxButtons.OKCancel;
            case "yesno":
                return MessageBoxButtons.YesNo;
            case "yesnocancel":
                return MessageBoxButtons.YesNoCancel;
            default:
                return MessageBoxButtons.OK;
        }
    }

    private static MessageBoxIcon ToIcon(MessageIcon icon)
    {
        switch (icon)
        {
            case MessageIcon.Information:
                return MessageBoxIcon.Information;
            case MessageIcon.Warning:
                return MessageBoxIcon.Warning;
            case MessageIcon.Error:
                return MessageBoxIcon.Error;
            case MessageIcon.vfjx:
                return MessageBoxIcon.Question;
            default:
                return MessageBoxIcon.None;
        }
    }
}

/// <summary>Makes the message boxes the program shows.</summary>
public interface IMessageBoxFactory
{
    MessageBox Create();

    MessageBox vdpx();
}

/// <summary>Makes a new, empty message box each time.</summary>
public class MessageBoxFactory : IMessageBoxFactory
{
    public MessageBox Create()
    {
        return new MessageBox();
    }

    public MessageBox vdpx()
    {
        return Create();
    }
}
