namespace LineArrayPlugin
{
    // The limits an optimization keeps a source within: its position, horizontal and vertical
    // aim, splay angles, element count, height and weight. ExternalSoundSource builds them and
    // hands them to OptimizationVariableFactory and OptimizationConstraintSet, which hand them on
    // to the optimization engine (outside code); no caller in the program reads a member through
    // them yet. Those that limit a placed value (position, aim, splay, height) are made with the
    // environment the engine evaluates them in.

    /// <summary>What an optimization's constraints are evaluated in (the GUI thread of the source).</summary>
    internal interface IOptimizerEnvironment
    {
    }

    /// <summary>The environment of a source shown in the program's GUI.</summary>
    internal class GuiOptimizerEnvironment : IOptimizerEnvironment
    {
        private readonly Geometry.GuiFramework guiFramework;

        public GuiOptimizerEnvironment(Geometry.GuiFramework guiFramework)
        {
            this.guiFramework = guiFramework;
        }
    }

    /// <summary>A limit on a value of the placed source, read in the environment it is made with.</summary>
    internal abstract class PlacedValueConstraint
    {
        private readonly IOptimizerEnvironment environment;

        protected PlacedValueConstraint(IOptimizerEnvironment environment)
        {
            this.environment = environment;
        }
    }

    internal interface IPositionConstraint
    {
    }

    internal interface IVerticalAimConstraint
    {
    }

    internal interface ISplayConstraint
    {
    }

    internal interface IElementCountConstraint
    {
    }

    /// <summary>The limits of a source's position.</summary>
    internal class PositionConstraint : PlacedValueConstraint, IPositionConstraint
    {
        public PositionConstraint(IOptimizerEnvironment environment)
            : base(environment)
        {
        }
    }

    /// <summary>The limits of a source's horizontal aim.</summary>
    internal class HorizontalAimConstraint : PlacedValueConstraint, IHorizontalAimConstraint
    {
        public HorizontalAimConstraint(IOptimizerEnvironment environment)
            : base(environment)
        {
        }
    }

    /// <summary>The limits of a source's vertical aim.</summary>
    internal class VerticalAimConstraint : PlacedValueConstraint, IVerticalAimConstraint
    {
        public VerticalAimConstraint(IOptimizerEnvironment environment)
            : base(environment)
        {
        }
    }

    /// <summary>The limits of a line array's splay angles.</summary>
    internal class SplayConstraint : PlacedValueConstraint, ISplayConstraint
    {
        public SplayConstraint(IOptimizerEnvironment environment)
            : base(environment)
        {
        }
    }

    /// <summary>The limits of a line array's element count.</summary>
    internal class ElementCountConstraint : IElementCountConstraint
    {
    }

    /// <summary>The limits of a source's height.</summary>
    internal class HeightConstraint : PlacedValueConstraint
    {
        public HeightConstraint(IOptimizerEnvironment environment)
            : base(environment)
        {
        }
    }

    /// <summary>The limit of a source's weight.</summary>
    internal class WeightConstraint
    {
    }
}
