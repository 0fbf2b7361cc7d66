// Types of part 002 (PRINENOR.Controls.Database) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.Database
{
    public partial class DataSetValue
    {
        public DataSetValue() { }
    }
}
