// Types of part 002 (PRINENOR.Controls.ModbusViews) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.ModbusViews
{
    public static class NamespaceDoc { }
}
