// Types of part 002 (PRINENOR.Controls.UIServices) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.UIServices
{
    public static class NamespaceDoc { }
}
