/*
 * Reads and writes rows of the prefixed Member_Consume_Transactions table through SQLHelper,
 * mapping them to and from MemberConsumeTransactionInfo. Inserts run inside a caller-supplied
 * SqlTransaction and hand back the new identity. Single-row reads go through a SqlDataReader and
 * FillEntity. List, count, top-N and total queries build SQL text by appending a caller-written
 * filter fragment and an order clause to fixed statements held in instance fields. Paged lists
 * instead pass the filter and order to a stored procedure. Each method reports failure by throwing
 * a new Exception whose message starts with CODE_PATH.
 */
#region Namespaces

using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.BizComponents.Member.Core.Config;

#endregion

namespace PRINENOR.BizComponents.Member.Core.DataAccess
{
    /// <summary>
    /// Every instance builds its SQL strings in field initializers from the static Tb_Prefix, which
    /// is read from DBConfig.Tb_Prefix once when the type initializes. A prefix change at run time
    /// is therefore not seen by this class.
    /// </summary>
    public class MemberConsumeTransaction : DAOBase
    {
        /// <summary>
        /// Prefix placed before the method name in every wrapped exception message, so a caller can
        /// tell which data-access method failed from the message text alone.
        /// </summary>
        private const string CODE_PATH = "DAL.MemberConsumeTransaction.";
        /// <summary>
        /// 参数数组
        /// </summary>
        private SqlParameter[] parms;

        //Insert 带有两个参数:返回值、交易对象
        public bool Insert(MemberConsumeTransactionInfo entity, SqlTransaction trans, out int keyID)
        {
            // keyID starts at 0 and stays 0 unless the insert's trailing SELECT SCOPE_IDENTITY()
            // yields a positive number. The method returns true on every path that does not throw,
            // so a failure surfaces only as an exception. It does not commit or roll back; the
            // caller owns the transaction and decides both.
            keyID = 0;
            try
            {
                // The parameter array is kept in the class-level parms field, so it holds the last
                // inserted entity's parameters until the next Insert. The other methods declare
                // their own local arrays instead. The array also carries @RID, which SQL_INSERT
                // never references; its column list leaves RID to the database identity.
                parms = this.GetParameters(entity);
                // SQL_INSERT ends with SELECT SCOPE_IDENTITY() AS ID, so the scalar returned here
                // is the identity generated inside this scope and transaction, not the identity of
                // some other session's insert.
                object returnValue = SQLHelper.ExecuteScalar(trans, CommandType.Text, SQL_INSERT, parms);
                if (returnValue != null)
                {
                    // Example: if the identity comes back as 1057, Convert.ToInt32 gives 1057,
                    // which is greater than 0, and keyID becomes 1057. A value of 0 or less leaves
                    // keyID at 0.
                    if (Convert.ToInt32(returnValue) > 0)
                    {
                        keyID = int.Parse(returnValue.ToString());
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                // Only ex.Message is carried into the new exception; the original exception is not
                // attached as InnerException.
                throw new Exception(CODE_PATH + "ChargeItem.Insert(...):" + ex.Message);
            }
        }

        //GetEntity 根据主键获取实体对象
        public MemberConsumeTransactionInfo GetEntity(int rID)
        {
            // The entity is created before the query runs. When no row has the given RID, the
            // caller still gets this freshly constructed object, never null, with none of its
            // properties set from the database.
            MemberConsumeTransactionInfo entity = new MemberConsumeTransactionInfo();
            try
            {
                // GetKeyParameter supplies the single @RID parameter that SQL_GETENTITY expects.
                SqlParameter[] parms = this.GetKeyParameter(rID);
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
                // Only the first row is read. RID is the key, so at most one row is expected.
                if (dr.Read())
                {
                    FillEntity(entity, dr);
                }
                dr.Close();
                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        ///  GetEntity根据业务号返回交易对象
        /// </summary>
        public MemberConsumeTransactionInfo GetEntity(string bizNo)
        {
            // Same contract as the RID lookup: an unmatched BizNo returns a new, unfilled entity
            // rather than null.
            MemberConsumeTransactionInfo entity = new MemberConsumeTransactionInfo();
            try
            {
                SqlParameter[] parms = {
                      SQLHelper.MakeInParam("@BizNo",SqlDbType.VarChar,bizNo)
                  };
                // BizNo is not guaranteed unique by anything in this class. If several rows share
                // one BizNo, only the first row the reader returns is mapped, and SELECT * has no
                // ORDER BY to fix which row that is.
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY_BY_BIZNO, parms);
                if (dr.Read())
                {
                    FillEntity(entity, dr);
                }
                dr.Close();
                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetEntity(...):" + ex.Message);
            }
        }

        //FillEntity
        private void FillEntity(MemberConsumeTransactionInfo entity, SqlDataReader dr)
        {
            // Reads every column straight from the reader with no DBNull checks. DBNull.ToString()
            // gives an empty string, so null text columns become "". Convert.ToInt32, ToDecimal
            // and ToDateTime throw on DBNull, so a null numeric or date column makes GetEntity
            // fail. ConvertDataRowToEntity skips nulls instead.
            entity.RID = Convert.ToInt32(dr["RID"]);
            entity.Consume_Type = dr["Consume_Type"].ToString();
            entity.Settle_Type = dr["Settle_Type"].ToString();
            entity.Biz_Type = dr["Biz_Type"].ToString();
            entity.BizNo = dr["BizNo"].ToString();
            entity.Merchant_BizNo = dr["Merchant_BizNo"].ToString();
            entity.CardNo = dr["CardNo"].ToString();
            entity.MemberID = dr["MemberID"].ToString();
            entity.Member_Name = dr["Member_Name"].ToString();
            entity.Sex = dr["Sex"].ToString();
            entity.MobileNo = dr["MobileNo"].ToString();
            entity.Consume_Date = Convert.ToDateTime(dr["Consume_Date"]);
            entity.Consume_Amount = Convert.ToDecimal(dr["Consume_Amount"]);
            entity.Pay_Amount = Convert.ToDecimal(dr["Pay_Amount"]);
            entity.Discount_Amount = Convert.ToDecimal(dr["Discount_Amount"]);
            entity.Cost_Points = Convert.ToInt32(dr["Cost_Points"]);
            entity.Donate_Points = Convert.ToInt32(dr["Donate_Points"]);
            entity.PayType_Desc = dr["PayType_Desc"].ToString();
            entity.Member_PointCardID = Convert.ToInt32(dr["Member_PointCardID"]);
            entity.PointCard_ConsumeQuantity = Convert.ToInt32(dr["PointCard_ConsumeQuantity"]);
            entity.PointCard_ID = dr["PointCard_ID"].ToString();
            entity.PointCard_Name = dr["PointCard_Name"].ToString();
            entity.Operator_Code = dr["Operator_Code"].ToString();
            entity.Operator_Name = dr["Operator_Name"].ToString();
            entity.Shop_Code = dr["Shop_Code"].ToString();
            entity.Shop_Name = dr["Shop_Name"].ToString();
            entity.Order_No = dr["Order_No"].ToString();
            entity.DataFrom_Type = dr["DataFrom_Type"].ToString();
            entity.DataFrom_SystemCode = dr["DataFrom_SystemCode"].ToString();
            entity.DataFrom_SystemName = dr["DataFrom_SystemName"].ToString();
            entity.Upload_Date = Convert.ToDateTime(dr["Upload_Date"]);
        }

        #region GetDataList获取对象列表

        /// <summary>
        /// 获取所有对象列表(带条件过滤)
        /// </summary>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // A null filter is turned into an empty string so the checks below can call ToUpper
            // and Trim. The filter is a bare condition because this method adds " WHERE 1=1 AND "
            // itself, so a leading WHERE or AND (any case, after trimming) is rejected.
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
            string sql = SQL_GETLIST;
            // Example: filter "CardNo='A1'" with order "Consume_Date DESC" produces SELECT * FROM
            // <prefix>Member_Consume_Transactions WHERE 1=1 AND CardNo='A1' ORDER BY Consume_Date
            // DESC. An empty filter and empty order return the whole table in whatever order the
            // server gives.
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                sql = sql + " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                sql = sql + " ORDER BY " + orderBy;
            }
            try
            {
                // Only the first table of the DataSet is returned; the statement produces exactly
                // one result set.
                return SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取对象列表（带条件过滤、分页功能、执行速度快）
        /// </summary>
        /// <param name="sqlFilter">条件过滤（不带where）</param>
        /// <param name="orderBy">排序</param>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            // The same leading-WHERE and leading-AND checks as the unpaged list apply here. They
            // run outside the try block, so these exceptions reach the caller without the
            // CODE_PATH prefix.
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
            // The filter and the order clause go to the stored procedure as values rather than
            // being spliced in here. Whatever WHERE and ORDER BY the procedure builds from them is
            // its own doing. RID is passed as the key field name, and the table name gets the same
            // prefix used by the text queries.
            SqlParameter[] parms = {
                                       SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix+"Member_Consume_Transactions"),
                                         SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
                                         SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"RID"),
                                         SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
                                         SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
                                         SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)
                                   };
            try
            {
                // This call uses ConnectionString rather than DBConfig.ConnectionString, which the
                // unpaged and top-N lists use.
                return SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure,PRO_GETLIST, parms).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取对象列表的记录数量
        /// </summary>
        public int GetDataListCnt(string sqlFilter)
        {
            // Unlike the list methods, the filter checks sit inside the try block, so a rejected
            // WHERE or AND prefix comes back wrapped with the CODE_PATH prefix.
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
                // Here only "WHERE " is prepended, without 1=1. Example: "Shop_Code='S01'" gives
                // SELECT COUNT(*) FROM <prefix>Member_Consume_Transactions WHERE Shop_Code='S01'.
                // An empty filter leaves a trailing space and counts every row.
                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    sqlFilter = "WHERE " + sqlFilter;
                }
                string sql = SQL_GETLIST_CNT + " " + sqlFilter;
                // COUNT(*) comes back from SQL Server as an int, so the direct unboxing cast
                // succeeds. The same filter passed to the paged GetDataList should give the total
                // used to work out the number of pages.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sql);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取对象列表（带条件过滤）
        /// 返回前几条记录
        /// </summary>
        public DataTable GetTopXDataList(int topNum, string sqlFilter, string orderBy)
        {
            // A null filter becomes empty, and the same WHERE and AND prefix checks as GetDataList
            // apply, since " WHERE 1=1 AND " is added below.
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
            // topNum fills the {0} placeholder in SQL_GET_TOP_X_LIST's TOP clause. Example: 10
            // gives SELECT TOP 10 * FROM <prefix>Member_Consume_Transactions, then the filter and
            // ORDER BY are appended. Without an order clause, which ten rows come back is up to
            // the server.
            string sql = string.Format(SQL_GET_TOPX_LIST, topNum.ToString());
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                sql = sql + " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                sql = sql + " ORDER BY " + orderBy;
            }
            try
            {
                return SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetTopXDataList(...):" + ex.Message);
            }
        }

        #endregion

        //GetParameters
        private SqlParameter[] GetParameters(MemberConsumeTransactionInfo entity)
        {
            // Maps each entity property to a parameter whose name must match the placeholders in
            // SQL_INSERT. Renaming a parameter here or a placeholder there breaks the insert at
            // execution time, not at compile time. String properties are sent as VarChar, amounts
            // as Decimal, points and card IDs as Int, and dates as DateTime.
            SqlParameter[] parameters = {
				   SQLHelper.MakeInParam("@RID",SqlDbType.Int,entity.RID),
				   SQLHelper.MakeInParam("@Consume_Type",SqlDbType.VarChar,entity.Consume_Type),
				   SQLHelper.MakeInParam("@Settle_Type",SqlDbType.VarChar,entity.Settle_Type),
				   SQLHelper.MakeInParam("@Biz_Type",SqlDbType.VarChar,entity.Biz_Type),
				   SQLHelper.MakeInParam("@BizNo",SqlDbType.VarChar,entity.BizNo),
				   SQLHelper.MakeInParam("@Merchant_BizNo",SqlDbType.VarChar,entity.Merchant_BizNo),
				   SQLHelper.MakeInParam("@CardNo",SqlDbType.VarChar,entity.CardNo),
				   SQLHelper.MakeInParam("@MemberID",SqlDbType.VarChar,entity.MemberID),
				   SQLHelper.MakeInParam("@Member_Name",SqlDbType.VarChar,entity.Member_Name),
				   SQLHelper.MakeInParam("@Sex",SqlDbType.VarChar,entity.Sex),
				   SQLHelper.MakeInParam("@MobileNo",SqlDbType.VarChar,entity.MobileNo),
				   SQLHelper.MakeInParam("@Consume_Date",SqlDbType.DateTime,entity.Consume_Date),
				   SQLHelper.MakeInParam("@Consume_Amount",SqlDbType.Decimal,entity.Consume_Amount),
				   SQLHelper.MakeInParam("@Pay_Amount",SqlDbType.Decimal,entity.Pay_Amount),
				   SQLHelper.MakeInParam("@Discount_Amount",SqlDbType.Decimal,entity.Discount_Amount),
				   SQLHelper.MakeInParam("@Cost_Points",SqlDbType.Int,entity.Cost_Points),
				   SQLHelper.MakeInParam("@Donate_Points",SqlDbType.Int,entity.Donate_Points),
				   SQLHelper.MakeInParam("@PayType_Desc",SqlDbType.VarChar,entity.PayType_Desc),
				   SQLHelper.MakeInParam("@Member_PointCardID",SqlDbType.Int,entity.Member_PointCardID),
				   SQLHelper.MakeInParam("@PointCard_ConsumeQuantity",SqlDbType.Int,entity.PointCard_ConsumeQuantity),
				   SQLHelper.MakeInParam("@PointCard_ID",SqlDbType.VarChar,entity.PointCard_ID),
				   SQLHelper.MakeInParam("@PointCard_Name",SqlDbType.VarChar,entity.PointCard_Name),
				   SQLHelper.MakeInParam("@Operator_Code",SqlDbType.VarChar,entity.Operator_Code),
				   SQLHelper.MakeInParam("@Operator_Name",SqlDbType.VarChar,entity.Operator_Name),
				   SQLHelper.MakeInParam("@Shop_Code",SqlDbType.VarChar,entity.Shop_Code),
				   SQLHelper.MakeInParam("@Shop_Name",SqlDbType.VarChar,entity.Shop_Name),
				   SQLHelper.MakeInParam("@Order_No",SqlDbType.VarChar,entity.Order_No),
				   SQLHelper.MakeInParam("@DataFrom_Type",SqlDbType.VarChar,entity.DataFrom_Type),
				   SQLHelper.MakeInParam("@DataFrom_SystemCode",SqlDbType.VarChar,entity.DataFrom_SystemCode),
				   SQLHelper.MakeInParam("@DataFrom_SystemName",SqlDbType.VarChar,entity.DataFrom_SystemName),
				   SQLHelper.MakeInParam("@Upload_Date",SqlDbType.DateTime,entity.Upload_Date)
							  };
            return parameters;
        }

        //GetKeyParameter
        private SqlParameter[] GetKeyParameter(int rID)
        {
            // Builds the one-element array for the RID lookup, typed Int to match the key column.
            SqlParameter[] parameters = {
				   SQLHelper.MakeInParam("@RID",SqlDbType.Int,rID)
							  };
            return parameters;
        }

        //新加自定义函数,返回实体对象
        //根据DataRow生成Entity
        public MemberConsumeTransactionInfo ConvertDataRowToEntity(DataRow row)
        {
            // Intended for rows of the DataTables returned by the list methods, which all select
            // every column. A row lacking any of these columns makes the DataRow indexer throw
            // ArgumentException.
            MemberConsumeTransactionInfo entity = new MemberConsumeTransactionInfo();
            // Each column is copied only when it is not DBNull, so null database values leave the
            // property at whatever the new entity was constructed with instead of throwing as
            // FillEntity would.
            if (row["RID"] != DBNull.Value)
            {
                entity.RID = Convert.ToInt32(row["RID"]);
            }
            if (row["Consume_Type"] != DBNull.Value)
            {
                entity.Consume_Type = row["Consume_Type"].ToString();
            }
            if (row["Settle_Type"] != DBNull.Value)
            {
                entity.Settle_Type = row["Settle_Type"].ToString();
            }
            if (row["Biz_Type"] != DBNull.Value)
            {
                entity.Biz_Type = row["Biz_Type"].ToString();
            }
            if (row["BizNo"] != DBNull.Value)
            {
                entity.BizNo = row["BizNo"].ToString();
            }
            if (row["Merchant_BizNo"] != DBNull.Value)
            {
                entity.Merchant_BizNo = row["Merchant_BizNo"].ToString();
            }
            if (row["CardNo"] != DBNull.Value)
            {
                entity.CardNo = row["CardNo"].ToString();
            }
            if (row["MemberID"] != DBNull.Value)
            {
                entity.MemberID = row["MemberID"].ToString();
            }
            if (row["Member_Name"] != DBNull.Value)
            {
                entity.Member_Name = row["Member_Name"].ToString();
            }
            if (row["Sex"] != DBNull.Value)
            {
                entity.Sex = row["Sex"].ToString();
            }
            if (row["MobileNo"] != DBNull.Value)
            {
                entity.MobileNo = row["MobileNo"].ToString();
            }
            if (row["Consume_Date"] != DBNull.Value)
            {
                entity.Consume_Date = Convert.ToDateTime(row["Consume_Date"]);
            }
            if (row["Consume_Amount"] != DBNull.Value)
            {
                entity.Consume_Amount = Convert.ToDecimal(row["Consume_Amount"]);
            }
            if (row["Pay_Amount"] != DBNull.Value)
            {
                entity.Pay_Amount = Convert.ToDecimal(row["Pay_Amount"]);
            }
            if (row["Discount_Amount"] != DBNull.Value)
            {
                entity.Discount_Amount = Convert.ToDecimal(row["Discount_Amount"]);
            }
            if (row["Cost_Points"] != DBNull.Value)
            {
                entity.Cost_Points = Convert.ToInt32(row["Cost_Points"]);
            }
            if (row["Donate_Points"] != DBNull.Value)
            {
                entity.Donate_Points = Convert.ToInt32(row["Donate_Points"]);
            }
            if (row["PayType_Desc"] != DBNull.Value)
            {
                entity.PayType_Desc = row["PayType_Desc"].ToString();
            }
            if (row["Member_PointCardID"] != DBNull.Value)
            {
                entity.Member_PointCardID = Convert.ToInt32(row["Member_PointCardID"]);
            }
            if (row["PointCard_ConsumeQuantity"] != DBNull.Value)
            {
                entity.PointCard_ConsumeQuantity = Convert.ToInt32(row["PointCard_ConsumeQuantity"]);
            }
            if (row["PointCard_ID"] != DBNull.Value)
            {
                entity.PointCard_ID = row["PointCard_ID"].ToString();
            }
            if (row["PointCard_Name"] != DBNull.Value)
            {
                entity.PointCard_Name = row["PointCard_Name"].ToString();
            }
            if (row["Operator_Code"] != DBNull.Value)
            {
                entity.Operator_Code = row["Operator_Code"].ToString();
            }
            if (row["Operator_Name"] != DBNull.Value)
            {
                entity.Operator_Name = row["Operator_Name"].ToString();
            }
            if (row["Shop_Code"] != DBNull.Value)
            {
                entity.Shop_Code = row["Shop_Code"].ToString();
            }
            if (row["Shop_Name"] != DBNull.Value)
            {
                entity.Shop_Name = row["Shop_Name"].ToString();
            }
            if (row["Order_No"] != DBNull.Value)
            {
                entity.Order_No = row["Order_No"].ToString();
            }
            if (row["DataFrom_Type"] != DBNull.Value)
            {
                entity.DataFrom_Type = row["DataFrom_Type"].ToString();
            }
            if (row["DataFrom_SystemCode"] != DBNull.Value)
            {
                entity.DataFrom_SystemCode = row["DataFrom_SystemCode"].ToString();
            }
            if (row["DataFrom_SystemName"] != DBNull.Value)
            {
                entity.DataFrom_SystemName = row["DataFrom_SystemName"].ToString();
            }
            if (row["Upload_Date"] != DBNull.Value)
            {
                entity.Upload_Date = Convert.ToDateTime(row["Upload_Date"]);
            }
            return entity;
        }

        /// <summary>
        /// 获取交易总额
        /// </summary>
        public void GetTotalConsumeAmount(string sqlFilter, out decimal totalConsumeAmount, out decimal totalPayAmount, out decimal totalDiscountAmount)
        {
            // The three totals start at zero so the caller receives 0 when no row is read or a sum
            // is NULL.
            totalConsumeAmount = 0.0M;
            totalPayAmount = 0.0M;
            totalDiscountAmount = 0.0M;
            try
            {
                // Filter handling matches GetDataListCnt: null becomes empty, a leading WHERE or
                // AND is rejected inside the try block, and a non-empty filter gets "WHERE " put
                // in front.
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
                SQL_GET_TOTALCHARGES = string.Format(SQL_GET_TOTALCHARGES, "(" + SQL_GETLIST + ") as t");
                // The filter is appended after the FROM clause of the SUM statement. Example:
                // "MemberID='M9'" sums Consume_Amount, Pay_Amount and Discount_Amount over that
                // member's rows only. An empty filter sums the whole table.
                string sql = SQL_GET_TOTALCHARGES + " " + sqlFilter;

                // An aggregate query without GROUP BY always returns one row, so Read() succeeds
                // whenever the query itself runs.
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, sql);
                if (dr.Read())
                {
                    // SUM over zero matching rows returns NULL, which arrives as DBNull. Example:
                    // a filter matching nothing leaves all three totals at 0.0M instead of failing
                    // in Convert.ToDecimal.
                    if (dr["TotalConsumeAmount"] != null
                        && dr["TotalConsumeAmount"] != System.DBNull.Value)
                    {
                        totalConsumeAmount = Convert.ToDecimal(dr["TotalConsumeAmount"]);
                    }

                    if (dr["TotalPayAmount"] != null && dr["TotalPayAmount"] != System.DBNull.Value)
                    {
                        totalPayAmount = Convert.ToDecimal(dr["TotalPayAmount"]);
                    }

                    if (dr["TotalDiscountAmount"] != null
                        && dr["TotalDiscountAmount"] != System.DBNull.Value)
                    {
                        totalDiscountAmount = Convert.ToDecimal(dr["TotalDiscountAmount"]);
                    }
                }
                dr.Close();

            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetTotalConsumeAmount(...):" + ex.Message);

            }
        }

        #region Sql语句
        //构造SQL语句
        private static string Tb_Prefix = DBConfig.Tb_Prefix;
        //新增
        string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "Member_Consume_Transactions(Consume_Type,Settle_Type,Biz_Type,BizNo,Merchant_BizNo,CardNo,MemberID,Member_Name,Sex,MobileNo,Consume_Date,Consume_Amount,Pay_Amount,Discount_Amount,Cost_Points,Donate_Points,PayType_Desc,Member_PointCardID,PointCard_ConsumeQuantity,PointCard_ID,PointCard_Name,Operator_Code,Operator_Name,Shop_Code,Shop_Name,Order_No,DataFrom_Type,DataFrom_SystemCode,DataFrom_SystemName,Upload_Date)VALUES(@Consume_Type,@Settle_Type,@Biz_Type,@BizNo,@Merchant_BizNo,@CardNo,@MemberID,@Member_Name,@Sex,@MobileNo,@Consume_Date,@Consume_Amount,@Pay_Amount,@Discount_Amount,@Cost_Points,@Donate_Points,@PayType_Desc,@Member_PointCardID,@PointCard_ConsumeQuantity,@PointCard_ID,@PointCard_Name,@Operator_Code,@Operator_Name,@Shop_Code,@Shop_Name,@Order_No,@DataFrom_Type,@DataFrom_SystemCode,@DataFrom_SystemName,@Upload_Date);SELECT SCOPE_IDENTITY() AS ID";
        //根据获取一个实体对象
        string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "Member_Consume_Transactions WHERE RID=@RID";
        ///根据业务号获取交易信息
        string SQL_GETENTITY_BY_BIZNO = "SELECT * FROM " + Tb_Prefix + "Member_Consume_Transactions WHERE BizNo=@BizNo";
        //获取所有的对象列表
        string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "Member_Consume_Transactions";
        //获取记录数量
        string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "Member_Consume_Transactions";
        //返回前几条记录
        string SQL_GET_TOPX_LIST = "SELECT TOP {0} * FROM " + Tb_Prefix + "Member_Consume_Transactions";
        //获取交易总额
        string SQL_GET_TOTALCHARGES =
            "SELECT SUM(Consume_Amount) AS TotalConsumeAmount,SUM(Pay_Amount) AS TotalPayAmount,SUM(Discount_Amount) AS TotalDiscountAmount FROM " + Tb_Prefix + "Member_Consume_Transactions";
        //根据传入参数的值进行分页排序
        string PRO_GETLIST = Tb_Prefix + "Pager201301";
        #endregion
    }
}
