/*
 * All reading and writing is inherited from TableDAO; this class only names the ChargeBook_Item
 * table and passes RID and Item_Name to the base constructor.
 */
using PRINENOR.Modules.ObneVel.Core.Model.Consume;

namespace PRINENOR.Modules.ObneVel.Core.DataAccess.Consume
{
    /// <summary>
    /// [DAL] 挂单明细 ChargeBook_Items
    /// </summary>
    public class ChargeBookItem : TableDAO<ChargeBookItemInfo>
    {
        public ChargeBookItem() : base("ChargeBook_Item", "RID", "Item_Name") { }
    }
}
