/*
 * Reads and writes rows of the prefixed Gift_Out_Class_Dict table through SQLHelper, with
 * Class_Code as the key. Each SQL text is built once per instance from the static table prefix.
 * Write methods turn an OutClassInfo into parameters with GetParameters, and key lookups use
 * GetKeyParameter, so parameter names must match the SQL placeholders exactly. The list and count
 * methods instead append filter and sort text written by the caller to the query, or hand that
 * text to the paging stored procedure. Every public method rewraps a failure in a new Exception
 * whose message is CODE_PATH, then the method name, then the original message.
 */
using System;
using System.Web;
using System.Data;
using PRINENOR.Modules.ObneVel.Core.Config;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core.Model.Gift;

namespace PRINENOR.Modules.ObneVel.Core.DataAccess.Gift
{
    /// <summary>
    /// 类型字典数据访问类。
    /// </summary>
	public class OutClass: DAOBase
    {
        /// <summary>
        /// Prefix for exception messages; joined with the method name it gives text such as
        /// DAL.OutClass.OutClass.Insert(...): followed by the original message.
        /// </summary>
        private const string CODE_PATH = "DAL.OutClass.";
        /// <summary>
        /// Static, so it is set from DBConfig before any instance field below is built from it;
        /// every table name and the procedure name begin with it.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;
        private SqlParameter[] parms;

        #region SQL语句
        /// <summary>
        /// 插入数据，AddParameter方法添加的参数。
        /// </summary> 
        private string SQL_INSERT = "INSERT INTO " +
			Tb_Prefix+ @"Gift_Out_Class_Dict(Class_Code,Class_Name,Is_SysDefine,Is_Show,Input_Code)VALUES(@Class_Code,@Class_Name,@Is_SysDefine,@Is_Show,@Input_Code)";

        /// <summary>
        /// 删除数据，AddParameter方法添加的参数。
        /// </summary>
        private string SQL_DELETE = "DELETE FROM "+
			Tb_Prefix+ @"Gift_Out_Class_Dict WHERE Class_Code=@Class_Code";

        /// <summary>
        /// 更新数据，AddParameter方法添加的参数。
        /// </summary>
        private string SQL_UPDATE = "UPDATE "+
			Tb_Prefix+ @"Gift_Out_Class_Dict SET Class_Code=@Class_Code,Class_Name=@Class_Name,Is_SysDefine=@Is_SysDefine,Is_Show=@Is_Show,Input_Code=@Input_Code WHERE Class_Code=@Class_Code";

        /// <summary>
        /// 获取实体对像，SqlParameter[]参数。
        /// </summary>
        private string SQL_GETENTITY = "SELECT * FROM "+
			Tb_Prefix+ @"Gift_Out_Class_Dict WHERE Class_Code=@Class_Code";

        /// <summary>
        /// 检查是否存在，SqlParameter[]参数。
        /// </summary>
        private string SQL_EXISTS_BY_ID = "SELECT * FROM " +
            Tb_Prefix + @"Gift_Out_Class_Dict WHERE Class_Code=@Class_Code";

        /// <summary>
        /// 检查名称是否存在，SqlParameter[]参数。
        /// </summary>
        private string SQL_EXISTS_BY_NAME = "SELECT * FROM " +
            Tb_Prefix + @"Gift_Out_Class_Dict WHERE Class_Name=@Class_Name";

        /// <summary>
        /// 获取记录列表，SqlParameter[]参数。
        /// </summary>
        private string SQL_GETLIST = "SELECT * FROM " +
            Tb_Prefix + @"Gift_Out_Class_Dict";

        /// <summary>
        /// 获取数据的行数，SqlParameter[]参数。
        /// </summary>
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " +
            Tb_Prefix + @"Gift_Out_Class_Dict";

        /// <summary>
        /// 执行存储过程参数。
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";
        #endregion

        #region 公用方法
        /// <summary>
        /// 添加一条记录。
        /// </summary>
        /// <param name="entity">实体类</param>
        /// <returns>成功返回true,否则返回false。</returns>
        public bool Insert(OutClassInfo entity)
        {
            // Sends all five columns from the entity. True means at least one row was inserted; a
            // database error, such as a duplicate key if the table has one, comes back as a
            // rewrapped exception rather than as false.
            try 
            {
				parms=GetParameters(entity);
				int result = SQLHelper.ExecuteNonQuery( DBConfig.ConnectionString, CommandType.Text, SQL_INSERT, parms);
				return result > 0 ? true : false;
            } 
            catch (Exception ex) 
            {
                // The new exception carries only the text: the original exception object and its
                // stack trace are not attached.
                throw new Exception(CODE_PATH+"OutClass.Insert(...):"+ex.Message);
            }
        }

        /// <summary>
        /// 删除一条记录。
        /// </summary>
        /// <param name="class_Code">Class_Code</param>
        /// <returns>成功返回true,否则返回false。</returns>
        public bool Delete(string class_Code)
        {
            // Removes the row whose Class_Code matches; an unknown code deletes 0 rows and returns
            // false.
            try 
            {
				SqlParameter[] param = GetKeyParameter(class_Code);
				int result = SQLHelper.ExecuteNonQuery( DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, param);
				return result > 0 ? true : false;
            } 
            catch (Exception ex) 
            {
                throw new Exception(CODE_PATH+"OutClass.Delete(...):"+ex.Message);
            }
        }

        /// <summary>
        /// 更新一条记录。
        /// </summary>
        /// <param name="entity">实体类</param>
        /// <returns>成功返回true,否则返回false。</returns>
        public bool Update(OutClassInfo entity)
        {
            // The SET list and the WHERE clause both use @Class_Code, so the row is found by the
            // entity's code and that same code is written back; a different code cannot be
            // assigned through this method. An unknown code updates 0 rows and returns false.
            try 
            {
				parms=GetParameters(entity);
				int result = SQLHelper.ExecuteNonQuery( DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
				return result > 0 ? true : false;
            } 
            catch (Exception ex) 
            {
                throw new Exception(CODE_PATH+"OutClass.Update(...):"+ex.Message);
            }
        }

        /// <summary>
        /// 检查是否存在。
        /// </summary>
        /// <param name="class_Code">Class_Code</param>
        /// <returns>成功返回true,否则返回false。</returns>
        public bool ExistsByID(string class_Code)
        {
            // True as soon as one matching row can be read; the row's contents are not examined.
            bool exists = false;
            try
            {
				SqlParameter[] parms = GetKeyParameter(class_Code);
				SqlDataReader reader = SQLHelper.ExecuteReader( DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID,parms);
                if (reader.Read()) 
                {
                    exists = true;
                }
                reader.Close();
                return exists;
			}
            catch (Exception ex) 
            {
                throw new Exception(CODE_PATH+"OutClass.ExistsByID(...):"+ex.Message);
            }
        }

        /// <summary>
        /// 检查记录是否存在。
        /// </summary>
        /// <param name="class_Name">记录的名称。</param>
		/// <returns>成功返回true,否则返回false。</returns>
        public bool ExistsByName(string class_Name)
        {
            bool exists = false;
            try
            {
                // Matches Class_Name with plain equality, so whether case differences count
                // follows the column's collation.
                SqlParameter[] parms = new SqlParameter[] { 
                    SQLHelper.MakeInParam("@Class_Name", SqlDbType.VarChar, class_Name)
                };
                SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, parms);
                if (reader.Read())
                {
                    exists = true;
                }
                reader.Close();
                return exists;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutClass.ExistsByName(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取实体对像。
        /// </summary>
        /// <param name="class_Code">Class_Code</param>
        /// <returns>执行成功返回对象实体,否则返回一个空对象。</returns>
        public OutClassInfo GetEntity(string class_Code)
        {
            // Created before the query so that, when no row matches, the caller still gets an
            // object with OutClassInfo's default values instead of null.
            OutClassInfo entity = new OutClassInfo();
            try
            {
				SqlParameter[] parms = GetKeyParameter(class_Code);
				SqlDataReader reader = SQLHelper.ExecuteReader( DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY,parms);
                if(reader.Read()) 
                {
					// ToString turns a database NULL into an empty string, so for a found row each
					// of these string fields is set and never null.
					entity.Class_Code= reader["Class_Code"].ToString();
					entity.Class_Name= reader["Class_Name"].ToString();
					entity.Is_SysDefine= reader["Is_SysDefine"].ToString();
					entity.Is_Show= reader["Is_Show"].ToString();
					entity.Input_Code= reader["Input_Code"].ToString();
                }
                reader.Close();
                return entity;
            } 
            catch (Exception ex) 
            {
                throw new Exception(CODE_PATH+"OutClass.GetEntity(...):"+ex.Message);
            }
        }

        /// <summary>
        /// 返回数据集。
        /// </summary>
        /// <param name="sqlFilter">SQL过虑条件，如：NTS_Code like 'NTS_%'</param>
        /// <param name="orderBy">排序方式，如：NTS_Code DESC,NTS_Name</param>
        /// <returns>执行成功返回一个带有数据的DataTable对象,否则返回一个空的DataTable对象。</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // A null filter is treated as empty, which means no WHERE clause is added.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            // The filter is appended after WHERE 1=1 AND, so text starting with WHERE or AND would
            // give invalid SQL. The test runs on a trimmed, upper-cased copy, so 'where x' and '
            // And x' are both rejected. These checks sit before the try, so their messages carry
            // no CODE_PATH prefix.
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
			// Example: filter Is_Show='1' and orderBy Class_Name give SELECT * FROM
			// <prefix>Gift_Out_Class_Dict WHERE 1=1 AND Is_Show='1' ORDER BY Class_Name. ORDER BY
			// is added here, so orderBy holds only the column list.
			string strSql=	SQL_GETLIST;
			if(!string.IsNullOrEmpty(sqlFilter)) {
				strSql+=" WHERE 1=1 AND "+ sqlFilter;
			}
			if(!string.IsNullOrEmpty(orderBy)) {
				strSql+=" ORDER BY "+orderBy;
			}
			
            try 
            {
				DataSet ds = SQLHelper.ExecuteDataset( DBConfig.ConnectionString, CommandType.Text, strSql,parms);
				return ds.Tables[0];
            } 
            catch (Exception ex) 
            {
                throw new Exception(CODE_PATH+"OutClass.GetDataList(...):"+ex.Message);
            }
        }
        #endregion

        #region 公用方法
        /// <summary>
        /// 返回数据集。
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">每页显示的行数。</param>
        /// <param name="sqlFilter">SQL过虑条件，如：NTS_Code like 'NTS_%'</param>
        /// <param name="orderBy">排序方式，如：NTS_Code DESC,NTS_Name</param>
        /// <returns>执行成功返回一个带有数据的DataTable对象,否则返回一个空的DataTable对象。</returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            // Same filter rules as the unpaged overload. Here the filter and sort text go to the
            // paging procedure as parameter values, along with the table name and Class_Code as
            // its key field; how they are applied is up to that procedure.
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

            SqlParameter[] parms = new SqlParameter[]{
                SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix+"Gift_Out_Class_Dict"),
                SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
                SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"Class_Code"),
                SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
                SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
                SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)
            };
            try
            {
                // Runs as a stored procedure on the ConnectionString member, not on
                // DBConfig.ConnectionString as the other methods do.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
                return ds.Tables[0];
            }
            catch (Exception ex) 
            {
                throw new Exception(CODE_PATH+"OutClass.GetDataList(...):"+ex.Message);
            }
        }
        #endregion

        #region 公用方法
        /// <summary>
        /// 获取数据的行数。
        /// </summary>
        /// <param name="sqlFilter">SQL过虑条件，如：NTS_Code like 'NTS_%'</param>
        /// <returns>执行成功返回一个整型,否则返回0。</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try 
            {
                // Here the validation sits inside the try, so these messages come back prefixed
                // with CODE_PATH, unlike in GetDataList.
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
                    // This query gets a bare WHERE: Is_Show='1' gives SELECT COUNT(*) FROM
                    // <prefix>Gift_Out_Class_Dict WHERE Is_Show='1'. An empty filter leaves only a
                    // trailing space and counts all rows.
                    sqlFilter = "WHERE " + sqlFilter;
                }
                string sqlCmd = SQL_GETLIST_CNT + " " + sqlFilter;
                // COUNT(*) returns a SQL int, so the boxed result unboxes directly with this cast.
                return (int) SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sqlCmd);
            } 
            catch (Exception ex) 
            {
                throw new Exception(CODE_PATH+"OutClass.GetDataListCnt(...):"+ex.Message);
            }
        }
        #endregion

        #region 公用方法
        /// <summary>
        /// 获取SqlParameter数组。
        /// </summary>
        /// <param name="entity">实体对象</param>
        /// <returns>返回SqlParameter数组。</returns>
        private SqlParameter[] GetParameters(OutClassInfo entity)
        {
            // Names must match the @ placeholders in SQL_INSERT and SQL_UPDATE; all five are sent
            // as VarChar, the Is_ flags included.
            SqlParameter[] parms = new SqlParameter[] { 
				SQLHelper.MakeInParam("@Class_Code",SqlDbType.VarChar,entity.Class_Code),
				SQLHelper.MakeInParam("@Class_Name",SqlDbType.VarChar,entity.Class_Name),
				SQLHelper.MakeInParam("@Is_SysDefine",SqlDbType.VarChar,entity.Is_SysDefine),
				SQLHelper.MakeInParam("@Is_Show",SqlDbType.VarChar,entity.Is_Show),
				SQLHelper.MakeInParam("@Input_Code",SqlDbType.VarChar,entity.Input_Code)
				
            };
            return parms;
        }

        /// <summary>
        /// 获取SqlParameter数组。
        /// </summary>
        /// <param name="class_Code">Class_Code</param>
        /// <returns>返回SqlParameters数组。</returns>
        private SqlParameter[] GetKeyParameter(string class_Code)
        {
			// Shared by Delete, ExistsByID and GetEntity, whose SQL all filter on @Class_Code.
			SqlParameter[] parms = new SqlParameter[] { 
				SQLHelper.MakeInParam("@Class_Code",SqlDbType.VarChar,class_Code)
				
            };
            return parms;
        }
        #endregion
    }
}
