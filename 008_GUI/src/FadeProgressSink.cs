/*
 * Fades the curtain out linearly. Opacity is 1 − step/stepCount, so step 3 of 6 gives 0.5, and End
 * sets it to 0.
 */
using System.Drawing.Drawing2D;
internal class FadeProgressSink : IProgressListener
{
    public void Start(CurtainForm curtain)
    {
    }
    public void Update(CurtainForm curtain, int step, int stepCount)
    {
        curtain.CurtainOpacity =  1d - (double)step / (double)stepCount;
    }
    public void End(CurtainForm curtain)
    {
        curtain.CurtainOpacity =  0d;
    }
}
