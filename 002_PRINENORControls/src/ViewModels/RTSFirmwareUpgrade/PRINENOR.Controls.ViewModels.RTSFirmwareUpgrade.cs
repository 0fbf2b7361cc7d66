// Types of part 002 (PRINENOR.Controls.ViewModels.RTSFirmwareUpgrade) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.ViewModels.RTSFirmwareUpgrade
{
    public static class NamespaceDoc { }
}
