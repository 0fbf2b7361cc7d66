/*
 * Keeps one counter row per shop code and business type in the prefixed BizTransaction_SequenceNo
 * table, and reads, seeds or increments it inside a transaction the caller supplies.
 * GetCurrentSequenceNo reports whether a row exists, InitSequenceNo inserts the first value, and
 * UpdateSequenceNo adds one to an existing row. All three fill the shared parms field before
 * running their statement, and rethrow any error as a plain Exception whose message is prefixed
 * with the class path and method name.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Membershop.Core.DataAccess
{
    /// <summary>
    /// 单据号产生类
    /// </summary>
    public class BizTransactionBillNoCreator : DAOBase
    {
        private static string Tb_Prefix = DBConfig.Tb_Prefix;
        private const string CODE_PATH = "DAL.BizTransactionBillNoCreator.";
        /// <summary>
        /// The SQL strings join the static prefix to the table name, so a prefix of "T_" gives
        /// "T_BizTransaction_SequenceNo".
        /// </summary>
        private string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "BizTransaction_SequenceNo(Shop_Code,Biz_Type,SequenceNo)VALUES(@Shop_Code,@Biz_Type,@SequenceNo)";
        private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "BizTransaction_SequenceNo SET SequenceNo=SequenceNo+1 WHERE Shop_Code=@Shop_Code AND Biz_Type=@Biz_Type";
        private string SQL_GET_SEQUENCENO = "SELECT * FROM " + Tb_Prefix + "BizTransaction_SequenceNo WHERE Shop_Code=@Shop_Code AND Biz_Type=@Biz_Type";
        /// <summary>
        /// Each method replaces this array before running its statement, so parameter values never
        /// carry from one call to the next.
        /// </summary>
        private SqlParameter[] parms;

        /// <summary>
        /// 构造函数
        /// </summary>
        public BizTransactionBillNoCreator()
        {
        }

        /// <summary>
        /// 初始化SequenceNo
        /// </summary>
        /// <returns></returns>
        public bool InitSequenceNo(string shopCode, string billType, int sequenceNo, SqlTransaction trans)
        {
            try
            {
                parms = new SqlParameter[]{
                        SQLHelper.MakeInParam("@Shop_Code", SqlDbType.VarChar, shopCode),
                        SQLHelper.MakeInParam("@Biz_Type", SqlDbType.VarChar,  billType),
                        SQLHelper.MakeInParam("@SequenceNo", SqlDbType.Int, sequenceNo)
                };
                int result = SQLHelper.ExecuteNonQuery(trans, System.Data.CommandType.Text, SQL_INSERT, parms);
                // True only if the insert affected at least one row.
                return result > 0;
            }
            catch (Exception error)
            {
                // Only the message of the original error is kept, behind the
                // "DAL.BizTransactionBillNoCreator.InitSequenceNo(...):" prefix.
                throw new Exception(CODE_PATH + "InitSequenceNo(...):" + error.Message);
            }
        }

        /// <summary>
        /// 更新SequenceNo
        /// </summary>
        /// <returns></returns>
        public bool UpdateSequenceNo(string shopCode, string billType, SqlTransaction trans)
        {
            try
            {
                parms = new SqlParameter[]{
                        SQLHelper.MakeInParam("@Shop_Code", SqlDbType.VarChar, shopCode),
                        SQLHelper.MakeInParam("@Biz_Type", SqlDbType.VarChar,  billType)
                };
                // The database adds one in place, so a counter at 5 becomes 6; the result is false
                // when no row matches, as it does before InitSequenceNo has run.
                int result = SQLHelper.ExecuteNonQuery(trans, System.Data.CommandType.Text, SQL_UPDATE, parms);
                return result > 0;
            }
            catch (Exception error)
            {
                throw new Exception(CODE_PATH + "UpdateSequenceNo(...):" + error.Message);
            }
        }

        public bool GetCurrentSequenceNo(string shopCode, string billType, out int sequenceNo, SqlTransaction trans)
        {
            // Assigned before the try so the out value is 0 when no row matches.
            sequenceNo = 0;
            bool result = false;
            try
            {
                parms = new SqlParameter[]{
                        SQLHelper.MakeInParam("@Shop_Code", SqlDbType.VarChar, shopCode),
                        SQLHelper.MakeInParam("@Biz_Type", SqlDbType.VarChar,  billType)
                };
                SqlDataReader dr = SQLHelper.ExecuteReader(trans, System.Data.CommandType.Text, SQL_GET_SEQUENCENO, parms);
                if (dr.Read())
                {
                    // Only the first matching row is read.
                    sequenceNo = Convert.ToInt32(dr["SequenceNo"]);
                    result = true;
                }
                // The reader is closed before returning so the transaction's connection can run
                // its next command.
                dr.Close();
                return result;
            }
            catch (Exception error)
            {
                throw new Exception(CODE_PATH + "GetCurrentSequenceNo(...):" + error.Message);
            }
        }

    }
}
