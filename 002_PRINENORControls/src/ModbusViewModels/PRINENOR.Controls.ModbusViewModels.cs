// Types of part 002 (PRINENOR.Controls.ModbusViewModels) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.ModbusViewModels
{
    public static class NamespaceDoc { }
}
