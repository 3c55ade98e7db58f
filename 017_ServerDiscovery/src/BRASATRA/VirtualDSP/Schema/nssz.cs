using System;

namespace BRASATRA.VirtualDSP.Schema
{
    /// <summary>
    /// A sample rate in Hz.
    /// </summary>
    [Serializable]
    public struct nssz
    {
        private readonly double hertz;

        /// <summary>The rate in Hz (the same as lwpn).</summary>
        public double Value => hertz;

        public nssz(double hertz)
        {
            this.hertz = hertz;
        }

        /// <summary>The rate in Hz.</summary>
        public double lwpn => hertz;

        /// <summary>How far apart two rates are, in Hz.</summary>
        public static double uwvf(nssz a, nssz b) => Math.Abs(a.hertz - b.hertz);

        public static double GetDifference(nssz a, nssz b) => uwvf(a, b);
    }
}
