// Types of part 002 (PRINENOR.Controls.Converters) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.Converters
{
    public static class NamespaceDoc { }
}
