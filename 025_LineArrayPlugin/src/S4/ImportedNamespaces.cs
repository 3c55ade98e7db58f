// More namespaces of the lost library that files of the views import (PanelFactory,
// SoundSourceBackgroundPresenter, ValidationItem ...). The types those files use from them are
// written under the names the files call; the namespaces are declared here so the imports resolve.
namespace S4.Plugin.Interfaces.Model
{
}

namespace S4.Plugin.Interfaces.GUI
{
}

namespace S4.Ascommon.Utils.Cs.Internal
{
}

namespace S4.SignalProc
{
}
