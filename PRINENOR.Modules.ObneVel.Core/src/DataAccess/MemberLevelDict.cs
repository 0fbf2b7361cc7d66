/*
 * Reads and writes rows of the Member_Level_Dict table, keyed by Level_Code, with the table name
 * prefixed by DBConfig.Tb_Prefix. Each public method builds SqlParameter arrays through
 * GetParameters, GetKeyParameter or inline SQLHelper.MakeInParam calls. It then runs one fixed SQL
 * text or the paging stored procedure through SQLHelper and turns the result into a bool, an
 * entity, a DataTable or a count. The list and count methods splice a caller-supplied filter and
 * sort clause into the SQL text, after rejecting filters that begin with WHERE or AND. Any failure
 * is rethrown as a plain Exception whose message starts with CODE_PATH and the method name.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.FX.Core;
using PRINENOR.Modules.ObneVel.Core;
using PRINENOR.Modules.ObneVel.Core.Config;
using PRINENOR.Modules.ObneVel.Core.Model.Basic;

namespace PRINENOR.Modules.ObneVel.Core.DataAccess
{
    /// <summary>
    /// 数据访问层
    /// </summary>
    public class MemberLevelDict : DAOBase 
    {
        #region Constructors
        /// <summary>
        /// 构造函数
        /// </summary>
        public MemberLevelDict()
        { }
        #endregion

        #region Private Variablies
        /// <summary>
        /// Prefix for every error message thrown below; a failed insert, for example, reports
        /// "DAL.MemberLevelDict.MemberLevelDict.Insert(...):" followed by the original message. The
        /// SQL fields after it are instance fields built from the static Tb_Prefix. The runtime
        /// sets Tb_Prefix before any instance initializer runs, so every statement already carries
        /// the table prefix.
        /// </summary>
        private const string CODE_PATH = "DAL.MemberLevelDict.";
        /// <summary>
        /// 数据路由前缀
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;
        /// <summary> 
        /// insert sql.
        /// </summary> 
        private string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "Member_Level_Dict(Level_Code,Level_Name,Level_Value,Is_Default,Status)" +
            "VALUES(@Level_Code,@Level_Name,@Level_Value,@Is_Default,@Status)";

        /// <summary> 
        /// delete sql.
        /// </summary> 
        private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "Member_Level_Dict WHERE Level_Code=@Level_Code";

        /// <summary> 
        /// update sql.
        /// </summary> 
        private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "Member_Level_Dict SET " +
            "Level_Name=@Level_Name,Level_Value=@Level_Value,Is_Default=@Is_Default,Status=@Status WHERE Level_Code=@Level_Code";

        /// <summary> 
        /// updateStatus sql.
        /// </summary> 
        private string SQL_UPDATE_STATUS = "UPDATE " + Tb_Prefix + "Member_Level_Dict SET Status=@Status WHERE Level_Code=@Level_Code";

        /// <summary> 
        /// getEntity sql.
        /// </summary> 
        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "Member_Level_Dict WHERE Level_Code=@Level_Code";

        /// <summary> 
        /// existsByID sql.
        /// </summary> 
        private string SQL_EXISTS_BY_ID = "SELECT * FROM " + Tb_Prefix + "Member_Level_Dict WHERE Level_Code=@Level_Code";

        /// <summary> 
        /// existsByName sql.
        /// </summary> 
        private string SQL_EXISTS_BY_NAME = "SELECT * FROM " + Tb_Prefix + "Member_Level_Dict WHERE Level_Name=@Level_Name";

        /// <summary> 
        /// getList sql.
        /// </summary>
        private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "Member_Level_Dict";

        /// <summary> 
        /// getListCnt sql.
        /// </summary>
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "Member_Level_Dict";

        /// <summary> 
        /// setDefault sql.
        /// </summary>
        private string SQL_SET_DEFAULT = "UPDATE " + Tb_Prefix + "Member_Level_Dict SET Is_Default='0';" +
            "UPDATE " + Tb_Prefix + "Member_Level_Dict SET Is_Default='1' WHERE Level_Code=@Level_Code";

        /// <summary> 
        /// getDataList sp.
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";
        /// <summary>
        /// 数据库参数
        /// </summary>
        private  SqlParameter[] parms;
        #endregion

        #region Insert, Delete, Update, UpdateStatus...
        /// <summary>
        /// 添加一条"会员等级字典信息"表记录
        /// </summary>
        /// <param name="entity">等级</param>
        /// <returns>true|false</returns>
        public bool Insert(MemberLevelDictInfo entity)
        {
            try
            {
                // The five values from the entity are stored in the shared parms field rather than
                // a local, so the array stays on the instance after the call.
                parms = GetParameters(entity);
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_INSERT, parms);
                // Returns true only when the INSERT reports at least one affected row; database
                // errors go to the catch instead of returning false.
                return (rowsAffected > 0) ? true : false;
            }
            catch (Exception e)
            {
                // Only the message text of the caught exception is carried over, so callers see a
                // plain Exception prefixed with the method path.
                throw new Exception(CODE_PATH + "MemberLevelDict.Insert(...):" + e.Message);
            }
        }
        /// <summary>
        /// 删除一条"会员等级字典信息"表记录
        /// </summary>
        /// <param name="level_Code">等级Code</param>
        /// <returns>true|false</returns>
        public bool Delete(string level_Code)
        {
            try
            {
                // The local array shadows the parms field, so Delete leaves the shared field
                // unchanged.
                SqlParameter[] parms = GetKeyParameter(level_Code);
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);
                // Returns false when no row has this Level_Code.
                return (rowsAffected > 0) ? true : false;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "MemberLevelDict.Delete(...):" + e.Message);
            }
        }
        /// <summary>
        /// 修改一条"会员等级字典信息"表中的记录
        /// </summary>
        /// <param name="entity">等级</param>
        /// <returns>true|false</returns>
        public bool Update(MemberLevelDictInfo entity)
        {
            try
            {
                // Level_Code from the entity is the WHERE key of SQL_UPDATE, so Update rewrites
                // name, value, default flag and status of an existing level but cannot change its
                // code.
                parms = GetParameters(entity);
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
                // Returns false when the entity's Level_Code matches no row; every other column is
                // overwritten from the entity as it stands.
                return (rowsAffected > 0) ? true : false;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "MemberLevelDict.Update(...):" + e.Message);
            }
        }
        /// <summary>
        /// 修改状态
        /// </summary>
        /// <param name="key">键</param>
        /// <param name="value">值</param>
        /// <returns>true|false</returns>
        public bool UpdateStatus(string key, string value)
        {
            try
            {
                // The key is the Level_Code and the value is the new Status; parameters are bound
                // by name, so listing @Status first does not matter.
                parms = new SqlParameter[]{ 
					 SQLHelper.MakeInParam("@Status",SqlDbType.VarChar,value)
					,SQLHelper.MakeInParam("@Level_Code",SqlDbType.VarChar,key)
                };
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE_STATUS, parms);
                // Returns false when no row has the given code.
                return (rowsAffected > 0) ? true : false;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "MemberLevelDict.UpdateStatus(...):" + e.Message);
            }
        }
        #endregion

        #region ExistsByID,ExistsByName
        /// <summary>
        /// 是否存在该记录
        /// </summary>
        /// <param name="level_Code">等级编号</param>
        /// <returns>true|false</returns>
        public bool ExistsByID(string level_Code)
        {
            bool result = false;
            try
            {
                SqlParameter[] parms = GetKeyParameter(level_Code);
                SqlDataReader rdr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms);

                // Existence is decided only by whether the reader yields a first row; the columns
                // returned by SELECT * are never read.
                if (rdr.Read())
                {
                    result = true;
                }
                // The flag is already captured, so the reader can be closed before returning.
                rdr.Close();
                return result;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "MemberLevelDict.ExistsByID(...):" + e.Message);
            }
        }
        /// <summary>
        /// 是否存在该记录
        /// </summary>
        /// <param name="level_Name">等级名称</param>
        /// <returns>true|false</returns>
        public bool ExistsByName(string level_Name)
        {
            bool result = false;
            try
            {
                SqlParameter[] parms = new SqlParameter[]{
					SQLHelper.MakeInParam("@Level_Name",SqlDbType.VarChar,level_Name)
             };
                SqlDataReader rdr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, parms);

                // Returns true when at least one row has exactly this Level_Name, whatever its
                // Level_Code.
                if (rdr.Read())
                {
                    result = true;
                }
                rdr.Close();
                return result;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "MemberLevelDict.ExistsByName(...):" + e.Message);
            }
        }
        #endregion


        #region GetEntity
        /// <summary>
        /// 得到数据实体
        /// </summary>
        /// <param name="level_Code">等级</param>
        /// <returns>数据实体</returns>
        public MemberLevelDictInfo GetEntity(string level_Code)
        {
            // The entity is created before the query, so a code with no matching row returns an
            // empty MemberLevelDictInfo rather than null.
            MemberLevelDictInfo entity = new MemberLevelDictInfo();
            try
            {
                SqlParameter[] parms = GetKeyParameter(level_Code);
                SqlDataReader rdr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);

                if (rdr.Read())
                {
                    entity.Level_Code = rdr["Level_Code"].ToString();
                    entity.Level_Name = rdr["Level_Name"].ToString();
                    // Level_Value is read as a byte, matching the TinyInt parameter in
                    // GetParameters; a DBNull makes Convert.ToByte throw, which surfaces through
                    // the catch.
                    entity.Level_Value = Convert.ToByte(rdr["Level_Value"]);
                    entity.Is_Default = rdr["Is_Default"].ToString();
                    entity.Status = rdr["Status"].ToString();
                }
                rdr.Close(); return entity;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "MemberLevelDict.GetEntity(...):" + e.Message);
            }
        }
        #endregion

        #region GetList(...)...
        /// <summary>
        /// 获取数据列表
        /// </summary>
        /// <param name="sqlFilter">条件(例如：Name='Jack' and Age=18)</param>
        /// <param name="orderBy">排序(例如：Age Desc,Name Asc)</param>
        /// <returns>所有实体</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // A null filter is treated as empty, so ToUpper below cannot throw and no WHERE clause
            // is added.
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            // The test runs on the trimmed upper-case text, so "  where Status='1'" and "And x=1"
            // are both rejected; as a plain prefix test, it also rejects any filter whose text
            // merely begins with those letters.
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            string sql = SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // Example: filter "Status='1'" with orderBy "Level_Value Desc" gives "SELECT *
                // FROM <prefix>Member_Level_Dict WHERE 1=1 AND Status='1' ORDER BY Level_Value
                // Desc"; the filter and sort text go in as written, not as parameters.
                sql += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                sql += " ORDER BY " + orderBy;
            }

            try
            {
                DataSet dataSet = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql, parms);
                // Only the first table of the returned DataSet is used.
                return dataSet.Tables[0];
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "MemberLevelDict.GetDataList(...):" + e.Message);
            }
        }

        /// <summary>
        /// 获取数据列表(分页)
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">页面大小</param>
        /// <param name="sqlFilter">条件(例如：Name='Jack' and Age=18)</param>
        /// <param name="orderBy">排序(例如：Age Desc,Name Asc)</param>
        /// <returns>所有实体</returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            // A null filter becomes empty here too, so the procedure receives an empty string
            // rather than null for @SqlFilter.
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

            // The paging procedure gets the prefixed table name, the filter without WHERE,
            // Level_Code as key column, the sort text, and the page number and size; how pages are
            // numbered and cut is decided inside the procedure.
            SqlParameter[] parms = new SqlParameter[]{
				 SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar ,Tb_Prefix + "Member_Level_Dict")
				,SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar, sqlFilter)
				,SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"Level_Code")
				,SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy)
				,SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage)
				,SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)};
            try
            {
                // This call uses ConnectionString inherited from DAOBase, while most other methods
                // here read DBConfig.ConnectionString directly.
                DataSet dataSet = SQLHelper.ExecuteDataset(this.ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
                return dataSet.Tables[0];
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "MemberLevelDict.GetDataList(...):" + e.Message);
            }
        }

        /// <summary>
        /// 获取所有数据的统总数
        /// </summary>
        /// <param name="sqlFilter">条件(例如：Name='Jack' and Age=18)</param>
        /// <returns>总数</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // The filter checks run inside the try, so their messages come back wrapped with
                // the CODE_PATH prefix, unlike in the two GetDataList overloads.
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
                // Example: "Status='1'" becomes "SELECT COUNT(*) FROM <prefix>Member_Level_Dict
                // WHERE Status='1'"; an empty filter leaves only a trailing space after the table
                // name.
                string sql = SQL_GETLIST_CNT + " " + sqlFilter;
                // COUNT(*) comes back from SQL Server as an int, which the direct cast unboxes.
                return (int)(SQLHelper.ExecuteScalar(this.ConnectionString, CommandType.Text, sql));
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "MemberLevelDict.GetDataListCnt(...):" + e.Message);
            }
        }
        #endregion

        #region GetParameters, GetKeyParameter...
        /// <summary>
        /// SqlParameter[] 数据库参数.
        /// </summary>
        /// <param name="entity">等级</param>
        /// <returns>数据库参数</returns>
        private SqlParameter[] GetParameters(MemberLevelDictInfo entity)
        {
            // The names match the @ placeholders in SQL_INSERT and SQL_UPDATE; Level_Value is sent
            // as TinyInt and the other columns as VarChar.
            return new SqlParameter[]{ 
					 SQLHelper.MakeInParam("@Level_Code",SqlDbType.VarChar ,entity.Level_Code)
					,SQLHelper.MakeInParam("@Level_Name",SqlDbType.VarChar ,entity.Level_Name)
					,SQLHelper.MakeInParam("@Level_Value",SqlDbType.TinyInt,entity.Level_Value)
					,SQLHelper.MakeInParam("@Is_Default",SqlDbType.VarChar ,entity.Is_Default)
					,SQLHelper.MakeInParam("@Status",SqlDbType.VarChar ,entity.Status)};
        }

        /// <summary>
        /// Key的SqlParameter[] 数据库参数.
        /// </summary>
        /// <param name="level_Code">等级ID</param>
        /// <returns>数据库参数</returns>
        private SqlParameter[] GetKeyParameter(string level_Code)
        {
            // This single @Level_Code parameter is shared by Delete, ExistsByID and GetEntity.
            return new SqlParameter[]{ 
					SQLHelper.MakeInParam("@Level_Code",SqlDbType.VarChar ,level_Code)
                     };
        }
        #endregion

        /// <summary>
        /// 设置为默认
        /// </summary>
        /// <param name="levelCode">等级</param>
        /// <returns>设置后的状态</returns>
        public bool SetDefault(string levelCode)
        {
            try
            {
                // The array goes into the shared parms field, like Insert and Update.
                parms = new SqlParameter[]{ 
					SQLHelper.MakeInParam("@Level_Code",SqlDbType.VarChar ,levelCode)
                };
                // SQL_SET_DEFAULT sends two statements in one command: first every row gets
                // Is_Default '0', then the rows with this code get '1'. Afterwards, only rows with
                // this Level_Code carry '1'.
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_SET_DEFAULT, parms);
                return (rowsAffected > 0) ? true : false;
            }
            catch (Exception e)
            {
                // Errors from either statement arrive here and are rethrown with the SetDefault
                // prefix.
                throw new Exception(CODE_PATH + "MemberLevelDict.SetDefault(...):" + e.Message);
            }
        }
    }
}
