/*
 * Keeps a sequence counter for each pair of shop code and bill type in the prefixed
 * ChargeItem_BillSequenceNo table. All three methods run on a SqlTransaction that the caller
 * supplies, and each overwrites the shared parms field before executing. The code enforces no call
 * order. A caller can read the counter with GetCurrentSequenceNo, seed a missing row with
 * InitSequenceNo when that read returns false, and advance it with UpdateSequenceNo, keeping all
 * of these steps in one transaction.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Membershop.Core.DataAccess.Goods
{
    /// <summary>
    /// BillNoHelper 数据访问层
    /// </summary>
    public class BillNoHelper : DAOBase
    {
        private static string Tb_Prefix = Config.DBConfig.Tb_Prefix;

        #region Sql语句定义
        private const string CODE_PATH = "DAL.BillNoHelper.";

        /// <summary>
        /// Stores the starting value exactly as given; this text does not check whether the pair
        /// already has a row.
        /// </summary>
        private string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "ChargeItem_BillSequenceNo(Shop_Code,Bill_Type,SequenceNo)VALUES(@Shop_Code,@Bill_Type,@SequenceNo)";
        /// <summary>
        /// Increments in the database itself, so 41 becomes 42 from the stored value rather than
        /// from one the caller read earlier.
        /// </summary>
        private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "ChargeItem_BillSequenceNo SET SequenceNo=SequenceNo+1 WHERE Shop_Code=@Shop_Code AND Bill_Type=@Bill_Type";
        private string SQL_GET_SEQUENCENO = "SELECT * FROM " + Tb_Prefix + "ChargeItem_BillSequenceNo WHERE Shop_Code=@Shop_Code AND Bill_Type=@Bill_Type";

        private SqlParameter[] parms;

        #endregion Sql语句定义


        #region 方法

        /// <summary>
        /// 初始化序列号
        /// </summary>
        public bool InitSequenceNo(string shopCode, string billType, int sequenceNo, SqlTransaction trans)
        {
            try
            {
                parms = new SqlParameter[]{
				  SQLHelper.MakeInParam("@Shop_Code",SqlDbType.VarChar,shopCode),
				  SQLHelper.MakeInParam("@Bill_Type",SqlDbType.VarChar,billType),
                  SQLHelper.MakeInParam("@SequenceNo", SqlDbType.Int, sequenceNo)
				};

                /*用于初始化序列号的函数*/
                int result = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, this.SQL_INSERT, parms);
                // Any inserted row counts as success.
                return (result > 0);
            }
            catch (Exception ex)
            {
                throw new System.Exception(CODE_PATH + "BillNoHelper.InitSequenceNo(...):" + ex.Message);
            }

        }

        /// <summary>
        /// 更新当前的序列号
        /// </summary>
        public bool UpdateSequenceNo(string shopCode, string billType, SqlTransaction trans)
        {
            try
            {
                parms = new SqlParameter[]{
				  SQLHelper.MakeInParam("@Shop_Code",SqlDbType.VarChar,shopCode),
				  SQLHelper.MakeInParam("@Bill_Type",SqlDbType.VarChar,billType)
				};

                /*用于更新序列号的SQL*/
                int result = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, this.SQL_UPDATE, parms);
                // False means no row exists yet for that shop and bill type, so nothing was
                // incremented.
                return (result > 0);
            }
            catch (Exception ex)
            {
                throw new System.Exception(CODE_PATH + "BillNoHelper.UpdateSequenceNo(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取当前的序列
        /// </summary>
        public bool GetCurrentSequenceNo(string shopCode, string billType, out int sequenceNo, SqlTransaction trans)
        {
            sequenceNo = 0;//初始化为0，如果要检索的记录不存在的话，那么返回0
            bool result = false;
            try
            {
                parms = new SqlParameter[]{
				  SQLHelper.MakeInParam("@Shop_Code",SqlDbType.VarChar,shopCode),
				  SQLHelper.MakeInParam("@Bill_Type",SqlDbType.VarChar,billType)
				};

                /*用于获取序列号的函数*/
                SqlDataReader dr = SQLHelper.ExecuteReader(trans, CommandType.Text, this.SQL_GET_SEQUENCENO, parms);
                // Only the first matching row is read; the bool result, not the value 0, is what
                // tells a caller that the pair has no row.
                if (dr.Read())
                {
                    sequenceNo = Convert.ToInt32(dr["SequenceNo"]);
                    result = true;
                }
                dr.Close();
                return result;
            }
            catch (Exception ex)
            {
                throw new System.Exception(CODE_PATH + "BillNoHelper.GetCurrentSequenceNo(...):" + ex.Message);
            }
        }
        #endregion  方法

    }

}
