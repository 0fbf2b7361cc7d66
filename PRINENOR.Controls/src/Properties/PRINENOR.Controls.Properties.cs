// Types of part 002 (PRINENOR.Controls.Properties) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.Properties
{
    public partial class Settings
    {
        public Settings() { }
    }
}
