// Types of part 002 (PRINENOR.Controls.Validations) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.Validations
{
    public static class NamespaceDoc { }
}
