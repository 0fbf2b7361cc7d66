/*
 * Reads and writes rows of the prefixed User_Custom_FavMenus table through SQLHelper, covering
 * insert, delete, update, lookup, list and count. Each method builds SqlParameter arrays from a
 * FavMenuInfo or from key values and runs the matching SQL text held in an instance field. It
 * turns the affected-row count or reader result into a bool, an entity or a DataTable. Insert,
 * Update and UpdateSortIndexAndGroupNum store their parameters in the instance field parms, and
 * the unpaged GetDataList sends that same field with its query, so its parameters depend on which
 * write ran last on the instance. Database failures are rethrown as a plain Exception whose
 * message starts with CODE_PATH and a method label.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Modules.ObneVel.Core.Config;
using PRINENOR.Modules.ObneVel.Core.Model.UserPreference;
using PRINENOR.Utils;

namespace PRINENOR.Modules.ObneVel.Core.DataAccess.UserPreference
{
    /// <summary>
    /// <font style='color:Red'>[用户自定义菜单表]数据层操作类</font>
    /// </summary>
    public class FavMenu : DAOBase
    {
        /// <summary>
        /// Put in front of every wrapped error message, so the class and method of a failure can be
        /// read from the message text alone.
        /// </summary>
        private const string CODE_PATH = "DAL.FavMenu.";
        /// <summary>
        /// Static, so it is set when the type is initialized and is already filled when the
        /// instance SQL string fields below concatenate it into table and procedure names.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;
        /// <summary>
        /// The write methods assign this shared array and the unpaged GetDataList passes it to its
        /// query; the other methods declare a local of the same name that hides it.
        /// </summary>
        private SqlParameter[] parms;

        #region  指令

        /// <summary>
        /// [用户自定义菜单表]新增指令
        /// </summary>
        private string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "User_Custom_FavMenus(" +
                                    "UserID,MenuName,MenuFullName,MenuIcon,DefaultPageURL,SortIndex,GroupNum)VALUES(" +
                                    "@UserID,@MenuName,@MenuFullName,@MenuIcon,@DefaultPageURL,@SortIndex,@GroupNum)";

        /// <summary>
        /// [用户自定义菜单表]删除指令
        /// </summary>
        private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "User_Custom_FavMenus WHERE RID=@RID";

        /// <summary>
        /// [用户自定义菜单表]更新指令
        /// </summary>
        private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "User_Custom_FavMenus SET UserID=@UserID,MenuName=@MenuName,MenuFullName=@MenuFullName,MenuIcon=@MenuIcon,DefaultPageURL=@DefaultPageURL,SortIndex=@SortIndex,GroupNum=@GroupNum" +
                                    " WHERE RID=@RID";

        /// <summary>
        /// [用户自定义菜单表]更新指令
        /// </summary>
        private string SQL_UPDATE_SORTINDEX_AND_GROUPNUM = "UPDATE " + Tb_Prefix + "User_Custom_FavMenus SET SortIndex=@SortIndex,GroupNum=@GroupNum" +
                                    " WHERE RID=@RID";

        /// <summary>
        /// [用户自定义菜单表]获取实体数据指令
        /// </summary>
        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "User_Custom_FavMenus WHERE RID=@RID";

        /// <summary>
        /// [用户自定义菜单表]是否存在该记录
        /// </summary>
        private string SQL_EXISTS_BY_ID = "SELECT * FROM " + Tb_Prefix + "User_Custom_FavMenus WHERE RID=@RID";

        /// <summary>
        /// [用户自定义菜单表]是否存在该记录
        /// </summary>
        private string SQL_EXISTS_BY_NAME = "SELECT * FROM " + Tb_Prefix + "User_Custom_FavMenus WHERE UserID=@UserID AND MenuFullName=@MenuFullName";

        /// <summary>
        /// [用户自定义菜单表]获取列表指令
        /// </summary>
        private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "User_Custom_FavMenus";

        /// <summary>
        /// [用户自定义菜单表]获取列表指令(返回总行数)
        /// </summary>
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "User_Custom_FavMenus";

        /// <summary>
        /// 分页存储过程名称
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";

        #endregion

        #region  更新

        /// <summary>
        /// [用户自定义菜单表]新增操作
        /// </summary>
        /// <param name="entity">实体对象</param>        
        public bool Insert(FavMenuInfo entity)
        {
            // Builds all eight column parameters, including @RID, which the INSERT text does not
            // reference, and reports success only if at least one row was written.
            try
            {
                parms = GetParameters(entity);
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, this.SQL_INSERT, parms);
                return (rowsAffected > 0);
            }
            catch (Exception ex)
            {
                // Only the message of the caught exception is kept; the original is not attached
                // as InnerException, so its type and stack trace do not reach callers.
                throw new Exception(CODE_PATH + "FavMenu.Insert(...):" + ex.Message);
            }
        }

        /// <summary>
        /// [用户自定义菜单表]删除操作
        /// </summary>
        public bool Delete(int rID)
        {
            try
            {
                // Deletes by primary key; false means no row had that RID.
                SqlParameter[] parms = GetKeyParameter(rID);
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, this.SQL_DELETE, parms);
                return (rowsAffected > 0);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "FavMenu.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// [用户自定义菜单表]更新操作
        /// </summary>
        /// <param name="entity">实体对象</param>       
        public bool Update(FavMenuInfo entity)
        {
            try
            {
                // Takes the same parameter set as Insert, but here @RID selects the row and the
                // other seven values overwrite every column; an RID with no row gives false rather
                // than an error.
                parms = GetParameters(entity);
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, this.SQL_UPDATE, parms);
                return (rowsAffected > 0);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "FavMenu.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// [用户自定义菜单表]更新操作
        /// </summary>
        public bool UpdateSortIndexAndGroupNum(int key, int sortIndex,string groupNum)
        {
            try
            {
                // Changes only SortIndex and GroupNum of one row, leaving the other columns as
                // stored; GroupNum is sent as VarChar, matching its string type here.
                parms = new SqlParameter[3];
                //RID
                parms[0] = SQLHelper.MakeInParam("@RID", SqlDbType.Int, key);
                //SortIndex
                parms[1] = SQLHelper.MakeInParam("@SortIndex", SqlDbType.Int, sortIndex);
                //GroupNum
                parms[2] = SQLHelper.MakeInParam("@GroupNum", SqlDbType.VarChar, groupNum);

                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, this.SQL_UPDATE_SORTINDEX_AND_GROUPNUM, parms);
                return (rowsAffected > 0);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "FavMenu.UpdateSortIndexAndGroupNum(...):" + ex.Message);
            }
        }


        #endregion
        
        #region  公共函数

        /// <summary>
        /// 判断该记录是否存在[根据主键ID判断]
        /// </summary>
        public bool ExistsByID(int rID)
        {
            bool exists = false;
            try
            {
                // Selects full rows but only checks whether the reader yields a first one.
                SqlParameter[] parms = GetKeyParameter(rID);
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms);
                if (dr.Read())
                {
                    exists = true;
                }
                dr.Close();
                return exists;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "FavMenu.ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 判断该记录是否存在[根据可能重复的列数据进行判断]
        /// </summary>
        public bool ExistsByName(string userID, string menuFullName)
        {
            bool exists = false;
            try
            {
                // The match needs both UserID and MenuFullName to be equal, so the same full name
                // under another user does not count.
                SqlParameter[] parms = new SqlParameter[2];
                //UserID
                parms[0] = SQLHelper.MakeInParam("@UserID", SqlDbType.VarChar, userID);
                //MenuFullName
                parms[1] = SQLHelper.MakeInParam("@MenuFullName", SqlDbType.VarChar, menuFullName);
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
                throw new Exception(CODE_PATH + "FavMenu.ExistsByName(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 通过主键ID获取实体数据
        /// </summary>
        public FavMenuInfo GetEntity(int rID)
        {
            // Created before the query, so when no row has this RID the method returns this
            // default-constructed object, not null.
            FavMenuInfo rtnVal = new FavMenuInfo();

            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, this.SQL_GETENTITY, parms);
                if (dr.Read())
                {
                    // Convert.ToInt32 throws on a DBNull value, so a NULL RID or SortIndex fails
                    // the load, while NULL text columns become empty strings through
                    // DBNull.ToString().
                    rtnVal.RID = Convert.ToInt32(dr["RID"]);
                    rtnVal.UserID = dr["UserID"].ToString();
                    rtnVal.MenuName = dr["MenuName"].ToString();
                    rtnVal.MenuFullName = dr["MenuFullName"].ToString();
                    rtnVal.MenuIcon = dr["MenuIcon"].ToString();
                    rtnVal.DefaultPageURL = dr["DefaultPageURL"].ToString();
                    rtnVal.SortIndex = Convert.ToInt32(dr["SortIndex"]);
                    rtnVal.GroupNum = dr["GroupNum"].ToString();
                
                }
                dr.Close();
                return rtnVal;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "FavMenu.GetEntity(...):" + ex.Message);
            }

        }

        /// <summary>
        /// 获取[用户自定义菜单表]列表数据
        /// </summary>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // A null filter is treated as empty, so a null or empty filter with no orderBy returns
            // the whole table.
            sqlFilter = (sqlFilter == null ? string.Empty : sqlFilter);
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();

            // The checks run on a trimmed, upper-cased copy, so " where x" or "And x" is refused
            // too; since it is a plain prefix test, a filter starting with a column name such as
            // AndFlag is also refused.
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                // These checks sit outside the try, so their message reaches the caller without
                // the CODE_PATH prefix.
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }

            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            string sqlList = this.SQL_GETLIST;

            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // The leading 1=1 lets the caller's text follow AND; for example "UserID='u1'"
                // with orderBy "SortIndex" gives SELECT * FROM <prefix>User_Custom_FavMenus WHERE
                // 1=1 AND UserID='u1' ORDER BY SortIndex.
                sqlList = sqlList + " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                // orderBy is inserted as written, with no check of its content.
                sqlList = sqlList + " ORDER BY " + orderBy;
            }

            try
            {
                // Runs the built text with the instance field parms, which holds whatever the last
                // Insert, Update or UpdateSortIndexAndGroupNum call on this object stored there,
                // or null if none ran.
                DataSet rtnDS = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sqlList, parms);
                return rtnDS.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "FavMenu.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取[用户自定义菜单表]列表数据[分页]
        /// </summary>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            sqlFilter = (sqlFilter == null ? string.Empty : sqlFilter);
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();

            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }

            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            // The filter goes to the paging procedure without a WHERE prefix, together with the
            // table name, the key column RID, the sort text and the page index and size; how these
            // form a query is up to that procedure.
            SqlParameter[] parms = {
                         SQLHelper.MakeInParam("@TableName", SqlDbType.VarChar,Tb_Prefix+"User_Custom_FavMenus"),
                         SQLHelper.MakeInParam("@SqlFilter", SqlDbType.VarChar,sqlFilter),
                         SQLHelper.MakeInParam("@KeyFieldName", SqlDbType.VarChar,"RID"),
                         SQLHelper.MakeInParam("@OrderBy", SqlDbType.VarChar,orderBy),
                         SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int,currPage),
                         SQLHelper.MakeInParam("@PageSize", SqlDbType.Int,pageSize)
                        };

            try
            {
                // Uses the ConnectionString from DAOBase, while the non-paged methods read
                // DBConfig.ConnectionString directly.
                DataSet rtnDS = SQLHelper.ExecuteDataset(this.ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
                return rtnDS.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "FavMenu.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取[用户自定义菜单表]列表数据的总行数
        /// </summary>   
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Unlike the list methods, validation here is inside the try, so a rejected filter
                // comes back wrapped with the CODE_PATH prefix.
                sqlFilter = (sqlFilter == null ? string.Empty : sqlFilter);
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
                // WHERE is added here without 1=1; for example "UserID='u1'" gives SELECT COUNT(*)
                // FROM <prefix>User_Custom_FavMenus WHERE UserID='u1', and an empty filter leaves
                // only a trailing space and counts all rows.
                string sqlList = this.SQL_GETLIST_CNT + " " + sqlFilter;
                // COUNT(*) yields an int, so the unboxing cast matches; no parameters are sent
                // with this text.
                return (int)SQLHelper.ExecuteScalar(this.ConnectionString, CommandType.Text, sqlList);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "FavMenu.GetDataListCnt(...):" + ex.Message);
            }
        }

        #endregion

        #region  私有函数

        /// <summary>
        /// 得到相关参数
        /// </summary>
        private SqlParameter[] GetParameters(FavMenuInfo entity)
        {
            // Parameter names must match the @ placeholders in SQL_INSERT and SQL_UPDATE; the
            // values are read straight from the entity with no null or length checks.
            SqlParameter[] parms = new SqlParameter[8];
            //RID
            parms[0] = SQLHelper.MakeInParam("@RID", SqlDbType.Int, entity.RID);
            //UserID
            parms[1] = SQLHelper.MakeInParam("@UserID", SqlDbType.VarChar, entity.UserID);
            //MenuName
            parms[2] = SQLHelper.MakeInParam("@MenuName", SqlDbType.VarChar, entity.MenuName);
            //MenuFullName
            parms[3] = SQLHelper.MakeInParam("@MenuFullName", SqlDbType.VarChar, entity.MenuFullName);
            //MenuIcon
            parms[4] = SQLHelper.MakeInParam("@MenuIcon", SqlDbType.VarChar, entity.MenuIcon);
            //DefaultPageURL
            parms[5] = SQLHelper.MakeInParam("@DefaultPageURL", SqlDbType.VarChar, entity.DefaultPageURL);
            //SortIndex
            parms[6] = SQLHelper.MakeInParam("@SortIndex", SqlDbType.Int, entity.SortIndex);
            //GroupNum
            parms[7] = SQLHelper.MakeInParam("@GroupNum", SqlDbType.VarChar, entity.GroupNum);

            return parms;
        }

        /// <summary>
        /// 得到[主键ID]带的相关参数
        /// </summary>
        private SqlParameter[] GetKeyParameter(int rID)
        {
            // This single @RID parameter serves Delete, ExistsByID and GetEntity, whose SQL texts
            // all filter on RID=@RID.
            SqlParameter[] parms = new SqlParameter[1];
            //RID
            parms[0] = SQLHelper.MakeInParam("@RID", SqlDbType.Int, rID);
            return parms;
        }

        #endregion
    }

}
