// Types of part 002 (PRINENOR.Controls.DataExchange) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.DataExchange
{
    public static class NamespaceDoc { }
}
