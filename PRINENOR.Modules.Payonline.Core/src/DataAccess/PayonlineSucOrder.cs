/*
 * Stores and reads the records of successful online payments in the Payonline_Suc_Orders table,
 * whose name always carries the table prefix from DBConfig. Each SQL text is built once per
 * instance from that static prefix. Single-row reads and writes bind their values through
 * SqlParameter arrays made by SQLHelper.MakeInParam. The list, count and sum methods instead
 * splice a caller-supplied filter string into the SQL, after checking that it does not start with
 * WHERE or AND. FillEntity turns a row into a PayonlineSucOrderInfo and GetParameters turns an
 * entity into parameters, so both must stay in step with the INSERT column list. Insert and one
 * ExistsByOrderNo overload run on the caller's SqlTransaction, while every other method opens its
 * own connection.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Modules.Payonline.Core.Config;
using PRINENOR.Modules.Payonline.Core.Models;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Payonline.Core.DataAccess
{
    /// <summary>
    /// 在线支付成功订单表 数据访问类。
    /// </summary>
    public class PayonlineSucOrder : DAOBase
    {
        public PayonlineSucOrder()
        {
        }

        /// <summary>
        /// 表名前缀。取自配置文件。
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;
        /// <summary>
        /// 缺省代码路径
        /// </summary>
        private const string CODE_PATH = "DAL.PayonlineSucOrder.";
        /// <summary>
        /// 在线支付成功订单表 添加记录 SQL。
        /// </summary>
        private string SQL_INSERT = @"INSERT INTO " + Tb_Prefix + @"Payonline_Suc_Orders(Order_No,Factory_Code,Factory_Name,Payment_Interface_ID,Payment_Interface_Name,Seller_ID,Seller_Account_No,PaymentPlat_Trade_No,Biz_Type,Biz_No,CardNo,MemberID,Member_Name,MobileNo,Buyer_ID,Buyer_Account_No,Buyer_Account_Name,Certificate_Type,Certificate_No,Bank_Code,Bank_Name,Bank_Card_Type,Pay_Type_Desc,Product_Desc,Payed_Amount,Payed_Date,Notify_ID,Notify_Time,Notify_Type,Order_Create_Date,Biz_ProcessResult,Remark,BizTransaction_Type,Shop_Code,Shop_Name,Operator_Code,Operator_Name,Is_Finished)VALUES(@Order_No,@Factory_Code,@Factory_Name,@Payment_Interface_ID,@Payment_Interface_Name,@Seller_ID,@Seller_Account_No,@PaymentPlat_Trade_No,@Biz_Type,@Biz_No,@CardNo,@MemberID,@Member_Name,@MobileNo,@Buyer_ID,@Buyer_Account_No,@Buyer_Account_Name,@Certificate_Type,@Certificate_No,@Bank_Code,@Bank_Name,@Bank_Card_Type,@Pay_Type_Desc,@Product_Desc,@Payed_Amount,@Payed_Date,@Notify_ID,@Notify_Time,@Notify_Type,@Order_Create_Date,@Biz_ProcessResult,@Remark,@BizTransaction_Type,@Shop_Code,@Shop_Name,@Operator_Code,@Operator_Name,@Is_Finished)";
        /// <summary>
        /// 在线支付成功订单表 按照主键取记录 SQL。
        /// </summary>
        private string SQL_GETENTITY = @"SELECT * FROM " + Tb_Prefix + @"Payonline_Suc_Orders WHERE RID=@RID";
        /// <summary>
        /// 在线支付成功订单表 按照第三方支付平台交易号取记录 SQL。
        /// </summary>
        private string SQL_GETENTITY_BYORDERNO = @"SELECT * FROM " + Tb_Prefix + @"Payonline_Suc_Orders WHERE Order_No=@Order_No";
        /// <summary>
        /// 在线支付成功订单表 按照业务类型，业务凭证号取记录 SQL。
        /// </summary>
        private string SQL_GETENTITY_BYBIZNO = @"SELECT * FROM " + Tb_Prefix + @"Payonline_Suc_Orders WHERE Biz_Type=@Biz_Type AND Biz_No=@Biz_No";
        /// <summary>
        /// 在线支付成功订单表 是否记录存在 SQL。
        /// </summary>
        private string SQL_EXISTS_BY_ORDERNO = @"SELECT * FROM " + Tb_Prefix + @"Payonline_Suc_Orders WHERE Order_No=@Order_No";
        /// <summary>
        /// 在线支付成功订单表 取记录列表 SQL。
        /// </summary>
        private string SQL_GETLIST = @"SELECT * FROM " + Tb_Prefix + @"Payonline_Suc_Orders";
        /// <summary>
        /// 在线支付成功订单表 取记录总数 SQL。
        /// </summary>
        private string SQL_GETLIST_CNT = @"SELECT COUNT(*) FROM " + Tb_Prefix + @"Payonline_Suc_Orders";
        /// <summary>
        /// 在线支付成功订单表 取支付总金额 SQL。
        /// </summary>
        private string SQL_GET_TOTALCHARGES = @"SELECT SUM(Payed_Amount) as TotalCharges FROM " + Tb_Prefix + @"Payonline_Suc_Orders";
        /// <summary>
        /// 在线支付成功订单表 取记录列表 PROC。
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + @"Pager201301";
        /// <summary>
        /// 在线支付成功订单表 标记为订单处理完毕 SQL。
        /// </summary>
        private string SQL_ORDER_FINISH = @"UPDATE " + Tb_Prefix + @"Payonline_Suc_Orders SET Is_Finished=@Is_Finished WHERE Order_No=@Order_No";

        /// <summary>
        /// 参数组。
        /// </summary>
        private SqlParameter[] parms;

        #region 添加（Insert）

        /// <summary>
        /// 添加业务实体记录。
        /// </summary>
        /// <param name="entity">业务实体类。</param>
        /// <param name="trans">数据库事务处理。</param>
        /// <returns>TRUE:添加成功；FALSE:添加失败。</returns>
        public bool Insert(PayonlineSucOrderInfo entity, SqlTransaction trans)
        {
            // Only the try block assigns this, but the catch block always throws, so the return is
            // reached only with a value set.
            bool isInserted;

            // The parameters are stored in the shared parms field rather than a local, so they
            // stay on the instance after the call and GetDataList(string, string) later sends them
            // with its query.
            try
            {
                //创建参数
                parms = GetParameters(entity);

                //执行SQL
                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_INSERT, parms);
                // A single-row INSERT reports 1 row affected, so a successful insert yields true;
                // 0 rows gives false rather than an exception.
                isInserted = rowsAffected > 0 ? true : false;
            }
            catch (System.Exception ex)
            {
                // Only the message text is kept, prefixed with CODE_PATH and the method name; the
                // original exception is not attached, so callers see a plain Exception carrying
                // this combined message.
                throw new Exception(CODE_PATH + "Insert(...):" + ex.Message);
            }

            return isInserted;
        } 

        #endregion

        #region 判断记录是否存在（ExistsByOrderNo）

        /// <summary>
        /// 按照第三方支付平台交易号，判断记录是否存在。
        /// </summary>
        /// <param name="orderNo">第三方支付平台交易号。</param>
        /// <param name="trans">数据库事务处理。</param>
        /// <returns>真：记录存在；假：记录不存在。</returns>
        public bool ExistsByOrderNo(string orderNo, SqlTransaction trans)
        {
            // Stays false unless the reader returns at least one row, so no match means false
            // rather than an exception.
            bool exists = false;
            // The order number is bound as a VarChar parameter; it is never concatenated into the
            // SQL text.
            SqlParameter[] parameters = new SqlParameter[] { 
                                        SQLHelper.MakeInParam("@Order_No", SqlDbType.VarChar, orderNo),
                                        };

            try
            {
                // Running on the caller's transaction means a row inserted earlier in that same
                // uncommitted transaction is already visible to this check.
                SqlDataReader reader = SQLHelper.ExecuteReader(trans, CommandType.Text, SQL_EXISTS_BY_ORDERNO, parameters);
                // One successful Read is enough; any number of matching rows, duplicates included,
                // gives true, and the column values are never read.
                if (reader.Read())
                {
                    exists = true;
                }
                reader.Close();
            }
            catch (System.Exception ex)
            {
                throw new Exception(CODE_PATH + "ExistsByOrderNo(...):" + ex.Message);
            }
            return exists;
        }

        /// <summary>
        /// 按照第三方支付平台交易号，判断记录是否存在。
        /// </summary>
        /// <param name="orderNo">第三方支付平台交易号。</param>
        /// <returns>真：记录存在；假：记录不存在。</returns>
        public bool ExistsByOrderNo(string orderNo)
        {
            // Same check as the transaction overload, but run on its own connection outside any
            // transaction, so it sees only rows visible to a separate session.
            bool exists = false;
            SqlParameter[] parameters = new SqlParameter[] { 
                                        SQLHelper.MakeInParam("@Order_No", SqlDbType.VarChar, orderNo),
                                        };

            try
            {
                // Uses DBConfig.ConnectionString directly, while the paging and count methods use
                // the inherited ConnectionString member.
                SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ORDERNO, parameters);
                if (reader.Read())
                {
                    exists = true;
                }
                reader.Close();
            }
            catch (System.Exception ex)
            {
                throw new Exception(CODE_PATH + "ExistsByOrderNo(...):" + ex.Message);
            }
            return exists;
        }

        #endregion

        #region 取业务实体记录（GetEntity）

        /// <summary>
        /// 按照主键取业务实体记录。
        /// </summary>
        /// <param name="rID">自动编号。</param>
        /// <returns>业务实体类记录。</returns>
        public PayonlineSucOrderInfo GetEntity(int rID)
        {
            // The entity is created before the query, so when no row matches, the caller gets this
            // default-constructed object rather than null. Its fields hold whatever the
            // PayonlineSucOrderInfo constructor sets.
            PayonlineSucOrderInfo entity = new PayonlineSucOrderInfo();

            try
            {
                // GetKeyParameter supplies the single @RID Int parameter that SQL_GETENTITY
                // expects.
                SqlParameter[] parameters = GetKeyParameter(rID);
                SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parameters);
                // Only the first row is read; RID is the key being searched, so at most one row is
                // expected.
                if (reader.Read())
                {
                    FillEntity(entity, reader);
                }
                reader.Close();

                return entity;
            }
            catch (System.Exception ex)
            {
                throw new Exception(CODE_PATH + "GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 按照第三方支付平台交易号取业务实体记录。
        /// </summary>
        /// <param name="orderNo">第三方支付平台交易号。</param>
        /// <returns>业务实体类记录。</returns>
        public PayonlineSucOrderInfo GetEntityByOrderNo(string orderNo)
        {
            // As in GetEntity, a missing order comes back as an empty entity, not null.
            PayonlineSucOrderInfo entity = new PayonlineSucOrderInfo();
            SqlParameter[] parameters = new SqlParameter[] { 
                                        SQLHelper.MakeInParam("@Order_No", SqlDbType.VarChar, orderNo),
                                        };

            try
            {
                // If several rows share the same Order_No, only the first one returned fills the
                // entity and the rest are ignored.
                SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY_BYORDERNO, parameters);
                if (reader.Read())
                {
                    FillEntity(entity, reader);
                }
                reader.Close();

                return entity;
            }
            catch (System.Exception ex)
            {
                throw new Exception(CODE_PATH + "GetEntityByLogSeqNo(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 按照业务类型，营销凭证号取业务实体记录。
        /// </summary>
        /// <param name="bizType">业务类型。</param>
        /// <param name="bizNo">营销凭证号。</param>
        /// <returns>业务实体类记录。</returns>
        public PayonlineSucOrderInfo GetEntityByBizNo(string bizType,string bizNo)
        {
            // Both the business type and the business number must match for a row to be returned.
            PayonlineSucOrderInfo entity = new PayonlineSucOrderInfo();
            SqlParameter[] parameters = new SqlParameter[] { 
                                        SQLHelper.MakeInParam("@Biz_Type", SqlDbType.VarChar, bizType),
                                        SQLHelper.MakeInParam("@Biz_No", SqlDbType.VarChar, bizNo),
                                        };

            try
            {
                // As in the other lookups, only the first matching row is used, and no match
                // leaves the entity at its defaults.
                SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY_BYBIZNO, parameters);
                if (reader.Read())
                {
                    FillEntity(entity, reader);
                }
                reader.Close();

                return entity;
            }
            catch (System.Exception ex)
            {
                throw new Exception(CODE_PATH + "GetEntityByBizNo(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 填充业务实体类。
        /// </summary>
        /// <param name="entity">业务实体类</param>
        /// <param name="dr">当前数据行</param>
        private void FillEntity(PayonlineSucOrderInfo entity, SqlDataReader dr)
        {
            // Convert.ToInt32, ToDecimal and ToDateTime throw on DBNull. A NULL in RID,
            // Payed_Amount, Payed_Date or Order_Create_Date therefore makes the whole lookup fail
            // with the caller's wrapped exception. The string columns use ToString, which turns a
            // NULL into an empty string.
            entity.RID = Convert.ToInt32(dr["RID"]);
            entity.Order_No = dr["Order_No"].ToString();
            entity.Factory_Code = dr["Factory_Code"].ToString();
            entity.Factory_Name = dr["Factory_Name"].ToString();
            entity.Payment_Interface_ID = dr["Payment_Interface_ID"].ToString();
            entity.Payment_Interface_Name = dr["Payment_Interface_Name"].ToString();
            entity.Seller_ID = dr["Seller_ID"].ToString();
            entity.Seller_Account_No = dr["Seller_Account_No"].ToString();
            entity.PaymentPlat_Trade_No = dr["PaymentPlat_Trade_No"].ToString();
            entity.Biz_Type = dr["Biz_Type"].ToString();
            entity.Biz_No = dr["Biz_No"].ToString();
            entity.CardNo = dr["CardNo"].ToString();
            entity.MemberID = dr["MemberID"].ToString();
            entity.Member_Name = dr["Member_Name"].ToString();
            entity.MobileNo = dr["MobileNo"].ToString();
            entity.Buyer_ID = dr["Buyer_ID"].ToString();
            entity.Buyer_Account_No = dr["Buyer_Account_No"].ToString();
            entity.Buyer_Account_Name = dr["Buyer_Account_Name"].ToString();
            entity.Certificate_Type = dr["Certificate_Type"].ToString();
            entity.Certificate_No = dr["Certificate_No"].ToString();
            entity.Bank_Code = dr["Bank_Code"].ToString();
            entity.Bank_Name = dr["Bank_Name"].ToString();
            entity.Bank_Card_Type = dr["Bank_Card_Type"].ToString();
            entity.Pay_Type_Desc = dr["Pay_Type_Desc"].ToString();
            entity.Product_Desc = dr["Product_Desc"].ToString();
            // Read back as decimal to match the SqlDbType.Decimal used when the row was inserted.
            entity.Payed_Amount = Convert.ToDecimal(dr["Payed_Amount"]);
            entity.Payed_Date = Convert.ToDateTime(dr["Payed_Date"]);
            entity.Notify_ID = dr["Notify_ID"].ToString();
            // Notify_Time is kept as text end to end, unlike Payed_Date and Order_Create_Date,
            // which are converted to DateTime.
            entity.Notify_Time = dr["Notify_Time"].ToString();
            entity.Notify_Type = dr["Notify_Type"].ToString();
            entity.Order_Create_Date = Convert.ToDateTime(dr["Order_Create_Date"]);
            entity.Biz_ProcessResult = dr["Biz_ProcessResult"].ToString();
            entity.Remark = dr["Remark"].ToString();
            entity.BizTransaction_Type = dr["BizTransaction_Type"].ToString();
            entity.Shop_Code = dr["Shop_Code"].ToString();
            entity.Shop_Name = dr["Shop_Name"].ToString();
            entity.Operator_Code = dr["Operator_Code"].ToString();
            entity.Operator_Name = dr["Operator_Name"].ToString();
            // Kept as a string; OrderFinish writes "1" here to mark the order finished.
            entity.Is_Finished = dr["Is_Finished"].ToString();
        }

        #endregion

        #region 取列表（GetDataList）

        /// <summary>
        /// 按照查询条件，排序返回前端DataTable。
        /// </summary>
        /// <param name="sqlFilter">查询条件sql。
        /// 参数格式：1=1 and FieldID=value。
        /// 参数[sqlFilter]不能以"where"或"and"开头。
        /// </param>
        /// <param name="orderBy">排序。
        ///   格式：FieldA,FieldB desc 
        /// </param>    
        /// <returns>DataTable</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // A null filter is treated as empty, which later means no WHERE clause is added and
            // the whole table is read.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            // The check runs on an upper-cased, trimmed copy, so " where RID=1" and "And x=1" are
            // both rejected, while the untouched original is what goes into the SQL.
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith(@"WHERE"))
            {
                // These checks sit outside the try block, so these exceptions reach the caller
                // without the CODE_PATH prefix.
                throw new Exception("参数[" + "sqlFilter" + "]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith(@"AND"))
            {
                throw new Exception("参数[" + "sqlFilter" + "]的值不能以\"and\"开头！");
            }

            string sql = SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // The filter is appended verbatim. For example, "Biz_Type='A'" gives "SELECT *
                // FROM <prefix>Payonline_Suc_Orders WHERE 1=1 AND Biz_Type='A'", which is why a
                // leading WHERE or AND would produce invalid SQL.
                sql += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                // orderBy is appended verbatim as well. For example, "Payed_Date desc" adds "
                // ORDER BY Payed_Date desc", and an empty value leaves the row order to the
                // database.
                sql += " ORDER BY " + orderBy;
            }

            try
            {
                // Sends the instance field parms, which holds what the last Insert or OrderFinish
                // on this instance assigned and is null if neither has run. Only the first result
                // table is returned.
                return SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql, parms).Tables[0];
            }
            catch (System.Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 得到分页记录集
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">页记录数</param>
        /// <param name="sqlFilter">
        /// 过滤条件sql(Where后面的部分sql,不用加where)
        /// 参数格式：1=1 and FieldID=value。
        /// 参数[sqlFilter]不能以"where"或"and"开头。
        /// </param>
        /// <param name="orderBy">排序字段(不用加Order by)</param>
        /// <returns>DataTable</returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            // Same prefix checks as the unpaged overload, also outside the try, so they throw
            // unwrapped.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith(@"WHERE"))
            {
                throw new Exception("参数[" + "sqlFilter" + "]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith(@"AND"))
            {
                throw new Exception("参数[" + "sqlFilter" + "]的值不能以\"and\"开头！");
            }

            // The paging itself happens in the stored procedure named by PRO_GETLIST. It receives
            // the full table name, the filter without WHERE, RID as the key field, the sort text
            // and the page index and size, so the meaning of currPage is decided there.
            SqlParameter[] parameters = new SqlParameter[]
            {
				SQLHelper.MakeInParam("@TableName", SqlDbType.VarChar, (Tb_Prefix + @"Payonline_Suc_Orders")),
				SQLHelper.MakeInParam("@SqlFilter", SqlDbType.VarChar, sqlFilter),
				SQLHelper.MakeInParam("@KeyFieldName", SqlDbType.VarChar, "RID"),
				SQLHelper.MakeInParam("@OrderBy", SqlDbType.VarChar, orderBy),
				SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int, currPage),
				SQLHelper.MakeInParam("@PageSize", SqlDbType.Int, pageSize),
			};

            try
            {
                // The first table of the procedure's result set is taken as the page of rows.
                return SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parameters).Tables[0];
            }
            catch (System.Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataList(...):" + ex.Message);
            }
        }

        #endregion

        #region 取记录总数（GetDataListCnt）

        /// <summary>
        /// 按照指定查询条件，取记录总数。
        /// </summary>
        /// <param name="sqlFilter">过滤条件sql(Where后面的部分sql,不用加where)。
        /// 参数格式：1=1 and FieldID=value。
        /// 参数[sqlFilter]不能以"where"或"and"开头。
        /// </param>
        /// <returns>记录总数</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            // Unlike GetDataList, the filter checks here are inside the try block, so their
            // exceptions come back wrapped with the CODE_PATH prefix.
            try
            {
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                if (sqlFilterUpper.StartsWith(@"WHERE"))
                {
                    throw new Exception("参数[" + "sqlFilter" + "]的值不能以\"where\"开头！");
                }
                if (sqlFilterUpper.StartsWith(@"AND"))
                {
                    throw new Exception("参数[" + "sqlFilter" + "]的值不能以\"and\"开头！");
                }

                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    // Only "WHERE " is added here, with no "1=1 AND". For example,
                    // "Is_Finished='1'" gives "SELECT COUNT(*) FROM <prefix>Payonline_Suc_Orders
                    // WHERE Is_Finished='1'", while an empty filter leaves just a trailing space
                    // and counts every row.
                    sqlFilter = @"WHERE " + sqlFilter;
                }
                string sql = SQL_GETLIST_CNT + @" " + sqlFilter;

                // COUNT(*) comes back from SQL Server as an int, which the unboxing cast expects;
                // no parameters are bound, so all values must already sit in the filter text.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sql);
            }
            catch (System.Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 按指定查询条件，取支付总金额。
        /// </summary>
        /// <param name="sqlFilter">过滤条件sql(Where后面的部分sql,不用加where)。
        /// 参数格式：1=1 and FieldID=value。
        /// 参数[sqlFilter]不能以"where"或"and"开头。
        /// </param>
        /// <param name="totalCharges">输出：支付总金额。</param>
        public void GetTotalCharges(string sqlFilter,out decimal totalCharges)
        {
            // The out value must be set before anything can throw. Zero is also the result when no
            // rows match, because SUM over an empty set gives NULL.
            totalCharges = 0.0M;
            try
            {
                // Same null handling and WHERE/AND prefix checks as GetDataListCnt, also wrapped
                // because they run inside the try.
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                if (sqlFilterUpper.StartsWith(@"WHERE"))
                {
                    throw new Exception("参数[" + "sqlFilter" + "]的值不能以\"where\"开头！");
                }
                if (sqlFilterUpper.StartsWith(@"AND"))
                {
                    throw new Exception("参数[" + "sqlFilter" + "]的值不能以\"and\"开头！");
                }

                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    sqlFilter = @"WHERE " + sqlFilter;
                }
                // Example: filter "Biz_Type='A'" gives "SELECT SUM(Payed_Amount) as TotalCharges
                // FROM <prefix>Payonline_Suc_Orders WHERE Biz_Type='A'".
                string sql = SQL_GET_TOTALCHARGES + @" " + sqlFilter;

                SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, sql);
                if (reader.Read())
                {
                    // The aggregate query always returns one row, but its value is DBNull when
                    // nothing matched, so this test keeps totalCharges at 0 in that case.
                    if (reader["TotalCharges"] != null &&
                        reader["TotalCharges"] != DBNull.Value)
                    {
                        totalCharges = Convert.ToDecimal(reader["TotalCharges"]);
                    }
                }

                // Close runs only on the success path.
                reader.Close();
            }
            catch (System.Exception ex)
            {
                throw new Exception(CODE_PATH + "GetTotalCharges(...):" + ex.Message);
            }
        }
        #endregion

        #region 参数组处理
        /// <summary>
        /// 创建执行SQL的参数组
        /// </summary>
        /// <param name="entity">参考业务实体类</param>
        /// <returns>SqlParameter[]</returns>
        private SqlParameter[] GetParameters(PayonlineSucOrderInfo entity)
        {
            // Parameter names must match the @ names in SQL_INSERT exactly, since binding is by
            // name; the order of the array does not matter. Amounts are sent as Decimal and the
            // two dates as DateTime, and every other field is sent as VarChar.
            SqlParameter[] parameters = new SqlParameter[] { 

				SQLHelper.MakeInParam("@RID", SqlDbType.Int, entity.RID),
				SQLHelper.MakeInParam("@Order_No", SqlDbType.VarChar, entity.Order_No),
				SQLHelper.MakeInParam("@Factory_Code", SqlDbType.VarChar, entity.Factory_Code),
				SQLHelper.MakeInParam("@Factory_Name", SqlDbType.VarChar, entity.Factory_Name),
				SQLHelper.MakeInParam("@Payment_Interface_ID", SqlDbType.VarChar, entity.Payment_Interface_ID),
				SQLHelper.MakeInParam("@Payment_Interface_Name", SqlDbType.VarChar, entity.Payment_Interface_Name),
				SQLHelper.MakeInParam("@Seller_ID", SqlDbType.VarChar, entity.Seller_ID),
				SQLHelper.MakeInParam("@Seller_Account_No", SqlDbType.VarChar, entity.Seller_Account_No),
				SQLHelper.MakeInParam("@PaymentPlat_Trade_No", SqlDbType.VarChar, entity.PaymentPlat_Trade_No),
				SQLHelper.MakeInParam("@Biz_Type", SqlDbType.VarChar, entity.Biz_Type),
				SQLHelper.MakeInParam("@Biz_No", SqlDbType.VarChar, entity.Biz_No),
				SQLHelper.MakeInParam("@CardNo", SqlDbType.VarChar, entity.CardNo),
				SQLHelper.MakeInParam("@MemberID", SqlDbType.VarChar, entity.MemberID),
				SQLHelper.MakeInParam("@Member_Name", SqlDbType.VarChar, entity.Member_Name),
				SQLHelper.MakeInParam("@MobileNo", SqlDbType.VarChar, entity.MobileNo),
				SQLHelper.MakeInParam("@Buyer_ID", SqlDbType.VarChar, entity.Buyer_ID),
				SQLHelper.MakeInParam("@Buyer_Account_No", SqlDbType.VarChar, entity.Buyer_Account_No),
				SQLHelper.MakeInParam("@Buyer_Account_Name", SqlDbType.VarChar, entity.Buyer_Account_Name),
				SQLHelper.MakeInParam("@Certificate_Type", SqlDbType.VarChar, entity.Certificate_Type),
				SQLHelper.MakeInParam("@Certificate_No", SqlDbType.VarChar, entity.Certificate_No),
				SQLHelper.MakeInParam("@Bank_Code", SqlDbType.VarChar, entity.Bank_Code),
				SQLHelper.MakeInParam("@Bank_Name", SqlDbType.VarChar, entity.Bank_Name),
				SQLHelper.MakeInParam("@Bank_Card_Type", SqlDbType.VarChar, entity.Bank_Card_Type),
				SQLHelper.MakeInParam("@Pay_Type_Desc", SqlDbType.VarChar, entity.Pay_Type_Desc),
				SQLHelper.MakeInParam("@Product_Desc", SqlDbType.VarChar, entity.Product_Desc),
				SQLHelper.MakeInParam("@Payed_Amount", SqlDbType.Decimal, entity.Payed_Amount),
				SQLHelper.MakeInParam("@Payed_Date", SqlDbType.DateTime, entity.Payed_Date),
				SQLHelper.MakeInParam("@Notify_ID", SqlDbType.VarChar, entity.Notify_ID),
				SQLHelper.MakeInParam("@Notify_Time", SqlDbType.VarChar, entity.Notify_Time),
				SQLHelper.MakeInParam("@Notify_Type", SqlDbType.VarChar, entity.Notify_Type),
				SQLHelper.MakeInParam("@Order_Create_Date", SqlDbType.DateTime, entity.Order_Create_Date),
				SQLHelper.MakeInParam("@Biz_ProcessResult", SqlDbType.VarChar, entity.Biz_ProcessResult),
				SQLHelper.MakeInParam("@Remark", SqlDbType.VarChar, entity.Remark),
				SQLHelper.MakeInParam("@BizTransaction_Type", SqlDbType.VarChar, entity.BizTransaction_Type),
				SQLHelper.MakeInParam("@Shop_Code", SqlDbType.VarChar, entity.Shop_Code),
				SQLHelper.MakeInParam("@Shop_Name", SqlDbType.VarChar, entity.Shop_Name),
				SQLHelper.MakeInParam("@Operator_Code", SqlDbType.VarChar, entity.Operator_Code),
				SQLHelper.MakeInParam("@Operator_Name", SqlDbType.VarChar, entity.Operator_Name),
				SQLHelper.MakeInParam("@Is_Finished", SqlDbType.VarChar, entity.Is_Finished)
            };
            return parameters;
        }

        /// <summary>
        /// 表的唯一键参数
        /// </summary>
        /// <param name="rID">自动编号。</param>
        /// <returns>SqlParameter[]</returns>
        private SqlParameter[] GetKeyParameter(int rID)
        {
            // Supplies the @RID parameter that SQL_GETENTITY expects; GetEntity is its only
            // caller.
            SqlParameter[] parameters = new SqlParameter[] { 

				SQLHelper.MakeInParam("@RID", SqlDbType.Int, rID),
			};
            return parameters;
        }

        #endregion

        #region 订单标记为已处理完毕（OrderFinish）

        /// <summary>
        /// 在线支付成功订单表 订单标记为订单处理完毕。
        /// </summary>
        /// <param name="orderNo">第三方支付平台交易号。</param>
        /// <returns>TRUE:更新成功；FALSE:更新失败。</returns>
        public bool OrderFinish(string orderNo)
        {
            // Only the try block assigns this; the catch block always rethrows, so it is set
            // whenever the method returns.
            bool isUpdated;

            // The new parameters replace the shared parms field, so a later GetDataList(string,
            // string) call on this instance sends these two parameters.
            try
            {
                //创建参数
                parms = new SqlParameter[] { 
				SQLHelper.MakeInParam("@Order_No", SqlDbType.VarChar, orderNo),
				SQLHelper.MakeInParam("@Is_Finished", SqlDbType.VarChar, "1"),
                };

                //执行SQL
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_ORDER_FINISH, parms);
                // True when at least one row matched. Calling again on an already finished order
                // still matches the row and returns true, while an unknown order number returns
                // false.
                isUpdated = rowsAffected > 0 ? true : false;
            }
            catch (System.Exception ex)
            {
                // Wrapped like the other methods: message text only, prefixed with CODE_PATH and
                // the method name.
                throw new Exception(CODE_PATH + "OrderFinish(...):" + ex.Message);
            }

            return isUpdated;
        } 

        #endregion
    }
}
