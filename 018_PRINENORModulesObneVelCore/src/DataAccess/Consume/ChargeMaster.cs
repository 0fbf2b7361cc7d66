using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Modules.ObneVel.Core.Model.Consume;

namespace PRINENOR.Modules.ObneVel.Core.DataAccess.Consume
{
    /// <summary>
    /// [DAL] Charge_Master
    /// </summary>
    public class ChargeMaster : TableDAO<ChargeMasterInfo>
    {
        public ChargeMaster() : base("Charge_Master", "Charge_ID", "BizNo") { }
            public bool UpdateBizNo(string bizNo, int chargeID, SqlTransaction trans)
        {
            return SetColumn(chargeID, "BizNo", bizNo, trans);
        }

        public void GetTotalCharges(string sqlFilter, out decimal totalCosts, out decimal totalDiscounts, out decimal totalCharges, out decimal totalPayAmount)
        {
            totalCosts = Sum("Costs", sqlFilter);
            totalDiscounts = Sum("Discounts", sqlFilter);
            totalCharges = Sum("Charges", sqlFilter);
            totalPayAmount = Sum("PayAmount", sqlFilter);
        }

        /// <summary>消费单的支付明细（连同单据类型、状态）</summary>
        public DataTable GetPaymentDataList(string sqlFilter, string orderBy)
        {
            return Query("SELECT m.Bill_Type,m.Bill_Status,p.PayType_Code,p.PayType_Name,p.PayAmount FROM " + TableName + " m INNER JOIN " + Tb_Prefix + "Charge_Payments p ON m.Charge_ID=p.MasterID"
                + Where(sqlFilter) + (string.IsNullOrEmpty(orderBy) ? "" : " ORDER BY " + orderBy), null);
        }
    }
}
