/*
 * Records a link between two IElement2 nodes at a PointF position, with helpers that compare nodes
 * by reference. Matching ignores which node is first, so A–B and B–A connect the same nodes.
 */
using System.Drawing;

namespace LineArrayPlugin
{
    class Connection
    {
        private IElement2 firstNode;
        public IElement2 FirstNode
        {
            get { return firstNode; }
            private set { firstNode = value; }
        }
        private IElement2 secondNode;
        public IElement2 SecondNode
        {
            get { return secondNode; }
            private set { secondNode = value; }
        }
        private PointF position;
        public PointF Position
        {
            get { return position; }
            private set { position = value; }
        }
        public Connection(IElement2 firstNode, IElement2 secondNode, PointF position)
        {
            FirstNode = firstNode;
            SecondNode = secondNode;
            Position = position;
        }

        /// <summary>
        /// Any node other than FirstNode, including one that is not in this connection, gets
        /// FirstNode back.
        /// </summary>
        public IElement2 GetOtherNode(IElement2 node)
        {
            if (node == FirstNode)
            {
                return SecondNode;
            }
            return FirstNode;
        }

        public bool Contains(IElement2 node)
        {
            return node == FirstNode || node == SecondNode;
        }

        /// <summary>
        /// Despite the name, both nodes are compared in either order, and the positions must be
        /// exactly equal in X and Y.
        /// </summary>
        public bool HasSameFirstNode(Connection point)
        {
            return ConnectsSameNodes(point) && this.Position == point.Position;
        }

        public bool ConnectsSameNodes(Connection point)
        {
            return (FirstNode == point.FirstNode && SecondNode == point.SecondNode) || (FirstNode == point.SecondNode && SecondNode == point.FirstNode);
        }
    }
}
