/*
 * Builds and runs the reporting queries of a membership shop: staff commission, member referral
 * commission, item sales ranks, stored-value card sales and balances, stock in and out, low stock,
 * shop comparison, merchant transactions and member statistics. Most public methods first reject a
 * filter that begins with WHERE or AND. They then splice the filter, dates and sort text into one
 * of the SQL templates held in the class's fields and run it through SQLHelper. Each returns the
 * first table of the result, a scalar count or summed out values. Paged lists send the wrapped
 * template to the va_Pager201301 procedure, and each has a count method that wraps the same
 * template in COUNT(*), so a page view must pass the same filter to both. No state carries over
 * between calls, and every failure is rethrown as a plain Exception whose message starts with the
 * class's code path.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using System.Data.Common;
using PRINENOR.Modules.Membershop.Core.Config;
using System.Globalization;


namespace PRINENOR.Modules.Membershop.Core.DataAccess.Query
{
    public class Stat : DAOBase
    {
        #region 自定义常量

        /// <summary>
        /// Prefix of every wrapped error message; each catch block adds "Stat.&lt;method&gt;(...):"
        /// and the inner message, so a failure in GetEmployeeCommisionDataList reads
        /// "DAL.Stat.Stat.GetEmployeeCommisionDataList(...):" followed by the database text.
        /// </summary>
        private const string CODE_PATH = "DAL.Stat.";															//代码路径

        #endregion

        #region 自定义SQL

        //SQL - 获取员工提成统计数据
        //参数1：本期开始日期，格式：2012-12-01
        //参数2：本期结束日期，格式：2012-12-31
        //参数3：排序字段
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
		FROM va_Charge_Master M INNER JOIN va_Charge_Items i on m.Charge_ID=i.MasterID INNER JOIN va_ChargeItems d on i.Item_Code=d.Item_Code
		WHERE m.Bill_Status='1' AND m.Bill_Type='1' AND Operate_Date>='{0}' AND Operate_Date<'{1}' AND m.Shop_Code=@ShopCode
	)AS T GROUP BY Waiter_Code,Waiter_Name
) as statTable on e.Employee_Code=statTable.Waiter_Code Where e.Shop_Code=@ShopCode AND e.Employee_Code<>'0000' ORDER BY {2}
";

        //SQL - 获取员工提成明细数据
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
FROM va_Charge_Master m INNER JOIN va_Charge_Items i on m.Charge_ID=i.MasterID INNER JOIN va_ChargeItems d ON i.Item_Code=d.Item_Code
WHERE m.Bill_Status='1' AND m.Bill_Type='1'";

        //SQL - 获取会员提成工资定义统计数据（联系人关联会员表）
        private string SQL_GET_MEMBER_COMMISSION_MONTHREPORTS = @"SELECT * FROM (SELECT c.MonthStr,c.Commissions,b.* FROM va_Member_Commission_MonthReports c INNER JOIN va_Member_BasicInfo b on c.MemberID=b.MemberID) AS T";

        //SQL - 获取会员提成工资定义统计数据（联系人关联会员表）
        private string SQL_GET_MEMBER_COMMISSION_LOGS = @"SELECT * FROM (SELECT l.RID,l.ConsumerID,l.ConsumerName,l.Consumer_ParentID,l.Consumer_Life_Line,l.Consumer_Life_Level,l.Transaction_Amount,l.Transaction_Date,l.Transaction_Type,l.Commissions,l.Transaction_Shop_Code,l.Transaction_Shop_Name,l.Transaction_ReceiptNo,b.Member_Name,b.MemberID,b.CardNo,b.MobileNo FROM va_Member_Commission_Logs l INNER JOIN va_Member_BasicInfo b on l.MemberID=b.MemberID) AS T";
        /// <summary>
        /// Count template whose {0} takes a whole derived table with its alias;
        /// GetMemberCommissionLogDataListCnt fills it with the log query in parentheses plus "as
        /// t". The caller's filter is appended afterwards as a WHERE on that derived table, so the
        /// filter may name any column the log query exposes.
        /// </summary>
        private string SQL_GET_MEMBER_COMMISSION_LOGS_CNT = @"SELECT COUNT(*) FROM {0}";

        //SQL - 获取会员提成工资月份数据列表
        private string SQL_GET_MONTHSTR_DATALIST = @"SELECT Distinct(MonthStr) FROM va_Member_Commission_MonthReports ORDER BY MonthStr DESC";

        //SQL - 获取项目销售排行数据
        //参数1：日期
        //参数2：排序字段
        private string SQL_GET_CHARGEITEM_SALE_RANK = @"SELECT TOP 1000 * FROM (
	SELECT Item_Code,Item_Name,Unit,SUM(i.Charges) AS TotalCharges,SUM(i.Quantity) as TotalQuantity FROM va_Charge_Master m INNER JOIN va_Charge_Items i ON m.Charge_ID=i.MasterID WHERE m.Shop_Code=@ShopCode AND m.Operate_Date>='{BeginDate}' AND m.Operate_Date<'{EndDate}' GROUP BY Item_Code,Item_Name,Unit
)  AS T ORDER BY {OrderBy}";

        //SQL - 获取储值卡销售排行数据
        private string SQL_GET_POINTCARD_SALE_RANK = @"
SELECT 
PointCard_ID,
PointCard_Name,
ISNULL(TotalCharges,0) AS TotalCharges
FROM(
	SELECT card.PointCard_ID,card.PointCard_Name,t.TotalCharges FROM va_PointCards card LEFT JOIN 
	(
		SELECT PointCard_ID,PointCard_Name,SUM(Pay_Amount) AS TotalCharges FROM va_Member_PointCardCharges WHERE Shop_Code=@ShopCode AND Charge_Date>='{BeginDate}' AND Charge_Date<'{EndDate}'  GROUP BY PointCard_ID,PointCard_Name
	) AS T ON card.PointCard_ID=t.PointCard_ID
) AS T  
ORDER BY TotalCharges DESC,PointCard_ID ASC";

        //SQL - 获取储值卡消费余额统计数据
        private string SQL_GET_POINTCARD_REMAINING_STAT = @"
SELECT * FROM (
SELECT mp.PointCard_ID,
mp.PointCard_Type,
mp.PointCard_Name,
mp.PointCard_Price,
--(mp.PointCard_Price/mp.PointCard_SrvCount)*mp.PointCard_RemainingCount as  PointCard_UnitPrice,
SUM(PointCard_RemainingCount) as PointCard_RemainingCount,
--SUM(PointCard_RemainingCount) as PointCard_RemainingCount,
cast(round(SUM((mp.PointCard_Price/mp.PointCard_SrvCount)*mp.PointCard_RemainingCount),2) as numeric(9,2))  as PointCard_RemainingAmount,
mp.Member_Shop_Code 
FROM va_Member_PointCards mp 
Where Status='1' AND PointCard_End_Date>getdate() AND PointCard_RemainingCount>0
GROUP BY PointCard_ID,PointCard_Type,PointCard_Name,PointCard_Price,Member_Shop_Code) AS T";
        /// <summary>
        /// Same balance query as SQL_GET_POINTCARD_REMAINING_STAT but without Member_Shop_Code in
        /// the select list and GROUP BY, so cards held in different shops merge into one row per
        /// card. A filter sent with it cannot mention Member_Shop_Code, because the outer alias T
        /// no longer exposes that column.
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
cast(round(SUM((mp.PointCard_Price/mp.PointCard_SrvCount)*mp.PointCard_RemainingCount),2) as numeric(9,2))  as PointCard_RemainingAmount
FROM va_Member_PointCards mp 
Where Status='1' AND PointCard_End_Date>getdate() AND PointCard_RemainingCount>0
GROUP BY PointCard_ID,PointCard_Type,PointCard_Name,PointCard_Price) AS T";
        //SQL - 获取储值卡消费余额统计数据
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
cast(round((mp.PointCard_Price/mp.PointCard_SrvCount)*mp.PointCard_RemainingCount,2) as numeric(9,2))  as PointCard_RemainingAmount,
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
        /// Counts the rows of SQL_GET_POINTCARD_REMAINING_DETAILS by repeating its join and its
        /// three conditions. The select list here is mp.* plus the member columns, without the
        /// computed PointCard_RemainingAmount, so a filter shared by the list and this count has to
        /// use columns both derived tables expose. Changing the conditions in one of the two
        /// templates needs the same change in the other, or the row total will disagree with the
        /// pages.
        /// </summary>
        private string SQL_GET_POINTCARD_REMAINING_DETAILCNT = @"SELECT COUNT(*) FROM (SELECT mp.*,member.CardNo,member.MobileNo,member.Member_Name,member.Shop_Code,member.Shop_Name FROM va_Member_PointCards mp INNER JOIN va_Member_BasicInfo member ON mp.MemberID=member.MemberID Where mp.Status='1' AND mp.PointCard_End_Date>getdate() AND mp.PointCard_RemainingCount>0) AS T";

        //SQL - 获取项目入库汇总数据
        //参数1：过滤条件
        private string SQL_GET_CHARGEITEM_STOCKINSUM_LIST = @"SELECT Item_Code,Item_Name,Unit,SUM(Quantity) as TotalQuantity,SUM(Amount) as TotalAmount FROM 
(SELECT m.Check_Date,m.Shop_Code,i.* FROM va_ChargeItem_In_Master m INNER JOIN va_ChargeItem_In_Items i ON m.RID=i.MasterID Where 1=1 {0}) 
AS T GROUP BY Item_Code,Item_Name,Unit ORDER BY Item_Name ASC";

        //SQL - 获取项目入库按入库类型汇总
        //参数1：过滤条件
        private string SQL_GET_CHARGEITEM_STOCKINSUM_BYCLASS_LIST = @"SELECT Item_Code,
Item_Name,
SUM(入库合计_数量) AS 入库合计_数量,
SUM(入库合计_金额) AS 入库合计_金额,
MAX(初始入库_数量) AS 初始入库_数量,
MAX(采购入库_数量) AS 采购入库_数量,
MAX(撤单入库_数量) AS 撤单入库_数量,
MAX(盘盈入库_数量) AS 盘盈入库_数量,
MAX(赠送入库_数量) AS 赠送入库_数量,
MAX(调拨入库_数量) AS 调拨入库_数量,
MAX(回收入库_数量) AS 回收入库_数量,
MAX(退还入库_数量) AS 退还入库_数量,
MAX(更换入库_数量) AS 更换入库_数量,
MAX(其他入库_数量) AS 其他入库_数量,
MAX(初始入库_金额) AS 初始入库_金额,
MAX(采购入库_金额) AS 采购入库_金额,
MAX(撤单入库_金额) AS 撤单入库_金额,
MAX(盘盈入库_金额) AS 盘盈入库_金额,
MAX(赠送入库_金额) AS 赠送入库_金额,
MAX(调拨入库_金额) AS 调拨入库_金额,
MAX(回收入库_金额) AS 回收入库_金额,
MAX(退还入库_金额) AS 退还入库_金额,
MAX(更换入库_金额) AS 更换入库_金额,
MAX(其他入库_金额) AS 其他入库_金额
FROM 
(
SELECT 
Item_Code,
Item_Name,
SUM(Quantity) as '入库合计_数量',
SUM(Amount) as '入库合计_金额',
CASE In_Class_Code WHEN '01' THEN SUM(Quantity) ELSE 0 END AS '初始入库_数量', 
CASE In_Class_Code WHEN '02' THEN SUM(Quantity) ELSE 0 END AS '采购入库_数量', 
CASE In_Class_Code WHEN '03' THEN SUM(Quantity) ELSE 0 END AS '撤单入库_数量', 
CASE In_Class_Code WHEN '04' THEN SUM(Quantity) ELSE 0 END AS '盘盈入库_数量', 
CASE In_Class_Code WHEN '05' THEN SUM(Quantity) ELSE 0 END AS '赠送入库_数量', 
CASE In_Class_Code WHEN '06' THEN SUM(Quantity) ELSE 0 END AS '调拨入库_数量', 
CASE In_Class_Code WHEN '07' THEN SUM(Quantity) ELSE 0 END AS '回收入库_数量', 
CASE In_Class_Code WHEN '08' THEN SUM(Quantity) ELSE 0 END AS '退还入库_数量', 
CASE In_Class_Code WHEN '16' THEN SUM(Quantity) ELSE 0 END AS '更换入库_数量', 
CASE In_Class_Code WHEN '99' THEN SUM(Quantity) ELSE 0 END AS '其他入库_数量', 

CASE In_Class_Code WHEN '01' THEN SUM(Amount) ELSE 0 END AS '初始入库_金额', 
CASE In_Class_Code WHEN '02' THEN SUM(Amount) ELSE 0 END AS '采购入库_金额', 
CASE In_Class_Code WHEN '03' THEN SUM(Amount) ELSE 0 END AS '撤单入库_金额', 
CASE In_Class_Code WHEN '04' THEN SUM(Amount) ELSE 0 END AS '盘盈入库_金额', 
CASE In_Class_Code WHEN '05' THEN SUM(Amount) ELSE 0 END AS '赠送入库_金额', 
CASE In_Class_Code WHEN '06' THEN SUM(Amount) ELSE 0 END AS '调拨入库_金额', 
CASE In_Class_Code WHEN '07' THEN SUM(Amount) ELSE 0 END AS '回收入库_金额', 
CASE In_Class_Code WHEN '08' THEN SUM(Amount) ELSE 0 END AS '退还入库_金额', 
CASE In_Class_Code WHEN '16' THEN SUM(Amount) ELSE 0 END AS '更换入库_金额', 
CASE In_Class_Code WHEN '99' THEN SUM(Amount) ELSE 0 END AS '其他入库_金额'

FROM  va_ChargeItem_In_Master master INNER JOIN  va_ChargeItem_In_Items items ON master.RID=items.MasterID 
WHERE 1=1 {SQLFilter}
GROUP BY Item_Code,Item_Name,In_Class_Code
)AS T GROUP BY Item_Code,Item_Name ORDER BY {OrderBy}";

        //SQL - 获取项目采购来源数据
        //参数1：过滤条件
        private string SQL_GET_CHARGEITEM_SUPPLYSOURCE = @"SELECT 
Item_Code,
Item_Name,
Supplier_Code,
Supplier_Name,
SUM(Quantity) as TotalQuantity,
SUM(Amount) as TotalAmount
FROM  va_ChargeItem_In_Master master INNER JOIN  va_ChargeItem_In_Items items ON master.RID=items.MasterID 
WHERE Supplier_Type='1' {SQLFilter}
GROUP BY Item_Code,Item_Name,Supplier_Code,Supplier_Name Order By {OrderBy}";

        //SQL - 获取项目供应商供货项目数据
        //参数1：过滤条件
        private string SQL_GET_CHARGEITEM_SUPPLIER_PROVIDEITEMS = @"SELECT 
Item_Code,
Item_Name,
Supplier_Code,
Supplier_Name,
SUM(Quantity) as TotalQuantity,
SUM(Amount) as TotalAmount
FROM  va_ChargeItem_In_Master master INNER JOIN  va_ChargeItem_In_Items items ON master.RID=items.MasterID 
WHERE 1=1 {SQLFilter}
GROUP BY Item_Code,Item_Name,Supplier_Code,Supplier_Name Order By {OrderBy}";

        //SQL - 获取项目供应商供货汇总数据
        //参数1：过滤条件
        private string SQL_GET_CHARGEITEM_SUPPLIER_PROVIDESUMMARY = @"SELECT 
Supplier_Code,
Supplier_Name,
SUM(Quantity) as TotalQuantity,
SUM(Amount) as TotalAmount
FROM  va_ChargeItem_In_Master master INNER JOIN  va_ChargeItem_In_Items items ON master.RID=items.MasterID 
WHERE Supplier_Type='1' {SQLFilter}
GROUP BY Supplier_Code,Supplier_Name Order By {OrderBy}";

        //SQL - 获取项目出库汇总数据
        //参数1：过滤条件
        private string SQL_GET_CHARGEITEM_STOCKOUTSUM_LIST = @"SELECT Item_Code,Item_Name,Unit,SUM(Quantity) as TotalQuantity,SUM(Amount) as TotalAmount FROM 
(SELECT m.Check_Date,m.Shop_Code,i.* FROM va_ChargeItem_Out_Master m INNER JOIN va_ChargeItem_Out_Items i ON m.RID=i.MasterID Where 1=1 {0}) 
AS T GROUP BY Item_Code,Item_Name,Unit ORDER BY Item_Name ASC";

        //SQL - 获取项目出库按出库类型汇总数据
        //参数1：过滤条件
        private string SQL_GET_CHARGEITEM_STOCKOUTSUM_BYCLASS_LIST = @"SELECT Item_Code,
Item_Name,
SUM(出库合计_数量) AS 出库合计_数量,
SUM(出库合计_金额) AS 出库合计_金额,
MAX(销售出库_数量) AS 销售出库_数量,
MAX(返厂出库_数量) AS 返厂出库_数量,
MAX(报损出库_数量) AS 报损出库_数量,
MAX(盘亏出库_数量) AS 盘亏出库_数量,
MAX(赠送出库_数量) AS 赠送出库_数量,
MAX(调拨出库_数量) AS 调拨出库_数量,
MAX(回收出库_数量) AS 回收出库_数量,
MAX(领取出库_数量) AS 领取出库_数量,
MAX(办公出库_数量) AS 办公出库_数量,
MAX(更换出库_数量) AS 更换出库_数量,
MAX(其他出库_数量) AS 其他出库_数量,
MAX(销售出库_金额) AS 销售出库_金额,
MAX(返厂出库_金额) AS 返厂出库_金额,
MAX(报损出库_金额) AS 报损出库_金额,
MAX(盘亏出库_金额) AS 盘亏出库_金额,
MAX(赠送出库_金额) AS 赠送出库_金额,
MAX(调拨出库_金额) AS 调拨出库_金额,
MAX(回收出库_金额) AS 回收出库_金额,
MAX(领取出库_金额) AS 领取出库_金额,
MAX(办公出库_金额) AS 办公出库_金额,
MAX(更换出库_金额) AS 更换出库_金额,
MAX(其他出库_金额) AS 其他出库_金额
FROM(
SELECT 
Item_Code,
Item_Name,
SUM(Quantity) as '出库合计_数量',
SUM(Amount) as '出库合计_金额',
CASE Out_Class_Code WHEN '01' THEN SUM(Quantity) ELSE 0 END AS '销售出库_数量', 
CASE Out_Class_Code WHEN '02' THEN SUM(Quantity) ELSE 0 END AS '返厂出库_数量',
CASE Out_Class_Code WHEN '03' THEN SUM(Quantity) ELSE 0 END AS '报损出库_数量',
CASE Out_Class_Code WHEN '04' THEN SUM(Quantity) ELSE 0 END AS '盘亏出库_数量',
CASE Out_Class_Code WHEN '05' THEN SUM(Quantity) ELSE 0 END AS '赠送出库_数量',
CASE Out_Class_Code WHEN '06' THEN SUM(Quantity) ELSE 0 END AS '调拨出库_数量',
CASE Out_Class_Code WHEN '07' THEN SUM(Quantity) ELSE 0 END AS '回收出库_数量',
CASE Out_Class_Code WHEN '08' THEN SUM(Quantity) ELSE 0 END AS '领取出库_数量',
CASE Out_Class_Code WHEN '15' THEN SUM(Quantity) ELSE 0 END AS '办公出库_数量',
CASE Out_Class_Code WHEN '16' THEN SUM(Quantity) ELSE 0 END AS '更换出库_数量',
CASE Out_Class_Code WHEN '99' THEN SUM(Quantity) ELSE 0 END AS '其他出库_数量',

CASE Out_Class_Code WHEN '01' THEN SUM(Amount) ELSE 0 END AS '销售出库_金额', 
CASE Out_Class_Code WHEN '02' THEN SUM(Amount) ELSE 0 END AS '返厂出库_金额',
CASE Out_Class_Code WHEN '03' THEN SUM(Amount) ELSE 0 END AS '报损出库_金额',
CASE Out_Class_Code WHEN '04' THEN SUM(Amount) ELSE 0 END AS '盘亏出库_金额',
CASE Out_Class_Code WHEN '05' THEN SUM(Amount) ELSE 0 END AS '赠送出库_金额',
CASE Out_Class_Code WHEN '06' THEN SUM(Amount) ELSE 0 END AS '调拨出库_金额',
CASE Out_Class_Code WHEN '07' THEN SUM(Amount) ELSE 0 END AS '回收出库_金额',
CASE Out_Class_Code WHEN '08' THEN SUM(Amount) ELSE 0 END AS '领取出库_金额',
CASE Out_Class_Code WHEN '15' THEN SUM(Amount) ELSE 0 END AS '办公出库_金额',
CASE Out_Class_Code WHEN '16' THEN SUM(Amount) ELSE 0 END AS '更换出库_金额',
CASE Out_Class_Code WHEN '99' THEN SUM(Amount) ELSE 0 END AS '其他出库_金额'


FROM  va_ChargeItem_Out_Master master INNER JOIN  va_ChargeItem_Out_Items items ON master.RID=items.MasterID 
WHERE 1=1 {SQLFilter}
GROUP BY Item_Code,Item_Name,Out_Class_Code
) AS T GROUP BY Item_Code,Item_Name Order By {OrderBy}";

        //SQL - 获取项目出库按领用人统计数据
        private string SQL_GET_CHARGEITEM_STOCKOUTSUM_BYEMPLOYEE_LIST = @"SELECT 
Item_Code,
Item_Name,
Receiver_Code,
Receiver_Name,
SUM(Quantity) as TotalQuantity,
SUM(Amount) as TotalAmount
FROM  va_ChargeItem_Out_Master master INNER JOIN  va_ChargeItem_Out_Items items ON master.RID=items.MasterID 
WHERE Out_Class_Code='15' {SQLFilter}
GROUP BY Item_Code,Item_Name,Receiver_Code,Receiver_Name ORDER BY {OrderBy}";

        //SQL - 获取项目缺货统计数据
        //SQL - 获取项目缺货
        private string SQL_GET_CHARGEITEM_STOCK_insufficient_LIST = @"SELECT * FROM (SELECT s.RID as Stock_ID,s.Stock_Count,s.Shop_Code as Stock_Shop_Code,i.*,c.Category_Name FROM va_ChargeItem_Stock s INNER JOIN va_ChargeItems i on s.Item_Code=i.Item_Code INNER JOIN va_ChargeItemCategories c ON i.Category_Code=c.Category_Code) AS T WHERE Stock_Count<=Min_Level_Number AND Status='1' {SQLFilter}";

        #endregion

        #region 自定义Store过程

        //存储过程 - 获取所有门店销售对比数据
        private string PRO_Get_AllShops_SaleAnalysis_Compare = "va_Get_AllShops_SaleAnalysis_Compare";

        #endregion

        #region 自定义SQL - 渠道统计分析

        /// <summary>
        /// SQL - 商户统计
        /// 参数1：SQLFilter，查询条件
        /// </summary>
        private string SQL_GET_MERCHANT_TRANS_STAT = @"SELECT Merchant_Code,Merchant_Name,IsNull(Transaction_Amount,0.00) as Transaction_Amount,IsNull(Transaction_Count,0) as Transaction_Count FROM (
SELECT merchants.Merchant_Code,merchants.Merchant_Name,merchant_charges.Transaction_Amount,merchant_charges.Transaction_Count FROM va_Merchants merchants LEFT JOIN (
SELECT SUM(Charges) AS Transaction_Amount,Count(*) AS Transaction_Count, Merchant_Code,Merchant_Name FROM va_Charge_Master WHERE 1=1 {SQLFilter} GROUP BY Merchant_Code,Merchant_Name) AS merchant_charges 
ON merchants.Merchant_Code=merchant_charges.Merchant_Code WHERE merchants.Merchant_Status='1') AS T";
        /// <summary>
        /// SQL - 商户统计列数量
        /// 参数1：from子句
        /// </summary>
        private string SQL_GET_MERCHANT_TRANS_STAT_CNT = @"SELECT COUNT(*) FROM {0}";

        #endregion

        #region 自定义SQL - 客户统计分析

        /// <summary>
        /// SQL - 员工介绍会员发展统计
        /// 参数1：过滤器
        /// 参数2：排序
        /// </summary>
        private string SQL_GET_EMPLOYEE_INTRODUCE_MEMBER_STAT = @"SELECT Salesman_Code,Salesman_Name,COUNT(*) as MemberCount 
FROM va_Member_BasicInfo 
WHERE Salesman_Code<>'' {SQLFilter}
GROUP BY Salesman_Code,Salesman_Name ORDER BY {OrderBy}";

        /// <summary>
        /// SQL - 会员消费统计
        /// 参数1：过滤器
        /// </summary>
        private string SQL_GET_MEMBER_CONSUME_STAT = @"SELECT 
chargeMaster.MemberID,
chargeMaster.Name as Member_Name, 
chargeMaster.MobileNo,
SUM(chargeMaster.Charges) AS ConsumeAmount,
member.Salesman_Code,
member.Salesman_Name
FROM va_Charge_Master chargeMaster
LEFT JOIN va_Member_BasicInfo member ON chargeMaster.MemberID=member.MemberID
WHERE 1=1 {SQLFilter}
GROUP BY chargeMaster.MemberID,chargeMaster.Name,chargeMaster.MobileNo,Salesman_Code,Salesman_Name
ORDER BY ConsumeAmount DESC";

        /// <summary>
        /// SQL - 会员渠道统计
        /// 参数1：过滤器
        /// </summary>
        private string SQL_GET_MEMBER_CREATETYPE_STAT = @"SELECT 
CASE Create_Type
WHEN '1' THEN '店内办理'
WHEN '2' THEN '网站注册'
WHEN '3' THEN '自助办理'
ELSE '其他' END  as Create_Type,
COUNT(*) AS MemberCount 
FROM va_Member_BasicInfo member 
WHERE 1=1 {SQLFilter}
GROUP BY Create_Type 
ORDER BY Create_Type";

        #endregion

        #region 存储过程名称

        //SP_分页存储过程
        private string PRO_GETLIST = "va_Pager201301";			                                        						//分页存储过程名

        #endregion

        #region 属性、变量

        private SqlParameter[] parms;																											//参数

        #endregion

        #region 构造方法

        /// <summary>
        /// Nothing to set up: each method reads its connection string at call time, either from
        /// DBConfig.ConnectionString or from the inherited ConnectionString.
        /// </summary>
        public Stat()
        {
        }

        #endregion

        #region 公共方法

        #region 员工提成统计

        /// <summary>
        /// 获取员工提成统计数据
        /// </summary>
        /// <param name="shopCode">门店编号</param>
        /// <param name="beginDate">统计起始日期</param>
        /// <param name="endDate">统计结束日期</param>
        /// <param name="orderBy">排序字段</param>
        /// <returns>返回员工提成统计数据</returns>
        public DataTable GetEmployeeCommisionDataList(string shopCode, DateTime beginDate, DateTime endDate, string orderBy)
        {
            // An empty or null sort falls back to employee code, because the template ends with
            // ORDER BY {2} and an empty value would leave that clause bare and the query would not
            // parse.
            if (string.IsNullOrEmpty(orderBy))
            {
                orderBy = "Employee_Code ASC";
            }

            // Format fills {0} and {1} with the dates as yyyy-MM-dd text under the invariant
            // culture, so the literal does not shift with regional settings, and fills {2} with
            // the sort text. The time part is dropped and the end bound is exclusive (Operate_Date
            // < '{1}'). An endDate of 18:00 on some day therefore becomes midnight of that day and
            // leaves that day's bills out; to cover a whole last day the caller passes the
            // following day.
            string strSql = SQL_GET_EMPLOYEE_COMMISION;
            strSql = string.Format(strSql,
                beginDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
                endDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
                orderBy);

            // One parameter serves both uses of @ShopCode in the template: the bill filter inside
            // the subquery and the employee shop filter outside it. A null shop code is sent as an
            // empty string rather than as a missing value.
            SqlParameter[] pParms = { 
									  SQLHelper.MakeInParam("@ShopCode", SqlDbType.VarChar, shopCode ?? string.Empty)
								  };

            try
            {

                // Employees are the left side of the join, so every employee of the shop except
                // code '0000' gets a row, and one with no qualifying bills shows 0.00 for both
                // totals through ISNULL. Only bills with Bill_Status '1' and Bill_Type '1' count.
                // Each item's commission follows its Commision_Type: '0' gives 0; '1' gives
                // Commision_XS times the item charge, e.g. 0.1 × 200 = 20; '2' gives Commision_XS
                // as a fixed amount; any other value gives NULL, which SUM skips.
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, strSql, pParms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                // Rethrows as a plain Exception carrying only the prefixed message; the inner
                // exception's type and stack trace are not kept, so callers can tell failures
                // apart only by their text.
                throw new Exception(CODE_PATH + "Stat.GetEmployeeCommisionDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取员工提成统计明细数据
        /// </summary>
        /// <param name="currPage">当前页，从1开始</param>
        /// <param name="pageSize">页大小</param>
        /// <param name="sqlFilter">过滤器</param>
        /// <param name="orderBy">排序字段</param>
        /// <returns>返回员工提成统计明细数据</returns>
        public DataTable GetEmployeeCommisionDetailDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            // A null filter becomes empty so the string calls below do not throw; an empty filter
            // means no extra condition.
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
            // The test runs on an upper-cased, trimmed copy while the untouched filter is what
            // gets sent, so "  where x=1" and "And x=1" are both refused. Callers pass bare
            // conditions such as "Waiter_Code='E01' AND ItemCharges>0".
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            string strSQL = SQL_GET_EMPLOYEE_COMMISION_DETAIL;

            // The detail query is wrapped in parentheses so it can be handed to the paging
            // procedure as @TableName in place of a table name. The caller's filter and sort go as
            // separate parameters and must use the column names this query produces, such as
            // ItemCharges, Commision_Amount or Waiter_Code.
            string tableName = "(" + strSQL + ")";

            // @KeyFieldName is RID, which the detail query takes from the item row (i.RID), so
            // each line item is one row of the page. Per the parameter docs currPage counts from
            // 1, and orderBy is passed through unchanged.
            SqlParameter[] pParms = { 
									  SQLHelper.MakeInParam("@TableName", SqlDbType.VarChar ,tableName),
									  SQLHelper.MakeInParam("@SqlFilter", SqlDbType.VarChar ,sqlFilter),
									  SQLHelper.MakeInParam("@KeyFieldName", SqlDbType.VarChar, "RID"),
									  SQLHelper.MakeInParam("@OrderBy", SqlDbType.VarChar ,orderBy),
									  SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
									  SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize),
								  };

            try
            {
                // Paged and count methods connect through the inherited ConnectionString, while
                // most single-shot reports use DBConfig.ConnectionString. The first table of the
                // procedure's result is returned as the page.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, pParms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stat.GetEmployeeCommisionDetailDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取员工提成统计明细数据行数
        /// </summary>
        /// <param name="sqlFilter">过滤器</param>
        /// <returns>返回员工提成统计明细数据行数</returns>
        public int GetEmployeeCommisionDetailDataListCnt(string sqlFilter)
        {
            // Validation sits inside the try here, so a filter starting with WHERE or AND surfaces
            // wrapped with the CODE_PATH prefix. In the paged list the same checks throw before
            // its try, unwrapped.
            try
            {
                sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                if (sqlFilterUpper.StartsWith("WHERE"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                }
                if (sqlFilterUpper.StartsWith("AND"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                }

                string strSql = SQL_GET_EMPLOYEE_COMMISION_DETAIL;
                // The detail query becomes derived table T and the filter is appended as its
                // WHERE, so the count sees exactly the rows the paged list filters when both get
                // the same filter. With filter "Waiter_Code='E01'" the text ends "...) AS T WHERE
                // Waiter_Code='E01'". With an empty filter every qualifying item row is counted.
                strSql = "SELECT COUNT(*) FROM (" + strSql + ") AS T";
                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    strSql = strSql + " WHERE " + sqlFilter;
                }

                // COUNT(*) always returns one row, so the scalar is never empty and converts
                // straight to int.
                return Convert.ToInt32(SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, strSql));
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stat.GetEmployeeCommisionDetailDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取员工提成统计明细合计金额
        /// </summary>
        /// <param name="sqlFilter">过滤器</param>
        /// <param name="totalConsumeAmount">总消费额</param>
        /// <param name="totalCommisionAmount">总提成额</param>
        public void GetEmployeeCommisionTotalAmount(string sqlFilter, out decimal totalConsumeAmount, out decimal totalCommisionAmount)
        {
            // Both outputs start at zero, which is what the caller receives when no item row
            // matches. SUM over no rows still returns one row whose two values are NULL, and the
            // DBNull checks below leave the zeros in place.
            totalConsumeAmount = 0.0M;
            totalCommisionAmount = 0.0M;
            try
            {
                sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                if (sqlFilterUpper.StartsWith("WHERE"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                }
                if (sqlFilterUpper.StartsWith("AND"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                }

                string strSql = SQL_GET_EMPLOYEE_COMMISION_DETAIL;
                // Totals are taken over the same derived table and filter as the detail list, so a
                // footer built from them matches the listed rows. ItemCharges and Consume_Amount
                // are the same column (i.Charges). SUM ignores the NULL commission of an unknown
                // commission type, so such an item adds to consumption but not to commission.
                strSql = "SELECT SUM(ItemCharges) as Total_Consume_Amount,SUM(Commision_Amount) as Total_Commision_Amount FROM (" + strSql + ") AS T";
                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    strSql = strSql + " WHERE " + sqlFilter;
                }

                // Reads the single aggregate row; Read returns true even when nothing matched, and
                // each column is converted only when it is not DBNull.
                SqlDataReader rdr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, strSql);
                if (rdr.Read())
                {
                    if (rdr["Total_Consume_Amount"] != null && rdr["Total_Consume_Amount"] != DBNull.Value)
                    {
                        totalConsumeAmount = Convert.ToDecimal(rdr["Total_Consume_Amount"]);
                    }
                    if (rdr["Total_Commision_Amount"] != null && rdr["Total_Commision_Amount"] != DBNull.Value)
                    {
                        totalCommisionAmount = Convert.ToDecimal(rdr["Total_Commision_Amount"]);
                    }
                }
                rdr.Close();
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stat.GetEmployeeCommisionTotalAmount(...):" + ex.Message);
            }
        }

        #endregion

        #region 会员推荐统计

        /// <summary>
        /// 获取会员提成工资月份数据列表
        /// </summary>
        /// <param name="monthStr">统计月份</param>
        /// <param name="orderBy">排序字段</param>
        /// <returns>返回会员提成工资数据列表</returns>
        public DataTable GetMemberCommissionMonthReportDataList(string monthStr, string orderBy)
        {
            // MonthStr is bound as @MonthStr rather than spliced into the text. The WHERE applies
            // to the outer alias T, which exposes MonthStr, Commissions and every member column.
            // The sort text is optional here and is appended unchanged when given.
            string strSql = SQL_GET_MEMBER_COMMISSION_MONTHREPORTS;
            strSql += " WHERE MonthStr=@MonthStr";
            if (!string.IsNullOrEmpty(orderBy))
            {
                strSql += " ORDER BY " + orderBy;
            }

            SqlParameter[] pParms = { 
									  SQLHelper.MakeInParam("@MonthStr", SqlDbType.VarChar, monthStr ?? string.Empty)
								  };

            try
            {

                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, strSql, pParms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stat.GetMemberCommissionMonthReportDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取会员提成工资月份统计
        /// </summary>
        /// <param name="monthStr">统计月份</param>
        /// <param name="totalCommissions">总提成额</param>
        public void GetMemberCommissionMonthReportTotalAmount(string monthStr, out decimal totalCommissions)
        {
            // Zero is returned when the month has no report rows, because SUM then yields NULL and
            // the DBNull check skips the assignment.
            totalCommissions = 0.0M;
            try
            {
                string strSql = SQL_GET_MEMBER_COMMISSION_MONTHREPORTS;
                strSql += " WHERE MonthStr=@MonthStr";

                // The same month-filtered query is nested once more as T, so the sum covers
                // exactly the rows GetMemberCommissionMonthReportDataList lists for that month.
                strSql = "SELECT SUM(Commissions) as TotalCommissions FROM (" + strSql + ") AS T";

                SqlParameter[] pParms = { 
									      SQLHelper.MakeInParam("@MonthStr", SqlDbType.VarChar, monthStr ?? string.Empty)
								      };

                SqlDataReader rdr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, strSql, pParms);
                if (rdr.Read())
                {
                    if (rdr["TotalCommissions"] != null && rdr["TotalCommissions"] != DBNull.Value)
                    {
                        totalCommissions = Convert.ToDecimal(rdr["TotalCommissions"]);
                    }

                }
                rdr.Close();
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stat.GetMemberCommissionMonthReportTotalAmount(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取会员提成工资月份列表
        /// </summary>
        /// <returns>返回会员提成工资月份列表</returns>
        public DataTable GetMemberCommissionMonthStrDataList()
        {
            // Returns each distinct month string once, in descending text order. That order is
            // chronological only when every MonthStr has the same fixed-width layout.
            string strSql = SQL_GET_MONTHSTR_DATALIST;

            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, strSql);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stat.GetMemberCommissionMonthStrDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取会员提成统计明细数据
        /// </summary>
        /// <param name="currPage">当前页，从1开始</param>
        /// <param name="pageSize">页大小</param>
        /// <param name="sqlFilter">过滤器</param>
        /// <param name="orderBy">排序字段</param>
        /// <returns>返回会员提成统计明细数据</returns>
        public DataTable GetMemberCommissionLogDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            // Same filter rule as the other paged lists: bare conditions, with no leading WHERE or
            // AND.
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            string strSQL = SQL_GET_MEMBER_COMMISSION_LOGS;

            // The log query, already a derived table T inside, is wrapped again in parentheses for
            // @TableName. Filters and sorts use its output names, e.g. Transaction_Date,
            // Commissions, Member_Name or CardNo.
            string tableName = "(" + strSQL + ")";

            // RID here is the log row's id (l.RID), so each commission log entry is one row of the
            // page.
            SqlParameter[] pParms = { 
									  SQLHelper.MakeInParam("@TableName", SqlDbType.VarChar ,tableName),
									  SQLHelper.MakeInParam("@SqlFilter", SqlDbType.VarChar ,sqlFilter),
									  SQLHelper.MakeInParam("@KeyFieldName", SqlDbType.VarChar,  "RID"),
									  SQLHelper.MakeInParam("@OrderBy", SqlDbType.VarChar ,orderBy),
									  SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
									  SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize),
								  };

            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, pParms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stat.GetMemberCommissionLogDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取会员提成统计明细数据行数
        /// </summary>
        /// <param name="sqlFilter">过滤器</param>
        /// <returns>返回会员提成统计明细数据行数</returns>
        public int GetMemberCommissionLogDataListCnt(string sqlFilter)
        {
            try
            {
                sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                if (sqlFilterUpper.StartsWith("WHERE"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                }
                if (sqlFilterUpper.StartsWith("AND"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                }

                // Format produces "SELECT COUNT(*) FROM (SELECT * FROM (...) AS T) as t". The
                // filter is then added as that query's WHERE, so it applies to the same columns
                // the paged log list filters.
                string strSql = string.Format(SQL_GET_MEMBER_COMMISSION_LOGS_CNT, "(" + SQL_GET_MEMBER_COMMISSION_LOGS + ") as t");
                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    strSql = strSql + " WHERE " + sqlFilter;
                }

                return Convert.ToInt32(SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, strSql));
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stat.GetMemberCommissionLogDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取会员提成统计明细合计金额
        /// </summary>
        /// <param name="sqlFilter">过滤器</param>
        /// <param name="totalCommissions">总提成额</param>
        public void GetMemberCommissionTotalAmount(string sqlFilter, out decimal totalCommissions)
        {
            totalCommissions = 0.0M;
            try
            {
                sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                if (sqlFilterUpper.StartsWith("WHERE"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                }
                if (sqlFilterUpper.StartsWith("AND"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                }

                string strSql = SQL_GET_MEMBER_COMMISSION_LOGS;
                // Sums Commissions over the filtered logs. Given the same filter, the result is
                // the footer for the rows the paged log list shows; when nothing matches,
                // totalCommissions stays zero.
                strSql = "SELECT SUM(Commissions) as TotalCommissions FROM (" + strSql + ") AS T";
                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    strSql = strSql + " WHERE " + sqlFilter;
                }

                SqlDataReader rdr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, strSql);
                if (rdr.Read())
                {
                    if (rdr["TotalCommissions"] != null && rdr["TotalCommissions"] != DBNull.Value)
                    {
                        totalCommissions = Convert.ToDecimal(rdr["TotalCommissions"]);
                    }
                }
                rdr.Close();
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stat.GetMemberCommissionTotalAmount(...):" + ex.Message);
            }
        }

        #endregion

        #region 项目销售统计

        /// <summary>
        /// 获取项目销售排行数据
        /// </summary>
        /// <param name="shopCode">门店编号</param>
        /// <param name="beginDate">统计起始日期</param>
        /// <param name="endDate">统计结束期止</param>
        /// <param name="orderBy">排序字段</param>
        /// <returns>返回项目销售排行数据</returns>
        public DataTable GetChargeItemSaleRankDataList(string shopCode, DateTime beginDate, DateTime endDate, string orderBy)
        {
            // Named tokens are replaced rather than formatted. The dates become yyyy-MM-dd under
            // the invariant culture, and the end date is exclusive, as in the commission report.
            // orderBy must name a column the outer query exposes, e.g. "TotalCharges DESC". A null
            // orderBy makes Replace remove the token, leaving a bare ORDER BY that does not parse.
            string strSql = SQL_GET_CHARGEITEM_SALE_RANK;
            strSql = strSql.Replace("{BeginDate}", beginDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
            strSql = strSql.Replace("{EndDate}", endDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
            strSql = strSql.Replace("{OrderBy}", orderBy);

            // The shop restriction is bound as @ShopCode. The query sums charges and quantities
            // per item code, name and unit over that shop's bills in the range, and returns at
            // most 1000 rows after sorting.
            SqlParameter[] pParms = { 
									  SQLHelper.MakeInParam("@ShopCode", SqlDbType.VarChar, shopCode ?? string.Empty)
								  };
            try
            {

                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, strSql, pParms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stat.GetChargeItemSaleRankDataList(...):" + ex.Message);
            }
        }

        #endregion

        #region 储值卡统计

        /// <summary>
        /// 获取储值卡销售排行数据
        /// </summary>
        /// <param name="shopCode">门店</param>
        /// <param name="beginDate">统计起始日期</param>
        /// <param name="endDate">统计结束日期</param>
        /// <returns>返回储值卡销售统计</returns>
        public DataTable GetPointCardSaleRankDataList(string shopCode, DateTime beginDate, DateTime endDate)
        {
            // Only the dates are replaced, because the sort is fixed in the template to
            // TotalCharges DESC, then PointCard_ID ASC. Every card defined in va_PointCards is
            // listed, since it is the left side of the join, and a card with no charges in the
            // range shows 0. Two cards with equal totals, such as two zero rows, fall back to card
            // id order.
            string strSql = SQL_GET_POINTCARD_SALE_RANK;
            strSql = strSql.Replace("{BeginDate}", beginDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
            strSql = strSql.Replace("{EndDate}", endDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));

            SqlParameter[] pParms = { 
									  SQLHelper.MakeInParam("@ShopCode", SqlDbType.VarChar, shopCode ?? string.Empty)
								  };
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, strSql, pParms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stat.GetPointCardSaleRankDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 储值卡余额统计
        /// </summary>
        /// <param name="sqlFilter">过滤器</param>
        /// <param name="orderBy">排序</param>
        /// <returns>返回储值卡余额统计</returns>
        public DataTable GetPointCardRemainingStatDataList(string sqlFilter, string orderBy)
        {
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            // The filter goes after the closing alias T as " WHERE 1=1 AND " plus the conditions,
            // so it can name any output column, including Member_Shop_Code and
            // PointCard_RemainingAmount. Only cards with Status '1', an end date after now and a
            // remaining count above 0 are included, so the figures depend on when the call runs.
            // The remaining amount is price ÷ service count × remaining count, summed per group
            // and rounded to two places: a card priced 600 for 12 services with 5 left contributes
            // 250.00.
            string strSql = SQL_GET_POINTCARD_REMAINING_STAT;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                strSql = strSql + " WHERE 1=1 AND " + sqlFilter;
            }
            // The sort is optional; with an empty orderBy no ORDER BY is added and the server
            // decides the row order.
            if (!string.IsNullOrEmpty(orderBy))
            {
                strSql = strSql + " ORDER BY " + orderBy;
            }
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, strSql);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stat.GetPointCardRemainingStatDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 储值卡余额统计
        /// </summary>
        /// <param name="sqlFilter">过滤器</param>
        /// <param name="orderBy">排序</param>
        /// <returns>返回储值卡余额统计</returns>
        public DataTable GetPointCardRemainingStatDataList2(string sqlFilter, string orderBy)
        {
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            // Uses the template without Member_Shop_Code, giving one row per card across all
            // shops, so the filter cannot select a shop. The same " WHERE 1=1 AND " splicing as in
            // the per-shop version applies.
            string strSql = SQL_GET_POINTCARD_REMAINING_STAT2;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                strSql = strSql + " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                strSql = strSql + " ORDER BY " + orderBy;
            }
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, strSql);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stat.GetPointCardRemainingStatDataList2(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取储值卡明细数据
        /// </summary>
        /// <param name="currPage">当前页，从1开始</param>
        /// <param name="pageSize">页大小</param>
        /// <param name="sqlFilter">过滤器</param>
        /// <param name="orderBy">排序字段</param>
        /// <returns>返回储值卡余额明细数据</returns>
        public DataTable GetPointCardRemainingDetailDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            // Each row is one member's card with its own remaining amount, computed per row as
            // price ÷ service count × remaining count rounded to two places, plus the member's
            // card number, mobile and shop. The key RID is the member card row id (mp.RID).
            string tableName = "(" + SQL_GET_POINTCARD_REMAINING_DETAILS + ")";

            SqlParameter[] pParms = { 
									  SQLHelper.MakeInParam("@TableName", SqlDbType.VarChar ,tableName),
									  SQLHelper.MakeInParam("@SqlFilter", SqlDbType.VarChar ,sqlFilter),
									  SQLHelper.MakeInParam("@KeyFieldName", SqlDbType.VarChar, "RID"),
									  SQLHelper.MakeInParam("@OrderBy", SqlDbType.VarChar ,orderBy),
									  SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
									  SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize),
								  };

            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, pParms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stat.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 储值卡余额明细行数
        /// </summary>
        /// <param name="sqlFilter">过滤器</param>
        /// <returns>返回储值卡余额明细行数</returns>
        public int GetPointCardRemainingDetailDataListCnt(string sqlFilter)
        {
            try
            {
                sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                if (sqlFilterUpper.StartsWith("WHERE"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                }
                if (sqlFilterUpper.StartsWith("AND"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                }
                // Appends the filter as a WHERE on the count's derived table T. Pass the same
                // filter given to GetPointCardRemainingDetailDataList so the total matches the
                // pages.
                string strSql = SQL_GET_POINTCARD_REMAINING_DETAILCNT;
                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    strSql = strSql + " WHERE " + sqlFilter;
                }

                return Convert.ToInt32(SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, strSql));
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stat.GetPointCardRemainingDetailDataListCnt(...):" + ex.Message);
            }
        }

        #endregion

        #region 项目入库统计

        /// <summary>
        /// 项目入库汇总统计
        /// </summary>
        /// <param name="sqlFilter">过滤器</param>
        /// <returns>返回项目入库汇总数据</returns>
        public DataTable GetChargeItemStockInSumDataList(string sqlFilter)
        {
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            // Here the method adds the AND itself, which is why the caller must not. An empty
            // filter adds nothing and leaves the template's "Where 1=1" as the whole condition.
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                sqlFilter = " AND " + sqlFilter;
            }

            // Format puts the filter inside the inner query, before grouping, so it selects which
            // stock-in lines are summed. It can name Check_Date, Shop_Code or any item-line
            // column: "Shop_Code='S1'" yields "Where 1=1  AND Shop_Code='S1'". Rows come back per
            // item code, name and unit, sorted by item name.
            string strSql = string.Format(SQL_GET_CHARGEITEM_STOCKINSUM_LIST, sqlFilter);

            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, strSql);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stat.GetChargeItemStockInSumDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 项目入库按入库类型汇总统计
        /// </summary>
        /// <param name="sqlFilter">过滤器</param>
        /// <returns>返回项目入库汇总数据</returns>
        public DataTable GetChargeItemStockInSumByClassDataList(string sqlFilter)
        {
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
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
            // The sort is fixed to item code; the template's {OrderBy} token is always filled with
            // it.
            string strOrderBy = "Item_Code ASC";

            // The filter lands in the inner WHERE, before grouping by item and In_Class_Code. Each
            // inner row puts its class's sum into that class's column and 0 into the others; the
            // outer query sums the totals and takes MAX per class column to fold them into one
            // row. An item with 5 units under class '02' and 2 under '05' gives an outer row with
            // total 7, 5 in the '02' column and 2 in the '05' column. A class code not listed in
            // the template adds to the totals only.
            string strSql = SQL_GET_CHARGEITEM_STOCKINSUM_BYCLASS_LIST.Replace("{SQLFilter}", sqlFilter).Replace("{OrderBy}", strOrderBy);

            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, strSql);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stat.GetChargeItemStockInSumByClassDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 项目采购来源统计
        /// </summary>
        /// <param name="sqlFilter">过滤器</param>
        /// <param name="orderBy">排序</param>
        /// <returns>返回项目采购来源统计</returns>
        public DataTable GetChargeItemSupplierSourceDataList(string sqlFilter, string orderBy)
        {
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            // Conditions follow the fixed Supplier_Type='1' with AND, so only that supplier type
            // is counted. The result has one row per item and supplier with summed quantity and
            // amount. orderBy must be given, because the template ends in ORDER BY {OrderBy}.
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                sqlFilter = " AND " + sqlFilter;
            }

            string strSql = SQL_GET_CHARGEITEM_SUPPLYSOURCE.Replace("{SQLFilter}", sqlFilter).Replace("{OrderBy}", orderBy);

            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, strSql);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stat.GetChargeItemSupplierSourceDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 项目供应商供货项目统计
        /// </summary>
        /// <param name="sqlFilter">过滤器</param>
        /// <param name="orderBy">排序</param>
        /// <returns>返回项目供应商供货项目统计</returns>
        public DataTable GetChargeItemSupplierProvideItemsDataList(string sqlFilter, string orderBy)
        {
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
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

            // Same shape as the supplier source report, but the template starts from 1=1, so every
            // supplier type is included, grouped per item and supplier.
            string strSql = SQL_GET_CHARGEITEM_SUPPLIER_PROVIDEITEMS.Replace("{SQLFilter}", sqlFilter).Replace("{OrderBy}", orderBy);

            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, strSql);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stat.GetChargeItemSupplierProvideItemsDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 项目供应商供货统计
        /// </summary>
        /// <param name="sqlFilter">过滤器</param>
        /// <param name="orderBy">排序</param>
        /// <returns>返回项目供应商供货统计</returns>
        public DataTable GetChargeItemSupplierProvideSummaryDataList(string sqlFilter, string orderBy)
        {
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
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

            // One row per supplier code and name, with quantity and amount summed over all its
            // items, again limited to Supplier_Type '1' and the caller's extra conditions.
            string strSql = SQL_GET_CHARGEITEM_SUPPLIER_PROVIDESUMMARY.Replace("{SQLFilter}", sqlFilter).Replace("{OrderBy}", orderBy);

            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, strSql);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stat.GetChargeItemSupplierProvideSummaryDataList(...):" + ex.Message);
            }
        }

        #endregion

        #region 项目出库统计

        /// <summary>
        /// 项目出库汇总统计
        /// </summary>
        /// <param name="sqlFilter">过滤器</param>
        /// <returns>返回项目出库汇总数据</returns>
        public DataTable GetChargeItemStockOutSumDataList(string sqlFilter)
        {
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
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

            // Mirrors the stock-in summary over the out tables: the filter selects out lines
            // before grouping by item code, name and unit, and the result is sorted by item name.
            string strSql = string.Format(SQL_GET_CHARGEITEM_STOCKOUTSUM_LIST, sqlFilter);

            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, strSql);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stat.GetChargeItemStockOutSumDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 项目出库按出库类型汇总统计
        /// </summary>
        /// <param name="sqlFilter">过滤器</param>
        /// <returns>返回项目出库汇总数据</returns>
        public DataTable GetChargeItemStockOutSumByClassDataList(string sqlFilter)
        {
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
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
            string strOrderBy = "Item_Code ASC";

            // Same folding as the stock-in by-class report, keyed on Out_Class_Code. The inner
            // query sums per item and class and places each class's sum in its own column; the
            // outer SUM and MAX fold these into one row per item. Codes missing from the template
            // count only in the totals.
            string strSql = SQL_GET_CHARGEITEM_STOCKOUTSUM_BYCLASS_LIST.Replace("{SQLFilter}", sqlFilter).Replace("{OrderBy}", strOrderBy);

            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, strSql);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stat.GetChargeItemStockOutSumByClassDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 项目出库按领用统计
        /// </summary>
        /// <param name="sqlFilter">过滤器</param>
        /// <param name="orderBy">排序</param>
        /// <returns>返回项目出库按领用统计</returns>
        public DataTable GetChargeItemStockOutSumByEmployeeDataList(string sqlFilter, string orderBy)
        {
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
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

            // Fixed to Out_Class_Code '15' and grouped per item and receiver, so each row is what
            // one receiver took of one item. The caller's conditions follow with AND.
            string strSql = SQL_GET_CHARGEITEM_STOCKOUTSUM_BYEMPLOYEE_LIST.Replace("{SQLFilter}", sqlFilter).Replace("{OrderBy}", orderBy);

            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, strSql);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stat.GetChargeItemStockOutSumByEmployeeDataList(...):" + ex.Message);
            }
        }
        #endregion

        #region 项目缺货统计

        /// <summary>
        /// 项目缺货统计
        /// </summary>
        /// <param name="sqlFilter">过滤器</param>
        /// <param name="orderBy">排序</param>
        /// <returns>返回项目缺货统计</returns>
        public DataTable GetChargeItemStockInsufficientDataList(string sqlFilter, string orderBy)
        {
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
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

            string strSql = SQL_GET_CHARGEITEM_STOCK_insufficient_LIST;
            // The filter joins the outer conditions, so an item appears only when active (Status
            // '1') and its Stock_Count is at or below Min_Level_Number. A stock of 3 against a
            // minimum of 5 is listed, 5 against 5 is too, and 6 is not. Each stock row is its own
            // result row, so an item stocked in two shops can appear twice; Stock_Shop_Code tells
            // them apart and can be filtered on.
            strSql = strSql.Replace("{SQLFilter}", sqlFilter);
            // The sort is appended without an empty check, so orderBy must be given, e.g.
            // "Category_Name ASC, Item_Code ASC".
            strSql = strSql + " Order By " + orderBy;
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, strSql);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stat.GetChargeItemStockInsufficientDataList(...):" + ex.Message);
            }
        }

        #endregion

        #region 区域综合统计

        /// <summary>
        /// 获取所有门店销售对比数据
        /// </summary>
        /// <param name="beginDate">对比日期</param>
        /// <param name="endDate">对比日期</param>
        /// <param name="orderBy">排序</param>
        /// <returns>返回所有门店销售对比数据</returns>
        public DataTable GetAllShopsSaleAnalysisCompany(DateTime beginDate, DateTime endDate, string orderBy)
        {

            // Falls back to shop code order when no sort is given.
            if (string.IsNullOrEmpty(orderBy))
            {
                orderBy = "Shop_Code ASC";
            }

            // Dates go as typed DateTime parameters, so, unlike the text-based reports, no
            // formatting or culture applies and the time part reaches the procedure intact. The
            // sort is sent as a parameter too, and the procedure's first result table is returned.
            SqlParameter[] pParms = { 
									  SQLHelper.MakeInParam("@BeginDate", SqlDbType.DateTime,beginDate),
									  SQLHelper.MakeInParam("@EndDate", SqlDbType.DateTime,endDate),
									  SQLHelper.MakeInParam("@OrderBy", SqlDbType.VarChar ,orderBy)
								  };

            try
            {

                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.StoredProcedure, PRO_Get_AllShops_SaleAnalysis_Compare, pParms);

                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stat.GetAllShopsSaleAnalysisCompany(...):" + ex.Message);
            }
        }

        #endregion

        #region 渠道统计

        /// <summary>
        /// 获取商户交易统计
        /// </summary>
        /// <param name="currPage">当前页，从1开始</param>
        /// <param name="pageSize">页大小</param>
        /// <param name="sqlFilter">过滤器</param>
        /// <param name="orderBy">排序</param>
        /// <returns>返回商户交易统计</returns>
        public DataTable GetMerchantTransStatData(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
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
            // The filter is spliced into the va_Charge_Master subquery, before grouping by
            // merchant, so it narrows which bills are summed, not which merchants appear. Every
            // merchant with Merchant_Status '1' is on the left side of the join and gets a row,
            // showing 0.00 and 0 when no bill matches.
            string strSql = SQL_GET_MERCHANT_TRANS_STAT.Replace("{SQLFilter}", sqlFilter).Replace("{OrderBy}", orderBy);

            string tableName = "(" + strSql + ")";

            // The filter is already inside the table text, so @SqlFilter is sent empty, and rows
            // are keyed on Merchant_Code for paging.
            SqlParameter[] pParms = { 
									  SQLHelper.MakeInParam("@TableName", SqlDbType.VarChar ,tableName),
									  SQLHelper.MakeInParam("@SqlFilter", SqlDbType.VarChar ,""),
									  SQLHelper.MakeInParam("@KeyFieldName", SqlDbType.VarChar, "Merchant_Code"),
									  SQLHelper.MakeInParam("@OrderBy", SqlDbType.VarChar ,orderBy),
									  SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
									  SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize),
								  };

            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, pParms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stat.GetMerchantTransStatData(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取商户交易统计行数
        /// </summary>
        /// <param name="sqlFilter">过滤器</param>
        /// <returns>返回商户交易统计行数</returns>
        public int GetMerchantTransStatDataCnt(string sqlFilter)
        {
            try
            {
                // A null filter skips the prefix, and Replace with a null value removes the
                // {SQLFilter} token, so the subquery then runs unfiltered.
                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    sqlFilter = " AND " + sqlFilter;
                }

                string sqlOuterTable = SQL_GET_MERCHANT_TRANS_STAT.Replace("{SQLFilter}", sqlFilter);

                // The count wraps the whole merchant query as t. Since the filter only changes
                // amounts, the count follows the number of active merchant rows rather than the
                // filter.
                string strSql = string.Format(SQL_GET_MERCHANT_TRANS_STAT_CNT, "("+sqlOuterTable+") as t");

                return Convert.ToInt32(SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, strSql));
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stat.GetMerchantTransStatDataCnt(...):" + ex.Message);
            }
        }

        #endregion

        #region 客户统计

        /// <summary>
        /// 获取员工介绍会员发展统计数据
        /// </summary>
        /// <param name="sqlFilter">过滤器</param>
        /// <param name="orderBy">排序</param>
        /// <returns>返回员工介绍会员发展统计</returns>
        public DataTable GetEmployeeIntroducedMemberDataList(string sqlFilter, string orderBy)
        {
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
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

            string strSql = SQL_GET_EMPLOYEE_INTRODUCE_MEMBER_STAT;

            // Only members with a non-empty Salesman_Code are counted, grouped per salesman code
            // and name. The caller's conditions follow with AND, e.g. a Shop_Code condition.
            // orderBy fills the template's required ORDER BY, e.g. "MemberCount DESC".
            strSql = strSql.Replace("{SQLFilter}", sqlFilter);
            strSql = strSql.Replace("{OrderBy}", orderBy);

            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.Text, strSql);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stat.GetEmployeeIntroducedMemberDataList(...):" + ex.Message);
            }

        }

        /// <summary>
        /// 获取会员消费统计数据
        /// </summary>
        /// <param name="sqlFilter">过滤器</param>
        /// <returns>返回会员消费统计数据</returns>
        public DataTable GetMemberConsumeDataList(string sqlFilter)
        {
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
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

            string strSql = SQL_GET_MEMBER_CONSUME_STAT;

            // Groups bills per member id, name and mobile as recorded on the bill, sums Charges,
            // and sorts by that sum, highest first. The member join is a LEFT join, so bills whose
            // MemberID has no member row still count, with NULL salesman columns. Filter columns
            // that can exist in both tables should be qualified with chargeMaster. or member.
            strSql = strSql.Replace("{SQLFilter}", sqlFilter);

            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.Text, strSql);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stat.GetMemberConsumeDataList(...):" + ex.Message);
            }

        }

        /// <summary>
        /// 获取会员注册统计
        /// </summary>
        /// <param name="sqlFilter">过滤器</param>
        /// <returns>返回会员注册统计</returns>
        public DataTable GetMemberCreateTypeDataList(string sqlFilter)
        {
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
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

            string strSql = SQL_GET_MEMBER_CREATETYPE_STAT;

            // Groups members by the raw Create_Type code and maps '1', '2' and '3' to their
            // labels. Every other code gets its own row under the same fallback label: codes '4'
            // and '5' with 3 and 2 members give two fallback rows of 3 and 2, not one row of 5.
            strSql = strSql.Replace("{SQLFilter}", sqlFilter);

            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.Text, strSql);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stat.GetMemberCreateTypeDataList(...):" + ex.Message);
            }

        }
        #endregion

        #endregion
    }
}
