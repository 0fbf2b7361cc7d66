/*
 * Data access for the operator action log table, whose name is DBConfig.Tb_Prefix followed by
 * Operator_Act_Logs. Single-row calls (Insert, Update, Delete, ExistsByID, ExistsByName,
 * GetEntity) run fixed parameterised SQL through SQLHelper on DBConfig.ConnectionString. The list
 * calls append the caller's filter and sort text to a SELECT, or hand them to a paging stored
 * procedure. Failures inside the try blocks are rethrown as a plain Exception prefixed with
 * CODE_PATH and the method name; the business OperatorActLog adds its own prefix and the
 * DataTable-to-entity mapping.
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
    /// OperatorActLog 数据访问
    /// </summary>
    public class OperatorActLog : DAOBase
    {
        private const string CODE_PATH = "PRINENOR.FX.Log.DataAccess.OperatorActLog.";

        private string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "Operator_Act_Logs(Login_ID,SystemName,Act_Summary,Act_Detail,Act_DateTime,Act_IP,Act_Type,Operator_Code,Operator_Name)" +
                                                "VALUES(@Login_ID,@SystemName,@Act_Summary,@Act_Detail,@Act_DateTime,@Act_IP,@Act_Type,@Operator_Code,@Operator_Name)";
        private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "Operator_Act_Logs WHERE RID=@RID";
        private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "Operator_Act_Logs SET RID=@RID,Login_ID=@Login_ID,SystemName=@SystemName,Act_Summary=@Act_Summary,Act_Detail=@Act_Detail,Act_DateTime=@Act_DateTime,Act_IP=@Act_IP,Act_Type=@Act_Type,Operator_Code=@Operator_Code,Operator_Name=@Operator_Name WHERE RID=@RID";
        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "Operator_Act_Logs WHERE RID=@RID";
        /// <summary>
        /// Same text as SQL_GETENTITY; ExistsByID only checks whether a first row comes back.
        /// </summary>
        private string SQL_EXISTS_BY_ID = "SELECT * FROM " + Tb_Prefix + "Operator_Act_Logs WHERE RID=@RID";
        private string SQL_EXISTS_BY_NAME = "SELECT * FROM " + Tb_Prefix + "Operator_Act_Logs WHERE SystemName=@SystemName";
        private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "Operator_Act_Logs";
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "Operator_Act_Logs";
        private static string Tb_Prefix = DBConfig.Tb_Prefix;
        /// <summary>
        /// Name of the paging stored procedure, also prefixed with Tb_Prefix.
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";
        /// <summary>
        /// Set by Insert and Update to the parameters they build, and kept afterwards; the methods
        /// that declare their own local parms leave it untouched.
        /// </summary>
        private SqlParameter[] parms;

        /// <summary>
        /// 新增操作员操作日志
        /// </summary>
        /// <param name="entity"> OperatorActLogInfo Object </param>
        /// <returns>是否成功</returns>
        public bool Insert(OperatorActLogInfo entity)
        {
            try
            {
                parms = GetParameters(entity);
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, System.Data.CommandType.Text, SQL_INSERT, parms);
                // Success means at least one row was affected; zero rows gives false without an
                // exception.
                return result > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OperatorActLog.Insert(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据RID删除操作员操作日志
        /// </summary>
        /// <param name="rID">操作员操作日志ID</param>
        /// <returns>是否成功</returns>
        public bool Delete(int rID)
        {
            try
            {
                // A local array that shadows the parms field, so Delete leaves the shared field as
                // it was.
                SqlParameter[] parms = this.GetKeyParameter(rID);
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, System.Data.CommandType.Text, SQL_DELETE, parms);
                return result > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OperatorActLog.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新操作员操作日志
        /// </summary>
        /// <param name="entity"> OperatorActLogInfo Object </param>
        /// <returns>是否成功</returns>
        public bool Update(OperatorActLogInfo entity)
        {
            try
            {
                parms = GetParameters(entity);
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, System.Data.CommandType.Text, SQL_UPDATE, parms);
                return result > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OperatorActLog.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据RID判断操作员操作日志是否存在
        /// </summary>
        /// <param name="rID">操作员操作日志ID</param>
        /// <returns>是否存在</returns>
        public bool ExistsByID(int rID)
        {
            bool bResult = false;
            try
            {
                SqlParameter[] parms = this.GetKeyParameter(rID);
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, System.Data.CommandType.Text, SQL_EXISTS_BY_ID, parms);
                // Only the first row is read: one match is enough for true, and an empty result
                // leaves false.
                if (dr.Read())
                    bResult = true;
                dr.Close();
                return bResult;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OperatorActLog.ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据功能模块名称判断操作员操作日志是否存在
        /// </summary>
        /// <param name="systemName">功能模块名称</param>
        /// <returns>是否存在</returns>
        public bool ExistsByName(string systemName)
        {
            bool bResult = false;
            try
            {
                // Typed as VarChar, so the name is sent and compared as a non-Unicode string.
                SqlParameter[] parms = {
                    SQLHelper.MakeInParam("@SystemName", System.Data.SqlDbType.VarChar, systemName)                                 
                };
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, System.Data.CommandType.Text, SQL_EXISTS_BY_NAME, parms);
                if (dr.Read())
                    bResult = true;
                dr.Close();
                return bResult;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OperatorActLog.ExistsByName(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据RID获取操作员操作日志信息
        /// </summary>
        /// <param name="rID">操作员操作日志ID</param>
        /// <returns>操作员操作日志信息</returns>
        public OperatorActLogInfo GetEntity(int rID)
        {
            OperatorActLogInfo entity = new OperatorActLogInfo();
            try
            {
                SqlParameter[] parms = this.GetKeyParameter(rID);
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, System.Data.CommandType.Text, SQL_GETENTITY, parms);
                // With no match, the method still returns the new entity made above, with every
                // property at its default, never null.
                if (dr.Read())
                {
                    // These conversions do not check for DBNull: Convert.ToInt32 and
                    // Convert.ToDateTime throw InvalidCastException on a NULL Login_ID or
                    // Act_DateTime, while a NULL text column becomes an empty string through
                    // ToString.
                    entity.RID = Convert.ToInt32(dr["RID"]);
                    entity.Login_ID = Convert.ToInt32(dr["Login_ID"]);
                    entity.SystemName = dr["SystemName"].ToString();
                    entity.Act_Summary = dr["Act_Summary"].ToString();
                    entity.Act_Detail = dr["Act_Detail"].ToString();
                    entity.Act_DateTime = Convert.ToDateTime(dr["Act_DateTime"]);
                    entity.Act_IP = dr["Act_IP"].ToString();
                    entity.Act_Type = dr["Act_Type"].ToString();
                    entity.Operator_Code = dr["Operator_Code"].ToString();
                    entity.Operator_Name = dr["Operator_Name"].ToString();
                }
                dr.Close();

                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OperatorActLog.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取操作员操作日志数据表
        /// </summary>
        /// <param name="sqlFilter">过滤条件</param>
        /// <param name="orderBy">排序方式</param>
        /// <returns>包含符合条件的行集DataTable</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // A null filter becomes empty so the checks below need no null test.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            // The filter must be a bare condition because WHERE 1=1 AND is added below. The test
            // runs on upper-cased, trimmed text, so " where x=1" and "And x=1" are rejected, as is
            // any filter whose first word merely begins with those letters. These throws sit
            // outside the try, so their messages carry no CODE_PATH prefix.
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
                // Example: filter Act_Type='Login' with orderBy Act_DateTime DESC gives SELECT *
                // FROM <prefix>Operator_Act_Logs WHERE 1=1 AND Act_Type='Login' ORDER BY
                // Act_DateTime DESC; both strings are inserted exactly as written.
                StrSQL += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                StrSQL += " ORDER BY " + orderBy;
            }
            try
            {
                // Tables[0] is the single result set the SELECT produces.
                return SQLHelper.ExecuteDataset(DBConfig.ConnectionString, System.Data.CommandType.Text, StrSQL, parms).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OperatorActLog.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取操作员操作日志数据表
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="sqlFilter">过滤条件</param>
        /// <param name="orderBy">排序方式</param>
        /// <returns>包含符合条件的行集DataTable</returns>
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

            // Filter and sort go to the stored procedure as text, together with the table name,
            // RID as the key column and the page values; how pages are numbered is decided by that
            // procedure.
            SqlParameter[] parms = {
                                      SQLHelper.MakeInParam("@TableName", System.Data.SqlDbType.VarChar, Tb_Prefix + "Operator_Act_Logs"),
                                      SQLHelper.MakeInParam("@SqlFilter", System.Data.SqlDbType.VarChar, sqlFilter),
                                      SQLHelper.MakeInParam("@KeyFieldName", System.Data.SqlDbType.VarChar, "RID"),
                                      SQLHelper.MakeInParam("@OrderBy", System.Data.SqlDbType.VarChar, orderBy),
                                      SQLHelper.MakeInParam("@PageIndex", System.Data.SqlDbType.Int,currPage),
                                      SQLHelper.MakeInParam("@PageSize", System.Data.SqlDbType.Int, pageSize)
                                  };
            try
            {
                // Reads the connection string from the DAOBase base class rather than from
                // DBConfig, unlike the single-row methods.
                return SQLHelper.ExecuteDataset(base.ConnectionString, System.Data.CommandType.StoredProcedure, PRO_GETLIST, parms).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OperatorActLog.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取操作员操作日志数据行数
        /// </summary>
        /// <param name="sqlFilter">过滤条件</param>
        /// <returns>操作员操作日志数据行数</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                // Same bare-condition rule as GetDataList, but these checks run inside the try, so
                // a rejection reaches the caller prefixed with CODE_PATH.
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
                // Example: filter Login_ID=5 gives SELECT COUNT(*) FROM <prefix>Operator_Act_Logs
                // WHERE Login_ID=5; an empty filter leaves only a trailing space, which SQL Server
                // ignores.
                string StrSQL = SQL_GETLIST_CNT + " " + sqlFilter;
                // COUNT(*) returns a SQL int, so the unboxing cast to int holds.
                return (int)SQLHelper.ExecuteScalar(base.ConnectionString, System.Data.CommandType.Text, StrSQL);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OperatorActLog.GetDataListCnt(...):" + ex.Message);
            }
        }

        #region "获取参数集合"

        /// <summary>
        /// 获取参数集合
        /// </summary>
        /// <param name="entity">数据对象</param>
        /// <returns>参数集合</returns>
        private SqlParameter[] GetParameters(OperatorActLogInfo entity)
        {
            // One parameter per column, @RID included, so the same set serves both INSERT and
            // UPDATE; Act_IP is sent as NVarChar, the other text columns as VarChar.
            SqlParameter[] parms = {
                                         SQLHelper.MakeInParam("@RID", System.Data.SqlDbType.Int, entity.RID),
                                         SQLHelper.MakeInParam("@Login_ID", System.Data.SqlDbType.Int, entity.Login_ID),
                                         SQLHelper.MakeInParam("@SystemName", System.Data.SqlDbType.VarChar, entity.SystemName),
                                         SQLHelper.MakeInParam("@Act_Summary", System.Data.SqlDbType.VarChar, entity.Act_Summary),
                                         SQLHelper.MakeInParam("@Act_Detail", System.Data.SqlDbType.VarChar, entity.Act_Detail),
                                         SQLHelper.MakeInParam("@Act_DateTime", System.Data.SqlDbType.DateTime, entity.Act_DateTime),
                                         SQLHelper.MakeInParam("@Act_IP", System.Data.SqlDbType.NVarChar, entity.Act_IP),
                                         SQLHelper.MakeInParam("@Act_Type", System.Data.SqlDbType.VarChar, entity.Act_Type),
                                         SQLHelper.MakeInParam("@Operator_Code", System.Data.SqlDbType.VarChar, entity.Operator_Code),
                                         SQLHelper.MakeInParam("@Operator_Name", System.Data.SqlDbType.VarChar, entity.Operator_Name)
                                  };

            return parms;
        }

        /// <summary>
        /// 获取主键参数集合
        /// </summary>
        /// <param name="rID">操作员操作日志ID</param>
        /// <returns>参数集合</returns>
        private SqlParameter[] GetKeyParameter(int rID)
        {
            // A single @RID parameter, shared by Delete, ExistsByID and GetEntity.
            SqlParameter[] parms = {
                                        SQLHelper.MakeInParam("@RID", System.Data.SqlDbType.Int, rID)
                                   };
            return parms;
        }

        #endregion
    }
}
