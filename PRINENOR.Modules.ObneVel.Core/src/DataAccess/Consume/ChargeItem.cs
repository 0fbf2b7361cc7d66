/*
 * Reads charge detail rows through the Charge_Items_View view for lists, counts and totals, while
 * writes inherited from TableDAO still target Charge_Items. The members marked new hide the base
 * versions. They apply only when called through a ChargeItem-typed reference.
 */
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
        /// <summary>
        /// 明细的查询读视图 Charge_Items_View：明细连同其单据（主表）的列（门店、日期、业务类型、客户类型……），
        /// 明细自己的金额与结账标志为 ItemCosts、ItemCharges、ItemDiscounts、Item_Settle_Account_Flag
        /// </summary>
        private string ViewName { get { return Tb_Prefix + "Charge_Items_View"; } }

        /// <summary>
        /// Works like the base list but reads the view, so the filter and orderBy may name any view
        /// column.
        /// </summary>
        public new DataTable GetDataList(string sqlFilter, string orderBy)
        {
            return Query("SELECT * FROM " + ViewName + Where(sqlFilter) + (string.IsNullOrEmpty(orderBy) ? "" : " ORDER BY " + orderBy), null);
        }

        public new DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            SqlParameter[] parms = new SqlParameter[]
            {
                PRINENOR.Utils.SQLHelper.MakeInParam("@TableName", SqlDbType.VarChar, ViewName),
                PRINENOR.Utils.SQLHelper.MakeInParam("@SqlFilter", SqlDbType.VarChar, sqlFilter ?? string.Empty),
                PRINENOR.Utils.SQLHelper.MakeInParam("@KeyFieldName", SqlDbType.VarChar, KeyField),
                PRINENOR.Utils.SQLHelper.MakeInParam("@OrderBy", SqlDbType.VarChar, orderBy),
                PRINENOR.Utils.SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int, currPage),
                PRINENOR.Utils.SQLHelper.MakeInParam("@PageSize", SqlDbType.Int, pageSize)
            };
            return PRINENOR.Utils.SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, Tb_Prefix + "Pager201301", parms).Tables[0];
        }

        public new int GetDataListCnt(string sqlFilter)
        {
            // Uses the same view and filter as GetDataList, so the count matches the listed rows.
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM " + ViewName + Where(sqlFilter), null));
        }

        public void GetTotalCharges(string sqlFilter, out decimal totalCharges, out decimal totalDiscountAmount)
        {
            // These are two separate scalar queries. SUM over no matching rows yields NULL, which
            // the next lines turn into 0.
            object charges = Scalar("SELECT SUM(ItemCharges) FROM " + ViewName + Where(sqlFilter), null);
            object discounts = Scalar("SELECT SUM(ItemDiscounts) FROM " + ViewName + Where(sqlFilter), null);
            totalCharges = charges == null || charges == DBNull.Value ? 0 : Convert.ToDecimal(charges);
            totalDiscountAmount = discounts == null || discounts == DBNull.Value ? 0 : Convert.ToDecimal(discounts);
        }
    }
}
