/*
 * Converts locations, orientations and mesh edge normals between two frames that differ by a
 * quarter turn about the z axis. Locations are converted by swapping and negating coordinates
 * directly. Rotations are wrapped with the shared quarterTurn and quarterTurn.xpck() through
 * AxisAngle.xpck. It also turns packed file lists into arrays.
 */
using System;

namespace LineArrayPlugin {
    static class GeometryExtensions {

        static readonly AxisAngle quarterTurn = new AxisAngle(new Point3D(0, 0, 1), Math.PI / 2);

        public static Location2 RotateQuarterCcw(Location2 location) {
            // (x, y, z) becomes (-y, x, z), so (1, 0, 5) maps to (0, 1, 5). RotateQuarterCw maps
            // it back to (1, 0, 5).
            return new Location2(-location[1], location[0], location[2]);
        }

        /// <summary>
        /// The aiming (azimuth, elevation, roll) as a rotation in the frame RotateQuarterCcw takes
        /// points to: the quarter turn back, the rotation, then the quarter turn.
        /// </summary>
        public static AxisAngle RotateQuarterCcw(AxisVectors orientation) {
            return AxisAngle.xpck(quarterTurn, AxisAngle.xpck(orientation.FromQnqrPoints(), quarterTurn.xpck()));
        }

        public static Location2 RotateQuarterCw(Location2 location) {
            return new Location2(location[1], -location[0], location[2]);
        }

        /// <summary>
        /// ToAxisVector applies the counterclockwise quarter turn before converting, while
        /// ToVector3 copies coordinates unchanged.
        /// </summary>
        public static Point3D ToAxisVector(this Location2 location) { return ToVector3(RotateQuarterCcw(location)); }
        public static Point3D ToVector3(this Location2 location) { return new Point3D(location[0], location[1], location[2]); }

        public static AxisAngle InvertRotation(this AxisAngle operation) {
            return AxisAngle.xpck(quarterTurn.xpck(), AxisAngle.xpck(operation, quarterTurn));
        }

        /// <summary>
        /// Uses the opposite wrapping order to InvertRotation.
        /// </summary>
        public static AxisAngle ReverseRotation(this AxisAngle operation) {
            return AxisAngle.xpck(quarterTurn, AxisAngle.xpck(operation, quarterTurn.xpck()));
        }

        public static AxisAngle FromLasuPoints(this lasu points) {
            return AngleCalculator.fmeg(points[0], points[1], points[2]);
        }

        public static AxisAngle FromQnqrPoints(this AxisVectors axes) {
            return AngleCalculator.fmeg(axes.elof.oelb, axes.eloh.oelb, axes.elog.oelb);
        }

        public static ISurface GetFaceNormals(this Mesh mesh, int faceIndex) {
            return BuildFaceNormals(mesh, faceIndex, false);
        }

        public static ISurface GetOptionalFaceNormals(this Mesh mesh, int faceIndex) {
            // Edges whose rnyv flag is false have no optional normals, so null is returned
            // instead.
            if (!mesh.Edges[faceIndex].rnyv) return null;
            return BuildFaceNormals(mesh, faceIndex, true);
        }

        public static PluginFile[] ToArray(this abjr files) {
            // vdhk gives the number of entries copied, in index order.
            PluginFile[] result = new PluginFile[files.vdhk];
            for (int i = 0; i < files.vdhk; i++) result[i] = files[i];
            return result;
        }

        /// <summary>
        /// The files packed into a system definition from its catalog's list (phhk.cccu): none
        /// when the list holds no packed files (a decoded definition's list holds its boxes).
        /// </summary>
        public static PluginFile[] ToArray(object files) {
            abjr packed = files as abjr;
            return packed == null ? new PluginFile[0] : packed.ToArray();
        }
        /// <summary>
        /// Uses the face's first two signed edge entries. Each entry's absolute value is a 1-based
        /// index into nxaf. Its sign, XORed with reversed, decides whether the negated Y is passed
        /// to qbys. For example, entry -3 uses vertex 2 and is flipped unless reversed is true.
        /// </summary>
        static ISurface BuildFaceNormals(Mesh mesh, int faceIndex, bool reversed) {
            var normals = new Point3D[2];
            for (int i = 0; i < 2; i++) {
                int edgeIndex = mesh.Edges[faceIndex][i];
                var vertex = mesh.nxaf[Math.Abs(edgeIndex) - 1];
                normals[i] = vertex.gtif.ToAxisVector();
                if (reversed ^ edgeIndex < 0) normals[i] = normals[i].qbys(-normals[i].Y);
            }
            return new ISurface(normals[0], normals[1]);
        }
    }
}
