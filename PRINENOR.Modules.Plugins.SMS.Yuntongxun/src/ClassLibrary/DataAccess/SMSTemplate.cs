/*
 * Reads and writes rows of the prefixed SMS_Interface_Yuntongxun_SMSTemplates table, keyed by
 * Template_Key. The single-row operations use parameterised SQL built per instance from
 * DBConfig.Tb_Prefix, with parameters made by GetParameters or GetKeyParameter. The list and count
 * methods append caller-supplied filter and order text to the command, and the paged list passes
 * those same pieces to the Pager201301 stored procedure. In each public method, a failure while
 * running the SQL is rethrown as a new Exception whose message starts with DAL.SMSTemplate. and
 * the method name.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.Modules.Plugins.SMS.Yuntongxun.ClassLibrary.Config;
using PRINENOR.Modules.Plugins.SMS.Yuntongxun.ClassLibrary.Model;

namespace PRINENOR.Modules.Plugins.SMS.Yuntongxun.ClassLibrary.DataAccess
{
    /// <summary>
    /// 数据库操作类：短信模板
    /// </summary>
    public class SMSTemplate : DAOBase
    {
        #region 常量与变量

        private const string CODE_PATH = "DAL.SMSTemplate.";
        /// <summary>
        /// Static, so it is read from DBConfig once for the type; each instance builds its SQL
        /// strings from it when constructed.
        /// </summary>
        static string Tb_Prefix = DBConfig.Tb_Prefix;

        #region SQL

        //插入
        private string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "SMS_Interface_Yuntongxun_SMSTemplates(Template_Key,Template_Value,Template_Desc,Template_ID)"
                                  + "VALUES(@Template_Key,@Template_Value,@Template_Desc,@Template_ID)";

        //删除
        private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "SMS_Interface_Yuntongxun_SMSTemplates WHERE Template_Key=@Template_Key";

        //修改
        private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "SMS_Interface_Yuntongxun_SMSTemplates SET Template_Key=@Template_Key,Template_Value=@Template_Value,Template_Desc=@Template_Desc,Template_ID=@Template_ID WHERE Template_Key=@Template_Key";

        //获取数据表的实体类
        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "SMS_Interface_Yuntongxun_SMSTemplates WHERE Template_Key=@Template_Key";

        //是否存在，根据ID
        private string SQL_EXISTS_BY_ID = "SELECT * FROM " + Tb_Prefix + "SMS_Interface_Yuntongxun_SMSTemplates WHERE Template_Key=@Template_Key";

        //是否存在，根据字段值
        private string SQL_EXISTS_BY_NAME = "SELECT * FROM " + Tb_Prefix + "SMS_Interface_Yuntongxun_SMSTemplates WHERE ";

        //获取列表
        private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "SMS_Interface_Yuntongxun_SMSTemplates";

        //获取列表记录数
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "SMS_Interface_Yuntongxun_SMSTemplates";

        //获取分页列表的存储过程
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";
        #endregion

        /// <summary>
        /// 参数
        /// </summary>
        private SqlParameter[] parms;

        #endregion

        #region 增删改查

        ///<summary>
        /// 插入
        ///</summary>
        public bool Insert(SMSTemplateInfo entity)
        {
            try
            {
                // Insert and Update keep their parameters in the shared parms field, while Delete,
                // ExistsByID and GetEntity use a local array.
                this.parms = this.GetParameters(entity);
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, this.SQL_INSERT, this.parms);
                // True when at least one row was inserted; zero affected rows gives false rather
                // than an exception.
                return result > 0;
            }
            catch (Exception exp)
            {
                throw new Exception(CODE_PATH + "SMSTemplate.Insert(...):" + exp.Message);
            }
        }

        /// <summary>
        /// 删除
        /// </summary>
        public bool Delete(string template_Key)
        {
            try
            {
                SqlParameter[] parms = GetKeyParameter(template_Key);
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, this.SQL_DELETE, parms);
                return result > 0;
            }
            catch (Exception exp)
            {
                throw new Exception(CODE_PATH + "SMSTemplate.Delete(...):" + exp.Message);
            }
         }

        ///<summary>
        ///修改
        ///</summary>
        public bool Update(SMSTemplateInfo entity)
        {
            try
            {
                // The same @Template_Key value is used in both SET and WHERE, so an update can
                // change a row's value, description and ID but never its key.
                this.parms = this.GetParameters(entity);
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, this.SQL_UPDATE, this.parms);
                return result > 0;
            }
            catch (Exception exp)
            {
                throw new Exception(CODE_PATH + "SMSTemplate.Update(...):" + exp.Message);
            }
        }

        /// <summary>
        /// 是否存在，根据ID
        /// </summary>
        public bool ExistsByID(string template_Key)
        {
            bool result = false;
            try
            {
                SqlParameter[] parms = GetKeyParameter(template_Key);
                // Runs the same SELECT * as GetEntity and only checks whether a first row comes
                // back.
                SqlDataReader sdr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, this.SQL_EXISTS_BY_ID, parms);
                if (sdr.Read())
                {
                    result = true;
                }
                sdr.Close();
                return result;
            }
            catch (Exception exp)
            {
                throw new Exception(CODE_PATH + "SMSTemplate.ExistsByID(...):" + exp.Message);
            }
        }

        /// <summary>
        /// 获取数据表的实体类
        /// </summary>
        /// <returns>数据表的一行数据</returns>
        public SMSTemplateInfo GetEntity(string template_Key)
        {
            // When no row matches, this new entity is returned unfilled rather than null, so
            // callers must check its fields, not the reference.
            SMSTemplateInfo entity = new SMSTemplateInfo();

            try
            {
                SqlParameter[] parms = GetKeyParameter(template_Key);
                SqlDataReader sdr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, this.SQL_GETENTITY, parms);
                if (sdr.Read())
                {
                    // ToString on a DBNull column value gives an empty string, so NULL columns
                    // come back as "".
                    entity.Template_Key =  sdr["Template_Key"].ToString(); 
                    entity.Template_Value =  sdr["Template_Value"].ToString(); 
                    entity.Template_Desc =  sdr["Template_Desc"].ToString(); 
                    entity.Template_ID =  sdr["Template_ID"].ToString(); 
                }
                sdr.Close();
                return entity;
            }
            catch (Exception exp)
            {
                throw new Exception(CODE_PATH + "SMSTemplate.GetEntity(...):" + exp.Message);
            }
        }

        /// <summary>
        /// 获取一个列表
        /// </summary>
        /// <param name="sqlFilter">查询条件(不包含关键字"WHERE")，如：ID=1 and Name='CE'</param>
        /// <param name="orderBy">排序(不包含关键字"ORDER BY")，如：Sort ASC</param>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // A null filter is treated as empty. The checks ignore case and surrounding spaces, so
            // " where x=1" and "And x=1" both throw before any SQL runs.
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

            string sqlCmd = this.SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // The filter follows "WHERE 1=1 AND " as raw SQL text, and orderBy follows ORDER
                // BY the same way. For example, filter "Template_Key='A'" and order "Template_Key
                // ASC" give SELECT * FROM <prefix>SMS_Interface_Yuntongxun_SMSTemplates WHERE 1=1
                // AND Template_Key='A' ORDER BY Template_Key ASC.
                sqlCmd = sqlCmd + " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                sqlCmd = sqlCmd + " ORDER BY " + orderBy;
            }

            try
            {
                return SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sqlCmd).Tables[0];
            }
            catch (Exception exp)
            {
                throw new Exception(CODE_PATH + "SMSTemplate.GetDataList(...):" + exp.Message);
            }
        }

        /// <summary>
        /// 获取分页列表
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">每页显示记录数</param>
        /// <param name="sqlFilter">查询条件(不包含关键字"WHERE"),如：ID=1 and Name='CE'</param>
        /// <param name="orderBy">排序(不包含关键字"ORDER BY")，如：Sort ASC</param>          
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

            // Paging is done by the Pager201301 stored procedure. It receives the table name, key
            // column, filter, order, page index and page size; the filter and order are still SQL
            // fragments.
            SqlParameter[] parms = new SqlParameter[6]{
                    SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix + "SMS_Interface_Yuntongxun_SMSTemplates"),
                    SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
                    SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"Template_Key"),
                    SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
                    SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
                    SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize),
            };
            try
            {
                // This overload and GetDataListCnt use ConnectionString from the DAOBase base
                // class, while the other methods use DBConfig.ConnectionString.
                return SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms).Tables[0];
            }
            catch (Exception exp)
            {
                throw new Exception(CODE_PATH + "SMSTemplate.GetDataList(...):" + exp.Message);
            }
        }

        /// <summary>
        /// 获取列表记录数
        /// </summary>
        /// <param name="sqlFilter">查询条件(不包含关键字"WHERE")，如：ID=1 and Name='CE'</param>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                // Unlike in the list methods, these checks sit inside the try. A bad filter
                // therefore comes out wrapped with the
                // DAL.SMSTemplate.SMSTemplate.GetDataListCnt(...): prefix.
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
                    // Here the filter gets a bare WHERE with no 1=1: "Template_ID<>''" gives
                    // SELECT COUNT(*) FROM <prefix>SMS_Interface_Yuntongxun_SMSTemplates WHERE
                    // Template_ID<>''. An empty filter leaves only a trailing space.
                    sqlFilter = "WHERE " + sqlFilter;
                }
                string sqlCmd = this.SQL_GETLIST_CNT + " " + sqlFilter;
                // SQL Server returns COUNT(*) as an int, which this cast unboxes.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sqlCmd);
            }
            catch (Exception exp)
            {
                throw new Exception(CODE_PATH + "SMSTemplate.GetDataListCnt(...):" + exp.Message);
            }
        }
        #endregion

        #region 私有方法

        /// <summary>
        /// Builds the four named VarChar parameters for Insert and Update from the entity's fields.
        /// They are bound by name, so their order in the array does not matter.
        /// </summary>
        private SqlParameter[] GetParameters(SMSTemplateInfo entity)
        {
            SqlParameter[] parms = new SqlParameter[] {
                           SQLHelper.MakeInParam("@Template_Key",SqlDbType.VarChar,entity.Template_Key),
                           SQLHelper.MakeInParam("@Template_Value",SqlDbType.VarChar,entity.Template_Value),
                           SQLHelper.MakeInParam("@Template_Desc",SqlDbType.VarChar,entity.Template_Desc),
                           SQLHelper.MakeInParam("@Template_ID",SqlDbType.VarChar,entity.Template_ID),
 };
            return parms;
        }

        private SqlParameter[] GetKeyParameter(string template_Key)
        {
            SqlParameter[] parms = new SqlParameter[] {
                                SQLHelper.MakeInParam("@Template_Key",SqlDbType.VarChar,template_Key)
};
            return parms;
        }

        #endregion
    }
}
