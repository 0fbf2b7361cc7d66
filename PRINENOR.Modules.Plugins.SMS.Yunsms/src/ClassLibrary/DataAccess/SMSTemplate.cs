/*
 * Runs the SQL for the template table named DBConfig.Tb_Prefix followed by
 * SMS_Interface_Yunsms_SMSTemplates. Insert, Update and Delete turn an entity or key into
 * SqlParameters through GetParameters or GetKeyParameter, and report success as at least one
 * affected row. ExistsByID and GetEntity read one key with a data reader. The list methods splice
 * a caller-supplied filter into the SQL text after checking that it does not begin with WHERE or
 * AND; the paged variant hands the filter, sort and paging values to a stored procedure. Failures
 * inside a try are rethrown with a "DAL.SMSTemplate." prefix.
 */
#region Imports

using System;
using System.Data.SqlClient;
using System.Data;

using PRINENOR.FX.Core;
using PRINENOR.Utils;

using PRINENOR.Modules.Plugins.SMS.Yunsms.ClassLibrary.Config;
using PRINENOR.Modules.Plugins.SMS.Yunsms.ClassLibrary.Model;

#endregion
namespace PRINENOR.Modules.Plugins.SMS.Yunsms.ClassLibrary.DataAccess
{
    /// <summary>
    /// Inherits DAOBase, which supplies the ConnectionString used by the paged query and the count;
    /// the other methods use DBConfig.ConnectionString.
    /// </summary>
    public class SMSTemplate : DAOBase
    {
        #region 成员变量及构造方法
        private const string CODE_PATH = "DAL.SMSTemplate.";

        /// <summary>
        /// Static, so the prefix is copied from DBConfig once for the type; the SQL field
        /// initializers below run per instance but all read this copy.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;

        public SMSTemplate()
        {
        }
        #endregion

        #region 操作方法
        /// <summary>
        /// 添加业务对象数据
        /// </summary>
        /// <param name="entity">实体对象</param>
        /// <returns></returns>

        public bool Insert(SMSTemplateInfo entity)
        {
            try
            {
                // GetParameters supplies all four values that the placeholders in SQL_INSERT need.
                parms = GetParameters(entity);
                int count = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, System.Data.CommandType.Text, SQL_INSERT, parms);
                // A database error surfaces as the wrapped exception below, not as false.
                return count > 0;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "SMSTemplate.Insert(...):" + e.Message);
            }
        }

        /// <summary>
        /// 根据对象Key删除对象
        /// </summary>
        /// <param name="template_Key">模板ID</param>
        /// <returns></returns>
        public bool Delete(string template_Key)
        {
            try
            {
                // One parameter, @Template_Key, which is all that SQL_DELETE, SQL_GETENTITY and
                // SQL_EXISTS_BY_ID use.
                SqlParameter[] parameters = GetKeyParameter(template_Key);
                int count = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, System.Data.CommandType.Text, SQL_DELETE, parameters);
                // Zero affected rows, for example an unknown key, returns false.
                return count > 0;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "SMSTemplate.Delete(...):" + e.Message);
            }
        }

        /// <summary>
        /// 修改记录
        /// </summary>
        /// <param name="entity">实体对象</param>
        /// <returns></returns>
        public bool Update(SMSTemplateInfo entity)
        {
            try
            {
                parms = GetParameters(entity);
                // SQL_UPDATE matches on @Template_Key and also assigns it the same value, so the
                // key never changes and a key with no row gives false.
                int count = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, System.Data.CommandType.Text, SQL_UPDATE, parms);
                return count > 0;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "SMSTemplate.Update(...):" + e.Message);
            }
        }


        /// <summary>
        /// 验证对象是否存在
        /// </summary>
        /// <param name="template_Key">模板ID</param>
        /// <returns></returns>
        public bool ExistsByID(string template_Key)
        {
            // Stays false when the query returns no rows.
            bool result = false;
            try
            {
                SqlParameter[] parameters = GetKeyParameter(template_Key);
                // Only the presence of a row matters; no columns are read before the reader is
                // closed.
                SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, System.Data.CommandType.Text, SQL_EXISTS_BY_ID, parameters);
                if (reader.Read())
                {
                    result = true;
                }
                reader.Close();
                return result;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "SMSTemplate.ExistsByID(...):" + e.Message);
            }
        }

        /// <summary>
        /// 根据对象Key获取对象实例
        /// </summary>
        /// <param name="template_Key">模板ID</param>
        /// <returns></returns>
        public SMSTemplateInfo GetEntity(string template_Key)
        {
            // Created before the query, so a missing key returns this empty entity rather than
            // null.
            SMSTemplateInfo entity = new SMSTemplateInfo();
            try
            {
                SqlParameter[] parameters = GetKeyParameter(template_Key);
                SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, System.Data.CommandType.Text, SQL_GETENTITY, parameters);
                // Only the first matching row is read. ToString on a DBNull column gives an empty
                // string, so NULL values become "" here.
                if (reader.Read())
                {
                    entity.Template_Key = reader["Template_Key"].ToString();
                    entity.Template_Value = reader["Template_Value"].ToString();
                    entity.Template_Desc = reader["Template_Desc"].ToString();
                    entity.Template_ID = reader["Template_ID"].ToString();
                }
                reader.Close();
                return entity;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "SMSTemplate.GetEntity(...):" + e.Message);
            }
        }

        /// <summary>
        /// 获取对象数据列表
        /// </summary>
        /// <param name="sqlFilter">过滤条件</param>
        /// <param name="orderBy">排序</param>
        /// <returns></returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // A null filter is treated as no filter.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            // The check uses the trimmed upper-case text, so "where x=1" and " And x=1" are both
            // rejected. Because it compares only the leading letters, a filter that starts with a
            // column name beginning "And" or "Where" is rejected too.
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                // These checks run outside the try below, so their exceptions reach the caller
                // without the CODE_PATH prefix.
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            else if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            string sql = SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // The constant 1=1 lets the filter follow AND; e.g. "Template_ID='7'" gives
                // "SELECT * FROM ... WHERE 1=1 AND Template_ID='7'".
                sql += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                // orderBy is inserted as written, e.g. "Template_Key DESC".
                sql += " ORDER BY " + orderBy;
            }
            try
            {
                // Only the first table of the returned DataSet is used.
                return SQLHelper.ExecuteDataset(DBConfig.ConnectionString, System.Data.CommandType.Text, sql).Tables[0];
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "SMSTemplate.GetDataList(...):" + e.Message);
            }
        }

        /// <summary>
        /// 获取带分页的数据列表
        /// </summary>
        /// <param name="currPage">当前页数</param>
        /// <param name="pageSize">每页大小</param>
        /// <param name="sqlFilter">过滤条件</param>
        /// <param name="orderBy">排序</param>
        /// <returns></returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            else if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            // The procedure receives the full table name, the key column and the bare filter
            // without WHERE; orderBy is passed as given, with no check.
            SqlParameter[] parameters = {
				    SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix + "SMS_Interface_Yunsms_SMSTemplates"),
				    SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar, sqlFilter),
				    SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"Template_Key"),
				    SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
				    SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int, currPage),
				    SQLHelper.MakeInParam("@PageSize",SqlDbType.Int, pageSize)};
            try
            {
                // Uses the inherited ConnectionString rather than DBConfig.ConnectionString.
                return SQLHelper.ExecuteDataset(ConnectionString, System.Data.CommandType.StoredProcedure, PRO_GETLIST, parameters).Tables[0];
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "SMSTemplate.GetDataList(...):" + e.Message);
            }
        }

        /// <summary>
        /// 获取数据列表总数
        /// </summary>
        /// <param name="sqlFilter">过滤条件</param>
        /// <returns></returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Unlike in GetDataList, this validation sits inside the try, so its messages
                // arrive prefixed with CODE_PATH and the method name.
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                if (sqlFilterUpper.StartsWith("WHERE"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                }
                else if (sqlFilterUpper.StartsWith("AND"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                }
                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    // No 1=1 here; the filter follows WHERE directly, giving the same rows as
                    // GetDataList.
                    sqlFilter = "WHERE " + sqlFilter;
                }
                // With no filter the text is the COUNT(*) query plus a trailing space, which
                // counts every row.
                string sql = SQL_GETLIST_CNT + " " + sqlFilter;
                // COUNT(*) yields an int in SQL Server, which is the exact type this unboxing cast
                // requires.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, System.Data.CommandType.Text, sql);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "SMSTemplate.GetDataListCnt(...):" + e.Message);
            }
        }
        #endregion

        #region 参数和生成SQL语句
        /// <summary>
        /// Holds the parameters built by the latest Insert or Update call on this instance.
        /// </summary>
        private SqlParameter[] parms;

        /// <summary>
        /// 生成参数列表
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        private SqlParameter[] GetParameters(SMSTemplateInfo entity)
        {
            // All four values are sent as VarChar; the parameter names must match the @
            // placeholders in SQL_INSERT and SQL_UPDATE.
            SqlParameter[] parameters = {
				    SQLHelper.MakeInParam("@Template_Key",SqlDbType.VarChar,entity.Template_Key),
				    SQLHelper.MakeInParam("@Template_Value",SqlDbType.VarChar,entity.Template_Value),
				    SQLHelper.MakeInParam("@Template_Desc",SqlDbType.VarChar,entity.Template_Desc),
				    SQLHelper.MakeInParam("@Template_ID",SqlDbType.VarChar,entity.Template_ID)};
            return parameters;

        }

        /// <summary>
        /// 根据表中主键获取参数
        /// </summary>
        /// <param name="template_Key">模板ID</param>
        /// <returns></returns>
        private SqlParameter[] GetKeyParameter(string template_Key)
        {
            // A one-element array, so it can be passed wherever the SQLHelper calls take a
            // parameter list.
            SqlParameter[] parameters = {
				    SQLHelper.MakeInParam("@Template_Key",SqlDbType.VarChar,template_Key)};
            return parameters;
        }

        /// <summary>
        /// 添加业务对象数据SQL语句
        /// </summary>
        private string SQL_INSERT =
            "INSERT INTO " + Tb_Prefix + "SMS_Interface_Yunsms_SMSTemplates(Template_Key,Template_Value,Template_Desc,Template_ID)" +
            "VALUES(@Template_Key,@Template_Value,@Template_Desc,@Template_ID)";

        /// <summary>
        /// 根据对象Key删除对象SQL语句
        /// </summary>
        private string SQL_DELETE =
            "DELETE FROM " + Tb_Prefix + "SMS_Interface_Yunsms_SMSTemplates WHERE Template_Key=@Template_Key";

        /// <summary>
        /// 修改记录SQL语句
        /// </summary>
        private string SQL_UPDATE =
            "UPDATE " + Tb_Prefix + "SMS_Interface_Yunsms_SMSTemplates SET " +
                "Template_Key=@Template_Key," +
                "Template_Value=@Template_Value," +
                "Template_Desc=@Template_Desc," +
                "Template_ID=@Template_ID WHERE " +
            "Template_Key=@Template_Key";

        /// <summary>
        /// 根据对象Key获取对象实例SQL语句
        /// </summary>
        private string SQL_GETENTITY =
            "SELECT * FROM " + Tb_Prefix + "SMS_Interface_Yunsms_SMSTemplates WHERE Template_Key=@Template_Key";

        /// <summary>
        /// 验证对象是否存在[按Key]SQL语句
        /// </summary>
        private string SQL_EXISTS_BY_ID =
            "SELECT * FROM " + Tb_Prefix + "SMS_Interface_Yunsms_SMSTemplates WHERE Template_Key=@Template_Key";

        /// <summary>
        /// 验证对象是否存在[按名称]SQL语句
        /// </summary>
        private string SQL_EXISTS_BY_NAME =
            "SELECT * FROM " + Tb_Prefix + "SMS_Interface_Yunsms_SMSTemplates WHERE ";

        /// <summary>
        /// 获取对象数据列表SQL语句
        /// </summary>
        private string SQL_GETLIST =
            "SELECT * FROM " + Tb_Prefix + "SMS_Interface_Yunsms_SMSTemplates";

        /// <summary>
        /// 获取数据列表总数SQL语句
        /// </summary>
        private string SQL_GETLIST_CNT =
            "SELECT COUNT(*) FROM " + Tb_Prefix + "SMS_Interface_Yunsms_SMSTemplates";

        /// <summary>
        /// 获取带分页的数据列表存储过程名
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";
        #endregion
    }
}
