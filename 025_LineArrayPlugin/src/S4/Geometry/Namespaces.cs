// The S4.Geometry namespaces that 025's files import. The library they came from is not part of
// the project; the types those files use from it are written under the names the files call (most
// in namespace LineArrayPlugin), so the namespaces are declared here for the imports to resolve.
namespace S4.Geometry
{
}

namespace S4.Geometry.TwoD
{
}

namespace S4.Geometry.TwoDimensional
{
}
