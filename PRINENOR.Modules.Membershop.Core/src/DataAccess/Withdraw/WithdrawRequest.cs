/*
 * Reads and writes rows of the prefixed Member_Withdraw_Requests table. Every SQL string is an
 * instance field built from the static table prefix when the object is created. Insert and the
 * read methods each open their own connection through SQLHelper, while UpdateProcessInfo runs on a
 * transaction the caller supplies. The list, count, top-N and sum methods take raw SQL filter and
 * order fragments and append their own WHERE. For that reason each of them rejects a filter that
 * begins with WHERE or AND. Every failure is rethrown with the CODE_PATH prefix and the method
 * name.
 */
namespace PRINENOR.Modules.Membershop.Core.DataAccess.Withdraw
{
    using System;
    using System.Data;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using System.Web.UI.HtmlControls;
    using System.Data.SqlClient;
    using PRINENOR.Modules.Membershop.Core.Config;
    using PRINENOR.Utils;
	using PRINENOR.Modules.Membershop.Core.Models.Withdraw;

    /// <summary>
    /// 数据访问类
    /// </summary>
    public class WithdrawRequest : DAOBase
    {        
        /// <summary>
        /// Static, so it is set from DBConfig before any instance field initializer below reads it;
        /// all statements share this one prefix.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;
        
		#region 构造函数

		/// <summary>
		/// 系统默认构造函数
		/// </summary>
		public WithdrawRequest()
		{
		}

		#endregion
		#region 变量定义

		/// <summary>
		/// 此DAL类在DB中对应的类名
		/// </summary>
		private const string CODE_PATH = "DAL.WithdrawRequest.";
        
        /// <summary>
        /// 插入数据的sql语句
        /// </summary>
        private string SQL_INSERT = " INSERT INTO " + Tb_Prefix + "Member_Withdraw_Requests"
                + "(MemberID,Member_Name,MobileNo,Request_Date,Withdraw_Amount,Account_No,Account_Type,Bank_Name,Account_Name,Status,Process_Desc,Process_Date,Operator_Code,Operator_Name,Shop_Code,Shop_Name,Withdraw_BizNo)"
                + "VALUES(@MemberID,@Member_Name,@MobileNo,@Request_Date,@Withdraw_Amount,@Account_No,@Account_Type,@Bank_Name,@Account_Name,@Status,@Process_Desc,@Process_Date,@Operator_Code,@Operator_Name,@Shop_Code,@Shop_Name,@Withdraw_BizNo)";
       
        /// <summary>
        /// Instance field shared by Insert and UpdateProcessInfo; each call overwrites it before
        /// executing.
        /// </summary>
        private SqlParameter[] parms = null;

        /// <summary>
        /// Touches only the processing columns; member, amount, account and request date stay as
        /// inserted.
        /// </summary>
        private string SQL_UPDATE_PROCESSINFO = " UPDATE " + Tb_Prefix + "Member_Withdraw_Requests"
                + " SET Status=@Status,Process_Desc=@Process_Desc,Process_Date=@Process_Date,Operator_Code=@Operator_Code,Operator_Name=@Operator_Name,Shop_Code=@Shop_Code,Shop_Name=@Shop_Name,Withdraw_BizNo=@Withdraw_BizNo"
                + " WHERE RID=@RID";

        /// <summary>
		/// 返回指定实体的sql语句
		/// </summary>
		private string SQL_GETENTITY = " SELECT * FROM " + Tb_Prefix + "Member_Withdraw_Requests"
				+ " WHERE RID=@RID";

		/// <summary>
		/// 获取数据列表的sql语句
		/// </summary>
		private string SQL_GETLIST = " SELECT * FROM " + Tb_Prefix + "Member_Withdraw_Requests";

		/// <summary>
		/// 获取总记录数的sql语句
		/// </summary>
		private string SQL_GETLIST_CNT = " SELECT COUNT(*) "
			+" FROM " + Tb_Prefix + "Member_Withdraw_Requests";

		/// <summary>
		/// The {0} placeholder is filled by string.Format in GetTopXDataList; for example, topNum
		/// 10 gives "SELECT TOP 10 * FROM ...".
		/// </summary>
		private string SQL_GET_TOPX_LIST = " SELECT TOP {0} * "
			+ " FROM " + Tb_Prefix + "Member_Withdraw_Requests";

        /// <summary>
        /// SUM over zero matching rows yields NULL rather than 0; GetTotalAmount relies on this and
        /// leaves its result at 0.
        /// </summary>
        private string SQL_GET_TOTALAMOUNT = " SELECT SUM(Withdraw_Amount) as TotalAmount "
          + " FROM " + Tb_Prefix + "Member_Withdraw_Requests";

		/// <summary>
		/// Name of the stored procedure, with the table prefix, that the paged GetDataList overload
		/// calls.
		/// </summary>
		private string PRO_GETLIST = Tb_Prefix + "Pager201301";
				
		#endregion
		
		#region 方法
		
		/// <summary>
		/// 根据实体类增加一个数据项
		/// 成功返回true,否则返回false
		/// </summary>
		/// <param name="entity">数据实体类</param>
		/// <returns>true or false</returns>
		public bool Insert(WithdrawRequestInfo entity)
		{
            try
            {                
			    // Builds one named parameter per entity field; the insert statement picks out the
			    // names it uses.
			    parms = GetParameters(entity);
                // Runs on its own connection with no transaction; a positive affected-row count is
                // reported as success.
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, this.SQL_INSERT, parms);
                return result>0;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Insert(...):" + ex.Message);
            }			
		}

        /// <summary>
        /// 更新处理状态信息
        /// 成功返回true,否则返回false
        /// </summary>
        /// <returns>true or false</returns>
        public bool UpdateProcessInfo(int RID, 
            string status, string processDesc, System.DateTime processDate, 
            string operatorCode, string operatorName, 
            string shopCode, string shopName,
            string withdrawBizNo, SqlTransaction trans)
        {
            try
            {
                parms = new SqlParameter[]{
                    SQLHelper.MakeInParam("@RID", SqlDbType.Int, RID),
                SQLHelper.MakeInParam("@Status", SqlDbType.VarChar, status),
                    SQLHelper.MakeInParam("@Process_Desc", SqlDbType.VarChar, processDesc),
                    SQLHelper.MakeInParam("@Process_Date", SqlDbType.DateTime, processDate),
                    SQLHelper.MakeInParam("@Operator_Code", SqlDbType.VarChar, operatorCode),
                    SQLHelper.MakeInParam("@Operator_Name", SqlDbType.VarChar, operatorName),
                    SQLHelper.MakeInParam("@Shop_Code", SqlDbType.VarChar, shopCode),
                    SQLHelper.MakeInParam("@Shop_Name", SqlDbType.VarChar, shopName),                                                                                  
                    SQLHelper.MakeInParam("@Withdraw_BizNo", SqlDbType.VarChar, withdrawBizNo)                                                                                      
                    };
                // Executes on the caller's transaction and neither commits nor rolls back. An RID
                // that matches no row affects 0 rows and returns false without throwing.
                int result = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, this.SQL_UPDATE_PROCESSINFO, parms);
                return result > 0;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "UpdateProcessInfo(...):" + ex.Message);
            }
        }


		/// <summary>
		/// 返回指定的实体 
		/// </summary>
		/// <param name="rID">主键</param>
		/// <returns>数据实体类实例 or 空</returns>
		public WithdrawRequestInfo GetEntity(int rID)
		{
			// Created before the query, so an RID with no row returns a default entity (RID 0)
			// rather than null; callers must check RID.
			WithdrawRequestInfo entity = new WithdrawRequestInfo();

			try
			{
				SqlParameter[] keyParms = GetKeyParameter(rID);
				SqlDataReader dr=SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, this.SQL_GETENTITY, keyParms);
				// RID is the key, so at most one row is read and filled.
				if(dr.Read())
				{
					FillEntity(entity,dr);
				}
				dr.Close();
				
				return entity;
			}					
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "GetEntity(...):" + ex.Message);
			}
		}

		/// <summary>
		/// Unlike ConvertDataRowToEntity, this does no DBNull checks. A NULL RID, date or amount
		/// column makes Convert throw InvalidCastException, while NULL text columns become empty
		/// strings through DBNull.ToString().
		/// </summary>
		private void FillEntity(WithdrawRequestInfo entity, SqlDataReader dr)
		{				
			entity.RID = Convert.ToInt32(dr["RID"]);
			entity.MemberID = dr["MemberID"].ToString();
			entity.Member_Name = dr["Member_Name"].ToString();
			entity.MobileNo = dr["MobileNo"].ToString();
			entity.Request_Date = Convert.ToDateTime(dr["Request_Date"]);
			entity.Withdraw_Amount = Convert.ToDecimal(dr["Withdraw_Amount"]);
			entity.Account_No = dr["Account_No"].ToString();
			entity.Account_Type = dr["Account_Type"].ToString();
			entity.Bank_Name = dr["Bank_Name"].ToString();
			entity.Account_Name = dr["Account_Name"].ToString();
			entity.Status = dr["Status"].ToString();
			entity.Process_Desc = dr["Process_Desc"].ToString();
			entity.Process_Date = Convert.ToDateTime(dr["Process_Date"]);
			entity.Operator_Code = dr["Operator_Code"].ToString();
			entity.Operator_Name = dr["Operator_Name"].ToString();
			entity.Shop_Code = dr["Shop_Code"].ToString();
			entity.Shop_Name = dr["Shop_Name"].ToString();
			entity.Withdraw_BizNo = dr["Withdraw_BizNo"].ToString();		
		}

		/// <summary>
		/// 获取数据列表
		/// </summary>
		/// <param name="sqlFilter">sql表达式的过滤条件，sqlFilter="Name = 'Tom'"</param>
		/// <param name="orderBy">排序字符串（如："ProdName,ProdId"）</param>
		/// <returns>DataTable</returns>
		public DataTable GetDataList(string sqlFilter, string orderBy)
		{
			// A null filter is treated as no filter.
			sqlFilter = (sqlFilter==null)? string.Empty: sqlFilter;
			// Upper-cased and trimmed so the prefix test ignores case and leading spaces; for
			// example, " where Status='1'" is rejected because the method adds WHERE itself.
			string sqlFilterUpper=sqlFilter.ToUpper().Trim(); 
			if(sqlFilterUpper.StartsWith("WHERE"))
			{
				throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
			}
			if(sqlFilterUpper.StartsWith("AND"))
			{
				throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
			}
			
			string sql = this.SQL_GETLIST;
			if (!string.IsNullOrEmpty(sqlFilter))
			{
				// "WHERE 1=1 AND" lets the fragment be appended unchanged. For example, filter
				// "Status='0'" with orderBy "RID DESC" yields "SELECT * FROM
				// <prefix>Member_Withdraw_Requests WHERE 1=1 AND Status='0' ORDER BY RID DESC".
				sql = sql + " WHERE 1=1 AND " + sqlFilter ;
			}
			if (!string.IsNullOrEmpty(orderBy))
			{
				sql = sql + " ORDER BY " + orderBy;
			}

			try
			{
				DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql);
				// Only the first result table is returned.
				return ds.Tables[0];
			}					
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH +"GetDataList(...):"+ex.Message);  
			}
        }

        /// <summary>
        /// 分页获取数据列表
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">分页大小</param>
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

            // Here the filter, sort, page number and size go to the stored procedure as
            // parameters, and RID is named as the key column; the paging itself happens inside the
            // procedure.
            SqlParameter[] parameters = {
                SQLHelper.MakeInParam("@TableName", SqlDbType.VarChar, Tb_Prefix + "Member_Withdraw_Requests"),        
                SQLHelper.MakeInParam("@SqlFilter", SqlDbType.VarChar, sqlFilter),
                SQLHelper.MakeInParam("@KeyFieldName", SqlDbType.VarChar, "RID"),
                SQLHelper.MakeInParam("@OrderBy", SqlDbType.VarChar, orderBy),
                SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int, currPage),
                SQLHelper.MakeInParam("@PageSize", SqlDbType.Int, pageSize)};
            try
            {
                // Uses the ConnectionString member inherited from DAOBase, not
                // DBConfig.ConnectionString as the other methods do.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, this.PRO_GETLIST, parameters);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataList(...):" + ex.Message);
            }
        }

		/// <summary>
		/// 获取满足条件的记录总数
		/// </summary>
		/// <param name="sqlFilter">Where表达式（不包含Where关键字）</param>
		/// <returns>满足条件的记录数</returns>
		public int GetDataListCnt(string sqlFilter)
		{
			// The validation sits inside the try, so a rejected filter comes back with the
			// CODE_PATH prefix added to its message.
			try
			{
				sqlFilter = (sqlFilter==null)? string.Empty: sqlFilter;
				string sqlFilterUpper=sqlFilter.ToUpper().Trim(); 
				if(sqlFilterUpper.StartsWith("WHERE"))
				{
					throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
				}
				if(sqlFilterUpper.StartsWith("AND"))
				{
					throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
				}
				if (!string.IsNullOrEmpty(sqlFilter))
				{
					// For example, filter "MemberID='M1'" becomes "SELECT COUNT(*) FROM
					// <prefix>Member_Withdraw_Requests WHERE MemberID='M1'"; an empty filter
					// leaves only a trailing space.
					sqlFilter = "WHERE " + sqlFilter;
				}
				string sql = this.SQL_GETLIST_CNT + " " + sqlFilter;
				// COUNT(*) always returns one row, so the scalar converts to the number of
				// matching rows, 0 when none match.
				return Convert.ToInt32(SQLHelper.ExecuteScalar(this.ConnectionString, CommandType.Text, sql));
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "GetDataListCnt(...):" + ex.Message);
			}
		}

		/// <summary>
		/// 获取TopX数据列表
		/// </summary>
		/// <param name="sqlFilter">sql表达式的过滤条件，sqlFilter="Name = 'Tom'"</param>
		/// <param name="orderBy">排序字符串（如："ProdName,ProdId"）</param>
		/// <returns>DataTable</returns>
		public DataTable GetTopXDataList(int topNum, string sqlFilter, string orderBy)
		{
			sqlFilter = (sqlFilter==null)? string.Empty: sqlFilter;
			string sqlFilterUpper=sqlFilter.ToUpper().Trim(); 
			if(sqlFilterUpper.StartsWith("WHERE"))
			{
				throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
			}
			if(sqlFilterUpper.StartsWith("AND"))
			{
				throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
			}
			
			// topNum is written into the statement text; 5 gives "SELECT TOP 5 *", and TOP 0
			// returns no rows.
			string sql = string.Format(this.SQL_GET_TOPX_LIST, topNum.ToString());
			if (!string.IsNullOrEmpty(sqlFilter))
			{
				sql = sql + " WHERE 1=1 AND " + sqlFilter ;
			}
			if (!string.IsNullOrEmpty(orderBy))
			{
				sql = sql + " ORDER BY " + orderBy;
			}

			try
			{
				DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql);
				return ds.Tables[0];
			}					
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH +"GetTopXDataList(...):"+ex.Message);  
			}
        }
         
		/// <summary>
		/// Maps every field of the entity, RID included, to a typed input parameter; used by
		/// Insert.
		/// </summary>
		private SqlParameter[] GetParameters(WithdrawRequestInfo entity)
		{
			SqlParameter[] parms = new SqlParameter[] {
				SQLHelper.MakeInParam("@RID", SqlDbType.Int, entity.RID),
				SQLHelper.MakeInParam("@MemberID", SqlDbType.VarChar, entity.MemberID),
				SQLHelper.MakeInParam("@Member_Name", SqlDbType.VarChar, entity.Member_Name),
                SQLHelper.MakeInParam("@MobileNo", SqlDbType.VarChar, entity.MobileNo),
				SQLHelper.MakeInParam("@Request_Date", SqlDbType.DateTime, entity.Request_Date),
				SQLHelper.MakeInParam("@Withdraw_Amount", SqlDbType.Decimal, entity.Withdraw_Amount),
				SQLHelper.MakeInParam("@Account_No", SqlDbType.VarChar, entity.Account_No),
				SQLHelper.MakeInParam("@Account_Type", SqlDbType.VarChar, entity.Account_Type),
				SQLHelper.MakeInParam("@Bank_Name", SqlDbType.VarChar, entity.Bank_Name),
				SQLHelper.MakeInParam("@Account_Name", SqlDbType.VarChar, entity.Account_Name),
				SQLHelper.MakeInParam("@Status", SqlDbType.VarChar, entity.Status),
				SQLHelper.MakeInParam("@Process_Desc", SqlDbType.VarChar, entity.Process_Desc),
				SQLHelper.MakeInParam("@Process_Date", SqlDbType.DateTime, entity.Process_Date),
				SQLHelper.MakeInParam("@Operator_Code", SqlDbType.VarChar, entity.Operator_Code),
				SQLHelper.MakeInParam("@Operator_Name", SqlDbType.VarChar, entity.Operator_Name),
				SQLHelper.MakeInParam("@Shop_Code", SqlDbType.VarChar, entity.Shop_Code),
				SQLHelper.MakeInParam("@Shop_Name", SqlDbType.VarChar, entity.Shop_Name),
				SQLHelper.MakeInParam("@Withdraw_BizNo", SqlDbType.VarChar, entity.Withdraw_BizNo)};
			return parms;
		}
		
		private SqlParameter[] GetKeyParameter(int rID)
		{
			SqlParameter[] keyParms = new SqlParameter[]{
					SQLHelper.MakeInParam("@RID", SqlDbType.Int, rID)};
			
			return keyParms;
		}
		
		/// <summary>
		/// 把DataRow数据转换成实体数据类
		/// </summary>
		public WithdrawRequestInfo ConvertDataRowToEntity(DataRow row)
		{
			// Each column is copied only when it is not DBNull, so NULL columns leave the entity's
			// default value. The DataRow name indexer throws ArgumentException if a column is
			// missing, so the row must contain every column named below, as the SELECT * lists of
			// this class do.
			WithdrawRequestInfo entity = new WithdrawRequestInfo();
				
			if (row["RID"] != DBNull.Value) 
			{
				entity.RID = Convert.ToInt32(row["RID"]);
			}
			if (row["MemberID"] != DBNull.Value) 
			{
				entity.MemberID = row["MemberID"].ToString();
			}
            if (row["Member_Name"] != DBNull.Value)
            {
                entity.Member_Name = row["Member_Name"].ToString();
            }
            if (row["MobileNo"] != DBNull.Value)
            {
                entity.MobileNo = row["MobileNo"].ToString();
            }
            if (row["Request_Date"] != DBNull.Value) 
			{
				entity.Request_Date = Convert.ToDateTime(row["Request_Date"]);
			}
			if (row["Withdraw_Amount"] != DBNull.Value) 
			{
				entity.Withdraw_Amount = Convert.ToDecimal(row["Withdraw_Amount"]);
			}
			if (row["Account_No"] != DBNull.Value) 
			{
				entity.Account_No = row["Account_No"].ToString();
			}
			if (row["Account_Type"] != DBNull.Value) 
			{
				entity.Account_Type = row["Account_Type"].ToString();
			}
			if (row["Bank_Name"] != DBNull.Value) 
			{
				entity.Bank_Name = row["Bank_Name"].ToString();
			}
			if (row["Account_Name"] != DBNull.Value) 
			{
				entity.Account_Name = row["Account_Name"].ToString();
			}
			if (row["Status"] != DBNull.Value) 
			{
				entity.Status = row["Status"].ToString();
			}
			if (row["Process_Desc"] != DBNull.Value) 
			{
				entity.Process_Desc = row["Process_Desc"].ToString();
			}
			if (row["Process_Date"] != DBNull.Value) 
			{
				entity.Process_Date = Convert.ToDateTime(row["Process_Date"]);
			}
			if (row["Operator_Code"] != DBNull.Value) 
			{
				entity.Operator_Code = row["Operator_Code"].ToString();
			}
			if (row["Operator_Name"] != DBNull.Value) 
			{
				entity.Operator_Name = row["Operator_Name"].ToString();
			}
			if (row["Shop_Code"] != DBNull.Value) 
			{
				entity.Shop_Code = row["Shop_Code"].ToString();
			}
			if (row["Shop_Name"] != DBNull.Value) 
			{
				entity.Shop_Name = row["Shop_Name"].ToString();
			}
			if (row["Withdraw_BizNo"] != DBNull.Value) 
			{
				entity.Withdraw_BizNo = row["Withdraw_BizNo"].ToString();
			}
					
			return entity;
        }

        /// <summary>
        /// 获取汇总金额总和
        /// </summary>
        /// <param name="sqlFilter">Where表达式（不包含Where关键字）</param>
        /// <returns>满足条件的汇总金额总和</returns>
        public void GetTotalAmount(string sqlFilter, out decimal totalAmount)
        {
            // Stays 0 when no row is read or the sum is NULL.
            totalAmount = 0.0M;
            try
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
                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    sqlFilter = "WHERE " + sqlFilter;
                }
                string sql = this.SQL_GET_TOTALAMOUNT + " " + sqlFilter;

                // SQL_GET_TOTALAMOUNT has no GROUP BY, so the reader returns one aggregate row.
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, sql);
                if (dr.Read())
                {
                    // NULL arrives as DBNull when no rows match. For example, two matching
                    // requests of 100.50 and 49.50 give 150.00.
                    if (dr["TotalAmount"] != null && dr["TotalAmount"] != DBNull.Value)
                    {
                        totalAmount= Convert.ToDecimal(dr["TotalAmount"]);
                    }
                }
                dr.Close();
            }
            catch (Exception ex)
            {
                // CODE_PATH already ends in "WithdrawRequest.", so this message reads
                // "DAL.WithdrawRequest.WithdrawRequest.GetTotalAmount(...):".
                throw new Exception(CODE_PATH + "WithdrawRequest.GetTotalAmount(...):" + ex.Message);
            }
        }

		#endregion
    }
}
