using sssogi;

namespace LineArrayPlugin
{
    /// <summary>
    /// What an optimization may vary on a source: its aiming, splay boxes, position and rotation,
    /// each with the constraint that limits it. OptimizationSessionFactory hands it to the
    /// optimization engine (outside code); no caller in the program reads a member of it yet.
    /// </summary>
    internal class OptimizationVariableFactory
    {
        private readonly IOrientationSource orientationSource;
        private readonly ISplayBoxSource splayBoxSource;
        private readonly IPositionConstraint positionConstraint;
        private readonly IHorizontalAimConstraint horizontalAimConstraint;
        private readonly IVerticalAimConstraint verticalAimConstraint;
        private readonly ISplayConstraint splayConstraint;
        private readonly IElementCountConstraint elementCountConstraint;
        private readonly IPositionSource positionSource;
        private readonly IRotationSource rotationSource;
        private readonly HeightConstraint heightConstraint;

        public OptimizationVariableFactory(IOrientationSource orientationSource, ISplayBoxSource splayBoxSource, IPositionConstraint positionConstraint, IHorizontalAimConstraint horizontalAimConstraint, IVerticalAimConstraint verticalAimConstraint, ISplayConstraint splayConstraint, IElementCountConstraint elementCountConstraint, IPositionSource positionSource, IRotationSource rotationSource, HeightConstraint heightConstraint)
        {
            this.orientationSource = orientationSource;
            this.splayBoxSource = splayBoxSource;
            this.positionConstraint = positionConstraint;
            this.horizontalAimConstraint = horizontalAimConstraint;
            this.verticalAimConstraint = verticalAimConstraint;
            this.splayConstraint = splayConstraint;
            this.elementCountConstraint = elementCountConstraint;
            this.positionSource = positionSource;
            this.rotationSource = rotationSource;
            this.heightConstraint = heightConstraint;
        }
    }

    /// <summary>
    /// The limits an optimization's result must keep: element count, weight, splay and aim.
    /// OptimizationSessionFactory hands it to the optimization engine (outside code); no caller
    /// in the program reads a member of it yet.
    /// </summary>
    internal class OptimizationConstraintSet
    {
        private readonly IElementCountConstraint elementCountConstraint;
        private readonly WeightConstraint weightConstraint;
        private readonly ISplayConstraint splayConstraint;
        private readonly IHorizontalAimConstraint horizontalAimConstraint;
        private readonly IVerticalAimConstraint verticalAimConstraint;

        public OptimizationConstraintSet(IElementCountConstraint elementCountConstraint, WeightConstraint weightConstraint, ISplayConstraint splayConstraint, IHorizontalAimConstraint horizontalAimConstraint, IVerticalAimConstraint verticalAimConstraint)
        {
            this.elementCountConstraint = elementCountConstraint;
            this.weightConstraint = weightConstraint;
            this.splayConstraint = splayConstraint;
            this.horizontalAimConstraint = horizontalAimConstraint;
            this.verticalAimConstraint = verticalAimConstraint;
        }
    }
}
