/*
 * Keeps a per-shop, per-bill-type sequence counter in the prefixed Gift_BillSequenceNo table. All
 * three methods run on the caller's SqlTransaction: GetCurrentSequenceNo reads the counter,
 * InitSequenceNo creates its row, and UpdateSequenceNo adds one to it inside SQL. Because they
 * share the caller's transaction, a read and the increment that follows commit or roll back
 * together. Errors are rethrown as new exceptions whose message starts with the code path.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Models.Gift;
using PRINENOR.Modules.Membershop.Core.Config;
//
// 说明：单号生成器数据访问层。
namespace PRINENOR.Modules.Membershop.Core.DataAccess.Gift
{
    public class BillNoHelper: DAOBase
    {
        private const string CODE_PATH = "DAL.BillNoHelper.";
        private static string Tb_Prefix = DBConfig.Tb_Prefix;
        #region SQLStr
        private string SQL_INSERT = @"INSERT INTO " + Tb_Prefix + "Gift_BillSequenceNo(Shop_Code,Bill_Type,SequenceNo)" +
                                  @"VALUES(@Shop_Code,@Bill_Type,@SequenceNo)";
        /// <summary>
        /// The increment happens in the database, so a stored 41 becomes 42 without reading it
        /// first; the statement matches no row, and UpdateSequenceNo returns false, until
        /// InitSequenceNo has inserted a row for that shop and bill type.
        /// </summary>
        private string SQL_UPDATE = @"UPDATE " + Tb_Prefix + "Gift_BillSequenceNo SET SequenceNo=SequenceNo+1 WHERE Shop_Code=@Shop_Code AND Bill_Type=@Bill_Type";
        private string SQL_GET_SEQUENCENO = @"SELECT * FROM " + Tb_Prefix + "Gift_BillSequenceNo WHERE Shop_Code=@Shop_Code AND Bill_Type=@Bill_Type";
        #endregion

        //数据库参数
        private SqlParameter[] parms;

        #region InitSequenceNo 方法组
        public bool InitSequenceNo(string shopCode, string billType, int sequenceNo, SqlTransaction trans)
        {
            try
            {
                parms = new SqlParameter[]{
                    SQLHelper.MakeInParam("@Shop_Code",SqlDbType.VarChar,shopCode),
                    SQLHelper.MakeInParam("@Bill_Type",SqlDbType.VarChar,billType),
                    SQLHelper.MakeInParam("@SequenceNo",SqlDbType.Int,sequenceNo)
                };
                // Creates the row with the given starting value and returns true when it was
                // inserted; no check for an existing row is made here.
                int result = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_INSERT, parms);
                return (result > 0);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "BillNoHelper.InitSequenceNo(...):" + ex.Message);
            }
        }
        #endregion

        #region UpdateSequenceNo 方法组
        public bool UpdateSequenceNo(string shopCode, string billType, SqlTransaction trans)
        {
            try
            {
                parms = new SqlParameter[]{
                    SQLHelper.MakeInParam("@Shop_Code",SqlDbType.VarChar,shopCode),
                    SQLHelper.MakeInParam("@Bill_Type",SqlDbType.VarChar,billType)
                };
                int result = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_UPDATE, parms);
                return (result > 0);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "BillNoHelper.UpdateSequenceNo(...):" + ex.Message);
            }
        }
        #endregion

        #region GetCurrentSequenceNo 方法组
        public bool GetCurrentSequenceNo(string shopCode, string billType, out int sequenceNo, SqlTransaction trans)
        {
            // The out value is 0 and the result false when the shop and bill type have no row yet,
            // which is the case that needs InitSequenceNo.
            sequenceNo = 0;
            bool result = false;
            try
            {
                parms = new SqlParameter[]{
                    SQLHelper.MakeInParam("@Shop_Code",SqlDbType.VarChar,shopCode),
                    SQLHelper.MakeInParam("@Bill_Type",SqlDbType.VarChar,billType)
                };
                SqlDataReader dr = SQLHelper.ExecuteReader(trans, CommandType.Text, SQL_GET_SEQUENCENO, parms);
                // Only the first matching row is read.
                if (dr.Read())
                {
                    sequenceNo = Convert.ToInt32(dr["SequenceNo"]);
                    result = true;
                }
                // The reader is closed before returning, because an open reader on the
                // transaction's connection would block the next command sent on it.
                dr.Close();
                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "BillNoHelper.GetCurrentSequenceNo(...):" + ex.Message);
            }
        }
        #endregion
    }
}
