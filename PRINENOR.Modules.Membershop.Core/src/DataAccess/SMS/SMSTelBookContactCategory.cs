/*
 * Stores and queries contact categories in the prefixed SMS_TelBookContactCategories table. Each
 * category is identified by a string Category_Code and carries a name, a system-defined flag, a
 * shop code and a status. Insert and Update map an SMSTelBookContactCategoryInfo to five
 * parameters through GetParameters, Delete, ExistsByID and GetEntity use the key parameter from
 * GetKeyParameter, and UpdateStatus changes only the status column. The list and count methods
 * splice a caller's filter and ordering into SQL, or hand them to the paging stored procedure,
 * after refusing filters that start with WHERE or AND. Database failures surface as a plain
 * Exception whose message begins with CODE_PATH and the method name.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Modules.Membershop.Core.Models;
using PRINENOR.Modules.Membershop.Core.Models.SMS;

namespace PRINENOR.Modules.Membershop.Core.DataAccess.SMS
{
    /// <summary>
    /// 手机短信通讯录类型(SMSTelBookContactCategory)数据访问对象类 
    /// </summary>
    public class SMSTelBookContactCategory : DAOBase
    {
        #region 构造函数

        /// <summary>
        /// Empty: the SQL text fields below are instance initializers that read the static
        /// Tb_Prefix, which is set before the first instance is built.
        /// </summary>
        public SMSTelBookContactCategory()
        {
        }

        #endregion

        /// <summary>
        /// 日志记录本类中方法操作路径的前缀。
        /// </summary>
        private const string CODE_PATH = "DAL.SMSTelBookContactCategory.";

        /// <summary>
        /// 参数数组
        /// </summary>
        private SqlParameter[] parms;

        //--------------------------------------------------
        #region 公共方法
        /// <summary>
        /// 插入指定的实体对象。
        /// </summary>
        /// <param name="entity">实体对象</param>
        public Boolean Insert(SMSTelBookContactCategoryInfo entity)
        {
            // Unlike in the contact table, the key comes from the caller. Category_Code is one of
            // the five inserted columns, so the entity must carry its code before insert, and
            // ExistsByID can be used first to see whether a code is already taken.
            try
            {
                //参数
                parms = GetParameters(entity);

                //执行
                int rows = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_INSERT, parms);

                //结果
                return rows > 0 ? true : false;
            }
            catch (Exception ex)
            {
                // The rethrown message reads
                // 'DAL.SMSTelBookContactCategory.SMSTelBookContactCategory.Insert(...):' followed
                // by the original message; the original exception object is not attached.
                throw new Exception(CODE_PATH + "SMSTelBookContactCategory.Insert(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 删除指定编号的实体对象。
        /// </summary>
        /// <param name="category_Code">类型编码</param>
        public Boolean Delete(string category_Code)
        {
            // This statement deletes from the category table only; contact rows holding the same
            // Category_Code are not touched by it. Returns false when no row has the code.
            try
            {
                //参数
                SqlParameter[] parms = GetKeyParameter(category_Code);
                // The local parms hides the class field of the same name, so Delete leaves that
                // field as the last Insert, Update or UpdateStatus set it.
                int rows = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);

                //结果
                return rows > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTelBookContactCategory.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新指定的实体对象。
        /// </summary>
        /// <param name="entity">实体对象</param>
        public Boolean Update(SMSTelBookContactCategoryInfo entity)
        {
            // The same parameter feeds both SET Category_Code and WHERE Category_Code, so the code
            // is written back as itself. This update can never move a category to a different
            // code; a new code only arrives through Insert.
            try
            {
                parms = GetParameters(entity);
                int rows = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);

                // False when no row has the entity's code, which is how a caller learns the
                // category is missing.
                return rows > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTelBookContactCategory.Update(...):" + ex.Message);
            }
        }




        /// <summary>
        /// 更新指定的实体对象状态
        /// </summary>
        /// <param name="key">类型编码</param>
        /// <param name="value">属性值</param>
        public Boolean UpdateStatus(string key, string value)
        {
            // Sets only Status for one code and leaves the other columns as they are, so the
            // status can change without loading the entity first. Both values are bound as
            // VarChar, with key matched against Category_Code.
            try
            {
                //参数
                parms = new SqlParameter[] {
				    SQLHelper.MakeInParam("@Status", SqlDbType.VarChar, value),
				    SQLHelper.MakeInParam("@Category_Code", SqlDbType.VarChar, key)
    			};
                //执行
                int rows = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE_STATUS, parms);
                //结果
                return rows > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTelBookContactCategory.UpdateStatus(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 判断是否存在类型编码
        /// </summary>
        /// <param name="category_Code">类型编码</param>
        public Boolean ExistsByID(string category_Code)
        {
            // Exact match on Category_Code. Only the reader's first row is asked for, and its
            // presence makes the result true.
            bool result = false;
            try
            {
                SqlParameter[] parms = GetKeyParameter(category_Code);
                SqlDataReader rdr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms);
                if (rdr.Read())
                {
                    result = true;
                }
                // Closed right after the single Read, before the boolean is returned.
                rdr.Close();

                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTelBookContactCategory.ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 判断是否存在类型名称
        /// </summary>
        /// <param name="category_Name">类型名称</param>
        public Boolean ExistsByName(string category_Name)
        {
            // SQL_EXISTS_BY_NAME filters on Category_Name alone, so the name is looked for across
            // all shops; two shops using the same name both get true.
            bool result = false;
            try
            {
                // Built inline because GetKeyParameter only makes @Category_Code, while this query
                // needs @Category_Name.
                SqlParameter[] parms = new SqlParameter[] { 
				    SQLHelper.MakeInParam("@Category_Name", SqlDbType.VarChar, category_Name)
				};
                SqlDataReader rdr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, parms);
                if (rdr.Read())
                {
                    result = true;
                }
                rdr.Close();

                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTelBookContactCategory.ExistsByName(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 按指定编号返回一个实体对象。
        /// </summary>
        /// <param name="category_Code">类型编码</param>
        public SMSTelBookContactCategoryInfo GetEntity(string category_Code)
        {
            // When no row matches, the blank object created here is returned instead of null, so
            // callers must compare its fields to detect a miss.
            SMSTelBookContactCategoryInfo entity = new SMSTelBookContactCategoryInfo();
            try
            {
                SqlParameter[] parms = GetKeyParameter(category_Code);

                SqlDataReader rdr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
                if (rdr.Read())
                {
                    // All five columns go through Convert.ToString, which turns a database NULL
                    // into an empty string, so none of these assignments throws on NULL.
                    entity.Category_Code = Convert.ToString(rdr["Category_Code"]);
                    entity.Category_Name = Convert.ToString(rdr["Category_Name"]);
                    entity.Is_SysDefine = Convert.ToString(rdr["Is_SysDefine"]);
                    entity.Shop_Code = Convert.ToString(rdr["Shop_Code"]);
                    entity.Status = Convert.ToString(rdr["Status"]);
                }
                rdr.Close();
                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTelBookContactCategory.GetEntity(...):" + ex.Message);
            }
        }





        /// <summary>
        /// 按查询条件,排序返回数据列表。
        /// </summary>
        /// <param name="sqlFilter">SQL查询的条件</param>
        /// <param name="orderBy">排序方式</param>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // Null becomes empty first. The check copy is upper-cased and trimmed, so " And
            // Status=1" is rejected too, but the original text, spaces and case included, is what
            // gets appended.
            sqlFilter = sqlFilter == null ? String.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                // Thrown outside the try, so this message reaches the caller as is, without
                // CODE_PATH.
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            // For sqlFilter "Shop_Code='S1'" and orderBy "Category_Name" the query becomes SELECT
            // * FROM <prefix>SMS_TelBookContactCategories WHERE 1=1 AND Shop_Code='S1' ORDER BY
            // Category_Name. With both empty it is a bare SELECT of every category.
            string sql = SQL_GETLIST;
            if (!String.IsNullOrEmpty(sqlFilter))
            {
                sql += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!String.IsNullOrEmpty(orderBy))
            {
                sql += " ORDER BY " + orderBy;
            }

            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql);
                // The statement runs with no parameters, and only the first result table is handed
                // back.
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTelBookContactCategory.GetDataList(...):" + ex.Message);
            }
        }





        /// <summary>
        /// 按指定条件返回分页数据列表 (存储过程)。
        /// </summary>
        /// <param name="currPage">当前页索引</param>
        /// <param name="pageSize">每页大小</param>
        /// <param name="sqlFilter">查询的条件</param>
        /// <param name="orderBy">排序方式</param>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            // Shares the unpaged overload's filter rules, but the filter text is passed to the
            // stored procedure rather than turned into a WHERE clause here.
            sqlFilter = sqlFilter == null ? String.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            // Category_Code is given to the pager as the key column, matching this table's string
            // key; the contact and template classes pass RID instead.
            SqlParameter[] parms = new SqlParameter[] {
				SQLHelper.MakeInParam("@TableName", SqlDbType.VarChar, Tb_Prefix + "SMS_TelBookContactCategories"),
				SQLHelper.MakeInParam("@SqlFilter", SqlDbType.VarChar, sqlFilter),
				SQLHelper.MakeInParam("@KeyFieldName",  SqlDbType.VarChar, "Category_Code"),
				SQLHelper.MakeInParam("@OrderBy", SqlDbType.VarChar, orderBy),
				SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int, currPage),
				SQLHelper.MakeInParam("@PageSize", SqlDbType.Int, pageSize)
				};

            try
            {
                // Runs PRO_GETLIST as a stored procedure on the inherited ConnectionString, unlike
                // the DBConfig.ConnectionString used by the other methods in this class.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTelBookContactCategory.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 返回数据记录数(不使用存储过程)。
        /// </summary>
        /// <param name="sqlFilter">查询的条件</param>
        public int GetDataListCnt(string sqlFilter)
        {
            // All validation sits inside the try here. A filter starting with WHERE or AND
            // therefore comes back wrapped with the
            // 'DAL.SMSTelBookContactCategory.SMSTelBookContactCategory.GetDataListCnt(...):'
            // prefix.
            try
            {
                sqlFilter = sqlFilter == null ? String.Empty : sqlFilter;
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                if (sqlFilterUpper.StartsWith("WHERE"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                }
                if (sqlFilterUpper.StartsWith("AND"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                }
                if (!String.IsNullOrEmpty(sqlFilter))
                {
                    // Adds a plain WHERE without the "1=1 AND" used by GetDataList. For example,
                    // "Status='1'" gives SELECT COUNT(*) FROM <prefix>SMS_TelBookContactCategories
                    // WHERE Status='1', and an empty filter counts the whole table.
                    sqlFilter = "WHERE " + sqlFilter;
                }

                string sql = SQL_GETLIST_CNT + " " + sqlFilter;

                // SQL Server returns COUNT(*) as an int, so the boxed scalar unboxes directly with
                // this cast.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sql);

            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSTelBookContactCategory.GetDataListCnt(...):" + ex.Message);
            }
        }


        #endregion

        #region 自定义内部方法

        /// <summary>
        /// 获取用户参数数组。
        /// </summary>
        private SqlParameter[] GetParameters(SMSTelBookContactCategoryInfo entity)
        {
            // The five parameter names match the placeholders in SQL_INSERT and SQL_UPDATE.
            // Category_Code is both data and key, so the same entry also serves the update's
            // WHERE.
            SqlParameter[] parms = new SqlParameter[] {
				SQLHelper.MakeInParam("@Category_Code", SqlDbType.VarChar, entity.Category_Code),
				SQLHelper.MakeInParam("@Category_Name", SqlDbType.VarChar, entity.Category_Name),
				SQLHelper.MakeInParam("@Is_SysDefine", SqlDbType.VarChar, entity.Is_SysDefine),
				SQLHelper.MakeInParam("@Shop_Code", SqlDbType.VarChar, entity.Shop_Code),
				SQLHelper.MakeInParam("@Status", SqlDbType.VarChar, entity.Status)
				};

            return parms;
        }


        /// <summary>
        /// 获取参数数组。
        /// </summary>
        /// <param name="category_Code">类型编码</param>
        private SqlParameter[] GetKeyParameter(string category_Code)
        {
            // Single-parameter array for the statements keyed on Category_Code=@Category_Code:
            // delete, existence check and entity fetch.
            SqlParameter[] parms = new SqlParameter[] {
				SQLHelper.MakeInParam("@Category_Code", SqlDbType.VarChar, category_Code)
				};

            return parms;
        }


        #endregion

        #region 属性

        /// <summary>
        /// Captured once per type from DBConfig, so the table and procedure names below keep the
        /// prefix in force when the class was first used.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;

        private string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "SMS_TelBookContactCategories(Category_Code,Category_Name,Is_SysDefine,Shop_Code,Status)VALUES(@Category_Code,@Category_Name,@Is_SysDefine,@Shop_Code,@Status)";
        private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "SMS_TelBookContactCategories WHERE Category_Code=@Category_Code";
        /// <summary>
        /// Category_Code appears in both SET and WHERE with the same parameter, which is why Update
        /// keeps a category's code unchanged.
        /// </summary>
        private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "SMS_TelBookContactCategories SET Category_Code=@Category_Code,Category_Name=@Category_Name,Is_SysDefine=@Is_SysDefine,Shop_Code=@Shop_Code,Status=@Status WHERE Category_Code=@Category_Code";
        private string SQL_UPDATE_STATUS = "UPDATE " + Tb_Prefix + "SMS_TelBookContactCategories SET Status=@Status WHERE Category_Code=@Category_Code";
        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "SMS_TelBookContactCategories WHERE Category_Code=@Category_Code";
        /// <summary>
        /// Same text as SQL_GETENTITY; ExistsByID only looks for a first row.
        /// </summary>
        private string SQL_EXISTS_BY_ID = "SELECT * FROM " + Tb_Prefix + "SMS_TelBookContactCategories WHERE Category_Code=@Category_Code";
        private string SQL_EXISTS_BY_NAME = "SELECT * FROM " + Tb_Prefix + "SMS_TelBookContactCategories WHERE Category_Name=@Category_Name";
        private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "SMS_TelBookContactCategories";
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "SMS_TelBookContactCategories";

        /// <summary>
        /// Same paging procedure as the other classes here; the table and key column are supplied
        /// through its parameters.
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";

        #endregion
    }
}
