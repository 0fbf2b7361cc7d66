/*
 * Reads and writes rows of the prefixed SMS_Templates table through SQLHelper. Each method builds
 * its SqlParameter array, runs one command and turns the outcome into a bool, an entity or a
 * DataTable. Writes count as successful when at least one row is affected, and lookups by RID or
 * Title check whether the reader yields a row. Listing and counting append a caller-written filter
 * to the SQL text, while paging hands that filter to a stored procedure. The parms field is
 * assigned by Insert, Update and UpdateStatus and is passed by the unpaged GetDataList, so one
 * instance carries it from call to call.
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
    /// <summary>
    /// Derives from DAOBase, whose ConnectionString member is used by the paged GetDataList and by
    /// GetDataListCnt; the other methods connect through DBConfig.ConnectionString.
    /// </summary>
    public class SMSTemplate : DAOBase
    {
        /// <summary>
        /// Prefix of each wrapped error message raised from the catch blocks below.
        /// </summary>
        private const string CODE_PATH = "DAL.SMSTemplate.";
        /// <summary>
        /// Being static, this is read from DBConfig once, when the type is initialised, and is
        /// already set when the instance SQL fields below are built; with a prefix of P_, every
        /// statement targets P_SMS_Templates.
        /// </summary>
        static string Tb_Prefix = DBConfig.Tb_Prefix;  
 
        private SqlParameter[] parms;
		



        #region	 SQL语句-基本SQL语句
        
        //SQL语句-新增
		private string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "SMS_Templates(Shop_Code,Shop_Name,Title,Category_Code,Content,Create_Date,Operator_Code,Operator_Name,Status)"
									+"VALUES(@Shop_Code,@Shop_Name,@Title,@Category_Code,@Content,@Create_Date,@Operator_Code,@Operator_Name,@Status)";
		
		//SQL语句-删除
		private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "SMS_Templates WHERE RID=@RID";
							   
		//SQL语句-更新
		private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "SMS_Templates SET "
									+"Shop_Code=@Shop_Code,Shop_Name=@Shop_Name,Title=@Title,Category_Code=@Category_Code,Content=@Content,Create_Date=@Create_Date,Operator_Code=@Operator_Code,Operator_Name=@Operator_Name,Status=@Status"
									+" WHERE RID=@RID";
		//SQL语句-更新状态
		private string SQL_UPDATE_STATUS = "UPDATE " + Tb_Prefix + "SMS_Templates SET "
									+"Status=@Status"
										+" WHERE RID=@RID";
		
		//SQL语句-获取一条实体
		private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "SMS_Templates"
								  + " WHERE RID=@RID";
		
		//SQL语句-是否存在记录
		private string SQL_EXISTS_BY_ID = "SELECT * FROM " + Tb_Prefix + "SMS_Templates WHERE RID=@RID";

        //SQL语句-是否存在记录
        private string SQL_EXISTS_BY_NAME = "SELECT * FROM " + Tb_Prefix + "SMS_Templates WHERE Title=@Title";

        
        //SQL语句-获取数据集合
		private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "SMS_Templates";
		
		//SQL语句-获取数据集合记录数
		private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "SMS_Templates";
		       
		#endregion

		#region	 SQL语句-存储过程
        
		//存储过程-获取数据集合
		private string PRO_GETLIST = Tb_Prefix + "Pager201301";//使用常规分页语句


		#endregion








        #region	 基本方法

		/// <summary>
		/// 新增一条记录
		/// </summary>
		public bool Insert(SMSTemplateInfo entity)
		{			
			try
			{                
                parms = this.GetParameters(entity);
				
				// SQL_INSERT leaves RID out of its column list, so the @RID value that
				// GetParameters adds is sent but not referenced by this statement.
				int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString,CommandType.Text,SQL_INSERT,parms);
				return rowsAffected > 0 ? true:false;
			}
			catch (Exception ex)
			{
				// Only the message of the caught exception is carried over; callers get a plain
				// Exception such as "DAL.SMSTemplate.SMSTemplate.Insert(...):" followed by that
				// message.
				throw new Exception(CODE_PATH + "SMSTemplate.Insert(...):" + ex.Message);				
			}
		}		

		/// <summary>
		/// 删除一条记录
		/// </summary>
		public bool Delete(int rID)
		{			
			try
			{                
                SqlParameter[] parms = this.GetKeyParameter(rID);
				
				int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString,CommandType.Text,SQL_DELETE,parms);
				// An RID with no matching row affects 0 rows and so returns false rather than
				// throwing.
				return rowsAffected > 0 ? true:false;
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "SMSTemplate.Delete(...):" + ex.Message);				
			}
		}

		/// <summary>
		/// 更新一条记录
		/// </summary>
		public bool Update(SMSTemplateInfo entity)
		{			
			try
			{                
                // The row is chosen by entity.RID, and every other column, Create_Date included,
                // is overwritten with whatever the entity holds.
                parms = this.GetParameters(entity);
				
				int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString,CommandType.Text,SQL_UPDATE,parms);
				return rowsAffected > 0 ? true:false;
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "SMSTemplate.Update(...):" + ex.Message);				
			}
		}
        /// <summary>
        /// Changes only Status, for the row whose RID equals key; the other columns are left as
        /// they are, and the result follows the same rows-affected rule as Update.
        /// </summary>
        public bool UpdateStatus(string key,string value)
        {
            try
            {
                parms = new SqlParameter[] { SQLHelper.MakeInParam("@Status", SqlDbType.VarChar,value), 
                 SQLHelper.MakeInParam("@RID", SqlDbType.VarChar,key)
                    };

                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE_STATUS, parms);
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTemplate.UpdateStatus(...):" + ex.Message);
            }
        }
		/// <summary>
		/// 是否存在某主键
		/// </summary>
		public bool ExistsByID(int rID)
		{
            bool exists = false;
			try
			{                
                SqlParameter[] parms = this.GetKeyParameter(rID);
				
				SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString,CommandType.Text,SQL_EXISTS_BY_ID,parms);	
				// Only whether a first row can be read decides the result; the selected columns
				// themselves are ignored.
				if (dr.Read())
				{
					exists = true;
				}
				dr.Close();
				return exists;
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH + "SMSTemplate.ExistsByID(...):" + ex.Message);
			}
		}

        /// <summary>
        /// 是否存在某名
        /// </summary>
        public bool ExistsByName(string title)
        {
            bool exists = false;
            try
            {
                // Title is matched with SQL equality, so no wildcard matching applies and the
                // comparison follows the column's collation.
                SqlParameter[] parms = new SqlParameter[] { SQLHelper.MakeInParam("@Title", SqlDbType.VarChar, title) };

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
                throw new Exception(CODE_PATH + "SMSTemplate.ExistsByName(...):" + ex.Message);
            }
        }
		

        #endregion

        #region	 扩展方法

		/// <summary>
		/// 获取一条实体
		/// </summary>
		public SMSTemplateInfo GetEntity(int rID)
		{
			
			// Created before the query, so an RID with no row comes back as this unfilled entity
			// and never as null.
			SMSTemplateInfo entity = new SMSTemplateInfo();
			try
			{                
                SqlParameter[] parms = this.GetKeyParameter(rID);
				
				SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString,CommandType.Text,SQL_GETENTITY,parms);	
				if (dr.Read())
				{
                    // Columns are read by name; ToString turns a NULL text column into an empty
                    // string, while Convert.ToInt32 and Convert.ToDateTime throw on NULL, and the
                    // catch below wraps that error.
                    entity.RID = Convert.ToInt32(dr["RID"]);
                    entity.Shop_Code = dr["Shop_Code"].ToString();
                    entity.Shop_Name = dr["Shop_Name"].ToString();
                    entity.Title = dr["Title"].ToString();
                    entity.Category_Code = dr["Category_Code"].ToString();
                    entity.Content = dr["Content"].ToString();
                    entity.Create_Date = Convert.ToDateTime(dr["Create_Date"]);
                    entity.Operator_Code = dr["Operator_Code"].ToString();
                    entity.Operator_Name = dr["Operator_Name"].ToString();
                    entity.Status = dr["Status"].ToString();

				}
				dr.Close();
                
                return entity;
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH + "SMSTemplate.GetEntity(...):" + ex.Message);
			}
		}
		
		/// <summary>
		/// 获取数据集合
		/// </summary>
		public DataTable GetDataList(string sqlFilter, string orderBy)
		{
			// A null filter is treated as empty, which later leaves out the WHERE clause entirely.
			sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
			string sqlFilterUpper = sqlFilter.ToUpper().Trim();
			// A fixed " WHERE 1=1 AND " is prepended below, so a filter that already starts with
			// WHERE or AND would give invalid SQL. Upper-casing and trimming first also catch "
			// and x=1". These throws happen outside the try, so their messages carry no CODE_PATH
			// prefix.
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
				// Example: sqlFilter "Status='1'" with orderBy "RID DESC" yields SELECT * FROM
				// P_SMS_Templates WHERE 1=1 AND Status='1' ORDER BY RID DESC.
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
				throw new Exception(CODE_PATH + "SMSTemplate.GetDataList(...):" + ex.Message);
				
			}		
		}
		
		/// <summary>
		/// 获取分页数据集合
		/// </summary>
		public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
		{
			// Uses the same filter checks as the unpaged overload, but the filter then goes to the
			// procedure as @SqlFilter with no WHERE added.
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
			
            // The procedure receives the prefixed table name, RID as its key column, the caller's
            // ordering, and the page index and size exactly as passed; how pages are numbered is
            // decided inside the procedure.
            SqlParameter[] parms = new SqlParameter[] {
            SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix + "SMS_Templates"),
			SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar, sqlFilter),
			SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar, "RID"),
			SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
			SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int, currPage),
			SQLHelper.MakeInParam("@PageSize",SqlDbType.Int, pageSize)
			};
			
			
			try
			{
				DataSet ds = SQLHelper.ExecuteDataset(this.ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
				return ds.Tables[0];
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "SMSTemplate.GetDataList(...):" + ex.Message);
			}
		}
		
		/// <summary>
		/// 获取数据记录数
		/// </summary>
		public int GetDataListCnt(string sqlFilter)
		{
			// Here the filter checks run inside the try, so their messages reach the caller
			// prefixed with CODE_PATH and the method name.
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
					// A bare WHERE is used here, not WHERE 1=1 AND. Example: "Status='1'" gives
					// SELECT COUNT(*) FROM P_SMS_Templates WHERE Status='1', and an empty filter
					// leaves only a trailing space, which counts all rows.
					sqlFilter = "WHERE " + sqlFilter;
				}
				string selectSQL = this.SQL_GETLIST_CNT + " " + sqlFilter;
				// SQL Server returns COUNT(*) as int, which is why the direct unboxing cast
				// succeeds; no parameters are passed, so the filter must be literal SQL.
				return (int)SQLHelper.ExecuteScalar(this.ConnectionString, CommandType.Text, selectSQL);
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "SMSTemplate.GetDataListCnt(...):" + ex.Message);
				
			}
		}
        #endregion

        #region 内部函数

        /// <summary>
        /// Builds all ten named parameters for Insert and Update: RID is sent as Int, Create_Date
        /// as DateTime and the rest as VarChar.
        /// </summary>
        private SqlParameter[] GetParameters(SMSTemplateInfo entity)
        {
            SqlParameter[] parms = new SqlParameter[] {
            SQLHelper.MakeInParam("@RID", SqlDbType.Int, entity.RID),
            SQLHelper.MakeInParam("@Shop_Code", SqlDbType.VarChar, entity.Shop_Code),
            SQLHelper.MakeInParam("@Shop_Name", SqlDbType.VarChar, entity.Shop_Name),
            SQLHelper.MakeInParam("@Title", SqlDbType.VarChar, entity.Title),
            SQLHelper.MakeInParam("@Category_Code", SqlDbType.VarChar, entity.Category_Code),
            SQLHelper.MakeInParam("@Content", SqlDbType.VarChar, entity.Content),
            SQLHelper.MakeInParam("@Create_Date", SqlDbType.DateTime, entity.Create_Date),
            SQLHelper.MakeInParam("@Operator_Code", SqlDbType.VarChar, entity.Operator_Code),
            SQLHelper.MakeInParam("@Operator_Name", SqlDbType.VarChar, entity.Operator_Name),
            SQLHelper.MakeInParam("@Status", SqlDbType.VarChar, entity.Status)
			};
            return parms;
        }

        private SqlParameter[] GetKeyParameter(int rID)
        {
            SqlParameter[] parms = new SqlParameter[] {
            SQLHelper.MakeInParam("@RID", SqlDbType.Int,rID)
			};

            return parms;
        }
        #endregion
	}
}
