// Types of part 002 (PRINENOR.Controls.Common) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.Common
{
    public enum StatusCode { GOOD, BAD }
}
