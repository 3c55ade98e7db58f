/*
 * Decides whether a set of option flags is mixed. The four content flags IsGridVisible, IsLinked,
 * IsAnimated and IsMirrored count as uniform when all four are on and the style option is not
 * excluded, or when all four are off and the style option is not included. The style check applies
 * only when withStyle is true. IsPlainCurve returns the opposite of uniform. For example, with all
 * four on, withStyle true and IsInverted false, the flags are not uniform, so it returns true. Any
 * mix of the four also returns true.
 */
namespace LineArrayPlugin
{
    internal class ModeResolver
    {
        private readonly IOptionsFlags flags;
        private readonly bool includeStyle;

        private ModeResolver(IOptionsFlags options, bool withStyle)
        {
            flags = options;
            includeStyle = withStyle;
        }

        public static bool IsPlainCurve(IOptionsFlags options, bool withStyle)
        {
            return !new ModeResolver(options, withStyle).IsUniform();
        }

        private bool IsUniform()
        {
            return IsFullSelection() || IsEmptySelection();
        }

        private bool IsFullSelection()
        {
            return AllSelected() && !StyleExcluded();
        }

        private bool IsEmptySelection()
        {
            return NoneSelected() && !StyleIncluded();
        }

        private bool NoneSelected()
        {
            return !flags.IsGridVisible && !flags.IsLinked && !flags.IsAnimated && !flags.IsMirrored;
        }

        private bool AllSelected()
        {
            return flags.IsGridVisible && flags.IsLinked && flags.IsAnimated && flags.IsMirrored;
        }

        private bool StyleExcluded()
        {
            return includeStyle && !flags.IsInverted;
        }

        private bool StyleIncluded()
        {
            return flags.IsInverted && includeStyle;
        }
    }
}
