/*
 * Reads and writes rows of the SMS send-reason dictionary table, named by the configured table
 * prefix plus SMS_SendReason_Dict and keyed by Reason_Code. The write and lookup methods build
 * SqlParameter arrays through GetParameters or GetKeyParameter and make one SQLHelper call each.
 * The list and count methods append the caller's filter and order text to fixed SELECT statements,
 * and paging is handed to a prefixed stored procedure. Any failure during execution is rethrown as
 * a plain Exception whose message starts with CODE_PATH and the method name.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core.Config;
using PRINENOR.Modules.ObneVel.Core.Model.SMS;

namespace PRINENOR.Modules.ObneVel.Core.DataAccess.SMS
{
    /// <summary>
    /// 短信发送原因字典表数据访问类
    /// </summary>
    public class SMSSendReason : DAOBase
    {
        #region Declare

        /// <summary>
        /// Prefix for every rethrown error message, so a failure reads like
        /// "DAL.SMSSendReason.SMSSendReason.Insert(...):" followed by the database message.
        /// </summary>
        private const string CODE_PATH = "DAL.SMSSendReason.";
        #endregion

        #region SQL Define
        /// <summary>
        /// Static, so it is read from DBConfig once when the type is first initialized; the
        /// instance SQL strings below are built from it at construction, and later changes to
        /// DBConfig.Tb_Prefix are not seen here.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;
        private string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "SMS_SendReason_Dict" + "(Reason_Code,Reason_Name,Status)" + "VALUES(@Reason_Code,@Reason_Name,@Status)";
        private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "SMS_SendReason_Dict" + " WHERE Reason_Code=@Reason_Code";
        /// <summary>
        /// Reason_Code is set to the same value it is matched on, so Update can never change a key;
        /// only Reason_Name and Status take new values.
        /// </summary>
        private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "SMS_SendReason_Dict" + " SET Reason_Code=@Reason_Code,Reason_Name=@Reason_Name,Status=@Status" + " WHERE Reason_Code=@Reason_Code";
        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "SMS_SendReason_Dict" + " WHERE Reason_Code=@Reason_Code";
        /// <summary>
        /// Same text as SQL_GETENTITY; existence is decided by whether the reader yields any row,
        /// not by a count.
        /// </summary>
        private string SQL_EXISTS_BY_ID = "SELECT * FROM " + Tb_Prefix + "SMS_SendReason_Dict" + " WHERE Reason_Code=@Reason_Code";
        private string SQL_EXISTS_BY_NAME = "SELECT * FROM " + Tb_Prefix + "SMS_SendReason_Dict" + " WHERE Reason_Name=@Reason_Name";
        private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "SMS_SendReason_Dict";
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "SMS_SendReason_Dict";
        /// <summary>
        /// Stored procedure that receives the table name, filter, key field, order, page index and
        /// page size for paged reads.
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";

        #endregion

        #region BaseOpe
        /// <summary>
        /// Holds the array built by the most recent Insert or Update on this instance; Delete and
        /// the lookups build local arrays instead.
        /// </summary>
        private SqlParameter[] parms;
        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="entity">短信发送原因实体数据</param>
        /// <returns> true/false:是否成功</returns>
        public bool Insert(SMSSendReasonInfo entity)
        {
            try
            {
                this.parms = this.GetParameters(entity);
                // ExecuteNonQuery returns the number of affected rows; a database error such as a
                // constraint violation arrives as an exception and is rewrapped below.
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, this.SQL_INSERT, this.parms);
                return result > 0 ? true : false;
            }
            catch (Exception ex)
            {
                // Only the inner message text is carried over; the original exception is not
                // attached as InnerException, so its type and stack trace are lost.
                throw new Exception(CODE_PATH + "SMSSendReason.Insert(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据主键删除
        /// </summary>
        /// <param name="reason_Code">短信发送原因编码</param>
        /// <returns>true/false:是否成功</returns>
        public bool Delete(string reason_Code)
        {
            try
            {
                SqlParameter[] parms = this.GetKeyParameter(reason_Code);
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, this.SQL_DELETE, parms);
                // Zero affected rows, meaning no row had that Reason_Code, yields false rather
                // than an exception.
                return result > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSendReason.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据主键修改
        /// </summary>
        /// <param name="entity">短信发送原因实体数据</param>
        /// <returns></returns>
        public bool Update(SMSSendReasonInfo entity)
        {
            try
            {
                this.parms = this.GetParameters(entity);
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, this.SQL_UPDATE, this.parms);
                // False when no row has entity.Reason_Code, so Update never creates a missing row.
                return result > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSendReason.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 验证该短信发送原因编码是否存在
        /// </summary>
        /// <param name="reason_Code">短信发送原因编码</param>
        /// <returns></returns>
        public bool ExistsByID(string reason_Code)
        {
            bool result = false;
            try
            {
                SqlParameter[] parms = this.GetKeyParameter(reason_Code);
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, this.SQL_EXISTS_BY_ID, parms);
                // Only the first row is checked; one or many matching rows both give true.
                if (dr.Read())
                {
                    result = true;
                }
                dr.Close();
                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSendReason.ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 验证该短信发送原因名称是否已经存在
        /// </summary>
        /// <returns>true/false:是否存在</returns>
        public bool ExistsByName(string reason_Name)
        {
            bool result = false;
            try
            {
                // The name is sent as VarChar, so whether the match ignores case or trailing
                // spaces follows the database collation.
                SqlParameter[] parms = {
                    SQLHelper.MakeInParam("@Reason_Name", SqlDbType.VarChar,reason_Name)
                };
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, this.SQL_EXISTS_BY_NAME, parms);
                if (dr.Read())
                {
                    result = true;
                }
                dr.Close();
                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSendReason.ExistsByName(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据主键查询短信发送原因实体数据
        /// </summary>
        /// <param name="reason_Code">短信发送原因编码</param>
        /// <returns></returns>
        public SMSSendReasonInfo GetEntity(string reason_Code)
        {
            // Created before the query, so a code with no row returns an entity whose fields keep
            // their defaults; callers never get null back and must inspect the fields to tell the
            // cases apart.
            SMSSendReasonInfo entity = new SMSSendReasonInfo();
            try
            {
                SqlParameter[] parms = this.GetKeyParameter(reason_Code);
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, this.SQL_GETENTITY, parms);
                if (dr.Read())
                {
                    // Each column passes through ToString, so a NULL column becomes an empty
                    // string because DBNull.ToString returns empty.
                    entity.Reason_Code = dr["Reason_Code"].ToString();
                    entity.Reason_Name = dr["Reason_Name"].ToString();
                    entity.Status = dr["Status"].ToString();
                }
                dr.Close();
                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSendReason.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据查询条件查询相应的数据列表
        /// </summary>
        /// <param name="sqlFilter">SQL查询条件</param>
        /// <param name="orderBy">排序条件</param>
        /// <returns></returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // A null filter is treated as empty, which lists the whole table.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            // Trimming and upper-casing makes " where ..." and "And ..." fail alike; such text is
            // refused because this method adds its own " WHERE 1=1 AND " before the filter, and
            // any filter whose first letters are WHERE or AND is refused too. These throws sit
            // outside the try, so they carry no CODE_PATH prefix.
            if (sqlFilterUpper.StartsWith("WHERE"))
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            if (sqlFilterUpper.StartsWith("AND"))
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            string strSQL = SQL_GETLIST;
            // Example: filter "Status='1'" with orderBy "Reason_Code" gives SELECT * FROM
            // <prefix>SMS_SendReason_Dict WHERE 1=1 AND Status='1' ORDER BY Reason_Code; both
            // strings are placed into the SQL exactly as passed.
            if (!string.IsNullOrEmpty(sqlFilter))
                strSQL += " WHERE 1=1 AND " + sqlFilter;
            if (!string.IsNullOrEmpty(orderBy))
                strSQL += " ORDER BY " + orderBy;
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, strSQL, this.parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSendReason.GetDataList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 执行分页查询
        /// </summary>
        /// <param name="currPage">当前页数</param>
        /// <param name="pageSize">每页显示的记录数</param>
        /// <param name="sqlFilter">SQL过滤条件</param>
        /// <returns></returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            // Same filter rules as the unpaged overload, checked before any database call.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            if (sqlFilterUpper.StartsWith("AND"))
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            // The filter goes to the procedure as a bare condition without WHERE, with Reason_Code
            // named as the key field; currPage and pageSize are passed through unchecked.
            SqlParameter[] parms ={
                 SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix+"SMS_SendReason_Dict"),
                 SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
                 SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"Reason_Code"),
                 SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
                 SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
                 SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)
            };
            try
            {
                // Runs on the inherited ConnectionString property, whereas the other methods here
                // use DBConfig.ConnectionString.
                DataSet ds = SQLHelper.ExecuteDataset(this.ConnectionString, CommandType.StoredProcedure, this.PRO_GETLIST, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSendReason.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取数据记录数
        /// </summary>
        /// <param name="sqlFilter">SQL过滤条件</param>
        /// <returns></returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Unlike the list methods, these checks run inside the try, so a rejected filter
                // reaches the caller with the CODE_PATH and method prefix.
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                if (sqlFilterUpper.StartsWith("WHERE"))
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                if (sqlFilterUpper.StartsWith("AND"))
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                // Example: "Status='1'" becomes SELECT COUNT(*) FROM <prefix>SMS_SendReason_Dict
                // WHERE Status='1'; an empty filter leaves only a trailing space and counts every
                // row.
                if (!string.IsNullOrEmpty(sqlFilter))
                    sqlFilter = "WHERE " + sqlFilter;
                string strSQL = SQL_GETLIST_CNT + " " + sqlFilter;
                // COUNT(*) comes back as a boxed int, so the cast unboxes it without any
                // conversion.
                return (Int32)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, strSQL);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSendReason.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 组织插入元素
        /// </summary>
        /// <param name="entity">短信发送原因实体数据</param>
        /// <returns></returns>
        private SqlParameter[] GetParameters(SMSSendReasonInfo entity)
        {
            // The parameter names match the placeholders of both SQL_INSERT and SQL_UPDATE, so one
            // builder serves both; all three values, Status included, are sent as VarChar.
            SqlParameter[] parms ={
                    SQLHelper.MakeInParam("@Reason_Code", SqlDbType.VarChar, entity.Reason_Code),
					SQLHelper.MakeInParam("@Reason_Name", SqlDbType.VarChar, entity.Reason_Name),
					SQLHelper.MakeInParam("@Status", SqlDbType.VarChar, entity.Status)
				};
            return parms;
        }

        /// <summary>
        /// 根据主键组织相关主键参数
        /// </summary>
        /// <param name="reason_Code"></param>
        /// <returns></returns>
        private SqlParameter[] GetKeyParameter(string reason_Code)
        {
            // The single @Reason_Code parameter used by Delete, ExistsByID and GetEntity, whose
            // statements all filter on that name.
            SqlParameter[] parms ={
                    SQLHelper.MakeInParam("@Reason_Code", SqlDbType.VarChar, reason_Code)
				};
            return parms;
        }
        #endregion
    }
}
