// Types of part 002 (PRINENOR.Controls.Events.HardwareCommunication) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.Events.HardwareCommunication
{
    public static class NamespaceDoc { }
}
