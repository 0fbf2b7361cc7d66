// Types of part 002 (PRINENOR.Controls.ViewModels.DiagnosticTest) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.ViewModels.DiagnosticTest
{
    public static class NamespaceDoc { }
}
