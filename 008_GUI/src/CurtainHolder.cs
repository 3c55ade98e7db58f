/*
 * Owns a single CurtainForm created with the holder, and closes it when the holder is finalized.
 */
using System.Drawing.Drawing2D;
internal class CurtainHolder
{
    private CurtainForm curtain =  new CurtainForm();
    public CurtainForm Curtain
    {
        get {
            return this.curtain;
        }
    }
    ~CurtainHolder()
    {
        curtain.CloseCurtain();
    }
}
