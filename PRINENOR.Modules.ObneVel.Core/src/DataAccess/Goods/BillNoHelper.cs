/*
 * Keeps a running sequence number for each shop and bill type in a sequence table. By default this
 * is ChargeItem_BillSequenceNo under the configured table prefix, but a subclass can pass another
 * table name to the protected constructor, which rewrites all three SQL strings. All three public
 * methods run on the caller's transaction. InitSequenceNo inserts the starting row,
 * UpdateSequenceNo adds one to the stored value, and GetCurrentSequenceNo reads it back.
 * UpdateSequenceNo has no row to change for a shop and bill type pair until InitSequenceNo has run
 * for it. Failures inside each method are rethrown as a plain Exception whose message starts with
 * the class path.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core.Config;

namespace PRINENOR.Modules.ObneVel.Core.DataAccess.Goods
{
    /// <summary>
    /// 单据号辅助 数据访问层
    /// </summary>
    public class BillNoHelper : DAOBase
    {
        /// <summary>
        /// Prefix for every rethrown message, so a failure reads as
        /// DAL.BillNoHelper.BillNoHelper.InitSequenceNo(...): followed by the original message.
        /// </summary>
        private const string CODE_PATH = "DAL.BillNoHelper.";

        /// <summary>
        /// 表前缀
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;

        /// <summary>
        /// Writes the first row for a shop and bill type, using a starting number chosen by the
        /// caller.
        /// </summary>
        private string SQL_INSERT = "INSERT INTO " +
                                    Tb_Prefix +
                                    "ChargeItem_BillSequenceNo(" +
                                    "Shop_Code," +
                                    "Bill_Type," +
                                    "SequenceNo" +
                                    ")VALUES(" +
                                    "@Shop_Code," +
                                    "@Bill_Type," +
                                    "@SequenceNo" +
                                    ")";

        /// <summary>
        /// The database does the increment in one statement, so a stored 41 becomes 42 without the
        /// value passing through this class.
        /// </summary>
        private string SQL_UPDATE = "UPDATE " +
                                    Tb_Prefix +
                                    "ChargeItem_BillSequenceNo " +
                                    "SET SequenceNo=SequenceNo+1 " +
                                    "WHERE Shop_Code=@Shop_Code " +
                                    "AND Bill_Type=@Bill_Type";

        /// <summary>
        /// Returns the whole row, but only its SequenceNo column is read.
        /// </summary>
        private string SQL_GET_SEQUENCENO = "SELECT * FROM " +
                                        Tb_Prefix +
                                        "ChargeItem_BillSequenceNo " +
                                        "WHERE Shop_Code=@Shop_Code " +
                                        "AND Bill_Type=@Bill_Type";

        /// <summary>
        /// Shared by the three methods; each one builds a fresh array into it just before running
        /// its statement.
        /// </summary>
        SqlParameter[] parms;

        public BillNoHelper()
        {
        }

        /// <summary>
        /// 流水号存于另一张同结构的表（如礼品单据）
        /// </summary>
        protected BillNoHelper(string sequenceTable)
        {
            // Only the base table name is swapped and the prefix stays in place, so a
            // sequenceTable of X yields statements on Tb_Prefix followed by X. The field
            // initializers have already built the default strings before this body runs.
            SQL_INSERT = SQL_INSERT.Replace("ChargeItem_BillSequenceNo", sequenceTable);
            SQL_UPDATE = SQL_UPDATE.Replace("ChargeItem_BillSequenceNo", sequenceTable);
            SQL_GET_SEQUENCENO = SQL_GET_SEQUENCENO.Replace("ChargeItem_BillSequenceNo", sequenceTable);
        }


        /// <summary>
        /// 初始化流水号
        /// </summary>
        /// <returns>bool</returns>
        public bool InitSequenceNo(string shopCode, string billType, int sequenceNo, SqlTransaction trans)
        {
            try
            {
                parms = new SqlParameter[]{
                                            SQLHelper.MakeInParam("@Shop_Code", SqlDbType.VarChar, shopCode),
                                            SQLHelper.MakeInParam("@Bill_Type", SqlDbType.VarChar, billType),
                                            SQLHelper.MakeInParam("@SequenceNo", SqlDbType.Int, sequenceNo)
                                            };
                // Database errors do not produce false; they reach the catch and are rethrown with
                // the class path prefixed.
                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_INSERT, parms);
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "BillNoHelper.InitSequenceNo(...):" + e.Message);
            }
        }

        /// <summary>
        /// 修改流水号
        /// </summary>
        /// <returns>bool</returns>
        public bool UpdateSequenceNo(string shopCode, string billType, SqlTransaction trans)
        {
            try
            {
                parms = new SqlParameter[]{
                                            SQLHelper.MakeInParam("@Shop_Code", SqlDbType.VarChar, shopCode),
                                            SQLHelper.MakeInParam("@Bill_Type", SqlDbType.VarChar, billType)
                                            };
                // Returns false when no row matches the shop and bill type, as happens before
                // InitSequenceNo has been called for that pair.
                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_UPDATE, parms);
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "BillNoHelper.UpdateSequenceNo(...):" + e.Message);
            }
        }

        /// <summary>
        /// 获取当前流水号
        /// </summary>
        /// <returns>bool</returns>
        public bool GetCurrentSequenceNo(string shopCode, string billType, out int sequenceNo, SqlTransaction trans)
        {
            // Set before the try, so the out value is 0 on every path that returns normally.
            sequenceNo = 0;
            bool ret = false;
            try
            {
                parms = new SqlParameter[]{
                                            SQLHelper.MakeInParam("@Shop_Code", SqlDbType.VarChar, shopCode),
                                            SQLHelper.MakeInParam("@Bill_Type", SqlDbType.VarChar, billType)
                                            };
                SqlDataReader reader = SQLHelper.ExecuteReader(trans, CommandType.Text, SQL_GET_SEQUENCENO, parms);
                if (reader.Read())
                {
                    // Only the first matching row is read. With no match, sequenceNo stays 0 and
                    // false is returned, so the bool, not the number, tells whether a row exists.
                    sequenceNo = Convert.ToInt32(reader["SequenceNo"]);
                    ret = true;
                }
                reader.Close();
                return ret;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "BillNoHelper.GetCurrentSequenceNo(...):" + e.Message);
            }
        }
    }
}
