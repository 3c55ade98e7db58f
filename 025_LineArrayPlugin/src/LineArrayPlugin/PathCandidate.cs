using System.Collections.Generic;

namespace LineArrayPlugin
{
    /// <summary>
    /// What a source gives for one of its inputs at a set of positions (IKeyedCollection.Insert):
    /// the attenuation per position, the delay per position, and whether the source has that
    /// input at all (when not, both lists are null).
    /// </summary>
    internal class PathCandidate
    {
        public PathCandidate(IList<PathNode> nodes, double[] weights, bool contained)
        {
            Nodes = nodes;
            Weights = weights;
            IsContained = contained;
        }

        public IList<PathNode> Nodes { get; }

        public double[] Weights { get; }

        public bool IsContained { get; }
    }
}
