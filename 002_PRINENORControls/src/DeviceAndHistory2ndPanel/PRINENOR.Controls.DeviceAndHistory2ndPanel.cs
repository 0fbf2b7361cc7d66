// Types of part 002 (PRINENOR.Controls.DeviceAndHistory2ndPanel) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.DeviceAndHistory2ndPanel
{
    public static class NamespaceDoc { }
}
