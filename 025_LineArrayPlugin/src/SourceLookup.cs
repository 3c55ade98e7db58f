/*
 * Finds the shape whose content text equals the key exactly; this gives null when no shape matches
 * and throws when more than one does.
 */
using System.ComponentModel.Composition;
using System.Linq;

namespace LineArrayPlugin
{
    [Export]
    internal class SourceLookup : ILoader
    {
        public SourceLookup(IDocumentContext context) { documentContext = context; }
        public IShapeModel Load(string key)
        {
            return documentContext.GetShapes().SingleOrDefault(shape => shape.Content.ToString() == key);
        }
        private readonly IDocumentContext documentContext;
    }
}
