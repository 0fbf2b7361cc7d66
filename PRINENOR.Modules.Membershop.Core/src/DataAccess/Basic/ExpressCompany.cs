/*
 * Reads and writes rows of the prefixed ExpressCompanies table, keyed by Company_Code, through the
 * SQLHelper utility. Each public method builds its parameters with GetParameters, GetKeyParameter
 * or an inline array. It then runs one fixed T-SQL text or the paging stored procedure and turns
 * the affected-row count, the first reader row or the first result table into a bool, an
 * ExpressCompanyInfo or a DataTable. The list methods append caller-written filter and order text
 * to the SQL as written. Insert, Update and UpdateStatus all overwrite the shared parms field.
 * Database errors are rethrown as plain Exceptions whose message starts with the class path and
 * method name.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;

using PRINENOR.FX.Core;
using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;

namespace PRINENOR.Modules.Membershop.Core.DataAccess.Basic
{
    /// <summary>
    /// 数据访问类:ExpressCompany
    /// 表达物流公司基础数据
    /// </summary>	
    public class ExpressCompany : DAOBase
    {
        #region -- 远程调用类层标识 --
        /// <summary>
        /// 远程调用类层标识。
        /// </summary>		
        private const string CODE_PATH = "DAL.ExpressCompanyDict.";
        #endregion 远程调用类层标识

        #region -- 工作 T-SQL 指令 --
        //定义参数数组
        private SqlParameter[] parms;

        /// <summary>
        /// These strings are built once per instance from the static Tb_Prefix. Static field
        /// initializers run before instance ones, so the prefix is already set even though
        /// Tb_Prefix is declared further down. The insert lists all four columns, so Company_Code
        /// always comes from the caller's entity.
        /// </summary>
        private string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "ExpressCompanies(Company_Code,Company_Name,Input_Code,Status)"
                                                   + "VALUES(@Company_Code,@Company_Name,@Input_Code,@Status)";

        private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "ExpressCompanies WHERE Company_Code=@Company_Code";

        /// <summary>
        /// Company_Code is in both SET and WHERE with the same parameter, so this statement never
        /// changes a company's code. It only rewrites Company_Name, Input_Code and Status of the
        /// matching row.
        /// </summary>
        private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "ExpressCompanies SET Company_Code=@Company_Code,Company_Name=@Company_Name,Input_Code=@Input_Code,Status=@Status WHERE Company_Code=@Company_Code";

        private string SQL_UPDATE_STATUS = "UPDATE " + Tb_Prefix + "ExpressCompanies SET Status=@Status WHERE Company_Code=@Company_Code";


        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "ExpressCompanies WHERE Company_Code=@Company_Code";


        /// <summary>
        /// Same text as SQL_GETENTITY; ExistsByID only checks whether any row comes back.
        /// </summary>
        private string SQL_EXISTS_BY_ID = "SELECT * FROM " + Tb_Prefix + "ExpressCompanies WHERE Company_Code=@Company_Code";

        private string SQL_EXISTS_BY_NAME = "SELECT * FROM " + Tb_Prefix + "ExpressCompanies WHERE Company_Name=@Company_Name";

        private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "ExpressCompanies";

        /// <summary>
        /// A filter is appended after a space, as "WHERE " plus the filter, by GetDataListCnt.
        /// </summary>
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "ExpressCompanies";

        /// <summary>
        /// Read from DBConfig once, when the class is first used; the SQL strings of an instance
        /// keep the prefix they were built with.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;
        /// <summary>
        /// Name of the prefixed paging stored procedure, called only by the paged GetDataList
        /// overload.
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";
        #endregion 工作 T-SQL 指令

        #region -- 工作方法 --

        /// <summary>
        /// 增加一条记录。
        /// </summary>
        /// <param name="entity">表达物流公司实体类</param>
        /// <returns>是否添加成功</returns>	
        public bool Insert(ExpressCompanyInfo entity)
        {
            const string CODE_METHOD = CODE_PATH + "ExpressCompanyDict.Insert(...):";
            try
            {
                // Stored in the instance field, not a local, so this replaces whatever array
                // Update or UpdateStatus left there.
                parms = GetParameters(entity);
                int cnt = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_INSERT, parms);
                // True when at least one row was inserted; a SQL error does not return false but
                // surfaces as the wrapped exception below.
                return cnt > 0;
            }
            catch (Exception x)
            {
                // Only the message text is kept, e.g.
                // "DAL.ExpressCompanyDict.ExpressCompanyDict.Insert(...):" followed by the
                // original message; no inner exception is attached.
                throw new Exception(CODE_METHOD + x.Message);
            }
        }

        /// <summary>
        /// 删除一条记录。
        /// </summary>
        /// <param name="company_Code">表达物流公司id</param>
        /// <returns>是否删除成功</returns>		
        public bool Delete(string company_Code)
        {
            const string CODE_METHOD = CODE_PATH + "ExpressCompanyDict.Delete(...):";
            try
            {
                // This local array shadows the parms field, so Delete leaves the field untouched.
                SqlParameter[] parms = GetKeyParameter(company_Code);
                int rowCnt = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);
                // False when no row has that code, for example when the company was already
                // deleted.
                return rowCnt > 0;
            }
            catch (Exception x)
            {
                throw new Exception(CODE_METHOD + x.Message);
            }
        }

        /// <summary>
        /// 更新一条记录。
        /// </summary>
        /// <param name="entity">表达物流公司实体类</param>
        /// <returns>是否更新成功</returns>		

        public bool Update(ExpressCompanyInfo entity)
        {
            const string CODE_METHOD = CODE_PATH + "ExpressCompanyDict.Update(...):";
            try
            {
                parms = GetParameters(entity);
                int rowCnt = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
                // False when no row matches entity.Company_Code.
                return rowCnt > 0;
            }
            catch (Exception x)
            {
                throw new Exception(CODE_METHOD + x.Message);
            }
        }


        /// <summary>
        /// 更新一条记录。
        /// </summary>
        /// <param name="key">表达物流公司实体类</param>
        /// <param name="value">值</param>
        /// <returns>是否更新成功</returns>			
        public bool UpdateStatus(string key, string value)
        {
            const string CODE_METHOD = CODE_PATH + "ExpressCompanyDict.UpdateStatus(...):";
            try
            {
                // key is the Company_Code and value the new Status, both sent as VarChar; no other
                // column is touched.
                parms = new SqlParameter[]
                {
                    SQLHelper.MakeInParam("@Status",SqlDbType.VarChar,value),
                    SQLHelper.MakeInParam("@Company_Code",SqlDbType.VarChar,key)
                };
                int rowCnt = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE_STATUS, parms);
                return rowCnt > 0;
            }
            catch (Exception x)
            {
                throw new Exception(CODE_METHOD + x.Message);
            }
        }



        /// <summary>
        /// 判断表达物流公司是否存在
        /// </summary>
        /// <param name="company_Code">表达物流公司id</param>
        /// <returns>存在返回true,否则false</returns>			
        public bool ExistsByID(string company_Code)
        {
            const string CODE_METHOD = CODE_PATH + "ExpressCompanyDict.ExistsByID(...):";
            bool reValue = false;
            try
            {
                SqlParameter[] parms = GetKeyParameter(company_Code);
                using (SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms))
                {
                    // Any returned row counts as existing; only the first Read result is used.
                    if (reader.Read())
                    {
                        reValue = true;
                    }
                    reader.Close();
                }
                return reValue;
            }
            catch (Exception x)
            {
                throw new Exception(CODE_METHOD + x.Message);
            }
        }

        /// <summary>
        /// 判断表达物流公司是否存在
        /// </summary>
        /// <param name="supplier_Name">表达物流公司名称</param>
        /// <returns>存在返回true,否则false</returns>			
        public bool ExistsByName(string supplier_Name)
        {
            const string CODE_METHOD = CODE_PATH + "ExpressCompanyDict.ExistsByName(...):";
            bool reValue = false;
            try
            {
                SqlParameter[] parms = new SqlParameter[]
				   {
						SQLHelper.MakeInParam("@Company_Name",SqlDbType.VarChar,supplier_Name)
				   };
                using (SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, parms))
                {
                    // Exact match on Company_Name, so case and accent sensitivity follow the
                    // column's collation.
                    if (reader.Read())
                    {
                        reValue = true;
                    }
                    reader.Close();
                }
                return reValue;
            }
            catch (Exception x)
            {
                throw new Exception(CODE_METHOD + x.Message);
            }
        }


        /// <summary>
        /// 得到单个表达物流公司实体。
        /// </summary>
        /// <param name="company_Code">表达物流公司编号</param>
        /// <returns>表达物流公司实体类</returns>		
        public ExpressCompanyInfo GetEntity(string company_Code)
        {
            // Created before the query, so an unknown code returns an entity as constructed rather
            // than null; callers tell the cases apart by its fields.
            ExpressCompanyInfo entity = new ExpressCompanyInfo();
            const string CODE_METHOD = CODE_PATH + "ExpressCompanyDict.GetEntity(...):";
            try
            {
                SqlParameter[] parms = GetKeyParameter(company_Code);
                using (SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms))
                {
                    if (reader.Read())
                    {
                        // ToString on a database NULL (DBNull) yields an empty string, so null
                        // columns read back as "".
                        entity.Company_Code = reader["Company_Code"].ToString();
                        entity.Company_Name = reader["Company_Name"].ToString();
                        entity.Input_Code = reader["Input_Code"].ToString();
                        entity.Status = reader["Status"].ToString();
                    }
                    reader.Close();
                }
                return entity;
            }
            catch (Exception x)
            {
                throw new Exception(CODE_METHOD + x.Message);
            }
        }

        /// <summary>
        /// 得到表达物流公司列表
        /// </summary>
        /// <param name="sqlFilter">可以是符合T-SQL规范的任何合法的SQL(表名、列名之类的T-SQL关键词应用[]括起来.)，
        /// 也可以为空引用（Nothing 在Visual Basic中,null 在 C#中）。</param>
        /// <param name="orderBy">可以是符合T-SQL规范的任何合法的SQL，也可以为空引用
        /// （Nothing 在Visual Basic中,null 在 C#中）。</param>
        /// <returns>返回DataTable</returns>		
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            // The filter is appended after "WHERE 1=1 AND", so a leading WHERE or AND would repeat
            // the keyword. The test is a prefix match on the trimmed upper-case text. These throws
            // sit outside the try, so their messages carry no method prefix.
            if (sqlFilterUpper.StartsWith("WHERE"))
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            if (sqlFilterUpper.StartsWith("AND"))
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            string SQL_GETLIST_SELECT = SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
                SQL_GETLIST_SELECT += " WHERE 1=1 AND " + sqlFilter;
            if (!string.IsNullOrEmpty(orderBy))
                SQL_GETLIST_SELECT += " ORDER BY " + orderBy;
            const string CODE_METHOD = CODE_PATH + "ExpressCompanyDict.GetDataList(...):";
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, SQL_GETLIST_SELECT);
                // Only the first table of the returned DataSet is handed back.
                return ds.Tables[0];
            }
            catch (Exception x)
            {
                throw new Exception(CODE_METHOD + x.Message);
            }
        }

        /// <summary>
        /// 用分页存储过程获得数据列表。
        /// </summary>
        /// <param name="currPage">当前页索引标.</param>
        /// <param name="pageSize">每页的大小.</param>
        /// <param name="sqlFilter">可以是符合T-SQL规范的任何合法的SQL(表名、列名之类的T-SQL关键词应用[]括起来.)，
        /// 也可以为空引用（Nothing 在Visual Basic中,null 在 C#中）。</param>
        /// <param name="orderBy">可以是符合T-SQL规范的任何合法的SQL，也可以为空引用
        /// （Nothing 在Visual Basic中,null 在 C#中）。</param>
        /// <returns>返回DataTable</returns>		
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            if (sqlFilterUpper.StartsWith("AND"))
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            // Filter and order go to the stored procedure as raw text, without the WHERE and ORDER
            // BY keywords that the unpaged overload adds.
            SqlParameter[] parms =
			{
				SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix+"ExpressCompanies"),
				SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
				SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"Company_Code"),
				SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
				SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
				SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)
			};
            const string CODE_METHOD = CODE_PATH + "ExpressCompanyDict.GetDataList(...):";
            try
            {
                // Uses the ConnectionString member rather than DBConfig.ConnectionString.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
                return ds.Tables[0];
            }
            catch (Exception x)
            {
                throw new Exception(CODE_METHOD + x.Message);
            }
        }

        /// <summary>
        /// 得到表达物流公司列表
        /// </summary>
        /// <param name="sqlFilter">可以是符合T-SQL规范的任何合法的SQL(表名、列名之类的T-SQL关键词应用[]括
        /// 起来.)，也可以为空引用（Nothing 在Visual Basic中,null 在 C#中）。</param>
        /// <returns>返回列表的行数</returns>		
        public int GetDataListCnt(string sqlFilter)
        {
            const string CODE_METHOD = CODE_PATH + "ExpressCompanyDict.GetDataListCnt(...):";
            try
            {
                // Here the prefix checks are inside the try, so their messages get the
                // GetDataListCnt prefix.
                sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                if (sqlFilterUpper.StartsWith("WHERE"))
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                if (sqlFilterUpper.StartsWith("AND"))
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                if (!string.IsNullOrEmpty(sqlFilter))
                    sqlFilter = "WHERE " + sqlFilter;
                string SQL_GETLIST_SELECT = SQL_GETLIST_CNT + " " + sqlFilter;
                // T-SQL COUNT(*) returns int, so the unboxing cast matches the scalar's type.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, SQL_GETLIST_SELECT);
            }
            catch (Exception x)
            {
                throw new Exception(CODE_METHOD + x.Message);
            }
        }

        //构造语句参数
        private SqlParameter[] GetParameters(ExpressCompanyInfo entity)
        {
            // Names match the placeholders of SQL_INSERT and SQL_UPDATE; all four values are sent
            // as VarChar.
            return new SqlParameter[]
			{
				SQLHelper.MakeInParam("@Company_Code",SqlDbType.VarChar,entity.Company_Code),
				SQLHelper.MakeInParam("@Company_Name",SqlDbType.VarChar,entity.Company_Name),
				SQLHelper.MakeInParam("@Input_Code",SqlDbType.VarChar,entity.Input_Code),
				SQLHelper.MakeInParam("@Status",SqlDbType.VarChar,entity.Status)
			};
        }

        //构造语句参数
        private SqlParameter[] GetKeyParameter(string company_Code)
        {
            // Shared by Delete, ExistsByID and GetEntity, whose statements all filter on
            // @Company_Code.
            return new SqlParameter[]
			{
				SQLHelper.MakeInParam("@Company_Code",SqlDbType.VarChar,company_Code)
			};
        }
        #endregion 工作方法
    }
}
