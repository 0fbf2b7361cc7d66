/*
 * Records and looks up links between a business document, identified by a type and a number, and
 * the outbound bill numbers issued for it, in the prefixed Gift_Biz_VS_OutBills table. Both
 * methods run on a SqlTransaction the caller supplies. A link written by InsertGiftOutBill is
 * therefore visible to TryGetOutBillNos in the same transaction before commit, and committing or
 * rolling back stays with the caller. Every failure comes back as a plain Exception whose message
 * is CODE_PATH, the method name and the original message.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Modules.Membershop.Core.Models.Gift;

namespace PRINENOR.Modules.Membershop.Core.DataAccess.Gift
{
    public class GiftOutHelper : DAOBase
    {
        #region SQL语句
        /// <summary>
        /// Static, so it is set before the instance SQL strings below are built from it.
        /// </summary>
        private static string Tb_Prefix = PRINENOR.Modules.Membershop.Core.Config.DBConfig.Tb_Prefix;
        private string SQL_INSERT_BILL = "INSERT INTO " + Tb_Prefix + "Gift_Biz_VS_OutBills(Biz_Type,Biz_No,Out_Bill_No)" +
                                         "VALUES(@Biz_Type,@Biz_No,@Out_Bill_No)";
        private string SQL_GET_BILLLIST = "SELECT * FROM " + Tb_Prefix + "Gift_Biz_VS_OutBills WHERE Biz_Type=@Biz_Type AND Biz_No=@Biz_No";
        #endregion

        #region  IGiftShopOutHelper 成员

        private const string CODE_PATH = "DAL.GiftOutHelper.";
        private SqlParameter[] parms;
    
        public bool InsertGiftOutBill(string bizType, string bizNo, string outBillNo, SqlTransaction trans)
        {
            try
            {
                parms = new SqlParameter[] {
				SQLHelper.MakeInParam("@Biz_Type",SqlDbType.VarChar, bizType),
                SQLHelper.MakeInParam("@Biz_No",SqlDbType.VarChar, bizNo),
				SQLHelper.MakeInParam("@Out_Bill_No",SqlDbType.VarChar,outBillNo)				
                };
                int result = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_INSERT_BILL, parms);
                // True when at least one row was inserted; a database error arrives through the
                // catch, not as false.
                return result > 0 ? true : false;
            }
            catch (Exception e)
            {
                // Only the message text survives, e.g.
                // "DAL.GiftOutHelper.GiftOutHelper.InsertGiftOutBill(...):" followed by the SQL
                // error text.
                throw new Exception(CODE_PATH + "GiftOutHelper.InsertGiftOutBill(...):" + e.Message);
            }
        }

        public bool TryGetOutBillNos(string bizType, string bizNo, out List<string> outBillNoList, SqlTransaction trans)
        {
            outBillNoList = null;
            bool hasVal = false;
            try
            {
                parms = new SqlParameter[] {
				SQLHelper.MakeInParam("@Biz_Type",SqlDbType.VarChar, bizType),
                SQLHelper.MakeInParam("@Biz_No",SqlDbType.VarChar, bizNo)				
                };
                // Reading inside trans sees rows this transaction has inserted but not yet
                // committed.
                DataTable dtBill = SQLHelper.ExecuteDataset(trans, CommandType.Text, SQL_GET_BILLLIST, parms).Tables[0];
                foreach (DataRow row in dtBill.Rows)
                {
                    string outBillNo = row["Out_Bill_No"].ToString();
                    // The list is created only on the first row, so with no matching rows
                    // outBillNoList stays null rather than empty; check the return value before
                    // using it.
                    if (outBillNoList == null)
                    {
                        outBillNoList = new List<string>();
                    }
                    outBillNoList.Add(outBillNo);
                }

                if (outBillNoList != null && outBillNoList.Count > 0)
                {
                    hasVal = true;
                }
                else
                {
                    hasVal = false;
                }
                return hasVal;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "GiftOutHelper.TryGetOutBillNos(...):" + e.Message);
            }
        }
        #endregion
    }
}
