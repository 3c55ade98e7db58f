/*
 * Model node that keeps its drag tool and disposes it through IDisposable when the node is
 * disposed.
 */
using System;
namespace LineArrayPlugin {
    internal class OptimizerHandle : ModelNode2, IHandlerBase, IItemMirror, IDisposable {
        private readonly IDragTool tool;
        public OptimizerHandle(int id, IDragTool dragTool) : base(id, dragTool) {
            tool = dragTool;
        }
        public void Dispose() {
            ((IDisposable)tool).Dispose();
        }
    }
}
