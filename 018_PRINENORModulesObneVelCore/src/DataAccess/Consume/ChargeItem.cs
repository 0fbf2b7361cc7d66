using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Modules.ObneVel.Core.Model.Consume;

namespace PRINENOR.Modules.ObneVel.Core.DataAccess.Consume
{
    /// <summary>
    /// [DAL] Charge_Items
    /// </summary>
    public class ChargeItem : TableDAO<ChargeItemInfo>
    {
        public ChargeItem() : base("Charge_Items", "RID", "Item_Name") { }
            public void GetTotalCharges(string sqlFilter, out decimal totalCharges, out decimal totalDiscountAmount)
        {
            totalCharges = Sum("Charges", sqlFilter);
            totalDiscountAmount = Sum("Discounts", sqlFilter);
        }
    }
}
