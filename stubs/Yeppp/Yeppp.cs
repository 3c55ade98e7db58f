// Stand-in for Yeppp! (a native-backed SIMD vector maths library, not served): the functions
// the program calls, as plain loops over the same arguments (array, offset, ..., length). The
// names follow the library's scheme: IV = vector changed in place, V = vector, S = scalar,
// 64f = double.
namespace Yeppp
{
    public static class Core
    {
        /// <summary>x[xOffset + i] += y[yOffset + i] for i below length.</summary>
        public static void Add_IV64fV64f_IV64f(double[] x, int xOffset, double[] y, int yOffset, int length)
        {
            for (int i = 0; i < length; i++)
                x[xOffset + i] += y[yOffset + i];
        }

        /// <summary>x[xOffset + i] *= y for i below length.</summary>
        public static void Multiply_IV64fS64f_IV64f(double[] x, int xOffset, double y, int length)
        {
            for (int i = 0; i < length; i++)
                x[xOffset + i] *= y;
        }

        /// <summary>x[xOffset + i] *= y[yOffset + i] for i below length.</summary>
        public static void Multiply_IV64fV64f_IV64f(double[] x, int xOffset, double[] y, int yOffset, int length)
        {
            for (int i = 0; i < length; i++)
                x[xOffset + i] *= y[yOffset + i];
        }
    }

    public static class Math
    {
        /// <summary>y[yOffset + i] = e^x[xOffset + i] for i below length.</summary>
        public static void Exp_V64f_V64f(double[] x, int xOffset, double[] y, int yOffset, int length)
        {
            for (int i = 0; i < length; i++)
                y[yOffset + i] = System.Math.Exp(x[xOffset + i]);
        }

        /// <summary>y[yOffset + i] = cos x[xOffset + i] for i below length.</summary>
        public static void Cos_V64f_V64f(double[] x, int xOffset, double[] y, int yOffset, int length)
        {
            for (int i = 0; i < length; i++)
                y[yOffset + i] = System.Math.Cos(x[xOffset + i]);
        }

        /// <summary>y[yOffset + i] = sin x[xOffset + i] for i below length.</summary>
        public static void Sin_V64f_V64f(double[] x, int xOffset, double[] y, int yOffset, int length)
        {
            for (int i = 0; i < length; i++)
                y[yOffset + i] = System.Math.Sin(x[xOffset + i]);
        }
    }
}
