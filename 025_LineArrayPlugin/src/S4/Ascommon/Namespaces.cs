// The files that import S4.Ascommon.Utils.Cs(.Internal) find the types they use elsewhere; the import itself
// needs the namespace to exist.
namespace S4.Ascommon.Utils.Cs
{
}

namespace S4.Ascommon.Utils.Cs.Internal
{
}
