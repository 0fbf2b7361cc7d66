/*
 * Builds report data for shops (per-waiter commission, item and point-card sales ranks, remaining
 * point-card value, stock-in and stock-out totals, low stock, and a cross-shop sales comparison)
 * and returns it as DataTables or scalars. Most methods take one of the SQL templates held in the
 * fields below, put shop codes, dates, a caller-written filter and an ORDER BY text into it, and
 * run it through SQLHelper. The paged lists instead pass the template as a parenthesized table
 * expression to the pager procedure. Each paired count method should get the same filter as its
 * list, so the page data and the total agree. Every failure is rethrown as a plain Exception whose
 * message starts with the class path and the method name.
 */
#region IMPORTS

using System;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core.Config;

#endregion

namespace PRINENOR.Modules.ObneVel.Core.DataAccess.Query
{
    /// <summary>
    /// 统计数据存取类。
    /// </summary>
    public class Stat : DAOBase
    {
        #region CONSTANTS

        /// <summary>
        /// Prefix for every rethrown error message. With the "Stat.Method(...):" text that each
        /// catch adds, a failure reads like "DAL.Stat.Stat.GetPointCardSaleRankDataList(...):"
        /// followed by the original message.
        /// </summary>
        private const string CODE_PATH = "DAL.Stat.";

        #endregion

        #region PRIVATE FIELDS
        SqlParameter[] parms;
        /// <summary>
        /// Gives per-waiter totals for one shop and date range. The inner query works out each sold
        /// item's commission from the item dictionary. Type '0' gives 0, type '1' treats
        /// Commision_XS as a rate on the item charge, type '2' treats it as a fixed amount, and any
        /// other type gives NULL, which SUM skips. For example, a charge of 200 with XS 0.1 under
        /// type '1' gives 20, and XS 15 under type '2' gives 15. The LEFT JOIN from the employee
        /// list plus ISNULL keeps employees with no sales, showing 0.00. Placeholders {0} to {4}
        /// are filled by string.Format.
        /// </summary>
        private string SQL_GET_EMPLOYEE_COMMISION = @"SELECT e.Employee_Code,e.Employee_Name,ISNULL(Total_Consume_Amount,0.00) Total_Consume_Amount,ISNULL(Total_Commision_Amount,0.00) Total_Commision_Amount FROM va_Employees e LEFT JOIN 
(
	SELECT Waiter_Code,Waiter_Name,SUM(Consume_Amount) as Total_Consume_Amount,SUM(Commision_Amount) as Total_Commision_Amount FROM
	(
		SELECT 
		Charge_ID,
		i.Waiter_Code,
		i.Waiter_Name,
		Customer_Type,
		MemberID,
		[Name] as Member_Name,
		m.Operate_Date,
		m.Operator_Code,
		m.Operator_Name,
		m.Shop_Code,
		m.Shop_Name,
		Commision_Type,
		Commision_XS,
		i.Charges as Consume_Amount,
		CASE WHEN Commision_Type='0' THEN 0
		     WHEN Commision_Type='1' THEN Commision_XS*i.Charges
		     WHEN Commision_Type='2' THEN Commision_XS
		     ELSE NULL END as Commision_Amount
		FROM va_Charge_Master M INNER JOIN va_Charge_Items i on m.Charge_ID=i.MasterID INNER JOIN va_ChargeItem_Dict d on i.Item_Code=d.Item_Code
		WHERE m.Bill_Status='1' AND m.Bill_Type='1' AND Operate_Date>='{0}' AND Operate_Date<'{1}' AND m.Shop_Code='{2}'
	)AS T GROUP BY Waiter_Code,Waiter_Name
) as statTable on e.Employee_Code=statTable.Waiter_Code Where e.Shop_Code='{3}' AND e.Employee_Code<>'0000' ORDER BY {4}
";

        /// <summary>
        /// Returns the item-level rows behind the commission totals. Each row has every
        /// charge-master column, the item's columns with Costs, Charges and Discounts exposed as
        /// ItemCosts, ItemCharges and ItemDiscounts, and a commission worked out by the same CASE
        /// as the summary query. Only bills with Bill_Status '1' and Bill_Type '1' are included.
        /// There is no shop or date condition here, so callers narrow the rows only through the
        /// filter, which is applied outside the wrapped query and can name any of these output
        /// columns, including Commision_Amount.
        /// </summary>
        private string SQL_GET_EMPLOYEE_COMMISION_DETAIL = @"SELECT m.*,
d.Commision_Type,
d.Commision_XS,
i.RID,
i.RID as ItemID,
i.MasterID,
i.Item_Type,
i.Item_Code,
i.Item_Name,
i.Unit,
i.Price,
i.Quantity,i.Costs as ItemCosts,
i.Charges as ItemCharges,
i.Discounts as ItemDiscounts,i.Discount_Desc,
i.Waiter_Code,i.Waiter_Name,
i.Charges as Consume_Amount,
CASE WHEN Commision_Type='0' THEN 0
     WHEN Commision_Type='1' THEN Commision_XS*i.Charges
     WHEN Commision_Type='2' THEN Commision_XS
     ELSE NULL END as Commision_Amount
FROM va_Charge_Master m INNER JOIN va_Charge_Items i on m.Charge_ID=i.MasterID INNER JOIN va_ChargeItem_Dict d ON i.Item_Code=d.Item_Code
WHERE m.Bill_Status='1' AND m.Bill_Type='1'";

        /// <summary>
        /// Named placeholders are filled with string.Replace, which replaces every occurrence, so
        /// both {ShopCode} spots get the same value. Every dictionary item of the shop or of
        /// Shop_Code '000' is listed, except Item_Type '4' and '5'. The LEFT JOIN with ISNULL shows
        /// unsold items with 0 totals. TOP 500 caps the rows after ordering. Unlike the commission
        /// query, the sales subquery has no bill status or bill type condition, so every charge
        /// master of the shop in the range counts.
        /// </summary>
        private string SQL_GET_CHARGEITEM_SALE_RANK = @"
SELECT TOP 500
Item_Code,
Item_Name,
Unit,
ISNULL(TotalCharges, 0) AS TotalCharges,
ISNULL(TotalQuantity, 0) AS TotalQuantity
FROM  (
	SELECT 
	d.Item_Code,
	d.Item_Name,
    d.Unit,
	t.TotalCharges, 
    t.TotalQuantity
	FROM va_ChargeItem_Dict d 
	LEFT JOIN (
		SELECT Item_Code,Item_Name,SUM(i.Charges) AS TotalCharges,SUM(i.Quantity) as TotalQuantity FROM va_Charge_Master m INNER JOIN va_Charge_Items i ON m.Charge_ID=i.MasterID WHERE m.Shop_Code='{ShopCode}' AND m.Operate_Date>='{BeginDate}' AND m.Operate_Date<'{EndDate}' GROUP BY Item_Code,Item_Name
	) AS t ON d.Item_Code=t.Item_Code WHERE (d.Shop_Code='{ShopCode}' OR d.Shop_Code='000') AND d.Item_Type<>'4' AND d.Item_Type<>'5' {Filter_ItemCategory}
) as t
ORDER BY {OrderBy}";

        /// <summary>
        /// Lists every card in va_PointCards with the amount paid for it in one shop and date
        /// range. Cards with no purchases show 0 because of the LEFT JOIN and ISNULL. The card list
        /// itself is not limited by shop. Equal totals fall back to PointCard_ID ascending, so ties
        /// come out in ID order.
        /// </summary>
        private string SQL_GET_POINTCARD_SALE_RANK = @"
SELECT 
PointCard_ID,
PointCard_Name,
ISNULL(TotalCharges,0) AS TotalCharges
FROM(
	SELECT card.PointCard_ID,card.PointCard_Name,t.TotalCharges FROM va_PointCards card LEFT JOIN 
	(
		SELECT PointCard_ID,PointCard_Name,SUM(Pay_Amount) AS TotalCharges FROM va_Member_PointCardCharges WHERE Shop_Code='{ShopCode}' AND Charge_Date>='{BeginDate}' AND Charge_Date<'{EndDate}'  GROUP BY PointCard_ID,PointCard_Name
	) AS T ON card.PointCard_ID=t.PointCard_ID
) AS T  
ORDER BY TotalCharges DESC,PointCard_ID ASC";

        /// <summary>
        /// Gives the remaining value of member point cards that are active (Status '1'), not
        /// expired at query time and have uses left, grouped per card and per Member_Shop_Code. The
        /// value is the price per use times the uses left, summed and then rounded to 2 places. For
        /// example, a card priced 300 for 10 uses with 4 left adds 120.00. The outer SELECT * FROM
        /// (...) AS T lets callers add a WHERE and ORDER BY on output columns such as
        /// Member_Shop_Code or PointCard_RemainingAmount.
        /// </summary>
        private string SQL_GET_POINTCARD_REMAINING_STAT = @"
SELECT * FROM (
SELECT mp.PointCard_ID,
mp.PointCard_Type,
mp.PointCard_Name,
mp.PointCard_Price,
--(mp.PointCard_Price/mp.PointCard_SrvCount)*mp.PointCard_RemainingCount as  PointCard_UnitPrice,
SUM(PointCard_RemainingCount) as PointCard_RemainingCount,
--SUM(PointCard_RemainingCount) as PointCard_RemainingCount,
cast(round(SUM((mp.PointCard_Price/mp.PointCard_SrvCount)*mp.PointCard_RemainingCount),2) as numeric(18,2))  as PointCard_RemainingAmount,
mp.Member_Shop_Code 
FROM va_Member_PointCards mp 
Where Status='1' AND PointCard_End_Date>getdate() AND PointCard_RemainingCount>0
GROUP BY PointCard_ID,PointCard_Type,PointCard_Name,PointCard_Price,Member_Shop_Code) AS T";

        /// <summary>
        /// Matches the grouped remaining statistics above but leaves out Member_Shop_Code. Each
        /// card's rows from all shops therefore collapse into one total, and a filter cannot name
        /// the shop column.
        /// </summary>
        private string SQL_GET_POINTCARD_REMAINING_STAT2 = @"
SELECT * FROM (
SELECT mp.PointCard_ID,
mp.PointCard_Type,
mp.PointCard_Name,
mp.PointCard_Price,
--(mp.PointCard_Price/mp.PointCard_SrvCount)*mp.PointCard_RemainingCount as  PointCard_UnitPrice,
SUM(PointCard_RemainingCount) as PointCard_RemainingCount,
--SUM(PointCard_RemainingCount) as PointCard_RemainingCount,
cast(round(SUM((mp.PointCard_Price/mp.PointCard_SrvCount)*mp.PointCard_RemainingCount),2) as numeric(18,2))  as PointCard_RemainingAmount
FROM va_Member_PointCards mp 
Where Status='1' AND PointCard_End_Date>getdate() AND PointCard_RemainingCount>0
GROUP BY PointCard_ID,PointCard_Type,PointCard_Name,PointCard_Price) AS T";

        /// <summary>
        /// Gives one row per qualifying member point card, using the same active, unexpired and
        /// uses-left conditions, joined to the member's card number, mobile number, name and shop.
        /// The remaining amount is worked out per row and rounded to 2 places. The query is wrapped
        /// as a derived table so the pager's filter and sort can use these output names.
        /// </summary>
        private string SQL_GET_POINTCARD_REMAINING_DETAILS = @"SELECT * FROM (
SELECT mp.RID,
mp.PointCardCharge_ID,
mp.MemberID,
mp.PointCard_ID,
mp.PointCard_Type,
mp.PointCard_Name,
mp.PointCard_Price,
mp.PointCard_SrvCount,
mp.PointCard_Begin_Date,
mp.PointCard_End_Date,
mp.PointCard_Term,
mp.PointCard_RemainingCount,
cast(round((mp.PointCard_Price/mp.PointCard_SrvCount)*mp.PointCard_RemainingCount,2) as numeric(18,2))  as PointCard_RemainingAmount,
mp.Got_Date,
mp.Member_Shop_Code,
mp.Status,
member.CardNo,
member.MobileNo,
member.Member_Name,
member.Shop_Code,
member.Shop_Name 
FROM va_Member_PointCards mp 
INNER JOIN va_Member_BasicInfo member 
ON mp.MemberID=member.MemberID 
Where mp.Status='1' AND mp.PointCard_End_Date>getdate() AND mp.PointCard_RemainingCount>0) AS T";


        /// <summary>
        /// Counts rows for the remaining-card detail list, using the same three conditions and the
        /// same join. Its derived table exposes mp.* plus the five member columns, but not the
        /// computed PointCard_RemainingAmount, so a filter used here can name only those columns.
        /// </summary>
        private string SQL_GET_POINTCARD_REMAINING_DETAILCNT = @"SELECT COUNT(*) FROM (SELECT mp.*,member.CardNo,member.MobileNo,member.Member_Name,member.Shop_Code,member.Shop_Name FROM va_Member_PointCards mp INNER JOIN va_Member_BasicInfo member ON mp.MemberID=member.MemberID Where mp.Status='1' AND mp.PointCard_End_Date>getdate() AND mp.PointCard_RemainingCount>0) AS T";

        /// <summary>
        /// Sums received quantity and amount per item over the stock-in bills. {0} is filled with
        /// the caller's filter prefixed by " AND ", or with nothing, after the fixed "Where 1=1".
        /// The filter applies inside the derived table, so it can use Check_Date, Shop_Code from
        /// the master and any stock-in item column.
        /// </summary>
        private string SQL_GET_CHARGEITEM_STOCKINSUM_LIST = @"SELECT Item_Code,Item_Name,Unit,SUM(Quantity) as TotalQuantity,SUM(Amount) as TotalAmount FROM 
(SELECT m.Check_Date,m.Shop_Code,i.* FROM va_ChargeItem_In_Master m INNER JOIN va_ChargeItem_In_Items i ON m.RID=i.MasterID Where 1=1 {0}) 
AS T GROUP BY Item_Code,Item_Name,Unit ORDER BY Item_Name ASC";

        /// <summary>
        /// Has the same shape and filter placement as the stock-in total, but reads the stock-out
        /// master and item tables.
        /// </summary>
        private string SQL_GET_CHARGEITEM_STOCKOUTSUM_LIST= @"SELECT Item_Code,Item_Name,Unit,SUM(Quantity) as TotalQuantity,SUM(Amount) as TotalAmount FROM 
(SELECT m.Check_Date,m.Shop_Code,i.* FROM va_ChargeItem_Out_Master m INNER JOIN va_ChargeItem_Out_Items i ON m.RID=i.MasterID Where 1=1 {0}) 
AS T GROUP BY Item_Code,Item_Name,Unit ORDER BY Item_Name ASC";

        /// <summary>
        /// Lists stock rows at or below the item's Min_Level_Number whose Status is '1', with the
        /// category name added. The stock row's id and shop are exposed as Stock_ID and
        /// Stock_Shop_Code, which keeps them apart from the dictionary columns that come in through
        /// i.*. {SQLFilter} is replaced with " AND " plus the caller's filter, or with nothing.
        /// </summary>
        private string SQL_GET_CHARGEITEM_STOCK_insufficient_LIST = @"SELECT * FROM (SELECT s.RID as Stock_ID,s.Stock_Count,s.Shop_Code as Stock_Shop_Code,i.*,c.Category_Name FROM va_ChargeItem_Stock s INNER JOIN va_ChargeItem_Dict i on s.Item_Code=i.Item_Code INNER JOIN va_ChargeItem_Category_Dict c ON i.Category_Code=c.Category_Code) AS T WHERE Stock_Count<=Min_Level_Number AND Status='1' {SQLFilter}";

        private string PRO_Get_AllShops_SaleAnalysis_Compare = "va_Get_AllShops_SaleAnalysis_Compare";

        /// <summary>
        /// Names the paging procedure used by both paged lists. It receives a table expression, a
        /// filter, a key field name, a sort text, a page index and a page size, and its first
        /// result table holds the requested page.
        /// </summary>
        private string PRO_GETLIST = "va_Pager201301";
        #endregion

        /// <summary>
        /// 转义SQL字符串值中的单引号。
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            // Doubles each single quote so the value can sit inside a '...' SQL literal; O'Neil
            // becomes O''Neil. Null is passed through unchanged. string.Format writes a null
            // argument as an empty string, and string.Replace with a null new value removes the
            // placeholder, so a null shop code ends up as Shop_Code=''.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 获取消费所有收银员提成统计数据。
        /// </summary>
        /// <param name="shopCode">门店编码。</param>
        /// <param name="beginDate">开始日期。</param>
        /// <param name="endDate">结束日期。</param>
        /// <param name="orderBy">排序字段(例如:Code ASC)。</param>
        /// <returns>所有收银员提成统计数据。</returns>
        public DataTable GetEmployeeCommisionDataList(string shopCode, DateTime beginDate, DateTime endDate, string orderBy)
        {
            // An empty sort falls back to employee code order. Any other orderBy goes into the SQL
            // as given, so it must be a valid ORDER BY list over the output columns.
            if (string.IsNullOrEmpty(orderBy))
            {
                orderBy = "Employee_Code ASC";
            }
            // The shop code is escaped once and used for both {2}, the sales shop, and {3}, the
            // employee shop. This means the report pairs a shop's employees only with that shop's
            // sales.
            shopCode = EscapeSqlValue(shopCode);
            string sql = SQL_GET_EMPLOYEE_COMMISION;
            // Dates are written as yyyy-MM-dd with the invariant culture, which drops any time
            // part. The range is half-open (>= begin, < end). Passing the first day of a month and
            // the first day of the next month covers exactly that month. An end date carrying a
            // time of 15:00 still stops at the start of that day.
            sql = string.Format(sql, beginDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture), endDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture), shopCode, shopCode, orderBy);

            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql, parms);
                // Only the first table of the returned DataSet is used.
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                // Only the original message text is kept. Callers get a plain Exception without
                // the inner exception or its type.
                throw new Exception(CODE_PATH + "Stat.GetEmployeeCommisionDataList(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 获取消费收银员提成统计明细数据（分页）
        /// </summary>
        /// <param name="currPage">指定返回记录的页码(0表示第一页)。</param>
        /// <param name="pageSize">指定返回记录的行数。</param>
        /// <param name="sqlFilter">过滤条件表达式(例如:[name] LIKE '%广州%' AND age > 20)。</param>
        /// <param name="orderBy">排序字段(例如:ID ASC)。</param>
        /// <returns>从表数据统计表。</returns>
        public DataTable GetEmployeeCommisionDetailDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            // Null is treated as no filter. The uppercased, trimmed copy is used only for the
            // prefix checks, so "  where x=1" is rejected, while the untouched filter text is what
            // gets sent.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();

            // The filter must be a bare condition. In this method these checks throw outside the
            // try block, so their messages carry no CODE_PATH prefix, unlike the count method.
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }

            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            string tableName = SQL_GET_EMPLOYEE_COMMISION_DETAIL;

            // The parentheses let the pager use the detail query as a derived table in place of a
            // table name. RID is passed as its key field.
            string innerTableName = "(" + tableName + ")";
            // This local array is separate from the field of the same name. The same filter should
            // also go to GetEmployeeCommisionDetailDataListCnt so that the total matches the
            // pages.
            SqlParameter[] parms = new SqlParameter[] {
                SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar, innerTableName),
                SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),                
                SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"RID"),
                SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
                SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
                SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)
            };

            try
            {
                // Runs the pager procedure. Its first result table is the requested page.
                DataSet ds = SQLHelper.ExecuteDataset(
                   ConnectionString,
                   CommandType.StoredProcedure,
                   PRO_GETLIST, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stat.GetEmployeeCommisionDetailDataList(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 使用过滤条件获取消费收银员提成统计明细数据记录数。
        /// </summary>
        /// <param name="sqlFilter">返回符合过滤条件的商品记录数。</param>
        /// <returns>符合条件的商品记录数。</returns>
        public int GetEmployeeCommisionDetailDataListCnt(string sqlFilter)
        {
            // Here the filter checks run inside the try, so their exceptions are also rewrapped
            // with the CODE_PATH prefix.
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
                string sql = SQL_GET_EMPLOYEE_COMMISION_DETAIL;
                // The filter is applied to the wrapped detail query, so it sees the same columns
                // as the paged list, and the count matches the list for the same filter.
                sql = "SELECT COUNT(*) FROM (" + sql + ") AS T";
                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    sql += " WHERE " + sqlFilter;
                }

                // COUNT(*) comes back as a boxed Int32, which the (int) cast unboxes. When no row
                // matches, the result is still 0, not null.
                return (int)SQLHelper.ExecuteScalar(
                                ConnectionString,
                                CommandType.Text,
                                sql);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stat.GetEmployeeCommisionDetailDataListCnt(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 使用过滤条件获取消费收银员提成统计总销售额和总提成额
        /// </summary>
        /// <param name="sqlFilter">过滤语句</param>
        /// <param name="totalConsumeAmount">总销售额</param>
        /// <param name="totalCommisionAmount">总提成额</param>
        public void GetEmployeeCommisionTotalAmount(string sqlFilter, out decimal totalConsumeAmount, out decimal totalCommisionAmount)
        {
            // These zeros are the result whenever the query returns NULL sums, for example when no
            // row matches the filter.
            totalConsumeAmount = 0.0M;
            totalCommisionAmount = 0.0M;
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
                string sql = SQL_GET_EMPLOYEE_COMMISION_DETAIL;
                // Sums the item charge and the computed commission over the filtered detail rows.
                // Items with an unknown commission type have a NULL Commision_Amount, which SUM
                // ignores, while their charge still counts toward the consume total.
                sql = "SELECT SUM(ItemCharges) as Total_Consume_Amount,SUM(Commision_Amount) as Total_Commision_Amount FROM (" + sql + ") AS T";
                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    sql += " WHERE " + sqlFilter;
                }

                SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, sql);
                // An aggregate without GROUP BY always returns exactly one row. Its values are
                // DBNull when nothing matched, and then the zeros set above remain.
                if (reader.Read())
                {
                    if (reader["Total_Consume_Amount"] != null && reader["Total_Consume_Amount"] != DBNull.Value)
                    {
                        totalConsumeAmount = Convert.ToDecimal(reader["Total_Consume_Amount"]);
                    }
                    if (reader["Total_Commision_Amount"] != null && reader["Total_Commision_Amount"] != DBNull.Value)
                    {
                        totalCommisionAmount = Convert.ToDecimal(reader["Total_Commision_Amount"]);
                    }
                }
                reader.Close();
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stat.GetEmployeeCommisionTotalAmount(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 获取项目销售排行数据。
        /// </summary>
        /// <param name="shopCode">门店编码。</param>
        /// <param name="itemCategory">项目分类</param>
        /// <param name="beginDate">开始日期。</param>
        /// <param name="endDate">结束日期。</param>
        /// <param name="orderBy">排序字段(例如:TotalCharges DESC)。</param>
        /// <returns>项目销售排行数据。</returns>
        public DataTable GetChargeItemSaleRankDataList(string shopCode, string itemCategory, DateTime beginDate, DateTime endDate, string orderBy)
        {
            string sql = SQL_GET_CHARGEITEM_SALE_RANK;
            // The shop code is escaped so a quote in it stays inside the '...' literal. Both
            // {ShopCode} occurrences get this value.
            sql = sql.Replace("{ShopCode}", EscapeSqlValue(shopCode));
            // Uses the same half-open yyyy-MM-dd range as the commission report, so sales on the
            // end date itself are excluded.
            sql = sql.Replace("{BeginDate}", beginDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
            sql = sql.Replace("{EndDate}", endDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));

            // A non-empty category becomes an extra AND condition on the dictionary's
            // Category_Code. A null or empty category is left as it is; Replace then removes the
            // placeholder, so all categories are listed.
            if (!string.IsNullOrEmpty(itemCategory))
            {
                itemCategory = " AND Category_Code='" + EscapeSqlValue(itemCategory) + "'";
            }

            sql = sql.Replace("{Filter_ItemCategory}", itemCategory);
            // orderBy has no default here. The template ends with ORDER BY, so orderBy must be a
            // non-empty sort over the output columns, such as TotalCharges DESC.
            sql = sql.Replace("{OrderBy}", orderBy);

            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stat.GetChargeItemSaleRankDataList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 获取积分卡销售数据数据统计表。
        /// </summary>
        /// <param name="shopCode">门店编码。</param>
        /// <param name="beginDate">开始日期。</param>
        /// <param name="endDate">结束日期。</param>
        /// <returns>积分卡销售数据统计表。</returns>
        public DataTable GetPointCardSaleRankDataList(string shopCode, DateTime beginDate, DateTime endDate)
        {
            string sql = SQL_GET_POINTCARD_SALE_RANK;
            // The shop code is escaped and applied only to the purchase records, not to the card
            // list.
            sql = sql.Replace("{ShopCode}", EscapeSqlValue(shopCode));
            sql = sql.Replace("{BeginDate}", beginDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
            sql = sql.Replace("{EndDate}", endDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));

            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stat.GetPointCardSaleRankDataList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 获取在有效期内可以使用积分卡的剩余数据统计表。
        /// </summary>
        /// <param name="sqlFilter">过滤条件表达式(例如:[name] LIKE '%广州%' AND age > 20)。</param>
        /// <param name="orderBy">排序字段(例如:ID ASC)。</param>
        /// <returns>积分卡剩余数据统计表。</returns>
        public DataTable GetPointCardRemainingStatDataList(string sqlFilter, string orderBy)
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
            string sql = SQL_GET_POINTCARD_REMAINING_STAT;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // The filter goes after the closing AS T, so it works on the grouped output
                // columns. For example, Member_Shop_Code='S01' AND PointCard_RemainingAmount>100
                // keeps one shop's cards with more than 100 left.
                sql += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                // Without orderBy, the rows come back in no set order.
                sql += " ORDER BY " + orderBy;
            }
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.Text, sql, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stat.GetPointCardRemainingStatDataList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 获取在有效期内可以使用积分卡的剩余数据统计表。
        /// </summary>
        /// <param name="sqlFilter">过滤条件表达式(例如:[name] LIKE '%广州%' AND age > 20)。</param>
        /// <param name="orderBy">排序字段(例如:ID ASC)。</param>
        /// <returns>积分卡剩余数据统计表。</returns>
        public DataTable GetPointCardRemainingStatDataList2(string sqlFilter, string orderBy)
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
            string sql = SQL_GET_POINTCARD_REMAINING_STAT2;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // Works like the per-shop version, but the grouped output has no Member_Shop_Code,
                // so the filter can only use the card and total columns.
                sql += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                sql += " ORDER BY " + orderBy;
            }
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.Text, sql, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stat.GetPointCardRemainingStatDataList2(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取会员积分卡剩余统计数据列表。
        /// </summary>
        /// <param name="currPage">指定返回记录的页码(0表示第一页)。</param>
        /// <param name="pageSize">指定返回记录的行数。</param>
        /// <param name="sqlFilter">过滤条件表达式(例如:[name] LIKE '%广州%' AND age > 20)。</param>
        /// <param name="orderBy">排序字段(例如:ID ASC)。</param>
        /// <returns>会员积分卡剩余统计数据表。</returns>
        public DataTable GetPointCardRemainingDetailDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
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

            string tableName = SQL_GET_POINTCARD_REMAINING_DETAILS;

            // The detail query is wrapped and paged by the same procedure as the commission
            // detail, with RID as the key. Pair this list with
            // GetPointCardRemainingDetailDataListCnt, using the same filter.
            string innerTableName = "(" + tableName + ")";
            SqlParameter[] parms = new SqlParameter[] {
                SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar, innerTableName),
                SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),                
                SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"RID"),
                SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
                SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
                SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)
            };

            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(
                   ConnectionString,
                   CommandType.StoredProcedure,
                   PRO_GETLIST, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stat.GetDataList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 使用过滤条件获取会员积分卡剩余统计数据列表记录数。
        /// </summary>
        /// <param name="sqlFilter">过滤条件表达式(例如:[name] LIKE '%广州%' AND age > 20)。</param>
        /// <returns>符合条件的会员积分卡剩余统计数据记录数。</returns>
        public int GetPointCardRemainingDetailDataListCnt(string sqlFilter)
        {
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
                string sql = SQL_GET_POINTCARD_REMAINING_DETAILCNT;
                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    // The filter is applied outside the AS T derived table of the count query, so
                    // it can use only the columns that table exposes.
                    sql += " WHERE " + sqlFilter;
                }

                // As in the commission count, the boxed Int32 from COUNT(*) is unboxed, and no
                // matching rows yields 0.
                return (int)SQLHelper.ExecuteScalar(
                                ConnectionString,
                                CommandType.Text,
                                sql);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stat.GetPointCardRemainingDetailDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取项目的入库总数统计表。
        /// </summary>
        /// <param name="sqlFilter">过滤条件表达式(例如:[name] LIKE '%广州%' AND age > 20)。</param>        
        /// <returns>项目入库总数数据表。</returns>
        public DataTable GetChargeItemStockInSumDataList(string sqlFilter)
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

            // Only a non-empty filter gets the " AND " connector. An empty one leaves {0} empty,
            // so the query keeps just "Where 1=1" and sums all stock-in bills.
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                sqlFilter = " AND " + sqlFilter;
            }
            // The filter is a format argument, not part of the format string, so braces inside it
            // reach the SQL unchanged.
            string sql = string.Format(SQL_GET_CHARGEITEM_STOCKINSUM_LIST, sqlFilter);
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.Text, sql, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stat.GetChargeItemStockInSumDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取项目的出库总数统计表。
        /// </summary>
        /// <param name="sqlFilter">过滤条件表达式(例如:[name] LIKE '%广州%' AND age > 20)。</param>        
        /// <returns>项目出库总数数据表。</returns>
        public DataTable GetChargeItemStockOutSumDataList(string sqlFilter)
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
                // Adds the connector the same way as the stock-in total. An empty filter sums
                // every stock-out bill.
                sqlFilter = " AND " + sqlFilter;
            }
            string sql = string.Format(SQL_GET_CHARGEITEM_STOCKOUTSUM_LIST, sqlFilter);
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.Text, sql, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stat.GetChargeItemStockOutSumDataList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 获取每个门店的不足库存的项目统计表。
        /// </summary>
        /// <param name="sqlFilter">过滤条件表达式(例如:[name] LIKE '%广州%' AND age > 20)。</param>
        /// <param name="orderBy">排序字段(例如:ID ASC)。</param>
        /// <returns>库存不足的项目数据表。</returns>
        public DataTable GetChargeItemStockInsufficientDataList(string sqlFilter, string orderBy)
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
                sqlFilter = " AND " + sqlFilter;
            }
            string sql = SQL_GET_CHARGEITEM_STOCK_insufficient_LIST;
            // Replace puts the prefixed filter in place, or removes the placeholder when the
            // filter is empty, which leaves only the low-stock and Status conditions.
            sql = sql.Replace("{SQLFilter}", sqlFilter);
            // The sort is always appended, so orderBy is required here, for example Stock_Count
            // ASC, and may name any output column, including Category_Name and Stock_Shop_Code.
            sql = sql + " Order By " + orderBy;
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.Text, sql, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stat.GetChargeItemStockInsufficientDataList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 跨月对比获取所有门店销售对比数据。
        /// </summary>
        /// <param name="beginDate">开始日期。</param>
        /// <param name="endDate">结束日期。</param>
        /// <param name="orderBy">排序字段(例如:Code ASC)。</param>
        /// <returns>所有门店销售对比数据。</returns>
        public DataTable GetAllShopsSaleAnalysisCompany(DateTime beginDate, DateTime endDate, string orderBy)
        {
            // Defaults to shop code order. The procedure receives the sort text as @OrderBy.
            if (string.IsNullOrEmpty(orderBy))
            {
                orderBy = "Shop_Code ASC";
            }
            // The dates go as DateTime parameters rather than formatted text, so any time part
            // reaches the procedure unchanged, unlike the text-built reports above.
            SqlParameter[] parms = new SqlParameter[]{
            SQLHelper.MakeInParam("@BeginDate",SqlDbType.DateTime,beginDate),
            SQLHelper.MakeInParam("@EndDate",SqlDbType.DateTime,endDate),
            SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy)
            };
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.StoredProcedure,
                    PRO_Get_AllShops_SaleAnalysis_Compare, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stat.GetAllShopsSaleAnalysisCompany(...):" + ex.Message);
            }
        }
    }
}
