// Namespaces that this part names in its using lines but takes no type from.
namespace PRINENOR.Modules.Payonline.Core.Tools
{
}

namespace PRINENOR.FX.Core.Tools
{
}

namespace PRINENOR.FX.Core.Logging
{
}
