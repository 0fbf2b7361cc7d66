/*
 * Serves the admin welcome page and, when called with act=getStatData, returns dashboard
 * statistics as a JSON string. LoadData queries orders and refunds, stores the counts and totals
 * in page fields and fills two seven-row day tables. It then calls BuildResult, which reads those
 * fields and builds the JSON by string concatenation. BuildResult therefore gives correct output
 * only after LoadData has filled the fields in the same request. Any other non-empty act value is
 * answered through the base page's error response.
 */
namespace PRINENOR.Modules.Shop.Admin
{
    using System;
    using System.Data;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using System.Web.UI.HtmlControls;
    using PRINENOR.Modules.Shop.WebBase;
    using PRINENOR.Modules.Shop.Core.Business.Sale;
    using System.Collections.Generic;

    using PRINENOR.Modules.Shop.Core.Business.Query;
    using PRINENOR.Utils;
    using System.Globalization;

    public partial class welcome_v2 : BasePage_Edit
    {
        /// <summary>
        /// statInfo_qr holds the order count and charge total for today minus two days, and
        /// statInfo_zr holds them for today minus one day. OrderAmount stays 0 when a day has no
        /// matching orders.
        /// </summary>
        WelcomeStatInfo statInfo_qr = new WelcomeStatInfo();
        WelcomeStatInfo statInfo_zr = new WelcomeStatInfo();
        /// <summary>
        /// These status counts are kept as strings because BuildResult writes them straight into
        /// the JSON.
        /// </summary>
        string order_dqr = "";      //待确认
        string order_phz = "";      //配货中
        string orderRefund_dsh = "";            //待审核
        string orderRefund_shtgdtk = "";        //审核通过待退款
        string orderRefund_yshdtk = "";         //已审核待退款
        string orderRefund_tksb = "";           //退款失败

        Stat statObj = new Stat();
        /// <summary>
        /// The day charts cover seven days inclusive. For today D, dtBegin is D-6 and dtEnd is D,
        /// both at midnight, set when the page object is created.
        /// </summary>
        private DateTime dtBegin = DateTime.Today.AddDays(-6);
        private DateTime dtEnd = DateTime.Today;
        /// <summary>
        /// LoadData fills these tables with exactly one row per day from dtBegin to dtEnd, and
        /// BuildResult reads them.
        /// </summary>
        private DataTable orderCount_dtbData;
        private DataTable orderAmount_dtbData;
        protected void Page_Load(object sender, System.EventArgs e)
        {
            /***** begin  判断是否请求订单统计信息  *****/
            string action = Request.QueryString["act"];
            // Without act the page renders normally; statistics are produced only for an explicit
            // request.
            if (!string.IsNullOrEmpty(action))
            {
                bool isWorked = false;
                string strMsg = null;
                switch (action)
                {
                    case "getStatData":
                        string jsonString = string.Empty;
                        try
                        {
                            jsonString = LoadData();
                        }
                        catch (Exception)
                        {
                            // If LoadData fails, the client gets the plain text error instead of
                            // JSON, and Response.End ends the request right here.
                            Response.Write("error");
                            Response.End();
                        }
                        Response.Write(jsonString);
                        // Response.End stops the request, so for getStatData the code after the
                        // switch is not reached.
                        Response.End();
                        break;
                }
                if (isWorked)
                {
                    base.ResponseOk();
                }
                else
                {
                    if (!string.IsNullOrEmpty(action))
                    {
                        // This is reached for any act other than getStatData, and the unknown
                        // value is echoed back in the message.
                        strMsg = "未知的参数值：act=" + action;
                    }
                    base.ResponseError( strMsg);
                }
            }
            /***** end 判断是否请求订单统计信息 *****/
        }


        private string LoadData()
        {
            DateTime today = DateTime.Today;
            // yesterday holds today minus two days and yestayAfterday holds today minus one day.
            // statInfo_qr is filled from the first and statInfo_zr from the second.
            DateTime yesterday = today.AddDays(-2);
            DateTime yestayAfterday = today.AddDays(-1);
            string txtOrderTime_begin = null;
            string txtOrderTime_end = null;
            Order orderObj = new Order();
            OrderRefund refundObj = new OrderRefund();

            /******  begin  统计前日订单及销售额  ********/
            txtOrderTime_begin = DateHelper.GetLongTimeString_PrecisionToMinute(yesterday);
            // The window is half-open, from midnight of the day up to but not including midnight
            // of the next day; for D-2 that is [D-2 00:00, D-1 00:00). Only orders in status 107,
            // 110, 113 or 116 are counted.
            txtOrderTime_end = DateHelper.GetLongTimeString_PrecisionToMinute(yesterday.AddDays(1));
            DataTable dtb_yesterday = orderObj.GetDataList("Create_Date>='" + txtOrderTime_begin + "' AND Create_Date<'" + txtOrderTime_end + "' AND Order_Status IN('107','110','113','116')", "Order_ID ASC");
            statInfo_qr.OrderCount = dtb_yesterday.Rows.Count;
            if (dtb_yesterday != null && dtb_yesterday.Rows.Count > 0)
            {
                // Compute sums Order_Charges over the rows just read. It is skipped when there are
                // no rows, so the amount keeps its default of 0.
                statInfo_qr.OrderAmount = Convert.ToDecimal(dtb_yesterday.Compute("SUM(Order_Charges)", ""));
            }
            /******  end   统计前日订单及销售额  ********/

            /******  begin  统计昨日订单及销售额  ********/
            txtOrderTime_begin = DateHelper.GetLongTimeString_PrecisionToMinute(yestayAfterday);
            // The same half-open window is used for the day before today: [D-1 00:00, D 00:00).
            txtOrderTime_end = DateHelper.GetLongTimeString_PrecisionToMinute(yestayAfterday.AddDays(1));
            DataTable dtb_yestayAfterday = orderObj.GetDataList("Create_Date>='" + txtOrderTime_begin + "' AND Create_Date<'" + txtOrderTime_end + "' AND Order_Status IN('107','110','113','116')", "Order_ID ASC");
            statInfo_zr.OrderCount = dtb_yestayAfterday.Rows.Count;
            if (dtb_yestayAfterday != null && dtb_yestayAfterday.Rows.Count > 0)
            {
                statInfo_zr.OrderAmount = Convert.ToDecimal(dtb_yestayAfterday.Compute("SUM(Order_Charges)", ""));
            }
            /******  end   统计昨日订单及销售额  ********/


            /******  begin  统计订单状态  *******/
            DataTable dtb_orderStatus = orderObj.GetDataList("Order_Status IN('107','110')", "Order_ID ASC");
            int y107 = 0;       //待确认
            int y110 = 0;       //配货中
            // Only statuses 107 and 110 are fetched, so each row lands in one of the two counters.
            foreach (DataRow r in dtb_orderStatus.Rows)
            {
                string order_status =r["Order_Status"].ToString();
                switch (order_status)
                {
                    case "107":
                         y107 = y107 + 1;
                        break;
                    case "110":
                        y110 = y110 + 1;
                        break;
                }
            }
            order_dqr = y107.ToString();
            order_phz = y110.ToString();
            /******  end   统计订单状态  *******/

            /******  begin  统计订单退款/退货状态  *******/
            DataTable dtb_refundStatus = refundObj.GetDataList("Refund_Status IN('100','1012','104','107')", "RID ASC");
            int r100 = 0;       //待审核
            int r1012 = 0;       //审核通过待退款
            int r104 = 0;       //已审核待退款
            int r107 = 0;       //退款失败
            // Each refund row is counted under its Refund_Status; the four counters match exactly
            // the four statuses fetched.
            foreach (DataRow r in dtb_refundStatus.Rows)
            {
                string refund_status = r["Refund_Status"].ToString();
                switch (refund_status)
                {
                    case "100":
                        r100 = r100 + 1;
                        break;
                    case "1012":
                        r1012 = r1012 + 1;
                        break;
                    case "104":
                        r104 = r104 + 1;
                        break;
                    case "107":
                        r107 = r107 + 1;
                        break;
                }
            }
            orderRefund_dsh = r100.ToString();
            orderRefund_shtgdtk = r1012.ToString();
            orderRefund_yshdtk = r104.ToString();
            orderRefund_tksb = r107.ToString();
            /******  end  统计订单退款/退货状态  *******/

            /*** 按天统计订单数量 ***/
            DataTable dtb = null;
            // 1>0 is always true, which lets every later condition be appended with AND.
            string strWhere_Stat = "1>0";
            string beginDate_strValue = dtBegin.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            // The upper bound is the day after dtEnd, so orders from today are included.
            string endDate_strValue = dtEnd.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            strWhere_Stat = strWhere_Stat + " AND Create_Date>'" + beginDate_strValue + "' AND Create_Date<'" + endDate_strValue + "'";
            dtb = statObj.Get_OrderCount_ByDay_DataList(strWhere_Stat);
            // Clone copies only the column layout, so the day table starts empty with the same
            // Create_Date and TotalCount columns as the query result.
            orderCount_dtbData = dtb.Clone();
            // Walks every day from dtBegin to dtEnd, so the table gets seven rows in date order
            // even when the query returned nothing for some days.
            for (DateTime dt = dtBegin; dt <= dtEnd; dt = dt.AddDays(1))
            {
                // Matching is by text: a query row is used only when its Create_Date string equals
                // this MM.dd value exactly, e.g. month 3, day 5 gives 03.05.
                string cur_date = dt.ToString("MM.dd", CultureInfo.InvariantCulture);
                DataRow rr = orderCount_dtbData.NewRow();
                bool isExists = false;
                foreach (DataRow r in dtb.Rows)
                {
                    string dateIndays = r["Create_Date"].ToString();
                    string countIndays =Convert.ToInt32( r["TotalCount"]).ToString();

                    if (cur_date == dateIndays)
                    {
                        isExists = true;
                        rr["Create_Date"] = cur_date;
                        rr["TotalCount"] = countIndays;
                        orderCount_dtbData.Rows.Add(rr);
                        break;
                    }

                }
                // A day with no matching query row gets a count of 0. For example, if only two of
                // the seven days had orders, the other five rows hold 0.
                if (!isExists)
                {
                    rr["Create_Date"] = cur_date;
                    rr["TotalCount"] = "0";
                    orderCount_dtbData.Rows.Add(rr);
                }
            }


            /*** 按天统计订单金额 ***/
             strWhere_Stat = "1>0";
             strWhere_Stat = strWhere_Stat + " AND Create_Date>'" + beginDate_strValue + "' AND Create_Date<'" + endDate_strValue + "'";
            // The same day-filling pass runs for charge totals, with the same date window and the
            // same MM.dd matching.
            dtb = statObj.Get_OrderCharges_ByDay_DataList(strWhere_Stat);
            orderAmount_dtbData = dtb.Clone();
            for (DateTime dt = dtBegin; dt <= dtEnd; dt = dt.AddDays(1))
            {
                string cur_date = dt.ToString("MM.dd", CultureInfo.InvariantCulture);
                DataRow rr = orderAmount_dtbData.NewRow();
                bool isExists = false;
                foreach (DataRow r in dtb.Rows)
                {
                    string dateIndays = r["Create_Date"].ToString();
                    // Totals are written with two decimals, e.g. 12.5 becomes 12.50; days with no
                    // data get 0.00.
                    string amountInDay = Convert.ToDecimal(r["TotalCharges"]).ToString("f2");

                    if (cur_date == dateIndays)
                    {
                        isExists = true;
                        rr["Create_Date"] = cur_date;
                        rr["TotalCharges"] = amountInDay;
                        orderAmount_dtbData.Rows.Add(rr);
                        break;
                    }
                }
                if (!isExists)
                {
                    rr["Create_Date"] = cur_date;
                    rr["TotalCharges"] = "0.00";
                    orderAmount_dtbData.Rows.Add(rr);
                }
            }

            // BuildResult reads all the fields set above, so it has to be called last.
            return BuildResult();
        }

        private string BuildResult()
        {
            // Holds ten summary values keyed by their JSON names. The values are already strings,
            // and the two amounts are formatted with F2.
            Dictionary<string, string> interestDic = new Dictionary<string, string>();
            string qr_orderCount = statInfo_qr.OrderCount.ToString();
            string qr_orderAmount = statInfo_qr.OrderAmount.ToString("F2");
            string zr_orderCount = statInfo_zr.OrderCount.ToString();
            string zr_orderAmount = statInfo_zr.OrderAmount.ToString("F2");
            interestDic.Add("qr_orderCount", qr_orderCount);
            interestDic.Add("qr_orderAmount", qr_orderAmount);
            interestDic.Add("zr_orderCount", zr_orderCount);
            interestDic.Add("zr_orderAmount", zr_orderAmount);
            interestDic.Add("order_dqr", order_dqr);
            interestDic.Add("order_phz", order_phz);
            interestDic.Add("orderRefund_dsh", orderRefund_dsh);
            interestDic.Add("orderRefund_shtgdtk", orderRefund_shtgdtk);
            interestDic.Add("orderRefund_yshdtk", orderRefund_yshdtk);
            interestDic.Add("orderRefund_tksb", orderRefund_tksb);

            List<string> kvList = new List<string>();
            // Each entry becomes a "key":"value" pair. Every value is quoted, so the client
            // receives all numbers as JSON strings.
            foreach (string key in interestDic.Keys)
            {
                string value = "";
                if (!interestDic.TryGetValue(key, out value))
                {
                    throw new Exception("没有找到" + key + "的值！");
                }
                string jsonKeyLiteral = "\"" + key + "\"";
                string strValue = "\"" + value + "\"";
                kvList.Add(jsonKeyLiteral + ":" + strValue);
            }
            // For example, this gives "qr_orderCount":"3","qr_orderAmount":"120.50",... joined by
            // commas; the surrounding braces are added only in the final return.
            string orderStat = string.Join(",", kvList.ToArray());
            /*** begin 构造按天统计数组 ***/
            List<string> countDataList = new List<string>();
            foreach (DataRow r in orderCount_dtbData.Rows)
            {
                string cur_date = r["Create_Date"].ToString();
                // Counts also go through F2 formatting, so a count of 3 is sent as 3.00.
                string count_of_day = Convert.ToDecimal(r["TotalCount"]).ToString("f2");
                string dateLiteral = "\"" + cur_date + "\"";
                string dateCount = "\"" + count_of_day + "\"";
                // Each day becomes an object such as {"date":"03.05","value":"3.00"}.
                countDataList.Add("{\"date\":" + dateLiteral + ",\"value\":" + dateCount + "}");
            }
            string[] countDataList_Arr = countDataList.ToArray();
            // The arrays keep the row order of the day tables, oldest day first.
            string orderCount_chartArray = "\"orderCount_qushi\" : [" + string.Join(",", countDataList_Arr) + "]";

            List<string> amountDataList = new List<string>();
            foreach (DataRow r in orderAmount_dtbData.Rows)
            {
                string cur_date = r["Create_Date"].ToString();
                string amount_of_day =Convert.ToDecimal(r["TotalCharges"]).ToString("f2");
                string dateLiteral = "\"" + cur_date + "\"";
                string amountLiteral = "\"" + amount_of_day + "\"";
                amountDataList.Add("{\"date\":" + dateLiteral + ",\"value\":" + amountLiteral + "}");
            }
            string[] amountDataList_Arr = amountDataList.ToArray();
            // The returned string is {summary pairs, orderCount_qushi array, orderAmount_qushi
            // array}.
            string orderAmount_chartArray = "\"orderAmount_qushi\" : [" + string.Join(",", amountDataList_Arr) + "]";

            /*** end 构造按天统计数组 ***/

       
            return "{" + orderStat + "," + orderCount_chartArray + ", " + orderAmount_chartArray + "}";
        }
 
    }

    /// <summary>
    /// Holds one day's order count and summed Order_Charges. Both fields default to 0, so a day
    /// without orders reports 0 and 0.00.
    /// </summary>
    internal class WelcomeStatInfo
    {
        public int OrderCount;
        public decimal OrderAmount;
    }
}
