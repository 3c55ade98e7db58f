/*
 * Skips any animation: the first Update conceals the curtain, which stops the timer immediately.
 */
using System.Drawing.Drawing2D;
internal class NullProgressSink : IProgressListener
{
    public void Start(CurtainForm curtain)
    {
    }
    public void Update(CurtainForm curtain, int step, int stepCount)
    {
        curtain.ConcealCurtain();
    }
    public void End(CurtainForm curtain)
    {
    }
}
