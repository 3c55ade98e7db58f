using System;
using System.Windows.Forms;
using LineArrayPlugin;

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
internal class MessageBox
{
    public string Caption { get; set; }

    /// <summary>The caption (025's other name).</summary>
    public string Title
    {
        get { return Caption; }
        set { Caption = value; }
    }

    public string Text { get; set; }

    /// <summary>The text (025's other name).</summary>
    public string Message
    {
        get { return Text; }
        set { Text = value; }
    }

    /// <summary>The button that is focused when the box opens.</summary>
    public MessageButtons DefaultButton { get; set; }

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
        switch (result)
        {
            case DialogResult.OK:
                return DialogOutcome.Ok;
            case DialogResult.Cancel:
                return DialogOutcome.Cancel;
            case DialogResult.Yes:
                return DialogOutcome.Yes;
            case DialogResult.No:
                return DialogOutcome.No;
            default:
                return DialogOutcome.None;
        }
    }

    public DialogOutcome ttes()
    {
        return Show();
    }

    private static MessageBoxButtons ToButtons(MessageButtons buttons)
    {
        switch (buttons)
        {
            case MessageButtons.OkCancel:
                return MessageBoxButtons.OKCancel;
            case MessageButtons.YesNo:
                return MessageBoxButtons.YesNo;
            case MessageButtons.YesNoCancel:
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
internal interface IMessageBoxFactory
{
    MessageBox Create();

    MessageBox vdpx();
}

/// <summary>
/// Makes a new, empty message box each time; it is also the factory 025 resolves as ITimer.
/// </summary>
[System.ComponentModel.Composition.Export]
internal class MessageBoxFactory : LineArrayPlugin.ITimer
{
    public MessageBox CreateMessageBox()
    {
        return Create();
    }

    /// <summary>A message box with the defaults: an OK button and no icon.</summary>
    public MessageBox CreateDefaultMessageBoxSupplies()
    {
        MessageBox box = Create();
        box.Icon = MessageIcon.None;
        return box;
    }

    public MessageBox Create()
    {
        return new MessageBox();
    }

    public MessageBox vdpx()
    {
        return Create();
    }
}
