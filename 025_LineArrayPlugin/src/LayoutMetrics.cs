/*
 * Exported fixed table of integer indices, most derived from Index03 = 100, so changing Index03
 * moves every multiple along with it.
 */
namespace LineArrayPlugin
{
    using System.ComponentModel.Composition;

    [Export]
    internal class LayoutMetrics : IChannelIndices
    {
        public int Index01 => 10;
        public int Index03 => 100;
        public int Index04 => 0;
        public int Index05 => 0;
        public int Index02 => 11;
        /// <summary>
        /// One below Index01, so 9.
        /// </summary>
        public int Index06 => this.Index01 - 1;
        /// <summary>
        /// A literal 100, not tied to Index03, so it stays 100 if Index03 changes.
        /// </summary>
        public int Index07 => 100;
        public int Index08 => this.Index03 * 2;
        public int Index09 => this.Index03 * 4;
        public int Index12 => this.Index03 * 10;
        public int Index10 => this.Index03 * 20;
        /// <summary>
        /// 100 * 22 + 50 = 2250, between Index10 (2000) and Index11 (2500).
        /// </summary>
        public int Index24 => this.Index03 * 22 + 50;
        public int Index11 => this.Index03 * 25;
        public int Index13 => this.Index03 * 30;
        public int Index14 => this.Index03 * 31;
        public int Index15 => this.Index03 * 35;
        public int Index17 => this.Index03 * 40;
        public int Index18 => this.Index03 * 45;
        /// <summary>
        /// Same as Index18, 4500; both scale with Index03.
        /// </summary>
        public int Index19 => this.Index03 * 45;
        public int Index20 => this.Index03 * 50;
        public int Index21 => this.Index03 * 55;
        public int Index22 => this.Index03 * 56;
        public int Index16 => this.Index03 * 60;
        public int Index23 => this.Index03 * 100;
    }
}
