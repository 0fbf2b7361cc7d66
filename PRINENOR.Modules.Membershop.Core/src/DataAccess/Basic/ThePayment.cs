/*
 * Maps ThePaymentInfo entities to rows of the prefixed ThePayments table, which pairs a
 * PayOccasion_Code with a PayType_Code and carries an integer RID. PayType_Code is the lookup key
 * for delete, update, fetch and the existence check, and it is the key column given to the paging
 * stored procedure. All queries go through SQLHelper. Single-row reads are mapped by FillEntity,
 * and ConvertDataRowToEntity is offered for rows of the DataTables that the list methods return.
 * The list and count methods accept a filter fragment without a leading WHERE or AND, and database
 * errors are rethrown with a "DAL.ThePayment." prefix.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Modules.Membershop.Core.Models.Basic;
using PRINENOR.Modules.Membershop.Core.Models;

namespace PRINENOR.Modules.Membershop.Core.DataAccess.Basic
{
    /// <summary>
    /// Inherits DAOBase, whose ConnectionString member the paged list and the count use instead of
    /// DBConfig.ConnectionString.
    /// </summary>
    public class ThePayment : DAOBase
    {
        private const string CODE_PATH = "DAL.ThePayment.";
        /// <summary>
        /// Insert and Update overwrite this field on each call; the other methods declare locals
        /// that hide it.
        /// </summary>
        private SqlParameter[] parms;
        /// <summary>
        /// Read once at type initialization, before the instance SQL strings are built from it.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;
        #region SQL语句定义
        /// <summary>
        /// 插入记录SQL
        /// </summary>
        private string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "ThePayments(PayOccasion_Code,PayType_Code)VALUES(@PayOccasion_Code,@PayType_Code)";
        /// <summary>
        /// 删除记录SQL
        /// </summary>
        private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "ThePayments WHERE PayType_Code=@PayType_Code";

        /// <summary>
        /// 更新记录SQL
        /// </summary>
        private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "ThePayments SET PayOccasion_Code=@PayOccasion_Code,PayType_Code=@PayType_Code WHERE PayType_Code=@PayType_Code";

        /// <summary>
        /// 查询单个记录SQL
        /// </summary>
        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "ThePayments WHERE PayType_Code=@PayType_Code";

        /// <summary>
        /// 判断记录是否存在SQL(通过ID)
        /// </summary>
        private string SQL_EXISTS_BY_ID = "SELECT * FROM " + Tb_Prefix + "ThePayments WHERE PayType_Code=@PayType_Code";
        /// <summary>
        /// 判断记录是否存在SQL(通过标题)
        /// </summary>
        private string SQL_EXISTS_BY_NAME = "SELECT * FROM " + Tb_Prefix + "ThePayments WHERE ";

        /// <summary>
        /// 查询记录列表SQL
        /// </summary>
        private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "ThePayments";
        /// <summary>
        /// 查询记录列表记录数SQL
        /// </summary>
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "ThePayments";

        /// <summary>
        /// 查询记录列表TopX记录SQL
        /// </summary>
        private string SQL_GET_TOPX_LIST = "SELECT TOP {0} * FROM " + Tb_Prefix + "ThePayments";
        /// <summary>
        /// The same paging procedure name that the Shop class uses, so both classes rely on one
        /// pager that receives the table name as a parameter.
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";
        #endregion

        #region 增删改方法

        /// <summary>
        /// 插入一个记录
        /// </summary>
        public bool Insert(ThePaymentInfo entity)
        {
            try
            {
                parms = GetParameters(entity);
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_INSERT, parms);
                // True when the row was written; a database rejection arrives as the wrapped
                // exception instead of as false.
                return (result > 0 ? true : false);
            }
            catch (Exception ex)
            {
                // Only the inner message survives; the original exception is not attached as
                // InnerException.
                throw new Exception("DAL.ThePayment.Insert(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 删除记录
        /// </summary>
        public bool Delete(string payType_Code)
        {
            try
            {
                // The local array hides the parms field, so Delete leaves the field unchanged.
                SqlParameter[] parms = GetKeyParameter(payType_Code);
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);
                // The statement removes every row with that PayType_Code, so true does not say
                // whether one row or several were deleted; false means none had the code.
                return (result > 0 ? true : false);
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.ThePayment.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新一个记录
        /// </summary>
        public bool Update(ThePaymentInfo entity)
        {
            try
            {
                parms = GetParameters(entity);
                // The UPDATE sets PayType_Code to the same value it matches on, so only
                // PayOccasion_Code actually changes; false means no row had the code.
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
                return (result > 0 ? true : false);
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.ThePayment.Update(...):" + ex.Message);
            }
        }
        #endregion 增删改方法

        #region 查询方法
        /// <summary>
        /// 判断记录是否存在(通过ID)
        /// </summary>
        public bool ExistsByID(string payType_Code)
        {
            bool isExists = false;
            try
            {
                SqlParameter[] parms = GetKeyParameter(payType_Code);
                SqlDataReader sdr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms);
                // True as soon as one row comes back with the code; any further rows are not read.
                if (sdr.Read())
                {
                    isExists = true;
                }
                sdr.Close();
                return isExists;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.ThePayment.ExistsByID(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 通过用主键取得记录实体
        /// </summary>
        public ThePaymentInfo GetEntity(string payType_Code)
        {
            // Returned unfilled when no row matches, so a missing code yields an empty entity
            // rather than null.
            ThePaymentInfo entity = new ThePaymentInfo();
            try
            {
                SqlParameter[] parms = GetKeyParameter(payType_Code);
                SqlDataReader sdr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
                if (sdr.Read())
                {
                    // Only the first matching row is mapped.
                    FillEntity(entity, sdr);
                }
                sdr.Close();
                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.ThePayment.GetEntity(...):" + ex.Message);
            }
        }
        #endregion 查询方法

        #region 辅助方法
        /// <summary>
        /// 直接用读取器把记录内容装载到实体
        /// </summary>
        private void FillEntity(ThePaymentInfo entity, SqlDataReader dr)
        {
            // Convert.ToInt32 throws on a DBNull RID, whereas ConvertDataRowToEntity skips NULL
            // columns; the two ToString calls below turn NULL into "".
            entity.RID = System.Convert.ToInt32(dr["RID"]);
            entity.PayOccasion_Code = dr["PayOccasion_Code"].ToString();
            entity.PayType_Code = dr["PayType_Code"].ToString();
        }

        /// <summary>
        /// 获取记录列表的数据表(SqlFilter、OrderBy)
        /// </summary>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            // The checks use an upper-cased, trimmed copy, so a leading space or lower case does
            // not get a WHERE or AND past them.
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                // Thrown before the try, so callers see this message without the DAL prefix.
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            string strSql = SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // For example, sqlFilter "PayOccasion_Code='01'" with orderBy "RID DESC" gives
                // "SELECT * FROM <prefix>ThePayments WHERE 1=1 AND PayOccasion_Code='01' ORDER BY
                // RID DESC".
                strSql += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                strSql += " ORDER BY " + orderBy;
            }
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, strSql);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.ThePayment.GetDataList(...):" + ex.Message);
            }

        }
        /// <summary>
        /// 获取记录列表的数据表:用存储过程实现
        /// </summary>
        /// <param name="currPage"></param>
        /// <param name="pageSize"></param>
        /// <param name="sqlFilter"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            // The filter and order go to the stored procedure as values, with PayType_Code named
            // as the key column; page index and size are forwarded unchanged, so their valid
            // ranges are set by that procedure.
            SqlParameter[] parms = new SqlParameter[] 
            {
                            SQLHelper.MakeInParam("@TableName", SqlDbType.VarChar, Tb_Prefix + "ThePayments")
                            , SQLHelper.MakeInParam("@SqlFilter", SqlDbType.VarChar, sqlFilter)
                            , SQLHelper.MakeInParam("@KeyFieldName", SqlDbType.VarChar, "PayType_Code")
                            , SQLHelper.MakeInParam("@OrderBy", SqlDbType.VarChar, orderBy)
                            , SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int, currPage)
                            , SQLHelper.MakeInParam("@PageSize", SqlDbType.Int, pageSize)
             };
            try
            {
                // Uses the inherited ConnectionString instead of DBConfig.ConnectionString, which
                // the unpaged list uses.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.ThePayment.GetDataList(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 获取记录列表的记录数量(SqlFilter)
        /// </summary>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // The validation runs inside the try, so these errors come back wrapped with the
                // DAL prefix, unlike in GetDataList.
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                if (sqlFilterUpper.StartsWith("WHERE"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                }
                if (sqlFilterUpper.StartsWith("AND"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                }
                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    sqlFilter = "WHERE " + sqlFilter;
                }
                // With filter "PayType_Code='A'" this builds "SELECT COUNT(*) FROM
                // <prefix>ThePayments WHERE PayType_Code='A'"; an empty filter leaves only a
                // trailing space.
                string strSql = SQL_GETLIST_CNT + " " + sqlFilter;
                // COUNT(*) returns an int in SQL Server, so the unboxing cast to int matches.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, strSql);
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.ThePayment.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取记录列表的TOPX数据表(TopNum、SqlFilter、OrderBy)
        /// </summary>
        public DataTable GetTopXDataList(int topNum, string sqlFilter, string orderBy)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            // A topNum of 5 gives "SELECT TOP 5 * FROM <prefix>ThePayments", and 0 gives an empty
            // table; the filter and order are appended after this, and TOP keeps the first rows in
            // that order.
            string strSql = string.Format(SQL_GET_TOPX_LIST, topNum.ToString());
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                strSql += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                strSql += " ORDER BY " + orderBy;
            }
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, strSql);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.ThePayment.GetTopXDataList(...):" + ex.Message);
            }

        }



        // 生成一组参数
        private SqlParameter[] GetParameters(ThePaymentInfo entity)
        {
            // Named parameters for Insert and Update, built from the entity's fields.
            return new SqlParameter[] 
            {
                              SQLHelper.MakeInParam("@RID",SqlDbType.Int,entity.RID)
                            , SQLHelper.MakeInParam("@PayOccasion_Code",SqlDbType.VarChar,entity.PayOccasion_Code)
                            , SQLHelper.MakeInParam("@PayType_Code",SqlDbType.VarChar,entity.PayType_Code)
            };
        }

        // 生成键参数
        private SqlParameter[] GetKeyParameter(string payType_Code)
        {
            // Single @PayType_Code parameter shared by Delete, ExistsByID and GetEntity.
            return new SqlParameter[] { 
                             SQLHelper.MakeInParam("@PayType_Code", SqlDbType.VarChar, payType_Code)
            };
        }
        /// <summary>
        /// 把读取行转换为实体
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        public ThePaymentInfo ConvertDataRowToEntity(System.Data.DataRow row)
        {
            // Each column is checked for DBNull, so NULL values leave the entity's defaults in
            // place; the DataRow indexer throws when a column is missing, so the row must come
            // from a table that has all three columns, such as a SELECT * result.
            ThePaymentInfo entity = new ThePaymentInfo();
            if (row["RID"] != System.DBNull.Value)
                entity.RID = System.Convert.ToInt32(row["RID"]);
            if (row["PayOccasion_Code"] != System.DBNull.Value)
                entity.PayOccasion_Code = row["PayOccasion_Code"].ToString();
            if (row["PayType_Code"] != System.DBNull.Value)
                entity.PayType_Code = row["PayType_Code"].ToString();
            return entity;
        }
        #endregion 辅助方法
    }
}
