/*
 * Reads and writes rows of the SA_Discount_Amount_Rules table, each pairing an Activity_Code with
 * a Charges value and a Discount_Amount and keyed by the integer RID. The statement texts are
 * built per instance from Tb_Prefix, a static field that DBConfig fills before any instance field
 * is set, so every statement targets the prefixed table. Insert and DeleteByStategyCode run on a
 * SqlTransaction owned by the caller, while Delete, Update and every read open their own command
 * from a connection string. Insert and Update keep their parameter array in the instance field
 * parms, and the other methods use locals. Any failure is rethrown as a plain Exception whose
 * message begins with CODE_PATH.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Modules.Membershop.Core.Models.Sale.Activity;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Membershop.Core.DataAccess.Sale.Activity
{
    /// <summary>
    /// SADiscountAmountRule数据访问类
    /// </summary>
    public class SADiscountAmountRule : DAOBase
    {
        #region 变量

        /// <summary>
        /// 代码路径
        /// </summary>
        private const string CODE_PATH = "DAL.SSDiscountAmountRule.";

        /// <summary>
        /// 系统表名前缀
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;

        #region 数据操作SQL语句

        /// <summary>
        /// 添加
        /// </summary>
        private string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "SA_Discount_Amount_Rules("
                + "Activity_Code,Charges,Discount_Amount"
                +")VALUES("
                + "@Activity_Code,@Charges,@Discount_Amount"
                + ")";

        /// <summary>
        /// 删除
        /// </summary>
        private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "SA_Discount_Amount_Rules WHERE "
                                    + "RID=@RID";
        /// <summary>
        /// 删除SA_Discount_Amount_Rules
        /// </summary>
        private string SQL_DELETE_BY_STRATEGYCODE = "DELETE FROM " + Tb_Prefix + "SA_Discount_Amount_Rules WHERE "
                                    + "Activity_Code=@Activity_Code";

        /// <summary>
        /// 修改
        /// </summary>
        private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "SA_Discount_Amount_Rules SET "
                + "Activity_Code=@Activity_Code,"
                + "Charges=@Charges,"
                + "Discount_Amount=@Discount_Amount"
                + " WHERE RID=@RID";
        
        /// <summary>
        /// 获取单个实体对象
        /// </summary>
        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "SA_Discount_Amount_Rules WHERE RID=@RID";

        /// <summary>
        /// 检测是否存在
        /// </summary>
        private string SQL_EXISTS_BY_ID = "SELECT * FROM " + Tb_Prefix + "SA_Discount_Amount_Rules WHERE RID=@RID";

        /// <summary>
        /// 检测同名是否存在
        /// </summary>
        private string SQL_EXISTS_BY_NAME = "SELECT * FROM " + Tb_Prefix + "SA_Discount_Amount_Rules WHERE ";

        /// <summary>
        /// 获取列表
        /// </summary>
        private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "SA_Discount_Amount_Rules";

        /// <summary>
        /// 获取列表记录总数
        /// </summary>
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "SA_Discount_Amount_Rules";

        /// <summary>
        /// 获取列表（带分页）
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";

        #endregion

        #endregion

        #region 数据操作

        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="entity">实体对象</param>
        /// <returns>返回是否添加成功的标志(true:添加成功 false:添加失败)</returns>
        public bool Insert(SADiscountAmountRuleInfo entity,SqlTransaction trans)
        {
            try
            {
                // The array carries @RID even though the insert statement has no RID column, so
                // one builder serves both Insert and Update; entity.RID is not written by the
                // insert.
                parms = GetParameters(entity);

                // The insert runs on trans and its connection, so it commits or rolls back with
                // everything else the caller does in that transaction; this method neither commits
                // nor rolls back.
                int retVal = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_INSERT, parms);

                // ExecuteNonQuery returns the rows affected: a one-row insert gives 1 and true,
                // and 0 would give false.
                return retVal > 0 ? true : false;
            }
            catch (Exception ex)
            {
                // A failed insert surfaces as
                // "DAL.SSDiscountAmountRule.SSDiscountAmountRule.Insert(...):" followed by the
                // original message; only the message text is carried into the new exception.
                throw new Exception(CODE_PATH + "SSDiscountAmountRule.Insert(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <returns>返回是否修改成功的标志(true:修改成功 false:修改失败)</returns>
        public bool Delete(int rID)
        {
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);

                // This runs on a fresh command from DBConfig.ConnectionString and outside any
                // caller transaction, so the delete takes effect on its own.
                int retVal = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);

                // An RID with no row deletes nothing and yields false rather than an exception.
                return retVal > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SSDiscountAmountRule.Delete(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 删除
        /// </summary>
        /// <returns>返回是否修改成功的标志(true:修改成功 false:修改失败)</returns>
        public bool DeleteByStategyCode(string strategyCode, SqlTransaction trans)
        {
            try
            {
                // Every rule row with this Activity_Code matches, so one call can remove several
                // rows at once.
                SqlParameter[] parms = new SqlParameter[]{
                    SQLHelper.MakeInParam("@Activity_Code", SqlDbType.VarChar, strategyCode)
                };

                SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_DELETE_BY_STRATEGYCODE, parms);

                // Returns true whether zero, one or many rows went, so an activity without rules
                // is not a failure; only an exception signals one.
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SSDiscountAmountRule.DeleteByStategyCode(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="entity">实体对象</param>
        /// <returns>返回是否修改成功的标志(true:修改成功 false:修改失败)</returns>
        public bool Update(SADiscountAmountRuleInfo entity)
        {
            try
            {
                // Reuses the Insert builder; here @RID picks the row and the other three values
                // overwrite its columns, Activity_Code included.
                parms = GetParameters(entity);

                // Runs on its own connection, so this change cannot be rolled back together with
                // the transactional Insert or DeleteByStategyCode.
                int retVal = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);

                return retVal > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SSDiscountAmountRule.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 是否存在
        /// </summary>
        /// <param name="rID">当前实体对象中的RID</param>
        public bool ExistsByID(int rID)
        {
            bool exists = false;

            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);

                SqlDataReader objReader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms);

                if (objReader.Read())
                {
                    exists = true;
                }
                objReader.Close();
                return exists;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SSDiscountAmountRule.ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取单个实体对象
        /// </summary>
        /// <param name="rID">RID</param>
        /// <returns></returns>
        public SADiscountAmountRuleInfo GetEntity(int  rID)
        {
            // Created before the query so that an unknown RID still returns an object with default
            // values; the method never returns null.
            SADiscountAmountRuleInfo entity = new SADiscountAmountRuleInfo();

            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);

                SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);

                if (reader.Read())
                {
                    // Convert.ToInt32 and Convert.ToDecimal throw on a database NULL and that
                    // error is wrapped below, whereas ToString on a NULL Activity_Code yields an
                    // empty string.
                    entity.RID = Convert.ToInt32(reader["RID"]);
                    entity.Activity_Code = reader["Activity_Code"].ToString();
                    entity.Charges = Convert.ToDecimal(reader["Charges"]);
                    entity.Discount_Amount = Convert.ToDecimal(reader["Discount_Amount"]);
                }
                reader.Close();
                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SSDiscountAmountRule.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取数据列表
        /// </summary>
        /// <param name="sqlFilter">过滤条件</param>
        /// <param name="orderBy">排序条件</param>
        /// <returns></returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;

            // The trimmed, upper-cased copy is used only for the checks; the original sqlFilter,
            // with its case and spacing, is what goes into the SQL.
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();

            // The method adds its own " WHERE 1=1 AND ", so a filter opening with WHERE or AND, in
            // any case and after leading spaces, is refused instead of producing a doubled
            // keyword.
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                // These checks sit before the try block, so this message reaches the caller
                // without the CODE_PATH prefix.
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }

            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            string sqlGetList = SQL_GETLIST;

            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // The "1=1 AND" lead lets the filter be appended unchanged: "Charges>100" gives
                // "SELECT * FROM ...SA_Discount_Amount_Rules WHERE 1=1 AND Charges>100".
                sqlGetList += " WHERE 1=1 AND " + sqlFilter;
            }

            if (!string.IsNullOrEmpty(orderBy))
            {
                // orderBy goes in verbatim, such as "Charges DESC"; when it is null or empty no
                // ORDER BY is added.
                sqlGetList += " ORDER BY " + orderBy;
            }

            try
            {
                DataSet dataSet = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sqlGetList);

                return dataSet.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SSDiscountAmountRule.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取数据列表
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">页面大小</param>
        /// <param name="sqlFilter">过滤条件</param>
        /// <param name="orderBy">排序条件</param>
        /// <returns></returns>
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

            // The paging procedure gets the view name va_SA_Discount_Amount_Rules, RID as key
            // field, the filter and order text as given, and the page index and size; the paging
            // itself is decided inside the procedure.
            SqlParameter[] parms = new SqlParameter[]{
                    SQLHelper.MakeInParam("@TableName", SqlDbType.VarChar, "va_SA_Discount_Amount_Rules"),
                    SQLHelper.MakeInParam("@SqlFilter", SqlDbType.VarChar, sqlFilter),
                    SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"RID"),
                    SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar, orderBy),
                    SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
                    SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)
                };

            try
            {
                // Uses the ConnectionString member from DAOBase rather than
                // DBConfig.ConnectionString, and runs PRO_GETLIST as a stored procedure; only its
                // first result table is returned.
                DataSet dataSet = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);

                return dataSet.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SSDiscountAmountRule.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取数据列表记录总数
        /// </summary>
        /// <param name="sqlFilter">过滤条件</param>
        /// <returns></returns>
        public int GetDataListCnt(string sqlFilter)
        {
            // Unlike the list methods, the filter checks here sit inside the try, so their
            // exceptions come out wrapped with the CODE_PATH prefix.
            try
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

                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    sqlFilter = "WHERE " + sqlFilter;
                }

                // A plain "WHERE " is used without "1=1 AND": a null filter gives "SELECT COUNT(*)
                // FROM ...SA_Discount_Amount_Rules " and counts every row, while "Charges>100"
                // gives "... WHERE Charges>100".
                string sqlGetListCnt = SQL_GETLIST_CNT + " " + sqlFilter;

                // COUNT(*) comes back from SQL Server as an int, which the cast unboxes; an empty
                // table gives 0.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sqlGetListCnt);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SSDiscountAmountRule.GetDataListCnt(...):" + ex.Message);
            }
        }

        #endregion

        
        /// <summary>
        /// SQL参数数组;
        /// </summary>
        private SqlParameter[] parms;
        /// <summary>
        /// 获取带参数数组
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        private SqlParameter[] GetParameters(SADiscountAmountRuleInfo entity)
        {
            // All four parameters are built every time: Charges and Discount_Amount as Decimal,
            // Activity_Code as VarChar, and @RID, which only Update's WHERE clause uses.
            SqlParameter[] parms = new SqlParameter[]{
                SQLHelper.MakeInParam("@RID",SqlDbType.Int,entity.RID),
                SQLHelper.MakeInParam("@Activity_Code", SqlDbType.VarChar, entity.Activity_Code),
                SQLHelper.MakeInParam("@Charges", SqlDbType.Decimal, entity.Charges),
                SQLHelper.MakeInParam("@Discount_Amount", SqlDbType.Decimal, entity.Discount_Amount)
            };
            return parms;
        }
        private SqlParameter[] GetKeyParameter(int  rID)
        {

            SqlParameter[] parms = new SqlParameter[]{
                SQLHelper.MakeInParam("@RID", SqlDbType.Int, rID)
            };

            return parms;
        }
    }
}
