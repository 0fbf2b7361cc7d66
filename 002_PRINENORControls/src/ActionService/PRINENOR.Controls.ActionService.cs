// Types of part 002 (PRINENOR.Controls.ActionService) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.ActionService
{
    public static class NamespaceDoc { }
}
