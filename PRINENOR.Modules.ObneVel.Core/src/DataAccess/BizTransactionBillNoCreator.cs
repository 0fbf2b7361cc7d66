/*
 * Keeps one counter row per shop code and business type in the BizTransaction_SequenceNo table.
 * All three methods run on the caller's SqlTransaction, so reading, creating and incrementing the
 * counter can be grouped into one unit. GetCurrentSequenceNo reports whether the row exists and
 * what its value is, InitSequenceNo inserts the row with a starting number, and UpdateSequenceNo
 * adds one to it. The parameter array field is rebuilt at the start of every method, so no values
 * carry over between calls.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core.Config;

namespace PRINENOR.Modules.ObneVel.Core.DataAccess
{
    /// <summary>
    /// 业务单号序列 数据访问层
    /// </summary>
    public class BizTransactionBillNoCreator : DAOBase
    {
        private const string CODE_PATH = "DAL.BizTransactionBillNoCreator.";

        /// <summary>
        /// 表前缀
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;

        private string SQL_INSERT = "INSERT INTO " +
                                    Tb_Prefix +
                                    "BizTransaction_SequenceNo(" +
                                    "Shop_Code," +
                                    "Biz_Type," +
                                    "SequenceNo" +
                                    ")VALUES(" +
                                    "@Shop_Code," +
                                    "@Biz_Type," +
                                    "@SequenceNo" +
                                    ")";

        /// <summary>
        /// The increment is done in the database as SequenceNo+1, so the new value is never
        /// computed in .NET. It matches zero rows until InitSequenceNo has created the row for that
        /// shop and business type.
        /// </summary>
        private string SQL_UPDATE = "UPDATE " +
                                    Tb_Prefix +
                                    "BizTransaction_SequenceNo " +
                                    "SET SequenceNo=SequenceNo+1 " +
                                    "WHERE Shop_Code=@Shop_Code " +
                                    "AND Biz_Type=@Biz_Type";

        /// <summary>
        /// Selects every column, but only SequenceNo of the first returned row is read.
        /// </summary>
        private string SQL_GET_SEQUENCENO = "SELECT * FROM " +
                                        Tb_Prefix +
                                        "BizTransaction_SequenceNo " +
                                        "WHERE Shop_Code=@Shop_Code " +
                                        "AND Biz_Type=@Biz_Type";

        SqlParameter[] parms;

        /// <summary>
        /// 初始化流水号
        /// </summary>
        /// <returns>bool</returns>
        public bool InitSequenceNo(string shopCode, string bizType, int sequenceNo, SqlTransaction trans)
        {
            try
            {
                parms = new SqlParameter[]{
                                            SQLHelper.MakeInParam("@Shop_Code", SqlDbType.VarChar, shopCode),
                                            SQLHelper.MakeInParam("@Biz_Type", SqlDbType.VarChar, bizType),
                                            SQLHelper.MakeInParam("@SequenceNo", SqlDbType.Int, sequenceNo)
                                            };
                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_INSERT, parms);
                // True when the INSERT wrote at least one row; database errors surface as the
                // wrapped exception below instead of false.
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "BizTransactionBillNoCreator.InitSequenceNo(...):" + e.Message);
            }
        }

        /// <summary>
        /// 修改流水号
        /// </summary>
        /// <returns>bool</returns>
        public bool UpdateSequenceNo(string shopCode, string bizType, SqlTransaction trans)
        {
            try
            {
                parms = new SqlParameter[]{
                                            SQLHelper.MakeInParam("@Shop_Code", SqlDbType.VarChar, shopCode),
                                            SQLHelper.MakeInParam("@Biz_Type", SqlDbType.VarChar, bizType)
                                            };
                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_UPDATE, parms);
                // False here means no counter row exists for the shop and business type pair,
                // because the WHERE clause matched nothing.
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "BizTransactionBillNoCreator.UpdateSequenceNo(...):" + e.Message);
            }
        }

        /// <summary>
        /// 获取当前流水号
        /// </summary>
        /// <returns>bool</returns>
        public bool GetCurrentSequenceNo(string shopCode, string bizType, out int sequenceNo, SqlTransaction trans)
        {
            // These defaults are returned when no row matches: sequenceNo 0 and false. The false
            // result lets the caller tell a missing counter apart from one whose value is 0.
            sequenceNo = 0;
            bool ret = false;
            try
            {
                parms = new SqlParameter[]{
                                            SQLHelper.MakeInParam("@Shop_Code", SqlDbType.VarChar, shopCode),
                                            SQLHelper.MakeInParam("@Biz_Type", SqlDbType.VarChar, bizType)
                                            };
                SqlDataReader reader = SQLHelper.ExecuteReader(trans, CommandType.Text, SQL_GET_SEQUENCENO, parms);
                if (reader.Read())
                {
                    // A NULL SequenceNo makes Convert.ToInt32 throw InvalidCastException, and the
                    // catch below rewraps it.
                    sequenceNo = Convert.ToInt32(reader["SequenceNo"]);
                    ret = true;
                }
                reader.Close();
                return ret;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "BizTransactionBillNoCreator.GetCurrentSequenceNo(...):" + e.Message);
            }
        }
    }
}
