/*
 * Stores and reads member wallet withdrawal records in the prefixed Member_WalletWithdraw table
 * through the SQLHelper utility. Insert binds every field of a WalletWithdrawInfo through
 * GetParameters, runs on a transaction supplied by the caller, and returns the new identity
 * through an out parameter. The read methods take a connection string instead of a transaction.
 * The list, count and sum queries take a raw SQL condition fragment that must not begin with WHERE
 * or AND, because each method adds its own WHERE; the paged list passes the fragment to a shared
 * paging stored procedure. Errors raised inside the query blocks are rethrown as a plain Exception
 * whose message starts with the class path.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using PRINENOR.Utils;


using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Modules.Membershop.Core.Models.Charge;
using PRINENOR.Modules.Membershop.Core.Models;

namespace PRINENOR.Modules.Membershop.Core.DataAccess.Charge
{
	/// <summary>
	/// WalletWithdraw数据访问类:Wallet withdraw record
	/// </summary>
	public class WalletWithdraw : DAOBase
	{

		/// <summary>
		/// Prefix for each rethrown error message; an Insert failure, for example, reads
		/// "DAL.WalletWithdraw.WalletWithdraw.Insert(...):" followed by the original message.
		/// </summary>
		private const string CODE_PATH = "DAL.WalletWithdraw.";

		/// <summary>
		/// Holds the parameter array built by the most recent Insert on this instance; the other
		/// methods build local arrays instead.
		/// </summary>
		private SqlParameter[] parms = null;
		
		#region  Add And Update And Delete Method

		//所在表名前缀
		private static string Tb_Prefix = DBConfig.Tb_Prefix;

		/// <summary>
		/// Tb_Prefix is static, so it is set when the type is initialized, before these instance
		/// SQL strings are built. The trailing SELECT SCOPE_IDENTITY() returns the identity created
		/// by this INSERT in the same batch, and Insert reads it back as the new key.
		/// </summary>
		private string SQL_INSERT = "INSERT INTO " + Tb_Prefix +
			"Member_WalletWithdraw(CardNo,MemberID,Member_Name,Sex,MobileNo,BizNo,Withdraw_Date,Withdraw_Amount,Operator_Code,Operator_Name,Shop_Code,Shop_Name,PayType_Code,PayType_Name,Member_Account_No,Member_Account_Type,Member_Bank_Name,Member_Account_Name,Remark,Request_No,Settle_Account_Flag,Settle_Account_ID)" +
			"VALUES(@CardNo,@MemberID,@Member_Name,@Sex,@MobileNo,@BizNo,@Withdraw_Date,@Withdraw_Amount,@Operator_Code,@Operator_Name,@Shop_Code,@Shop_Name,@PayType_Code,@PayType_Name,@Member_Account_No,@Member_Account_Type,@Member_Bank_Name,@Member_Account_Name,@Remark,@Request_No,@Settle_Account_Flag,@Settle_Account_ID);SELECT SCOPE_IDENTITY() AS ID";

		/// <summary>
		/// If several rows share a BizNo, GetEntityByBizNo keeps only the first row the reader
		/// returns.
		/// </summary>
		private string SQL_GETENTITY_BY_BIZNO = "SELECT * FROM " + Tb_Prefix + "Member_WalletWithdraw WHERE BizNo=@BizNo";

		/// <summary>
		/// GetDataList appends " WHERE 1=1 AND &lt;filter&gt;" and " ORDER BY &lt;orderBy&gt;" to
		/// this base query when those arguments are given.
		/// </summary>
		private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "Member_WalletWithdraw";

		/// <summary>
		/// GetDataListCnt appends " WHERE &lt;filter&gt;" when a filter is given.
		/// </summary>
		private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "Member_WalletWithdraw";

		/// <summary>
		/// SUM returns NULL rather than 0 when no row matches; GetTotalAmount maps that NULL to 0.
		/// </summary>
		private string SQL_GET_TOTALAMOUNT = "SELECT SUM(Withdraw_Amount) as TotalAmount FROM " + Tb_Prefix + "Member_WalletWithdraw";

		#endregion

		#region  Pageing And Method
		/// <summary>
		/// The shared paging procedure; the paged GetDataList passes it the table name, filter, key
		/// column, order, page index and page size.
		/// </summary>
		private string PRO_GETLIST = Tb_Prefix + "Pager201301";
		#endregion

		#region  Add_Update_Method
		
		/// <summary>
		///  增加一条数据
		/// </summary>		
		/// <param name="key">返回编号ID</param>
		public bool Insert(WalletWithdrawInfo entity, SqlTransaction trans, out int key)
		{
			// key stays 0 unless the scalar comes back as a positive number, but the method still
			// returns true; only an exception signals failure.
			key = 0;
			try
			{
				this.parms = this.GetParameters(entity);
				// Runs on the caller's transaction, so the new row commits or rolls back together
				// with the rest of that transaction.
				object insertedID = SQLHelper.ExecuteScalar(trans, System.Data.CommandType.Text, this.SQL_INSERT, this.parms);
				if (insertedID != null && Convert.ToInt32(insertedID) > 0)
				{
					// SCOPE_IDENTITY returns a numeric value, so the key is parsed from its string
					// form; a returned 1024 gives key = 1024.
					key = int.Parse(insertedID.ToString());
				}
				return true;
			}
			catch (Exception err)
			{
				// Only the message is kept; the original exception is not attached as the inner
				// exception, so callers lose its type and stack trace.
				throw new Exception(CODE_PATH + "WalletWithdraw.Insert(...):" + err.Message);
			}
		}
		#endregion

		#region  Getting And Exists_Method

		/// <summary>
		/// 获取WalletWithdraw的实体:WalletWithdraw
		/// </summary>
		public WalletWithdrawInfo GetEntityByBizNo(string bizNo)
		{
			// Created before the query, so a BizNo with no matching row returns a fresh
			// WalletWithdrawInfo with its default values, never null.
			WalletWithdrawInfo entity = new WalletWithdrawInfo();
			try
			{
				SqlParameter[] myParms = new SqlParameter[] { SQLHelper.MakeInParam("@BizNo", SqlDbType.VarChar, bizNo) };
				using (SqlDataReader myReader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, System.Data.CommandType.Text, SQL_GETENTITY_BY_BIZNO, myParms))
				{
					// String columns go through ToString, so a NULL becomes an empty string. A
					// NULL in RID, Withdraw_Date, Withdraw_Amount or Settle_Account_ID makes
					// Convert throw, and the catch below rewraps that error.
					if (myReader.Read())
					{
						entity.RID = Convert.ToInt32(myReader["RID"]);
						entity.CardNo = myReader["CardNo"].ToString();
						entity.MemberID = myReader["MemberID"].ToString();
						entity.Member_Name = myReader["Member_Name"].ToString();
						entity.Sex = myReader["Sex"].ToString();
						entity.MobileNo = myReader["MobileNo"].ToString();
						entity.BizNo = myReader["BizNo"].ToString();
						entity.Withdraw_Date = Convert.ToDateTime(myReader["Withdraw_Date"]);
						entity.Withdraw_Amount = Convert.ToDecimal(myReader["Withdraw_Amount"]);
						entity.Operator_Code = myReader["Operator_Code"].ToString();
						entity.Operator_Name = myReader["Operator_Name"].ToString();
						entity.Shop_Code = myReader["Shop_Code"].ToString();
						entity.Shop_Name = myReader["Shop_Name"].ToString();
						entity.PayType_Code = myReader["PayType_Code"].ToString();
						entity.PayType_Name = myReader["PayType_Name"].ToString();
						entity.Member_Account_No = myReader["Member_Account_No"].ToString();
						entity.Member_Account_Type = myReader["Member_Account_Type"].ToString();
						entity.Member_Bank_Name = myReader["Member_Bank_Name"].ToString();
						entity.Member_Account_Name = myReader["Member_Account_Name"].ToString();
						entity.Remark = myReader["Remark"].ToString();
						entity.Request_No = myReader["Request_No"].ToString();
						entity.Settle_Account_Flag = myReader["Settle_Account_Flag"].ToString();
						entity.Settle_Account_ID = Convert.ToInt32(myReader["Settle_Account_ID"]);
					}
				}
				return entity;
			}
			catch (Exception err)
			{
				throw new Exception(CODE_PATH + "WalletWithdraw.GetEntityByBizNo(...):" + err.Message);
			}
		}

		/// <summary>
		/// 获取WalletWithdraw的数据集合:WalletWithdraw
		/// </summary>
		public DataTable GetDataList(string sqlFilter, string orderBy)
		{
			// A null filter is treated as empty, which gives the unfiltered query.
			sqlFilter = (sqlFilter == null ? String.Empty : sqlFilter);
			// Case and surrounding spaces are ignored only for this check; the untrimmed filter is
			// what gets appended. Both "where x=1" and "  AND x=1" are rejected.
			string sqlFilterUpper = sqlFilter.ToUpper().Trim();
			if (sqlFilterUpper.StartsWith("WHERE"))
			{
				// These validation exceptions are thrown before the try block, so unlike query
				// failures they do not carry the CODE_PATH prefix.
				throw new System.Exception("参数[sqlFilter]的值不能以\"where\"开头！");
			}
			if (sqlFilterUpper.StartsWith("AND"))
			{
				throw new System.Exception("参数[sqlFilter]的值不能以\"and\"开头！");
			}
			string mySql = SQL_GETLIST;
			if (!string.IsNullOrEmpty(sqlFilter))
			{
				// For example, filter "Shop_Code='S01'" with orderBy "Withdraw_Date DESC" gives
				// "SELECT * FROM <prefix>Member_WalletWithdraw WHERE 1=1 AND Shop_Code='S01' ORDER
				// BY Withdraw_Date DESC".
				mySql += " WHERE 1=1 AND " + sqlFilter;
			}
			if (!string.IsNullOrEmpty(orderBy))
			{
				mySql += " ORDER BY " + orderBy;
			}
			try
			{
				DataSet myDS = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, System.Data.CommandType.Text, mySql);
				// Only the first result table is returned.
				return myDS.Tables[0];
			}
			catch (Exception err)
			{
				throw new Exception(CODE_PATH + "WalletWithdraw.GetDataList(...):" + err.Message);
			}
		}

		#endregion

		#region  Pageing And Method
		
		/// <summary>
		/// 获取WalletWithdraw的数据集合:WalletWithdraw
		/// </summary>
		public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
		{
			sqlFilter = (sqlFilter == null ? String.Empty : sqlFilter);
			string sqlFilterUpper = sqlFilter.ToUpper().Trim();
			if (sqlFilterUpper.StartsWith("WHERE"))
			{
				throw new System.Exception("参数[sqlFilter]的值不能以\"where\"开头！");
			}
			if (sqlFilterUpper.StartsWith("AND"))
			{
				throw new System.Exception("参数[sqlFilter]的值不能以\"and\"开头！");
			}
			// Order matters: each slot is bound by index to a named parameter below.
			object[] parms = new object[6]{
				Tb_Prefix+"Member_WalletWithdraw",//表名
				sqlFilter,//查询条件
				"RID",//主键
				orderBy,//排序字符串(必须含有ORDER BY)
				currPage,//当前页码
				pageSize//页尺寸
			};
			try
			{
				// Unlike the unpaged overload, the filter goes to the procedure without WHERE or
				// 1=1 added, and orderBy gets no prefix here.
				SqlParameter[] myParms = new SqlParameter[6]{
					SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,parms[0]),
					SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,parms[1]),
					SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,parms[2]),
					SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,parms[3]),
					SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,parms[4]),
					SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,parms[5])
				};
				// Uses the inherited ConnectionString rather than DBConfig.ConnectionString, which
				// the unpaged reads use.
				DataSet myDS = SQLHelper.ExecuteDataset(this.ConnectionString, System.Data.CommandType.StoredProcedure, PRO_GETLIST, myParms);
				return myDS.Tables[0];
			}
			catch (Exception err)
			{
				throw new Exception(CODE_PATH + "WalletWithdraw.GetDataList(...):" + err.Message);
			}
		}

		/// <summary>
		/// 获取WalletWithdraw的数据集合的行数:WalletWithdraw
		/// </summary>
		public int GetDataListCnt(string sqlFilter)
		{
			try
			{
				sqlFilter = (sqlFilter == null ? String.Empty : sqlFilter);
				string sqlFilterUpper = sqlFilter.ToUpper().Trim();
				// Here the checks sit inside the try block, so their messages come back prefixed
				// with CODE_PATH and the method name.
				if (sqlFilterUpper.StartsWith("WHERE"))
				{
					throw new System.Exception("参数[sqlFilter]的值不能以\"where\"开头！");
				}
				if (sqlFilterUpper.StartsWith("AND"))
				{
					throw new System.Exception("参数[sqlFilter]的值不能以\"and\"开头！");
				}
				if (!string.IsNullOrEmpty(sqlFilter))
				{
					sqlFilter = "WHERE " + sqlFilter;
				}
				// Filter "Shop_Code='S01'" gives "SELECT COUNT(*) FROM
				// <prefix>Member_WalletWithdraw WHERE Shop_Code='S01'"; an empty filter leaves
				// only a trailing space, so all rows are counted.
				string mySql = SQL_GETLIST_CNT + " " + sqlFilter;
				// COUNT(*) comes back as a boxed int, so a direct unboxing cast works.
				return (int)SQLHelper.ExecuteScalar(this.ConnectionString, System.Data.CommandType.Text, mySql);
			}
			catch (Exception err)
			{
				throw new Exception(CODE_PATH + "WalletWithdraw.GetDataListCnt(...):" + err.Message);
			}
		}
		#endregion

		#region  Private Method

		/// <summary>
		/// 组织WalletWithdraw的参数信息
		/// </summary>
		private SqlParameter[] GetParameters(WalletWithdrawInfo entity)
		{
			// The 23 values follow the same order as the parameters below, which pick them by
			// index; adding or moving a field means changing both lists together.
			object[] parms = new object[23]{
				entity.RID,//Mapping_WalletWithdraw,表WalletWithdraw的映射
				entity.CardNo,//卡号:Mapping_WalletWithdraw,表WalletWithdraw的映射
				entity.MemberID,//会员代号:Mapping_WalletWithdraw,表WalletWithdraw的映射
				entity.Member_Name,//会员姓名:Mapping_WalletWithdraw,表WalletWithdraw的映射
				entity.Sex,//性别:Mapping_WalletWithdraw,表WalletWithdraw的映射
				entity.MobileNo,//手机:Mapping_WalletWithdraw,表WalletWithdraw的映射
				entity.BizNo,//业务编号:Mapping_WalletWithdraw,表WalletWithdraw的映射
				entity.Withdraw_Date,//退款日期:Mapping_WalletWithdraw,表WalletWithdraw的映射
				entity.Withdraw_Amount,//退款金额:Mapping_WalletWithdraw,表WalletWithdraw的映射
				entity.Operator_Code,//操作人代号:Mapping_WalletWithdraw,表WalletWithdraw的映射
				entity.Operator_Name,//操作人名称:Mapping_WalletWithdraw,表WalletWithdraw的映射
				entity.Shop_Code,//发生的店铺代号:Mapping_WalletWithdraw,表WalletWithdraw的映射
				entity.Shop_Name,//发生的店铺名称:Mapping_WalletWithdraw,表WalletWithdraw的映射
				entity.PayType_Code,//支付方式代号:Mapping_WalletWithdraw,表WalletWithdraw的映射
				entity.PayType_Name,//支付方式名称:Mapping_WalletWithdraw,表WalletWithdraw的映射
				entity.Member_Account_No,//会员账号:Mapping_WalletWithdraw,表WalletWithdraw的映射
				entity.Member_Account_Type,//会员账号类型:Mapping_WalletWithdraw,表WalletWithdraw的映射
				entity.Member_Bank_Name,//会员账号开户行:Mapping_WalletWithdraw,表WalletWithdraw的映射
				entity.Member_Account_Name,//会员账户名称:Mapping_WalletWithdraw,表WalletWithdraw的映射
				entity.Remark,//备注:Mapping_WalletWithdraw,表WalletWithdraw的映射
				entity.Request_No,//退款业务单号:Mapping_WalletWithdraw,表WalletWithdraw的映射
				entity.Settle_Account_Flag,//支付流水号:Mapping_WalletWithdraw,表WalletWithdraw的映射
				entity.Settle_Account_ID//支付流水号:Mapping_WalletWithdraw,表WalletWithdraw的映射
			};
			// Parameter names must match the placeholders in SQL_INSERT. SqlDbType sets how each
			// value is sent, for example Withdraw_Amount as Decimal and Withdraw_Date as DateTime.
			SqlParameter[] myParms = new SqlParameter[23]{
				SQLHelper.MakeInParam("@RID",SqlDbType.Int,parms[0]),
				SQLHelper.MakeInParam("@CardNo",SqlDbType.VarChar,parms[1]),
				SQLHelper.MakeInParam("@MemberID",SqlDbType.VarChar,parms[2]),
				SQLHelper.MakeInParam("@Member_Name",SqlDbType.VarChar,parms[3]),
				SQLHelper.MakeInParam("@Sex",SqlDbType.VarChar,parms[4]),
				SQLHelper.MakeInParam("@MobileNo",SqlDbType.VarChar,parms[5]),
				SQLHelper.MakeInParam("@BizNo",SqlDbType.VarChar,parms[6]),
				SQLHelper.MakeInParam("@Withdraw_Date",SqlDbType.DateTime,parms[7]),
				SQLHelper.MakeInParam("@Withdraw_Amount",SqlDbType.Decimal,parms[8]),
				SQLHelper.MakeInParam("@Operator_Code",SqlDbType.VarChar,parms[9]),
				SQLHelper.MakeInParam("@Operator_Name",SqlDbType.VarChar,parms[10]),
				SQLHelper.MakeInParam("@Shop_Code",SqlDbType.VarChar,parms[11]),
				SQLHelper.MakeInParam("@Shop_Name",SqlDbType.VarChar,parms[12]),
				SQLHelper.MakeInParam("@PayType_Code",SqlDbType.VarChar,parms[13]),
				SQLHelper.MakeInParam("@PayType_Name",SqlDbType.VarChar,parms[14]),
				SQLHelper.MakeInParam("@Member_Account_No",SqlDbType.VarChar,parms[15]),
				SQLHelper.MakeInParam("@Member_Account_Type",SqlDbType.VarChar,parms[16]),
				SQLHelper.MakeInParam("@Member_Bank_Name",SqlDbType.VarChar,parms[17]),
				SQLHelper.MakeInParam("@Member_Account_Name",SqlDbType.VarChar,parms[18]),
				SQLHelper.MakeInParam("@Remark",SqlDbType.VarChar,parms[19]),
				SQLHelper.MakeInParam("@Request_No",SqlDbType.VarChar,parms[20]),
				SQLHelper.MakeInParam("@Settle_Account_Flag",SqlDbType.VarChar,parms[21]),
				SQLHelper.MakeInParam("@Settle_Account_ID",SqlDbType.Int,parms[22])
			};
			return myParms;
		}

		/// <summary>
		/// 获取WalletWithdraw的主键参数信息
		/// </summary>
		private SqlParameter[] GetKeyParameter(int rID)
		{
			// Single-parameter array for the RID key.
			SqlParameter[] parms = new SqlParameter[]{
					SQLHelper.MakeInParam("@RID",SqlDbType.Int,rID)
				};
			return parms;
		}

		#endregion
		#region 获取全部提现记录的总金额
		/// <summary>
		/// The result comes back through the out parameter; it is 0 when no row matches the filter.
		/// </summary>
		public void GetTotalAmount(string sqlFilter, out decimal totalAmount)
		{
			totalAmount = 0.0M;
			try
			{
				sqlFilter = (sqlFilter == null ? String.Empty : sqlFilter);
				string sqlFilterUpper = sqlFilter.ToUpper().Trim();
				if (sqlFilterUpper.StartsWith("WHERE"))
				{
					throw new System.Exception("参数[sqlFilter]的值不能以\"where\"开头！");
				}
				if (sqlFilterUpper.StartsWith("AND"))
				{
					throw new System.Exception("参数[sqlFilter]的值不能以\"and\"开头！");
				}
				if (!string.IsNullOrEmpty(sqlFilter))
				{
					sqlFilter = "WHERE " + sqlFilter;
				}
				// For example, matching rows with amounts 100.00 and 50.50 give TotalAmount
				// 150.50.
				string mySql = this.SQL_GET_TOTALAMOUNT + " " + sqlFilter;
				using (SqlDataReader SDR = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, mySql))
				{
					if (SDR.Read())
					{
						// SUM over no rows yields DBNull.Value, which fails this check and leaves
						// the preset 0.
						if (SDR["TotalAmount"] != null && SDR["TotalAmount"] != DBNull.Value)
						{
							totalAmount = Convert.ToDecimal(SDR["TotalAmount"]);
						}
					}
				}
			}
			catch (System.Exception err)
			{
				// As in the other methods, only the message of the original error is kept.
				throw new Exception(CODE_PATH + "WalletWithdraw.GetTotalAmount(...):" + err.Message);
			}
		}
		#endregion
	}
}
