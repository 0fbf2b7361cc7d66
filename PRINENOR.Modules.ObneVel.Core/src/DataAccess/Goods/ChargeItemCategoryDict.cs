/*
 * Reads and writes the ChargeItem_Category_Dict table, whose rows are keyed by Category_Code.
 * Single-row methods bind values through GetParameters or GetKeyParameter and run plain SQL on
 * DBConfig.ConnectionString. The list and count methods instead take caller-written filter and
 * sort text. The unpaged list and the count append that text to their SQL, while the paged list
 * passes it to the prefixed Pager201301 stored procedure on the inherited ConnectionString. Errors
 * raised while running SQL are rethrown as a new Exception whose message begins with the class
 * path and method name. Lookups report absence through a false result or an unfilled entity, never
 * through null.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core.Model.Goods;
using PRINENOR.Modules.ObneVel.Core.Config;

namespace PRINENOR.Modules.ObneVel.Core.DataAccess.Goods
{
    /// <summary>
    /// 数据访问类:ChargeItemCategoryDict
    /// </summary>
    public class ChargeItemCategoryDict:DAOBase
    {
        /// <summary>
        /// Start of every rethrown message; the method text after it repeats the class name.
        /// </summary>
        private const string CODE_PATH = "DAL.ChargeItemCategoryDict.";
        /// <summary>
        /// Filled by Insert, Update and UpdateStatus. The unpaged GetDataList passes whatever it
        /// last held to ExecuteDataset. ExistsByName and the paged GetDataList declare their own
        /// local array and leave this field alone.
        /// </summary>
        private SqlParameter[] parms;
        private static string Tb_Prefix = DBConfig.Tb_Prefix;

		#region SQL语句
		private string SQL_INSERT      = "INSERT INTO "+Tb_Prefix+"ChargeItem_Category_Dict(Category_Code,Category_Name,Is_SysDefine,Status)VALUES(@Category_Code,@Category_Name,@Is_SysDefine,@Status)";
		private string SQL_DELETE      = "DELETE FROM "+Tb_Prefix+"ChargeItem_Category_Dict WHERE Category_Code=@Category_Code";
		/// <summary>
		/// Category_Code is both the WHERE key and a SET target with the same value, so this
		/// statement never changes a category's code. It rewrites the other three columns of the
		/// row whose code the entity carries.
		/// </summary>
		private string SQL_UPDATE      = "UPDATE "+Tb_Prefix+"ChargeItem_Category_Dict SET Category_Code=@Category_Code,Category_Name=@Category_Name,Is_SysDefine=@Is_SysDefine,Status=@Status WHERE Category_Code=@Category_Code";
        private string SQL_UPDATE_STATUS = "UPDATE " + Tb_Prefix + "ChargeItem_Category_Dict SET Status=@Status WHERE Category_Code=@Category_Code";
		private string SQL_GETENTITY   = "SELECT * FROM "+Tb_Prefix+"ChargeItem_Category_Dict WHERE Category_Code=@Category_Code";
        /// <summary>
        /// Same text as SQL_GETENTITY; ExistsByID only checks whether a row comes back.
        /// </summary>
        private string SQL_EXISTS_BY_ID = "SELECT * FROM " + Tb_Prefix + "ChargeItem_Category_Dict WHERE Category_Code=@Category_Code";
        private string SQL_EXISTS_BY_NAME = "SELECT * FROM " + Tb_Prefix + "ChargeItem_Category_Dict WHERE Category_Name=@Category_Name";
		private string SQL_GETLIST     = "SELECT * FROM "+Tb_Prefix+"ChargeItem_Category_Dict";
		private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM "+Tb_Prefix+"ChargeItem_Category_Dict";
        /// <summary>
        /// Name of the paging stored procedure, prefixed like the tables; the paged GetDataList
        /// calls it with CommandType.StoredProcedure.
        /// </summary>
        private string PRO_GETLIST     = Tb_Prefix+"Pager201301";
		#endregion

		#region 构造函数
		public ChargeItemCategoryDict()
		{
		}
		#endregion

		#region 数据一览
        /// <summary>
        /// 增加一条数据
        /// </summary>
        public bool Insert(ChargeItemCategoryDictInfo entity)
        {
            try
            {
                //参数赋值
                parms = GetParameters(entity);
                // True only if the insert reported a row; database errors surface as the rethrown
                // exception instead.
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_INSERT, parms);
                return result > 0;
            }
            catch (Exception exp)
            {
                throw new Exception(CODE_PATH + "ChargeItemCategoryDict.Insert(...):" + exp.Message);
            }
        }

        /// <summary>
        /// 删除一条数据
        /// </summary>
        public bool Delete(string category_Code)
        {
            try
            {
                SqlParameter[] keyParms = GetKeyParameter(category_Code);
                // A code that matches nothing deletes nothing and gives false rather than an
                // error.
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, keyParms);
                return result > 0;
            }
            catch (Exception exp)
            {
                throw new Exception(CODE_PATH + "ChargeItemCategoryDict.Delete(...):" + exp.Message);
            }
        }

        /// <summary>
        /// 更新一条数据
        /// </summary>
        public bool Update(ChargeItemCategoryDictInfo entity)
        {
            try
            {
                //参数赋值
                parms = GetParameters(entity);
                // Matches on entity.Category_Code, so an entity whose code is not in the table
                // returns false and no row is created.
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
                return result > 0;
            }
            catch (Exception exp)
            {
                throw new Exception(CODE_PATH + "ChargeItemCategoryDict.Update(...):" + exp.Message);
            }
        }

        /// <summary>
        /// 更新一条数据
        /// </summary>
        public bool UpdateStatus(string key, string value)
        {
            try
            {
                // The order here need not follow the SQL text, because SqlClient binds
                // text-command parameters by name.
                parms = new SqlParameter[]
                {
                   SQLHelper.MakeInParam("@Status", SqlDbType.VarChar, value),
                   SQLHelper.MakeInParam("@Category_Code", SqlDbType.VarChar, key)
                };

                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE_STATUS, parms);
                return result > 0;
            }
            catch (Exception exp)
            {
                throw new Exception(CODE_PATH + "ChargeItemCategoryDict.UpdateStatus(...):" + exp.Message);
            }
        }

        /// <summary>
        /// 是否存在该记录
        /// </summary>
        public bool ExistsByID(string category_Code)
        {
            bool exists = false;
            try
            {
                SqlParameter[] keyParms = GetKeyParameter(category_Code);
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, keyParms);
                // Any returned row counts as existing; none of its columns are read.
                if (dr.Read())
                {
                    exists = true;
                }
                dr.Close();
                return exists;
            }
            catch (Exception exp)
            {
                throw new Exception(CODE_PATH + "ChargeItemCategoryDict.ExistsByID(...):" + exp.Message);
            }
        }

        /// <summary>
        /// 是否存在该记录
        /// </summary>
        public bool ExistsByName(string category_Name)
        {
            bool exists = false;
            try
            {
                // This local array shadows the shared parms field, so this call leaves that field
                // untouched.
                SqlParameter[] parms = new SqlParameter[]
                {
                   SQLHelper.MakeInParam("@Category_Name", SqlDbType.VarChar, category_Name)
                };

                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, parms);
                if (dr.Read())
                {
                    exists = true;
                }
                dr.Close();
                return exists;
            }
            catch(Exception exp)
            {
                throw new Exception(CODE_PATH + "ChargeItemCategoryDict.ExistsByName(...):" + exp.Message);
            }
        }

        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public ChargeItemCategoryDictInfo GetEntity(string category_Code)
        {
            // Created up front and returned even when no row matches. A missing code therefore
            // yields an entity with no fields read from the database, not null, and callers need
            // another check such as ExistsByID to tell the two cases apart.
            ChargeItemCategoryDictInfo entity = new ChargeItemCategoryDictInfo();
            try
            {
                SqlParameter[] keyParms = GetKeyParameter(category_Code);
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, keyParms);
                if (dr.Read())
                {
                    // Every column goes through ToString, so a database NULL becomes an empty
                    // string.
                    entity.Category_Code = dr["Category_Code"].ToString();
                    entity.Category_Name = dr["Category_Name"].ToString();
                    entity.Is_SysDefine = dr["Is_SysDefine"].ToString();
                    entity.Status = dr["Status"].ToString();
                }
                dr.Close();
                return entity;
            }
            catch(Exception exp)
            {
                throw new Exception(CODE_PATH + "ChargeItemCategoryDict.GetEntity(...):" + exp.Message);
            }
        }

		#endregion
		#region 数据列表

        /// <summary>
        /// 得到数据列表
        /// </summary>
        /// <param name="sqlFilter">过滤条件(注意:sql防注入)</param>
        /// <param name="orderBy">排序,如:orderBy="studentno desc,classid asc"</param>
        /// <returns>数据列表</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // A null filter is treated as empty. The checks run on a trimmed, upper-cased copy, so
            // a filter such as " where x=1" is rejected too. They sit outside the try, so their
            // message is not prefixed with CODE_PATH.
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

            string strSql = SQL_GETLIST;

            // The filter is appended verbatim after WHERE 1=1 AND. With sqlFilter Status='1' and
            // orderBy Category_Name, the text becomes SELECT * FROM the prefixed table, then WHERE
            // 1=1 AND Status='1' ORDER BY Category_Name.
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                //如果sqlFilter参数有值
                strSql = strSql + " WHERE 1=1 AND " + sqlFilter;
            }

            //排序
            if (!string.IsNullOrEmpty(orderBy))
            {
                strSql = strSql + " ORDER BY " + orderBy;
            }

            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString,CommandType.Text, strSql, parms);
                // Only the first table of the returned DataSet is handed back.
                return ds.Tables[0];
            }
            catch (Exception exp)
            {
                throw new Exception(CODE_PATH + "ChargeItemCategoryDict.GetDataList(...):" + exp.Message);
            }
        }

        /// <summary>
        /// 得到数据列表
        /// </summary>
        /// <param name="currPage">当前页数</param>
        /// <param name="pageSize">页面大小</param>
        /// <param name="sqlFilter">过滤条件(注意:sql防注入)</param>
        /// <param name="orderBy">排序,如:orderBy="studentno desc,classid asc"</param>
        /// <returns>数据列表</returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            // Same null handling and leading-keyword checks as the unpaged overload, and again
            // they run before the try.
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

            // Filter and sort text go to the procedure as parameters instead of being concatenated
            // here, with Category_Code named as the key field. This local array shadows the shared
            // parms field.
            SqlParameter[] parms = new SqlParameter[]
            {
               SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix+"ChargeItem_Category_Dict"),
               SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
               SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"Category_Code"),
               SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
               SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
               SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)
            };

            try
            {
                // Uses the inherited ConnectionString, not the DBConfig.ConnectionString that the
                // single-row methods use.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
                return ds.Tables[0];
            }
            catch (Exception exp)
            {
                throw new Exception(CODE_PATH + "ChargeItemCategoryDict.GetDataList(...):" + exp.Message);
            }
        }

        /// <summary>
        /// 得到数据列表
        /// </summary>
        /// <param name="sqlFilter">过滤条件(注意:sql防注入)</param>
        /// <returns></returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Here the keyword checks sit inside the try, so their message reaches the caller
                // wrapped with the CODE_PATH prefix, unlike in GetDataList.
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

                // Unlike GetDataList, no 1=1 is added. A filter of Status='1' gives SELECT
                // COUNT(*) FROM the prefixed table followed by WHERE Status='1'. An empty filter
                // leaves only a trailing space and counts every row.
                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    sqlFilter = "WHERE " + sqlFilter;
                }

                // No parameters are passed. COUNT(*) comes back as a boxed int, which the cast on
                // the return unboxes.
                string strSql = SQL_GETLIST_CNT + " " + sqlFilter;

                // 计算行数
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, strSql);
            }
            catch (Exception exp)
            {
                throw new Exception(CODE_PATH + "ChargeItemCategoryDict.GetDataListCnt(...):" + exp.Message);
            }
        }
		#endregion

        #region 构造SqlParameter参数
        /// <summary>
        /// 参数赋值
        /// </summary>
        private SqlParameter[] GetParameters(ChargeItemCategoryDictInfo entity)
        {
            // Names match the placeholders of both SQL_INSERT and SQL_UPDATE, so Insert and Update
            // share this builder. All four values are bound as VarChar.
            return new SqlParameter[]
                  {
                    SQLHelper.MakeInParam("@Category_Code",SqlDbType.VarChar,entity.Category_Code),
                    SQLHelper.MakeInParam("@Category_Name",SqlDbType.VarChar,entity.Category_Name),
                    SQLHelper.MakeInParam("@Is_SysDefine",SqlDbType.VarChar,entity.Is_SysDefine),
                    SQLHelper.MakeInParam("@Status",SqlDbType.VarChar,entity.Status)
                  };
        }

        /// <summary>
        /// 参数赋值
        /// </summary>
        private SqlParameter[] GetKeyParameter(string category_Code)
        {
             // The single @Category_Code parameter used by Delete, ExistsByID and GetEntity.
             return new SqlParameter[]
                  {
                      SQLHelper.MakeInParam("@Category_Code",SqlDbType.VarChar,category_Code)
                  };
        }
        #endregion
    }
}
