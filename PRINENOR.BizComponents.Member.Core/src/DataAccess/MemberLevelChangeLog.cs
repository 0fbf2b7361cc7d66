/*
 * Reads and writes rows of the prefixed Member_LevelChange_Logs table, each recording a member's
 * move from one level name to another, with operator, shop and request details. Every SQL string
 * is built per instance from the static table prefix. Commands run through SQLHelper with
 * parameters from GetParameters or GetKeyParameter, except caller filter and order text, which is
 * appended directly to the SQL. Insert runs on the caller's transaction and reports the new
 * identity, while the other methods use a connection string. Any failure is rethrown as a new
 * Exception whose message begins with the class path.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.BizComponents.Member.Core;
using PRINENOR.BizComponents.Member.Core.Config;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.Utils;

namespace PRINENOR.BizComponents.Member.Core.DataAccess
{
	/// <summary>
	/// 会员等级调整变动日志
	/// </summary>
	public class MemberLevelChangeLog : DAOBase
	{
		#region 基本SQL语句
        /// <summary>
        /// Static, so it is read from DBConfig once, when the type is first initialized. The
        /// instance SQL strings below are built from that copy each time an object is constructed,
        /// and a later change to DBConfig.Tb_Prefix does not reach them.
        /// </summary>
        static string Tb_Prefix=DBConfig.Tb_Prefix;
		/// <summary>
		/// The trailing SELECT SCOPE_IDENTITY() returns the identity generated by this INSERT in
		/// the same scope, which lets Insert get the new RID from a single ExecuteScalar call.
		/// </summary>
		private string SQL_INSERT = "INSERT INTO " + Tb_Prefix+ "Member_LevelChange_Logs(MemberID,Member_Name,Old_Level_Name,New_Level_Name,Operator_Type,Operator_Code,Operator_Name,Shop_Code,Shop_Name,Opr_Desc,Opr_IP,Change_Date)VALUES(@MemberID,@Member_Name,@Old_Level_Name,@New_Level_Name,@Operator_Type,@Operator_Code,@Operator_Name,@Shop_Code,@Shop_Name,@Opr_Desc,@Opr_IP,@Change_Date);SELECT SCOPE_IDENTITY() AS ID";
		private string SQL_DELETE = "DELETE FROM " + Tb_Prefix+ "Member_LevelChange_Logs WHERE RID=@RID";
		/// <summary>
		/// Every column is overwritten, so the entity passed to Update must carry all values, not
		/// just the changed ones; the row is matched on RID.
		/// </summary>
		private string SQL_UPDATE = "UPDATE " + Tb_Prefix+ "Member_LevelChange_Logs SET MemberID=@MemberID,Member_Name=@Member_Name,Old_Level_Name=@Old_Level_Name,New_Level_Name=@New_Level_Name,Operator_Type=@Operator_Type,Operator_Code=@Operator_Code,Operator_Name=@Operator_Name,Shop_Code=@Shop_Code,Shop_Name=@Shop_Name,Opr_Desc=@Opr_Desc,Opr_IP=@Opr_IP,Change_Date=@Change_Date WHERE RID=@RID";
		private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix+ "Member_LevelChange_Logs WHERE RID=@RID";
		/// <summary>
		/// Same text as SQL_GETENTITY; ExistsByID only checks whether the reader yields a first
		/// row.
		/// </summary>
		private string SQL_EXISTS_BY_ID = "SELECT * FROM " + Tb_Prefix+ "Member_LevelChange_Logs WHERE RID=@RID";
		/// <summary>
		/// Matches on the old level name only, so ExistsByName is true as soon as any log row
		/// records a member leaving that level.
		/// </summary>
		private string SQL_EXISTS_BY_NAME = "SELECT * FROM " + Tb_Prefix+ "Member_LevelChange_Logs WHERE Old_Level_Name=@Old_Level_Name";
		/// <summary>
		/// Base text that GetDataList extends with WHERE 1=1 AND plus the filter, and with ORDER
		/// BY.
		/// </summary>
		private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix+ "Member_LevelChange_Logs";
		private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix+ "Member_LevelChange_Logs";
		/// <summary>
		/// Name of the stored procedure used for paging, prefixed the same way as the tables; the
		/// paged GetDataList passes it the table name, key column, filter, order and page values.
		/// </summary>
		private string PRO_GETLIST =  Tb_Prefix+"Pager201301";
		#endregion

		#region 常量定义
		/// <summary>
		/// Prefix for rethrown messages, so an Insert failure reads
		/// "DAL.MemberLevelChangeLog.MemberLevelChangeLog.Insert(...):" followed by the original
		/// message.
		/// </summary>
		private const string CODE_PATH = "DAL.MemberLevelChangeLog.";	//定义类名路径
		/// <summary>
		/// Instance field assigned by Insert and Update; Delete, ExistsByID and GetEntity declare a
		/// local of the same name that hides it.
		/// </summary>
		private SqlParameter[] parms;
		#endregion

		#region 方法 Insert

		/// <summary>
		/// 新增(事务支持)
		/// </summary>
		/// <param name="entity">实体对象</param>
		/// <param name="trans">事务对象</param>
		/// <param name="keyID">返回的主键值</param>
		/// <returns>成功返回true,失败返回false</returns>
		public bool Insert(MemberLevelChangeLogInfo entity, SqlTransaction trans, out int keyID)
		{
			// Assigned first because an out parameter must be set on every path; it stays 0 when
			// the scalar is null or not positive.
			keyID = 0;
			try
			{
				parms = GetParameters(entity);
				// Runs on the caller's transaction and its connection, so the log row commits or
				// rolls back with whatever else the caller does in that transaction.
				object insertedID = SQLHelper.ExecuteScalar(trans, CommandType.Text, this.SQL_INSERT, parms);
				// SCOPE_IDENTITY comes back as a numeric value, so it is converted rather than
				// cast; a result of 42 gives keyID 42.
				if (insertedID != null && Convert.ToInt32(insertedID) > 0)
				{
					keyID = int.Parse(insertedID.ToString());
				}
				// Returns true whenever no exception occurred, even if no positive identity was
				// read, so callers that need the new row must check keyID.
				return true;
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "MemberLevelChangeLog.Insert(...):" + ex.Message);
			}
		}

		#endregion

		#region 方法 Delete

		/// <summary>
		/// 删除
		/// </summary>
		/// <param name="rID">主键值</param>
		/// <returns>成功返回true,失败返回false</returns>
		public bool Delete(int rID)
		{
			try
			{
				SqlParameter[] parms = GetKeyParameter(rID);
				int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, this.SQL_DELETE, parms);
				// True only when at least one row matched the RID; a missing RID gives false
				// rather than an exception.
				return rowsAffected > 0 ? true : false;
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "MemberLevelChangeLog.Delete(...):" + ex.Message);
			}
		}

		#endregion

		#region 方法 Update

		/// <summary>
		/// 修改
		/// </summary>
		/// <param name="entity">实体对象</param>
		/// <returns>成功返回true,失败返回false</returns>
		public bool Update(MemberLevelChangeLogInfo entity)
		{
			try
			{
				// The full parameter set includes @RID, which the UPDATE uses in its WHERE clause.
				parms = GetParameters(entity);
				int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, this.SQL_UPDATE, parms);
				return rowsAffected > 0 ? true : false;
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "MemberLevelChangeLog.Update(...):" + ex.Message);
			}
		}

		#endregion

		#region 方法 Exists

		/// <summary>
		/// 根据指定ID判断记录是否已存在
		/// </summary>
		public bool ExistsByID(int rID)
		{
			bool existed = false;
			try
			{
				SqlParameter[] parms = GetKeyParameter(rID);
				SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, this.SQL_EXISTS_BY_ID, parms);
				// One readable row is enough; no column value is looked at.
				if (reader.Read())
				{
					existed = true;
				}
				reader.Close();
				return existed;
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "MemberLevelChangeLog.ExistsByID(...):" + ex.Message);
			}
		}

		/// <summary>
		/// 根据名称判断记录是否已存在
		/// </summary>
		/// <param name="old_Level_Name">名称</param>
		/// <returns>存在返回true,不存在返回false</returns>
		public bool ExistsByName(string old_Level_Name)
		{
			bool existed = false;
			try
			{
				SqlParameter[] parms = new SqlParameter[]{
					SQLHelper.MakeInParam("@Old_Level_Name",SqlDbType.VarChar,old_Level_Name)
				};
				SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, this.SQL_EXISTS_BY_NAME, parms);
				if (reader.Read())
				{
					existed = true;
				}
				reader.Close();
				return existed;
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "MemberLevelChangeLog.ExistsByName(...):" + ex.Message);
			}
		}

		#endregion

		#region 方法 GetEntity

		/// <summary>
		/// 得到实体对象
		/// </summary>
		/// <param name="rID">主键值</param>
		/// <returns>实体对象</returns>
		public MemberLevelChangeLogInfo GetEntity(int rID)
		{
			// Created before the query, so an RID with no row returns this default-constructed
			// entity rather than null, and callers can tell the two cases apart only by its field
			// values.
			MemberLevelChangeLogInfo entity = new MemberLevelChangeLogInfo();
			try
			{
				SqlParameter[] parms = GetKeyParameter(rID);
				SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, this.SQL_GETENTITY, parms);
				if (reader.Read())
				{
					// Convert.ToInt32 and Convert.ToDateTime throw on a database NULL, which
					// surfaces as the wrapped exception, while the ToString calls turn a NULL text
					// column into an empty string.
					entity.RID = System.Convert.ToInt32(reader["RID"]);
					entity.MemberID = reader["MemberID"].ToString();
					entity.Member_Name = reader["Member_Name"].ToString();
					entity.Old_Level_Name = reader["Old_Level_Name"].ToString();
					entity.New_Level_Name = reader["New_Level_Name"].ToString();
					entity.Operator_Type = reader["Operator_Type"].ToString();
					entity.Operator_Code = reader["Operator_Code"].ToString();
					entity.Operator_Name = reader["Operator_Name"].ToString();
					entity.Shop_Code = reader["Shop_Code"].ToString();
					entity.Shop_Name = reader["Shop_Name"].ToString();
					entity.Opr_Desc = reader["Opr_Desc"].ToString();
					entity.Opr_IP = reader["Opr_IP"].ToString();
					entity.Change_Date = System.Convert.ToDateTime(reader["Change_Date"]);
				}
				reader.Close();
				return entity;
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "MemberLevelChangeLog.GetEntity(...):" + ex.Message);
			}
		}

		#endregion

		#region 方法 GetDataList

		/// <summary>
		/// 获取列表
		/// </summary>
		/// <param name="sqlFilter">查询过滤条件</param>
		/// <param name="orderBy">排序</param>
		/// <returns>DataTable</returns>
		public DataTable GetDataList(string sqlFilter, string orderBy)
		{
			// A null filter is treated as empty, so the ToUpper call below cannot fail and no
			// WHERE clause is added.
			sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
			string sqlFilterUpper = sqlFilter.ToUpper().Trim();
			// The check runs on the upper-cased, trimmed copy, so " where x=1" is rejected too.
			// The caller supplies only the condition, and the method adds WHERE 1=1 AND itself. A
			// filter whose first letters are AND is refused by the next check, whatever word they
			// begin.
			if (sqlFilterUpper.StartsWith("WHERE"))
			{
				throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
			}
			if (sqlFilterUpper.StartsWith("AND"))
			{
				throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
			}

			string sql = this.SQL_GETLIST;
			if (!string.IsNullOrEmpty(sqlFilter))
			{
				// With filter "Shop_Code='S01'" and orderBy "Change_Date DESC" this produces
				// SELECT * FROM <prefix>Member_LevelChange_Logs WHERE 1=1 AND Shop_Code='S01'
				// ORDER BY Change_Date DESC, using the untrimmed original filter.
				sql = sql + " WHERE 1=1 AND " + sqlFilter;
			}
			if (!string.IsNullOrEmpty(orderBy))
			{
				sql = sql + " ORDER BY " + orderBy;
			}
			try
			{
				// Only the first table of the returned DataSet is used.
				return SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql).Tables[0];
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "MemberLevelChangeLog.GetDataList(...):" + ex.Message);
			}
		}

		/// <summary>
		/// 获取列表(分页显示)
		/// </summary>
		/// <param name="currPage">当前页</param>
		/// <param name="pageSize">页行数</param>
		/// <param name="sqlFilter">查询过滤条件</param>
		/// <param name="orderBy">排序</param>
		/// <returns>DataTable</returns>
		public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
		{
			// Same null handling and leading WHERE/AND checks as the unpaged overload.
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

			// Unlike the unpaged overload, the filter and order text go to the stored procedure as
			// parameters instead of being appended here; RID is named as the key column, and an
			// empty filter is sent as an empty string.
			SqlParameter[] _parms = new SqlParameter[]{
									   SQLHelper.MakeInParam("@TableName", SqlDbType.VarChar, Tb_Prefix + "Member_LevelChange_Logs"), 
									   SQLHelper.MakeInParam("@SqlFilter", SqlDbType.VarChar, sqlFilter), 
									   SQLHelper.MakeInParam("@KeyFieldName", SqlDbType.VarChar, "RID"), 
									   SQLHelper.MakeInParam("@OrderBy", SqlDbType.VarChar, orderBy), 
									   SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int, currPage), 
									   SQLHelper.MakeInParam("@PageSize", SqlDbType.Int, pageSize) 
								   };
			try
			{
				// Uses this.ConnectionString from DAOBase, while most other methods here use
				// DBConfig.ConnectionString.
				return SQLHelper.ExecuteDataset(this.ConnectionString, CommandType.StoredProcedure, this.PRO_GETLIST, _parms).Tables[0];
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "MemberLevelChangeLog.GetDataList(...):" + ex.Message);
			}
		}

		#endregion

		#region 方法 GetDataListCnt

		/// <summary>
		/// 获取记录数量
		/// </summary>
		/// <param name="sqlFilter">查询过滤条件</param>
		public int GetDataListCnt(string sqlFilter)
		{
			// The filter checks sit inside the try, so their messages come back prefixed with the
			// class path, unlike in GetDataList.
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
					// Here the filter gets a plain WHERE without 1=1 AND, so "Shop_Code='S01'"
					// gives SELECT COUNT(*) FROM <prefix>Member_LevelChange_Logs WHERE
					// Shop_Code='S01'.
					sqlFilter = "WHERE " + sqlFilter;
				}
				string sql = this.SQL_GETLIST_CNT + " " + sqlFilter;
				// COUNT(*) yields an int from SQL Server, so the boxed scalar unboxes directly to
				// int.
				return (int)SQLHelper.ExecuteScalar(this.ConnectionString, CommandType.Text, sql);
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "MemberLevelChangeLog.GetDataListCnt(...):" + ex.Message);
			}
		}

		#endregion

		#region 方法 其它

		/// <summary>
		/// 获取参数
		/// </summary>
		/// <param name="entity">实体对象</param>
		private SqlParameter[] GetParameters(MemberLevelChangeLogInfo entity)
		{
			// Parameter names match the placeholders in SQL_INSERT and SQL_UPDATE. @RID is sent
			// with the insert too, though only the UPDATE text refers to it. Text fields go as
			// VarChar and Change_Date as DateTime.
			SqlParameter[] _parms = new SqlParameter[]{
								SQLHelper.MakeInParam("@RID", SqlDbType.Int,entity.RID),
								SQLHelper.MakeInParam("@MemberID", SqlDbType.VarChar,entity.MemberID),
								SQLHelper.MakeInParam("@Member_Name", SqlDbType.VarChar,entity.Member_Name),
								SQLHelper.MakeInParam("@Old_Level_Name", SqlDbType.VarChar,entity.Old_Level_Name),
								SQLHelper.MakeInParam("@New_Level_Name", SqlDbType.VarChar,entity.New_Level_Name),
								SQLHelper.MakeInParam("@Operator_Type", SqlDbType.VarChar,entity.Operator_Type),
								SQLHelper.MakeInParam("@Operator_Code", SqlDbType.VarChar,entity.Operator_Code),
								SQLHelper.MakeInParam("@Operator_Name", SqlDbType.VarChar,entity.Operator_Name),
								SQLHelper.MakeInParam("@Shop_Code", SqlDbType.VarChar,entity.Shop_Code),
								SQLHelper.MakeInParam("@Shop_Name", SqlDbType.VarChar,entity.Shop_Name),
								SQLHelper.MakeInParam("@Opr_Desc", SqlDbType.VarChar,entity.Opr_Desc),
								SQLHelper.MakeInParam("@Opr_IP", SqlDbType.VarChar,entity.Opr_IP),
            SQLHelper.MakeInParam("@Change_Date", SqlDbType.DateTime,entity.Change_Date)};
			return _parms;
		}

		/// <summary>
		/// 获取参数
		/// </summary>
		/// <param name="rID">主键值</param>
		private SqlParameter[] GetKeyParameter(int rID)
		{
			// The single @RID parameter is shared by Delete, ExistsByID and GetEntity.
			SqlParameter[] parms = new SqlParameter[]{
				SQLHelper.MakeInParam("@RID", SqlDbType.Int,rID)
			};
			return parms;
		}

		#endregion



	}
}
