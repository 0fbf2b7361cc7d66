/*
 * Reads and writes rows of the prefixed Member_Commission_MonthReports table, where each row holds
 * one member's commission total for one month and is keyed by MemberID plus MonthStr. Insert,
 * Update and GetEntity run inside a caller's SqlTransaction. Delete, ExistsByID and the list
 * queries pass a connection string instead. Rows come back either as
 * MemberCommissionMonthReportInfo objects, filled from a reader by FillEntity or from a DataRow by
 * ConvertDataRowToEntity, or as DataTables. The list methods share one filter rule: the caller
 * passes a bare condition, without a leading WHERE or AND, and it is appended to the SQL text.
 * Database failures are rethrown as a plain Exception whose message starts with CODE_PATH and the
 * method name.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Modules.Membershop.Core.Models;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Membershop.Core.DataAccess
{
	public class MemberCommissionMonthReport:DAOBase
	{
		#region  成员方法
		/// <summary>
		/// Prefix for wrapped error messages, so a failure in Delete reads as
		/// DAL.MemberCommissionMonthReport.Delete(...): followed by the original message.
		/// </summary>
		private const string CODE_PATH = "DAL.MemberCommissionMonthReport.";
		/// <summary>
		/// Static, so it is read from DBConfig once when the type is first used; the instance SQL
		/// strings below are built from it afterwards, because static initializers run before any
		/// instance field initializer.
		/// </summary>
		private static string Tb_Prefix=DBConfig.Tb_Prefix;
		/// <summary>
		/// RID is not in the column list, so the entity's RID is never written by Insert.
		/// </summary>
		private string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "Member_Commission_MonthReports(MemberID,MonthStr,Commissions)VALUES(@MemberID,@MonthStr,@Commissions)";
		private string SQL_DELETE= "DELETE FROM " + Tb_Prefix + "Member_Commission_MonthReports WHERE MemberID=@MemberID AND MonthStr=@MonthStr";
		/// <summary>
		/// MemberID and MonthStr are set to the same values they are matched on, so Update can
		/// change only Commissions for an existing member and month.
		/// </summary>
		private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "Member_Commission_MonthReports SET MemberID=@MemberID,MonthStr=@MonthStr,Commissions=@Commissions WHERE MemberID=@MemberID AND MonthStr=@MonthStr";
		private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "Member_Commission_MonthReports WHERE MemberID=@MemberID AND MonthStr=@MonthStr";
		/// <summary>
		/// Matches on MemberID alone, so ExistsByID is true when the member has a report for any
		/// month.
		/// </summary>
		private string SQL_EXISTS_BY_ID = "SELECT * FROM " + Tb_Prefix + "Member_Commission_MonthReports WHERE MemberID=@MemberID";
		private string SQL_EXISTS_BY_NAME = "SELECT * FROM " + Tb_Prefix + "Member_Commission_MonthReports WHERE ";
		private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "Member_Commission_MonthReports";
		private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "Member_Commission_MonthReports";
		/// <summary>
		/// The {0} placeholder is filled by string.Format in GetTopXDataList; topNum 10 gives
		/// SELECT TOP 10 * FROM the prefixed table.
		/// </summary>
		private string SQL_GET_TOPX_LIST = "SELECT TOP {0} * FROM " + Tb_Prefix + "Member_Commission_MonthReports";
		/// <summary>
		/// Name of the paging stored procedure, built with the same table prefix; the paged
		/// GetDataList calls it instead of building SQL text.
		/// </summary>
		private string PRO_GETLIST = Tb_Prefix + "Pager201301";
		/// <summary>
		/// Shared array overwritten by each Insert and Update call; the other methods build their
		/// parameters in local variables.
		/// </summary>
		private SqlParameter[] parms;
		#region 表Member_Commission_MonthReports
		/// <summary>
		/// 增加一条记录
		/// </summary>
		/// <param name="entity">会员佣金月度统计报表实体</param>
		/// <param name="trans">sql事务对象</param>
		/// <returns></returns>
		public bool Insert(MemberCommissionMonthReportInfo entity, SqlTransaction trans)
		{
			// The insert joins the caller's transaction, so committing or rolling back is left to
			// the caller; the result is true when at least one row was affected.
			try
			{
				parms=GetParameters(entity);
				int retVal = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_INSERT, parms);
				return retVal>0?true:false;
			}
			catch(Exception ex)
			{
				// Only the message is carried into the new Exception; the original exception
				// object and its type are not attached, so callers can only catch Exception.
				throw new Exception(CODE_PATH + "Insert(...):" + ex.Message);
			}
		}

		/// <summary>
		/// 删除一条记录
		/// </summary>
		/// <param name="memberID">会员编号</param>
		/// <param name="monthStr">月份</param>
		/// <returns></returns>
		public bool Delete(string memberID, string monthStr)
		{
			try
			{
				// Both key columns are bound, because MemberID alone would delete every month of
				// that member.
				SqlParameter[] param =
				{
					SQLHelper.MakeInParam("@MemberID",SqlDbType.VarChar,memberID),
					SQLHelper.MakeInParam("@MonthStr",SqlDbType.VarChar,monthStr)
				};
				// Runs on a connection from DBConfig.ConnectionString with no transaction, unlike
				// Insert and Update; false means no row had this member and month.
				int retVal = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, param);
				return retVal>0?true:false;
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH + "Delete(...):" + ex.Message);
			}
		}
		/// <summary>
		/// 修改一条记录
		/// </summary>
		/// <param name="entity">会员佣金月度统计报表实体</param>
		/// <param name="trans">sql事务对象</param>
		/// <returns></returns>
		public bool Update(MemberCommissionMonthReportInfo entity, SqlTransaction trans)
		{
			try
			{
				parms=GetParameters(entity);
				// Uses the caller's transaction like Insert; false means no row had the entity's
				// MemberID and MonthStr.
				int retVal = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_UPDATE, parms);
				return retVal>0?true:false;
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH + "Update(...):" + ex.Message);
			}
		}
		/// <summary>
		/// 是否存在该记录
		/// </summary>
		/// <param name="memberID">会员编号</param>
		/// <returns></returns>
		public bool ExistsByID(string memberID)
		{
			bool exists = false;
			try
			{
				// GetKeyParameter supplies only @MemberID, matching SQL_EXISTS_BY_ID.
				SqlParameter[] param = GetKeyParameter(memberID);
				SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, param);
				// A single row is enough to answer, so the reader is read at most once.
				if (dr.Read())
				{
					exists = true;
				}
				dr.Close();
				return exists;
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH + "ExistsByID(...):" + ex.Message);
			}
		}

		/// <summary>
		/// 得到一个实体对象
		/// </summary>
		/// <param name="memberID">会员编号</param>
		/// <param name="monthStr">月份</param>
		/// <param name="trans">sql事务对象</param>
		/// <returns></returns>
		public MemberCommissionMonthReportInfo GetEntity(string memberID, string monthStr, SqlTransaction trans)
		{
			 // Created before the query so that a missing row yields an entity with default
			 // property values rather than null; callers must inspect the fields to tell the two
			 // cases apart.
			 MemberCommissionMonthReportInfo entity=new MemberCommissionMonthReportInfo();
			 try
			 {
				 SqlParameter[] parms =
				 {
					SQLHelper.MakeInParam("@MemberID",SqlDbType.VarChar,memberID),
					SQLHelper.MakeInParam("@MonthStr",SqlDbType.VarChar,monthStr)
				 };
				 // Reads inside the caller's transaction, so rows that transaction has inserted or
				 // changed but not yet committed are visible here.
				 SqlDataReader dr = SQLHelper.ExecuteReader(trans, CommandType.Text, SQL_GETENTITY, parms);
				 if (dr.Read())
				 {            
					// Only the first matching row is used.
					this.FillEntity(entity, dr);
				 }
				 dr.Close();
				 return entity;
			 }
			 catch(Exception ex)
			 {
				 throw new Exception(CODE_PATH + "GetEntity(...):" + ex.Message);
			 }
		}


		/// <summary>
		/// 从一个数据行中填充实体
		/// </summary>
		/// <param name="entity">Entity</param>
		/// <param name="dr">SqlDataReader</param>
		private void FillEntity(MemberCommissionMonthReportInfo entity, SqlDataReader dr)
		{
			// Columns are converted without a DBNull check: Convert.ToInt32 and Convert.ToDecimal
			// throw InvalidCastException on DBNull, while ToString on a DBNull MemberID or
			// MonthStr gives an empty string.
			entity.RID = Convert.ToInt32(dr["RID"]);
			entity.MemberID = dr["MemberID"].ToString();
			entity.MonthStr = dr["MonthStr"].ToString();
			entity.Commissions=Convert.ToDecimal(dr["Commissions"]);
		}


		/// <summary>
		/// 查询数据列表
		/// </summary>
		/// <param name="sqlFilter">SQL 过滤条件（不带“where”，如：[Date]>'2011-12-05'）</param>
		/// <param name="orderBy">排序表达式（如：[Date]ASC, [Goods_Name]DESC）</param>
		/// <returns>DataTable</returns>
		public DataTable GetDataList(string sqlFilter, string orderBy)
		{
			// null is treated as no filter; the upper-cased trimmed copy is only used for the
			// prefix checks, and the original text is what gets appended.
			sqlFilter = (sqlFilter==null)?string.Empty:sqlFilter;
			string sqlFilterUpper = sqlFilter.ToUpper().Trim();
			// A filter such as ' where MemberID=...' is refused before any SQL runs, since the
			// method adds WHERE itself; these throws sit outside the try, so their messages lack
			// the CODE_PATH prefix.
			if(sqlFilterUpper.StartsWith("WHERE"))
			{
				throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
			}
			if(sqlFilterUpper.StartsWith("AND"))
			{
				throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
			}

			string strSql = SQL_GETLIST;
			if(!string.IsNullOrEmpty(sqlFilter))
			{
				// 1=1 lets the caller's condition follow AND directly; filter MonthStr='x'
				// produces SELECT * FROM the prefixed table WHERE 1=1 AND MonthStr='x'.
				strSql+=" WHERE 1=1 AND "+sqlFilter;
			}
			if(!string.IsNullOrEmpty(orderBy))
			{
				// orderBy is appended as given, for example Commissions DESC; null or empty adds
				// no ORDER BY at all.
				strSql+=" ORDER BY "+orderBy;
			}

			try
			{
				DataSet ds=SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, strSql);
				// Only the first table of the DataSet is returned.
				return ds.Tables[0];
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH + "GetDataList(...):" + ex.Message);
			}
		}

		/// <summary>
		/// 查询数据列表
		/// </summary>
		/// <param name="sqlFilter">SQL 过滤条件（不带“where”，如：[Date]>'2011-12-05'）</param>
		/// <param name="orderBy">排序表达式（如：[Date]ASC, [Goods_Name]DESC）</param>
		/// <returns>DataTable</returns>
		public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
		{
			sqlFilter = (sqlFilter==null)?string.Empty:sqlFilter;
			string sqlFilterUpper = sqlFilter.ToUpper().Trim();
			if(sqlFilterUpper.StartsWith("WHERE"))
			{
				throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
			}
			if(sqlFilterUpper.StartsWith("AND"))
			{
				throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
			}
			// Paging is done by the stored procedure; this method only hands it the table name,
			// the bare filter, RID as key column, the order expression, the page index and the
			// page size.
			SqlParameter[] parms={
									SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix + "Member_Commission_MonthReports"),
									SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
									SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"RID"),
									SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
									SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
									SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)
			};
			try
			{
				// Uses the ConnectionString member here, not DBConfig.ConnectionString as the
				// unpaged overload does.
				DataSet ds=SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
				return ds.Tables[0];
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH + "GetDataList(...):" + ex.Message);
			}
		}

		/// <summary>
		/// 查询数据列表 条数
		/// </summary>
		/// <param name="sqlFilter">SQL 过滤条件（不带“where”，如：[Date]>'2011-12-05'）</param>
		public int GetDataListCnt(string sqlFilter)
		{
			// The filter checks sit inside this try, so their errors come out wrapped as
			// DAL.MemberCommissionMonthReport.GetDataListCnt(...): plus the original message.
			try
			{
				sqlFilter = (sqlFilter==null)?string.Empty:sqlFilter;
				string sqlFilterUpper = sqlFilter.ToUpper().Trim();
				if(sqlFilterUpper.StartsWith("WHERE"))
				{
					throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
				}
				if(sqlFilterUpper.StartsWith("AND"))
				{
					throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
				}
				if(!string.IsNullOrEmpty(sqlFilter))
				{
					// Unlike the list queries, only WHERE is prefixed here, without 1=1 AND.
					sqlFilter = "WHERE "+sqlFilter;
				}

				// An empty filter leaves SELECT COUNT(*) FROM the table followed by a space, which
				// counts every row.
				string strSql = SQL_GETLIST_CNT + " " + sqlFilter;
				// COUNT(*) yields an int from SQL Server, so the unboxing cast matches the
				// scalar's type.
				return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, strSql);
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH + "GetDataListCnt(...):" + ex.Message);
			}
		}

		/// <summary>
		/// 查询头几条的列表
		/// </summary>
		/// <param name="topNum">头几条</param>
		/// <param name="sqlFilter">SQL 过滤条件（不带“where”，如：[Date]>'2011-12-05'）</param>
		/// <param name="orderBy">排序表达式（如：[Date]ASC, [Goods_Name]DESC）</param>
		/// <returns></returns>
		public DataTable GetTopXDataList(int topNum, string sqlFilter, string orderBy)
		{
			sqlFilter = (sqlFilter==null)?string.Empty:sqlFilter;
			string sqlFilterUpper = sqlFilter.ToUpper().Trim();
			if(sqlFilterUpper.StartsWith("WHERE"))
			{
				throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
			}
			if(sqlFilterUpper.StartsWith("AND"))
			{
				throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
			}
			// topNum goes into the text as a number: 5 gives SELECT TOP 5 *, and 0 gives an empty
			// table.
			string strSql = string.Format(SQL_GET_TOPX_LIST,topNum.ToString());
			if(!string.IsNullOrEmpty(sqlFilter))
			{
				strSql+=" WHERE 1=1 AND "+sqlFilter;
			}
			if(!string.IsNullOrEmpty(orderBy))
			{
				strSql+=" ORDER BY "+orderBy;
			}
			try
			{
				DataSet ds=SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, strSql);
				return ds.Tables[0];
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH + "GetTopXDataList(...):" + ex.Message);
			}
		}
		#endregion


		/// <summary>
		/// 得到查询参数
		/// </summary>
		/// <param name="entity">会员佣金月度统计报表实体</param>
		/// <returns></returns>
		private SqlParameter[] GetParameters(MemberCommissionMonthReportInfo entity)
		{
			 // Binds all four entity properties; each statement uses only the parameter names that
			 // appear in its text.
			 SqlParameter[] param ={
									SQLHelper.MakeInParam("@RID",SqlDbType.Int,entity.RID),
									SQLHelper.MakeInParam("@MemberID",SqlDbType.VarChar,entity.MemberID),
									SQLHelper.MakeInParam("@MonthStr",SqlDbType.VarChar,entity.MonthStr),
									SQLHelper.MakeInParam("@Commissions",SqlDbType.Decimal,entity.Commissions)
            };
			return param;
		}

		/// <summary>
		/// 得到主键参数
		/// </summary>
		/// <param name="memberID">会员编号</param>
		/// <returns></returns>
		private SqlParameter[] GetKeyParameter(string memberID)
		{
			 // Only @MemberID, because ExistsByID is the only caller in this class and it matches
			 // on that column alone.
			 SqlParameter[] param ={
				SQLHelper.MakeInParam("@MemberID",SqlDbType.VarChar,memberID)
            };
			return param;
		}

		/// <summary>
		/// 将DataRow数据行转换到Entity实体
		/// </summary>
		/// <param name="row">要转换的数据行</param>
		/// <returns></returns>
        public MemberCommissionMonthReportInfo ConvertDataRowToEntity(DataRow row)
		{
            MemberCommissionMonthReportInfo entity = new MemberCommissionMonthReportInfo();
			// Unlike FillEntity, each column is copied only when it is not DBNull, so a NULL
			// column leaves that property at its default value.
			if(row["RID"]!=DBNull.Value) entity.RID = Convert.ToInt32(row["RID"]);
			if(row["MemberID"]!=DBNull.Value) entity.MemberID =row["MemberID"].ToString();
			if(row["MonthStr"]!=DBNull.Value) entity.MonthStr =row["MonthStr"].ToString();
			if(row["Commissions"]!=DBNull.Value) entity.Commissions = Convert.ToDecimal(row["Commissions"]);
            return entity;
		}
		#endregion
	}
}
