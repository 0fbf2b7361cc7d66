/*
 * Reads and writes rows of the prefixed SMS_TemplateCategories table as SMSTemplateCategoryInfo
 * entities through SQLHelper. Each public method issues one statement: the single-row methods use
 * DBConfig.ConnectionString, and the paged list and the count use the inherited ConnectionString.
 * Single-row operations key on Category_Code and bind values through GetParameters or
 * GetKeyParameter, so entity values are passed as parameters rather than written into the SQL
 * text. The list and count methods work differently: they first reject filters that begin with
 * WHERE or AND, then append the caller's filter and order text to fixed SQL. Every database
 * failure is rethrown as a plain Exception whose message starts with CODE_PATH and the method
 * name.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Models.SMS;
using PRINENOR.Modules.Membershop.Core.Config;

namespace PRINENOR.Modules.Membershop.Core.DataAccess.SMS
{
    /// <summary>
    /// SMSTemplateCategory 数据访问类
    ///表注释：短信模板分类表
    /// </summary>
    public class SMSTemplateCategory : DAOBase
    {
        #region 局部变量
        //代码路径
        private const string CODE_PATH = "DAL.SMSTemplateCategory.";
        /// <summary>
        /// Holds the parameter array built by Insert, Update and UpdateStatus, each of which
        /// overwrites it just before running its statement. The other methods declare a local array
        /// of the same name, which hides this field.
        /// </summary>
        private SqlParameter[] parms;

        //与此实体相关SQL语句定义
        //列表
        private static string Tb_Prefix = DBConfig.Tb_Prefix;
        /// <summary>
        /// Tb_Prefix is read from DBConfig once, when the type is initialised, and each instance
        /// builds its statements from it. For example, a prefix X_ gives the table name
        /// X_SMS_TemplateCategories.
        /// </summary>
        private string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "SMS_TemplateCategories(Category_Code,Category_Name,Is_SysDefine,Shop_Code,Status)VALUES(@Category_Code,@Category_Name,@Is_SysDefine,@Shop_Code,@Status)";
        private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "SMS_TemplateCategories WHERE Category_Code=@Category_Code";
        private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "SMS_TemplateCategories SET Category_Code=@Category_Code,Category_Name=@Category_Name,Is_SysDefine=@Is_SysDefine,Shop_Code=@Shop_Code,Status=@Status WHERE Category_Code=@Category_Code";
        private string SQL_UPDATE_STATUS = "UPDATE " + Tb_Prefix + "SMS_TemplateCategories SET Status=@Status WHERE Category_Code=@Category_Code";
        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "SMS_TemplateCategories WHERE Category_Code=@Category_Code";
        /// <summary>
        /// This is the same text as SQL_GETENTITY. ExistsByID only checks whether a first row can
        /// be read, so the selected columns are not used.
        /// </summary>
        private string SQL_EXISTS_BY_ID = "SELECT * FROM " + Tb_Prefix + "SMS_TemplateCategories WHERE Category_Code=@Category_Code";
        /// <summary>
        /// Matches the name exactly. If several rows share the name, ExistsByName still returns
        /// true.
        /// </summary>
        private string SQL_EXISTS_BY_NAME = "SELECT * FROM " + Tb_Prefix + "SMS_TemplateCategories WHERE Category_Name=@Category_Name";
        private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "SMS_TemplateCategories";
        /// <summary>
        /// Has no WHERE clause; GetDataListCnt appends one when a filter is given.
        /// </summary>
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "SMS_TemplateCategories";
        /// <summary>
        /// Name of the paging stored procedure, prefixed like the tables. Only the four-argument
        /// GetDataList calls it.
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";
        #endregion

        #region 增删改方法区域

        /// <summary>
        /// 添加实体
        /// </summary>
        /// <param name="entity"></param>
        public bool Insert(SMSTemplateCategoryInfo entity)
        {
            try
            {
                // Binds all five entity fields, and the insert statement uses every one of them.
                this.parms = this.GetParameters(entity);
                int rows = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_INSERT, parms);
                // Returns true when at least one row was inserted. A failing insert, such as one
                // that breaks a constraint, raises an exception that goes to the catch instead of
                // returning false.
                return rows > 0;
            }
            catch (Exception ex)
            {
                // Only the message of the original exception is kept. The new message reads
                // DAL.SMSTemplateCategory.SMSTemplateCategory.Insert(...): followed by that
                // message.
                throw new Exception(CODE_PATH + "SMSTemplateCategory.Insert(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 删除实体
        /// </summary>
        /// <param name="category_Code"></param>
        public bool Delete(string category_Code)
        {
            try
            {
                SqlParameter[] parms = this.GetKeyParameter(category_Code);
                int rows = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);
                // Returns false when no row has that code, so deleting an unknown code is not
                // treated as an error.
                return rows > 0;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTemplateCategory.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新实体
        /// </summary>
        /// <param name="entity"></param>
        public bool Update(SMSTemplateCategoryInfo entity)
        {
            try
            {
                this.parms = this.GetParameters(entity);
                int rows = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
                // Returns false when no row matches the entity's Category_Code; no row is created
                // in that case.
                return rows > 0;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTemplateCategory.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 状态
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public bool UpdateStatus(string key, string value)
        {
            try
            {
                // Both values are bound as VarChar, and the status text is stored exactly as
                // given.
                this.parms = new SqlParameter[] { 
				SQLHelper.MakeInParam("@Status",SqlDbType.VarChar,value),SQLHelper.MakeInParam("@Category_Code",SqlDbType.VarChar,key)
			};
                int rows = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE_STATUS, parms);
                // Returns false when the key matches no category.
                return rows > 0;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTemplateCategory.UpdateStatus(...):" + ex.Message);
            }
        }
        #endregion

        #region 业务操作方法
        /// <summary>
        /// 判断记录是否存在
        /// </summary>
        /// <param name="category_Code"></param>
        /// <returns>存在：true;不存在：false</returns>
        public bool ExistsByID(string category_Code)
        {
            bool exists = false;
            try
            {
                SqlParameter[] parms = this.GetKeyParameter(category_Code);
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms);
                // One successful Read is enough; the remaining columns and any further rows are
                // ignored.
                if (dr.Read())
                {
                    exists = true;
                }
                dr.Close();
                return exists;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTemplateCategory.ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 判断记录是否存在
        /// </summary>
        /// <param name="category_Name"></param>
        /// <returns>存在:true;不存在:false</returns>
        public bool ExistsByName(string category_Name)
        {
            bool exists = false;
            try
            {
                SqlParameter[] parms = new SqlParameter[] { 
				SQLHelper.MakeInParam("@Category_Name",SqlDbType.VarChar,category_Name)
			     };
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, parms);
                if (dr.Read())
                {
                    exists = true;
                }
                dr.Close();
                return exists;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTemplateCategory.ExistsByName(...):" + ex.Message);
            }
        }
        #endregion

        #region 数据访问方法区域
        /// <summary>
        /// 获取实体类
        /// </summary>
        /// <param name="category_Code"></param>
        /// <returns>实体类</returns>
        public SMSTemplateCategoryInfo GetEntity(string category_Code)
        {
            // The entity is created before the query, so a missing code returns this empty
            // instance and never null. Callers tell the two cases apart by inspecting its fields.
            SMSTemplateCategoryInfo entity = new SMSTemplateCategoryInfo();
            try
            {
                SqlParameter[] parms = this.GetKeyParameter(category_Code);
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
                // When a row exists, its columns are copied as strings. ToString turns a NULL
                // column (DBNull) into an empty string, so no field is set to null from the
                // database.
                if (dr.Read())
                {
                    //对象赋值
                    entity.Category_Code = dr["Category_Code"].ToString();
                    entity.Category_Name = dr["Category_Name"].ToString();
                    entity.Is_SysDefine = dr["Is_SysDefine"].ToString();
                    entity.Shop_Code = dr["Shop_Code"].ToString();
                    entity.Status = dr["Status"].ToString();
                }
                dr.Close();
                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTemplateCategory.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取列表
        /// </summary>
        /// <param name="sqlFilter">WHERE子句时用到的字符串,格式如"NODE_NAME='上海' and PROBLEM_NAME='插座坏了'"</param>
        /// <param name="orderBy">排序时用到的字符串(不带Order By),格式如"NODE_NAME,PROBLEM_NAME DESC"</param>
        /// <returns>DataTable</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // A null filter is treated as empty, which leaves the query without a WHERE clause.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string filter = sqlFilter.ToUpper().Trim();
            // The check runs on a trimmed upper-case copy. A filter like " where Status='1'" is
            // rejected, and so is any filter whose first word merely begins with these letters.
            // The untrimmed original is what gets appended. These checks sit outside the try, so
            // their messages reach the caller without the CODE_PATH prefix.
            if (filter.StartsWith("WHERE")) { throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！"); }
            if (filter.StartsWith("AND")) { throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！"); }

            string strSQL = SQL_GETLIST;
            // The filter and order text are inserted verbatim. For example, filter Status='1' with
            // orderBy Category_Name gives SELECT * FROM X_SMS_TemplateCategories WHERE 1=1 AND
            // Status='1' ORDER BY Category_Name when the prefix is X_.
            if (!string.IsNullOrEmpty(sqlFilter)) { strSQL += " WHERE 1=1 AND " + sqlFilter; }
            if (!string.IsNullOrEmpty(orderBy)) { strSQL += " ORDER BY " + orderBy; }
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, strSQL);
                // Only the first result table is returned.
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTemplateCategory.GetDataList(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 获得一个分页数据集
        /// </summary>
        /// <param name="currPage">当前页数</param>
        /// <param name="pageSize">每页显示数量</param>
        /// <param name="sqlFilter">WHERE子句时用到的字符串,格式如"CATEGORY_NAME='铁帽子' and TUTOR='陈某'"</param> 
        /// <param name="orderBy">排序时用到的字符串(不带Order By),格式如"CATEGORY_CODE,CATEGORY_NAME DESC,TUTOR DESC"</param> 
        /// <returns>DataTable</returns>      
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string filter = sqlFilter.ToUpper().Trim();
            if (filter.StartsWith("WHERE")) { throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！"); }
            if (filter.StartsWith("AND")) { throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！"); }

            // The stored procedure receives the plain prefixed table name and Category_Code as the
            // key field. The filter and order text are passed unchanged, and currPage and pageSize
            // are passed without any range check.
            SqlParameter[] parms = new SqlParameter[]{
				SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix+"SMS_TemplateCategories"),
				SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
				SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"Category_Code"),
				SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
				SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
				SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)
			};
            try
            {
                // Uses the ConnectionString inherited from DAOBase, not the
                // DBConfig.ConnectionString used by the single-row methods.
                DataSet ds = SQLHelper.ExecuteDataset(this.ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTemplateCategory.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        ///获取查询条件中记录数
        /// </summary>
        /// <param name="sqlFilter">WHERE子句时用到的字符串,格式如"CATEGORY_NAME='铁帽子' and TUTOR='陈某'"</param> 
        /// <returns>int</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            // Unlike the list methods, this method validates inside the try, so a rejected filter
            // comes back wrapped with the CODE_PATH prefix.
            try
            {
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
                string filter = sqlFilter.ToUpper().Trim();
                if (filter.StartsWith("WHERE")) { throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！"); }
                if (filter.StartsWith("AND")) { throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！"); }
                if (!string.IsNullOrEmpty(sqlFilter)) { sqlFilter = "WHERE " + sqlFilter; }

                // With filter Status='1' this yields SELECT COUNT(*) FROM X_SMS_TemplateCategories
                // WHERE Status='1'. With no filter, the statement only gains a trailing space and
                // counts the whole table.
                string strSQL = this.SQL_GETLIST_CNT + " " + sqlFilter;
                // COUNT(*) comes back as a boxed int, so the direct cast unboxes it.
                return (int)SQLHelper.ExecuteScalar(this.ConnectionString, CommandType.Text, strSQL);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTemplateCategory.GetDataListCnt(...):" + ex.Message);
            }
        }
        #endregion

        #region 内部方法区域

        /// <summary>
        /// SMSTemplateCategoryInfo映射到存储过程的参数变量
        /// </summary>
        /// <param name="entity">实体对象</param>
        private SqlParameter[] GetParameters(SMSTemplateCategoryInfo entity)
        {
            // The parameter names match both SQL_INSERT and SQL_UPDATE, so one builder serves
            // Insert and Update. Every value, including Is_SysDefine and Status, is sent as
            // VarChar.
            SqlParameter[] parms = new SqlParameter[]{
				SQLHelper.MakeInParam("@Category_Code",SqlDbType.VarChar,entity.Category_Code),
				SQLHelper.MakeInParam("@Category_Name",SqlDbType.VarChar,entity.Category_Name),
				SQLHelper.MakeInParam("@Is_SysDefine",SqlDbType.VarChar,entity.Is_SysDefine),
				SQLHelper.MakeInParam("@Shop_Code",SqlDbType.VarChar,entity.Shop_Code),
				SQLHelper.MakeInParam("@Status",SqlDbType.VarChar,entity.Status)
			};
            return parms;
        }

        /// <summary>
        /// 主键查询条件映射到存储过程的参数变量
        /// </summary>
        /// <param name="category_Code">分类编码</param>
        private SqlParameter[] GetKeyParameter(string category_Code)
        {
            // Shared by Delete, ExistsByID and GetEntity, whose statements all match on
            // @Category_Code.
            SqlParameter[] parms = new SqlParameter[]{
				SQLHelper.MakeInParam("@Category_Code",SqlDbType.VarChar,category_Code)
			};
            return parms;
        }
        #endregion
    }
}
