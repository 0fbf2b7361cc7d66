/*
 * Stores per-user key/value settings as rows of the User_Preferences table, whose name carries the
 * DBConfig.Tb_Prefix prefix, and maps them to GeneralSettingInfo with RID, UserID, Item_Key and
 * Item_Value. Insert, update, delete, the existence check and the fetch by RID are parameterized.
 * Filtered, paged and counted list queries are built on a caller-supplied SQL filter. Each call
 * opens its own connection through SQLHelper, and every failure is rethrown as a new Exception
 * prefixed with CODE_PATH and a label.
 */
using System;
using PRINENOR.Utils;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.FX.Core.Config;

namespace PRINENOR.FX.Core.DataAccess.UserPreference
{
	/// <summary>
	/// GeneralSetting的数据访问(User_Preferences)
	/// </summary>
	public class GeneralSetting : DAOBase
	{
		#region ---Fields---

			/// <summary>
			/// Combined with the labels in the catch blocks, errors read like
			/// "DAL.VoucherAllocate.FavMenu.Insert(...):" or
			/// "DAL.VoucherAllocate.GeneralSetting.GetEntity(...):", followed by the original
			/// message.
			/// </summary>
			private  const string CODE_PATH = "DAL.VoucherAllocate.";
			private  string SQL_INSERT ="INSERT INTO " + Tb_Prefix +
				"User_Preferences(UserID,Item_Key,Item_Value)" + 
				"VALUES(@UserID,@Item_Key,@Item_Value)";

			private string SQL_DELETE = "DELETE FROM " + Tb_Prefix+
				"User_Preferences WHERE RID=@RID";

			/// <summary>
			/// Rewrites all three data columns of the row with the given RID, so whatever the
			/// entity holds for UserID, Item_Key and Item_Value is written.
			/// </summary>
			private string SQL_UPDATE = "UPDATE " + Tb_Prefix+
				"User_Preferences SET UserID=@UserID,Item_Key=@Item_Key,Item_Value=@Item_Value WHERE RID=@RID";

			private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix+
				"User_Preferences WHERE RID=@RID";


			private string SQL_EXISTS_BY_ID = "SELECT * FROM " + Tb_Prefix+
				"User_Preferences WHERE RID=@RID";

			private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix+
				"User_Preferences";

			private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix+
				"User_Preferences";

			private string PRO_GETLIST = Tb_Prefix+
				"Pager201301";

			/// <summary>
			/// Insert and Update replace this field on each call. The other methods use a local
			/// named parms that hides it.
			/// </summary>
			private SqlParameter[] parms;

			private static string Tb_Prefix = DBConfig.Tb_Prefix;

		#endregion


		#region 增、删、改、查

		/// <summary>
		/// 插入
		/// </summary>
		/// <param name="entity"></param>
		/// <returns></returns>
		public bool Insert(PRINENOR.FX.Core.Model.UserPreference.GeneralSettingInfo entity)
		{
			try
			{
				parms = this.GetParameters(entity);
				// Runs on a fresh connection from DBConfig.ConnectionString; no method in this
				// class takes a transaction.
				int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString,CommandType.Text, SQL_INSERT, parms);
				return rowsAffected > 0;
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "FavMenu.Insert(...):" + ex.Message);
			}
		}


		/// <summary>
		/// 删除
		/// </summary>
		/// <returns></returns>
		public bool Delete(int rID)
		{
			try
			{
				SqlParameter[] parms = this.GetKeyParameter(rID);
				int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString,CommandType.Text, SQL_DELETE, parms);
				return rowsAffected > 0;
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "FavMenu.Delete(...):" + ex.Message);
			}
		}


		/// <summary>
		/// 更新实体
		/// </summary>
		/// <param name="entity"></param>
		/// <returns></returns>
		public bool Update(PRINENOR.FX.Core.Model.UserPreference.GeneralSettingInfo entity)
		{
			try
			{
				parms = this.GetParameters(entity);
				// Matches by entity.RID, so an entity whose RID points at no row updates nothing
				// and returns false.
				int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString,CommandType.Text, SQL_UPDATE, parms);
				return rowsAffected > 0;
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "FavMenu.Update(...):" + ex.Message);
			}
		}


		/// <summary>
		/// 判定实体是否存在
		/// </summary>
		/// <param name="rID"></param>
		/// <returns></returns>
		public bool ExistsByID(int rID)
		{
			bool isExists = false;
			try
			{
				SqlParameter[] parms = this.GetKeyParameter(rID);
				// Any row for the RID makes the result true; the selected columns are never read,
				// and the using block disposes the reader on every exit.
				using (SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString,CommandType.Text, SQL_EXISTS_BY_ID, parms))
				{
					if (dr.Read())
					{
						isExists = true;
					}
					dr.Close();
					return isExists;
				}
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "FavMenu.ExistsByID(...):" + ex.Message);
			}
		}


		/// <summary>
		/// 根据主键RID获取实体
		/// </summary>
		/// <param name="rID"></param>
		/// <returns></returns>
		public PRINENOR.FX.Core.Model.UserPreference.GeneralSettingInfo GetEntity(int rID)
		{
			PRINENOR.FX.Core.Model.UserPreference.GeneralSettingInfo entity =new PRINENOR.FX.Core.Model.UserPreference.GeneralSettingInfo();
			try
			{
				SqlParameter[] parms = this.GetKeyParameter(rID);
				using (SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString,CommandType.Text, SQL_GETENTITY, parms))
				{
					// With no matching row, the new, unfilled entity is returned. A NULL RID makes
					// Convert.ToInt32 throw, while NULL text columns become empty strings.
					if (dr.Read())
					{
						entity.RID =Convert.ToInt32(dr["RID"]);
						entity.UserID =dr["UserID"].ToString();
						entity.Item_Key =dr["Item_Key"].ToString();
						entity.Item_Value =dr["Item_Value"].ToString();
					}
					dr.Close();
					return entity;
				}
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "GeneralSetting.GetEntity(...):" + ex.Message);
			}
		}


		/// <summary>
		/// 根据指定的SQL条件查询符合的所有记录
		/// </summary>
		/// <param name="sqlFilter"></param>
		/// <returns></returns>
		public DataTable GetDataList(string sqlFilter, string orderBy)
		{
		    sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
		    // The filter is tested in trimmed upper case, so "where ..." or " and ..." is refused.
		    // Otherwise it is appended exactly as given.
		    string sqlFilterUpper = sqlFilter.ToUpper().Trim();
		    if (sqlFilterUpper.StartsWith("WHERE"))
		    {
		        throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
		    }
		    if (sqlFilterUpper.StartsWith("AND"))
		    {
		        throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
		    }
		    string sqlText = SQL_GETLIST;
		    if (!string.IsNullOrEmpty(sqlFilter))
		    {
		        // For example, filter "Item_Key='theme'" with an empty orderBy gives "SELECT *
		        // FROM <prefix>User_Preferences WHERE 1=1 AND Item_Key='theme'".
		        sqlText += " WHERE 1=1 AND " + sqlFilter;
		    }
		    if (!string.IsNullOrEmpty(orderBy))
		    {
		        sqlText += " ORDER BY " + orderBy;
		    }
			try
			{
				return SQLHelper.ExecuteDataset(DBConfig.ConnectionString,CommandType.Text, sqlText).Tables[0];
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "FavMenu.GetDataList(...):" + ex.Message);
			}
		}


		/// <summary>
		/// 分页:根据指定的SQL条件查询符合的所有记录
		/// </summary>
		/// <param name="sqlFilter"></param>
		/// <returns></returns>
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

			// Uses the same paging parameters as the other classes, keyed on RID, with the
			// prefixed User_Preferences table name.
			SqlParameter[] parms = {
					SQLHelper.MakeInParam("@TableName",	 SqlDbType.VarChar,Tb_Prefix + "User_Preferences"),
					SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
					SQLHelper.MakeInParam("@KeyFieldName", SqlDbType.VarChar,"RID"),
					SQLHelper.MakeInParam("@OrderBy", SqlDbType.VarChar,orderBy),
					SQLHelper.MakeInParam("@PageIndex",	 SqlDbType.Int,currPage),
					SQLHelper.MakeInParam("@PageSize",	 SqlDbType.Int,pageSize)
									   };
			try
			{
				// Uses the ConnectionString member from DAOBase instead of
				// DBConfig.ConnectionString.
				return SQLHelper.ExecuteDataset(ConnectionString,CommandType.StoredProcedure, PRO_GETLIST, parms).Tables[0];
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "FavMenu.GetDataList(...):" + ex.Message);
			}
		}


		/// <summary>
		/// 查询：记录数
		/// </summary>
		/// <param name="sqlFilter"></param>
		/// <returns></returns>
		public int GetDataListCnt(string sqlFilter)
		{
			try
			{
				// These checks run inside the try, so a refused filter comes back wrapped with the
				// CODE_PATH prefix.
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
				// Only "WHERE " is prepended. For example, UserID='u1' gives "SELECT COUNT(*) FROM
				// <prefix>User_Preferences WHERE UserID='u1'", and an empty filter counts every
				// row.
				string sqlText = SQL_GETLIST_CNT + " " + sqlFilter;
				return (int)SQLHelper.ExecuteScalar(ConnectionString,CommandType.Text, sqlText);
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "FavMenu.GetDataListCnt(...):" + ex.Message);
			}
		}
		#endregion

		#region ---私有过程---

		/// <summary>
		/// 获取参数数组
		/// </summary>
		/// <param name="entity"></param>
		/// <returns></returns>
		private SqlParameter[] GetParameters(PRINENOR.FX.Core.Model.UserPreference.GeneralSettingInfo entity)
		{
			// @RID is always included. SQL_INSERT ignores it, and SQL_UPDATE uses it in its WHERE
			// clause.
			SqlParameter[] parms = new SqlParameter[]{
													SQLHelper.MakeInParam("@RID",SqlDbType.Int,entity.RID),
													SQLHelper.MakeInParam("@UserID",SqlDbType.VarChar,entity.UserID),
													SQLHelper.MakeInParam("@Item_Key",SqlDbType.VarChar,entity.Item_Key),
													SQLHelper.MakeInParam("@Item_Value",SqlDbType.VarChar,entity.Item_Value)
													};
			return parms;
		}

		/// <summary>
		/// 获取value参数
		/// </summary>
		/// <param name="rID"></param>
		/// <returns></returns>
		private SqlParameter[] GetKeyParameter(int rID)
		{
			SqlParameter[] parms = new SqlParameter[]{
													SQLHelper.MakeInParam("@RID",SqlDbType.Int,rID)
													};
			return parms;
		}

		#endregion
	}
}
