using System.ComponentModel.Composition;
using S4.Sync;

namespace LineArrayPlugin
{
    /// <summary>
    ///     Compatibility check for .gll files with formatVersion 1.0.
    /// </summary>
    [Export]
    internal class GllFilter : IRejectCheck
    {
        /// <summary>
        /// True for anything other than format GLL version 1.0. Both strings are compared exactly
        /// and case-sensitively.
        /// </summary>
        public bool IsNotGll10(IWorkflowContext context)
        {
            return !(context.FormatName == "GLL" && context.FormatVersion == "1.0");
        }
    }
}
