/*
 * Draws uniformly distributed unit vectors using its own xorshift generator, seeded either from
 * cryptographic randomness or from a given seed.
 */
using System;

public class PolarNormalSampler {
    private readonly XorShift128Plus random;

    public PolarNormalSampler() {
        random = new XorShift128Plus();
    }

    public PolarNormalSampler(int seed) {
        random = new XorShift128Plus(seed);
    }

    public Vector3 NextDirection() {
        double x;
        double y;
        double squaredLength;
        do {
            x = NextUniform();
            y = NextUniform();
            squaredLength = x * x + y * y;
        }
        while (!(squaredLength < 1.0));
        // With s = x² + y² strictly below 1, the vector (2x√(1−s), 2y√(1−s), 1−2s) has length 1
        // and is uniform on the sphere.
        double scale = Math.Sqrt(1.0 - squaredLength);
        return new Vector3(2.0 * x * scale, 2.0 * y * scale, 1.0 - 2.0 * squaredLength);
    }

    /// <summary>
    /// Maps a 64-bit draw to [−1,1].
    /// </summary>
    private double NextUniform() {
        ulong raw = random.NextUInt64();
        double unit = (double)raw / 1.8446744073709552E+19;
        return 2.0 * unit - 1.0;
    }
}
