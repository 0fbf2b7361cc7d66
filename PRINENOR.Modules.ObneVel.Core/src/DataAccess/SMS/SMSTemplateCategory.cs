/*
 * Provides insert, delete, update, status change, existence checks, single-row lookup and filtered
 * or paged listing for the SMS template category dictionary table, named by the configured prefix
 * plus SMS_TemplateCategory_Dict and keyed by Category_Code. The write and lookup methods share
 * GetParameters and GetKeyParameter for their SqlParameter arrays and make one SQLHelper call
 * each. The list and count methods build SQL text from the caller's filter and order strings, and
 * paging goes to a prefixed stored procedure. Execution failures are rethrown as an Exception
 * carrying CODE_PATH and the method name.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core.Config;
using PRINENOR.FX.Core;
using PRINENOR.Modules.ObneVel.Core.Model.SMS;
namespace PRINENOR.Modules.ObneVel.Core.DataAccess.SMS
{
    public class SMSTemplateCategory : DAOBase
    {
        /// <summary>
        /// Start of every wrapped error message, for example
        /// "DAL.SMSTemplateCategory.SMSTemplateCategory.Delete(...):" followed by the database
        /// message.
        /// </summary>
        private const string CODE_PATH = "DAL.SMSTemplateCategory.";
        /// <summary>
        /// Read once when the type initializes, and every SQL string below is built from it when an
        /// instance is created, so the prefix must be configured before this class is first used.
        /// </summary>
        static string Tb_Prefix = DBConfig.Tb_Prefix;  
 
        /// <summary>
        /// Holds the array last built by Insert, Update or UpdateStatus on this instance; each of
        /// those calls overwrites it.
        /// </summary>
        private SqlParameter[] parms;
		



        #region	 SQL语句-基本SQL语句
        
        //SQL语句-新增
		private string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "SMS_TemplateCategory_Dict(Category_Code,Category_Name,Is_SysDefine,Shop_Code,Status)"
									+"VALUES(@Category_Code,@Category_Name,@Is_SysDefine,@Shop_Code,@Status)";
		
		//SQL语句-删除
		private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "SMS_TemplateCategory_Dict WHERE Category_Code=@Category_Code";
							   
		//SQL语句-更新
		private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "SMS_TemplateCategory_Dict SET "
									+"Category_Code=@Category_Code,Category_Name=@Category_Name,Is_SysDefine=@Is_SysDefine,Shop_Code=@Shop_Code,Status=@Status"
									+" WHERE Category_Code=@Category_Code";
		//SQL语句-更新状态
		private string SQL_UPDATE_STATUS = "UPDATE " + Tb_Prefix + "SMS_TemplateCategory_Dict SET "
									+"Status=@Status"
										+" WHERE Category_Code=@Category_Code";
		
		//SQL语句-获取一条实体
		private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "SMS_TemplateCategory_Dict"
								  + " WHERE Category_Code=@Category_Code";
		
		//SQL语句-是否存在记录
		private string SQL_EXISTS_BY_ID = "SELECT * FROM " + Tb_Prefix + "SMS_TemplateCategory_Dict WHERE Category_Code=@Category_Code";

        //SQL语句-是否存在记录
        private string SQL_EXISTS_BY_NAME = "SELECT * FROM " + Tb_Prefix + "SMS_TemplateCategory_Dict WHERE Category_Name=@Category_Name";

        
        //SQL语句-获取数据集合
		private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "SMS_TemplateCategory_Dict";
		
		//SQL语句-获取数据集合记录数
		private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "SMS_TemplateCategory_Dict";
		       
		#endregion

		#region	 SQL语句-存储过程
        
		//存储过程-获取数据集合
		private string PRO_GETLIST = Tb_Prefix + "Pager201301";//使用常规分页语句


		#endregion








        #region	 基本方法

		/// <summary>
		/// 新增一条记录
		/// </summary>
		public bool Insert(SMSTemplateCategoryInfo entity)
		{			
			try
			{                
                // GetParameters supplies all five columns that SQL_INSERT uses; Is_SysDefine and
                // Status are sent as VarChar strings.
                parms = this.GetParameters(entity);
				
				int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString,CommandType.Text,SQL_INSERT,parms);
				// True when a row was inserted; a database error such as a constraint violation is
				// caught below instead.
				return rowsAffected > 0 ? true:false;
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "SMSTemplateCategory.Insert(...):" + ex.Message);				
			}
		}		

		/// <summary>
		/// 删除一条记录
		/// </summary>
		public bool Delete(string category_Code)
		{			
			try
			{                
                SqlParameter[] parms = this.GetKeyParameter(category_Code);
				
				int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString,CommandType.Text,SQL_DELETE,parms);
				// False when no category had that code, so deleting an absent code does not throw.
				return rowsAffected > 0 ? true:false;
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "SMSTemplateCategory.Delete(...):" + ex.Message);				
			}
		}

		/// <summary>
		/// 更新一条记录
		/// </summary>
		public bool Update(SMSTemplateCategoryInfo entity)
		{			
			try
			{                
                // Uses the same five parameters as Insert. Category_Code appears in both SET and
                // WHERE, so the key is matched, never changed, and only the other four columns are
                // rewritten.
                parms = this.GetParameters(entity);
				
				int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString,CommandType.Text,SQL_UPDATE,parms);
				return rowsAffected > 0 ? true:false;
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "SMSTemplateCategory.Update(...):" + ex.Message);				
			}
		}
        /// <summary>
        /// Sets only the Status column of the row whose Category_Code equals key, leaving the name,
        /// shop and system-defined flag untouched; returns false when no row has that code.
        /// </summary>
        public bool UpdateStatus(string key,string value)
        {
            try
            {
                // Parameters are bound by name, so listing @Status before @Category_Code has no
                // effect.
                parms = new SqlParameter[] { SQLHelper.MakeInParam("@Status", SqlDbType.VarChar,value), 
                 SQLHelper.MakeInParam("@Category_Code", SqlDbType.VarChar,key)
                    };

                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE_STATUS, parms);
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTemplateCategory.UpdateStatus(...):" + ex.Message);
            }
        }
		/// <summary>
		/// 是否存在某主键
		/// </summary>
		public bool ExistsByID(string category_Code)
		{
            bool exists = false;
			try
			{                
                SqlParameter[] parms = this.GetKeyParameter(category_Code);
				
				SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString,CommandType.Text,SQL_EXISTS_BY_ID,parms);	
				// Any returned row means the code exists; the row's contents are not read.
				if (dr.Read())
				{
					exists = true;
				}
				dr.Close();
				return exists;
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH + "SMSTemplateCategory.ExistsByID(...):" + ex.Message);
			}
		}

        /// <summary>
        /// 是否存在某名
        /// </summary>
        public bool ExistsByName(string category_Name)
        {
            bool exists = false;
            try
            {
                // The name is matched across all shops, because the statement has no Shop_Code
                // condition.
                SqlParameter[] parms = new SqlParameter[] { SQLHelper.MakeInParam("@Category_Name", SqlDbType.VarChar, category_Name) };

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

        #region	 扩展方法

		/// <summary>
		/// 获取一条实体
		/// </summary>
		public SMSTemplateCategoryInfo GetEntity(string category_Code)
		{
			
			// Constructed up front, so a code with no row yields an entity whose fields stay at
			// their defaults instead of null.
			SMSTemplateCategoryInfo entity = new SMSTemplateCategoryInfo();
			try
			{                
                SqlParameter[] parms = this.GetKeyParameter(category_Code);
				
				SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString,CommandType.Text,SQL_GETENTITY,parms);	
				if (dr.Read())
				{
                    // ToString turns NULL columns into empty strings, so an unset Shop_Code or
                    // Is_SysDefine reads as "".
                    entity.Category_Code = dr["Category_Code"].ToString();
                    entity.Category_Name = dr["Category_Name"].ToString();
                    entity.Is_SysDefine = dr["Is_SysDefine"].ToString();
                    entity.Shop_Code = dr["Shop_Code"].ToString();
                    entity.Status = dr["Status"].ToString();

				}
				dr.Close();
                
                return entity;
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH + "SMSTemplateCategory.GetEntity(...):" + ex.Message);
			}
		}
		
		/// <summary>
		/// 获取数据集合
		/// </summary>
		public DataTable GetDataList(string sqlFilter, string orderBy)
		{
			// A null filter becomes empty so the checks below can call ToUpper; an empty filter
			// lists every row.
			sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
			string sqlFilterUpper = sqlFilter.ToUpper().Trim();
			// The filter must be a bare condition. This method prepends " WHERE 1=1 AND ", so text
			// that already starts with WHERE or AND, in any case and after trimming, is refused;
			// these throws sit outside the try and carry no CODE_PATH prefix.
			if (sqlFilterUpper.StartsWith("WHERE"))
			{
				throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
			}
			if (sqlFilterUpper.StartsWith("AND"))
			{
				throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
			}
			
			string selectSQL = this.SQL_GETLIST;
			if (!string.IsNullOrEmpty(sqlFilter))
			{
				// Example: "Shop_Code='S1' AND Status='1'" with orderBy "Category_Name" gives
				// SELECT * FROM <prefix>SMS_TemplateCategory_Dict WHERE 1=1 AND Shop_Code='S1' AND
				// Status='1' ORDER BY Category_Name; both strings are inserted exactly as passed.
				selectSQL += " WHERE 1=1 AND " + sqlFilter;
			}
			if (!string.IsNullOrEmpty(orderBy))
			{
				selectSQL += " ORDER BY " + orderBy;
			}
			
			try
			{
				DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString,CommandType.Text,selectSQL,parms);
				
				return ds.Tables[0];
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "SMSTemplateCategory.GetDataList(...):" + ex.Message);
				
			}		
		}
		
		/// <summary>
		/// 获取分页数据集合
		/// </summary>
		public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
		{
			// Applies the same null handling and WHERE/AND refusal as the unpaged overload, before
			// any database call.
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
			
            // The procedure receives the table name, the bare filter and Category_Code as the key
            // field; page number and size are passed unchanged, so no range check happens in this
            // method.
            SqlParameter[] parms = new SqlParameter[] {
            SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix + "SMS_TemplateCategory_Dict"),
			SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar, sqlFilter),
			SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar, "Category_Code"),
			SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
			SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int, currPage),
			SQLHelper.MakeInParam("@PageSize",SqlDbType.Int, pageSize)
			};
			
			
			try
			{
				// Runs as a stored procedure on the inherited ConnectionString rather than
				// DBConfig.ConnectionString.
				DataSet ds = SQLHelper.ExecuteDataset(this.ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
				return ds.Tables[0];
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "SMSTemplateCategory.GetDataList(...):" + ex.Message);
			}
		}
		
		/// <summary>
		/// 获取数据记录数
		/// </summary>
		public int GetDataListCnt(string sqlFilter)
		{
			try
			{
				// Here the checks sit inside the try, so a rejected filter is rethrown with the
				// CODE_PATH prefix added.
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
					// Example: "Status='1'" gives SELECT COUNT(*) FROM
					// <prefix>SMS_TemplateCategory_Dict WHERE Status='1'; with no filter the
					// statement counts the whole table.
					sqlFilter = "WHERE " + sqlFilter;
				}
				string selectSQL = this.SQL_GETLIST_CNT + " " + sqlFilter;
				// COUNT(*) yields an int, so the boxed scalar unboxes directly.
				return (int)SQLHelper.ExecuteScalar(this.ConnectionString, CommandType.Text, selectSQL);
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "SMSTemplateCategory.GetDataListCnt(...):" + ex.Message);
				
			}
		}
        #endregion

        #region 内部函数

        /// <summary>
        /// The names match the placeholders of SQL_INSERT and SQL_UPDATE, so both methods share
        /// this builder; every value is sent as VarChar.
        /// </summary>
        private SqlParameter[] GetParameters(SMSTemplateCategoryInfo entity)
        {
            SqlParameter[] parms = new SqlParameter[] {
            SQLHelper.MakeInParam("@Category_Code", SqlDbType.VarChar, entity.Category_Code),
            SQLHelper.MakeInParam("@Category_Name", SqlDbType.VarChar, entity.Category_Name),
            SQLHelper.MakeInParam("@Is_SysDefine", SqlDbType.VarChar, entity.Is_SysDefine),
            SQLHelper.MakeInParam("@Shop_Code", SqlDbType.VarChar, entity.Shop_Code),
            SQLHelper.MakeInParam("@Status", SqlDbType.VarChar, entity.Status)
			};
            return parms;
        }

        private SqlParameter[] GetKeyParameter(string category_Code)
        {
            SqlParameter[] parms = new SqlParameter[] {
            SQLHelper.MakeInParam("@Category_Code", SqlDbType.VarChar,category_Code)
			};

            return parms;
        }
        #endregion
	}
}
