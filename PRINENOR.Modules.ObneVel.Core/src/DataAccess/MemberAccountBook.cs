/*
 * Keeps entries of the prefixed Member_Account_Book table, keyed by the integer RID. Each entry
 * records an amount with the amounts before and after it, plus the operator and the shop.
 * UpdateMemberWalletInfo also shifts a member's Account_Balance in Member_BasicInfo. Insert and
 * UpdateMemberWalletInfo run on a caller-supplied SqlTransaction, so a caller can write an entry
 * and move the balance together. The other methods each run on their own connection string. List
 * queries append caller filter and sort text, or pass it to the Pager201301 stored procedure for
 * paging.
 */
using System;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core.Config;
using PRINENOR.Modules.ObneVel.Core.Model;
using System.Data;
using System.Data.SqlClient;

namespace PRINENOR.Modules.ObneVel.Core.DataAccess
{
	/// <summary>
	/// MemberAccountBook数据访问类
	/// </summary>
	public class MemberAccountBook : DAOBase
	{
		private const string CODE_PATH = "DAL.MemberAccountBook.";
		#region 变量区

		string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "Member_Account_Book(MemberID,This_Amount,Pre_Amount,After_Amount,Operate_Date,Operator_Code,Operator_Name,Shop_Code,Shop_Name,Remark)VALUES(@MemberID,@This_Amount,@Pre_Amount,@After_Amount,@Operate_Date,@Operator_Code,@Operator_Name,@Shop_Code,@Shop_Name,@Remark)";
		string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "Member_Account_Book WHERE RID=@RID";
		/// <summary>
		/// Rewrites every column except RID, which only selects the row.
		/// </summary>
		string SQL_UPDATE = "UPDATE " + Tb_Prefix + "Member_Account_Book SET MemberID=@MemberID,This_Amount=@This_Amount,Pre_Amount=@Pre_Amount,After_Amount=@After_Amount,Operate_Date=@Operate_Date,Operator_Code=@Operator_Code,Operator_Name=@Operator_Name,Shop_Code=@Shop_Code,Shop_Name=@Shop_Name,Remark=@Remark WHERE RID=@RID";
		string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "Member_Account_Book WHERE RID=@RID";
		string SQL_EXISTS_BY_ID = "SELECT * FROM " + Tb_Prefix + "Member_Account_Book WHERE RID=@RID";
		/// <summary>
		/// Existence by operator name uses plain equality.
		/// </summary>
		string SQL_EXISTS_BY_NAME = "SELECT * FROM " + Tb_Prefix + "Member_Account_Book WHERE Operator_Name=@Operator_Name";
		string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "Member_Account_Book";
		string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "Member_Account_Book";
		/// <summary>
		/// Paging stored procedure name, prefixed like the table names.
		/// </summary>
		string PRO_GETLIST = Tb_Prefix + "Pager201301";
		/// <summary>
		/// Static, so it is initialised with the type, before the instance field initialisers above
		/// that read it, despite being declared after them.
		/// </summary>
		private static string Tb_Prefix = DBConfig.Tb_Prefix;
		/// <summary>
		/// Assigned by Insert, Update and UpdateMemberWalletInfo and passed on by the unpaged
		/// GetDataList; other methods declare a local that hides it.
		/// </summary>
		private SqlParameter[] parms;
		#endregion

		#region 方法区

		/// <summary>
		/// The {0} placeholder is filled by string.Format in UpdateMemberWalletInfo.
		/// Account_Balance is changed relative to its stored value, while Last_Charge_Date is
		/// overwritten.
		/// </summary>
		string SQL_UPDATE_MEMBERINFO = "UPDATE " + Tb_Prefix + "Member_BasicInfo SET Account_Balance=Account_Balance+{0},Last_Charge_Date=@Last_Charge_Date WHERE MemberID=@MemberID";
	  
		/// <summary>
		/// 插入一条记录
		/// </summary>
		/// <param name="entity">MemberAccountBookInfo对象</param>
		/// <param name="trans">事务对象</param>
		public bool Insert(MemberAccountBookInfo entity, SqlTransaction trans)
		{
			try
			{
				parms = GetParameters(entity);
				// Runs on the transaction's connection; committing or rolling back is left to the
				// caller.
				int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_INSERT, parms);
				return (rowsAffected > 0 ? true : false);
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "MemberAccountBook.Insert(...):" + ex.Message);
			}
		}



		/// <summary>
		/// 删除数据
		/// </summary>
		/// <param name="rID">RID</param>
		public bool Delete(int rID)
		{
			try
			{
				SqlParameter[] parms = GetKeyParameter(rID);
				// Runs on its own connection, outside any caller transaction.
				int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);
				return (rowsAffected > 0 ? true : false);
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "MemberAccountBook.Delete(...):" + ex.Message);
			}
		}

		/// <summary>
		/// 修改数据
		/// </summary>
		/// <param name="entity">实体对象</param>
		public bool Update(MemberAccountBookInfo entity)
		{
			try
			{
				parms = GetParameters(entity);
				// Replaces all stored fields of the row whose RID equals entity.RID; false when no
				// such row exists.
				int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
				return (rowsAffected > 0 ? true : false);
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "MemberAccountBook.Update(...):" + ex.Message);
			}
		}

		/// <summary>
		/// 判断是否存在
		/// </summary>
		/// <param name="rID">主键RID</param>
		public bool ExistsByID(int rID)
		{
			bool exists = false;
			try
			{
				SqlParameter[] parms = GetKeyParameter(rID);
				SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms);
				// One successful Read is enough to report existence.
				if (dr.Read())
				{
					exists = true;
				}
				dr.Close();
				return exists;
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "MemberAccountBook.ExistsByID(...):" + ex.Message);
			}
		}

		/// <summary>
		/// 判断是否存在
		/// </summary>
		/// <param name="operator_Name">操作人名称</param>
		public bool ExistsByName(string operator_Name)
		{
			bool exists = false;
			try
			{
				SqlParameter[] parms = new SqlParameter[] 
                {
                    SQLHelper.MakeInParam("@Operator_Name",SqlDbType.VarChar,operator_Name)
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
				throw new Exception(CODE_PATH + "MemberAccountBook.ExistsByName(...):" + ex.Message);
			}
		}

		/// <summary>
		/// 读取单行数据
		/// </summary>
		/// <param name="rID">RID</param>
		public MemberAccountBookInfo GetEntity(int rID)
		{
			// Returned unfilled when no row has this RID, so callers get an object rather than
			// null.
			MemberAccountBookInfo rlt = new MemberAccountBookInfo();
			try
			{
				SqlParameter[] parms = GetKeyParameter(rID);
				SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
				if (dr.Read())
				{
					// Convert throws on a NULL (DBNull) amount, date or RID, which surfaces as the
					// wrapped exception, whereas ToString turns NULL text columns into empty
					// strings.
					rlt.RID = Convert.ToInt32(dr["RID"]);
					rlt.MemberID = dr["MemberID"].ToString();

					rlt.This_Amount = Convert.ToDecimal(dr["This_Amount"]);
					rlt.Pre_Amount = Convert.ToDecimal(dr["Pre_Amount"]);
					rlt.After_Amount = Convert.ToDecimal(dr["After_Amount"]);
					rlt.Operate_Date = Convert.ToDateTime(dr["Operate_Date"]);
					rlt.Operator_Code = dr["Operator_Code"].ToString();
					rlt.Operator_Name = dr["Operator_Name"].ToString();
					rlt.Shop_Code = dr["Shop_Code"].ToString();
					rlt.Shop_Name = dr["Shop_Name"].ToString();
					rlt.Remark = dr["Remark"].ToString();
				}
				dr.Close();
				return rlt;
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "MemberAccountBook.GetEntity(...):" + ex.Message);
			}
		}

		/// <summary>
		/// 读取多行数据
		/// </summary>
		/// <param name="sqlFilter">SQL过滤条件，不能以"where"和"and"开头。</param>
		/// <param name="orderBy">排序字段，不能以"order by"开头</param>
		public DataTable GetDataList(string sqlFilter, string orderBy)
		{
			// The checks use an upper-cased, trimmed copy, so a leading "where" or "and" is
			// refused regardless of case or leading spaces.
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
			string cmdText = this.SQL_GETLIST;
			if (!String.IsNullOrEmpty(sqlFilter))
			{
				// For example, "MemberID='1025'" with orderBy "Operate_Date DESC" gives "SELECT *
				// FROM <prefix>Member_Account_Book WHERE 1=1 AND MemberID='1025' ORDER BY
				// Operate_Date DESC".
				cmdText = cmdText + " WHERE 1=1 AND " + sqlFilter;
			}
			if (!String.IsNullOrEmpty(orderBy))
			{
				cmdText = cmdText + " ORDER BY " + orderBy;
			}
			try
			{
				DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, cmdText, parms);
				return ds.Tables[0];
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "MemberAccountBook.GetDataList(...):" + ex.Message);
			}
		}

		/// <summary>
		/// 分页获取数据列表
		/// </summary>
		/// <param name="pageSize">每页的记录数</param>
		/// <param name="currPage">当前页，页索引从1开始</param>
		/// <param name="sqlFilter">SQL过滤条件（不能包括 where 或 and 开头）</param>
		/// <param name="orderBy">排序字段，不能以"order by"开头</param>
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
			// Filter and sort travel as parameter values without keywords, with RID as the key
			// field and the page number and size as ints.
			SqlParameter[] parms = {
                SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix+"Member_Account_Book"),
                SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
                SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"RID"),
                SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
                SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
                SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)
            };
			try
			{
				// The result is the first table of the DataSet returned by the procedure.
				DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);

				return ds.Tables[0];
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "MemberAccountBook.GetDataList(...):" + ex.Message);
			}
		}

		/// <summary>
		/// 根据SQL过滤条件获取记录的总数
		/// </summary>
		/// <param name="sqlFilter">SQL过滤条件</param>
		public int GetDataListCnt(string sqlFilter)
		{
			try
			{
				// The validation is inside the try block, so its messages come back wrapped with
				// the CODE_PATH prefix.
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
				if (!String.IsNullOrEmpty(sqlFilter))
				{
					sqlFilter = "WHERE " + sqlFilter;
				}
				// An empty filter yields the plain count with a trailing space; "Shop_Code='01'"
				// yields "... WHERE Shop_Code='01'".
				string cmdText = SQL_GETLIST_CNT + " " + sqlFilter;
				// COUNT(*) comes back as int, matching the unboxing cast.
				return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, cmdText);
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "MemberAccountBook.GetDataListCnt(...):" + ex.Message);
			}
		}

		/// <summary>
		/// 取得参数数组
		/// </summary>
		/// <param name="entity">实例对象</param>
		/// <returns>SqlParameter数组</returns>
		private SqlParameter[] GetParameters(MemberAccountBookInfo entity)
		{

			// Builds eleven parameters typed to their columns. It is shared by Insert and Update,
			// and only SQL_UPDATE uses @RID.
			SqlParameter[] parms = {
                SQLHelper.MakeInParam("@RID",SqlDbType.Int,entity.RID),
                SQLHelper.MakeInParam("@MemberID",SqlDbType.VarChar,entity.MemberID),
                
                SQLHelper.MakeInParam("@This_Amount",SqlDbType.Decimal,entity.This_Amount),
                SQLHelper.MakeInParam("@Pre_Amount",SqlDbType.Decimal,entity.Pre_Amount),
                SQLHelper.MakeInParam("@After_Amount",SqlDbType.Decimal,entity.After_Amount),
                SQLHelper.MakeInParam("@Operate_Date",SqlDbType.DateTime,entity.Operate_Date),
                SQLHelper.MakeInParam("@Operator_Code",SqlDbType.VarChar,entity.Operator_Code),
                SQLHelper.MakeInParam("@Operator_Name",SqlDbType.VarChar,entity.Operator_Name),
                SQLHelper.MakeInParam("@Shop_Code",SqlDbType.VarChar,entity.Shop_Code),
                SQLHelper.MakeInParam("@Shop_Name",SqlDbType.VarChar,entity.Shop_Name),
                SQLHelper.MakeInParam("@Remark",SqlDbType.VarChar,entity.Remark)
			};
			return parms;
		}

		/// <summary>
		/// 取得主键参数数组
		/// </summary>
		/// <param name="rID">RID</param>
		/// <returns>SqlParameter数组</returns>
		private SqlParameter[] GetKeyParameter(int rID)
		{

			// Shared by Delete, ExistsByID and GetEntity.
			SqlParameter[] parms = { SQLHelper.MakeInParam("@RID", SqlDbType.Int, rID) };
			return parms;
		}

		/// <summary>
		/// 更新会员账户余额
		/// </summary>
		/// <param name="memberID">会员ID</param>
		/// <param name="chargeAmount">金额</param>
		/// <param name="lastChargDate">最近充值日期</param>
		/// <param name="trans">事务对象</param>
		public bool UpdateMemberWalletInfo(string memberID, decimal chargeAmount, DateTime lastChargDate,SqlTransaction trans)
		{
			try
			{
				parms = new SqlParameter[]{
                    SQLHelper.MakeInParam("@MemberID",SqlDbType.VarChar,memberID),
                    SQLHelper.MakeInParam("@Last_Charge_Date",SqlDbType.DateTime,lastChargDate),
                    SQLHelper.MakeInParam("@Charge_Amount",SqlDbType.Decimal,chargeAmount)
                };
				// Formatting inserts the placeholder name, not the number, so the amount stays a
				// parameter: "SET Account_Balance=Account_Balance+@Charge_Amount,…". With a
				// balance of 100 and chargeAmount 50 the row becomes 150, and a negative amount
				// subtracts.
				string cmdText = string.Format(SQL_UPDATE_MEMBERINFO, "@Charge_Amount");
				int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, cmdText, parms);
				// False when no member has that MemberID; the balance is then left unchanged.
				return rowsAffected>0? true:false;
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "MemberAccountBook.UpdateMemberWalletInfo(...):" + ex.Message);
			}
		}
		#endregion
	}
}
