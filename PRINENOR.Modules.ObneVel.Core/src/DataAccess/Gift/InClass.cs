/*
 * Reads and writes rows of the prefixed Gift_In_Class_Dict table, where each row is identified by
 * Class_Code, by calling SQLHelper with parameterised text commands. Insert and Update build their
 * parameters with GetParameters, which maps the five InClassInfo fields. Delete, ExistsByID and
 * GetEntity build theirs with GetKeyParameter, which makes the single @Class_Code parameter. The
 * two GetDataList overloads and GetDataListCnt take a raw filter fragment. That fragment must not
 * start with WHERE or AND, because the code adds its own WHERE clause. Any failure is rethrown as
 * a new Exception whose message starts with CODE_PATH and the method name.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core.Model.Gift;
using PRINENOR.Modules.ObneVel.Core.Config;

namespace PRINENOR.Modules.ObneVel.Core.DataAccess.Gift
{
    /// <summary>
    /// Derives from DAOBase. The paged GetDataList and GetDataListCnt use the inherited
    /// ConnectionString, while the other methods pass DBConfig.ConnectionString.
    /// </summary>
    public class InClass : DAOBase
    {
        /// <summary>
        /// This is the prefix for rethrown error messages. A failing Insert produces
        /// "DAL.InClass.InClass.Insert(...):" followed by the caught message, and the caught
        /// exception is not attached as an inner exception.
        /// </summary>
        private const string CODE_PATH = "DAL.InClass.";
        #region  SQL
		
		/// <summary>
		/// These SQL strings are instance fields, so they are built each time an InClass is
		/// constructed. By then the static Tb_Prefix has already been filled from
		/// DBConfig.Tb_Prefix.
		/// </summary>
		private string SQL_INSERT    = $"INSERT INTO {Tb_Prefix}Gift_In_Class_Dict(Class_Code,Class_Name,Is_SysDefine,Is_Show,Input_Code)VALUES(@Class_Code,@Class_Name,@Is_SysDefine,@Is_Show,@Input_Code)";
        private string SQL_DELETE    = $"DELETE FROM {Tb_Prefix}Gift_In_Class_Dict WHERE Class_Code=@Class_Code";
        private string SQL_UPDATE    = $"UPDATE {Tb_Prefix}Gift_In_Class_Dict SET Class_Code=@Class_Code,Class_Name=@Class_Name,Is_SysDefine=@Is_SysDefine,Is_Show=@Is_Show,Input_Code=@Input_Code WHERE Class_Code=@Class_Code";
        private string SQL_GETENTITY          = $"SELECT * FROM {Tb_Prefix}Gift_In_Class_Dict WHERE Class_Code=@Class_Code";
        /// <summary>
        /// Only whether any row comes back is checked, so the selected columns are not read.
        /// </summary>
        private string SQL_EXISTS_BY_ID   = $"SELECT * FROM {Tb_Prefix}Gift_In_Class_Dict WHERE Class_Code=@Class_Code";
        private string SQL_EXISTS_BY_NAME = $"SELECT * FROM {Tb_Prefix}Gift_In_Class_Dict WHERE Class_Name=@Class_Name";

        private string SQL_GETLIST  = $"SELECT * FROM {Tb_Prefix}Gift_In_Class_Dict";
        private string SQL_GETLIST_CNT    = $"SELECT COUNT(*) FROM {Tb_Prefix}Gift_In_Class_Dict";
        /// <summary>
        /// This is the prefixed name of the stored procedure that the paged GetDataList overload
        /// calls.
        /// </summary>
        private string PRO_GETLIST = $"{Tb_Prefix}Pager201301";
        #endregion

        /// <summary>
        /// Holds the array last built by Insert or Update. The unpaged GetDataList passes this
        /// field to its text query.
        /// </summary>
        private SqlParameter[] parms;
        
        private static string Tb_Prefix = DBConfig.Tb_Prefix;
        
        #region Insert
        /// <summary>
        /// 插入指定对象到数据库
        /// </summary>
        public bool Insert(InClassInfo entity)
        {
            try
            {
                parms = GetParameters(entity);
                // The method returns true only when the driver reports at least one inserted row.
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_INSERT, parms);
                return rowsAffected > 0;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH+"InClass.Insert(...):"+ex.Message);
            }
        }
        #endregion

        #region Delete
        /// <summary>
        /// 根据主键，删除一个对象
        /// </summary>
        public bool Delete(string class_Code)
        {
            try
            {
                SqlParameter[] prams = GetKeyParameter(class_Code);
                // A code that matches no row gives zero affected rows, so the method returns false
                // rather than throwing.
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, prams);
                return rowsAffected > 0;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH+"InClass.Delete(...):"+ex.Message);
            }
        }
        #endregion

        #region Update
        /// <summary>
        /// 更新指定的对象
        /// </summary>
        public bool Update(InClassInfo entity)
        {
            try
            {
                parms = GetParameters(entity);
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
                return rowsAffected > 0;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH+"InClass.Update(...):"+ex.Message);
            }
        }
        #endregion
        
        #region ExistsByID
        /// <summary>
        /// 按ID判断是否重复
        /// <returns>true:有重复;false:无重复</returns>
        public bool ExistsByID(string class_Code)
        {
            bool exists = false;
            try
            {
                SqlParameter[] prams = GetKeyParameter(class_Code);
                // The first successful Read means a row exists. The reader is then closed before
                // the result is returned.
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, prams);
                if (dr.Read()) { exists = true; }
                dr.Close();
                return exists;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH+"InClass.ExistsByID(...):"+ex.Message);
            }
        }
        #endregion

        #region ExistsByName
        /// <summary>
        /// 按名称判断是否重复
        /// <returns>true:有重复;false:无重复</returns>
        public bool ExistsByName(string class_Name)
        {
            bool exists = false;
            try
            {
                // This query filters on Class_Name, so it cannot reuse GetKeyParameter and builds
                // its own VarChar parameter.
                SqlParameter[] prams ={
                     SQLHelper.MakeInParam("@Class_Name", SqlDbType.VarChar, class_Name)
                };
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, prams);
                if (dr.Read()) { exists = true; }
                dr.Close();
                return exists;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH+"InClass.ExistsByName(...):"+ex.Message);
            }
        }
        #endregion

        #region GetEntity
        /// <summary>
        /// 根据指定ID，返回对象
        /// </summary>
        public InClassInfo GetEntity(string class_Code)
        {
            // The entity is created before the query runs. When no row matches, the caller gets an
            // InClassInfo with default fields instead of null.
            InClassInfo entity = new InClassInfo();
            try
            {
                SqlParameter[] prams = GetKeyParameter(class_Code);
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, prams);

                if (dr.Read())
                {
                    // Each column goes through ToString, so a database NULL arrives as an empty
                    // string rather than failing.
                    entity.Class_Code = dr["Class_Code"].ToString();
                    entity.Class_Name = dr["Class_Name"].ToString();
                    entity.Is_SysDefine = dr["Is_SysDefine"].ToString();
                    entity.Is_Show = dr["Is_Show"].ToString();
                    entity.Input_Code = dr["Input_Code"].ToString();

                }
                dr.Close();
                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH+"InClass.GetEntity(...):"+ex.Message);
            }
        }
        #endregion

        #region GetDataList
        /// <summary> 获取列表 </summary>
        /// <param name="sqlFilter">SQL过滤条件，不带“WHERE”</param>
        /// <param name="orderBy">字段排序(字段..)/(字段..,字段..)</param>
        /// <returns>返回查询列表</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // A null filter is treated as no filter.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            // The check runs on an upper-cased, trimmed copy, so " where x" and "And x" are
            // rejected too. The original, untrimmed text is what gets appended.
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            string strSql = SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // "1=1 AND" lets the fragment be appended as is. For example, "Is_Show='1'" gives
                // "SELECT * FROM <prefix>Gift_In_Class_Dict WHERE 1=1 AND Is_Show='1'".
                strSql = strSql + " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                // orderBy is appended verbatim, so it must already be a valid column list such as
                // "Class_Code" or "Class_Name,Class_Code".
                strSql = strSql + " ORDER BY " + orderBy;
            }
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, strSql, parms);
                // Only the first result table is returned.
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH+"InClass.GetDataList(...):"+ex.Message);
            }
        }
        #endregion

        #region GetDataList (pager Sql 2012)
        /// <summary>
        /// 获取列表
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">每页放回的记录条数</param>
        /// <param name="sqlFilter">SQL过滤条件，不带“WHERE”</param>
        /// <param name="orderBy">字段排序(字段..)/(字段..,字段..)</param>
        /// <returns>返回查询列表</returns>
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
            // The stored procedure receives the table name, the raw filter, the key column
            // Class_Code and the order text as values, plus the page number and page size. orderBy
            // is passed even when it is null or empty.
            SqlParameter[] prams ={
                    SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar, Tb_Prefix+"Gift_In_Class_Dict"),//注意表名~
                    SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar, sqlFilter),
                    SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar, "Class_Code"),
                    SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar, orderBy),
                    SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int, currPage),
                    SQLHelper.MakeInParam("@PageSize",SqlDbType.Int, pageSize)
                   };
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, prams);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InClass.GetDataList(...):" + ex.Message);
            }
        }
        #endregion
        
        #region GetDataListCnt
        /// <summary>
        /// 获取列表
        /// </summary>
        /// <param name="sqlFilter">SQL过滤条件，不带“WHERE”</param>
        /// <returns>返回查询数量</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Here the checks sit inside the try, so a rejected filter is rethrown with the
                // CODE_PATH prefix. In the GetDataList overloads it escapes unwrapped.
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
                    sqlFilter = "WHERE " + sqlFilter;
                }
                // A filter of "Is_Show='1'" gives "SELECT COUNT(*) FROM <prefix>Gift_In_Class_Dict
                // WHERE Is_Show='1'". An empty filter leaves only a trailing space.
                string strSql = SQL_GETLIST_CNT + " " + sqlFilter;
                // COUNT(*) returns an int, so the boxed scalar can be unboxed straight to int.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, strSql);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH+"InClass.GetDataListCnt(...):"+ex.Message);
            }
        }
        #endregion

        #region GetParameters
        /// <summary>
        /// The parameter names match the placeholders in both SQL_INSERT and SQL_UPDATE, and every
        /// field is sent as VarChar.
        /// </summary>
        private SqlParameter[] GetParameters(InClassInfo entity)
        {
            return new SqlParameter[]{
                SQLHelper.MakeInParam("@Class_Code", SqlDbType.VarChar,entity.Class_Code),
                SQLHelper.MakeInParam("@Class_Name", SqlDbType.VarChar,entity.Class_Name),
                SQLHelper.MakeInParam("@Is_SysDefine", SqlDbType.VarChar,entity.Is_SysDefine),
                SQLHelper.MakeInParam("@Is_Show", SqlDbType.VarChar,entity.Is_Show),
                SQLHelper.MakeInParam("@Input_Code", SqlDbType.VarChar,entity.Input_Code),
            };
        }
        
		private SqlParameter[] GetKeyParameter(string class_Code)
		{
			return new SqlParameter[] {
                SQLHelper.MakeInParam("@Class_Code", SqlDbType.VarChar,class_Code)
            };
		}
        #endregion

    }
}
