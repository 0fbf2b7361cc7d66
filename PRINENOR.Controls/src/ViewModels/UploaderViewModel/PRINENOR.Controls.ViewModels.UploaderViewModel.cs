// Types of part 002 (PRINENOR.Controls.ViewModels.UploaderViewModel) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.ViewModels.UploaderViewModel
{
    public partial class UploaderViewModel
    {
        public UploaderViewModel() { }
    }
}
