/*
 * Provides data access for each user's top-level menu rows in the User_Custom_TopestMenus table,
 * whose name starts with the configured DBConfig.Tb_Prefix. Each method builds SqlParameter arrays
 * through SQLHelper.MakeInParam and runs one statement against DBConfig.ConnectionString or the
 * inherited ConnectionString. It then turns the affected-row count, the first reader row or the
 * first result table into its return value. Insert and Update share the full parameter list from
 * GetParameters, while Delete, ExistsByID and GetEntity share the RID-only list from
 * GetKeyParameter. Failures inside the try blocks are rethrown as a plain Exception that keeps
 * only the original message, prefixed with CODE_PATH and the method name.
 */
using System;
using PRINENOR.Utils;
using PRINENOR.FX.Core.Config;
using PRINENOR.FX.Core.Model.UserPreference;
using System.Data;
using System.Data.SqlClient;

namespace PRINENOR.FX.Core.DataAccess.UserPreference
{
	/// <summary>
    /// TopestMenu数据访问层
	/// </summary>
	public class TopestMenu : DAOBase
	{
		/// <summary>
		/// Prefix for the messages of rethrown exceptions; each catch appends the class and method
		/// name, giving for example "DAL.TopestMenu.TopestMenu.Insert(...):" followed by the
		/// original message.
		/// </summary>
		private const string CODE_PATH = "DAL.TopestMenu.";
		
		/// <summary>
        /// 静态变量
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;

        /// <summary>
        /// 插入SQL语句
        /// </summary>
        private string SQL_INSERT = string.Concat("INSERT INTO ", Tb_Prefix, "User_Custom_TopestMenus(UserID,MenuName,MenuFullName,MenuIcon,DefaultPageURL,SortIndex,GroupNum)VALUES(@UserID,@MenuName,@MenuFullName,@MenuIcon,@DefaultPageURL,@SortIndex,@GroupNum)");

        /// <summary>
        /// 删除SQL语句
        /// </summary>
        private string SQL_DELETE = string.Concat("DELETE FROM ", Tb_Prefix, "User_Custom_TopestMenus WHERE RID=@RID");

        /// <summary>
        /// 更新记录
        /// </summary>
        private string SQL_UPDATE = string.Concat("UPDATE ", Tb_Prefix, "User_Custom_TopestMenus SET UserID=@UserID,MenuName=@MenuName,MenuFullName=@MenuFullName,MenuIcon=@MenuIcon,DefaultPageURL=@DefaultPageURL,SortIndex=@SortIndex,GroupNum=@GroupNum WHERE RID=@RID");

        /// <summary>
        /// 仅允许更新顺序号及分组号
        /// </summary>
        private string SQL_UPDATE_SORTINDEX_AND_GROUPNUM = string.Concat("UPDATE ", Tb_Prefix, "User_Custom_TopestMenus SET SortIndex=@SortIndex,GroupNum=@GroupNum WHERE RID=@RID");

        /// <summary>
        /// Reads the whole row for GetEntity; every column read there by name must exist in this
        /// result.
        /// </summary>
        private string SQL_GETENTITY = string.Concat("SELECT * FROM ", Tb_Prefix, "User_Custom_TopestMenus WHERE RID=@RID");

        /// <summary>
        /// Selects the full row rather than a count; ExistsByID only checks whether a first row can
        /// be read.
        /// </summary>
        private string SQL_EXISTS_BY_ID = string.Concat("SELECT * FROM ", Tb_Prefix, "User_Custom_TopestMenus WHERE RID=@RID");

        /// <summary>
        /// Matches on the pair of UserID and MenuFullName, so the same full name stored under
        /// another user does not count as existing.
        /// </summary>
        private string SQL_EXISTS_BY_NAME = string.Concat("SELECT * FROM ", Tb_Prefix, "User_Custom_TopestMenus WHERE UserID=@UserID AND MenuFullName=@MenuFullName");

        /// <summary>
        /// 查询列表
        /// </summary>
        private string SQL_GETLIST = string.Concat("SELECT * FROM ", Tb_Prefix, "User_Custom_TopestMenus");

        /// <summary>
        /// Base text for GetDataListCnt, which appends a WHERE clause built from the caller's
        /// filter.
        /// </summary>
        private string SQL_GETLIST_CNT = string.Concat("SELECT COUNT(*) FROM ", Tb_Prefix, "User_Custom_TopestMenus");

        /// <summary>
        /// Name of the paging stored procedure, also prefixed with Tb_Prefix; the paged GetDataList
        /// calls it with CommandType.StoredProcedure.
        /// </summary>
        private string PRO_GETLIST = string.Concat(Tb_Prefix, "Pager201301");
		
		/// <summary>
		/// Parameter array held on the instance and overwritten by Insert, Update and
		/// UpdateSortIndexAndGroupNum before each statement; the other methods build a local array
		/// instead.
		/// </summary>
		private SqlParameter[] parms;

		/// <summary>
		/// Insert
		/// </summary>
		/// <param name="entity">数据模型实体</param>
		public bool Insert(TopestMenuInfo entity)
		{
			try
			{
				// GetParameters also supplies @RID, which the INSERT text does not reference, so
				// the entity's RID is not written by this statement.
				parms = GetParameters(entity);
				int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_INSERT, parms);
				
				// True when at least one row was inserted; a database failure surfaces as an
				// exception, not as false.
				return result > 0;
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "TopestMenu.Insert(...):" + ex.Message);
			}
		}

		/// <summary>
		/// 删除
		/// </summary>
		public bool Delete(int rID)
		{
		    try
			{
				SqlParameter[] parameter = GetKeyParameter(rID);
				int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parameter);
			
				// False when no row has the given RID, so deleting a missing record is not treated
				// as an error.
				return result > 0;
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "TopestMenu.Delete(...):" + ex.Message);
			}
		}

		/// <summary>
		/// 更新
		/// </summary>
		/// <param name="entity">数据模型实体</param>
		public bool Update(TopestMenuInfo entity)
		{
			try
			{
				// The UPDATE sets every column from the entity and finds the row by entity.RID, so
				// the entity must carry the key of an existing row.
				parms = GetParameters(entity);
				int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
				// False when no row matched entity.RID.
				return result > 0;
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "TopestMenu.Update(...):" + ex.Message);
			}
		}

        /// <summary>
        /// 更新排序及分组
        /// </summary>
        public bool UpdateSortIndexAndGroupNum(int key, int sortIndex, string groupNum)
        {
            try
            {
                // Builds only the three parameters this narrower statement needs; all other
                // columns of the row are left untouched.
                parms = new SqlParameter[] {
					SQLHelper.MakeInParam("@RID", SqlDbType.Int, key),
                    SQLHelper.MakeInParam("@SortIndex", SqlDbType.Int, sortIndex),
                    SQLHelper.MakeInParam("@GroupNum", SqlDbType.VarChar, groupNum)
                };
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE_SORTINDEX_AND_GROUPNUM, parms);
                return result > 0;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "TopestMenu.UpdateSortIndexAndGroupNum(...):" + ex.Message);
            }
        }

		/// <summary>
		/// 是否存在该记录
		/// </summary>
		public bool ExistsByID(int rID)
		{
			bool result = false;
			try
			{
				SqlParameter[] parameter = GetKeyParameter(rID);
				SqlDataReader dataReader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parameter);
				if (dataReader.Read())
				{
					result = true;
				}
				dataReader.Close();
				return result;
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "TopestMenu.ExistsByID(...):" + ex.Message);
			}
		}
		
        /// <summary>
        /// 是否已经存在该记录
        /// </summary>
        public bool ExistsByName(string userID, string menuFullName)
        {
            bool result = false;
            try
            {
                SqlParameter[] parameter = new SqlParameter[] {
					SQLHelper.MakeInParam("@UserID", SqlDbType.VarChar, userID),
					SQLHelper.MakeInParam("@MenuFullName", SqlDbType.VarChar, menuFullName)
                };
                SqlDataReader dataReader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, parameter);
                if (dataReader.Read())
                {
                    result = true;
                }
                dataReader.Close();
                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "TopestMenu.ExistsByName(...):" + ex.Message);
            }
        }

        
		/// <summary>
		/// 获取记录实体
		/// </summary>
		/// <param name="rID">rID;</param>
		public TopestMenuInfo GetEntity(int rID)
		{
		    // Created before the query and returned even when no row matches, so an unknown RID
		    // yields an entity with the type's default values rather than null.
		    TopestMenuInfo entity = new TopestMenuInfo();
			try
			{
				SqlParameter[] parameter = GetKeyParameter(rID);
				SqlDataReader dataReader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parameter);
				if(dataReader.Read())
				{
					entity.RID = Convert.ToInt32(dataReader["RID"]);
					// ToString turns a database NULL into an empty string for the text columns,
					// whereas Convert.ToInt32 on a NULL RID or SortIndex throws and ends in the
					// catch below.
					entity.UserID = dataReader["UserID"].ToString();
					entity.MenuName = dataReader["MenuName"].ToString();
					entity.MenuFullName = dataReader["MenuFullName"].ToString();
					entity.MenuIcon = dataReader["MenuIcon"].ToString();
					entity.DefaultPageURL = dataReader["DefaultPageURL"].ToString();
					entity.SortIndex = Convert.ToInt32(dataReader["SortIndex"]);
					entity.GroupNum = dataReader["GroupNum"].ToString();
				}
				dataReader.Close();
				return entity;
			}
			catch (Exception ex)
			{
                throw new Exception(CODE_PATH + "TopestMenu.GetEntity(...):" + ex.Message);
			}
		}

		/// <summary>
		/// 获取记录列表
		/// </summary>
		/// <param name="sqlFilter">Sql过滤条件</param>
		/// <param name="orderBy">排序</param>
		public DataTable GetDataList(string sqlFilter, string orderBy)
		{
			// A null filter is treated as empty, so the query below then returns the whole table.
			sqlFilter = sqlFilter == null ? string.Empty : sqlFilter ;
		    string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            // The method adds "WHERE 1=1 AND " itself, so a filter that already begins with WHERE
            // or AND, in any letter case after trimming, is rejected; these checks run before the
            // try block, so their messages carry no CODE_PATH prefix.
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }


			string strSql = SQL_GETLIST;
			if(!string.IsNullOrEmpty(sqlFilter))
			{
				// Example: filter "UserID='u1'" and orderBy "SortIndex" give SELECT * FROM
				// {prefix}User_Custom_TopestMenus WHERE 1=1 AND UserID='u1' ORDER BY SortIndex;
				// both texts are inserted into the SQL as written, not as parameters.
				strSql = strSql + " WHERE 1=1 AND " + sqlFilter;
			}
			if(!string.IsNullOrEmpty(orderBy))
			{
				strSql = strSql + " ORDER BY " + orderBy;
			}
			
			try
			{
				// Only the first table of the returned DataSet is used.
				return SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, strSql).Tables[0];
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "TopestMenu.GetDataList(...):" + ex.Message);
			}
		}
		
        /// <summary>
        /// Paged variant with the same filter rules; the filter goes without WHERE to the
        /// PRO_GETLIST procedure together with the table name, RID as key field, the order text,
        /// page index and page size, and that procedure decides how paging is done.
        /// </summary>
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

            SqlParameter[] parameter = new SqlParameter[] {
                SQLHelper.MakeInParam("@TableName", SqlDbType.VarChar, Tb_Prefix+"User_Custom_TopestMenus"),
                SQLHelper.MakeInParam("@SqlFilter", SqlDbType.VarChar, sqlFilter),
                SQLHelper.MakeInParam("@KeyFieldName", SqlDbType.VarChar, "RID"),
                SQLHelper.MakeInParam("@OrderBy", SqlDbType.VarChar, orderBy),
                SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int, currPage),
                SQLHelper.MakeInParam("@PageSize", SqlDbType.Int, pageSize)
            };
            try
            {
                // Uses the inherited ConnectionString member, not DBConfig.ConnectionString as the
                // text-command methods do.
                return SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parameter).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "TopestMenu.GetDataList(...):" + ex.Message);
            }
        }
		
		/// <summary>
		/// Counts rows for the same kind of filter as GetDataList; here the WHERE/AND checks run
		/// inside the try block, so their messages come back prefixed with CODE_PATH and the method
		/// name.
		/// </summary>
		public int GetDataListCnt(string sqlFilter)
        {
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
                    // Example: filter "UserID='u1'" yields SELECT COUNT(*) FROM
                    // {prefix}User_Custom_TopestMenus WHERE UserID='u1'; an empty filter leaves
                    // only a trailing space after the table name.
                    sqlFilter = "WHERE " + sqlFilter;
                }
                string strSql = SQL_GETLIST_CNT + " " + sqlFilter;
                
                // SQL Server returns COUNT(*) as int, so the unboxing cast matches the scalar's
                // boxed type.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, strSql);
            }
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "TopestMenu.GetDataListCnt(...):" + ex.Message);
			}
        }
		
		/// <summary>
		/// Maps all eight entity properties to parameters named as in SQL_INSERT and SQL_UPDATE; a
		/// new table column needs a parameter here and an entry in both statements.
		/// </summary>
		private SqlParameter[] GetParameters(TopestMenuInfo entity)
		{
			return new SqlParameter[]{
					SQLHelper.MakeInParam("@RID", SqlDbType.Int, entity.RID),
					SQLHelper.MakeInParam("@UserID", SqlDbType.VarChar, entity.UserID),
					SQLHelper.MakeInParam("@MenuName", SqlDbType.VarChar, entity.MenuName),
					SQLHelper.MakeInParam("@MenuFullName", SqlDbType.VarChar, entity.MenuFullName),
					SQLHelper.MakeInParam("@MenuIcon", SqlDbType.VarChar, entity.MenuIcon),
					SQLHelper.MakeInParam("@DefaultPageURL", SqlDbType.VarChar, entity.DefaultPageURL),
					SQLHelper.MakeInParam("@SortIndex", SqlDbType.Int, entity.SortIndex),
					SQLHelper.MakeInParam("@GroupNum", SqlDbType.VarChar, entity.GroupNum)
			};
		}

		private SqlParameter[] GetKeyParameter(int rID)
		{
			return new SqlParameter[]{
					SQLHelper.MakeInParam("@RID", SqlDbType.Int, rID)};
		}


	}
}
