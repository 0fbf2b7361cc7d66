/*
 * Data access for the prefixed SMS_Notification_Templates table, whose rows hold a Template_Key, a
 * Template_Value and a Template_Desc. GetParameters and GetKeyParameter build VarChar parameters
 * whose names match the placeholders in the SQL string fields, which are composed from Tb_Prefix
 * when an instance is created. Insert, Delete and Update run those statements and report whether
 * any row changed, while ExistsByID and GetEntity read by key. The GetDataList overloads and
 * GetDataListCnt accept raw filter and order text, and the paged overload hands them to a stored
 * procedure. Failures are rethrown as a new Exception carrying CODE_PATH, the method name and the
 * original message only.
 */
namespace PRINENOR.Modules.Plugins.SMS.Smscat.ClassLibrary.DataAccess
{
	using System;
	using System.Data;
	using System.Data.SqlClient;
	//
	using PRINENOR.Utils;
	using PRINENOR.Modules.Plugins.SMS.Smscat.ClassLibrary.Config;

	/// <summary>
    /// 短信模板
	/// </summary>
    public class SMSTemplate : DAOBase
	{
		#region 定义变量
        /// <summary>
        /// Assigned by Insert and Update before each command; Delete and the read methods use local
        /// arrays instead.
        /// </summary>
        private SqlParameter[] parms;
        /// <summary>
        /// Prefix for rethrown messages, giving for example
        /// "DAL.SMSTemplate.SMSTemplate.Insert(...):" followed by the database's error text.
        /// </summary>
        private const string CODE_PATH = "DAL.SMSTemplate.";
		#endregion	

        /// <summary>
        /// 表名前缀
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;

		#region SQL语句
        /// <summary>
        /// 添加
        /// </summary>
        private string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "SMS_Notification_Templates(Template_Key,Template_Value,Template_Desc)"
            + "VALUES(@Template_Key,@Template_Value,@Template_Desc)";

		/// <summary>
		/// 删除
		/// </summary>
        private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "SMS_Notification_Templates WHERE Template_Key=@Template_Key";

		/// <summary>
		/// 更新
		/// </summary>
        private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "SMS_Notification_Templates SET Template_Key=@Template_Key,Template_Value=@Template_Value,Template_Desc=@Template_Desc "
														 + "WHERE Template_Key=@Template_Key";

		/// <summary>
		/// 获得实体
		/// </summary>
        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "SMS_Notification_Templates WHERE Template_Key=@Template_Key";

		/// <summary>
		/// 检查按ID是否重名
		/// </summary>
        private string SQL_EXISTS_BY_ID = "SELECT * FROM " + Tb_Prefix + "SMS_Notification_Templates WHERE Template_Key=@Template_Key";
		/// <summary>
		/// 检查按名称是否重名
		/// </summary>
        private string SQL_EXISTS_BY_NAME = "SELECT * FROM " + Tb_Prefix + "SMS_Notification_Templates WHERE ";
		/// <summary>
		/// 获得数据列表
		/// </summary>
        private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "SMS_Notification_Templates";
		/// <summary>
		/// 获得数据数量
		/// </summary>
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "SMS_Notification_Templates";

		/// <summary>
		/// 获得分页数据列表
		/// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";
		#endregion

		#region 构造函数
		/// <summary>
		/// 构造函数
		/// </summary>
        public SMSTemplate()
		{
		}
		#endregion

		#region 私有方法：GetParameters(..)、GetKeyParameter(string template_Key)
		/// <summary>
		/// 设置实体参数
		/// </summary>
		/// <param name="entity">实体对象</param> 
		/// <returns>插入参数</returns> 
        private SqlParameter[] GetParameters(Model.SMSTemplateInfo entity)
		{
            // The three names match @Template_Key, @Template_Value and @Template_Desc in
            // SQL_INSERT and SQL_UPDATE, and every value is sent as VarChar.
            SqlParameter[] parms = new SqlParameter[]{
				    SQLHelper.MakeInParam("@Template_Key", SqlDbType.VarChar, entity.Template_Key),
				    SQLHelper.MakeInParam("@Template_Value", SqlDbType.VarChar, entity.Template_Value),
					SQLHelper.MakeInParam("@Template_Desc", SqlDbType.VarChar, entity.Template_Desc)
			};
            return parms;
		}


        /// <summary>
        /// 设置主键参数
        /// </summary>
        /// <param name="template_Key">主键对象</param> 
	    /// <returns>主键参数</returns> 
        private SqlParameter[] GetKeyParameter(string template_Key)
        {
            // Shared by Delete, ExistsByID and GetEntity, whose statements all filter on
            // Template_Key=@Template_Key.
            SqlParameter[] parms = new SqlParameter[]{
					SQLHelper.MakeInParam("@Template_Key", SqlDbType.VarChar, template_Key)
			};
            return parms;
        }
        #endregion

		#region 基本方法：Insert(添加)、Delete(删除)、Update(更新)

		/// <summary>
		/// 添加
		/// </summary>
		/// <param name="entity">实体对象</param> 
		/// <returns>返回布尔值</returns> 
        public bool Insert(Model.SMSTemplateInfo entity)
		{
			try
			{
				parms = GetParameters(entity);
				// A database error comes back as an exception, not as false; false only means the
				// statement inserted no row.
				int count = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_INSERT, parms);
				return (count > 0 ? true : false);
			}
			catch (Exception ex)
			{
                throw new Exception(CODE_PATH + "SMSTemplate.Insert(...):" + ex.Message);
			}
		}


		/// <summary>
		/// 删除
		/// </summary>
        /// <param name="template_Key"></param> 
        /// <returns>返回布尔值</returns> 
        public bool Delete(string template_Key)
		{
			try
			{
                SqlParameter[] parms = GetKeyParameter(template_Key);
                // Deleting an unknown key affects zero rows and returns false.
                int count = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);
				return (count > 0 ? true : false);
			}
			catch (Exception ex)
			{
                throw new Exception(CODE_PATH + "SMSTemplate.Delete(...):" + ex.Message);
			}
		}


		/// <summary>
		/// 更新
		/// </summary>
		/// <param name="entity">实体对象</param> 
		/// <returns>返回布尔值</returns> 
        public bool Update(Model.SMSTemplateInfo entity)
		{
			try
			{
				parms = GetParameters(entity);
                // The key is both the SET value and the WHERE match, so only the value and
                // description change; with no row for the key nothing is written and false is
                // returned.
                int count = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
				return (count > 0 ? true : false);
			}
			catch (Exception ex)
			{
                throw new Exception(CODE_PATH + "SMSTemplate.Update(...):" + ex.Message);
			}
        }
        #endregion

		#region 扩展方法：ExistsByID(按ID检查是否重名)、GetEntity(获得实体)、GetDataList(获得DataTable)、GetDataListCnt(获得数量)
		/// <summary>
		/// 按ID检查是否重名
		/// </summary>
        /// <param name="template_Key"></param> 
		/// <returns>返回布尔值</returns> 
        public bool ExistsByID(string template_Key)
		{
			bool exist = false;
			try
			{
                SqlParameter[] parms = GetKeyParameter(template_Key);
                // Any row is enough: Read returning true sets the flag, and no column is read.
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms);
				if (dr.Read())
				{
					exist = true;
				}
				dr.Close();
				return exist;
			}
			catch (Exception ex)
			{
                throw new Exception(CODE_PATH + "SMSTemplate.ExistsByID(...):" + ex.Message);
			}
		}


		/// <summary>
		/// 获得实体
		/// </summary>
        /// <param name="template_Key"></param> 
		/// <returns>返回实体对象</returns> 
        public Model.SMSTemplateInfo GetEntity(string template_Key)
		{
            // Created before the query, so an unknown key returns this empty entity, not null.
            Model.SMSTemplateInfo entity = new Model.SMSTemplateInfo();
			try
			{
                SqlParameter[] parms = GetKeyParameter(template_Key);
				SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
				if (dr.Read())
				{
					// ToString maps a database NULL to an empty string, so a found row never gives
					// null for these three properties.
					entity.Template_Key = dr["Template_Key"].ToString();
                    entity.Template_Value = dr["Template_Value"].ToString();
                    entity.Template_Desc = dr["Template_Desc"].ToString();
				}
				dr.Close();
				return entity;
			}
			catch (Exception ex)
			{
                throw new Exception(CODE_PATH + "SMSTemplate.GetEntity(...):" + ex.Message);
			}
		}

		/// <summary>
		/// 获得数据列表
		/// </summary>
		/// <param name="sqlFilter">SQL查询过滤条件</param> 
		/// <param name="orderBy">排序条件</param> 
		/// <returns>DataTable</returns> 
        public DataTable GetDataList(string sqlFilter, string orderBy)
		{
			sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
			// Trim and ToUpper make the check case-insensitive and ignore leading spaces. " And
			// x=1" and "where x=1" are refused, as is a filter whose first word starts with those
			// letters. These throws come before the try, so their messages are not prefixed.
			string sqlFilterUpper = sqlFilter.ToUpper().Trim();
			if (sqlFilterUpper.StartsWith("WHERE"))
			{
				throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
			}
			if (sqlFilterUpper.StartsWith("AND"))
			{
				throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
			}
			string sqlCommand = SQL_GETLIST; 			
			// Example: filter "Template_Key='a'" with orderBy "Template_Key" gives SELECT * FROM
			// <prefix>SMS_Notification_Templates WHERE 1=1 AND Template_Key='a' ORDER BY
			// Template_Key; a null or empty filter and order leave the bare SELECT.
			if (!string.IsNullOrEmpty(sqlFilter))
			{
				sqlCommand = sqlCommand + " WHERE 1=1 AND " + sqlFilter;
			}		
			if (!string.IsNullOrEmpty(orderBy))
			{
				sqlCommand = sqlCommand + " ORDER BY " + orderBy;
			}	
						
			try
			{ 
				// Only the first table of the returned DataSet is used.
				return SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sqlCommand).Tables[0];
			}
			catch (Exception ex)
			{
                throw new Exception(CODE_PATH + "SMSTemplate.GetDataList(...):" + ex.Message);
			}
		}

		/// <summary>
		/// 获得分页数据列表
		/// </summary>
		/// <param name="currPage">当前页</param>
		/// <param name="pageSize">页面大小</param>
		/// <param name="sqlFilter">SQL查询过滤条件</param> 
		/// <returns>DataTable</returns> 
		public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
		{
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            // The paging procedure gets the raw filter without any WHERE, the key column name and
            // the order text as strings, and the page index and size as ints; currPage and
            // pageSize get no range check here.
            SqlParameter[] parms = new SqlParameter[]{
				SQLHelper.MakeInParam("@TableName", SqlDbType.VarChar, Tb_Prefix + "SMS_Notification_Templates"), 
				SQLHelper.MakeInParam("@SqlFilter", SqlDbType.VarChar, sqlFilter), 
				SQLHelper.MakeInParam("@KeyFieldName", SqlDbType.VarChar, "Template_Key"),
				SQLHelper.MakeInParam("@OrderBy", SqlDbType.VarChar, orderBy),
				SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int, currPage),
				SQLHelper.MakeInParam("@PageSize", SqlDbType.Int, pageSize)
			};
			try 
			 { 
				// Uses the ConnectionString member from the base class rather than the
				// DBConfig.ConnectionString used by the other methods of this class; the first
				// result table is the requested page.
				return SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms).Tables[0];
			}
			catch (Exception ex)
			{
                throw new Exception(CODE_PATH + "SMSTemplate.GetDataList(...):" + ex.Message);
			}
		}

		/// <summary>
		/// 获得数据数量
		/// </summary>
		/// <param name="sqlFilter">SQL查询过滤条件</param> 
		/// <returns>数据总数</returns> 
        public int GetDataListCnt(string sqlFilter)
		{
			try
			{
				// These checks sit inside the try, so a rejected filter arrives with the
				// "DAL.SMSTemplate.SMSTemplate.GetDataListCnt(...):" prefix.
				sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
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
					// WHERE is added without "1=1 AND", which still selects the same rows as
					// GetDataList for the same filter text; an empty filter counts the whole
					// table.
					sqlFilter = "WHERE " + sqlFilter;
				}
				string sqlCommand = SQL_GETLIST_CNT + " " + sqlFilter;
				// COUNT(*) comes back as a boxed int that the cast unboxes; example: filter
				// "Template_Key='a'" runs SELECT COUNT(*) FROM <prefix>SMS_Notification_Templates
				// WHERE Template_Key='a'.
				return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sqlCommand);
			}
			catch (Exception ex)
			{
                throw new Exception(CODE_PATH + "SMSTemplate.GetDataListCnt(...):" + ex.Message);
			}
		}
		#endregion
	}
}
