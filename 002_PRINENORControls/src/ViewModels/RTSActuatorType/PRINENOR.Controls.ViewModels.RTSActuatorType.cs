// Types of part 002 (PRINENOR.Controls.ViewModels.RTSActuatorType) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.ViewModels.RTSActuatorType
{
    public static class NamespaceDoc { }
}
