/*
 * Reads and writes rows of the prefixed Operator_Login_Logs table on SQL Server through SQLHelper,
 * as one part of the partial class OperatorLoginLog. Insert calls the stored procedure
 * sp_Operator_Login_Logs_Insert. Delete, update, existence checks and single-row reads run text
 * SQL built from DBConfig.Tb_Prefix. The list reads either splice a caller's filter into SELECT
 * text or hand it to the paging procedure. GetParameters builds the column parameters without
 * @RID, so Update appends @RID itself and GetKeyParameter supplies it alone. The field parms is
 * written only by Update and read only by the unpaged GetDataList. Failures are rethrown as new
 * Exceptions that carry only a CODE_PATH-prefixed message.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.FX.Core.Config;
using PRINENOR.FX.Log.Model;

namespace PRINENOR.FX.Log.DataAccess
{
    /// <summary>
    /// OperatorLoginLog 数据访问
    /// </summary>
    public partial class OperatorLoginLog : DAOBase
    {
        /// <summary>
        /// Static, so it is read once when the type is first used. The SQL strings below are built
        /// from it on each construction, and a later change to DBConfig.Tb_Prefix does not reach
        /// them.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;
        #region SQL定义
		private string SQL_INSERT = string.Concat("INSERT INTO ", Tb_Prefix, "Operator_Login_Logs(Operator_Code,Operator_Name,Login_DateTime,Login_IP,Login_System,Login_Shop_Code,Login_Shop_Name)VALUES(@Operator_Code,@Operator_Name,@Login_DateTime,@Login_IP,@Login_System,@Login_Shop_Code,@Login_Shop_Name);SELECT SCOPE_IDENTITY() AS ID");
		private string SQL_DELETE = string.Concat("DELETE FROM ", Tb_Prefix, "Operator_Login_Logs WHERE RID=@RID");
		private string SQL_UPDATE = string.Concat("UPDATE ", Tb_Prefix, "Operator_Login_Logs SET RID=@RID,Operator_Code=@Operator_Code,Operator_Name=@Operator_Name,Login_DateTime=@Login_DateTime,Login_IP=@Login_IP,Login_System=@Login_System,Login_Shop_Code=@Login_Shop_Code,Login_Shop_Name=@Login_Shop_Name WHERE RID=@RID");
		private string SQL_GETENTITY = string.Concat("SELECT * FROM ", Tb_Prefix, "Operator_Login_Logs WHERE RID=@RID");
		/// <summary>
		/// Same text as SQL_GETENTITY. ExistsByID only asks whether a first row exists, and the
		/// fetched values are never read.
		/// </summary>
		private string SQL_EXISTS_BY_ID = string.Concat("SELECT * FROM ", Tb_Prefix, "Operator_Login_Logs WHERE RID=@RID");
		private string SQL_EXISTS_BY_NAME = string.Concat("SELECT * FROM ", Tb_Prefix, "Operator_Login_Logs WHERE Operator_Name=@Operator_Name");
		private string SQL_GETLIST = string.Concat("SELECT * FROM ", Tb_Prefix, "Operator_Login_Logs");
		private string SQL_GETLIST_CNT = string.Concat("SELECT COUNT(*) FROM ", Tb_Prefix, "Operator_Login_Logs");
        /// <summary>
        /// Stored procedure used by the paged GetDataList. Its name carries the same prefix as the
        /// table, so the procedure must exist under that prefix.
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";
        #endregion

        /// <summary>
        /// Starts every wrapped exception message. For Delete the message reads
        /// PRINENOR.FX.Log.DataAccess.OperatorLoginLog.OperatorLoginLog.Delete(...): followed by
        /// the inner message.
        /// </summary>
        private const string CODE_PATH = "PRINENOR.FX.Log.DataAccess.OperatorLoginLog.";
        /// <summary>
        /// Assigned only by Update and read by the unpaged GetDataList. Every other method uses a
        /// local named parms that hides this field.
        /// </summary>
        private SqlParameter[] parms;

        /// <summary>
        /// 新增操作员登录日志
        /// </summary>
        /// <param name="entity"> OperatorLoginLogInfo Object </param>
        /// <param name="loginID">新增的登录日志ID</param>
        /// <returns>是否成功</returns>
        public bool Insert(OperatorLoginLogInfo entity, out int loginID)
        {
            // An out parameter must be assigned on every path. Setting it first satisfies that
            // before any call can throw.
            loginID = 0;
            try
            {
                // This local hides the field, so Insert leaves the shared array as it was. The
                // array holds @Operator_ID and the column values but no @RID, so the procedure
                // must declare each of these names.
                SqlParameter[] parms = GetParameters(entity);
                
                // The unboxing cast requires the procedure's first column of its first row to be a
                // SQL int. A decimal or a null result throws, and the catch below wraps that
                // failure.
                loginID =(int) SQLHelper.ExecuteScalar(DBConfig.ConnectionString,CommandType.StoredProcedure, "sp_Operator_Login_Logs_Insert", parms);
                // Success is reported whenever no exception occurred; the new ID is whatever the
                // procedure returned.
                return true;
            }
            catch (Exception ex)
            {
                // Only the inner message is kept. The original exception is not attached, so its
                // type and stack trace do not reach callers.
                throw new Exception(CODE_PATH + "OperatorLoginLog.Insert(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据RID删除操作员登录日志
        /// </summary>
        /// <param name="rID">操作员登录日志ID</param>
        /// <returns>是否成功</returns>
        public bool Delete(int rID)
        {
            try
            {
                SqlParameter[] parms = this.GetKeyParameter(rID);
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, System.Data.CommandType.Text, SQL_DELETE, parms);
                // More than zero rows deleted means success. An RID that matches nothing returns
                // false without throwing.
                return result > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OperatorLoginLog.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新操作员登录日志
        /// </summary>
        /// <param name="entity"> OperatorLoginLogInfo Object </param>
        /// <returns>是否成功</returns>
        public bool Update(OperatorLoginLogInfo entity)
        {
            try
            {
                parms = GetParameters(entity);
                // GetParameters creates no @RID, so the array is grown by one and @RID goes last.
                // Array.Resize copies into a new array and reassigns the field. For example, the 8
                // column parameters become 9, with @RID at index 8; @Operator_ID stays in the
                // array although SQL_UPDATE does not reference it.
                Array.Resize(ref parms, parms.Length + 1);
                parms[parms.Length - 1] = SQLHelper.MakeInParam("@RID", System.Data.SqlDbType.Int, entity.RID);
                // Returns false when no row has entity.RID.
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, System.Data.CommandType.Text, SQL_UPDATE, parms);
                return result > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OperatorLoginLog.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据RID判断操作员登录日志是否存在
        /// </summary>
        /// <param name="rID">操作员登录日志ID</param>
        /// <returns>是否存在</returns>
        public bool ExistsByID(int rID)
        {
            bool bResult = false;
            try
            {
                SqlParameter[] parms = this.GetKeyParameter(rID);
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, System.Data.CommandType.Text, SQL_EXISTS_BY_ID, parms);
                // Read() is true when at least one row matches; the row's values are not used.
                if (dr.Read())
                    bResult = true;
                dr.Close();
                return bResult;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OperatorLoginLog.ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据操作员姓名判断操作员登录日志是否存在
        /// </summary>
        /// <param name="operator_Name">操作员姓名</param>
        /// <returns>是否存在</returns>
        public bool ExistsByName(string operator_Name)
        {
            bool bResult = false;
            try
            {
                // Built inside the try, so a failure while creating the parameter is wrapped with
                // CODE_PATH like query failures.
                SqlParameter[] parms = {
                    SQLHelper.MakeInParam("@Operator_Name", System.Data.SqlDbType.VarChar, operator_Name)                                 
                };
                // Compares names by equality through the parameter, so a single log row for that
                // operator name makes the result true.
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, System.Data.CommandType.Text, SQL_EXISTS_BY_NAME, parms);
                if (dr.Read())
                    bResult = true;
                dr.Close();
                return bResult;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OperatorLoginLog.ExistsByName(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据RID获取操作员登录日志信息
        /// </summary>
        /// <param name="rID">操作员登录日志ID</param>
        /// <returns>操作员登录日志信息</returns>
        public OperatorLoginLogInfo GetEntity(int rID)
        {
            // Created before the query, so an unknown RID returns this unfilled entity rather than
            // null. RID then keeps the value a new OperatorLoginLogInfo has.
            OperatorLoginLogInfo entity = new OperatorLoginLogInfo();
            try
            {
                SqlParameter[] parms = this.GetKeyParameter(rID);
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, System.Data.CommandType.Text, SQL_GETENTITY, parms);
                if (dr.Read())
                {
                    // Convert.ToInt32 and Convert.ToDateTime throw on DBNull. ToString on a DBNull
                    // column returns an empty string, so null text columns arrive as empty
                    // strings.
                    entity.RID = Convert.ToInt32(dr["RID"]);
                    entity.Operator_Code = dr["Operator_Code"].ToString();
                    entity.Operator_Name = dr["Operator_Name"].ToString();
                    entity.Login_DateTime = Convert.ToDateTime(dr["Login_DateTime"]);
                    entity.Login_IP = dr["Login_IP"].ToString();
                    entity.Login_System = dr["Login_System"].ToString();
                    entity.Login_Shop_Code = dr["Login_Shop_Code"].ToString();
                    entity.Login_Shop_Name = dr["Login_Shop_Name"].ToString();
                }
                dr.Close();

                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OperatorLoginLog.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取操作员登录日志数据表
        /// </summary>
        /// <param name="sqlFilter">过滤条件</param>
        /// <param name="orderBy">排序方式</param>
        /// <returns>包含符合条件的行集DataTable</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            // The trimmed, upper-cased copy is only for the prefix checks, so "  And x" is refused
            // too. The untouched original is what gets appended to the SQL.
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            string StrSQL = SQL_GETLIST;

            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // The filter follows a fixed WHERE 1=1 AND, so it must be a bare condition. For
                // example, Login_System='POS' with orderBy RID DESC gives SELECT * FROM
                // {prefix}Operator_Login_Logs WHERE 1=1 AND Login_System='POS' ORDER BY RID DESC.
                StrSQL += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                StrSQL += " ORDER BY " + orderBy;
            }
            try
            {
                // Passes the field parms, which holds the array from the last Update on this
                // instance, or null if Update never ran. The built text has no placeholders.
                return SQLHelper.ExecuteDataset(DBConfig.ConnectionString, System.Data.CommandType.Text, StrSQL, parms).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OperatorLoginLog.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取操作员登录日志数据表
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="sqlFilter">过滤条件</param>
        /// <param name="orderBy">排序方式</param>
        /// <returns>包含符合条件的行集DataTable</returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            // Same prefix checks as the unpaged overload. The filter then travels to the paging
            // procedure as @SqlFilter instead of being spliced here.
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

            // Names must match the paging procedure's parameters. RID is given as the key column
            // name, and currPage and pageSize pass through unchanged, so the procedure defines
            // their numbering base.
            SqlParameter[] parms = {
                                      SQLHelper.MakeInParam("@TableName", System.Data.SqlDbType.VarChar, Tb_Prefix + "Operator_Login_Logs"),
                                      SQLHelper.MakeInParam("@SqlFilter", System.Data.SqlDbType.VarChar, sqlFilter),
                                      SQLHelper.MakeInParam("@KeyFieldName", System.Data.SqlDbType.VarChar, "RID"),
                                      SQLHelper.MakeInParam("@OrderBy", System.Data.SqlDbType.VarChar, orderBy),
                                      SQLHelper.MakeInParam("@PageIndex", System.Data.SqlDbType.Int,currPage),
                                      SQLHelper.MakeInParam("@PageSize", System.Data.SqlDbType.Int, pageSize)
                                  };
            try
            {
                // Uses base.ConnectionString from DAOBase, while the non-list methods here use
                // DBConfig.ConnectionString.
                return SQLHelper.ExecuteDataset(base.ConnectionString, System.Data.CommandType.StoredProcedure, PRO_GETLIST, parms).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OperatorLoginLog.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取操作员登录日志数据行数
        /// </summary>
        /// <param name="sqlFilter">过滤条件</param>
        /// <returns>操作员登录日志数据行数</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            // The filter checks throw inside this try, so a rejected filter reaches the caller
            // wrapped with CODE_PATH, unlike in the GetDataList overloads.
            try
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

                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    // The filter follows WHERE directly, without 1=1 AND. Operator_Name='Li' gives
                    // SELECT COUNT(*) FROM {prefix}Operator_Login_Logs WHERE Operator_Name='Li'.
                    // An empty filter leaves only a trailing space.
                    sqlFilter = "WHERE " + sqlFilter;
                }
                string StrSQL = SQL_GETLIST_CNT + " " + sqlFilter;
                // SQL Server types COUNT(*) as int, so the unboxing cast matches.
                return (int)SQLHelper.ExecuteScalar(base.ConnectionString, System.Data.CommandType.Text, StrSQL);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OperatorLoginLog.GetDataListCnt(...):" + ex.Message);
            }
        }

        #region "获取参数集合"

        /// <summary>
        /// 获取参数集合
        /// </summary>
        /// <param name="entity">数据对象</param>
        /// <returns>参数集合</returns>
        private SqlParameter[] GetParameters(OperatorLoginLogInfo entity)
        {
            // Holds @Operator_ID and the seven logged columns but no @RID. Login_IP is typed
            // NVarChar while the other text values are VarChar. Insert sends this array to the
            // procedure unchanged, and Update appends @RID to it.
            SqlParameter[] parms = {
                                         SQLHelper.MakeInParam("@Operator_ID", System.Data.SqlDbType.Int, entity.Operator_ID),
                                         SQLHelper.MakeInParam("@Operator_Code", System.Data.SqlDbType.VarChar, entity.Operator_Code),
                                         SQLHelper.MakeInParam("@Operator_Name", System.Data.SqlDbType.VarChar, entity.Operator_Name),
                                         SQLHelper.MakeInParam("@Login_DateTime", System.Data.SqlDbType.DateTime, entity.Login_DateTime),
                                         SQLHelper.MakeInParam("@Login_IP", System.Data.SqlDbType.NVarChar, entity.Login_IP),
                                         SQLHelper.MakeInParam("@Login_System", System.Data.SqlDbType.VarChar, entity.Login_System),
                                         SQLHelper.MakeInParam("@Login_Shop_Code", System.Data.SqlDbType.VarChar, entity.Login_Shop_Code),
                                         SQLHelper.MakeInParam("@Login_Shop_Name", System.Data.SqlDbType.VarChar, entity.Login_Shop_Name),
                                  };

            return parms;
        }

        /// <summary>
        /// 获取主键参数集合
        /// </summary>
        /// <param name="rID">操作员登录日志ID</param>
        /// <returns>参数集合</returns>
        private SqlParameter[] GetKeyParameter(int rID)
        {
            // Single-parameter array for Delete, ExistsByID and GetEntity, whose statements filter
            // on RID alone.
            SqlParameter[] parms = {
                                        SQLHelper.MakeInParam("@RID", System.Data.SqlDbType.Int, rID)
                                   };
            return parms;
        }

        #endregion
    }
}
