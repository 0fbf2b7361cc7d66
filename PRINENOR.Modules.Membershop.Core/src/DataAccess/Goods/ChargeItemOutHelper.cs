/*
 * Writes and reads links between a business record, keyed by a type and number pair, and its
 * outbound bill numbers, stored in the ChargeItem_Biz_VS_OutBills table under the configured
 * prefix. Both methods run on the caller's SqlTransaction, so a link inserted earlier in that
 * transaction is found by the lookup before commit.
 */
using System;
using PRINENOR.Utils;
using System.Data.SqlClient;
using System.Data;
using System.Collections.Generic;

using PRINENOR.Modules.Membershop.Core.Config;

namespace PRINENOR.Modules.Membershop.Core.DataAccess.Goods
{
    public class ChargeItemOutHelper : DAOBase
    {
        private const string CODE_PATH = "DAL.ChargeItemOutHelper.";
        /// <summary>
        /// Replaced on every call; it holds only the parameters of the most recent call.
        /// </summary>
        private SqlParameter[] parms;
        #region 自定义【收费项目-单据】数据访问方法

        #region 方法：增加一条【收费项目-单据】数据

        /// <summary>
        /// 增加一条【收费项目-单据】。
        /// </summary>
        /// <returns></returns>
        public bool InsertChargeItemOutBill(string bizType, string bizNo, string outBillNo, SqlTransaction trans)
        {
            try
            {
                parms = new SqlParameter[]{
                    SQLHelper.MakeInParam("@Biz_Type", SqlDbType.VarChar,bizType),
                    SQLHelper.MakeInParam("@Biz_No", SqlDbType.VarChar,bizNo),
                    SQLHelper.MakeInParam("@Out_Bill_No",SqlDbType.VarChar,outBillNo)
                };

                // Runs on the caller's transaction, so the row commits or rolls back with the
                // caller's other work; one inserted row gives cnt 1 and true.
                int cnt = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_INSERT_BILL, parms);
                return cnt > 0 ? true : false;
            }
            catch (Exception ex)
            {
                // The new exception carries only the original message text, behind CODE_PATH and
                // the method name.
                throw new Exception(CODE_PATH + "ChargeItemOutHelper.InsertChargeItemOutBill(...):" + ex.Message);
            }
        }

        #endregion

        #region 方法：获取配伍单的关联的产成项目耗材出库单单据号

        /// <summary>
        /// Returns true when at least one Out_Bill_No matches the bizType and bizNo pair; with no
        /// rows the list stays null and the result is false, so check the return value before using
        /// the list.
        /// </summary>
        public bool TryGetOutBillNos(string bizType, string bizNo, out List<string> outBillNoList, SqlTransaction trans)
        {
            outBillNoList = null;
            bool returnValue = false;
            try
            {
                parms = new SqlParameter[]{
                    SQLHelper.MakeInParam("@Biz_Type", SqlDbType.VarChar,bizType),
                    SQLHelper.MakeInParam("@Biz_No", SqlDbType.VarChar,bizNo)
                };

                DataTable newDt = SQLHelper.ExecuteDataset(trans, CommandType.Text, SQL_GET_BILLLIST, parms).Tables[0];

                string outBillNo = null;
                foreach (DataRow dr in newDt.Rows)
                {
                    // DBNull.ToString gives an empty string, so a null bill number is added as an
                    // empty entry, not skipped.
                    outBillNo = dr["Out_Bill_No"].ToString();

                    if (outBillNoList == null)
                    {
                        // Created on the first row; two matching rows yield a two-element list in
                        // query order.
                        outBillNoList = new List<string>();
                    }
                    outBillNoList.Add(outBillNo);
                }

                returnValue = (outBillNoList != null && outBillNoList.Count > 0) ? true : false;

                return returnValue;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemOutHelper.TryGetOutBillNos(...):" + ex.Message);
            }
        }

        #endregion


        #endregion

        #region SQL语句

        private string SQL_INSERT_BILL = "INSERT INTO " + Tb_Prefix + "ChargeItem_Biz_VS_OutBills" +
                    "(" +
                        "Biz_Type," +
                        "Biz_No," +
                        "Out_Bill_No" +
                    ")VALUES(" +
                        "@Biz_Type," +
                        "@Biz_No," +
                        "@Out_Bill_No" +
                    ")";

        private string SQL_GET_BILLLIST = "SELECT * FROM " + Tb_Prefix + "ChargeItem_Biz_VS_OutBills WHERE Biz_Type=@Biz_Type AND Biz_No=@Biz_No";

        #endregion

        /// <summary>
        /// Static, so it is set before any instance exists and the SQL strings above can use it
        /// despite being declared after them.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;
    }
}
