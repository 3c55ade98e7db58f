/*
 * Converts between screen pixel coordinates and view directions as a pinhole camera. The screen is
 * a plane whose distance is set by the field of view and the height, spanned by right and up
 * vectors derived from the view direction and the axis (0, 0, 1). ConvertBackward inverts
 * ConvertForward using the same three helpers.
 */
using System;

/// <summary>
/// Perspective conversion between screen points and view directions.
/// </summary>
public class PerspectiveTransform
    : IColorConverter
{
    /// <inheritdoc />
    public ColorVector ConvertForward(
        ScreenPoint screenPoint,
        ColorVector viewDirection,
        double fieldOfView,
        double width,
        double height)
    {
        double nearRectZ = ComputeNearPlaneDistance(height, fieldOfView);
        ColorVector forward = viewDirection.qbyr();
        ColorVector right = ComputeRight(forward);
        ColorVector up = ComputeUp(right, forward);

        ColorVector point = forward * nearRectZ;
        // Adding 0.5 aims at the pixel centre, and the offset is measured from the middle of the
        // screen: with width 800, x 0 gives 0.5 - 400 = -399.5 along right.
        point += right * (screenPoint.X + 0.5 - width / 2d);
        // Screen y grows downwards, hence the sign flip: with height 600, y 0 gives -0.5 + 300 =
        // 299.5 along up.
        point += up * (-screenPoint.Y - 0.5 + height / 2d);

        return point.qbyr();
    }

    /// <inheritdoc />
    public ScreenPoint ConvertBackward(
        ColorVector direction,
        ColorVector viewDirection,
        double fieldOfView,
        double width,
        double height)
    {
        // Scales the direction so that its scalar product with the view direction reaches the
        // screen distance. A direction perpendicular to the view makes the divisor zero and yields
        // infinite or NaN coordinates rather than an exception.
        double nearRectZ = ComputeNearPlaneDistance(height, fieldOfView) / (direction.qbyr() * viewDirection.qbyr());
        ColorVector right = ComputeRight(viewDirection);
        ColorVector up = ComputeUp(right, viewDirection);

        // Reverses the forward offsets, x = width/2 + offset - 0.5, so an offset of -399.5 with
        // width 800 returns 0.
        double x = (width * 0.5) + (nearRectZ * direction.qbyr() * right) - 0.5;
        double y = (height * 0.5) - (nearRectZ * direction.qbyr() * up) - 0.5;

        return new ScreenPoint(x, y);
    }

    private ColorVector ComputeUp(ColorVector right, ColorVector forward)
    {
        return right.qbyr(forward).qbyr();
    }

    private ColorVector ComputeRight(ColorVector forward)
    {
        return forward.qbyr(new ColorVector(0d, 0d, 1d)).qbyr();
    }

    private double ComputeNearPlaneDistance(
        double height,
        double fieldOfView)
    {
        // Distance at which the image height exactly fills the field of view: height 600 with a
        // field of view of π/2 gives 600 / (2 * tan(π/4)) = 300. The angle is in radians, as
        // Math.Tan expects.
        return height / (2d * Math.Tan(0.5 * fieldOfView));
    }
}
