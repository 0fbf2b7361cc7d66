/*
 * Stores and reads stocktaking bills in the prefixed Gift_Stocktaking_Master table, one row per
 * bill with bill number, dates, operator, result, status flags, adjustment type and shop. Insert
 * runs inside a caller's transaction and hands back the new RID through an out parameter, which
 * callers can later pass to the status and adjustment update methods. Full-row writes share the
 * array built by GetParameters, while single-row lookups use the lone @RID from GetKeyParameter
 * and fill an entity through FillEntity. Lists come from a filtered SELECT, a TOP-limited SELECT
 * or the prefixed Pager201301 stored procedure, and ConvertDataRowToEntity turns a row of such a
 * table back into an entity. Database failures come back as a plain Exception whose message starts
 * with CODE_PATH and the method name.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Modules.Membershop.Core.Models.Gift;

namespace PRINENOR.Modules.Membershop.Core.DataAccess.Gift
{
	/// <summary>
	/// 盘点单数据访问层
	/// </summary>
	public class StocktakingBill : DAOBase
	{
		/// <summary>
		/// Prefix for the error messages of this class, followed by the method name.
		/// </summary>
		private const string CODE_PATH = "DAL.StocktakingBill.";
		/// <summary>
		/// Holds the array for Insert, Update and the three narrow updates; Delete and the lookups
		/// declare a local of the same name instead.
		/// </summary>
		private SqlParameter[] parms;
		#region SQL语句

		/// <summary>
		/// Read once from DBConfig when the type initializes; all templates and the paging call put
		/// it in front of the table name.
		/// </summary>
		private static string Tb_Prefix = DBConfig.Tb_Prefix;

		/// <summary>
		/// The trailing SELECT SCOPE_IDENTITY() returns the identity value created by this INSERT
		/// in the same scope, which Insert reads as the new RID; RID itself is not in the column
		/// list.
		/// </summary>
		private string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "Gift_Stocktaking_Master(Bill_No,Create_Date,Operator_Code,Operator_Name,Finish_Date,Stocktaking_Result,Status,Is_Created,Is_Adjusted,Adjust_Type,Shop_Code)" +
									"VALUES(@Bill_No,@Create_Date,@Operator_Code,@Operator_Name,@Finish_Date,@Stocktaking_Result,@Status,@Is_Created,@Is_Adjusted,@Adjust_Type,@Shop_Code);SELECT SCOPE_IDENTITY() AS ID";

		private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "Gift_Stocktaking_Master WHERE RID=@RID";

		private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "Gift_Stocktaking_Master SET Bill_No=@Bill_No,Create_Date=@Create_Date,Operator_Code=@Operator_Code,Operator_Name=@Operator_Name,Finish_Date=@Finish_Date,Stocktaking_Result=@Stocktaking_Result,Status=@Status,Is_Created=@Is_Created,Is_Adjusted=@Is_Adjusted,Adjust_Type=@Adjust_Type,Shop_Code=@Shop_Code WHERE RID=@RID";

		private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "Gift_Stocktaking_Master WHERE RID=@RID";

		/// <summary>
		/// Same query as SQL_GETENTITY; ExistsByID only tests whether a row comes back.
		/// </summary>
		private string SQL_EXISTS_BY_ID = "SELECT * FROM " + Tb_Prefix + "Gift_Stocktaking_Master WHERE RID=@RID";

		/// <summary>
		/// Existence by name is an exact match on Operator_Name.
		/// </summary>
		private string SQL_EXISTS_BY_NAME = "SELECT * FROM " + Tb_Prefix + "Gift_Stocktaking_Master WHERE Operator_Name=@Operator_Name";

		private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "Gift_Stocktaking_Master";

		private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "Gift_Stocktaking_Master";

		/// <summary>
		/// {0} is filled by string.Format in GetTopXDataList with the row limit.
		/// </summary>
		private string SQL_GET_TOPX_LIST = "SELECT TOP {0} * FROM " + Tb_Prefix + "Gift_Stocktaking_Master";


		/// <summary>
		/// This and the next two templates touch only the named columns of one bill, so every other
		/// stored field stays as it is.
		/// </summary>
		private string SQL_UPDATE_BILLSTATUS = "UPDATE " + Tb_Prefix + "Gift_Stocktaking_Master SET Status=@Status WHERE RID=@RID";

		private string SQL_UPDATE_CREATESTATUS = "UPDATE " + Tb_Prefix + "Gift_Stocktaking_Master SET Is_Created=@Is_Created WHERE RID=@RID";

		private string SQL_UPDATE_ADJUSTINFO = "UPDATE " + Tb_Prefix + "Gift_Stocktaking_Master SET Is_Adjusted=@Is_Adjusted,Adjust_Type=@Adjust_Type WHERE RID=@RID";

		/// <summary>
		/// Paging stored procedure name, carrying the table prefix.
		/// </summary>
		private string PRO_GETLIST = Tb_Prefix + "Pager201301";
		#endregion


		#region 构造函数
		/// <summary>
		/// 构造函数
		/// </summary>
		public StocktakingBill()
			: base()
		{
	    }
		#endregion

		#region 增加一条数据
		/// <summary>
		/// 增加一条数据
		/// </summary>
        public bool Insert(StocktakingBillInfo entity, SqlTransaction trans, out int keyID)
		{
			// Assigned up front so keyID is 0 whenever no usable identity value comes back.
			keyID = 0;
			try
			{
				//设置参数值
				parms = GetParameters(entity);
                //执行插入语句
				object insertedID = SQLHelper.ExecuteScalar(trans, CommandType.Text, SQL_INSERT, parms);
                // ExecuteScalar returns the first column of the first row, here the identity
                // value; example: a returned 57 sets keyID to 57, while null or a value of 0 or
                // less leaves it at 0.
                if (insertedID != null && Convert.ToInt32(insertedID) > 0)
				{
					keyID = int.Parse(insertedID.ToString());
				}
				// Returns true whenever no exception occurred, even if keyID stayed 0, so callers
				// check keyID to know the new row's key.
				return true;
			}
			catch (Exception e)
			{
				throw new Exception(CODE_PATH+"Insert(...):" + e.Message);
			}
		}
		#endregion

		#region 删除数据
		/// <summary>
		/// 删除数据
		/// </summary>
		/// <param name="rID"></param>
		/// <returns></returns>
		public bool Delete(int rID)
		{
			try
			{
				SqlParameter[] parms = GetKeyParameter(rID);

				// Runs on its own connection, outside any transaction; false means no bill had
				// this RID.
				int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);

				return (rowsAffected > 0);
			}
			catch (Exception e)
			{
				throw new Exception(CODE_PATH+"Delete(...):" + e.Message);
			}
		}
		#endregion

		#region 更新一条数据
		/// <summary>
		/// 更新一条数据
		/// </summary>
		public bool Update(StocktakingBillInfo entity)
		{
			try
			{
				//设置参数值
				parms = GetParameters(entity);
                //执行更新语句
				int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
                // False when no row matched entity.RID; this runs outside any transaction and
                // overwrites every column, Bill_No and Create_Date included.
                return (rowsAffected > 0);
			}
			catch (Exception e)
			{
				throw new Exception(CODE_PATH+"Update(...):" + e.Message);
			}
		}
		#endregion

		#region 根据RID判断数据是否存在
		/// <summary>
		///  根据RID判断数据是否存在
		/// </summary>
		public bool ExistsByID(int rID)
		{
			bool result = false;
			try
			{
				SqlParameter[] parms = GetKeyParameter(rID);
				SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms);
				// Any returned row proves the RID exists, so only one Read is done.
				if (reader.Read())
				{
					result = true;
				}
				reader.Close();
				return result;
			}
			catch (Exception e)
			{
				throw new Exception(CODE_PATH+"ExistsByID(...):" + e.Message);
			}
		}
		#endregion

		#region 根据名称判断数据是否存在
		/// <summary>
		///  根据名称判断数据是否存在
		/// </summary>
		public bool ExistsByName(string operator_Name)
		{
			bool result = false;
			try
			{
				// The operator name goes in as a VarChar parameter and must match exactly; several
				// bills by the same operator still give true.
				SqlParameter[] parms = new SqlParameter[]
				{
                    SQLHelper.MakeInParam("@Operator_Name", SqlDbType.VarChar, operator_Name),
                };
				SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, parms);
				if (reader.Read())
				{
					result = true;
				}
				reader.Close();
				return result;
			}
			catch (Exception e)
			{
				throw new Exception(CODE_PATH+"ExistsByName(...):" + e.Message);
			}
		}
		#endregion

        #region 根据主键获取一个实体
        /// <summary>
        /// 根据主键获取一个实体
        /// </summary>
		public StocktakingBillInfo GetEntity(int rID)
		{
			// Built before the query, so a missing RID yields this unfilled entity rather than
			// null.
			StocktakingBillInfo entity = new StocktakingBillInfo();
			try
			{
                SqlParameter[] parms = GetKeyParameter(rID);
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
				if (dr.Read())
				{
					// FillEntity reads the reader's current row, so it may only run after Read
					// returned true.
					FillEntity(entity, dr);
				}
				dr.Close();
				return entity;
			}
			catch (Exception e)
			{
				throw new Exception(CODE_PATH+"GetEntity(...):" + e.Message);
			}
		}

		private void FillEntity(StocktakingBillInfo entity, SqlDataReader dr)
		{
			// Reads all twelve columns by name; text columns turn NULL into an empty string
			// through ToString, while Create_Date and Finish_Date go through Convert.ToDateTime,
			// which throws InvalidCastException on NULL.
			entity.RID = Convert.ToInt32(dr["RID"]);
			entity.Bill_No = dr["Bill_No"].ToString();
			entity.Create_Date = Convert.ToDateTime(dr["Create_Date"]);
			entity.Operator_Code = dr["Operator_Code"].ToString();
			entity.Operator_Name = dr["Operator_Name"].ToString();
			entity.Finish_Date = Convert.ToDateTime(dr["Finish_Date"]);
			entity.Stocktaking_Result = dr["Stocktaking_Result"].ToString();
			entity.Status = dr["Status"].ToString();
			entity.Is_Created = dr["Is_Created"].ToString();
			entity.Is_Adjusted = dr["Is_Adjusted"].ToString();
			entity.Adjust_Type = dr["Adjust_Type"].ToString();
			entity.Shop_Code = dr["Shop_Code"].ToString();
		}
		#endregion

		#region 获取数据列表
		/// <summary>
		/// 获取数据列表
		/// </summary>
		public DataTable GetDataList(string sqlFilter, string orderBy)
		{
			// Null becomes empty so the checks below run; the upper-cased, trimmed copy rejects
			// filters starting with WHERE or AND because this method adds WHERE 1=1 AND itself,
			// and being outside the try these messages lack CODE_PATH.
			sqlFilter = (sqlFilter == null ? string.Empty : sqlFilter);
			string condition = sqlFilter.ToUpper().Trim();
			if (condition.StartsWith("WHERE"))
			{
				throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
			}
			if (condition.StartsWith("AND"))
			{
				throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
			}

			string strSQL = SQL_GETLIST;
			if (!string.IsNullOrEmpty(sqlFilter))
			{
				// Example: filter "Shop_Code='S01'" with orderBy "Create_Date DESC" yields SELECT
				// * FROM the prefixed Gift_Stocktaking_Master WHERE 1=1 AND Shop_Code='S01' ORDER
				// BY Create_Date DESC.
				strSQL += " WHERE 1=1 AND " + sqlFilter;
			}
			if (!string.IsNullOrEmpty(orderBy))
			{
				strSQL += " ORDER BY " + orderBy;
			}

			try
			{
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, strSQL);
				return ds.Tables[0];
			}
			catch (Exception e)
			{
				throw new Exception(CODE_PATH+"GetDataList(...):" + e.Message);
			}
		}
		#endregion

		#region 获取分页列表
		/// <summary>
		/// 获取分页列表
		/// </summary>
		public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
		{
			sqlFilter = (sqlFilter == null ? string.Empty : sqlFilter);
			string condition = sqlFilter.ToUpper().Trim();
			if (condition.StartsWith("WHERE"))
			{
				throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
			}
			if (condition.StartsWith("AND"))
			{
				throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
			}

			// Filter and sort go to the procedure as parameters, with RID named as the key column;
			// currPage is passed unchanged as @PageIndex, so its starting number is set by the
			// procedure.
			SqlParameter[] parms = new SqlParameter[]
			{
				SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar, Tb_Prefix + "Gift_Stocktaking_Master"),
				SQLHelper.MakeInParam("@SqlFilter", SqlDbType.VarChar, sqlFilter),
				SQLHelper.MakeInParam("@KeyFieldName", SqlDbType.VarChar, "RID"),
				SQLHelper.MakeInParam("@OrderBy", SqlDbType.VarChar, orderBy),
				SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int, currPage),
				SQLHelper.MakeInParam("@PageSize", SqlDbType.Int, pageSize)
			};
			try
			{
				// Uses the ConnectionString inherited from DAOBase, not DBConfig.ConnectionString
				// as the unpaged overload does.
				DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
				return ds.Tables[0];
			}
			catch (Exception e)
			{
				throw new Exception(CODE_PATH+"GetDataList(...):" + e.Message);
			}
		}
		#endregion

		#region 获取数量
		/// <summary>
		/// 获取数量
		/// </summary>
		public int GetDataListCnt(string sqlFilter)
		{
			try
			{
				// The checks sit inside the try here, so a rejected filter is rethrown with
				// CODE_PATH added.
				sqlFilter = (sqlFilter == null ? string.Empty : sqlFilter);
				string condition = sqlFilter.ToUpper().Trim();
				if (condition.StartsWith("WHERE"))
				{
					throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
				}
				if (condition.StartsWith("AND"))
				{
					throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
				}

				if (!string.IsNullOrEmpty(sqlFilter))
				{
					// Only WHERE is prepended, without 1=1 AND; an empty filter leaves the plain
					// count with a trailing space.
					sqlFilter = "WHERE " + sqlFilter;
				}
				string strSQL = SQL_GETLIST_CNT + " " +sqlFilter;
				// SQL Server returns COUNT(*) as int, so the boxed result unboxes with a direct
				// cast.
				return  (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, strSQL);
			}
			catch (Exception e)
			{
				throw new Exception(CODE_PATH+"GetDataListCnt(...):" + e.Message);
			}
		}
		#endregion

		#region 获取列表TOPX
		/// <summary>
		/// 获取列表TOPX
		/// </summary>
		public DataTable GetTopXDataList(int topNum, string sqlFilter, string orderBy)
		{
			sqlFilter = (sqlFilter == null ? string.Empty : sqlFilter);
			string condition = sqlFilter.ToUpper().Trim();
			if (condition.StartsWith("WHERE"))
			{
				throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
			}
			if (condition.StartsWith("AND"))
			{
				throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
			}

			// Example: topNum 10 gives SELECT TOP 10 * FROM the prefixed table, then filter and
			// order are appended as in GetDataList; with an ORDER BY, the first ten rows in that
			// order come back.
			string strSQL = string.Format(SQL_GET_TOPX_LIST, topNum.ToString());
			if (!string.IsNullOrEmpty(sqlFilter))
			{
				strSQL += " WHERE 1=1 AND " + sqlFilter;
			}
			if (!string.IsNullOrEmpty(orderBy))
			{
				strSQL += " ORDER BY " + orderBy;
			}

			try
			{
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, strSQL);
				return ds.Tables[0];
			}
			catch (Exception e)
			{
				throw new Exception(CODE_PATH+"GetTopXDataList(...):" + e.Message);
			}
		}
		#endregion
		
		#region 获取SqlParameter数组

		/// <summary>
		/// 获取SqlParameter数组
		/// </summary>
		private SqlParameter[] GetParameters(StocktakingBillInfo entity)
		{
			// Names must match the @names in SQL_INSERT and SQL_UPDATE; @RID is included for the
			// WHERE clause of the UPDATE, and the status flags travel as VarChar text.
			return new SqlParameter[]
			{
				SQLHelper.MakeInParam("@RID", SqlDbType.Int, entity.RID),
				SQLHelper.MakeInParam("@Bill_No", SqlDbType.VarChar, entity.Bill_No),
				SQLHelper.MakeInParam("@Create_Date", SqlDbType.DateTime, entity.Create_Date),
				SQLHelper.MakeInParam("@Operator_Code", SqlDbType.VarChar, entity.Operator_Code),
				SQLHelper.MakeInParam("@Operator_Name", SqlDbType.VarChar, entity.Operator_Name),
				SQLHelper.MakeInParam("@Finish_Date", SqlDbType.DateTime, entity.Finish_Date),
				SQLHelper.MakeInParam("@Stocktaking_Result", SqlDbType.VarChar, entity.Stocktaking_Result),
				SQLHelper.MakeInParam("@Status", SqlDbType.VarChar, entity.Status),
				SQLHelper.MakeInParam("@Is_Created", SqlDbType.VarChar, entity.Is_Created),
				SQLHelper.MakeInParam("@Is_Adjusted", SqlDbType.VarChar, entity.Is_Adjusted),
				SQLHelper.MakeInParam("@Adjust_Type", SqlDbType.VarChar, entity.Adjust_Type),
				SQLHelper.MakeInParam("@Shop_Code", SqlDbType.VarChar, entity.Shop_Code),
			};
		}
		#endregion

		#region 将RID转换为SqlParameter数组

		/// <summary>
		/// 将RID转换为SqlParameter数组
		/// </summary>
		private SqlParameter[] GetKeyParameter(int rID)
		{
			// Single @RID entry for Delete, ExistsByID and GetEntity.
			return new SqlParameter[]
			{
				SQLHelper.MakeInParam("@RID", SqlDbType.Int, rID)
			};
		}
		#endregion
			
		#region 将DataRow转换为实体对象

		/// <summary>
		/// 将DataRow转换为实体对象
		/// </summary>
		public StocktakingBillInfo ConvertDataRowToEntity(DataRow row)
		{
			// Unlike FillEntity, each column is checked for DBNull, so a NULL leaves the entity's
			// default value in place instead of throwing.
			StocktakingBillInfo entity = new StocktakingBillInfo();

			if (row["RID"] != DBNull.Value)
			{
				entity.RID = Convert.ToInt32(row["RID"]);
			}
			if (row["Bill_No"] != DBNull.Value)
			{
				entity.Bill_No = row["Bill_No"].ToString();
			}
			if (row["Create_Date"] != DBNull.Value)
			{
				entity.Create_Date = Convert.ToDateTime(row["Create_Date"]);
			}
			if (row["Operator_Code"] != DBNull.Value)
			{
				entity.Operator_Code = row["Operator_Code"].ToString();
			}
			if (row["Operator_Name"] != DBNull.Value)
			{
				entity.Operator_Name = row["Operator_Name"].ToString();
			}
			if (row["Finish_Date"] != DBNull.Value)
			{
				entity.Finish_Date = Convert.ToDateTime(row["Finish_Date"]);
			}
			// Only Stocktaking_Result is also checked for presence, so a table lacking that column
			// still converts; any other missing column makes the row indexer throw
			// ArgumentException.
			if (row.Table.Columns.Contains("Stocktaking_Result") && row["Stocktaking_Result"] != DBNull.Value)
			{
				entity.Stocktaking_Result = row["Stocktaking_Result"].ToString();
			}
			if (row["Status"] != DBNull.Value)
			{
				entity.Status = row["Status"].ToString();
			}
			if (row["Is_Created"] != DBNull.Value)
			{
				entity.Is_Created = row["Is_Created"].ToString();
			}
			if (row["Is_Adjusted"] != DBNull.Value)
			{
				entity.Is_Adjusted = row["Is_Adjusted"].ToString();
			}
			if (row["Adjust_Type"] != DBNull.Value)
			{
				entity.Adjust_Type = row["Adjust_Type"].ToString();
			}
			if (row["Shop_Code"] != DBNull.Value)
			{
				entity.Shop_Code = row["Shop_Code"].ToString();
			}
	
			return entity;
		}
		#endregion

		#region 更新单据状态
		/// <summary>
		/// 更新单据状态
		/// </summary>
		public bool UpdateBillStatus(int keyID,string status)
		{
			// Writes only Status for the bill with this RID, on its own connection; false means no
			// bill matched.
			try
			{
				//设置参数值
				parms = new SqlParameter[]
				{
					SQLHelper.MakeInParam("@RID", SqlDbType.Int, keyID),
					SQLHelper.MakeInParam("@Status",SqlDbType.VarChar,status)
				};
				//执行更新语句
				int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE_BILLSTATUS, parms);
				return (rowsAffected > 0);
			}
			catch (Exception e)
			{
				throw new Exception(CODE_PATH+"UpdateBillStatus(...):" + e.Message);
			}
		}
		#endregion

		#region 更新单据的生成状态
		/// <summary>
		/// 更新单据的生成状态
		/// </summary>
		public bool UpdateCreateStatus(int keyID,string createStatus)
		{
			// Writes only Is_Created; keyID is the bill's RID, for example the value Insert
			// returned through its out parameter.
			try
			{
				//设置参数值
				parms = new SqlParameter[]
				{
					SQLHelper.MakeInParam("@RID", SqlDbType.Int, keyID),
					SQLHelper.MakeInParam("@Is_Created",SqlDbType.VarChar,createStatus)
				};
				//执行更新语句
				int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE_CREATESTATUS, parms);
				return (rowsAffected > 0);
			}
			catch (Exception e)
			{
				throw new Exception(CODE_PATH+"UpdateCreateStatus(...):" + e.Message);
			}

		}
		#endregion

		#region 更新调整信息
		/// <summary>
		/// 更新调整信息
		/// </summary>
		public bool UpdateAdjustInfo(int keyID,string adjustStatus,string adjustType)
		{
			// Sets Is_Adjusted and Adjust_Type in one statement, so the two always change
			// together.
			try
			{
				//设置参数值
				parms = new SqlParameter[]
				{
					SQLHelper.MakeInParam("@RID", SqlDbType.Int, keyID),
					SQLHelper.MakeInParam("@Is_Adjusted",SqlDbType.VarChar,adjustStatus),
					SQLHelper.MakeInParam("@Adjust_Type",SqlDbType.VarChar,adjustType)
				};
				//执行更新语句
				int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE_ADJUSTINFO, parms);
				// False when no bill has this RID.
				return (rowsAffected > 0);
			}
			catch (Exception e)
			{
				throw new Exception(CODE_PATH+"UpdateAdjustInfo(...):" + e.Message);
			}
		}
		#endregion
	}
}
