/*
 * Stores and reads the links between a business document, keyed by business type and number, and
 * the charge-item stock-out bill numbers raised for it. Inserts and lookups share the caller's
 * SqlTransaction, so they take part in the caller's unit of work, and commit or rollback stays
 * with the caller. Table names get the configured prefix when each instance is created.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core.Config;



namespace PRINENOR.Modules.ObneVel.Core.DataAccess.Goods
{
    /// <summary>
    /// 收费项目出库业务单据辅助类
    /// </summary>
    public class ChargeItemOutHelper : DAOBase
    {
        private const string CODE_PATH = "DAL.ChargeItemOutHelper.";

        private static string Tb_Prefix = DBConfig.Tb_Prefix;

        /// <summary>
        /// Formatted once per instance using the static prefix, so a prefix change in DBConfig
        /// after construction does not affect an existing instance.
        /// </summary>
        private string SQL_INSERT_BILL = string.Format(
            @"INSERT INTO {0}ChargeItem_Biz_VS_OutBills(Biz_Type,Biz_No,Out_Bill_No)VALUES(@Biz_Type,@Biz_No,@Out_Bill_No)",
            Tb_Prefix);

        private string SQL_GET_BILLLIST = string.Format(
            @"SELECT * FROM {0}ChargeItem_Biz_VS_OutBills WHERE Biz_Type=@Biz_Type AND Biz_No=@Biz_No",
            Tb_Prefix);

        /// <summary>
        /// Overwritten at the start of every call; no method relies on values left by an earlier
        /// call.
        /// </summary>
        private SqlParameter[] parms;


        /// <summary>
        /// 插入收费项目出库关联表
        /// </summary>
        /// <param name="bizType"></param>
        /// <param name="bizNo"></param>
        /// <param name="outBillNo"></param>
        /// <returns></returns>
        public bool InsertChargeItemOutBill(string bizType, string bizNo, string outBillNo, SqlTransaction trans)
        {
            try
            {
                // 设置参数
                parms = new SqlParameter[] {
                    SQLHelper.MakeInParam("@Biz_Type",SqlDbType.VarChar, bizType), 
                    SQLHelper.MakeInParam("@Biz_No",SqlDbType.VarChar,bizNo),
                    SQLHelper.MakeInParam("@Out_Bill_No",SqlDbType.VarChar,outBillNo)
                };
                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, this.SQL_INSERT_BILL, parms);

                // Any positive row count counts as success; an insert that affects no rows returns
                // false.
                return rowsAffected > 0;
            }
            catch (Exception ex)
            {
                // The rethrown exception keeps only the text, e.g. message "X" becomes
                // "DAL.ChargeItemOutHelper.ChargeItemOutHelper.InsertChargeItemOutBill(...):X".
                throw new Exception(CODE_PATH + "ChargeItemOutHelper.InsertChargeItemOutBill(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 尝试取出所有关联的收费项目出库单据号
        /// </summary>
        /// <param name="bizType"></param>
        /// <param name="bizNo"></param>
        /// <param name="outBillNoList">返回的收费项目出库单据号</param>
        /// <param name="trans"></param>
        /// <returns></returns>
        public bool TryGetOutBillNos(string bizType, string bizNo, out List<string> outBillNoList, SqlTransaction trans)
        {
            // Assigned before the try so the out parameter is set on every path.
            outBillNoList = null;
            bool isSucc = false;
            try
            {
                parms = new SqlParameter[] {
                    SQLHelper.MakeInParam("@Biz_Type",SqlDbType.VarChar, bizType), 
                    SQLHelper.MakeInParam("@Biz_No",SqlDbType.VarChar,bizNo)    
                };

                // Only the first result table is read; without ORDER BY the order of bill numbers
                // follows the database.
                DataTable dt = SQLHelper.ExecuteDataset(trans,
                    CommandType.Text, this.SQL_GET_BILLLIST, parms).Tables[0];

                foreach (DataRow dr in dt.Rows)
                {
                    string outBillNo = dr["Out_Bill_No"].ToString();
                    if (outBillNoList == null) outBillNoList = new List<string>();
                    outBillNoList.Add(outBillNo);
                }

                // Two matching rows give a two-entry list and true; zero rows give false with the
                // list still null.
                if (outBillNoList != null && outBillNoList.Count > 0)
                    isSucc = true;
                else
                    isSucc = false;

                return isSucc;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemOutHelper.TryGetOutBillNos(...):" + ex.Message);
            }
        }

    }
}
