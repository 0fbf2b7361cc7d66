/*
 * Reads and writes the amount-donation rule rows of the prefixed SS_Donate_Amount_Rules table over
 * ADO.NET, using SQLHelper to run the statements. Each rule links a Strategy_Code to a Charges
 * value and a Donate_Amount, and rows are addressed by the database-assigned RID. Insert and
 * DeleteByStategyCode run on a transaction the caller supplies and commits; every other method
 * opens its own connection. Insert and Update store their parameters in the shared parms field,
 * and the non-paged GetDataList passes that field to its query. Each failure is rethrown as a
 * plain Exception whose message begins with CODE_PATH.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core.Config;
using PRINENOR.Modules.ObneVel.Core.Model.Sale.Strategy;

namespace PRINENOR.Modules.ObneVel.Core.DataAccess.Sale.Strategy
{
    /// <summary>
    /// 金额捐赠规则数据访问类:SSDonateAmountRule
    /// </summary>
    public class SSDonateAmountRule : DAOBase
    {
        /// <summary>
        /// Read once from DBConfig when the type is first used; every statement below is built from
        /// it, so the table name is the prefix followed by SS_Donate_Amount_Rules.
        /// </summary>
        static string Tb_Prefix = DBConfig.Tb_Prefix;
        /// <summary>
        /// RID is not in the column list, so the database assigns it; Update and the key-based
        /// statements then find the row by that RID.
        /// </summary>
        string SQL_INSERT = @"INSERT INTO " + Tb_Prefix + @"SS_Donate_Amount_Rules(Strategy_Code,Charges,Donate_Amount)VALUES(@Strategy_Code,@Charges,@Donate_Amount)";
        string SQL_DELETE = @"DELETE FROM " + Tb_Prefix + @"SS_Donate_Amount_Rules WHERE RID=@RID";
        /// <summary>
        /// Removes every rule of one strategy, whether that is no rows, one row or many.
        /// </summary>
        string SQL_DELETE_BY_STRATEGYCODE = @"DELETE FROM " + Tb_Prefix + @"SS_Donate_Amount_Rules WHERE Strategy_Code=@Strategy_Code";
        string SQL_UPDATE = @"UPDATE " + Tb_Prefix + @"SS_Donate_Amount_Rules SET Strategy_Code=@Strategy_Code,Charges=@Charges,Donate_Amount=@Donate_Amount WHERE RID=@RID";
        string SQL_GETENTITY = @"SELECT * FROM " + Tb_Prefix + @"SS_Donate_Amount_Rules WHERE RID=@RID";
        string SQL_EXISTS_BY_ID = @"SELECT * FROM " + Tb_Prefix + @"SS_Donate_Amount_Rules WHERE RID=@RID";
        string SQL_EXISTS_BY_NAME = @"SELECT * FROM " + Tb_Prefix + @"SS_Donate_Amount_Rules WHERE ";
        string SQL_GETLIST = @"SELECT * FROM " + Tb_Prefix + @"SS_Donate_Amount_Rules";
        string SQL_GETLIST_CNT = @"SELECT COUNT(*) FROM " + Tb_Prefix + @"SS_Donate_Amount_Rules";
        /// <summary>
        /// The paged GetDataList calls this stored procedure; its name carries the same prefix as
        /// the table.
        /// </summary>
        string PRO_GETLIST = Tb_Prefix + @"Pager201301";

        /// <summary>
        /// Error messages start with this path plus class and method, e.g.
        /// "DAL.SSDonateAmountRule.SSDonateAmountRule.Insert(...):" followed by the inner message.
        /// </summary>
        const string CODE_PATH = @"DAL.SSDonateAmountRule.";        
        /// <summary>
        /// Instance state written by Insert and Update and read by the non-paged GetDataList; it is
        /// null until one of those two has run on this instance.
        /// </summary>
        SqlParameter[] parms;

        #region Insert(插入)
        /// <summary>
        /// 插入记录(包含事务)
        /// </summary>
        /// <param name="entity">对象实体</param>
        /// <param name="trans">事务对象</param>
        /// <returns>是否插入成功</returns>
        public bool Insert(SSDonateAmountRuleInfo entity,SqlTransaction trans)
        {
            try
            {
                // GetParameters also supplies @RID, but the insert text uses only the other three
                // values.
                parms = GetParameters(entity);
                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_INSERT, parms);
                // True only when the statement reports at least one row written.
                return (rowsAffected > 0 ? true : false);
            }
            catch (Exception e)
            {
                // Only the message text is kept; the original exception is not attached as an
                // inner exception, so its type and stack trace are lost.
                throw new Exception(CODE_PATH + "SSDonateAmountRule.Insert(...):" + e.Message);
            }
        }
        #endregion

        #region Delete(删除)
        /// <summary>
        /// 根据自动编号删除一条记录
        /// </summary>
        /// <param name="rID">自动编号</param>
        public bool Delete(int rID)
        {
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                // Runs on its own connection from DBConfig, outside any caller transaction.
                int deleteNums = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);
                // False when no row has the given RID.
                return (deleteNums > 0 ? true : false);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "SSDonateAmountRule.Delete(...):" + e.Message);
            }
        }
        /// <summary>
        /// (根据规则代码)删除
        /// </summary>
        /// <param name="strategyCode">策略代码</param>
        /// <returns>bool</returns>
        public bool DeleteByStategyCode(string strategyCode,SqlTransaction trans)
        {
            try
            {
                SqlParameter[] parms = new SqlParameter[]{
					SQLHelper.MakeInParam("@Strategy_Code", SqlDbType.VarChar, strategyCode)
				};
                // The affected-row count is thrown away, so the method returns true even when no
                // row matched; a failure reaches the caller only as an exception.
                SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_DELETE_BY_STRATEGYCODE, parms);
                return true;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "SSDonateAmountRule.DeleteByStategyCode(...):" + e.Message);
            }
        }
        #endregion

        #region Update(更新)
        /// <summary>
        /// 更新一条记录
        /// </summary>
        /// <param name="entity">对象实体</param>
        public bool Update(SSDonateAmountRuleInfo entity)
        {
            try
            {
                parms = GetParameters(entity);
                // Matches on entity.RID, so the entity must carry the RID of an existing row; an
                // RID with no row gives false and changes nothing.
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
                return (rowsAffected > 0 ? true : false);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "SSDonateAmountRule.Update(...):" + e.Message);
            }
        }
        #endregion

        #region ExistsByID(根据ID判断是否存在该记录)
        /// <summary>
        /// 根据ID判断是否存在该记录
        /// </summary>
        /// <param name="rID">自动编号</param>
        /// <returns>true:存在;false:不存在;</returns>
        public bool ExistsByID(int rID)
        {
            bool exists = false;
            try
            {
                System.Data.SqlClient.SqlParameter[] parms = GetKeyParameter(rID);
                // SELECT * is used only to learn whether any row comes back; no column is read.
                System.Data.SqlClient.SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms);
                if (dr.Read())
                {
                    exists = true;
                }
                dr.Close();
                return exists;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "SSDonateAmountRule.ExistsByID(...):" + e.Message);
            }
        }
        #endregion

        #region GetEntity(根据自动编号得到对象实体)
        /// <summary>
        /// 根据自动编号得到对象实体
        /// </summary>
        /// <param name="rID">自动编号</param>
        /// <returns>对象实体</returns>
        public SSDonateAmountRuleInfo GetEntity(int rID)
        {
            // Created before the query, so an RID with no row yields this default-constructed
            // object rather than null.
            SSDonateAmountRuleInfo entity = new SSDonateAmountRuleInfo();
            try
            {
                System.Data.SqlClient.SqlParameter[] parms = GetKeyParameter(rID);
                System.Data.SqlClient.SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
                if (dr.Read())
                {
                    entity.RID = Convert.ToInt32(dr["RID"]);
                    // ToString turns a database NULL into an empty string, while Convert.ToDecimal
                    // on NULL throws and lands in the catch below.
                    entity.Strategy_Code = dr["Strategy_Code"].ToString();
                    entity.Charges = Convert.ToDecimal(dr["Charges"]);
                    entity.Donate_Amount = Convert.ToDecimal(dr["Donate_Amount"]);

                }
                dr.Close();
                return entity;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "SSDonateAmountRule.GetEntity(...):" + e.Message);
            }
        }
        #endregion

        #region GetDataList(得到数据列表)
        /// <summary>
        /// 根据条件得到数据列表(非分页)
        /// </summary>
        /// <param name="sqlFilter">过滤条件,请不要以"where"开头；不要以"and"开头;不要省略表名前缀,请紧缩SQL减少传输数据量,缺省时将全部返回</param>
        /// <param name="orderBy">排序方式的参数,例如:Id DESC,缺省时将不会排序</param>
        /// <returns>DataTable形式的数据列表</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // A null filter is treated as empty, which returns every row.
            sqlFilter = (sqlFilter == null ? string.Empty : sqlFilter);
            // Trimming and upper-casing make " where x" and "And x" fail the checks too; any
            // filter whose text begins with those letters is refused.
            string filterUpper = sqlFilter.ToUpper().Trim();
            if (filterUpper.StartsWith("WHERE"))
            {
                // Thrown before the try block, so the caller gets this message without the
                // CODE_PATH prefix.
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (filterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            string sql = SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))//根据条件过滤
            {
                // "1=1 AND" lets the filter be appended as one more condition; filter "Charges >
                // 100" with orderBy "Charges DESC" gives "SELECT * FROM
                // <prefix>SS_Donate_Amount_Rules WHERE 1=1 AND Charges > 100 ORDER BY Charges
                // DESC".
                sql += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))//根据OrderBy排序
            {
                sql += " ORDER BY " + orderBy;
            }

            try
            {
                // Passes the shared parms field, so the query gets whatever parameters Insert or
                // Update last stored on this instance, or null.
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql, parms);
                return ds.Tables[0];
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "SSDonateAmountRule.GetDataList(...):" + e.Message);
            }
        }
        /// <summary>
        /// 根据条件得到数据列表(分页)
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">每页数量</param>
        /// <param name="sqlFilter">过滤条件,请不要以"where"开头；不要以"and"开头;不要省略表名前缀,请紧缩SQL减少传输数据量,缺省时将全部返回</param>
        /// <param name="orderBy">排序方式的参数,例如:ORDER BY Id DESC,缺省时将不会排序</param>
        /// <returns>DataTable形式的数据列表</returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            sqlFilter = (sqlFilter == null ? string.Empty : sqlFilter);
            string filterUpper = sqlFilter.ToUpper().Trim();
            if (filterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (filterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            // Paging is left to the stored procedure: the filter goes in unchanged without WHERE,
            // RID is named as key field, and the table name is a fixed literal not built from
            // Tb_Prefix.
            SqlParameter[] parms = new SqlParameter[]{
				SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,"va_SS_Donate_Amount_Rules"),
				SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
				SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"RID"),
				SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
				SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
				SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)};

            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
                // Only the first result table the procedure returns is handed back.
                return ds.Tables[0];
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "SSDonateAmountRule.GetDataList(...):" + e.Message);
            }
        }
        /// <summary>
        /// 根据条件得到数据总数
        /// </summary>
        /// <param name="sqlFilter">过滤条件,请不要以"where"开头；不要以"and"开头;不要省略表名前缀,请紧缩SQL减少传输数据量,缺省时将全部返回</param>
        /// <returns>int,数据总数</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // The checks here sit inside the try block, so a rejected filter comes back
                // wrapped with the CODE_PATH prefix.
                sqlFilter = (sqlFilter == null ? string.Empty : sqlFilter);
                string filterUpper = sqlFilter.ToUpper().Trim();
                if (filterUpper.StartsWith("WHERE"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                }
                if (filterUpper.StartsWith("AND"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                }
                if (!string.IsNullOrEmpty(sqlFilter))//根据条件过滤
                {
                    // Unlike GetDataList, no "1=1 AND" is added; filter "Charges > 100" gives
                    // "SELECT COUNT(*) FROM <prefix>SS_Donate_Amount_Rules WHERE Charges > 100".
                    sqlFilter = "WHERE " + sqlFilter;
                }
                // With an empty filter the text ends in a single space and every row is counted.
                string sql = SQL_GETLIST_CNT + " " + sqlFilter;
                // Sent with no parameters; the scalar COUNT result is converted to int.
                return Convert.ToInt32(SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sql));
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "SSDonateAmountRule.GetDataListCnt(...):" + e.Message);
            }
        }
        #endregion

        #region 辅助方法
        /// <summary>
        /// 得到参数集合
        /// </summary>
        /// <param name="entity">对象实体</param>
        /// <returns>参数集合</returns>
        SqlParameter[] GetParameters(SSDonateAmountRuleInfo entity)
        {
            // The names match the placeholders of both SQL_INSERT and SQL_UPDATE, so one array
            // serves both statements.
            SqlParameter[] entityParms = new SqlParameter[]{               
                SQLHelper.MakeInParam("@RID",SqlDbType.Int,entity.RID),
                SQLHelper.MakeInParam("@Strategy_Code",SqlDbType.VarChar,entity.Strategy_Code),
                SQLHelper.MakeInParam("@Charges",SqlDbType.Decimal,entity.Charges),
                SQLHelper.MakeInParam("@Donate_Amount",SqlDbType.Decimal,entity.Donate_Amount),
			};
            return entityParms;
        }

        /// <summary>
        /// 得到主键参数
        /// </summary>
        /// <param name="rID">自动编号</param>
        /// <returns>主键参数</returns>
        SqlParameter[] GetKeyParameter(int rID)
        {
            // The one @RID parameter used by Delete, ExistsByID and GetEntity.
            SqlParameter[] keyParms = new SqlParameter[]{
				SQLHelper.MakeInParam("@RID", SqlDbType.Int,rID)
			};
            return keyParms;
        }
        #endregion

    }
}
