/*
 * Reads and writes SMS template rows, each found by Template_Key and holding Template_Value,
 * Template_Desc and Template_ID, in the table named Tb_Prefix plus
 * "SMS_Interface_Aliyun_SMSTemplates". The single-row methods work the same way. Each takes
 * parameters from GetParameters or GetKeyParameter, hands them to SQLHelper with one of the SQL
 * strings at the end of the class, and turns the result into a bool or an SMSTemplateInfo. The
 * list and count methods instead append caller-supplied filter and ORDER BY text to the SQL, after
 * rejecting a filter that begins with WHERE or AND. Caught errors are rethrown as a new Exception
 * carrying CODE_PATH, the method name and the original message text.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Modules.Plugins.SMS.Aliyun.ClassLibrary.Models;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Plugins.SMS.Aliyun.ClassLibrary.DataAccess
{
    public class SMSTemplate : DAOBase
    {
        /// <summary>
        /// Prefix of every wrapped error message. An Insert failure, for example, reads
        /// "DAL.SMSTemplate.SMSTemplate.Insert(...):" followed by the inner message.
        /// </summary>
        private const string CODE_PATH = "DAL.SMSTemplate.";

        /// <summary>
        /// Insert and Update overwrite this instance field on each call. Delete, ExistsByID and
        /// GetEntity each declare a local array with the same name, which hides this field inside
        /// those methods.
        /// </summary>
        private SqlParameter[] parms;
		/// <summary>
		/// 新增
		/// </summary>
		/// <param name="entity">对象实体</param>
		public bool Insert(SMSTemplateInfo entity)
		{
			// Maps the affected-row count to a bool, so one new row gives true and a statement
			// that inserts nothing gives false. A database error is rethrown by the catch below
			// instead.
			try
			{
				//构造参数
				parms = GetParameters(entity);

				int rowsAffected = SQLHelper.ExecuteNonQuery(Config.DBConfig.ConnectionString, CommandType.Text, SQL_INSERT, parms);

				return rowsAffected > 0 ? true : false;
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "SMSTemplate.Insert(...):" + ex.Message);
			}
		}
		/// <summary>
		/// 删除
		/// </summary>
		/// <param name="template_Key">template_Key</param>
		public bool Delete(string template_Key)
		{
			// Deleting a key that has no row affects 0 rows and returns false rather than
			// throwing.
			try
			{
				//构造参数
				SqlParameter[] parms = GetKeyParameter(template_Key);

                int rowsAffected = SQLHelper.ExecuteNonQuery(Config.DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);

				return rowsAffected > 0 ? true : false;
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "SMSTemplate.Delete(...):" + ex.Message);
			}
		}
		/// <summary>
		/// 编辑
		/// </summary>
		/// <param name="entity">对象实体</param>
		public bool Update(SMSTemplateInfo entity)
		{
			try
			{
				//构造参数
				parms = GetParameters(entity);

				// The UPDATE matches on Template_Key and writes the same key back, so this method
				// cannot rename a key. An unknown key updates nothing and returns false.
				int rowsAffected = SQLHelper.ExecuteNonQuery(Config.DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);

				return rowsAffected > 0 ? true : false;
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "SMSTemplate.Update(...):" + ex.Message);
			}
		}
		/// <summary>
		/// 编号是否存在
		/// </summary>
		/// <param name="template_Key">template_Key</param>
		/// <returns>true:存在;false:不存在</returns>
        public bool ExistsByID(string template_Key)
		{
			// Starts false, so only a reader that yields at least one row changes the answer. The
			// columns of that row are never read.
			bool flagExists = false;

			try
			{
				//构造参数
				SqlParameter[] parms = GetKeyParameter(template_Key);

                SqlDataReader reader = SQLHelper.ExecuteReader(Config.DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms);

				if (reader.Read())
				{
					flagExists = true;
				}
				// Closed on the normal path once the answer has been captured in flagExists.
				reader.Close();

				return flagExists;
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "SMSTemplate.ExistsByID(...):" + ex.Message);
			}
		}
		/// <summary>
		/// 根据template_Key 值，获取对象实体信息
		/// </summary>
		/// <param name="template_Key">template_Key</param>
		public SMSTemplateInfo GetEntity(string template_Key)
		{
			// Created before the query, so a key with no matching row returns this unfilled entity
			// rather than null.
			SMSTemplateInfo entity = new SMSTemplateInfo();

			try
			{
				//构造参数
				SqlParameter[] parms = GetKeyParameter(template_Key);

                SqlDataReader reader = SQLHelper.ExecuteReader(Config.DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);

				if (reader.Read())
				{
					// A NULL column comes back as DBNull, whose ToString gives an empty string, so
					// none of these four properties is set to null from a NULL value.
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
        /// 根据搜索条件，获取查询后的DataTable数据集
        /// </summary>
        /// <param name="sqlFilter">sqlFilter</param>
        /// <param name="orderBy">orderBy</param>
        /// <returns>DataTable</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // A null filter is treated as empty, which leaves the base SELECT without any WHERE
            // clause.
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
            //参数不能以"where"和"and"开头
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();

            // The check runs on the trimmed, upper-cased copy, so " where x=1" and "And x=1" are
            // both rejected. The throw sits outside the try, so its message carries no CODE_PATH
            // prefix.
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            //过滤条件
            string filterBufferTmp = SQL_GETLIST;

            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // The filter follows "WHERE 1=1 AND ", so a filter of "Template_ID='x'" yields
                // "SELECT * FROM <prefix>SMS_Interface_Aliyun_SMSTemplates WHERE 1=1 AND
                // Template_ID='x'".
                filterBufferTmp = filterBufferTmp + " WHERE 1=1 AND " + sqlFilter;
            }

            //排序
            if (!string.IsNullOrEmpty(orderBy))
            {
                // orderBy is inserted as written, for example "Template_Key DESC". A null or empty
                // value adds no ORDER BY, so the rows come in whatever order the server returns.
                filterBufferTmp = filterBufferTmp + " ORDER BY " + orderBy;
            }

            try
            {
                // No parameters are passed, because the filter and the ordering are already part
                // of the command text.
                DataSet ds = SQLHelper.ExecuteDataset(Config.DBConfig.ConnectionString, CommandType.Text, filterBufferTmp);

                // Only the first result table is returned. The single SELECT produces just that
                // one.
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTemplate.GetDataList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 获取指定页的数据列表
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">页大小</param>
        /// <param name="sqlFilter">sqlFilter</param>
        /// <param name="orderBy">orderBy</param>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            // Uses the same null handling and WHERE/AND check as the unpaged overload, also
            // outside the try.
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
            //参数不能以"where"和"and"开头
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();

            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            //构造参数
            SqlParameter[] parms = new SqlParameter[]{
	            SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix + "SMS_Interface_Aliyun_SMSTemplates"),
	            SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
	            SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"Template_Key"),
	            SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
	            SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
	            SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)
            };

            try
            {
                // Paging is left to the stored procedure named by PRO_GETLIST. It receives the
                // table name, filter, key field "Template_Key", ordering, page index and page
                // size. This overload connects through ConnectionString rather than
                // Config.DBConfig.ConnectionString.
                return SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTemplate.GetDataList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 根据搜索条件，获取符合条件的数据数量
        /// </summary>
        /// <param name="sqlFilter">sqlFilter</param>
        /// <returns>int</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Here the null handling and the WHERE/AND check sit inside the try. A rejected
                // filter therefore surfaces as "DAL.SMSTemplate.SMSTemplate.GetDataListCnt(...):"
                // followed by the check's own message.
                sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
                //参数不能以"where"和"and"开头
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();

                if (sqlFilterUpper.StartsWith("WHERE"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                }
                if (sqlFilterUpper.StartsWith("AND"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                }

                //过滤条件
                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    // Unlike GetDataList there is no "1=1 AND" here, so "Template_ID='x'" simply
                    // becomes "WHERE Template_ID='x'".
                    sqlFilter = "WHERE " + sqlFilter;
                }

                // With an empty filter the text ends in one trailing space after the table name,
                // which the server ignores.
                string sqlTxt = SQL_GETLIST_CNT + " " + sqlFilter;
                // COUNT(*) returns a SQL int, so the boxed scalar unboxes directly with the (int)
                // cast.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sqlTxt);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTemplate.GetDataListCnt(...):" + ex.Message);
            }
        }
        //构造参数
		private SqlParameter[] GetParameters(SMSTemplateInfo entity)
		{
			// The four parameter names match the @ placeholders in both SQL_INSERT and SQL_UPDATE.
			// Every value is sent as VarChar.
			SqlParameter[] parms=new SqlParameter[4];
			parms[0]=SQLHelper.MakeInParam("@Template_Key",SqlDbType.VarChar,entity.Template_Key);
			parms[1]=SQLHelper.MakeInParam("@Template_Value",SqlDbType.VarChar,entity.Template_Value);
			parms[2]=SQLHelper.MakeInParam("@Template_Desc",SqlDbType.VarChar,entity.Template_Desc);
			parms[3]=SQLHelper.MakeInParam("@Template_ID",SqlDbType.VarChar,entity.Template_ID);

			return parms;
		}
        //构造主键参数
        private SqlParameter[] GetKeyParameter(string template_Key)
        {
            // This one parameter serves SQL_DELETE, SQL_GETENTITY and SQL_EXISTS_BY_ID, all of
            // which filter on Template_Key only.
            SqlParameter[] parms=new SqlParameter[1];
            parms[0]=SQLHelper.MakeInParam("@Template_Key",SqlDbType.VarChar,template_Key);

            return parms;
        }
        #region SQL

        #region SQL_INSERT 新增
		/// <summary>
		/// 新增SMSTemplate要用到的SqlString
		/// </summary>
        private static string Tb_Prefix = Config.DBConfig.Tb_Prefix;
        /// <summary>
        /// Tb_Prefix is static, so it is read from Config.DBConfig once, when the class is first
        /// used. The instance SQL strings here are built from that value for every new SMSTemplate
        /// object.
        /// </summary>
        private string SQL_INSERT =
 @"INSERT INTO " + Tb_Prefix + "SMS_Interface_Aliyun_SMSTemplates" + @"(Template_Key,Template_Value,Template_Desc,Template_ID)VALUES(@Template_Key,@Template_Value,@Template_Desc,@Template_ID)";
        #endregion

        #region SQL_DELETE 删除
		/// <summary>
		/// 删除SMSTemplate的SQL语句
		/// </summary>
        private string SQL_DELETE =
 @"DELETE FROM " + Tb_Prefix + "SMS_Interface_Aliyun_SMSTemplates" + @" WHERE Template_Key=@Template_Key";
        #endregion

        #region SQL_UPDATE 编辑
		/// <summary>
		/// 编辑SMSTemplate要用到的SqlString
		/// </summary>
        private string SQL_UPDATE =
 @"UPDATE " + Tb_Prefix + "SMS_Interface_Aliyun_SMSTemplates" + @" SET Template_Key=@Template_Key,Template_Value=@Template_Value,Template_Desc=@Template_Desc,Template_ID=@Template_ID WHERE Template_Key=@Template_Key";
        #endregion

        #region SQL_GETENTITY 根据template_Key 值，查询对象实体信息
		/// <summary>
		/// 获取单个SMSTemplate对象
		/// </summary>
        private string SQL_GETENTITY =
 @"SELECT * FROM " + Tb_Prefix + "SMS_Interface_Aliyun_SMSTemplates WHERE Template_Key=@Template_Key";
        #endregion

        #region SQL_EXISTS_BY_ID 编号是否存在
		/// <summary>
		/// 根据唯一编号判断数据是否已经存在
		/// </summary>
        private string SQL_EXISTS_BY_ID =
 @"SELECT * FROM " + Tb_Prefix + "SMS_Interface_Aliyun_SMSTemplates WHERE Template_Key=@Template_Key";
        #endregion

        #region SQL_EXISTS_BY_NAME 名称是否存在
		/// <summary>
		/// 根据名称判断是否存在
		/// </summary>
        private string SQL_EXISTS_BY_NAME =
 @"SELECT * FROM " + Tb_Prefix + "SMS_Interface_Aliyun_SMSTemplates WHERE ";
        #endregion

        #region SQL_GETLIST 获取列表
		/// <summary>
		/// 获取列表
		/// </summary>
        private string SQL_GETLIST =
 @"SELECT * FROM " + Tb_Prefix + "SMS_Interface_Aliyun_SMSTemplates";
        #endregion

        #region SQL_GETLIST_Cnt 按条件查询多条记录的条数
		/// <summary>
		/// 按条件查询多条记录的条数SQL语句
		/// </summary>
        private string SQL_GETLIST_CNT =
 @"SELECT COUNT(*) FROM " + Tb_Prefix + "SMS_Interface_Aliyun_SMSTemplates";
        #endregion

        #region PRO_GETLIST 获取指定页的数据列表
        /// <summary>
        /// The paging procedure's name takes the same prefix as the table.
        /// </summary>
        private string PRO_GETLIST = "" + Tb_Prefix + "Pager201301";
        #endregion

        #endregion
    }
}
