/*
 * Records and looks up links between a charge business number and stock out-bill numbers in the
 * prefixed Charge_VS_Stock table. Both methods run on the caller's SqlTransaction, so a link
 * insert and a later lookup take part in the same unit of work as the rest of the charge. Any
 * database error is caught and rethrown as a new exception whose message is the class code path,
 * the method name and the original message.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Models.Consume;
using PRINENOR.Modules.Membershop.Core.Config;
namespace PRINENOR.Modules.Membershop.Core.DataAccess.Consume
{
    public class ChargeExtend: DAOBase
    {
        //代码路径
        private const string CODE_PATH = "DAL.ChargeExtend.";
        /// <summary>
        /// Table prefix read from DBConfig once; the SQL strings below are concatenated with it
        /// when an instance is created, so every table name carries the same prefix.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;
        #region SQLStr
        private string SQL_INSERT_CHARGEITEM_VS_STOCK = @"INSERT INTO " + Tb_Prefix + "Charge_VS_Stock(Charge_BizNo,ChargeItem_Out_Bill_No)" +
                                  @"VALUES(@Charge_BizNo,@ChargeItem_Out_Bill_No)";
        private string SQL_GET_CHARGEITEM_VS_STOCK = @"SELECT * FROM " + Tb_Prefix + "Charge_VS_Stock WHERE Charge_BizNo=@Charge_BizNo";
        #endregion

        //数据库参数
        private SqlParameter[] parms;

        #region 方法组
        /// <summary>
        /// Insert_ChargeItem_VS_Stock
        /// </summary>
        /// <returns></returns>
        public bool Insert_ChargeItem_VS_Stock(string chargeBizNo, string chargeItemOutBillNo, SqlTransaction trans)
        {
            try
            {
                // The parameter array is rebuilt on every call, so values from an earlier call
                // never carry over.
                parms = new SqlParameter[]{
                    SQLHelper.MakeInParam("@Charge_BizNo",SqlDbType.VarChar,chargeBizNo),
                    SQLHelper.MakeInParam("@ChargeItem_Out_Bill_No",SqlDbType.VarChar,chargeItemOutBillNo)
                };
                // Returns true when at least one row was inserted; errors from the call are caught
                // below and rethrown with the code path prefix.
                int result = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_INSERT_CHARGEITEM_VS_STOCK, parms);
                return (result > 0);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeExtend.Insert_ChargeItem_VS_Stock(...):" + ex.Message);
            }
        }

        /// <summary>
        /// TryGetChargeItemOutBillNo
        /// </summary>
        /// <param name="chargeBizNo"></param>
        /// <param name="outBillNoList"></param>
        /// <param name="trans"></param>
        /// <returns></returns>
        public bool TryGetChargeItemOutBillNo(string chargeBizNo, out List<string> outBillNoList, SqlTransaction trans)
        {
            // The list stays null when no rows match, so callers get false and a null list rather
            // than an empty list.
            outBillNoList = null;
            bool result = false;
            try
            {
                SqlParameter[] parms_search = new SqlParameter[]{
                    SQLHelper.MakeInParam("@Charge_BizNo",SqlDbType.VarChar,chargeBizNo)
                };
                DataTable table = SQLHelper.ExecuteDataset(trans, CommandType.Text, SQL_GET_CHARGEITEM_VS_STOCK, parms_search).Tables[0];
                // One charge business number may map to several out-bill numbers; each row adds
                // one string, in the order the query returns the rows.
                foreach (DataRow row in table.Rows)
                {
                    string outBillNo = row["ChargeItem_Out_Bill_No"].ToString();
                    if (outBillNoList == null)
                    {
                        outBillNoList = new List<string>();
                    }
                    outBillNoList.Add(outBillNo);
                }
                // True only if at least one out-bill number was found, for example two link rows
                // give true and a two-item list.
                if (outBillNoList != null && outBillNoList.Count > 0)
                {
                    result = true;
                }
                else
                {
                    result = false;
                }
                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeExtend.TryGetChargeItemOutBillNo(...):" + ex.Message);
            }
        }
        #endregion
    }
}
