/*
 * Reads and writes rows of the ChargeItem_Out_Class table, named by the configured table prefix
 * plus that suffix and keyed by Class_Code. Insert, Update, Delete, the two existence checks and
 * GetEntity send fixed parameterised SQL through SQLHelper on DBConfig.ConnectionString. The list
 * and count methods instead splice a caller-supplied filter and order clause into the SQL text.
 * The paged list hands the same raw filter to the shared Pager201301 stored procedure. Each
 * database failure is rethrown as a plain Exception whose message carries the code path and method
 * label in front of the original text.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Modules.Membershop.Core.Models.Goods;

namespace PRINENOR.Modules.Membershop.Core.DataAccess.Goods
{
    /// <summary>
    /// 表[_ChargeItem_Out_Class]的数据库访问
    /// </summary>
    public class OutClass : DAOBase
    {
        /// <summary>
        /// Prefix for rethrown messages: combined with each method's label it gives, for example,
        /// "DAL.OutClass.OutClass.Insert(...):" followed by the original exception message.
        /// </summary>
        private const string CODE_PATH = "DAL.OutClass.";
        /// <summary>
        /// Static, so it is read from DBConfig once when the type is initialised, before any
        /// instance field initializer below concatenates it into the SQL strings.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;
        private string SQL_INSERT = "INSERT INTO " + Tb_Prefix
            + "ChargeItem_Out_Class(Class_Code,Class_Name,Is_SysDefine,Is_Show,Input_Code)"
            + "VALUES(@Class_Code,@Class_Name,@Is_SysDefine,@Is_Show,@Input_Code)";
        private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "ChargeItem_Out_Class WHERE Class_Code=@Class_Code";
        private string SQL_UPDATE = "UPDATE " + Tb_Prefix
            + "ChargeItem_Out_Class SET Class_Code=@Class_Code,Class_Name=@Class_Name,Is_SysDefine=@Is_SysDefine,Is_Show=@Is_Show,Input_Code=@Input_Code"
            + " WHERE Class_Code=@Class_Code";
        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "ChargeItem_Out_Class WHERE Class_Code=@Class_Code";
        /// <summary>
        /// Same text as SQL_GETENTITY; existence only needs to know whether the reader yields a
        /// first row.
        /// </summary>
        private string SQL_EXISTS_BY_ID = "SELECT * FROM " + Tb_Prefix + "ChargeItem_Out_Class WHERE Class_Code=@Class_Code";
        private string SQL_EXISTS_BY_NAME = "SELECT * FROM " + Tb_Prefix + "ChargeItem_Out_Class WHERE Class_Name=@Class_Name";
        private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "ChargeItem_Out_Class";
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "ChargeItem_Out_Class";
        /// <summary>
        /// Name of the shared paging stored procedure, prefixed the same way as the tables; only
        /// the paged GetDataList calls it.
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";

        #region 插入数据

        /// <summary>
        /// Instance field overwritten by each Insert and Update call; the other methods build their
        /// parameter arrays in locals.
        /// </summary>
        private SqlParameter[] parms;

        /// <summary>
        /// 插入一条记录
        /// 成功：True 失败：throw new Exception
        /// </summary>
        public bool Insert(OutClassInfo entity)
        {
            try
            {
                // GetParameters fills all five placeholders of SQL_INSERT from the entity's
                // properties.
                this.parms = GetParameters(entity);
                int count = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_INSERT, this.parms);
                // Zero affected rows gives false without an exception; any database error goes to
                // the catch instead.
                return count > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutClass.Insert(...):" + ex.Message);
            }
        }
        #endregion

        #region 删除数据

        /// <summary>
        /// 删除记录
        /// 成功：True 失败：throw new Exception
        /// </summary>
        public bool Delete(string class_Code)
        {
            try
            {
                // When no row has this code, nothing is deleted and the method returns false.
                SqlParameter[] parms = GetKeyParameter(class_Code);
                int count = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);
                return count > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutClass.Delete(...):" + ex.Message);
            }
        }
        #endregion

        #region 更新数据

        /// <summary>
        /// 更新一条记录
        /// 成功：True 失败：throw new Exception
        /// </summary>
        public bool Update(OutClassInfo entity)
        {
            try
            {
                // Returns false rather than throwing when no row carries the entity's Class_Code.
                this.parms = GetParameters(entity);
                int count = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, this.parms);
                return count > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutClass.Update(...):" + ex.Message);
            }
        }
        #endregion

        #region 存在数据判定

        /// <summary>
        /// 是否已经存在该记录
        /// </summary>
        public bool ExistsByID(string class_Code)
        {
            bool result = false;
            try
            {
                SqlParameter[] parms = GetKeyParameter(class_Code);
                SqlDataReader dr =
                    SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms);
                // True as soon as one matching row exists; further matching rows are not read.
                if (dr.Read()) result = true;
                dr.Close();
                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutClass.ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 是否已经存在该记录
        /// </summary>
        public bool ExistsByName(string class_Name)
        {
            bool result = false;
            try
            {
                // Built inline because GetKeyParameter only produces the @Class_Code parameter.
                SqlParameter[] parms = new SqlParameter[]{
                    SQLHelper.MakeInParam("@Class_Name",SqlDbType.VarChar,class_Name)
                };
                SqlDataReader dr =
                    SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, parms);
                if (dr.Read()) result = true;
                dr.Close();
                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutClass.ExistsByName(...):" + ex.Message);
            }
        }
        #endregion

        #region 获取实体

        /// <summary>
        /// 获取一条记录
        /// 成功：实体 失败：throw new Exception
        /// </summary>
        public OutClassInfo GetEntity(string class_Code)
        {
            // Created before the query, so when no row matches, this fresh unfilled instance is
            // returned rather than null.
            OutClassInfo entity = new OutClassInfo();
            try
            {
                SqlParameter[] parms = GetKeyParameter(class_Code);
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
                if (dr.Read())
                {
                    // Each column is read through ToString, so a DBNull column becomes an empty
                    // string instead of throwing.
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
                throw new Exception(CODE_PATH + "OutClass.GetEntity(...):" + ex.Message);
            }
        }
        #endregion

        #region 获取数据列表

        /// <summary>
        /// 按查询条件得到数据列表(非分页)
        /// sqlFilter:范例 username = 'test' and password = '123'
        /// </summary>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // A null filter is treated as empty, which adds no WHERE clause at all.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;

            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            // These checks sit outside the try, so their messages reach the caller without the
            // code-path prefix; the filter must be bare conditions because the method adds the
            // WHERE itself.
            if (sqlFilterUpper.StartsWith("WHERE")) { throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！"); }
            if (sqlFilterUpper.StartsWith("AND")) { throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！"); }

            string aSQL = SQL_GETLIST;
            // Example: filter "Is_Show='1'" and orderBy "Class_Name" give "SELECT * FROM
            // <prefix>ChargeItem_Out_Class WHERE 1=1 AND Is_Show='1' ORDER BY Class_Name"; "1=1
            // AND" lets the filter be appended as one more condition.
            if (!string.IsNullOrEmpty(sqlFilter)) { aSQL += " WHERE 1=1 AND " + sqlFilter; }
            if (!string.IsNullOrEmpty(orderBy)) { aSQL += " ORDER BY " + orderBy; }

            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, aSQL);
                // The query returns one result set, so the first table of the DataSet holds all
                // rows.
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutClass.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 按查询条件得到数据列表(分页）
        /// </summary>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            // Unlike the non-paged overload, the filter is not turned into a WHERE clause here; it
            // is passed bare to the procedure as @SqlFilter.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;

            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE")) { throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！"); }
            if (sqlFilterUpper.StartsWith("AND")) { throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！"); }
            

            // The procedure receives the table name, the filter, Class_Code as key field, the
            // order text and the page index and size, all as input parameters.
            SqlParameter[] parms = new SqlParameter[]{
                SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix + "ChargeItem_Out_Class"),
                SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
                SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"Class_Code"),
                SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
                SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
                SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)};
            try
            {
                // Uses the ConnectionString member inherited from DAOBase, not
                // DBConfig.ConnectionString as the single-row methods do.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutClass.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 按查询条件得到数据列表总行数
        /// sqlFilter:范例 username = 'test' and password = '123'
        /// </summary>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Here the normalisation and the where/and checks are inside the try, so their
                // errors come back with the code-path prefix, unlike in GetDataList.
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;

                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                if (sqlFilterUpper.StartsWith("WHERE")) { throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！"); }
                if (sqlFilterUpper.StartsWith("AND")) { throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！"); }

                // Example: filter "Is_Show='1'" gives "SELECT COUNT(*) FROM
                // <prefix>ChargeItem_Out_Class WHERE Is_Show='1'"; an empty filter leaves only a
                // trailing space and counts every row.
                if (!string.IsNullOrEmpty(sqlFilter)) { sqlFilter = "WHERE " + sqlFilter; }
                string aSQL = SQL_GETLIST_CNT + " " + sqlFilter;

                // COUNT(*) yields a SQL int, so the boxed scalar unboxes directly to int.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, aSQL);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutClass.GetDataListCnt(...):" + ex.Message);
            }
        }
        #endregion

        #region 私有方法

        //取参数列表
        private SqlParameter[] GetParameters(OutClassInfo entity)
        {
            // Parameter names match the placeholders of SQL_INSERT and SQL_UPDATE; all five are
            // sent as VarChar, including the Is_SysDefine and Is_Show flags.
            return new SqlParameter[]{
                SQLHelper.MakeInParam("@Class_Code",SqlDbType.VarChar,entity.Class_Code),
                SQLHelper.MakeInParam("@Class_Name",SqlDbType.VarChar,entity.Class_Name),
                SQLHelper.MakeInParam("@Is_SysDefine",SqlDbType.VarChar,entity.Is_SysDefine),
                SQLHelper.MakeInParam("@Is_Show",SqlDbType.VarChar,entity.Is_Show),
                SQLHelper.MakeInParam("@Input_Code",SqlDbType.VarChar,entity.Input_Code)
            };
        }

        //取参数列表
        private SqlParameter[] GetKeyParameter(string class_Code)
        {
            // Single @Class_Code parameter shared by Delete, ExistsByID and GetEntity.
            return new SqlParameter[]{
                   SQLHelper.MakeInParam("@Class_Code",SqlDbType.VarChar,class_Code)
            };
        }
        #endregion



    }//end class
}
