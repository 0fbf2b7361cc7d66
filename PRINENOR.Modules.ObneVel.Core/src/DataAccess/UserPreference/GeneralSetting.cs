/*
 * Performs the same kinds of row operations on the prefixed User_Preferences table, whose rows
 * pair a UserID with an Item_Key and Item_Value. Insert and update turn a GeneralSettingInfo into
 * four SqlParameters, while delete, the existence check and the single-row load share one @RID
 * parameter. List and count queries append a caller-supplied filter to fixed SELECT text or hand
 * it to the paging procedure. The instance field parms is written by Insert and Update and is the
 * parameter set the unpaged GetDataList sends. Database failures are rethrown as a plain Exception
 * carrying CODE_PATH, a method label and the original message.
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
    /// <font style='color:Red'>[用户偏好设置表]数据层操作类</font>
    /// </summary>
    public class GeneralSetting : DAOBase
    {
        /// <summary>
        /// Combined with the labels in the catch blocks, this forms the text callers see; for
        /// example a failed Insert reports this prefix followed by "FavMenu.Insert(...):" and the
        /// database message.
        /// </summary>
        private const string CODE_PATH = "DAL.VoucherAllocate.";
        /// <summary>
        /// Static, so it is set before the instance SQL fields below use it in table and procedure
        /// names.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;
        /// <summary>
        /// Written by Insert and Update and read by the unpaged GetDataList; the other methods use
        /// a local of the same name.
        /// </summary>
        private SqlParameter[] parms;

        #region  指令

        /// <summary>
        /// [用户偏好设置表]新增指令
        /// </summary>
        private string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "User_Preferences(" +
                                    "UserID,Item_Key,Item_Value)VALUES(" +
                                    "@UserID,@Item_Key,@Item_Value)";

        /// <summary>
        /// [用户偏好设置表]删除指令
        /// </summary>
        private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "User_Preferences WHERE RID=@RID";

        /// <summary>
        /// [用户偏好设置表]更新指令
        /// </summary>
        private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "User_Preferences SET UserID=@UserID,Item_Key=@Item_Key,Item_Value=@Item_Value" +
                                    " WHERE RID=@RID";

        /// <summary>
        /// [用户偏好设置表]获取实体数据指令
        /// </summary>
        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "User_Preferences WHERE RID=@RID";

        /// <summary>
        /// [用户偏好设置表]是否存在该记录
        /// </summary>
        private string SQL_EXISTS_BY_ID = "SELECT * FROM " + Tb_Prefix + "User_Preferences WHERE RID=@RID";

        /// <summary>
        /// [用户偏好设置表]获取列表指令
        /// </summary>
        private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "User_Preferences";

        /// <summary>
        /// [用户偏好设置表]获取列表指令(返回总行数)
        /// </summary>
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "User_Preferences";

        /// <summary>
        /// 分页存储过程名称
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";

        #endregion

        #region  更新

        /// <summary>
        /// [用户偏好设置表]新增操作
        /// </summary>
        /// <param name="entity">实体对象</param>        
        public bool Insert(GeneralSettingInfo entity)
        {
            try
            {
                // INSERT and UPDATE share this four-parameter set; INSERT leaves @RID unused and
                // returns true when at least one row is written.
                parms = GetParameters(entity);
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, this.SQL_INSERT, parms);
                return (rowsAffected > 0);
            }
            catch (Exception ex)
            {
                // Only the message is kept; the original exception is not attached as
                // InnerException.
                throw new Exception(CODE_PATH + "FavMenu.Insert(...):" + ex.Message);
            }
        }

        /// <summary>
        /// [用户偏好设置表]删除操作
        /// </summary>
        public bool Delete(int rID)
        {
            try
            {
                // Removes one row by primary key; returns false when no row had that RID.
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
        /// [用户偏好设置表]更新操作
        /// </summary>
        /// <param name="entity">实体对象</param>       
        public bool Update(GeneralSettingInfo entity)
        {
            try
            {
                // @RID picks the row, and UserID, Item_Key and Item_Value all overwrite it;
                // returns false when no row matched.
                parms = GetParameters(entity);
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, this.SQL_UPDATE, parms);
                return (rowsAffected > 0);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "FavMenu.Update(...):" + ex.Message);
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
                // Returns true as soon as the reader gives a first row for this RID.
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
        /// 通过主键ID获取实体数据
        /// </summary>
        public GeneralSettingInfo GetEntity(int rID)
        {
            // Returned as is, default-constructed, when no row matches, so callers never get null.
            GeneralSettingInfo rtnVal = new GeneralSettingInfo();

            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, this.SQL_GETENTITY, parms);
                if (dr.Read())
                {
                    // A NULL RID makes Convert.ToInt32 throw, while NULL text columns come back as
                    // empty strings.
                    rtnVal.RID = Convert.ToInt32(dr["RID"]);
                    rtnVal.UserID = dr["UserID"].ToString();
                    rtnVal.Item_Key = dr["Item_Key"].ToString();
                    rtnVal.Item_Value = dr["Item_Value"].ToString();

                }
                dr.Close();
                return rtnVal;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GeneralSetting.GetEntity(...):" + ex.Message);
            }

        }

        /// <summary>
        /// 获取[用户偏好设置表]列表数据
        /// </summary>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            sqlFilter = (sqlFilter == null ? string.Empty : sqlFilter);
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();

            // Checked on a trimmed upper-case copy and outside the try, so a filter starting with
            // WHERE or AND is refused with an unprefixed message.
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }

            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            string sqlList = this.SQL_GETLIST;

            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // For example "Item_Key='theme'" with orderBy "RID" builds SELECT * FROM
                // <prefix>User_Preferences WHERE 1=1 AND Item_Key='theme' ORDER BY RID.
                sqlList = sqlList + " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                sqlList = sqlList + " ORDER BY " + orderBy;
            }

            try
            {
                // Sends the instance field parms, that is the parameters of the last Insert or
                // Update on this object, or null if neither ran.
                DataSet rtnDS = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sqlList, parms);
                return rtnDS.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "FavMenu.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取[用户偏好设置表]列表数据[分页]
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

            // Makes the same paging call as the other tables, naming User_Preferences and its key
            // column RID; the filter goes in without a WHERE.
            SqlParameter[] parms = {
                         SQLHelper.MakeInParam("@TableName", SqlDbType.VarChar,Tb_Prefix+"User_Preferences"),
                         SQLHelper.MakeInParam("@SqlFilter", SqlDbType.VarChar,sqlFilter),
                         SQLHelper.MakeInParam("@KeyFieldName", SqlDbType.VarChar,"RID"),
                         SQLHelper.MakeInParam("@OrderBy", SqlDbType.VarChar,orderBy),
                         SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int,currPage),
                         SQLHelper.MakeInParam("@PageSize", SqlDbType.Int,pageSize)
                        };

            try
            {
                // Uses the ConnectionString from DAOBase rather than DBConfig.ConnectionString.
                DataSet rtnDS = SQLHelper.ExecuteDataset(this.ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
                return rtnDS.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "FavMenu.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取[用户偏好设置表]列表数据的总行数
        /// </summary>   
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Validation sits inside the try here, so a rejected filter is rethrown with the
                // CODE_PATH prefix.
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
                // An empty filter leaves "SELECT COUNT(*) FROM <prefix>User_Preferences " and
                // counts every row; otherwise WHERE goes before the filter, with no 1=1.
                string sqlList = this.SQL_GETLIST_CNT + " " + sqlFilter;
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
        private SqlParameter[] GetParameters(GeneralSettingInfo entity)
        {
            // Names must match the placeholders in SQL_INSERT and SQL_UPDATE.
            SqlParameter[] parms = new SqlParameter[4];
            //RID
            parms[0] = SQLHelper.MakeInParam("@RID", SqlDbType.Int, entity.RID);
            //UserID
            parms[1] = SQLHelper.MakeInParam("@UserID", SqlDbType.VarChar, entity.UserID);
            //Item_Key
            parms[2] = SQLHelper.MakeInParam("@Item_Key", SqlDbType.VarChar, entity.Item_Key);
            //Item_Value
            parms[3] = SQLHelper.MakeInParam("@Item_Value", SqlDbType.VarChar, entity.Item_Value);

            return parms;
        }

        /// <summary>
        /// 得到[主键ID]带的相关参数
        /// </summary>
        private SqlParameter[] GetKeyParameter(int rID)
        {
            // This one @RID parameter serves Delete, ExistsByID and GetEntity.
            SqlParameter[] parms = new SqlParameter[1];
            //RID
            parms[0] = SQLHelper.MakeInParam("@RID", SqlDbType.Int, rID);
            return parms;
        }

        #endregion
    }
}
