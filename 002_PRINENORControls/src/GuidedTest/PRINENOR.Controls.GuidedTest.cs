// Types of part 002 (PRINENOR.Controls.GuidedTest) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.GuidedTest
{
    public static class NamespaceDoc { }
}
