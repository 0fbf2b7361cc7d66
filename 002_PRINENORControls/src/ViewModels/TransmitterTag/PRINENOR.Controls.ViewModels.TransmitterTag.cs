// Types of part 002 (PRINENOR.Controls.ViewModels.TransmitterTag) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.ViewModels.TransmitterTag
{
    public static class NamespaceDoc { }
}
