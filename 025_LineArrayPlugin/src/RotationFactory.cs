/*
 * Builds aiming rotations from an azimuth about +z and a tilt about -y. The two methods pass them
 * to AxisAngle.xpck in opposite orders.
 */
namespace LineArrayPlugin {
    class RotationFactory {


        public static AxisAngle CreateAzimuthTilt(double azimuth, double tilt) {
            AxisAngle az = new AxisAngle(new Point3D(0d, -1d, 0d), tilt);
            return AxisAngle.xpck(new AxisAngle(new Point3D(0, 0, 1), azimuth), az);
        }

        public static AxisAngle CreateTiltAzimuth(double azimuth, double tilt) {
            AxisAngle az = new AxisAngle(new Point3D(0d, -1d, 0d), tilt);
            AxisAngle ay = new AxisAngle(new Point3D(0, 0, 1), azimuth);
            return AxisAngle.xpck(az, ay);
        }
    }
}
