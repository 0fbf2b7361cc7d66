// Types of part 002 (PRINENOR.Controls.ResetPassword) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.ResetPassword
{
    public static class NamespaceDoc { }
}
