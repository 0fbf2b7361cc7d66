// Types of part 002 (PRINENOR.Controls.UploaderWindow) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.UploaderWindow
{
    public static class NamespaceDoc { }
}
