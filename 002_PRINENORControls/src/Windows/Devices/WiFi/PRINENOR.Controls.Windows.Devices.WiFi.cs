// Types of part 002 (PRINENOR.Controls.Windows.Devices.WiFi) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.Windows.Devices.WiFi
{
    public static class NamespaceDoc { }
}
