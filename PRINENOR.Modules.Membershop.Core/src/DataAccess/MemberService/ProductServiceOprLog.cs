/*
 * Reads and writes rows of the Member_ProductService_OprLogs table, whose name is prefixed by
 * DBConfig.Tb_Prefix, for ProductServiceOprLogInfo entities. Each public method binds an entity or
 * key through GetParameters or GetKeyParameter and runs one of the prebuilt SQL strings through
 * SQLHelper. It then turns the result into a bool, an entity, a DataTable or a count. Insert runs
 * inside the caller's SqlTransaction, while every other method works from a connection string.
 * List and count methods take a raw SQL filter fragment, which is either concatenated into the
 * statement or passed to the paging stored procedure. Any failure is rethrown as a plain Exception
 * whose message starts with CODE_PATH and the method name.
 */
#region using...
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Modules.Membershop.Core.Models;
using PRINENOR.Modules.Membershop.Core.Models.MemberService;

#endregion

namespace PRINENOR.Modules.Membershop.Core.DataAccess.MemberService
{
    /// <summary>
	/// 容器会员卡操作日志数据保存
	/// </summary>
    public class ProductServiceOprLog : DAOBase
    {
        /// <summary>
        /// Prefix for every wrapped exception message, so a message reads
        /// DAL.ProductServiceOprLog.ProductServiceOprLog.Insert(...): followed by the original
        /// text.
        /// </summary>
        private const string CODE_PATH = "DAL.ProductServiceOprLog.";

        private string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "Member_ProductService_OprLogs(" +
            "[ProductService_ID],[Operator_Code],[Operator_Name],[Opr_Desc],[Opr_IP],[Opr_Date],[Operator_Shop_Code],[Operator_Shop_Name])" +
            "VALUES(" +
            "@ProductService_ID,@Operator_Code,@Operator_Name,@Opr_Desc,@Opr_IP,@Opr_Date,@Operator_Shop_Code,@Operator_Shop_Name)";

        private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "Member_ProductService_OprLogs  " +
            "WHERE [RID]=@RID";

        /// <summary>
        /// Keyed on the entity's RID, so Update only changes a row whose RID the caller already
        /// holds, for example one read through GetEntity.
        /// </summary>
        private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "Member_ProductService_OprLogs  " +
            "SET [RID]=@RID,[ProductService_ID]=@ProductService_ID,[Operator_Code]=@Operator_Code,[Operator_Name]=@Operator_Name," +
            "[Opr_Desc]=@Opr_Desc,[Opr_IP]=@Opr_IP,[Opr_Date]=@Opr_Date,[Operator_Shop_Code]=@Operator_Shop_Code,[Operator_Shop_Name]=@Operator_Shop_Name " +
            "WHERE [RID]=@RID";

        /// <summary>
        /// Returns every column so GetEntity can map each field by name.
        /// </summary>
        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "Member_ProductService_OprLogs  " +
            "WHERE [RID]=@RID";

        /// <summary>
        /// Same text as SQL_GETENTITY; ExistsByID only checks whether a first row comes back.
        /// </summary>
        private string SQL_EXISTS_BY_ID = "SELECT * FROM " + Tb_Prefix + "Member_ProductService_OprLogs  " +
            "WHERE [RID]=@RID";

        /// <summary>
        /// Matches Operator_Name exactly as bound by ExistsByName, so any number of matching rows
        /// still gives true.
        /// </summary>
        private string SQL_EXISTS_BY_NAME = "SELECT * FROM " + Tb_Prefix + "Member_ProductService_OprLogs  " +
            "WHERE [Operator_Name]=@Operator_Name";

        /// <summary>
        /// Ends with a space so GetDataList can append WHERE and ORDER BY clauses directly.
        /// </summary>
        private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "Member_ProductService_OprLogs ";

        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "Member_ProductService_OprLogs ";

        /// <summary>
        /// Name of the paging stored procedure used by the four-argument GetDataList, also carrying
        /// the table prefix.
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";

        /// <summary>
        /// Holds the last parameter array built by Update; the other methods use local arrays
        /// instead.
        /// </summary>
        private SqlParameter[] parms;
        /// <summary>
        /// Static, so it is set during type initialisation, before any instance field initialiser
        /// above concatenates it into the SQL strings.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;

        #region 方法...

        #region 增
        /// <summary>
        /// 在事务中新增一条操作日志记录
        /// </summary>
        public bool Insert(ProductServiceOprLogInfo entity, SqlTransaction trans)
        {
            try
            {
                // Commit or rollback is left to whoever owns trans; this method only reports
                // whether at least one row was inserted.
                int result = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, this.SQL_INSERT, this.GetParameters(entity));
                return result > 0;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ProductServiceOprLog.Insert(...):" + ex.Message);
            }
        }
        #endregion
        #region 删
        /// <summary>
		/// 删除现存的一条容器会员卡操作日志记录
		/// </summary>
		/// <param name="rID">主键编号</param>
		/// <returns>不含任何含义的返回值</returns>
        public bool Delete(int rID)
        {
            try
            {
                SqlParameter[] parms = this.GetKeyParameter(rID);
                // Returns false when no row has the given RID and true when one was removed.
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, this.SQL_DELETE, parms);
                return result > 0;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ProductServiceOprLog.Delete(...):" + ex.Message);
            }
        }
        #endregion
        #region 改
        /// <summary>
		/// 更新现存的一条容器会员卡操作日志记录
		/// </summary>
		/// <returns>不含任何含义的返回值</returns>
        public bool Update(ProductServiceOprLogInfo entity)
        {
            try
            {
                // Every column, including RID, is bound from the entity.
                this.parms = this.GetParameters(entity);
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, this.SQL_UPDATE, this.parms);
                return rowsAffected > 0;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ProductServiceOprLog.Update(...):" + ex.Message);
            }
        }
        #endregion
        #region 判断是否存在
        /// <summary>
		/// 判断是否存在主键编号为rID容器会员卡操作日志记录
		/// </summary>
		/// <param name="rID">主键编号</param>
		/// <returns>存在返回True，不存在返回False</returns>
        public bool ExistsByID(int rID)
        {
            bool result = false;
            try
            {
                SqlParameter[] parms = this.GetKeyParameter(rID);
                SqlDataReader rdr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, this.SQL_EXISTS_BY_ID, parms);
                // A single Read is enough: any returned row means the RID exists.
                if (rdr.Read())
                {
                    result = true;
                }
                rdr.Close();
                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ProductServiceOprLog.ExistsByID(...):" + ex.Message);
            }
        }
        /// <summary>
		/// 判断是否存在操作员名称为operator_Name的容器会员卡操作日志记录
		/// </summary>
		/// <returns>存在返回True，不存在返回False</returns>
        public bool ExistsByName(string operator_Name)
        {
            bool result = false;
            try
            {
                // Built locally rather than through GetKeyParameter, since the lookup column is
                // Operator_Name.
                SqlParameter[] parms = new[]{
					SQLHelper.MakeInParam("@Operator_Name", SqlDbType.VarChar, operator_Name) };
                SqlDataReader rdr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, this.SQL_EXISTS_BY_NAME, parms);
                if (rdr.Read())
                {
                    result = true;
                }
                rdr.Close();
                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ProductServiceOprLog.ExistsByName(...):" + ex.Message);
            }
        }

        #endregion
        #region 查
        /// <summary>
		/// 获取主键编号为rID的容器会员卡操作日志记录
		/// </summary>
		/// <param name="rID">主键编号</param>
		/// <returns>记录的实例</returns>
        public ProductServiceOprLogInfo GetEntity(int rID)
        {
            // Created before the query, so when no row has the RID a default-constructed entity is
            // returned rather than null; callers use ExistsByID to tell a miss apart.
            ProductServiceOprLogInfo result = new ProductServiceOprLogInfo();
            try
            {
                SqlParameter[] parms = this.GetKeyParameter(rID);
                SqlDataReader rdr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, this.SQL_GETENTITY, parms);
                if (rdr.Read())
                {
                    // Convert.ToInt32 and Convert.ToDateTime throw on DBNull, so a null
                    // ProductService_ID or Opr_Date ends in the wrapped exception; string columns
                    // holding DBNull become empty strings through ToString.
                    result.RID = Convert.ToInt32(rdr["RID"]);
                    result.ProductService_ID = Convert.ToInt32(rdr["ProductService_ID"]);
                    result.Operator_Code = rdr["Operator_Code"].ToString();
                    result.Operator_Name = rdr["Operator_Name"].ToString();
                    result.Opr_Desc = rdr["Opr_Desc"].ToString();
                    result.Opr_IP = rdr["Opr_IP"].ToString();
                    result.Opr_Date = Convert.ToDateTime(rdr["Opr_Date"]);
                    result.Operator_Shop_Code = rdr["Operator_Shop_Code"].ToString();
                    result.Operator_Shop_Name = rdr["Operator_Shop_Name"].ToString();
                }
                rdr.Close();
                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ProductServiceOprLog.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
		/// 获取容器会员卡操作日志数据列表DataTable
		/// </summary>
		/// <param name="sqlFilter">GetDataList()查询过滤条件，SQL语法的Where部份但不含Where关键字</param>
		/// <param name="orderBy">GetDataList()查询结果排序，SQL语句的Order By部份但不含Order By关健字</param>
		/// <returns>所有容器会员卡操作日志数据列表</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // A null filter is treated as empty, which means no WHERE clause is added.
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
            // Upper-cased and trimmed only for the keyword checks; the original text is what gets
            // appended. For example, ' where x=1' and 'And x=1' are both rejected, because the
            // caller must pass the bare condition.
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            string myGetListSQL = this.SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // Example: filter Operator_Code='A1' with orderBy Opr_Date DESC gives SELECT *
                // FROM ...Member_ProductService_OprLogs  WHERE 1=1 AND Operator_Code='A1' ORDER BY
                // Opr_Date DESC.
                myGetListSQL = myGetListSQL + " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                myGetListSQL = myGetListSQL + " ORDER BY " + orderBy;
            }

            try
            {
                // No parameters are passed, so the filter and order text run exactly as written;
                // only the first table of the result set is returned.
                DataSet myData = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, myGetListSQL);
                return myData.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ProductServiceOprLog.GetDataList(...):" + ex.Message);
            }
        }
        /// <summary>
		/// 获取容器会员卡操作日志数据列表DataTable
		/// </summary>
		/// <param name="currPage">In.当前分页页码</param>
		/// <param name="pageSize">In.分页单元 </param>
		/// <param name="sqlFilter">In.GetDataList()查询过滤条件，SQL语法的Where部份但不含Where关键字</param>
		/// <param name="orderBy">In.GetDataList()查询结果排序，SQL语句的Order By部份但不含Order By关健字</param>
		/// <returns>容器会员卡操作日志数据列表</returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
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

            // The filter, order text and key column name go to the stored procedure as strings and
            // the paging values as ints; how the page is cut out is decided by PRO_GETLIST, with
            // RID named as the key field.
            SqlParameter[] myParams = new[] {
				SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix + "Member_ProductService_OprLogs"),
				SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
				SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"RID"),
				SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
				SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int,currPage),
				SQLHelper.MakeInParam("@PageSize", SqlDbType.Int,pageSize)
			};

            try
            {
                // Uses the inherited ConnectionString, whereas the other non-transactional methods
                // use DBConfig.ConnectionString.
                DataSet myData = SQLHelper.ExecuteDataset(this.ConnectionString, CommandType.StoredProcedure, this.PRO_GETLIST, myParams);
                return myData.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ProductServiceOprLog.GetDataList(...):" + ex.Message);
            }
        }
        /// <summary>
		/// 获取容器会员卡操作日志记录数量
		/// </summary>
		/// <param name="sqlFilter">Where部份但不含Where关键字</param>
		/// <returns>记录数量</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // The keyword checks run inside the try block, so their exceptions also arrive
                // wrapped with the CODE_PATH prefix, unlike in the GetDataList overloads.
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
                    // Here the filter gets a bare WHERE with no 1=1 AND; for example, x=1 becomes
                    // SELECT COUNT(*) FROM ...Member_ProductService_OprLogs  WHERE x=1, while an
                    // empty filter counts every row.
                    sqlFilter = "WHERE " + sqlFilter;
                }
                string myGetListCntSQL = this.SQL_GETLIST_CNT + " " + sqlFilter;
                // SQL Server returns COUNT(*) as an int, so the unboxing cast holds; an empty
                // table yields 0.
                return (int)SQLHelper.ExecuteScalar(this.ConnectionString, CommandType.Text, myGetListCntSQL);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ProductServiceOprLog.GetDataListCnt(...):" + ex.Message);
            }
        }
        #endregion

        #region 私有方法...
        /// <summary>
        /// Builds all nine parameters in table column order and is shared by Insert and Update, so
        /// a new column needs a parameter here and a matching name in both SQL strings.
        /// </summary>
        private SqlParameter[] GetParameters(ProductServiceOprLogInfo entity)
        {
            SqlParameter[] parms = new SqlParameter[]{
                SQLHelper.MakeInParam("@RID",SqlDbType.Int,entity.RID),
                SQLHelper.MakeInParam("@ProductService_ID",SqlDbType.Int,entity.ProductService_ID),
                SQLHelper.MakeInParam("@Operator_Code",SqlDbType.VarChar,entity.Operator_Code),
                SQLHelper.MakeInParam("@Operator_Name",SqlDbType.VarChar,entity.Operator_Name),
                SQLHelper.MakeInParam("@Opr_Desc",SqlDbType.VarChar,entity.Opr_Desc),
                SQLHelper.MakeInParam("@Opr_IP",SqlDbType.VarChar,entity.Opr_IP),
                SQLHelper.MakeInParam("@Opr_Date",SqlDbType.DateTime,entity.Opr_Date),
                SQLHelper.MakeInParam("@Operator_Shop_Code",SqlDbType.VarChar,entity.Operator_Shop_Code),
                SQLHelper.MakeInParam("@Operator_Shop_Name",SqlDbType.VarChar,entity.Operator_Shop_Name)
            };
            return parms;
        }

        private SqlParameter[] GetKeyParameter(int rID)
        {
            SqlParameter[] parms = new[] {
				SQLHelper.MakeInParam("@RID", SqlDbType.Int, rID)
			};
            return parms;
        }
        #endregion
        #endregion
    }
}
