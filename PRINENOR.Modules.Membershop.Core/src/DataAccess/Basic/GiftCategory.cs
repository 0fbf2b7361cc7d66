/*
 * Wraps reads and writes on the prefixed GiftCategories table, keyed by Category_Code, with values
 * sent as named parameters built through SQLHelper. The SQL text is fixed for each instance from
 * the table prefix. Insert and Update share GetParameters, while Delete, ExistsByID and GetEntity
 * share GetKeyParameter, so the parameter names in those helpers must match the placeholders in
 * the SQL fields. The two GetDataList overloads and GetDataListCnt take a raw filter fragment and
 * refuse one that begins with WHERE or AND, because they add that keyword themselves. Database
 * errors are rethrown as a plain Exception whose message starts with CODE_PATH and a method label.
 */
using System.Data;
using System.Data.SqlClient;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Membershop.Core.DataAccess.Basic
{
    /// <summary>
    /// Connections come from DBConfig.ConnectionString, except in the paged GetDataList, which uses
    /// the ConnectionString member reached through DAOBase.
    /// </summary>
    public class GiftCategory : DAOBase
    {
        /// <summary>
        /// Prefix for rethrown error messages; Insert, for example, produces
        /// "DAL.GiftCategoryDict.GiftCategoryDict.Insert(...):" followed by the original message,
        /// and only that text reaches the caller, with no inner exception attached.
        /// </summary>
        private const string CODE_PATH = "DAL.GiftCategoryDict.";

        /// <summary>
        /// Static, so it is read from DBConfig once when the type is first used; the instance SQL
        /// strings below are then assembled from it for each new object.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;

        #region SQL命令变量定义
        /// <summary>
        /// Column order here does not have to follow the array from GetParameters, because
        /// SqlClient binds the @ placeholders by name.
        /// </summary>
        private string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "GiftCategories" +
                    @"(Category_Code,Category_Name,Status)VALUES(@Category_Code,@Category_Name,@Status)";
        private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "GiftCategories WHERE Category_Code=@Category_Code";
        /// <summary>
        /// Category_Code is both set and matched through the same parameter, so it is rewritten
        /// with its own value; Update can change only the name and status, never the code.
        /// </summary>
        private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "GiftCategories SET " +
                   "Category_Code=@Category_Code,Category_Name=@Category_Name,Status=@Status WHERE Category_Code=@Category_Code";
        private string SQL_UPDATE_STATUS = "UPDATE " + Tb_Prefix + "GiftCategories SET Status=@Status WHERE Category_Code=@Category_Code";
        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "GiftCategories WHERE Category_Code=@Category_Code";
        /// <summary>
        /// Same text as SQL_GETENTITY; ExistsByID only checks whether a first row comes back.
        /// </summary>
        private string SQL_EXISTS_BY_ID = "SELECT * FROM " + Tb_Prefix + "GiftCategories WHERE Category_Code=@Category_Code";
        /// <summary>
        /// Matches on the name column rather than the key, so ExistsByName reports true as soon as
        /// any row carries that exact name.
        /// </summary>
        private string SQL_EXISTS_BY_NAME = "SELECT * FROM " + Tb_Prefix + "GiftCategories WHERE Category_Name=@Category_Name";
        private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "GiftCategories";
        /// <summary>
        /// Count counterpart of SQL_GETLIST; GetDataListCnt appends "WHERE " plus the filter
        /// directly, without the 1=1 that GetDataList uses.
        /// </summary>
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "GiftCategories";
        /// <summary>
        /// Prefixed name of the stored procedure that the four-argument GetDataList calls for
        /// paging.
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";
        /// <summary>
        /// Holds the array last built by Insert, Update or UpdateStatus and is replaced on each of
        /// those calls; Delete, the two Exists methods and GetEntity declare a local parms that
        /// hides it.
        /// </summary>
        private SqlParameter[] parms = null;
        #endregion

        #region 新增insert
        /// <summary>
        /// 新增insert
        /// </summary>
        /// <param name="entity">GiftCategory实体</param>
        /// <returns>是否成功</returns>
        public bool Insert(GiftCategoryInfo entity)
        {
            try
            {
                parms = GetParameters(entity);
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_INSERT, parms);
                // True when at least one row was written; a database error such as a key clash
                // does not return false but goes to the catch.
                return rowsAffected > 0;
            }
            catch (System.Exception e)
            {
                throw new System.Exception(CODE_PATH + "GiftCategoryDict.Insert(...):" + e.Message);
            }
        }
        #endregion


        #region 删除delete
        /// <summary>
        /// 删除delete
        /// </summary>
        /// <param name="Category_Code">传入实体</param>
        /// <returns>是否成功</returns>
        public bool Delete(string category_Code)
        {
            try
            {
                SqlParameter[] parms = GetKeyParameter(category_Code);
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);
                // False when no row has that code, so deleting a missing category is not treated
                // as an error.
                return rowsAffected > 0;
            }
            catch (System.Exception e)
            {
                throw new System.Exception(CODE_PATH + "GiftCategoryDict.Delete(...):" + e.Message);
            }
        }
        #endregion

        #region 更新update
        /// <summary>
        /// 更新update
        /// </summary>
        /// <param name="entity">GiftCategory实体</param>
        /// <returns>是否成功</returns>
        public bool Update(GiftCategoryInfo entity)
        {
            try
            {
                parms = GetParameters(entity);
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
                // False when no row matches the entity's Category_Code; Update never inserts a
                // missing row.
                return rowsAffected > 0;
            }
            catch (System.Exception e)
            {
                throw new System.Exception(CODE_PATH + "GiftCategoryDict.Update(...):" + e.Message);
            }
        }

        /// <summary>
        /// 更新状态
        /// </summary>
        /// <param name="key">类别编号</param>
        /// <param name="value">状态</param>
        /// <returns></returns>
        public bool UpdateStatus(string key, string value)
        {
            try
            {
                // The parameters are named, so listing @Status before @Category_Code does not
                // affect how they bind to SQL_UPDATE_STATUS.
                parms = new SqlParameter[]{
                     SQLHelper.MakeInParam("@Status",SqlDbType.VarChar,value),
                     SQLHelper.MakeInParam("@Category_Code",SqlDbType.VarChar,key)
                     };
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE_STATUS, parms);
                return rowsAffected > 0;
            }
            catch (System.Exception e)
            {
                throw new System.Exception(CODE_PATH + "GiftCategoryDict.UpdateStatus(...):" + e.Message);
            }
        }
        #endregion


        #region 是否存在该记录
        /// <summary>
        /// 是否存在该记录
        /// </summary>
        /// <param name="Category_Code">主键</param>
        /// <returns>是否存在</returns>
        public bool ExistsByID(string category_Code)
        {
            bool result = false;
            try
            {
                SqlParameter[] parms = GetKeyParameter(category_Code);
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms);
                // Only the first row is read; one matching row is enough to return true.
                if (dr.Read())
                {
                    result = true;
                }
                dr.Close();
                return result;
            }
            catch (System.Exception e)
            {
                throw new System.Exception(CODE_PATH + "GiftCategoryDict.ExistsByID(...):" + e.Message);
            }
        }
        #endregion

        #region 是否存在该记录
        /// <summary>
        ///  是否存在该记录
        /// </summary>
        /// <param name="Category_Name">类别名称</param>
        /// <returns>是否存在</returns>
        public bool ExistsByName(string category_Name)
        {
            bool result = false;
            try
            {
                SqlParameter[] parms = new SqlParameter[]{ 
                    SQLHelper.MakeInParam("@Category_Name",SqlDbType.VarChar,category_Name)
                };
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, parms);
                if (dr.Read())
                {
                    result = true;
                }
                dr.Close();
                return result;
            }
            catch (System.Exception e)
            {
                throw new System.Exception(CODE_PATH + "GiftCategoryDict.ExistsByName(...):" + e.Message);
            }
        }
        #endregion

        #region 得到礼品类别实体
        /// <summary>
        /// 得到礼品类别实体
        /// </summary>
        /// <param name="Category_Code">GiftCategory主键</param>
        /// <returns>GiftCategory实体</returns>
        public GiftCategoryInfo GetEntity(string category_Code)
        {
            // Created before the query, so a missing code yields this object with none of its
            // fields filled from the database rather than null; callers need to look at a field
            // such as Category_Code to tell the two cases apart.
            GiftCategoryInfo entity = new GiftCategoryInfo();
            try
            {
                SqlParameter[] parms = GetKeyParameter(category_Code);
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
                if (dr.Read())
                {
                    // ToString turns a NULL column (DBNull) into an empty string, so none of these
                    // three assignments fails on NULL.
                    entity.Category_Code = dr["Category_Code"].ToString();
                    entity.Category_Name = dr["Category_Name"].ToString();
                    entity.Status = dr["Status"].ToString();
                }
                dr.Close();
                return entity;
            }
            catch (System.Exception e)
            {
                throw new System.Exception(CODE_PATH + "GiftCategoryDict.GetEntity(...):" + e.Message);
            }
        }
        #endregion

        #region 得到对象实体数据集[根据条件 排序]
        /// <summary>
        /// 得到对象实体数据集[根据条件 排序]
        /// </summary>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // A null filter becomes empty so that the checks below and the WHERE test treat both
            // the same way.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            // The checks use an upper-cased, trimmed copy, so " where x=1" or "And x=1" is caught
            // too, while sqlFilter itself is appended unchanged.
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                // Thrown outside the try, so this message reaches the caller without the CODE_PATH
                // prefix, unlike in GetDataListCnt, which validates inside its try.
                throw new System.Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new System.Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            string sql = SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // Example: filter "Status='1'" with orderBy "Category_Name" gives SELECT * FROM
                // {prefix}GiftCategories WHERE 1=1 AND Status='1' ORDER BY Category_Name; with
                // both empty the bare SELECT runs.
                sql += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                sql += " ORDER BY " + orderBy;
            }
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql);
                return ds.Tables[0];
            }
            catch (System.Exception e)
            {
                throw new System.Exception(CODE_PATH + "GiftCategoryDict.GetDataList(...):" + e.Message);
            }
        }
        #endregion

        #region 得到对象实体数据集[根据条件 根据主键Order 页大小 当前页序号] 分页

        /// <summary>
        /// [根据条件 根据主键Order 页大小 当前页序号]
        /// </summary>
        /// <returns>对象实体数据集</returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new System.Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new System.Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            // The procedure receives the table, the key column and the caller's filter and order
            // text as separate values; the filter goes without any WHERE prefix, and currPage and
            // pageSize are passed as given.
            SqlParameter[] parms = new SqlParameter[]{
            SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix+"GiftCategories"),//主表       
		    SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),//属于SQL过滤条件
		    SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"Category_Code"),//主键
		    SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),//排序说明
		    SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),//当前页码
		    SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)//每页大小
            };
            try
            {
                // Uses the inherited ConnectionString member, not DBConfig.ConnectionString as the
                // other methods here do.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
                return ds.Tables[0];
            }
            catch (System.Exception e)
            {
                throw new System.Exception(CODE_PATH + "GiftCategoryDict.GetDataList(...):" + e.Message);
            }
        }
        #endregion

        #region 得到总记录数
        /// <summary>
        /// 得到总记录数
        /// </summary>
        /// <returns></returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Validation sits inside the try, so a filter starting with WHERE or AND is
                // rethrown with the CODE_PATH prefix added.
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                if (sqlFilterUpper.StartsWith("WHERE"))
                {
                    throw new System.Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                }
                if (sqlFilterUpper.StartsWith("AND"))
                {
                    throw new System.Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                }
                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    sqlFilter = "WHERE " + sqlFilter;
                }
                // Example: "Status='1'" becomes SELECT COUNT(*) FROM {prefix}GiftCategories WHERE
                // Status='1'; an empty filter leaves only a trailing space after the table name.
                string sql = SQL_GETLIST_CNT + " " + sqlFilter;
                // SQL Server's COUNT(*) returns int, so the unboxing cast matches the scalar's
                // runtime type.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sql);
            }
            catch (System.Exception e)
            {
                throw new System.Exception(CODE_PATH + "GiftCategoryDict.GetDataListCnt(...):" + e.Message);
            }
        }

        #endregion

        #region 数据生成

        /// <summary>
        /// 数据生成*GiftCategory表
        /// </summary>        
        /// <param name="entity">GiftCategory实体</param>  
        /// <returns>SqlParameter列表</returns>
        private SqlParameter[] GetParameters(GiftCategoryInfo entity)
        {
            // Shared by Insert and Update; all three values go as VarChar, the same type
            // UpdateStatus uses for Status.
            return new SqlParameter[]{
                SQLHelper.MakeInParam("@Category_Code",SqlDbType.VarChar,entity.Category_Code),//类别编号
                SQLHelper.MakeInParam("@Category_Name",SqlDbType.VarChar,entity.Category_Name),//类别名称
                SQLHelper.MakeInParam("@Status",SqlDbType.VarChar,entity.Status)//状态
            };
        }

        /// <summary>
        /// 数据生成*GiftCategory主键参数
        /// </summary>
        /// <param name="category_Code">类别编号</param>
        /// <returns>SqlParameter列表</returns>
        private SqlParameter[] GetKeyParameter(string category_Code)
        {
            // Single-parameter array for the queries that match on Category_Code alone: Delete,
            // ExistsByID and GetEntity.
            return new SqlParameter[]
            {
                SQLHelper.MakeInParam("@Category_Code",SqlDbType.VarChar,category_Code)
            };
        }
        #endregion


    }
}
