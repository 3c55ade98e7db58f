// The files that import S4.Core and its sub-namespaces take nothing from them that is missing:
// the core types they use (angles, segments, units, coordinates) are in namespace LineArrayPlugin.
namespace S4.Core
{
}

namespace S4.Core.CoordinateSystem
{
}

namespace S4.Core.Iter
{
}

namespace S4.Core.Maths
{
}

namespace S4.Core.Types
{
}
