// Types of part 002 (PRINENOR.Controls.Wizards.StepAdd.GridHost) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.Wizards.StepAdd.GridHost
{
    public static class NamespaceDoc { }
}
