/*
 * Reads and writes rows of the prefixed SMS_Interface_Chuanglan_SMSTemplates table, keyed by
 * Template_Key, through SQLHelper. Insert and Update turn an SMSTemplateInfo into four parameters
 * with GetParameters. Delete, ExistsByID and GetEntity send only the key, built by
 * GetKeyParameter, and each runs one of the SQL string fields composed from Tb_Prefix when the
 * instance is created. The two GetDataList overloads and GetDataListCnt take raw filter and
 * order-by text and check only how the filter begins. They then either append that text to the
 * query or hand it to a paging stored procedure. Every public method rethrows a failure as a new
 * Exception whose message is prefixed with CODE_PATH and the method name.
 */
using System;
using System.Data;
using PRINENOR.Utils;
using PRINENOR.Modules.Plugins.SMS.Chuanglan.ClassLibrary.Model;
using System.Data.SqlClient;
using PRINENOR.Modules.Plugins.SMS.Chuanglan.ClassLibrary.Config;

namespace PRINENOR.Modules.Plugins.SMS.Chuanglan.ClassLibrary.DataAccess
{
    /// <summary>
    /// 模板信息表：data access。
    /// </summary>
    public class SMSTemplate : DAOBase
    {
        /// <summary>
        /// 代码路径名(消息消息打印用)
        /// </summary>
        const string CODE_PATH = "DAL.SMSTemplate.";

        /// <summary>
        /// 表名前缀
        /// </summary>
        static string Tb_Prefix = DBConfig.Tb_Prefix;

        /// <summary>
        /// Sql参数数组
        /// </summary>
        SqlParameter[] parms;

        /// <summary>
        /// 新增一条记录
        /// </summary>
        /// <param name="entity">实体对象</param>
        public bool Insert(SMSTemplateInfo entity)
        {
            try
            {
                // The parameters are stored in the instance field parms rather than a local, and
                // that same field is what the next line passes to the command.
                this.parms = this.GetParameters(entity);
                // ExecuteNonQuery reports how many rows were written; a database error such as a
                // constraint violation surfaces as an exception caught below, not as false.
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, this.SQL_INSERT, parms);
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                // Only the message of the original exception is kept, so callers see text like
                // "DAL.SMSTemplate.SMSTemplate.Insert(...):" followed by the database's message.
                throw new Exception(CODE_PATH + "SMSTemplate.Insert(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 删除一条记录
        /// </summary>
        /// <param name="template_Key">参数名</param>
        public bool Delete(string template_Key)
        {
            try
            {
                // Delete builds its one-parameter array in a local variable instead of the parms
                // field.
                SqlParameter[] parms = this.GetKeyParameter(template_Key);
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, this.SQL_DELETE, parms);
                // An unknown key deletes nothing, leaves rowsAffected at 0 and returns false.
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTemplate.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新一条记录
        /// </summary>
        /// <param name="entity">实体对象</param>
        public bool Update(SMSTemplateInfo entity)
        {
            try
            {
                // The row is located by the entity's own Template_Key and Template_Key is also set
                // to that same value, so the key cannot be renamed here; the other three columns
                // are overwritten from the entity.
                this.parms = this.GetParameters(entity);
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, this.SQL_UPDATE, parms);
                // false when no row has the entity's key; Update never inserts a missing row.
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTemplate.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 存在判断
        /// </summary>
        /// <param name="template_Key">模版类型ID</param>
        public bool ExistsByID(string template_Key)
        {
            bool isExist = false;
            try
            {
                SqlParameter[] parms = this.GetKeyParameter(template_Key);
                // The check is true as soon as the SELECT * on the key yields any row; no column
                // of that row is read.
                SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, this.SQL_EXISTS_BY_ID, parms);
                if (reader.Read())
                {
                    isExist = true;
                }
                reader.Close();
                return isExist;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTemplate.ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获得一个实体对象
        /// </summary>
        /// <param name="template_Key">参数名</param>
        public SMSTemplateInfo GetEntity(string template_Key)
        {
            // The entity is created before the query, so a key with no row returns this blank
            // object rather than null, and callers must inspect its fields to detect "not found".
            SMSTemplateInfo entity = new SMSTemplateInfo();
            try
            {
                SqlParameter[] parms = this.GetKeyParameter(template_Key);
                SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, this.SQL_GETENTITY, parms);
                if (reader.Read())
                {
                    // Each column goes through ToString, so a database NULL becomes an empty
                    // string rather than null; a column missing from the SELECT * result would
                    // make the reader indexer throw.
                    entity.Template_Key = reader["Template_Key"].ToString();
                    entity.Template_Value = reader["Template_Value"].ToString();
                    entity.Template_Desc = reader["Template_Desc"].ToString();
                    entity.Template_ID = reader["Template_ID"].ToString();
                }
                reader.Close();
                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTemplate.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获得一个DataTable
        /// </summary>
        /// <param name="sqlFilter">过滤条件SQL表达式，不用输入where,如果输入，前面要加一个空格，如：" and ..."</param>
        /// <param name="orderBy">排序串，如："字段1,字段2 Desc,字段3 Asc"</param>
        /// <returns>DataTable</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // A null filter is treated as empty, so no WHERE clause is added below.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            // The check is case-insensitive and ignores leading spaces: " and Template_ID='1'" or
            // "where ..." is rejected, as is any filter whose first word merely starts with those
            // letters. These throws sit before the try, so they reach the caller without the
            // CODE_PATH prefix.
            if (sqlFilterUpper.StartsWith("WHERE"))
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            if (sqlFilterUpper.StartsWith("AND"))
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            string sql = this.SQL_GETLIST;

            // Example: filter "Template_ID='1'" and orderBy "Template_Key Desc" give SELECT * FROM
            // <prefix>SMS_Interface_Chuanglan_SMSTemplates WHERE 1=1 AND Template_ID='1' ORDER BY
            // Template_Key Desc; both strings go into the SQL text exactly as given.
            if (!string.IsNullOrEmpty(sqlFilter))
                sql += " WHERE 1=1 AND " + sqlFilter;

            if (!string.IsNullOrEmpty(orderBy))
                sql += " ORDER BY " + orderBy;
            try
            {
                DataSet objs = PRINENOR.Utils.SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql);
                // Only the first table of the returned DataSet is used.
                return objs.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTemplate.GetDataList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 获得一个DataTable（支持分布功能）
        /// </summary>
        /// <param name="currPage">当前页，分布的当前页位置（从1开始）</param>
        /// <param name="pageSize">分页大小</param>
        /// <param name="sqlFilter">过滤条件SQL表达式，不用输入where,如果输入，前面要加一个空格，如：" and ..."</param>
        /// <param name="orderBy">排序串，如："字段1,字段2 Desc,字段3 Asc"</param>
        /// <returns>DataTable</returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            if (sqlFilterUpper.StartsWith("AND"))
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");

            // The paging procedure receives the table name, the raw filter without WHERE, the key
            // column it pages on, the order text, and the page number and size; currPage and
            // pageSize are passed through without any range check.
            SqlParameter[] parms = { 
                 SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix+"SMS_Interface_Chuanglan_SMSTemplates"),
                 SQLHelper.MakeInParam("@SqlFilter", SqlDbType.VarChar, sqlFilter),
                 SQLHelper.MakeInParam("@KeyFieldName", SqlDbType.VarChar, "Template_Key"),
                 SQLHelper.MakeInParam("@OrderBy", SqlDbType.VarChar, orderBy),
                 SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int, currPage), 
                 SQLHelper.MakeInParam("@PageSize", SqlDbType.Int, pageSize)};
            try
            {

                // This call uses the ConnectionString member from the base class, while the other
                // methods here use DBConfig.ConnectionString; the procedure name is Tb_Prefix plus
                // a fixed suffix.
                DataSet objs = PRINENOR.Utils.SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure,
                    this.PRO_GETLIST, parms);
                return objs.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTemplate.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获得数据的条数
        /// </summary>
        /// <param name="sqlFilter">过滤条件SQL表达式</param>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Unlike GetDataList, the prefix checks run inside the try, so a rejected filter
                // comes back with the "DAL.SMSTemplate.SMSTemplate.GetDataListCnt(...):" prefix.
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                if (sqlFilterUpper.StartsWith("WHERE"))
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                if (sqlFilterUpper.StartsWith("AND"))
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");

                // WHERE is added here without "1=1 AND", so the filter must be a complete
                // condition; an empty filter leaves only a trailing space and counts every row.
                if (!string.IsNullOrEmpty(sqlFilter))
                    sqlFilter = "WHERE " + sqlFilter;

                string sql = this.SQL_GETLIST_CNT + " " + sqlFilter;
                // COUNT(*) arrives as a boxed int that the cast unboxes; example: filter
                // "Template_ID='1'" runs SELECT COUNT(*) FROM
                // <prefix>SMS_Interface_Chuanglan_SMSTemplates WHERE Template_ID='1'.
                return (int)PRINENOR.Utils.SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sql);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTemplate.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 赋值SQL参数
        /// </summary>
        /// <param name="entity">实体对象</param>
        SqlParameter[] GetParameters(SMSTemplateInfo entity)
        {
            // The names match the @ placeholders in SQL_INSERT and SQL_UPDATE; all four values are
            // sent as VarChar, so Template_ID travels as text.
            SqlParameter[] parms ={
SQLHelper.MakeInParam("@Template_Key", SqlDbType.VarChar, entity.Template_Key),
SQLHelper.MakeInParam("@Template_Value", SqlDbType.VarChar, entity.Template_Value),
SQLHelper.MakeInParam("@Template_Desc", SqlDbType.VarChar, entity.Template_Desc),
                SQLHelper.MakeInParam("@Template_ID", SqlDbType.VarChar, entity.Template_ID)
            };
            return parms;
        }

        /// <summary>
        /// 赋值SQL参数
        /// </summary>
        /// <param name="template_Key">模版类型ID</param>
        SqlParameter[] GetKeyParameter(string template_Key)
        {
            // One parameter serves SQL_DELETE, SQL_GETENTITY and SQL_EXISTS_BY_ID, which all
            // filter on Template_Key=@Template_Key.
            SqlParameter[] parms ={
                SQLHelper.MakeInParam("@Template_Key",SqlDbType.VarChar,template_Key)      
            };
            return parms;
        }

        /// <summary>
        /// 数据操作语句
        /// </summary>
        string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "SMS_Interface_Chuanglan_SMSTemplates("
                + "Template_Key,Template_Value,Template_Desc,Template_ID"
                + ")VALUES("
                + "@Template_Key,@Template_Value,@Template_Desc,@Template_ID)";
        /// <summary>
        /// 数据操作语句
        /// </summary>
        string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "SMS_Interface_Chuanglan_SMSTemplates WHERE Template_Key=@Template_Key";
        /// <summary>
        /// 数据操作语句
        /// </summary>
        string SQL_UPDATE = "UPDATE " + Tb_Prefix + "SMS_Interface_Chuanglan_SMSTemplates SET"
                + " Template_Key=@Template_Key,"
                + " Template_Value=@Template_Value,"
                + " Template_Desc=@Template_Desc,"
                + " Template_ID=@Template_ID "
                + " WHERE Template_Key=@Template_Key";
        /// <summary>
        /// 数据操作语句
        /// </summary>
        string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "SMS_Interface_Chuanglan_SMSTemplates WHERE Template_Key=@Template_Key";
        /// <summary>
        /// 数据操作语句
        /// </summary>
        string SQL_EXISTS_BY_ID = "SELECT * FROM " + Tb_Prefix + "SMS_Interface_Chuanglan_SMSTemplates WHERE Template_Key=@Template_Key";
        /// <summary>
        /// 数据操作语句
        /// </summary>
        string SQL_EXISTS_BY_NAME = "SELECT * FROM " + Tb_Prefix + "SMS_Interface_Chuanglan_SMSTemplates WHERE ";
        /// <summary>
        /// 数据操作语句
        /// </summary>
        string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "SMS_Interface_Chuanglan_SMSTemplates";
        /// <summary>
        /// 数据操作语句
        /// </summary>
        string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "SMS_Interface_Chuanglan_SMSTemplates";
        /// <summary>
        /// 数据操作存储过程
        /// </summary>
        string PRO_GETLIST = Tb_Prefix + "Pager201301";
    }
}
