/*
 * Data access for the cancelled-cards table, keyed by CardNo. It covers insert inside the caller's
 * transaction, update, delete, existence checks, a single-entity read, and list queries run either
 * directly or paged through a stored procedure. GetParameters and GetKeyParameter build the
 * SqlParameter arrays. In the list methods, the filter and order text are joined into the
 * statement as SQL. Every method catches failures and throws a new Exception whose message is
 * CODE_PATH, the method name and the inner message. The SQL strings are instance fields, built
 * from the static table prefix when an instance is constructed.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.BizComponents.Member.Entities.Models;

namespace PRINENOR.BizComponents.Member.Core.DataAccess
{
    /// <summary>
    /// The paged list and the count use the inherited ConnectionString. All other methods read the
    /// member database's DBConfig.ConnectionString directly.
    /// </summary>
    public class CancelledCard : DAOBase
    {
        #region 变量

        /// <summary>
        /// This prefix starts every wrapped error message, which reads like
        /// "DAL.CancelledCard.CancelledCard.Insert(...):" followed by the original message.
        /// </summary>
        private const string CODE_PATH = "DAL.CancelledCard.";
        /// <summary>
        /// Insert and Update store their parameter array in this shared field. The other methods
        /// declare a local of the same name that hides it.
        /// </summary>
        SqlParameter[] parms;
        /// <summary>
        /// This is static so the instance field initializers below can read it.
        /// </summary>
        static string Tb_Prefix = PRINENOR.BizComponents.Member.Core.Config.DBConfig.Tb_Prefix;
        /// <summary>
        /// The column and placeholder order matches the parameter names that GetParameters builds.
        /// </summary>
        string SQL_INSERT = $"INSERT INTO { Tb_Prefix }Cancelled_Cards(CardNo,Operate_Date,Operator_Code,Operator_Name,Shop_Code,Shop_Name)" +
                            @"VALUES(@CardNo,@Operate_Date,@Operator_Code,@Operator_Name,@Shop_Code,@Shop_Name)";
        string SQL_DELETE = $"DELETE FROM { Tb_Prefix }Cancelled_Cards WHERE CardNo=@CardNo";
        /// <summary>
        /// CardNo is both assigned and matched from one parameter, so Update rewrites the other
        /// five columns of that card and never changes its number.
        /// </summary>
        string SQL_UPDATE = $"UPDATE { Tb_Prefix }Cancelled_Cards SET CardNo=@CardNo,Operate_Date=@Operate_Date,Operator_Code=@Operator_Code,Operator_Name=@Operator_Name,Shop_Code=@Shop_Code,Shop_Name=@Shop_Name WHERE CardNo=@CardNo";
        string SQL_GETENTITY = $"SELECT * FROM { Tb_Prefix }Cancelled_Cards WHERE CardNo=@CardNo";        
        /// <summary>
        /// This is the same query as SQL_GETENTITY. Existence is decided by whether a first row can
        /// be read.
        /// </summary>
        string SQL_EXISTS_BY_ID = $"SELECT * FROM { Tb_Prefix }Cancelled_Cards WHERE CardNo=@CardNo";
        /// <summary>
        /// Matches on operator name, so the check is true if that operator cancelled any card.
        /// </summary>
        string SQL_EXISTS_BY_NAME = $"SELECT * FROM { Tb_Prefix }Cancelled_Cards WHERE Operator_Name=@Operator_Name";

        string SQL_GETLIST = $"SELECT * FROM { Tb_Prefix }Cancelled_Cards";
        /// <summary>
        /// GetDataListCnt appends its own WHERE clause to this query.
        /// </summary>
        string SQL_GETLIST_CNT = $"SELECT COUNT(*) FROM { Tb_Prefix }Cancelled_Cards";

        /// <summary>
        /// The stored procedure used by the paged GetDataList, with its parameters passed by name.
        /// </summary>
        string PRO_GETLIST = $"{ Tb_Prefix }Pager201301";
        #endregion       

        #region 基础方法

        public bool Insert(CancelledCardInfo entity, System.Data.SqlClient.SqlTransaction trans)
        {
            try
            {
                parms = GetParameters(entity);
                // Runs on the caller's transaction, so the connection, commit and rollback belong
                // to the caller.
                int result = PRINENOR.Utils.SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_INSERT, parms);
                // Returns true when at least one row was inserted.
                return result > 0 ? true : false;
            }
            catch (Exception e)
            {
                // Only the failure's message text goes into the new exception. The original
                // exception is not attached as its inner exception.
                throw new Exception(CODE_PATH + "CancelledCard.Insert(...):" + e.Message);
            }
        }
        public bool Delete(string cardNo)
        {
            try
            {
                SqlParameter[] parms = GetKeyParameter(cardNo);
                // Delete runs on its own connection outside any transaction. It returns false when
                // no card matched.
                int result = PRINENOR.Utils.SQLHelper.ExecuteNonQuery(PRINENOR.BizComponents.Member.Core.Config.DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);
                return result > 0 ? true : false;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "CancelledCard.Delete(...):" + e.Message);
            }
        }
        public bool Update(CancelledCardInfo entity)
        {
            try
            {
                parms = GetParameters(entity);
                // Returns false when no row has the entity's CardNo.
                int result = PRINENOR.Utils.SQLHelper.ExecuteNonQuery(PRINENOR.BizComponents.Member.Core.Config.DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
                return result > 0 ? true : false;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "CancelledCard.Update(...):" + e.Message);
            }
        }
        #endregion
        #region 是否存在
        public bool ExistsByID(string cardNo)
        {
            bool result = false;
            try
            {
                SqlParameter[] parms = GetKeyParameter(cardNo);
                SqlDataReader reader = PRINENOR.Utils.SQLHelper.ExecuteReader(PRINENOR.BizComponents.Member.Core.Config.DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms);
                // One successful Read is enough to prove at least one matching row.
                if (reader.Read())
                {
                    result = true;
                }
                reader.Close();
                return result;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "CancelledCard.ExistsByID(...):" + e.Message);
            }

        }
        public bool ExistsByName(string operator_Name)
        {
            bool result = false;
            try
            {
                // Built inline because the key here is the operator name, not CardNo.
                SqlParameter[] parms = new SqlParameter[]{                   
                    PRINENOR.Utils.SQLHelper.MakeInParam("@Operator_Name",SqlDbType.VarChar,operator_Name)
                };
                SqlDataReader reader = PRINENOR.Utils.SQLHelper.ExecuteReader(
                                            PRINENOR.BizComponents.Member.Core.Config.DBConfig.ConnectionString,
                                            CommandType.Text,
                                            SQL_EXISTS_BY_NAME, parms);
                if (reader.Read())
                {
                    result = true;
                }
                reader.Close();

                return result;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "CancelledCard.ExistsByName(...):" + e.Message);
            }
        }
        #endregion

        public CancelledCardInfo GetEntity(string cardNo)
        {
            // The entity is created before the query, so a missing card returns an entity with
            // default fields rather than null. Callers must check a field such as CardNo.
            CancelledCardInfo entity = new CancelledCardInfo();
            try
            {
                SqlParameter[] parms = GetKeyParameter(cardNo);
                SqlDataReader reader = PRINENOR.Utils.SQLHelper.ExecuteReader(PRINENOR.BizComponents.Member.Core.Config.DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
                if (reader.Read())
                {
                    entity.CardNo = reader["CardNo"].ToString();
                    // A NULL Operate_Date makes Convert.ToDateTime throw, and the catch below
                    // wraps that error.
                    entity.Operate_Date = Convert.ToDateTime(reader["Operate_Date"]);
                    entity.Operator_Code = reader["Operator_Code"].ToString();
                    entity.Operator_Name = reader["Operator_Name"].ToString();
                    entity.Shop_Code = reader["Shop_Code"].ToString();
                    entity.Shop_Name = reader["Shop_Name"].ToString();
                }
                reader.Close();
                return entity;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "CancelledCard.GetEntity(...):" + e.Message);
            }
        }

        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            // The check uses a trimmed, upper-cased copy, but the original text is what gets
            // appended. Callers pass only the condition, because this method adds WHERE itself.
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            string sql = SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // "1=1 AND" lets the filter be appended as it is. For example, "Shop_Code='01'"
                // becomes "... WHERE 1=1 AND Shop_Code='01'".
                sql += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                // orderBy is plain column text, for example "Operate_Date DESC", placed straight
                // after ORDER BY.
                sql += " ORDER BY " + orderBy;
            }

            try
            {
                DataSet ds = PRINENOR.Utils.SQLHelper.ExecuteDataset(PRINENOR.BizComponents.Member.Core.Config.DBConfig.ConnectionString, CommandType.Text, sql);
                return ds.Tables[0];
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "CancelledCard.GetDataList(...):" + e.Message);
            }
        }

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
            // The procedure receives the table name, the bare filter with no WHERE, CardNo as the
            // key field, the order text and the page position.
            SqlParameter[] parms = new SqlParameter[]{
				PRINENOR.Utils.SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix+"Cancelled_Cards"),
				PRINENOR.Utils.SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
				PRINENOR.Utils.SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"CardNo"),
				PRINENOR.Utils.SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
                PRINENOR.Utils.SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
                PRINENOR.Utils.SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)
			};

            try
            {
                DataSet ds = PRINENOR.Utils.SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
                return ds.Tables[0];
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "CancelledCard.GetDataList(...):" + e.Message);
            }
        }
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // The validation sits inside the try here, so the WHERE and AND errors come out
                // wrapped with the CODE_PATH prefix, unlike in the list methods.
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
                    // There is no "1=1" here. A filter "Shop_Code='01'" gives "SELECT COUNT(*)
                    // FROM ...Cancelled_Cards WHERE Shop_Code='01'".
                    sqlFilter = "WHERE " + sqlFilter;
                }
                string sql = SQL_GETLIST_CNT + " " + sqlFilter;
                // COUNT(*) returns an int, so the unboxing cast matches.
                return (int)PRINENOR.Utils.SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sql);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "CancelledCard.GetDataListCnt(...):" + e.Message);
            }
        }

        /// <summary>
        /// The names match the placeholders of both SQL_INSERT and SQL_UPDATE, and each of those
        /// statements uses all six.
        /// </summary>
        private SqlParameter[] GetParameters(CancelledCardInfo entity)
        {
            SqlParameter[] parms = new SqlParameter[]{                   
                   PRINENOR.Utils.SQLHelper.MakeInParam("@CardNo",SqlDbType.VarChar,entity.CardNo),
                   PRINENOR.Utils.SQLHelper.MakeInParam("@Operate_Date",SqlDbType.DateTime,entity.Operate_Date),
                   PRINENOR.Utils.SQLHelper.MakeInParam("@Operator_Code",SqlDbType.VarChar,entity.Operator_Code),
                   PRINENOR.Utils.SQLHelper.MakeInParam("@Operator_Name",SqlDbType.VarChar,entity.Operator_Name),
                   PRINENOR.Utils.SQLHelper.MakeInParam("@Shop_Code",SqlDbType.VarChar,entity.Shop_Code),
                   PRINENOR.Utils.SQLHelper.MakeInParam("@Shop_Name",SqlDbType.VarChar,entity.Shop_Name)
               };
            return parms;
        }
        private SqlParameter[] GetKeyParameter(string cardNo)
        {
            SqlParameter[] parms = new SqlParameter[]{                   
				PRINENOR.Utils.SQLHelper.MakeInParam("@CardNo",SqlDbType.VarChar,cardNo)
			};
            return parms;
        }

    }
}
