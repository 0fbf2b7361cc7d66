/*
 * Inherits all data access from TableDAO for the Charge_DayAccount_Items table, passing RID and
 * PayType_Name to the base.
 */
using PRINENOR.Modules.ObneVel.Core.Model.DayAccount;

namespace PRINENOR.Modules.ObneVel.Core.DataAccess.DayAccount
{
    /// <summary>
    /// [DAL] 日结账明细 Charge_DayAccount_Items
    /// </summary>
    public class DayAccountItem : TableDAO<DayAccountItemInfo>
    {
        public DayAccountItem() : base("Charge_DayAccount_Items", "RID", "PayType_Name") { }
    }
}
