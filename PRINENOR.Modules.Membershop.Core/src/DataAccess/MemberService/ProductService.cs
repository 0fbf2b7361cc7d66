/*
 * Reads and writes rows of the Member_ProductService table, whose name is built from the
 * configured table prefix. Single-row writes either enlist in a transaction the caller supplies
 * (Insert, the two-argument Update, UpdateStatus) or open their own connection through
 * DBConfig.ConnectionString. Most row-building writes get their parameters from GetParameters, and
 * lookups by key get theirs from GetKeyParameter. Every public method catches any failure and
 * throws a new Exception whose message is CODE_PATH plus the method name plus the original
 * message. The list methods splice a caller-written filter fragment into SQL text or pass it to
 * the paging stored procedure.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Config;

namespace PRINENOR.Modules.Membershop.Core.DataAccess.MemberService
{
	/// <summary>
	/// 类：ProductService
	/// </summary>
	public class ProductService : DAOBase
	{
        #region 变量

        /// <summary>
        /// Read once from DBConfig when the type is first used; every SQL string below bakes this
        /// prefix in when an instance is built, so changing DBConfig.Tb_Prefix later does not
        /// affect existing instances.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;
        /// <summary>
        /// Prefix for every wrapped error message, so a failure in Insert reads as
        /// "DAL.ProductService.ProductService.Insert(...):" followed by the original message.
        /// </summary>
        private const string CODE_PATH = "DAL.ProductService.";
        /// <summary>
        /// SQL语句块
        /// </summary>
        private string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "Member_ProductService(Consume_ID,Consume_BizNo,CardNo,MemberID,Name,Sex,MobileNo,Item_Type,Item_Category,Item_Code,Item_Name,Charges,Salesman_Code,Salesman_Name,Service_BeginDate,Service_EndDate,UID,Service_Desc,Remark,Register_Date,Operator_Code,Operator_Name,Shop_Code,Shop_Name,Status,Renew_Times,Renew_Intention,Last_Notify_Times,Last_Notify_Date,Last_Notify_OperatorCode,Last_Notify_OperatorName)VALUES(@Consume_ID,@Consume_BizNo,@CardNo,@MemberID,@Name,@Sex,@MobileNo,@Item_Type,@Item_Category,@Item_Code,@Item_Name,@Charges,@Salesman_Code,@Salesman_Name,@Service_BeginDate,@Service_EndDate,@UID,@Service_Desc,@Remark,@Register_Date,@Operator_Code,@Operator_Name,@Shop_Code,@Shop_Name,@Status,@Renew_Times,@Renew_Intention,@Last_Notify_Times,@Last_Notify_Date,@Last_Notify_OperatorCode,@Last_Notify_OperatorName);SELECT SCOPE_IDENTITY() AS ID";
        /// <summary>
        /// Deletes by the RID key; the parameter comes from GetKeyParameter.
        /// </summary>
        private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "Member_ProductService WHERE RID=@RID";
        /// <summary>
        /// Every column in SQL_INSERT is also set here, matched on RID, so the full 31-element
        /// array from GetParameters serves both statements; RID only matters for this WHERE clause.
        /// </summary>
        private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "Member_ProductService SET Consume_ID=@Consume_ID,Consume_BizNo=@Consume_BizNo,CardNo=@CardNo,MemberID=@MemberID,Name=@Name,Sex=@Sex,MobileNo=@MobileNo,Item_Type=@Item_Type,Item_Category=@Item_Category,Item_Code=@Item_Code,Item_Name=@Item_Name,Charges=@Charges,Salesman_Code=@Salesman_Code,Salesman_Name=@Salesman_Name,Service_BeginDate=@Service_BeginDate,Service_EndDate=@Service_EndDate,UID=@UID,Service_Desc=@Service_Desc,Remark=@Remark,Register_Date=@Register_Date,Operator_Code=@Operator_Code,Operator_Name=@Operator_Name,Shop_Code=@Shop_Code,Shop_Name=@Shop_Name,Status=@Status,Renew_Times=@Renew_Times,Renew_Intention=@Renew_Intention,Last_Notify_Times=@Last_Notify_Times,Last_Notify_Date=@Last_Notify_Date,Last_Notify_OperatorCode=@Last_Notify_OperatorCode,Last_Notify_OperatorName=@Last_Notify_OperatorName WHERE RID=@RID";
        /// <summary>
        /// Touches only the Status column; the other single-purpose updates below follow the same
        /// pattern for their own columns.
        /// </summary>
        private string SQL_UPDATESTATUS = "UPDATE " + Tb_Prefix + "Member_ProductService SET Status=@Status WHERE RID=@RID";
        private string SQL_UPDATE_RENEWINTENTION = "UPDATE " + Tb_Prefix + "Member_ProductService SET Renew_Intention=@Renew_Intention WHERE RID=@RID";
        private string SQL_UPDATE_LASTNOTIFYINFO = "UPDATE " + Tb_Prefix + "Member_ProductService SET Last_Notify_Times=@Last_Notify_Times,Last_Notify_Date=@Last_Notify_Date,Last_Notify_OperatorCode=@Last_Notify_OperatorCode,Last_Notify_OperatorName=@Last_Notify_OperatorName WHERE RID=@RID";
        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "Member_ProductService WHERE RID=@RID";
        /// <summary>
        /// Only rows whose Status is the string '1' count as matches; rows with any other status
        /// are ignored by ExistsByUID.
        /// </summary>
        private string SQL_EXISTS_BY_UID = "SELECT * FROM " + Tb_Prefix + "Member_ProductService WHERE UID=@UID AND Status='1'";
        /// <summary>
        /// Same Status='1' restriction as SQL_EXISTS_BY_UID, but matched on Consume_ID.
        /// </summary>
        private string SQL_EXISTS_BY_CONSUMEID = "SELECT * FROM " + Tb_Prefix + "Member_ProductService WHERE Consume_ID=@Consume_ID AND Status='1'";
        /// <summary>
        /// Base text that GetDataList extends with an optional WHERE and ORDER BY clause.
        /// </summary>
        private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "Member_ProductService";
        /// <summary>
        /// Base text that GetDataListCnt extends with an optional WHERE clause.
        /// </summary>
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "Member_ProductService";
        /// <summary>
        /// Name of the stored procedure used for paged lists, also carrying the table prefix.
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";

        /// <summary>
        /// 命令参数数组
        /// </summary>
        private SqlParameter[] parms;
        #endregion

        #region 构造函数
        /// <summary>
        /// Has no body; all SQL text is set up by the field initializers above.
        /// </summary>
        public ProductService() { }
        #endregion

		#region 数据修改操作 - 公共函数

        #region Insert(Entity entity, SqlTransaction trans, out int keyID)
        /// <summary>
        /// 插入新记录
        /// </summary>
        /// <param name="entity">实体</param>
        /// <param name="trans">事务</param>
        /// <param name="keyID">新ID</param>
        /// <returns>true成功，false失败</returns> 
        public bool Insert(Models.MemberService.ProductServiceInfo entity, SqlTransaction trans, out int keyID)
        {
            // Assigned before the try so the out parameter is set even if the insert throws.
            keyID = 0;

            // The caller owns the transaction and must commit or roll it back; this method only
            // runs the statement inside it.
            try
            {
                // Stored in the shared parms field, which Update, UpdateStatus and the other
                // writes also overwrite.
                parms = GetParameters(entity);
                // The batch ends with SELECT SCOPE_IDENTITY(), so the scalar result is the
                // identity value generated by this insert in the same scope.
                object insertedID = SQLHelper.ExecuteScalar(trans, CommandType.Text, SQL_INSERT, parms);

                // keyID is only replaced when the returned value is present and positive;
                // otherwise it stays 0.
                if (insertedID != null && Convert.ToInt32(insertedID) > 0)
                {
                    keyID = int.Parse(insertedID.ToString());
                }

                // Returns true whenever the statement ran without an exception, even if keyID
                // stayed 0; callers needing the new row should check keyID.
                return true;
            }
            catch (Exception ex)
            {
                // Only the message text of the original exception is carried over, not its type or
                // stack trace.
                throw new Exception(CODE_PATH + "ProductService.Insert(...):" + ex.Message);
            }
        }

        #endregion

        #region Delete(int rID)
        
        /// <summary>
        ///删除一条记录
        ///</summary>
        ///<param name="rID">ID</param>
        ///<returns>true成功，false失败</returns>  
        public bool Delete(int rID)
        {
            // Runs on its own connection, not a transaction, so the delete takes effect
            // immediately.
            try
            {
                // Builds the single @RID parameter.
                SqlParameter[] keyParms = GetKeyParameter(rID);
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, keyParms);
                // True only if at least one row was removed; a RID that does not exist returns
                // false rather than throwing.
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ProductService.Delete(...):" + ex.Message);
            }
        }
        #endregion

        #region Update(Entity entity)
        /// <summary>
        ///更新一条记录
        ///<param name="entity">实体</param>
        ///<returns>true成功，false失败</returns>  
        public bool Update(Models.MemberService.ProductServiceInfo entity)
        {
            // Runs on its own connection; use the overload that takes a SqlTransaction to join a
            // caller's transaction.
            try
            {
                // Every column is overwritten from the entity, so a partially filled entity will
                // blank or zero the columns it leaves unset.
                parms = GetParameters(entity);
                // All columns of the matching row are replaced; rows are selected by entity.RID.
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
                // False when no row has entity.RID, for example when RID is 0 on a fresh entity.
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ProductService.Update(...):" + ex.Message);
            }
        }
        #endregion

        #region Update(Entity entity, SqlTransaction trans)
        /// <summary>
        ///更新一条记录
        ///<param name="entity">实体</param>
        ///<param name="trans">事务</param>
        ///<returns>true成功，false失败</returns>  
        public bool Update(Models.MemberService.ProductServiceInfo entity, SqlTransaction trans)
        {
            // Same full-row update as the other overload, but inside the caller's transaction; it
            // is not committed here.
            try
            {
                // GetParameters supplies @RID plus every column parameter the UPDATE text names.
                parms = GetParameters(entity);
                // Runs inside the caller's transaction; committing or rolling back stays with the
                // caller.
                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_UPDATE, parms);
                // False when no row matched entity.RID.
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ProductService.Update(...):" + ex.Message);
            }
        }
        #endregion

        #region UpdateStatus(int rID, string status, SqlTransaction trans)
        /// <summary>
        /// 更新状态
        /// </summary>
        /// <param name="rID">ID</param>
        /// <param name="status">状态</param>
        /// <param name="trans">事务</param>
        /// <returns>true成功，false失败</returns>
        public bool UpdateStatus(int rID, string status, SqlTransaction trans)
        {
            // Must run inside the caller's transaction; only Status changes.
            try
            {
                // Built inline instead of through GetParameters because the statement names only
                // two parameters.
                parms = new SqlParameter[]
                       {
                           SQLHelper.MakeInParam("@RID", SqlDbType.Int, rID),
                           SQLHelper.MakeInParam("@Status", SqlDbType.VarChar, status)
                       };

                // The new status is written as the given string; a '1' here makes the row visible
                // to ExistsByUID and ExistsByConsumeID.
                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_UPDATESTATUS,parms);
                // True only if a row with this RID exists.
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ProductService.UpdateStatus(...):" + ex.Message);
            }
        }
        #endregion

        #region UpdateRenewIntention(int rID, string renewIntention)
        /// <summary>
        /// 更新续费意向
        /// </summary>
        /// <param name="rID">ID</param>
        /// <param name="renewIntention">续费意向</param>
        /// <returns>true成功，false失败</returns>
        public bool UpdateRenewIntention(int rID, string renewIntention)
        {
            // Runs on its own connection and changes only Renew_Intention.
            try
            {
                // Only the two parameters the statement names are built.
                parms = new SqlParameter[]
                       {
                           SQLHelper.MakeInParam("@RID", SqlDbType.Int, rID),
                           SQLHelper.MakeInParam("@Renew_Intention", SqlDbType.VarChar, renewIntention)
                       };

                // Not transactional; the change is committed as soon as the statement completes.
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE_RENEWINTENTION, parms);
                // False when no row has this RID.
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ProductService.UpdateRenewIntention(...):" + ex.Message);
            }
        }
        #endregion

        #region UpdateLastNotifyInfo(int rID, int lastNotifyTimes,DateTime lastNotifyDate,string lastNotifyOperatorCode,string lastNotifyOperatorName)
        /// <summary>
        /// 更新最后通知信息
        /// </summary>
        /// <param name="rID">ID</param>
        /// <param name="lastNotifyTimes">次数</param>
        /// <param name="lastNotifyDate">日期</param>
        /// <param name="lastNotifyOperatorCode">操作员编码</param>
        /// <param name="lastNotifyOperatorName">操作员名称</param>
        /// <returns>true成功，false失败</returns>
        public bool UpdateLastNotifyInfo(int rID,int lastNotifyTimes,DateTime lastNotifyDate,string lastNotifyOperatorCode,string lastNotifyOperatorName)
        {
            // Writes the four Last_Notify columns together in one statement, on its own
            // connection.
            try
            {
                // The caller supplies the new count; this method does not read or increment the
                // stored Last_Notify_Times.
                parms = new SqlParameter[] 
                        {
                            SQLHelper.MakeInParam("@RID", SqlDbType.Int, rID),
                            SQLHelper.MakeInParam("@Last_Notify_Times", SqlDbType.Int, lastNotifyTimes),
                            SQLHelper.MakeInParam("@Last_Notify_Date", SqlDbType.DateTime, lastNotifyDate),
                            SQLHelper.MakeInParam("@Last_Notify_OperatorCode", SqlDbType.VarChar, lastNotifyOperatorCode),
                            SQLHelper.MakeInParam("@Last_Notify_OperatorName", SqlDbType.VarChar, lastNotifyOperatorName) 
                        };

                // Not transactional; the change is committed as soon as the statement completes.
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE_LASTNOTIFYINFO, parms);
                // False when no row has this RID.
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ProductService.UpdateLastNotifyInfo(...):" + ex.Message);
            }
        }
        #endregion

        #endregion

        #region 对象实体 - 公共函数

        #region ExistsByUID(string UID)
        /// <summary>
        ///根据UID是否存在记录
        ///</summary>
        ///<param name="UID">UID</param>
        ///<returns>true成功，false失败</returns>
        public bool ExistsByUID(string UID)
        {
            // Stays false unless the query returns at least one row.
            bool exists = false;

            // Despite the doc comment's wording, true here means a matching row with Status '1'
            // exists, not that an operation succeeded.
            try
            {
                // A local array that hides the shared parms field, so this lookup does not
                // overwrite it.
                SqlParameter[] parms = new SqlParameter[]
                                       {
                                           SQLHelper.MakeInParam("@UID", SqlDbType.VarChar, UID) 
                                       };

                // Selects whole rows, but only whether a first row exists is used.
                SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_UID, parms);

                // One successful Read is enough; any further matching rows are not examined.
                if (reader.Read())
                {
                    exists = true;
                }

                // Closed before returning so the reader does not keep its connection open.
                reader.Close();

                // For a UID with only non-'1' rows, the result is false.
                return exists;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ProductService.ExistsByUID(...):" + ex.Message);
            }
        }
        #endregion

        #region ExistsByConsumeID(int consumeID)
        /// <summary>
        /// 根据消费小票ID是否存在记录
        /// </summary>
        /// <param name="consumeID">消费小票ID</param>
        /// <returns>true成功，false失败</returns>
        public bool ExistsByConsumeID(int consumeID)
        {
            // Stays false unless a row with this Consume_ID and Status '1' is found.
            bool exists = false;

            // Despite the doc comment's wording, true means a matching row exists, not that an
            // operation succeeded.
            try
            {
                // Local array hiding the shared parms field, as in ExistsByUID.
                SqlParameter[] parms = new SqlParameter[]
                                       {
                                           SQLHelper.MakeInParam("@Consume_ID", SqlDbType.Int, consumeID) 
                                       };

                // Selects whole rows, but only whether a first row exists is used.
                SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_CONSUMEID, parms);

                // Any matching row with Status '1' makes the result true; a match with another
                // status does not.
                if (reader.Read())
                {
                    exists = true;
                }

                // Closed before returning so the reader does not keep its connection open.
                reader.Close();

                // False when the only matching rows have a status other than '1', or when there
                // are none.
                return exists;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ProductService.ExistsByConsumeID(...):" + ex.Message);
            }
        }
        #endregion

        #region GetEntity(int rID)
        /// <summary>
        ///根据id得到一个对象实体
        ///</summary>
        ///<param name="rID">ID</param>
        ///<returns>对象实体</returns>
        public Models.MemberService.ProductServiceInfo GetEntity(int rID)
        {
            // Created before the query, so when no row has this RID the caller gets an entity with
            // default values (RID 0) instead of null.
            Models.MemberService.ProductServiceInfo entity = new Models.MemberService.ProductServiceInfo();

            // Callers that need to tell a missing row apart should check for RID 0 on the result.
            try
            {
                // Builds the single @RID parameter.
                SqlParameter[] keyParms = GetKeyParameter(rID);
				
                // Runs on its own connection, outside any transaction.
                SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, keyParms);

                // Only the first row is mapped; RID is the key so at most one is expected.
                if (reader.Read())
                {						
					// Numeric columns go through Convert.ToInt32, which throws on a database NULL;
					// that exception is then wrapped by the catch below.
					entity.RID = Convert.ToInt32(reader["RID"]);
                    entity.Consume_ID = Convert.ToInt32(reader["Consume_ID"]);
                    // String columns use ToString(), so a database NULL becomes an empty string
                    // instead of throwing.
                    entity.Consume_BizNo = reader["Consume_BizNo"].ToString();
                    entity.CardNo = reader["CardNo"].ToString();
                    entity.MemberID = reader["MemberID"].ToString();
                    entity.Name = reader["Name"].ToString();
                    entity.Sex = reader["Sex"].ToString();
                    entity.MobileNo = reader["MobileNo"].ToString();
                    entity.Item_Type = reader["Item_Type"].ToString();
                    entity.Item_Category = reader["Item_Category"].ToString();
                    entity.Item_Code = reader["Item_Code"].ToString();
                    entity.Item_Name = reader["Item_Name"].ToString();
                    // Convert.ToDecimal also throws on a database NULL, so a missing Charges value
                    // fails the whole read.
                    entity.Charges = Convert.ToDecimal(reader["Charges"]);
                    entity.Salesman_Code = reader["Salesman_Code"].ToString();
                    entity.Salesman_Name = reader["Salesman_Name"].ToString();
                    // Convert.ToDateTime throws on a database NULL, so each date column read here
                    // must hold a value for GetEntity to succeed.
                    entity.Service_BeginDate = Convert.ToDateTime(reader["Service_BeginDate"]);
                    entity.Service_EndDate = Convert.ToDateTime(reader["Service_EndDate"]);
                    entity.UID = reader["UID"].ToString();
                    entity.Service_Desc = reader["Service_Desc"].ToString();
                    entity.Remark = reader["Remark"].ToString();
                    entity.Register_Date = Convert.ToDateTime(reader["Register_Date"]);
                    entity.Operator_Code = reader["Operator_Code"].ToString();
                    entity.Operator_Name = reader["Operator_Name"].ToString();
                    entity.Shop_Code = reader["Shop_Code"].ToString();
                    entity.Shop_Name = reader["Shop_Name"].ToString();
                    entity.Status = reader["Status"].ToString();
                    // Renew_Times must be non-NULL or Convert.ToInt32 throws and the read fails.
                    entity.Renew_Times = Convert.ToInt32(reader["Renew_Times"]);
                    entity.Renew_Intention = reader["Renew_Intention"].ToString();
                    // Both Last_Notify_Times and Last_Notify_Date must be non-NULL here, or the
                    // whole read fails.
                    entity.Last_Notify_Times = Convert.ToInt32(reader["Last_Notify_Times"]);
                    entity.Last_Notify_Date = Convert.ToDateTime(reader["Last_Notify_Date"]);
                    entity.Last_Notify_OperatorCode = reader["Last_Notify_OperatorCode"].ToString();
                    entity.Last_Notify_OperatorName = reader["Last_Notify_OperatorName"].ToString();
                }

                // Closed before returning so the reader does not keep its connection open.
                reader.Close();

                // Returned whether or not a row was found.
                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ProductService.GetEntity(...):" + ex.Message);
            }
        }
        #endregion

        #endregion

		#region 取得数据列表

        #region GetDataList(string sqlFilter, string orderBy)
        /// <summary>
        /// 取得数据列表
        /// </summary>
        /// <param name="sqlFilter">WHERE过滤条件语句</param>
        /// <param name="orderBy">ORDER BY 排序语句</param>
        /// <returns>数据列表</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // A null filter is treated as empty, which means no WHERE clause at all.
            sqlFilter = (sqlFilter == null ? string.Empty : sqlFilter);
            // The checks use a trimmed, upper-cased copy, so " where Status='1'" or "and x=1" are
            // also rejected, while the original text is what gets appended.
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();

            // The caller must pass only the condition; this method adds the WHERE keyword itself.
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                // Thrown before the try block, so this message reaches the caller without the
                // CODE_PATH prefix.
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }

            // A leading AND is rejected because the text is appended after "WHERE 1=1 AND".
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            // Example: filter "Status='1'" and orderBy "RID DESC" give the base SELECT followed by
            // " WHERE 1=1 AND Status='1' ORDER BY RID DESC".
            string cmdText = SQL_GETLIST;

            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // The filter text is placed verbatim into the SQL, so it must be a complete, valid
                // condition.
                cmdText += " WHERE 1=1 AND " + sqlFilter;
            }


            // A null or empty orderBy leaves the row order up to the database.
            if (!string.IsNullOrEmpty(orderBy))
            {
                cmdText += " ORDER BY " + orderBy;
            }

            try
            {
                // The whole statement is sent as plain text with no parameters.
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, cmdText);
                // Only the first result table is returned.
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ProductService.GetDataList(...):" + ex.Message);
            }
        }

        #endregion

        #region GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        /// <summary>
        /// 取得记录集
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">页面大小</param>
        /// <param name="sqlFilter">过滤条件</param>
        /// <param name="orderBy">排序</param>
        /// <returns>数据表</returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            // A null filter is passed to the stored procedure as an empty string.
            sqlFilter = (sqlFilter == null ? string.Empty : sqlFilter);
            // Same leading WHERE/AND checks as the unpaged overload, on a trimmed, upper-cased
            // copy.
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();

            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                // Thrown before the try block, so this message reaches the caller without the
                // CODE_PATH prefix.
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }

            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            // The filter and sort text are handed to the paging procedure as strings; how it
            // combines them with the table name and key field is decided inside that procedure.
            SqlParameter[] parms = new SqlParameter[]
                                   {
                                        SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix + "Member_ProductService"),
                                        SQLHelper.MakeInParam("@SqlFilter", SqlDbType.VarChar, sqlFilter),
                                        SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"RID"),
                                        SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
                                        SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
                                        SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)
                                   };

            try
            {
                // Uses the ConnectionString member rather than DBConfig.ConnectionString, unlike
                // the unpaged overload.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
                // Only the first result set of the procedure is returned.
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ProductService.GetDataList(...):" + ex.Message);
            }
        }

        #endregion

        #region GetDataListCnt(string sqlFilter)
        /// <summary>
        /// 取得记录数
        /// </summary>
        /// <param name="sqlFilter">过滤SQL语句</param>
        /// <returns>记录数</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            // Unlike the list methods, the checks below are inside the try, so their messages come
            // back wrapped with the CODE_PATH prefix.
            try
            {
                // A null filter is treated as empty, giving a count of every row.
                sqlFilter = (sqlFilter == null ? string.Empty : sqlFilter);
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();

                // Rejects a filter that already starts with WHERE, after trimming and
                // upper-casing.
                if (sqlFilterUpper.StartsWith("WHERE"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                }

                // Rejects a filter that starts with AND, since here the condition directly follows
                // "WHERE " with no "1=1".
                if (sqlFilterUpper.StartsWith("AND"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                }

                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    // Example: "Status='1'" becomes "WHERE Status='1'", so the full command is the
                    // COUNT(*) text, a space, then that clause.
                    sqlFilter = "WHERE " + sqlFilter;
                }

                // With an empty filter this is the bare count statement plus a trailing space,
                // which counts all rows.
                string cmdText = SQL_GETLIST_CNT + " " + sqlFilter;

                // COUNT(*) comes back as an int, so the direct cast works; uses the
                // ConnectionString member like the paged list.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, cmdText);

            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ProductService.GetDataListCnt(...):" + ex.Message);
            }
        }
        #endregion

		#endregion

        #region 公共函数

        #region GetParameters(Entity entity)
        /// <summary>
        /// 取得参数数组
        /// </summary>
        /// <param name="entity">实体</param>
        /// <returns>参数数组</returns>
        private SqlParameter[] GetParameters(Models.MemberService.ProductServiceInfo entity)
        {
            // The 31 parameters cover RID plus every column the INSERT and UPDATE statements name,
            // so one array serves both; string values are sent as VarChar.
            SqlParameter[] parms = new SqlParameter[]{
					SQLHelper.MakeInParam("@RID",SqlDbType.Int,entity.RID),
                    SQLHelper.MakeInParam("@Consume_ID",SqlDbType.Int,entity.Consume_ID),
                    SQLHelper.MakeInParam("@Consume_BizNo",SqlDbType.VarChar,entity.Consume_BizNo),
                    SQLHelper.MakeInParam("@CardNo",SqlDbType.VarChar,entity.CardNo),
                    SQLHelper.MakeInParam("@MemberID",SqlDbType.VarChar,entity.MemberID),
                    SQLHelper.MakeInParam("@Name",SqlDbType.VarChar,entity.Name),
                    SQLHelper.MakeInParam("@Sex",SqlDbType.VarChar,entity.Sex),
                    SQLHelper.MakeInParam("@MobileNo",SqlDbType.VarChar,entity.MobileNo),
                    SQLHelper.MakeInParam("@Item_Type",SqlDbType.VarChar,entity.Item_Type),
                    SQLHelper.MakeInParam("@Item_Category",SqlDbType.VarChar,entity.Item_Category),
                    SQLHelper.MakeInParam("@Item_Code",SqlDbType.VarChar,entity.Item_Code),
                    SQLHelper.MakeInParam("@Item_Name",SqlDbType.VarChar,entity.Item_Name),
                    SQLHelper.MakeInParam("@Charges",SqlDbType.Decimal,entity.Charges),
                    SQLHelper.MakeInParam("@Salesman_Code",SqlDbType.VarChar,entity.Salesman_Code),
                    SQLHelper.MakeInParam("@Salesman_Name",SqlDbType.VarChar,entity.Salesman_Name),
                    SQLHelper.MakeInParam("@Service_BeginDate",SqlDbType.DateTime,entity.Service_BeginDate),
                    SQLHelper.MakeInParam("@Service_EndDate",SqlDbType.DateTime,entity.Service_EndDate),
                    SQLHelper.MakeInParam("@UID",SqlDbType.VarChar,entity.UID),
                    SQLHelper.MakeInParam("@Service_Desc",SqlDbType.VarChar,entity.Service_Desc),
                    SQLHelper.MakeInParam("@Remark",SqlDbType.VarChar,entity.Remark),
                    SQLHelper.MakeInParam("@Register_Date",SqlDbType.DateTime,entity.Register_Date),
                    SQLHelper.MakeInParam("@Operator_Code",SqlDbType.VarChar,entity.Operator_Code),
                    SQLHelper.MakeInParam("@Operator_Name",SqlDbType.VarChar,entity.Operator_Name),
                    SQLHelper.MakeInParam("@Shop_Code",SqlDbType.VarChar,entity.Shop_Code),
                    SQLHelper.MakeInParam("@Shop_Name",SqlDbType.VarChar,entity.Shop_Name),
                    SQLHelper.MakeInParam("@Status",SqlDbType.VarChar,entity.Status),
                    SQLHelper.MakeInParam("@Renew_Times",SqlDbType.Int,entity.Renew_Times),
                    SQLHelper.MakeInParam("@Renew_Intention",SqlDbType.VarChar,entity.Renew_Intention),
                    SQLHelper.MakeInParam("@Last_Notify_Times",SqlDbType.Int,entity.Last_Notify_Times),
                    SQLHelper.MakeInParam("@Last_Notify_Date",SqlDbType.DateTime,entity.Last_Notify_Date),
                    SQLHelper.MakeInParam("@Last_Notify_OperatorCode",SqlDbType.VarChar,entity.Last_Notify_OperatorCode),
                    SQLHelper.MakeInParam("@Last_Notify_OperatorName",SqlDbType.VarChar,entity.Last_Notify_OperatorName) 
            };
            // A fresh array on each call; callers store it in the shared parms field before
            // running a statement.
            return parms;
        }
        #endregion

        #region GetKeyParameter(int rID)
        /// <summary>
        ///取得主键查询参数数组
        /// </summary>
        /// <param name="rID">ID</param>
        /// <returns>参数数组</returns>
        private SqlParameter[] GetKeyParameter(int rID)
        {
            // A one-element array holding @RID, used by Delete and GetEntity.
            SqlParameter[] parms = new SqlParameter[] {
					SQLHelper.MakeInParam("@RID",SqlDbType.Int,rID)};
            // A new array each call, so Delete and GetEntity never share parameter objects.
            return parms;

        }
        #endregion

        #endregion  
    }
}
