using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Modules.ObneVel.Core.Model.Goods;

namespace PRINENOR.Modules.ObneVel.Core.DataAccess.Goods
{
    /// <summary>
    /// [DAL] ChargeItem_Discount
    /// </summary>
    public class ChargeItemDiscount : TableDAO<ChargeItemDiscountInfo>
    {
        public ChargeItemDiscount() : base("ChargeItem_Discount", "RID", "Item_Name") { }
    }
}
