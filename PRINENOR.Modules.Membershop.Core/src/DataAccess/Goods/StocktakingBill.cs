/*
 * Data access for stocktaking bill header rows in the prefixed ChargeItem_Stocktaking_Master
 * table: bill number, create and finish dates, operator, result text, shop code, and string-typed
 * status, created and adjusted flags. Insert runs in the caller's SqlTransaction and returns the
 * new identity through SCOPE_IDENTITY; other writes and reads open their own connection. Besides a
 * full-row Update, three narrow updates change only Status, only Is_Created, or Is_Adjusted with
 * Adjust_Type, keyed by RID. List, count and top-N queries splice caller filter text into SQL, the
 * paged list uses the Pager201301 procedure, and failures are rethrown with CODE_PATH and the
 * method name.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Modules.Membershop.Core.Models;
using PRINENOR.Modules.Membershop.Core.Models.Goods;


namespace PRINENOR.Modules.Membershop.Core.DataAccess.Goods
{
	/// <summary>
	/// 仓库盘点单
	/// </summary>
	public class StocktakingBill : DAOBase
	{
		/// <summary>
		/// Prefix for rethrown messages: a failing Delete reports DAL.StocktakingBill.Delete(...):
		/// followed by the inner message.
		/// </summary>
		private const string CODE_PATH = "DAL.StocktakingBill.";

		#region SQL代码

		/// <summary>
		/// Copied from DBConfig when the type is initialised; every SQL string below is built from
		/// this copy.
		/// </summary>
		private static string Tb_Prefix = DBConfig.Tb_Prefix;


		/// <summary>
		/// The trailing SELECT SCOPE_IDENTITY() makes the batch return the identity value generated
		/// in this scope, which Insert reads through ExecuteScalar; RID is not in the column list.
		/// </summary>
		private string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "ChargeItem_Stocktaking_Master(Bill_No,Create_Date,Operator_Code,Operator_Name,Finish_Date,Stocktaking_Result,Status,Is_Created,Is_Adjusted,Adjust_Type,Shop_Code)" +
					   "VALUES(@Bill_No,@Create_Date,@Operator_Code,@Operator_Name,@Finish_Date,@Stocktaking_Result,@Status,@Is_Created,@Is_Adjusted,@Adjust_Type,@Shop_Code);" + "SELECT SCOPE_IDENTITY() AS ID";

		private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "ChargeItem_Stocktaking_Master WHERE RID=@RID";

		private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "ChargeItem_Stocktaking_Master SET Bill_No=@Bill_No,Create_Date=@Create_Date,Operator_Code=@Operator_Code,Operator_Name=@Operator_Name,Finish_Date=@Finish_Date,Stocktaking_Result=@Stocktaking_Result,Status=@Status,Is_Created=@Is_Created,Is_Adjusted=@Is_Adjusted,Adjust_Type=@Adjust_Type,Shop_Code=@Shop_Code WHERE RID=@RID";

		private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "ChargeItem_Stocktaking_Master WHERE RID=@RID";

		private string SQL_EXISTS_BY_ID = "SELECT * FROM " + Tb_Prefix + "ChargeItem_Stocktaking_Master WHERE RID=@RID";

		/// <summary>
		/// Used by ExistsByName; an operator with several bills still yields a single true.
		/// </summary>
		private string SQL_EXISTS_BY_NAME = "SELECT * FROM " + Tb_Prefix + "ChargeItem_Stocktaking_Master WHERE Operator_Name=@Operator_Name";

		private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "ChargeItem_Stocktaking_Master";

		private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "ChargeItem_Stocktaking_Master";

		private string SQL_GET_TOPX_LIST = "SELECT TOP {0} * FROM " + Tb_Prefix + "ChargeItem_Stocktaking_Master";

		/// <summary>
		/// 仅仅更新单据的状态
		/// </summary>
		private string SQL_UPDATE_BILLSTATUS = "UPDATE " + Tb_Prefix + "ChargeItem_Stocktaking_Master SET Status=@Status WHERE RID=@RID";

		/// <summary>
		/// 仅仅更新单据的创建状态
		/// </summary>
		private string SQL_UPDATE_CREATESTATUS = "UPDATE " + Tb_Prefix + "ChargeItem_Stocktaking_Master SET Is_Created=@Is_Created WHERE RID=@RID";

		/// <summary>
		/// 仅仅更新单据的调整状态
		/// </summary>
		private string SQL_UPDATE_ADJUSTINFO = "UPDATE " + Tb_Prefix + "ChargeItem_Stocktaking_Master SET Is_Adjusted=@Is_Adjusted,Adjust_Type=@Adjust_Type WHERE RID=@RID";

        #endregion

        #region PRO-SQL

        /// <summary>
        /// Paging procedure name, carrying the same prefix as the table names.
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";

        #endregion

		/// <summary>
		/// Instance field that Insert, Update and the three narrow update methods each reassign
		/// with a new array before executing; the read methods use locals of the same name instead.
		/// </summary>
		SqlParameter[] parms;

		#region 增删改查相关

		/// <summary>
		/// 将一个新的实体插入数据库，并更新ID属性为数据库新插入数据的ID
		/// </summary>
		/// <param name="entity">被插入的实体</param>
		public bool Insert(StocktakingBillInfo entity, SqlTransaction trans, out int keyID)
		{
			// As an out parameter keyID is set before try; it stays 0 when no usable identity
			// comes back.
			keyID = 0;
			try
			{
				this.parms = GetParameters(entity);

				object insertedID = SQLHelper.ExecuteScalar(trans, CommandType.Text, SQL_INSERT, this.parms);

				// Example: identity 42 comes back as a decimal, Convert.ToInt32 gives 42, which
				// passes the > 0 test, and int.Parse("42") sets keyID to 42. The method returns
				// true on any run that does not throw, so callers spot a missing key through keyID
				// being 0.
				if (insertedID != null && Convert.ToInt32(insertedID) > 0)
				{
					keyID = int.Parse(insertedID.ToString());
				}

				return true;
			}
			catch (Exception e)
			{
				throw new Exception(CODE_PATH + "Insert(...):" + e.Message);
			}
		}

		/// <summary>
		/// 根据ID删除实体对象
		/// </summary>
		/// <param name="rID">被删除的实体对象</param>
		public bool Delete(int rID)
		{
			try
			{
				SqlParameter[] parms = GetKeyParameter(rID);

				// Runs on a new connection outside any transaction used by Insert; true only if a
				// row with that RID was removed.
				int result = SQLHelper.ExecuteNonQuery(PRINENOR.Modules.Membershop.Core.Config.DBConfig.ConnectionString, CommandType.Text, this.SQL_DELETE, parms);

				return result > 0;
			}
			catch (Exception e)
			{
				throw new Exception(CODE_PATH + "Delete(...):" + e.Message);
			}
		}

		/// <summary>
		/// 更新数据库中的数据到指定的实体中
		/// </summary>
		/// <param name="entity">被更新的实体</param>
		public bool Update(StocktakingBillInfo entity)
		{
			try
			{
				this.parms = GetParameters(entity);

				// Returns false when no row has entity.RID.
				int result = SQLHelper.ExecuteNonQuery(PRINENOR.Modules.Membershop.Core.Config.DBConfig.ConnectionString, CommandType.Text, this.SQL_UPDATE, this.parms);

				return result > 0;
			}
			catch (Exception e)
			{
				throw new Exception(CODE_PATH + "Update(...):" + e.Message);
			}
		}

		#endregion

		#region 查询相关

		/// <summary>
		/// 判断ID值为rID的记录是否存在
		/// </summary>
		/// <param name="rID">主键标识</param>
		public bool ExistsByID(int rID)
		{
			bool result = false;
			try
			{
				SqlParameter[] parms = GetKeyParameter(rID);

				SqlDataReader dr = SQLHelper.ExecuteReader(PRINENOR.Modules.Membershop.Core.Config.DBConfig.ConnectionString, CommandType.Text, this.SQL_EXISTS_BY_ID, parms);

				// A single Read decides the result; the row's contents are never looked at.
				if (dr.Read())
				{
					result = true;
				}
				dr.Close();

				return result;
			}
			catch (Exception e)
			{
				throw new Exception(CODE_PATH + "ExistsByID(...):" + e.Message);
			}
		}

		/// <summary>
		/// 判断盘点操作员Operator_Name值为operator_Name的记录是否存在
		/// </summary>
		/// <param name="operator_Name">盘点操作员</param>
		public bool ExistsByName(string operator_Name)
		{
			bool result = false;
			try
			{
				SqlParameter[] parms = new SqlParameter[]{
				  SQLHelper.MakeInParam("@Operator_Name", SqlDbType.VarChar, operator_Name)
				};

				SqlDataReader dr = SQLHelper.ExecuteReader(PRINENOR.Modules.Membershop.Core.Config.DBConfig.ConnectionString, CommandType.Text, this.SQL_EXISTS_BY_NAME, parms);

				// True as soon as one bill by this operator exists.
				if (dr.Read())
				{
					result = true;
				}
				dr.Close();

				return result;
			}
			catch (Exception e)
			{
				throw new Exception(CODE_PATH + "ExistsByName(...):" + e.Message);
			}
		}

		/// <summary>
		/// 用指定的ID获取实体对象
		/// </summary>
		/// <param name="rID">ID值</param>
		public StocktakingBillInfo GetEntity(int rID)
		{
			// A miss returns this new instance unfilled, never null.
			StocktakingBillInfo result = new StocktakingBillInfo();
			try
			{
				SqlParameter[] parms = GetKeyParameter(rID);

				SqlDataReader dr = SQLHelper.ExecuteReader(PRINENOR.Modules.Membershop.Core.Config.DBConfig.ConnectionString, CommandType.Text, this.SQL_GETENTITY, parms);

				if (dr.Read())
				{
					FillEntity(result, dr);
				}
				dr.Close();

				return result;
			}
			catch (Exception e)
			{
				throw new Exception(CODE_PATH + "GetEntity(...):" + e.Message);
			}
		}

		/// <summary>
		/// 将数据中的每一行信息存放到实体entity中
		/// </summary>
		/// <param name="entity">实体</param>
		/// <param name="dr">包含信息的行</param>
		private void FillEntity(StocktakingBillInfo entity, SqlDataReader dr)
		{
			// No DBNull checks: a NULL in RID, Create_Date or Finish_Date makes Convert throw,
			// which GetEntity wraps, while NULL text columns become empty strings. Status,
			// Is_Created and Is_Adjusted are read as text, matching the VarChar parameters that
			// write them.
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

		/// <summary>
		/// 获取数据列表信息
		/// </summary>
		/// <returns>数据列表, 数据格式为System.Data.DataTable</returns>
		public DataTable GetDataList(string sqlFilter, string orderBy)
		{
			//校验sqlFilter参数是否正确构造
			sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
			// The trimmed, upper-cased copy makes the check ignore case and leading spaces; it is
			// needed because the filter follows WHERE 1=1 AND, where a leading AND or WHERE would
			// break the SQL.
			string sqlFilterUpper = sqlFilter.ToUpper().Trim();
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
				// Example: "Shop_Code='S01'" with orderBy "Create_Date DESC" gives SELECT * FROM
				// <prefix>ChargeItem_Stocktaking_Master WHERE 1=1 AND Shop_Code='S01' ORDER BY
				// Create_Date DESC; both strings are inserted verbatim.
				sql += " WHERE 1=1 AND " + sqlFilter;
			}

			if (!string.IsNullOrEmpty(orderBy))
			{
				sql += " ORDER BY " + orderBy;
			}

			try
			{
				DataSet ds = SQLHelper.ExecuteDataset(PRINENOR.Modules.Membershop.Core.Config.DBConfig.ConnectionString, CommandType.Text, sql);

				// The first table holds every matching row; no match gives a table with columns
				// and no rows.
				return ds.Tables[0];
			}
			catch (Exception e)
			{
				throw new Exception(CODE_PATH + "GetDataList(...):" + e.Message);
			}
		}

        /// <summary>
        ///  获取数据列表信息
        /// </summary>
        /// <param name="currPage"></param>
        /// <param name="pageSize"></param>
        /// <param name="sqlFilter"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            //校验sqlFilter参数是否正确构造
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



            SqlParameter[] parms = {
				SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix+"ChargeItem_Stocktaking_Master"),
				SQLHelper.MakeInParam("@SqlFilter", SqlDbType.VarChar, sqlFilter),
				SQLHelper.MakeInParam("@KeyFieldName", SqlDbType.VarChar, "RID"),
				SQLHelper.MakeInParam("@OrderBy", SqlDbType.VarChar, orderBy),
				SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int, currPage),
				SQLHelper.MakeInParam("@PageSize", SqlDbType.Int, pageSize),
			};

            try
            {
                // Filter, ordering, page index and size go to the paging procedure with key column
                // RID; the filter is passed without WHERE, and the connection string is the
                // inherited ConnectionString.
                DataSet ds = SQLHelper.ExecuteDataset(this.ConnectionString, CommandType.StoredProcedure, this.PRO_GETLIST, parms);

                // Only the first result set is returned; GetDataListCnt with the same filter gives
                // the total for paging.
                return ds.Tables[0];
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "GetDataList(...):" + e.Message);
            }
        }

		/// <summary>
		/// 取得数据的条数
		/// </summary>
		public int GetDataListCnt(string sqlFilter)
		{
			try
			{
				//校验sqlFilter参数是否正确构造
				sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
				// These checks run inside try, so their messages come back prefixed with CODE_PATH
				// and GetDataListCnt.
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
					// Here a bare WHERE is used: "Shop_Code='S01'" gives SELECT COUNT(*) FROM
					// <prefix>ChargeItem_Stocktaking_Master WHERE Shop_Code='S01'; an empty filter
					// leaves only a trailing space.
					sqlFilter = "WHERE " + sqlFilter;
				}

				string sql = this.SQL_GETLIST_CNT + " " + sqlFilter;

                // COUNT(*) returns an int, so the unboxing cast matches the scalar's type.
                return (int)SQLHelper.ExecuteScalar(this.ConnectionString, CommandType.Text, sql);
			}
			catch (Exception e)
			{
				throw new Exception(CODE_PATH + "GetDataListCnt(...):" + e.Message);
			}
		}

		/// <summary>
		/// 按指定的数量取列表信息
		/// </summary>
		/// <returns>数据列表, 数据格式为System.Data.DataTable</returns>
		public DataTable GetTopXDataList(int topNum, string sqlFilter, string orderBy)
		{
			//校验sqlFilter参数是否正确构造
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

			// topNum becomes text in the TOP clause, so 5 gives SELECT TOP 5 * ...; 0 returns an
			// empty table, and without orderBy SQL Server picks which rows form the top N.
			string sql = string.Format(this.SQL_GET_TOPX_LIST, topNum.ToString());
			if (!string.IsNullOrEmpty(sqlFilter))
			{
				sql += " WHERE 1=1 AND " + sqlFilter;
			}

			if (!string.IsNullOrEmpty(orderBy))
			{
				sql += " ORDER BY " + orderBy;
			}

			try
			{
				DataSet ds = SQLHelper.ExecuteDataset(PRINENOR.Modules.Membershop.Core.Config.DBConfig.ConnectionString, CommandType.Text, sql);

				return ds.Tables[0];
			}
			catch (Exception e)
			{
				throw new Exception(CODE_PATH + "GetTopXDataList(...):" + e.Message);
			}
		}
		#endregion

		#region 其他自定义方法相关

		/// <summary>
		/// 创建SqlParameter数组
		/// </summary>
		/// <param name="entity">实体</param>
		/// <returns>所有的参数列表</returns>
		private SqlParameter[] GetParameters(StocktakingBillInfo entity)
		{
			// Twelve parameters: SQL_INSERT uses all but @RID, while SQL_UPDATE uses all twelve,
			// with @RID only in its WHERE clause.
			return new SqlParameter[]{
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
				 SQLHelper.MakeInParam("@Shop_Code", SqlDbType.VarChar, entity.Shop_Code)
			};
		}

		/// <summary>
		/// 获取主键参数
		/// </summary>
		/// <param name="rID">主键标识</param>
		/// <returns>仅包含主键的所有的参数列表</returns>
		private SqlParameter[] GetKeyParameter(int rID)
		{
			// Single @RID parameter for Delete, ExistsByID and GetEntity, whose statements all
			// filter on RID=@RID.
			return new SqlParameter[]{
				   SQLHelper.MakeInParam("@RID", SqlDbType.Int, rID)
			};
		}
        
        /// <summary>
        /// 将查询出来的每行数据转换为相应的实体类型
        /// </summary>
        /// <param name="row">包含数据的行</param>
        /// <returns>实体类型</returns>
        public StocktakingBillInfo ConvertDataRowToEntity(DataRow row)
        {
            // Each column is copied only when not DBNull, so a NULL Finish_Date or text column
            // leaves the property at its value in a new StocktakingBillInfo, unlike FillEntity,
            // which throws on NULL dates.
            StocktakingBillInfo entity = new StocktakingBillInfo();

			if (row["RID"] != System.DBNull.Value)
			{
				entity.RID = Convert.ToInt32(row["RID"]);
			}

			if (row["Bill_No"] != System.DBNull.Value)
			{
				entity.Bill_No = row["Bill_No"].ToString();
			}

			if (row["Create_Date"] != System.DBNull.Value)
			{
				entity.Create_Date = Convert.ToDateTime(row["Create_Date"]);
			}

			if (row["Operator_Code"] != System.DBNull.Value)
			{
				entity.Operator_Code = row["Operator_Code"].ToString();
			}

			if (row["Operator_Name"] != System.DBNull.Value)
			{
				entity.Operator_Name = row["Operator_Name"].ToString();
			}

            if (row["Finish_Date"] != System.DBNull.Value)
            {
                entity.Finish_Date = Convert.ToDateTime(row["Finish_Date"]);
            }

			if (row["Stocktaking_Result"] != System.DBNull.Value)
			{
				entity.Stocktaking_Result = row["Stocktaking_Result"].ToString();
			}

			if (row["Status"] != System.DBNull.Value)
			{
				entity.Status = row["Status"].ToString();
			}

			if (row["Is_Created"] != System.DBNull.Value)
			{
				entity.Is_Created = row["Is_Created"].ToString();
			}
						
			if (row["Is_Adjusted"] != System.DBNull.Value)
			{
				entity.Is_Adjusted = row["Is_Adjusted"].ToString();
			}
			
			if (row["Adjust_Type"] != System.DBNull.Value)
			{
				entity.Adjust_Type = row["Adjust_Type"].ToString();
			}
			
			if (row["Shop_Code"] != System.DBNull.Value)
			{
				entity.Shop_Code = row["Shop_Code"].ToString();
			}

			return entity;
        }

		/// <summary>
		/// 仅仅更新单据的状态
		/// </summary>
		/// <param name="keyID">单据ID</param>
		/// <param name="status">单据的状态</param>
		/// <returns></returns>
		public bool UpdateBillStatus(int keyID, string status)
		{
			try
			{
				// Only Status changes; every other column of the bill, including the dates and
				// flags, stays as stored.
				parms = new SqlParameter[]{
					SQLHelper.MakeInParam("@RID", SqlDbType.Int, keyID),
					SQLHelper.MakeInParam("@Status",SqlDbType.VarChar,status)
				};

				// True only when a bill with keyID exists and was updated.
				int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE_BILLSTATUS, parms);
				return result > 0;
			}
			catch (Exception e)
			{
				throw new Exception(CODE_PATH + "UpdateBillStatus(...):" + e.Message);
			}
		}

		/// <summary>
		/// 仅仅更新单据的创建状态
		/// </summary>
		/// <param name="keyID">单据ID</param>
		/// <param name="createStatus">单据的创建状态</param>
		/// <returns></returns>
		public bool UpdateCreateStatus(int keyID, string createStatus)
		{
			try
			{
				// Only Is_Created changes; the string is stored exactly as passed.
				parms = new SqlParameter[]{
					SQLHelper.MakeInParam("@RID", SqlDbType.Int, keyID),
					SQLHelper.MakeInParam("@Is_Created",SqlDbType.VarChar,createStatus)
				};

				int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE_CREATESTATUS, parms);
				return result > 0;
			}
			catch (Exception e)
			{
				throw new Exception(CODE_PATH + "UpdateCreateStatus(...):" + e.Message);
			}
		}

		/// <summary>
		/// 仅仅更新单据的调整状态
		/// </summary>
		/// <param name="keyID">单据ID</param>
		/// <param name="adjustStatus">单据的调整状态</param>
		/// <returns></returns>
		public bool UpdateAdjustInfo(int keyID, string adjustStatus,string adjustType)
		{
			try
			{
				// Is_Adjusted and Adjust_Type are written together in one statement, so this
				// method always sets both; the other columns stay as stored.
				parms = new SqlParameter[]{
					SQLHelper.MakeInParam("@RID", SqlDbType.Int, keyID),
					SQLHelper.MakeInParam("@Is_Adjusted",SqlDbType.VarChar,adjustStatus),
					SQLHelper.MakeInParam("@Adjust_Type",SqlDbType.VarChar,adjustType)
				};

				// Returns false when no bill has keyID.
				int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE_ADJUSTINFO, parms);
				return result > 0;
			}
			catch (Exception e)
			{
				throw new Exception(CODE_PATH + "UpdateAdjustInfo(...):" + e.Message);
			}
		}
		#endregion
	}
}
