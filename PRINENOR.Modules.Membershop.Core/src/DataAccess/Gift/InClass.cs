/*
 * Reads and writes rows of the prefixed Gift_In_Class table, keyed by Class_Code, through the
 * shared SQLHelper using the connection string and table prefix from DBConfig. Insert, Update and
 * the lookups build their parameters through GetParameters or GetKeyParameter and run fixed text
 * commands. GetDataList and GetDataListCnt append a caller-supplied filter and sort to their base
 * SELECT text. The paged GetDataList calls a prefixed stored procedure instead. Every database
 * error is rethrown as a plain Exception whose message starts with CODE_PATH and the method name.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Models.Gift;
using PRINENOR.Modules.Membershop.Core.Config;

namespace PRINENOR.Modules.Membershop.Core.DataAccess.Gift
{
    public class InClass : DAOBase
    {
        #region Construction
        public InClass() { }

        #endregion Construction

        #region Variables
        /// <summary>
        /// Prefix for every rethrown error message, e.g. "DAL.InClass.InClass.Insert(...):"
        /// followed by the original message.
        /// </summary>
        const string CODE_PATH = "DAL.InClass.";

        /// <summary>
        /// The instance SQL strings read the static Tb_Prefix declared below; static fields are set
        /// before any instance initializer runs, so the prefix is already in place when these
        /// strings are built.
        /// </summary>
        private string SQL_INSERT = @"INSERT INTO " + Tb_Prefix + @"Gift_In_Class(
										Class_Code,Class_Name,Is_SysDefine,Is_Show,Input_Code
									)
									VALUES(
										@Class_Code,@Class_Name,@Is_SysDefine,@Is_Show,@Input_Code
									)";

        private string SQL_DELETE = @"DELETE FROM " + Tb_Prefix + @"Gift_In_Class WHERE Class_Code=@Class_Code";

        private string SQL_UPDATE = @"UPDATE " + Tb_Prefix + @"Gift_In_Class SET
										Class_Code=@Class_Code,Class_Name=@Class_Name,Is_SysDefine=@Is_SysDefine,Is_Show=@Is_Show,Input_Code=@Input_Code
									WHERE Class_Code=@Class_Code";

        private string SQL_GETENTITY = @"SELECT * FROM " + Tb_Prefix + @"Gift_In_Class WHERE Class_Code=@Class_Code";

        /// <summary>
        /// Same text as SQL_GETENTITY; ExistsByID only checks whether the reader returns at least
        /// one row.
        /// </summary>
        private string SQL_EXISTS_BY_ID = @"SELECT * FROM " + Tb_Prefix + @"Gift_In_Class WHERE Class_Code=@Class_Code";

        private string SQL_EXISTS_BY_NAME = @"SELECT * FROM " + Tb_Prefix + @"Gift_In_Class WHERE Class_Name=@Class_Name";

        private string SQL_GETLIST = @"SELECT * FROM " + Tb_Prefix + @"Gift_In_Class";
        /// <summary>
        /// Base for GetDataListCnt, which appends " WHERE &lt;filter&gt;" when a filter is given.
        /// </summary>
        private string SQL_GETLIST_CNT = @"SELECT COUNT(*) FROM " + Tb_Prefix + @"Gift_In_Class";
        /// <summary>
        /// Name of the paging stored procedure used by the four-argument GetDataList; it carries
        /// the same table prefix.
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";
        #endregion

        /// <summary>
        /// Read once per process from DBConfig and shared by all instances.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;

        //parameter/配置参数
        SqlParameter[] parms = null;

        /// <summary>
        /// 新增记录
        /// </summary>
        public bool Insert(InClassInfo entity)
        {
            try
            {
                // Overwrites the parms field on each Insert or Update call; the other methods use
                // local arrays instead.
                parms = GetParameters(entity);
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_INSERT, parms);
                // True when at least one row was written; a database error does not return false
                // but reaches the catch below.
                return result > 0 ? true : false;
            }
            catch (Exception ex)
            {
                // Only the message text is carried over; the original exception is not attached as
                // the inner exception.
                throw new Exception(CODE_PATH + "InClass.Insert(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 删除一行
        /// </summary>
        public bool Delete(string class_Code)
        {
            try
            {
                SqlParameter[] prams = GetKeyParameter(class_Code);
                //Delete代码生成
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, prams);
                // False when no row has that code, e.g. deleting a code that is not stored.
                return result > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InClass.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新一行
        /// </summary>
        public bool Update(InClassInfo entity)
        {
            try
            {
                parms = GetParameters(entity);
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
                // False when no stored row has entity.Class_Code, because the WHERE clause matches
                // on that value.
                return result > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InClass.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 判断是否存在该Class_Code内容
        /// </summary>
        public bool ExistsByID(string class_Code)
        {
            bool result = false;
            try
            {
                //存在性判断代码生成
                SqlParameter[] prams = GetKeyParameter(class_Code);
                // Existence is decided by whether the first Read succeeds; the selected columns
                // themselves are not looked at.
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, prams);
                if (dr.Read())
                {
                    result = true;
                }
                dr.Close();
                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InClass.ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 判断是否存在该Class_Name内容
        /// </summary>
        public bool ExistsByName(string class_Name)
        {
            bool result = false;
            try
            {
                //存在性判断代码生成
                SqlParameter[] prams = {
					SQLHelper.MakeInParam("@Class_Name",SqlDbType.VarChar,class_Name)
				};

                // Matches Class_Name exactly as the database compares it; true if any row carries
                // that name, even when several do.
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, prams);
                if (dr.Read())
                {
                    result = true;
                }
                dr.Close();
                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InClass.ExistsByName(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 返回一个实体
        /// </summary>
        public InClassInfo GetEntity(string class_Code)
        {
            // Created before the lookup, so an unknown code returns an empty InClassInfo rather
            // than null.
            InClassInfo entity = new InClassInfo();
            try
            {
                SqlParameter[] prams = GetKeyParameter(class_Code);
                //实体读取代码生成
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, prams);
                if (dr.Read())
                {
                    // Every column is read as text; a NULL column becomes an empty string, because
                    // DBNull's ToString returns String.Empty.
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
                throw new Exception(CODE_PATH + "InClass.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 取得数据集
        /// <param name="sqlFilter">条件(例：Column_A=1 And Column_B like '%PRINENOR%')，不含“Where”</param>
        /// </summary>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // A null filter is treated as empty, which leaves the query without a WHERE clause.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            // The check runs on an upper-cased, trimmed copy, so "  where Is_Show='1'" is
            // rejected; any filter whose first three letters are AND is rejected too, including
            // one that starts with a column name beginning with those letters.
            if (sqlFilterUpper.StartsWith("WHERE"))
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            if (sqlFilterUpper.StartsWith("AND"))
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");

            // These validation errors are thrown outside the try, so they reach the caller without
            // the CODE_PATH prefix.
            string cmdText = SQL_GETLIST;

            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // With filter "Is_Show='1'" and orderBy "Class_Code" the text becomes "SELECT *
                // FROM <prefix>Gift_In_Class WHERE 1=1 AND Is_Show='1' ORDER BY Class_Code"; both
                // values are inserted as raw SQL text.
                cmdText = cmdText + " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                cmdText = cmdText + " ORDER BY " + orderBy;
            }

            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, cmdText);
                // Only the first result table is returned.
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InClass.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 取得数据集
        /// <param name="sqlFilter">条件(例：Column_A=1 And Column_B like '%PRINENOR%')，不含“Where”</param>
        /// </summary>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            if (sqlFilterUpper.StartsWith("AND"))
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");

            // The procedure receives the table name, the raw filter, Class_Code as the key column,
            // the order, and the page index and size; the filter is validated above exactly as in
            // the non-paged overload.
            SqlParameter[] prams = {
				SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix + "Gift_In_Class"),
				SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
				SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"Class_Code"),
                SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
                SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
				SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)
			};

            try
            {
                // Uses the ConnectionString member instead of DBConfig.ConnectionString, which the
                // non-paged overload uses.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, prams);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InClass.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 取得数据集数量
        /// <param name="sqlFilter">条件(例：Column_A=1 And Column_B like '%PRINENOR%')，不含“Where”</param>
        /// </summary>
        public int GetDataListCnt(string sqlFilter)
        {
            // Here the validation sits inside the try, so a rejected filter comes back wrapped
            // with the CODE_PATH prefix.
            try
            {
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                if (sqlFilterUpper.StartsWith("WHERE"))
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                if (sqlFilterUpper.StartsWith("AND"))
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");

                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    sqlFilter = "WHERE " + sqlFilter;
                }

                // With filter "Is_Show='1'" this gives "SELECT COUNT(*) FROM <prefix>Gift_In_Class
                // WHERE Is_Show='1'"; with no filter only a trailing space is added.
                string commandText = SQL_GETLIST_CNT + " " + sqlFilter;

                // COUNT(*) returns a SQL int, so the unboxing cast to int matches the scalar's
                // type.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, commandText);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InClass.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Parameter names match the placeholders in SQL_INSERT and SQL_UPDATE; all five columns
        /// are sent as VarChar, including the two Is_ flags.
        /// </summary>
        private SqlParameter[] GetParameters(InClassInfo entity)
        {
            SqlParameter[] prams = {
				SQLHelper.MakeInParam("@Class_Code",SqlDbType.VarChar,entity.Class_Code),
				SQLHelper.MakeInParam("@Class_Name",SqlDbType.VarChar,entity.Class_Name),
				SQLHelper.MakeInParam("@Is_SysDefine",SqlDbType.VarChar,entity.Is_SysDefine),
				SQLHelper.MakeInParam("@Is_Show",SqlDbType.VarChar,entity.Is_Show),
				SQLHelper.MakeInParam("@Input_Code",SqlDbType.VarChar,entity.Input_Code)
			};
            return prams;
        }

        private SqlParameter[] GetKeyParameter(string class_Code)
        {
            SqlParameter[] prams = {
				SQLHelper.MakeInParam("@Class_Code",SqlDbType.VarChar,class_Code)
			};
            return prams;
        }

    }
}
