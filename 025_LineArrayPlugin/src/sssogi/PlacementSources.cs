// What the optimizer's variable factory reads about a source's placement: its splay boxes, its
// aiming, its position and its rotation (ExternalSoundSource hands them to
// OptimizationVariableFactory). No caller reads a member through them yet.
namespace sssogi
{
    internal interface ISplayBoxSource
    {
    }

    internal interface IOrientationSource
    {
    }

    internal interface IPositionSource
    {
    }

    internal interface IRotationSource
    {
    }
}
