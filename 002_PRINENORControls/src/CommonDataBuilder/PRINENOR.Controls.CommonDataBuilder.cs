// Types of part 002 (PRINENOR.Controls.CommonDataBuilder) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.CommonDataBuilder
{
    public static class NamespaceDoc { }
}
