/*
 * Reads and writes rows of the SA_Donate_Amount_Rules table, with the DBConfig.Tb_Prefix prefix.
 * Each row pairs an Activity_Code with a Charges amount and a Donate_Amount and is keyed by the
 * integer RID. Every public method builds a SqlParameter array or a SQL string, passes it to
 * SQLHelper, and rethrows any failure as a plain Exception whose message starts with CODE_PATH and
 * a method tag. Insert and DeleteByStategyCode run on a caller-supplied SqlTransaction, so a
 * caller can clear one activity's rules and insert new ones as a single unit; the other methods
 * open their own connection. List and count methods take a raw SQL filter fragment and check only
 * that it does not begin with WHERE or AND.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Models.Sale.Activity;
using PRINENOR.Modules.Membershop.Core.Config;

namespace PRINENOR.Modules.Membershop.Core.DataAccess.Sale.Activity
{
    public class SADonateAmountRule : DAOBase
    {
        /// <summary>
        /// Prefix for rewrapped exception messages. Each method appends its own tag and the inner
        /// message, giving for example "DAL.SSDonateAmountRule.SSDonateAmountRule.Insert(...):"
        /// followed by the database error text.
        /// </summary>
        private const string CODE_PATH = "DAL.SSDonateAmountRule.";
        /// <summary>
        /// Holds the array most recently built by Insert or Update; the other methods declare a
        /// local array of the same name instead.
        /// </summary>
        private SqlParameter[] parms;
        /// <summary>
        /// Static, so it is read from DBConfig once, before the instance field initializers below
        /// concatenate it into each SQL string.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;

        public SADonateAmountRule() { }
        #region SQL语句
        private string SQL_INSERT = @"INSERT INTO " + Tb_Prefix + @"SA_Donate_Amount_Rules(Activity_Code,Charges,Donate_Amount)VALUES(@Activity_Code,@Charges,@Donate_Amount)";

        private string SQL_DELETE = @"DELETE FROM " + Tb_Prefix + @"SA_Donate_Amount_Rules WHERE RID=@RID";
        /// <summary>
        /// Removes every rule of one activity, not a single row.
        /// </summary>
        private string SQL_DELETE_BY_STRATEGYCODE = @"DELETE FROM " + Tb_Prefix + @"SA_Donate_Amount_Rules WHERE Activity_Code=@Activity_Code";

        /// <summary>
        /// Matches on RID and overwrites all three other columns from the entity.
        /// </summary>
        private string SQL_UPDATE = @"UPDATE " + Tb_Prefix + @"SA_Donate_Amount_Rules SET Activity_Code=@Activity_Code,Charges=@Charges,Donate_Amount=@Donate_Amount WHERE RID=@RID";

        private string SQL_GETENTITY = @"SELECT * FROM " + Tb_Prefix + @"SA_Donate_Amount_Rules WHERE RID=@RID";

        private string SQL_EXISTS_BY_ID = @"SELECT * FROM " + Tb_Prefix + @"SA_Donate_Amount_Rules WHERE RID=@RID";

        private string SQL_EXISTS_BY_NAME = @"SELECT * FROM " + Tb_Prefix + @"SA_Donate_Amount_Rules WHERE ";

        private string SQL_GETLIST = @"SELECT * FROM " + Tb_Prefix + @"SA_Donate_Amount_Rules";

        private string SQL_GETLIST_CNT = @"SELECT COUNT(*) FROM " + Tb_Prefix + @"SA_Donate_Amount_Rules";

        /// <summary>
        /// Stored procedure used by the paged GetDataList; its name carries the same table prefix.
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + @"Pager201301";
        #endregion


        #region 基本方法

        /// <summary>
        /// 增加一条数据
        /// </summary>
        public bool Insert(SADonateAmountRuleInfo entity, SqlTransaction trans)
        {
            try
            {
                // The statement runs on trans, so it commits or rolls back together with the
                // caller's other work. The method returns true when at least one row was inserted.
                parms = GetParameters(entity);
                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_INSERT, parms);
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                // Only the message text is carried over. The new exception has no InnerException,
                // so callers do not see the original type, for example SqlException.
                throw new Exception(CODE_PATH + "SSDonateAmountRule.Insert(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 删除一条记录
        /// </summary>
        public bool Delete(int rID)
        {
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                // Runs outside any transaction on DBConfig.ConnectionString. When no row has that
                // RID, the method returns false rather than throwing.
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SSDonateAmountRule.Delete(...):" + ex.Message);
            }
        }
        /// <summary>
        /// Returns true whenever the delete runs without error, even if the activity had no rules.
        /// Callers can therefore clear rules unconditionally before inserting new ones in the same
        /// transaction.
        /// </summary>
        public bool DeleteByStategyCode(string strategyCode,SqlTransaction trans)
        {
            try
            {
                SqlParameter[] parms =
                 {
                     SQLHelper.MakeInParam("@Activity_Code", SqlDbType.VarChar, strategyCode)
                 };
                 SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_DELETE_BY_STRATEGYCODE, parms);
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SSDonateAmountRule.DeleteByStategyCode(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 更新信息
        /// </summary>
        public bool Update(SADonateAmountRuleInfo entity)
        {
            try
            {
                parms = GetParameters(entity);
                // Matches on entity.RID, so an entity whose RID is not in the table updates
                // nothing and yields false.
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SSDonateAmountRule.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 检测数据是否存在（根据ID判断）
        /// </summary>
        public bool ExistsByID(int rID)
        {
            bool exists = false;
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                // Only whether a first row exists matters; the columns returned by SELECT * are
                // not read.
                SqlDataReader rdr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms);
                if (rdr.Read())
                {
                    exists = true;
                }
                rdr.Close();

                return exists;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SSDonateAmountRule.ExistsByID(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 获取对象实体信息(5.5)
        /// </summary>
        public SADonateAmountRuleInfo GetEntity(int rID)
        {
            // Created before the query, so a missing RID returns an entity whose properties keep
            // their defaults instead of null.
            SADonateAmountRuleInfo entity = new SADonateAmountRuleInfo();
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                SqlDataReader rdr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
                if (rdr.Read())
                {

                    entity.RID = Convert.ToInt32(rdr["RID"]);
                    entity.Activity_Code = rdr["Activity_Code"].ToString();
                    // Convert.ToDecimal throws on a DBNull value, and the catch below rewraps that
                    // error. Activity_Code, by contrast, becomes an empty string through
                    // DBNull.ToString().
                    entity.Charges = Convert.ToDecimal(rdr["Charges"]);
                    entity.Donate_Amount = Convert.ToDecimal(rdr["Donate_Amount"]);

                }
                rdr.Close();
                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SSDonateAmountRule.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取数据列表(5.4)
        /// </summary>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            #region
            // A null filter is treated as empty, so the checks and the concatenation below never
            // see null.
            sqlFilter = (sqlFilter == null ? string.Empty : sqlFilter);
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            // The check runs on the trimmed upper-case copy, so " where x=1" is rejected too,
            // because the method adds WHERE itself. These throws happen before the try block, so
            // their messages carry no CODE_PATH prefix.
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            string strSql = SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // With sqlFilter "Charges > 100" and orderBy "Donate_Amount DESC", the text
                // becomes SELECT * FROM the prefixed table WHERE 1=1 AND Charges > 100 ORDER BY
                // Donate_Amount DESC. The original filter is appended, not the upper-case copy.
                strSql += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                strSql += " ORDER BY " + orderBy;
            }
            #endregion
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, strSql);
                // The single SELECT produces the first table of the returned DataSet.
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SSDonateAmountRule.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取分页数据列表(5.5)
        /// </summary>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            #region
            sqlFilter = (sqlFilter == null ? string.Empty : sqlFilter);
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            // The paging procedure receives the filter and the order text as parameters. It is
            // given the fixed name va_SA_Donate_Amount_Rules as @TableName, without Tb_Prefix, and
            // RID as the key column.
            SqlParameter[] parms ={
                                   SQLHelper.MakeInParam("@TableName", SqlDbType.VarChar, "va_SA_Donate_Amount_Rules"),
                                   SQLHelper.MakeInParam("@SqlFilter", SqlDbType.VarChar, sqlFilter),
                                   SQLHelper.MakeInParam("@KeyFieldName", SqlDbType.VarChar, "RID"),
                                   SQLHelper.MakeInParam("@OrderBy", SqlDbType.VarChar, orderBy),
                                   SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int, currPage),
                                   SQLHelper.MakeInParam("@PageSize", SqlDbType.Int, pageSize)
                                  };
            #endregion
            try
            {
                // Uses the ConnectionString member reached through DAOBase, not the
                // DBConfig.ConnectionString used by the other methods.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SSDonateAmountRule.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取数据数量(5.6)
        /// </summary>
        public int GetDataListCnt(string sqlFilter)
        {
            // Unlike GetDataList, the filter checks sit inside the try, so their exceptions are
            // rewrapped with the CODE_PATH prefix.
            try
            {
                #region
                sqlFilter = (sqlFilter == null ? string.Empty : sqlFilter);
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
                    // Only WHERE is added here, without 1=1 AND. For example, "Activity_Code='A1'"
                    // gives SELECT COUNT(*) FROM the prefixed table WHERE Activity_Code='A1'. An
                    // empty filter leaves only a trailing space.
                    sqlFilter = "WHERE " + sqlFilter;
                }
                #endregion
                string strSQL = SQL_GETLIST_CNT + " " + sqlFilter;
                // COUNT(*) returns an SQL int, so the boxed scalar unboxes directly with this
                // cast.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, strSQL);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SSDonateAmountRule.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Shared by Insert and Update. Both statements bind these parameters by name, so their
        /// order in the array does not matter.
        /// </summary>
        private SqlParameter[] GetParameters(SADonateAmountRuleInfo entity)
        {
            return new SqlParameter[]{
                        SQLHelper.MakeInParam("@RID",SqlDbType.Int,entity.RID),
                        SQLHelper.MakeInParam("@Activity_Code",SqlDbType.VarChar,entity.Activity_Code),
                        SQLHelper.MakeInParam("@Charges",SqlDbType.Decimal,entity.Charges),
                        SQLHelper.MakeInParam("@Donate_Amount",SqlDbType.Decimal,entity.Donate_Amount)                      
                                      };
        }
        private SqlParameter[] GetKeyParameter(int rID)
        {
            return new SqlParameter[] 
            {
                       	  SQLHelper.MakeInParam("@RID",SqlDbType.Int,rID)
            };
        }
        #endregion
    }
}
