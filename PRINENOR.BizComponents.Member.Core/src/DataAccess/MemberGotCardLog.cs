/*
 * Stores and reads card-holding records in the prefixed Member_GotCard_Logs table. Insert writes
 * one record from a MemberGotCardLogInfo on the caller's transaction, while Delete, GetEntity and
 * the list and count queries each run on a connection string. GetParameters and GetKeyParameter
 * build the SqlParameter arrays those statements need. The two GetDataList overloads and
 * GetDataListCnt share one rule: the caller's filter is a bare condition that must not start with
 * WHERE or AND, because the code adds that keyword itself. Database errors are rethrown as a new
 * Exception whose message starts with CODE_PATH and the method name.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.Utils;

namespace PRINENOR.BizComponents.Member.Core.DataAccess
{
    /// <summary>
    /// 持卡流水
    /// </summary>
    public class MemberGotCardLog : DAOBase
    {
        #region Constructor
        #endregion

        #region Defines
        /// <summary>
        /// Start of every wrapped error message; the catch blocks add the class and method name and
        /// the inner message.
        /// </summary>
        private const string CODE_PATH = "DAL.MemberGotCardLog.";

        /// <summary>
        /// Read once at type initialisation, so every SQL string below and the table name passed to
        /// the pager use the same prefix.
        /// </summary>
        private static readonly string Tb_Prefix = PRINENOR.BizComponents.Member.Core.Config.DBConfig.Tb_Prefix;//表名前缀

        /// <summary>
        /// RID is not in the column list, so this statement never sets it from entity.RID.
        /// </summary>
        private string SQL_INSERT = string.Format("INSERT INTO {0}Member_GotCard_Logs(MemberID,Name,Sex,MobileNo,CardNo,Got_Date,Operator_Code,Operator_Name,Shop_Code,Shop_Name)VALUES(@MemberID,@Name,@Sex,@MobileNo,@CardNo,@Got_Date,@Operator_Code,@Operator_Name,@Shop_Code,@Shop_Name)", Tb_Prefix);//插入语句
        private string SQL_DELETE = string.Format("DELETE FROM {0}Member_GotCard_Logs WHERE RID=@RID", Tb_Prefix);//删除语句
        private string SQL_GETENTITY = string.Format("SELECT * FROM {0}Member_GotCard_Logs WHERE RID=@RID", Tb_Prefix);//获取实体语句
        /// <summary>
        /// Bare SELECT that GetDataList(string, string) extends with WHERE 1=1 AND filter and an
        /// optional ORDER BY.
        /// </summary>
        private string SQL_GETLIST = string.Format("SELECT * FROM {0}Member_GotCard_Logs",Tb_Prefix);//获取列表语句
	    /// <summary>
	    /// GetDataListCnt appends WHERE and the filter directly, without the 1=1 clause.
	    /// </summary>
	    private string SQL_GETLIST_CNT = string.Format("SELECT COUNT(*) FROM {0}Member_GotCard_Logs",Tb_Prefix);//获取列表数量语句
        /// <summary>
        /// Name of the paging stored procedure, built with the same table prefix; only the paged
        /// GetDataList calls it.
        /// </summary>
        private string PRO_GETLIST = string.Format("{0}Pager201301", Tb_Prefix);
        #endregion

        #region Methods
        /// <summary>
        /// Written only by Insert; the other methods declare a local parms that hides this field.
        /// </summary>
        private SqlParameter[] parms;

         /// <summary>
        /// 插入数据
        /// </summary>
        /// <param name="entity">持卡流水实体</param>
        /// <param name="trans">事务</param>
        /// <returns>插入结果</returns>
        public bool Insert(MemberGotCardLogInfo entity, SqlTransaction trans)
        {
            try
            {
                parms = GetParameters(entity);
                // Runs on the caller's transaction, so the row becomes permanent only when the
                // caller commits.
                int result = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_INSERT, parms);
                // True when at least one row was inserted; database errors surface through the
                // catch, not as false.
                return result > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberGotCardLog.Insert(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 删除数据
        /// </summary>
        /// <param name="rID">唯一标识符</param>
        /// <returns>删除结果</returns>
        public bool Delete(int rID)
        {
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                // Uses DBConfig.ConnectionString with no transaction, so the delete stands on its
                // own; a RID that matches no row returns false.
                int result = SQLHelper.ExecuteNonQuery(PRINENOR.BizComponents.Member.Core.Config.DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);
                return result > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberGotCardLog.Delete(...):" + ex.Message);
            }
        }

     

     
        /// <summary>
        /// 获取持卡流水实体
        /// </summary>
        /// <param name="rID">唯一标识符</param>
        /// <returns>持卡流水实体</returns>
        public MemberGotCardLogInfo GetEntity(int rID)
        {
            // Created before the query so that a RID with no row still returns an entity, left as
            // the MemberGotCardLogInfo constructor sets it, instead of null.
            MemberGotCardLogInfo entity = new MemberGotCardLogInfo();
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                SqlDataReader reader = SQLHelper.ExecuteReader(PRINENOR.BizComponents.Member.Core.Config.DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
                // Only the first row is read. String columns go through ToString, so a NULL
                // becomes an empty string, while a NULL Got_Date makes Convert.ToDateTime throw
                // and the catch wraps it.
                if (reader.Read())
                {
                    entity.RID = Convert.ToInt32(reader["RID"]);
                    entity.MemberID = reader["MemberID"].ToString();
                    entity.Name = reader["Name"].ToString();
                    entity.Sex = reader["Sex"].ToString();
                    entity.MobileNo = reader["MobileNo"].ToString();
                    entity.CardNo = reader["CardNo"].ToString();
                    entity.Got_Date = Convert.ToDateTime(reader["Got_Date"]);
                    entity.Operator_Code = reader["Operator_Code"].ToString();
                    entity.Operator_Name = reader["Operator_Name"].ToString();
                    entity.Shop_Code = reader["Shop_Code"].ToString();
                    entity.Shop_Name = reader["Shop_Name"].ToString();
                }
                // Closes the reader on the success path before the entity is returned.
                reader.Close();
                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberGotCardLog.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取列表
        /// </summary>
        /// <param name="sqlFilter">过滤条件表达式(如:[enabled]!=0 and [gddm] LIKE '010%')</param>
        /// <param name="orderBy">排序表达式(如:[enabled] DESC)</param>
        /// <returns>持卡流水查询结果集</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // Null becomes empty so the ToUpper and StartsWith checks below never see null.
            sqlFilter = string.IsNullOrEmpty(sqlFilter) ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            // The checks use a trimmed, upper-cased copy, so " where x=1" is rejected too; these
            // throws sit outside the try and reach the caller without the CODE_PATH prefix.
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            else if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            string sql = SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // Example: filter "[enabled]!=0" and orderBy "[enabled] DESC" give SELECT * FROM
                // prefixMember_GotCard_Logs WHERE 1=1 AND [enabled]!=0 ORDER BY [enabled] DESC.
                sql += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                sql += " ORDER BY " + orderBy;
            }
            try
            {
                // Only the first table of the returned DataSet is handed back.
                return SQLHelper.ExecuteDataset(PRINENOR.BizComponents.Member.Core.Config.DBConfig.ConnectionString, CommandType.Text, sql).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberGotCardLog.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取持卡流水分页查询结果集
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">分页大小</param>
        /// <param name="sqlFilter">过滤条件表达式</param>
        /// <param name="orderBy">排序表达式</param>
        /// <returns>持卡流水查询结果集</returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            sqlFilter = string.IsNullOrEmpty(sqlFilter) ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            else if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            // The filter goes to the procedure without a leading WHERE, and RID is named as the
            // key field; orderBy is passed as given, even when null or empty.
            SqlParameter[] parms = new SqlParameter[6]{
            SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix + "Member_GotCard_Logs"),
            SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
            SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"RID"),
            SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
            SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
            SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)
            };
            try
            {
                // Uses the ConnectionString member rather than the DBConfig.ConnectionString used
                // by the non-paged overload.
                return SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberGotCardLog.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取持卡流水数量
        /// </summary>
        /// <param name="sqlFilter">过滤条件表达式</param>
        /// <returns>持卡流水数量</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Here the keyword checks sit inside the try, so their exceptions come back
                // wrapped with the CODE_PATH prefix, unlike in GetDataList.
                sqlFilter = string.IsNullOrEmpty(sqlFilter) ? string.Empty : sqlFilter;
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                if (sqlFilterUpper.StartsWith("WHERE"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                }
                else if (sqlFilterUpper.StartsWith("AND"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                }

                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    // Example: "Shop_Code='01'" becomes SELECT COUNT(*) FROM
                    // prefixMember_GotCard_Logs WHERE Shop_Code='01'; an empty filter leaves only
                    // a trailing space.
                    sqlFilter = "WHERE " + sqlFilter;
                }
                string sql = SQL_GETLIST_CNT + " " + sqlFilter;
                // SQL Server types COUNT(*) as int, so the boxed scalar unboxes straight to int.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sql);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberGotCardLog.GetDataListCnt(...):" + ex.Message);
            }
        }
        #endregion
        #region Helper method
        /// <summary>
        /// 获取持卡流水参数数组
        /// </summary>
        /// <param name="entity">持卡流水实体</param>
        /// <returns>持卡流水参数数组</returns>
        private SqlParameter[] GetParameters(MemberGotCardLogInfo entity)
        {
            // SqlClient binds text-command parameters by name, so order here does not matter; @RID
            // is included although SQL_INSERT lists no RID column.
            SqlParameter[] parms = new SqlParameter[11]{
            SQLHelper.MakeInParam("@RID",SqlDbType.Int,entity.RID),
            SQLHelper.MakeInParam("@MemberID",SqlDbType.VarChar,entity.MemberID),
            SQLHelper.MakeInParam("@Name",SqlDbType.VarChar,entity.Name),
            SQLHelper.MakeInParam("@Sex",SqlDbType.VarChar,entity.Sex),
            SQLHelper.MakeInParam("@MobileNo",SqlDbType.VarChar,entity.MobileNo),
            SQLHelper.MakeInParam("@CardNo",SqlDbType.VarChar,entity.CardNo),
            SQLHelper.MakeInParam("@Got_Date",SqlDbType.DateTime,entity.Got_Date),
            SQLHelper.MakeInParam("@Operator_Code",SqlDbType.VarChar,entity.Operator_Code),
            SQLHelper.MakeInParam("@Operator_Name",SqlDbType.VarChar,entity.Operator_Name),
            SQLHelper.MakeInParam("@Shop_Code",SqlDbType.VarChar,entity.Shop_Code),
            SQLHelper.MakeInParam("@Shop_Name",SqlDbType.VarChar,entity.Shop_Name)
            };
            return parms;
        }

        /// <summary>
        /// 获取持卡流水唯一标识符参数数组
        /// </summary>
        /// <param name="rID">唯一标识符</param>
        /// <returns>持卡流水参数数组</returns>
        private SqlParameter[] GetKeyParameter(int rID)
        {
            // Single @RID parameter shared by Delete and GetEntity.
            SqlParameter[] parms = new SqlParameter[]{ 
            SQLHelper.MakeInParam("@RID", SqlDbType.Int, rID)
            };
            return parms;
        }
        #endregion
    }
}
