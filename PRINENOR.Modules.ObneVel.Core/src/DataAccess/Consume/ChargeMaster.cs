/*
 * Maps the Charge_Master table, keyed by Charge_ID, onto the TableDAO base. It writes a bill's
 * BizNo inside the caller's transaction, sums four money columns for one filter, and lists payment
 * rows from a view.
 */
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
            /// <summary>
            /// SetColumn gets the caller's transaction, so the new BizNo commits or rolls back with
            /// the rest of that bill's writes.
            /// </summary>
            public bool UpdateBizNo(string bizNo, int chargeID, SqlTransaction trans)
        {
            return SetColumn(chargeID, "BizNo", bizNo, trans);
        }

        public void GetTotalCharges(string sqlFilter, out decimal totalCosts, out decimal totalDiscounts, out decimal totalCharges, out decimal totalPayAmount)
        {
            // Each figure is its own Sum call with the same filter, so the four totals come from
            // four queries.
            totalCosts = Sum("Costs", sqlFilter);
            totalDiscounts = Sum("Discounts", sqlFilter);
            totalCharges = Sum("Charges", sqlFilter);
            totalPayAmount = Sum("PayAmount", sqlFilter);
        }

        /// <summary>消费单的支付明细（连同单据类型、状态）</summary>
        public DataTable GetPaymentDataList(string sqlFilter, string orderBy)
        {
            // 读视图 Charge_Payments_View（支付明细连同其单据的列），调用方的条件（门店、操作员、结账标志……）只指单据的列
            return Query("SELECT Bill_Type,Bill_Status,PayType_Code,PayType_Name,PayAmount FROM " + Tb_Prefix + "Charge_Payments_View"
                + Where(sqlFilter) + (string.IsNullOrEmpty(orderBy) ? "" : " ORDER BY " + orderBy), null);
        }
    }
}
