/*
 * Reads and writes rows of the ExpressCompany_Dict table, keyed by Company_Code, through
 * SQLHelper. Each public method builds its SqlParameter array (from GetParameters, GetKeyParameter
 * or inline) and runs one statement or the paging procedure. It then turns the row count, reader
 * or table into a bool, an entity, a DataTable or a count. Any database error is caught and
 * rethrown as a plain Exception whose message is CODE_PATH, the method name and the inner message,
 * with no inner exception attached. The list methods take raw SQL filter and ordering text from
 * the caller.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Modules.ObneVel.Core.Config;
using PRINENOR.Modules.ObneVel.Core.Model.Basic;
using PRINENOR.Utils;

namespace PRINENOR.Modules.ObneVel.Core.DataAccess.Basic
{
    /// <summary>
    /// ExpressCompany_Dict 的摘要说明
    /// </summary>
    public class ExpressCompanyDict : DAOBase
    {
        /// <summary>
        /// Prefixed to each rethrown message; Insert failing with message m gives
        /// "DAL.ExpressCompanyDict.ExpressCompanyDict.Insert(...):m".
        /// </summary>
        private const string CODE_PATH = "DAL.ExpressCompanyDict.";
        /// <summary>
        /// Instance field written by Insert, Update and UpdateStatus before each call; Delete,
        /// ExistsByID, ExistsByName and GetEntity use their own local arrays instead.
        /// </summary>
        private SqlParameter[] parms;

        #region SQL定义

        /// <summary>
        /// Static, so it is set from DBConfig.Tb_Prefix before any instance field below is
        /// initialized, and every SQL string of an instance uses that one prefix.
        /// </summary>
        static string Tb_Prefix = DBConfig.Tb_Prefix;
        
        /// <summary>
        /// These parameter names must match those made by GetParameters, since Insert and Update
        /// both use that array.
        /// </summary>
        string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "ExpressCompany_Dict" 
                                         + "(Company_Code,"  
                                         + "Company_Name,"  
                                         + "Input_Code,"  
                                         + "Status)"
                                         + "VALUES"
                                         + "(@Company_Code,"  
                                         + "@Company_Name,"  
                                         + "@Input_Code,"  
                                         + "@Status)";

        string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "ExpressCompany_Dict WHERE Company_Code=@Company_Code";
                                   
        /// <summary>
        /// Company_Code is both set and matched through the same parameter, so Update can change
        /// the name, input code and status but never moves a row to a new key.
        /// </summary>
        string SQL_UPDATE = "UPDATE " + Tb_Prefix + "ExpressCompany_Dict"
                       + " SET Company_Code=@Company_Code,"
                       + "Company_Name=@Company_Name,"
                       + "Input_Code=@Input_Code,"
                       + "Status=@Status" 
                       + " WHERE Company_Code=@Company_Code";

        string SQL_UPDATE_STATUS = "UPDATE " + Tb_Prefix + "ExpressCompany_Dict"
                       + " SET Status=@Status"
                       + " WHERE Company_Code=@Company_Code";

        /// <summary>
        /// SQL_GETENTITY and SQL_EXISTS_BY_ID are the same query; ExistsByID only checks whether a
        /// first row comes back.
        /// </summary>
        string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "ExpressCompany_Dict WHERE Company_Code=@Company_Code";
        string SQL_EXISTS_BY_ID = "SELECT * FROM " + Tb_Prefix + "ExpressCompany_Dict WHERE Company_Code=@Company_Code";
        string SQL_EXISTS_BY_NAME = "SELECT * FROM " + Tb_Prefix + "ExpressCompany_Dict WHERE Company_Name=@Company_Name";
        string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "ExpressCompany_Dict";
        string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "ExpressCompany_Dict";
        /// <summary>
        /// Name of the stored procedure used by the paged GetDataList, with the table prefix in
        /// front.
        /// </summary>
        string PRO_GETLIST = Tb_Prefix + "Pager201301";
        #endregion

        #region 构造器
        /// <summary>
        /// DataAccess类的构造函数
        /// </summary>
        public ExpressCompanyDict()
        {
        }
        #endregion

        #region CRUD
        /// <summary>
        /// 添加一条数据
        /// </summary>
        public bool Insert(ExpressCompanyDictInfo entity)
        {
            try
            {
                parms = GetParameters(entity);
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, System.Data.CommandType.Text, SQL_INSERT, parms);
                // Zero rows affected gives false; any error raised by the insert itself goes to
                // the catch and is rethrown instead.
                return rowsAffected > 0;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "ExpressCompanyDict.Insert(...):" + e.Message);
            }
        }
        /// <summary>
        /// 删除指定ID的数据
        /// </summary>
        public bool Delete(String company_Code)
        {
            try
            {
                SqlParameter[] parms = GetKeyParameter(company_Code);
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, System.Data.CommandType.Text, SQL_DELETE, parms);
                // False means no row had that Company_Code; it is not treated as an error.
                return rowsAffected > 0;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "ExpressCompanyDict.Delete(...):" + e.Message);
            }
        }
        /// <summary>
        /// 更新数据
        /// </summary>
        public bool Update(ExpressCompanyDictInfo entity)
        {
            try
            {
                parms = GetParameters(entity);
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, System.Data.CommandType.Text, SQL_UPDATE, parms);
                // False when no row has entity.Company_Code, since the WHERE matches only that
                // key.
                return rowsAffected > 0;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "ExpressCompanyDict.Update(...):" + e.Message);
            }
        }

        /// <summary>
        /// 更新状态数据
        /// </summary>
        public bool UpdateStatus(String key, string value)
        {
            try
            {
                // Parameters are bound by name, so their order in the array does not matter.
                parms = new SqlParameter[]{
                    SQLHelper.MakeInParam("@Status", SqlDbType.VarChar, value),
                    SQLHelper.MakeInParam("@Company_Code", SqlDbType.VarChar, key)
                    };
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, System.Data.CommandType.Text, SQL_UPDATE_STATUS, parms);
                return rowsAffected > 0;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "ExpressCompanyDict.UpdateStatus(...):" + e.Message);
            }
        }

        /// <summary>
        /// 检查指定ID的数据是否存在
        /// </summary>
        public bool ExistsByID(String company_Code)
        {
            bool exists = false;
            try
            {
                SqlParameter[] parms = GetKeyParameter(company_Code);

                SqlDataReader rdr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms);
                // One row is enough; any further rows are not read.
                if (rdr.Read())
                {
                    exists = true;
                }
                rdr.Close();

                return exists;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "ExpressCompanyDict.ExistsByID(...):" + e.Message);
            }
        }

        /// <summary>
        /// 检查指定名称的数据是否存在
        /// </summary>
        public bool ExistsByName(String supplier_Name)
        {
            bool exists = false;
            try
            {
                SqlParameter[] parms = new SqlParameter[]{                  
                    SQLHelper.MakeInParam("@Company_Name", SqlDbType.VarChar, supplier_Name)
                };

                // Matches with = rather than LIKE, so a partial name finds nothing.
                SqlDataReader rdr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, parms);
                if (rdr.Read())
                {
                    exists = true;
                }
                rdr.Close();

                return exists;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "ExpressCompanyDict.ExistsByName(...):" + e.Message);
            }
        }

        /// <summary>
        /// 根据Key查询一条数据
        /// </summary>
        public ExpressCompanyDictInfo GetEntity(String company_Code)
        {
            // Created before the query, so a missing code returns this untouched object rather
            // than null; callers that need to tell the cases apart can check ExistsByID first.
            ExpressCompanyDictInfo supplier = new ExpressCompanyDictInfo();
            try
            {
                SqlParameter[] parms = GetKeyParameter(company_Code);
                SqlDataReader rdr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
                if (rdr.Read())
                {
                    // ToString turns a NULL column into an empty string, so these fields are never
                    // null when a row is found.
                    supplier.Company_Code = rdr["Company_Code"].ToString();
                    supplier.Company_Name = rdr["Company_Name"].ToString();
                    supplier.Input_Code = rdr["Input_Code"].ToString();
                    supplier.Status = rdr["Status"].ToString();
                }
                rdr.Close();

                return supplier;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "ExpressCompanyDict.GetEntity(...):" + e.Message);
            }
        }
        /// <summary>
        /// 按指定条件查询数据列表
        /// ·警告：使用该方式会使系统有数据库注入式攻击的风险，请谨慎使用。
        /// </summary>
        /// <param name="sqlFilter">查询条件的SQL语句(不包含"where")</param>
        /// <param name="orderBy">排序的Sql语句</param>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // Null becomes empty so the checks below and the IsNullOrEmpty test treat both the
            // same.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            // The check ignores case and leading spaces and looks only at the first letters, so a
            // filter such as "Andx=1", whose column name starts with those letters, is refused
            // too. These throws are outside the try, so their messages carry no CODE_PATH prefix.
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            else if (sqlFilterUpper.StartsWith("AND"))
            {
                //如果前三个字符为and
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            string sqlTextPlus = SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // For sqlFilter "Status='1'" and orderBy "Company_Name" the text becomes
                // SQL_GETLIST + " WHERE 1=1 AND Status='1' ORDER BY Company_Name"; both parts are
                // pasted in as written.
                sqlTextPlus += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                sqlTextPlus += " ORDER BY " + orderBy;
            }
            try
            {
                DataSet dataSet = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sqlTextPlus, parms);
                return dataSet.Tables[0];
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "ExpressCompanyDict.GetDataList(...):" + e.Message);
            }
        }

        /// <summary>
        /// 按指定条件查询数据列表
        /// 使用分页存储过程
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">页大小</param>
        /// <param name="sqlFilter">查询条件的SQL语句(不包含"where")</param>
        /// <param name="orderBy">排序方式的sql语句</param>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            else if (sqlFilterUpper.StartsWith("AND"))
            {
                //如果前三个字符为and
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            #region SqlParamterCollection

            // Unlike the other list methods, the filter and ordering here go out as parameter
            // values rather than being added to the command text.
            SqlParameter[] pageParms = new SqlParameter[]{
                                SQLHelper.MakeInParam("@TableName", SqlDbType.VarChar, Tb_Prefix + "ExpressCompany_Dict"),
                                SQLHelper.MakeInParam("@SqlFilter", SqlDbType.VarChar, sqlFilter),
                                SQLHelper.MakeInParam("@KeyFieldName", SqlDbType.VarChar, "Company_Code"),
                                SQLHelper.MakeInParam("@OrderBy", SqlDbType.VarChar, orderBy),
                                SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int, currPage),
                                SQLHelper.MakeInParam("@PageSize", SqlDbType.Int, pageSize)
            };

            #endregion

            try
            {
                // Uses the ConnectionString inherited from DAOBase, not DBConfig.ConnectionString
                // as the single-row methods do; only the first result table is returned.
                DataSet dataSet = SQLHelper.ExecuteDataset(this.ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, pageParms);
                return dataSet.Tables[0];
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "ExpressCompanyDict.GetDataList(...):" + e.Message);
            }
        }

        /// <summary>
        /// 按指定条件查询数据列表
        /// </summary>
        /// <param name="sqlFilter">查询条件的SQL语句(不包含"where")</param>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                // Same checks as GetDataList, but inside the try, so a refused filter is rethrown
                // with the CODE_PATH and method prefix.
                if (sqlFilterUpper.StartsWith("WHERE"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                }
                else if (sqlFilterUpper.StartsWith("AND"))
                {
                    //如果前三个字符为and
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                }
                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    sqlFilter = "WHERE " + sqlFilter;
                }
                // For "Status='1'" this gives SQL_GETLIST_CNT + " WHERE Status='1'"; an empty
                // filter leaves only a trailing space and counts every row.
                string sqlTextPlus = SQL_GETLIST_CNT + " " + sqlFilter;
                // COUNT(*) comes back from SQL Server as an int, which is why the direct cast
                // works.
                return (int)SQLHelper.ExecuteScalar(this.ConnectionString, CommandType.Text, sqlTextPlus);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "ExpressCompanyDict.GetDataListCnt(...):" + e.Message);
            }
        }
        #endregion

        #region 私有方法
        /// <summary>
        /// Builds the four named parameters shared by SQL_INSERT and SQL_UPDATE; every column,
        /// Status included, is sent as VarChar.
        /// </summary>
        private SqlParameter[] GetParameters(ExpressCompanyDictInfo entity)
        {
            return new SqlParameter[]{
                SQLHelper.MakeInParam("@Company_Code", SqlDbType.VarChar, entity.Company_Code),
                SQLHelper.MakeInParam("@Company_Name", SqlDbType.VarChar, entity.Company_Name),
                SQLHelper.MakeInParam("@Input_Code", SqlDbType.VarChar, entity.Input_Code),
                SQLHelper.MakeInParam("@Status", SqlDbType.VarChar, entity.Status)
                };
        }

        /// <summary>
        /// Used by Delete, ExistsByID and GetEntity; each call makes a new array.
        /// </summary>
        private SqlParameter[] GetKeyParameter(string company_Code)
        {
            return new SqlParameter[]{
                SQLHelper.MakeInParam("@Company_Code", SqlDbType.VarChar, company_Code) 
                };
        }

        #endregion
    }
}
