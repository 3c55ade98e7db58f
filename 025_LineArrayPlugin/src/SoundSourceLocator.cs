/*
 * Finds the diagram node that is the same object as the item's payload. It scans the project's
 * diagram nodes in order, returns the first match, and throws ArgumentException when no node
 * matches.
 */
using S4.SoundSources.DllInterfaceTypes;
using System;
using System.ComponentModel.Composition;

namespace LineArrayPlugin
{
    [Export]
    internal class SoundSourceLocator : IRenderer
    {
        private readonly IDocumentContext project;

        public SoundSourceLocator(IDocumentContext project)
        {
            this.project = project;
        }

        public AudienceZoneBase Render(IItemContainer item)
        {
            // The foreach casts each node to AudienceZoneBase, so a node of any other type throws
            // InvalidCastException.
            foreach (AudienceZoneBase current in project.Diagram.Nodes)
            {
                if (item.Payload == current)
                {
                    return current;
                }
            }
            throw new ArgumentException();
        }
    }
}
