/*
 * Writes and reads commission records in the Member_Commission_Logs table, built from the
 * configured prefix. Insert, the receipt lookup and one list overload run on a caller's
 * SqlTransaction, so they see and join that transaction's uncommitted work. Update and the other
 * reads open their own connection. Filters follow the same rules throughout: no leading WHERE or
 * AND, appended after WHERE 1=1 AND, with optional ORDER BY text. Rows fetched as DataRows become
 * entities through ConvertDataRowToEntity, which skips DBNull columns.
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
	/// <summary>
	/// Derives from DAOBase for the ConnectionString used by the paged list and the count; the
	/// other methods read DBConfig.ConnectionString.
	/// </summary>
	public class MemberCommissionLog:DAOBase
	{
		#region  成员方法
		/// <summary>
		/// Methods append only their own name to this prefix, so a failure reads
		/// DAL.MemberCommissionLog.Insert(...): followed by the inner message.
		/// </summary>
		private const string CODE_PATH = "DAL.MemberCommissionLog.";
		private static string Tb_Prefix=DBConfig.Tb_Prefix;
		private string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "Member_Commission_Logs(MemberID,ConsumerID,ConsumerName,Consumer_ParentID,Consumer_Life_Line,Consumer_Life_Level,Transaction_Amount,Transaction_Date,Transaction_Type,Commissions,Transaction_Shop_Code,Transaction_Shop_Name,Transaction_ReceiptNo)VALUES(@MemberID,@ConsumerID,@ConsumerName,@Consumer_ParentID,@Consumer_Life_Line,@Consumer_Life_Level,@Transaction_Amount,@Transaction_Date,@Transaction_Type,@Commissions,@Transaction_Shop_Code,@Transaction_Shop_Name,@Transaction_ReceiptNo)";
		private string SQL_DELETE= "DELETE FROM " + Tb_Prefix + "Member_Commission_Logs WHERE RID=@RID";
		/// <summary>
		/// Overwrites every column of the row with a matching RID. The entity passed to Update must
		/// therefore carry its RID and all current values, not only the changed ones.
		/// </summary>
		private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "Member_Commission_Logs SET MemberID=@MemberID,ConsumerID=@ConsumerID,ConsumerName=@ConsumerName,Consumer_ParentID=@Consumer_ParentID,Consumer_Life_Line=@Consumer_Life_Line,Consumer_Life_Level=@Consumer_Life_Level,Transaction_Amount=@Transaction_Amount,Transaction_Date=@Transaction_Date,Transaction_Type=@Transaction_Type,Commissions=@Commissions,Transaction_Shop_Code=@Transaction_Shop_Code,Transaction_Shop_Name=@Transaction_Shop_Name,Transaction_ReceiptNo=@Transaction_ReceiptNo WHERE RID=@RID";
		private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "Member_Commission_Logs WHERE RID=@RID";
		/// <summary>
		/// Matches on both type and receipt number, so the same receipt number under another
		/// Transaction_Type counts as a separate record.
		/// </summary>
		private string SQL_GETENTITY_BY_RECEIPTNO = "SELECT * FROM " + Tb_Prefix + "Member_Commission_Logs WHERE Transaction_Type=@Transaction_Type AND Transaction_ReceiptNo=@Transaction_ReceiptNo";
		private string SQL_EXISTS_BY_ID = "SELECT * FROM " + Tb_Prefix + "Member_Commission_Logs WHERE RID=@RID";
		private string SQL_EXISTS_BY_NAME = "SELECT * FROM " + Tb_Prefix + "Member_Commission_Logs WHERE Transaction_Shop_Name=@Transaction_Shop_Name";
		private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "Member_Commission_Logs";
		private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "Member_Commission_Logs";
		/// <summary>
		/// GetTopXDataList fills the {0} placeholder with the requested row count before any filter
		/// is appended.
		/// </summary>
		private string SQL_GET_TOPX_LIST = "SELECT TOP {0} * FROM " + Tb_Prefix + "Member_Commission_Logs";
		private string PRO_GETLIST = Tb_Prefix + "Pager201301";
		/// <summary>
		/// Written by Insert and Update; the paged list and the receipt lookup build local arrays
		/// instead.
		/// </summary>
		private SqlParameter[] parms;

		#region 表Member_Commission_Logs
		/// <summary>
		/// 增加一条记录
		/// </summary>
		/// <param name="entity">会员佣金明细表实体</param>
		/// <param name="trans">sql事务对象</param>
		/// <returns></returns>
		public bool Insert(MemberCommissionLogInfo entity,SqlTransaction trans)
		{
			// Runs on the caller's transaction, so the row commits or rolls back with that
			// transaction. Returns true when a row was written.
			try
			{
				parms=GetParameters(entity);
				int retVal = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_INSERT, parms);
				return retVal>0?true:false;
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH + "Insert(...):" + ex.Message);
			}
		}
		/// <summary>
		/// 修改一条记录
		/// </summary>
		/// <param name="entity">会员佣金明细表实体</param>
		/// <returns></returns>
		public bool Update(MemberCommissionLogInfo entity)
		{
			// Uses its own connection, so the change commits at once, independent of any open
			// transaction. Returns false when no row has the entity's RID.
			try
			{
				parms=GetParameters(entity);
				int retVal = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
				return retVal>0?true:false;
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH + "Update(...):" + ex.Message);
			}
		}

		/// <summary>
		/// 查询数据列表
		/// </summary>
		/// <param name="sqlFilter">SQL 过滤条件（不带“where”，如：[Date]>'2011-12-05'）</param>
		/// <param name="orderBy">排序表达式（如：[Date]ASC, [Goods_Name]DESC）</param>
		/// <returns>DataTable</returns>
		public DataTable GetDataList(string sqlFilter, string orderBy)
		{
			// Null becomes empty, and a trimmed upper-case copy is checked so that " where RID>1"
			// is rejected before any SQL is built. These throws sit outside the try and carry no
			// CODE_PATH prefix.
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

			string strSql = SQL_GETLIST;
			if(!string.IsNullOrEmpty(sqlFilter))
			{
				// With filter MemberID='M1' and order Transaction_Date DESC, the text becomes
				// SELECT * FROM <prefix>Member_Commission_Logs WHERE 1=1 AND MemberID='M1' ORDER
				// BY Transaction_Date DESC.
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
				throw new Exception(CODE_PATH + "GetDataList(...):" + ex.Message);
			}
		}

		/// <summary>
		/// 查询数据列表
		/// </summary>
		/// <param name="sqlFilter">SQL 过滤条件（不带“where”，如：[Date]>'2011-12-05'）</param>
		/// <param name="orderBy">排序表达式（如：[Date]ASC, [Goods_Name]DESC）</param>
		/// <param name="trans">sql事务对象</param>
		/// <returns>DataTable</returns>
		public DataTable GetDataList(string sqlFilter, string orderBy, SqlTransaction trans)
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

			string strSql = SQL_GETLIST;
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
				// Same query as the overload above, but run on the transaction's connection, so
				// rows inserted earlier in that transaction are visible to it.
				DataSet ds=SQLHelper.ExecuteDataset(trans, CommandType.Text, strSql);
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
			// Sends the bare filter, RID as key field, orderBy, and the page index and size to the
			// shared paging stored procedure. The filter gets no WHERE here.
			SqlParameter[] parms={
									SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix + "Member_Commission_Logs"),
									SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
									SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"RID"),
									SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
									SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
									SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)
			};
			try
			{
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
			// These checks sit inside the try, so their messages come back prefixed with
			// DAL.MemberCommissionLog.GetDataListCnt(...):. An empty filter leaves only a trailing
			// space after the table name, and every row is counted.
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
					sqlFilter = "WHERE "+sqlFilter;
				}

				string strSql = SQL_GETLIST_CNT + " " + sqlFilter;
				// COUNT(*) is an int in SQL Server, so the unboxing cast matches. Calling this
				// with the filter given to the paged GetDataList yields the total for that pager.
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
			// topNum is formatted into the text, so 5 gives SELECT TOP 5 * FROM .... SQL applies
			// TOP after WHERE and ORDER BY, so with an order the first topNum rows of that order
			// come back.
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
		/// 按交易类型和交易单号取一条记录（在事务中）；无记录时返回 null
		/// </summary>
		public MemberCommissionLogInfo GetEntityByReceiptNo(string transactionType, string transactionReceiptNo, SqlTransaction trans)
		{
			// Runs inside the caller's transaction, so it sees that transaction's own inserts. If
			// several rows share the type and receipt number, only the first one returned is
			// converted; no row gives null.
			try
			{
				SqlParameter[] param ={
					SQLHelper.MakeInParam("@Transaction_Type",SqlDbType.VarChar,transactionType),
					SQLHelper.MakeInParam("@Transaction_ReceiptNo",SqlDbType.VarChar,transactionReceiptNo)
				};
				DataTable dt = SQLHelper.ExecuteDataset(trans, CommandType.Text, SQL_GETENTITY_BY_RECEIPTNO, param).Tables[0];
				return dt.Rows.Count > 0 ? ConvertDataRowToEntity(dt.Rows[0]) : null;
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH + "GetEntityByReceiptNo(...):" + ex.Message);
			}
		}

		/// <summary>
		/// 得到查询参数
		/// </summary>
		/// <param name="entity">会员佣金明细表实体</param>
		/// <returns></returns>
		private SqlParameter[] GetParameters(MemberCommissionLogInfo entity)
		{
			 // One parameter per column plus @RID. Update needs @RID for its WHERE clause, while
			 // the INSERT text ignores it.
			 SqlParameter[] param ={
									SQLHelper.MakeInParam("@RID",SqlDbType.Int,entity.RID),
									SQLHelper.MakeInParam("@MemberID",SqlDbType.VarChar,entity.MemberID),
									SQLHelper.MakeInParam("@ConsumerID",SqlDbType.VarChar,entity.ConsumerID),
									SQLHelper.MakeInParam("@ConsumerName",SqlDbType.VarChar,entity.ConsumerName),
									SQLHelper.MakeInParam("@Consumer_ParentID",SqlDbType.VarChar,entity.Consumer_ParentID),
									SQLHelper.MakeInParam("@Consumer_Life_Line",SqlDbType.VarChar,entity.Consumer_Life_Line),
									SQLHelper.MakeInParam("@Consumer_Life_Level",SqlDbType.Int,entity.Consumer_Life_Level),
									SQLHelper.MakeInParam("@Transaction_Amount",SqlDbType.Decimal,entity.Transaction_Amount),
									SQLHelper.MakeInParam("@Transaction_Date",SqlDbType.DateTime,entity.Transaction_Date),
									SQLHelper.MakeInParam("@Transaction_Type",SqlDbType.VarChar,entity.Transaction_Type),
									SQLHelper.MakeInParam("@Commissions",SqlDbType.Decimal,entity.Commissions),
									SQLHelper.MakeInParam("@Transaction_Shop_Code",SqlDbType.VarChar,entity.Transaction_Shop_Code),
									SQLHelper.MakeInParam("@Transaction_Shop_Name",SqlDbType.VarChar,entity.Transaction_Shop_Name),
									SQLHelper.MakeInParam("@Transaction_ReceiptNo",SqlDbType.VarChar,entity.Transaction_ReceiptNo)
            };
			return param;
		}

		/// <summary>
		/// 得到主键参数
		/// </summary>
		/// <param name="rID">会员佣金明细表编号</param>
		/// <returns></returns>
		private SqlParameter[] GetKeyParameter(int rID)
		{
			 SqlParameter[] param ={
				SQLHelper.MakeInParam("@RID",SqlDbType.Int,rID)
            };
			return param;
		}

		/// <summary>
		/// 将DataRow数据行转换到Entity实体
		/// </summary>
		/// <param name="row">要转换的数据行</param>
		/// <returns></returns>
        public MemberCommissionLogInfo ConvertDataRowToEntity(DataRow row)
		{
            // Reads every column by name, so the row must come from a table holding all fourteen
            // columns; a missing column makes the DataRow indexer throw. DBNull values are
            // skipped, leaving whatever a new entity holds for that property.
            MemberCommissionLogInfo entity = new MemberCommissionLogInfo();
			if(row["RID"]!=DBNull.Value) entity.RID = Convert.ToInt32(row["RID"]);
			if(row["MemberID"]!=DBNull.Value) entity.MemberID =row["MemberID"].ToString();
			if(row["ConsumerID"]!=DBNull.Value) entity.ConsumerID =row["ConsumerID"].ToString();
			if(row["ConsumerName"]!=DBNull.Value) entity.ConsumerName =row["ConsumerName"].ToString();
			if(row["Consumer_ParentID"]!=DBNull.Value) entity.Consumer_ParentID =row["Consumer_ParentID"].ToString();
			if(row["Consumer_Life_Line"]!=DBNull.Value) entity.Consumer_Life_Line =row["Consumer_Life_Line"].ToString();
			if(row["Consumer_Life_Level"]!=DBNull.Value) entity.Consumer_Life_Level = Convert.ToInt32(row["Consumer_Life_Level"]);
			if(row["Transaction_Amount"]!=DBNull.Value) entity.Transaction_Amount = Convert.ToDecimal(row["Transaction_Amount"]);
			if(row["Transaction_Date"]!=DBNull.Value) entity.Transaction_Date = Convert.ToDateTime(row["Transaction_Date"]);
			if(row["Transaction_Type"]!=DBNull.Value) entity.Transaction_Type =row["Transaction_Type"].ToString();
			if(row["Commissions"]!=DBNull.Value) entity.Commissions = Convert.ToDecimal(row["Commissions"]);
			if(row["Transaction_Shop_Code"]!=DBNull.Value) entity.Transaction_Shop_Code =row["Transaction_Shop_Code"].ToString();
			if(row["Transaction_Shop_Name"]!=DBNull.Value) entity.Transaction_Shop_Name =row["Transaction_Shop_Name"].ToString();
			if(row["Transaction_ReceiptNo"]!=DBNull.Value) entity.Transaction_ReceiptNo =row["Transaction_ReceiptNo"].ToString();
            return entity;
		}
		#endregion
	}
}
