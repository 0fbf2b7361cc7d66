/*
 * Serves the dashboard figures of the current shop as a single JSON text when requested with
 * act=getData. LoadData fills three WelcomeStatInfo objects with new members, wallet charges,
 * consumption, point card payments and cash for today, yesterday and the day before. It also
 * stores counts of birthday members, today's appointments, pending orders, pending gift orders and
 * low-stock items, and builds a seven-day trend table. BuildResult reads those fields to assemble
 * the reply, so it only gives meaningful values after LoadData has run in the same request.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;

using PRINENOR.Utils;
using PRINENOR.BizComponents.SystemBasic.Entities.Enums;
using PRINENOR.BizComponents.Member.API;

namespace PRINENOR.Modules.MembershopMobile
{
    public class _default : PRINENOR.Modules.MembershopMobile.WebBase.BasePage_Admin
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;

        /// <summary>
        /// Per-day totals as LoadData fills them: statInfo_jr collects today, statInfo_zr
        /// yesterday, and statInfo_qr the day before yesterday.
        /// </summary>
        private WelcomeStatInfo statInfo_jr = new WelcomeStatInfo();
        private WelcomeStatInfo statInfo_zr = new WelcomeStatInfo();
        private WelcomeStatInfo statInfo_qr = new WelcomeStatInfo();
        //会员
        private string hysrsl ="0";
        //预约
        private string yysqsl = "0";
        //待确认订单
        private string xddsl ="0";
        //库存不足商品
        private string kcbzspsl = "";

        //礼品下单概况
        private string lpddsl = "";

        //经营趋势统计
        public System.Data.DataTable jingyingqushi_dtbData;

        //充值趋势统计
        public System.Data.DataTable chongzhiqushi_dtbData;

        //会员办理趋势统计
        public System.Data.DataTable huiyuanbanli_dtbData;

        public System.Data.DataTable dtbData;
        private PRINENOR.Modules.Membershop.Core.Business.Query.Stat statObj = new PRINENOR.Modules.Membershop.Core.Business.Query.Stat();

        /// <summary>
        /// The trend window covers the last seven days including today and is fixed when the page
        /// object is created; dtBegin is six days before dtEnd.
        /// </summary>
        private DateTime dtBegin = DateTime.Today.AddDays(-6);
        private DateTime dtEnd = DateTime.Today;

        // 总计消费概况
        public decimal totalCharges = 0.0M;

        /// <summary>
        /// 记录总数
        /// </summary>
        public int RdCnt = 0;

        protected void Page_Load(object sender, EventArgs e)
        {

            string act = Request.QueryString["act"];

            //处理首页AJAX请求
            if (!string.IsNullOrEmpty(act))
            {
                bool IfResponseOk = false;
                string msg = null;
                switch (act)
                {
                    case "getData": //加载数据
                        string result = string.Empty;
                        try
                        {
                            // LoadData runs every query and returns the finished JSON text.
                            result = LoadData();
                        }
                        catch (Exception er)
                        {
                            // A failure in any query writes just 'error'; Response.End then stops
                            // the request, so the empty result below is never written.
                            Response.Write("error");
                            Response.End();
                        }
                        Response.Write(result);
                        // Response.End ends the request here, so after getData the code below the
                        // switch never runs.
                        Response.End();
                        break;
                }

                // No case sets IfResponseOk, so any act other than getData reaches ResponseError
                // with the unknown-parameter message.
                if (IfResponseOk)
                {
                    ResponseOk();

                    return;
                }
                else
                {
                    if (!string.IsNullOrEmpty(act))
                    {
                        msg = "未知的参数值：act=" + act;
                    }

                    ResponseError(msg);
                }
            }
        }

        // 加载经营概况数据
        private string LoadData()
        { 
            // Day boundaries start from midnight today; each day is then queried as a half-open
            // range from its own midnight to the next.
            DateTime dtNow = DateTime.Today;
            DateTime dtToday = dtNow;
            DateTime dtYesterday = dtToday.AddDays(-1);
            // dtBeforeYesterday is two days back, and its block fills statInfo_qr.
            DateTime dtBeforeYesterday = dtToday.AddDays(-2);

            string sqlCondition = null;
            string beginTime = null;
            string endTime = null;

            // 会员

            PRINENOR.Modules.Membershop.Core.Business.Charge.WalletCharge walletCharge = new PRINENOR.Modules.Membershop.Core.Business.Charge.WalletCharge();
            PRINENOR.Modules.Membershop.Core.Business.Charge.WalletWithdraw walletWithdraw = new PRINENOR.Modules.Membershop.Core.Business.Charge.WalletWithdraw();
            PRINENOR.Modules.Membershop.Core.Business.PointCard.PointCardCharge pointCardCharge = new PRINENOR.Modules.Membershop.Core.Business.PointCard.PointCardCharge();
            PRINENOR.Modules.Membershop.Core.Business.Consume.ChargeMaster consumeCharge = new PRINENOR.Modules.Membershop.Core.Business.Consume.ChargeMaster();

            // Today's range runs from today's midnight (inclusive) to tomorrow's midnight
            // (exclusive), formatted to the minute, so a record at exactly the next midnight
            // belongs to the following day.
            beginTime = DateHelper.GetLongTimeString_PrecisionToMinute(dtToday);
            endTime = DateHelper.GetLongTimeString_PrecisionToMinute(dtToday.AddDays(1));

            #region 今日

            // 新增会员数
            statInfo_jr.NewMemberQuantity = PRINENOR.BizComponents.Member.API.Member.GetMemberDataListCnt("Shop_Code='" + ShopCode + "' AND Operate_Date>='" + beginTime + "' AND Operate_Date<'" + endTime + "'");

            // 充值收款
            System.Data.DataTable todayWalletCharges = walletCharge.GetDataList("Shop_Code='" + ShopCode + "' AND Charge_Date>='" + beginTime + "' AND Charge_Date<'" + endTime + "'", "RID ASC");
            // Every wallet charge adds its paid amount to the day's charge total, and rows whose
            // pay type code equals the Cash enum's integer code also add to CashAmount. For
            // example, charges of 100 in cash and 50 by card give WalletChargeAmount 150 and
            // CashAmount 100.
            foreach (System.Data.DataRow r in todayWalletCharges.Rows)
            {
                decimal payAmount = Convert.ToDecimal(r["Pay_Amount"]);
                decimal donateAmount = Convert.ToDecimal(r["Donate_Amount"]);
                string payTypeCode = r["PayType_Code"].ToString();
                string payTypeName = r["PayType_Name"].ToString();

                statInfo_jr.WalletChargeAmount += payAmount;

                if (payTypeCode == ((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayType.Cash).ToString("d"))
                {
                    statInfo_jr.CashAmount += payAmount;
                }
            }

            // 钱包消费、积分收银
            sqlCondition = "Shop_Code='" + ShopCode + "' AND Operate_Date>='" + beginTime + "' AND Operate_Date<'" + endTime + "'";
            // Consumption payments use the column PayAmount and filter on Operate_Date, unlike the
            // charge tables, which use Pay_Amount and Charge_Date.
            System.Data.DataTable todayConsumePayments = consumeCharge.GetPaymentDataList(sqlCondition, "Charge_ID ASC");
            foreach (System.Data.DataRow r in todayConsumePayments.Rows)
            {
                decimal payAmount = Convert.ToDecimal(r["PayAmount"]);
                string chargeBizType = r["Bill_Type"].ToString();
                string chargeStatus = r["Bill_Status"].ToString();
                string payTypeCode = r["PayType_Code"].ToString();

                // Every payment row counts toward ConsumeAmount, whatever its Bill_Type or
                // Bill_Status; cash rows also add to CashAmount.
                statInfo_jr.ConsumeAmount += payAmount;

                if (payTypeCode == ((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayType.Cash).ToString("d"))
                {
                    statInfo_jr.CashAmount += payAmount;
                }
            }

            // 计次卡/期限卡收款
            foreach (System.Data.DataRow r in pointCardCharge.GetDataList("Shop_Code='" + ShopCode + "' AND Charge_Date>='" + beginTime + "' AND Charge_Date<'" + endTime + "'", "RID ASC").Rows)
            {
                // Point card payments add to their own total and, when paid in cash, to the same
                // CashAmount, so CashAmount sums cash from all three sources.
                statInfo_jr.PointCardChargeAmount += Convert.ToDecimal(r["Pay_Amount"]);
                if (r["PayType_Code"].ToString() == ((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayType.Cash).ToString("d")) statInfo_jr.CashAmount += Convert.ToDecimal(r["Pay_Amount"]);
            }

            #endregion  今日 结束

            #region 前日

            // 会员
            beginTime = DateHelper.GetLongTimeString_PrecisionToMinute(dtBeforeYesterday);
            // Repeats the same three queries for the day before yesterday, from its midnight to
            // the next midnight.
            endTime = DateHelper.GetLongTimeString_PrecisionToMinute(dtBeforeYesterday.AddDays(1));

            // 新增会员数
            statInfo_qr.NewMemberQuantity = PRINENOR.BizComponents.Member.API.Member.GetMemberDataListCnt("Shop_Code='" + ShopCode + "' AND Operate_Date>='" + beginTime + "' AND Operate_Date<'" + endTime + "'");

            // 充值收款
            System.Data.DataTable dt_wc = walletCharge.GetDataList("Shop_Code='" + ShopCode + "' AND Charge_Date>='" + beginTime + "' AND Charge_Date<'" + endTime + "'", "RID ASC");
            foreach (System.Data.DataRow r in dt_wc.Rows)
            {
                decimal payAmount = Convert.ToDecimal(r["Pay_Amount"]);
                decimal donateAmount = Convert.ToDecimal(r["Donate_Amount"]);
                string payTypeCode = r["PayType_Code"].ToString();
                string payTypeName = r["PayType_Name"].ToString();

                statInfo_qr.WalletChargeAmount += payAmount;

                if (payTypeCode == ((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayType.Cash).ToString("d"))
                {
                    statInfo_qr.CashAmount += payAmount;
                }
            }

            // 钱包消费、积分收银
            sqlCondition = "Shop_Code='" + ShopCode + "' AND Operate_Date>='" + beginTime + "' AND Operate_Date<'" + endTime + "'";
            // Same condition shape as today's, with the earlier day's range.
            System.Data.DataTable dt_pc = consumeCharge.GetPaymentDataList(sqlCondition, "Charge_ID ASC");
            foreach (System.Data.DataRow r in dt_pc.Rows)
            {
                decimal payAmount = Convert.ToDecimal(r["PayAmount"]);
                string chargeBizType = r["Bill_Type"].ToString();
                string chargeStatus = r["Bill_Status"].ToString();
                string payTypeCode = r["PayType_Code"].ToString();

                statInfo_qr.ConsumeAmount += payAmount;

                if (payTypeCode == ((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayType.Cash).ToString("d"))
                {
                    statInfo_qr.CashAmount += payAmount;
                }
            }

            // 计次卡/期限卡收款
            foreach (System.Data.DataRow r in pointCardCharge.GetDataList("Shop_Code='" + ShopCode + "' AND Charge_Date>='" + beginTime + "' AND Charge_Date<'" + endTime + "'", "RID ASC").Rows)
            {
                statInfo_qr.PointCardChargeAmount += Convert.ToDecimal(r["Pay_Amount"]);
                if (r["PayType_Code"].ToString() == ((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayType.Cash).ToString("d")) statInfo_qr.CashAmount += Convert.ToDecimal(r["Pay_Amount"]);
            }

            #endregion 前日 结束

            #region 昨日

            // 会员
            beginTime = DateHelper.GetLongTimeString_PrecisionToMinute(dtYesterday);
            // Yesterday's block follows the same pattern into statInfo_zr; the order of the day
            // blocks doesn't matter, because each block sets beginTime and endTime first.
            endTime = DateHelper.GetLongTimeString_PrecisionToMinute(dtYesterday.AddDays(1));

            // 新增会员数
            statInfo_zr.NewMemberQuantity = PRINENOR.BizComponents.Member.API.Member.GetMemberDataListCnt("Shop_Code='" + ShopCode + "' AND Operate_Date>='" + beginTime + "' AND Operate_Date<'" + endTime + "'");

            // 充值收款
            System.Data.DataTable yesterdayWalletCharges = walletCharge.GetDataList("Shop_Code='" + ShopCode + "' AND Charge_Date>='" + beginTime + "' AND Charge_Date<'" + endTime + "'", "RID ASC");
            foreach (System.Data.DataRow r in yesterdayWalletCharges.Rows)
            {
                decimal payAmount = Convert.ToDecimal(r["Pay_Amount"]);
                decimal donateAmount = Convert.ToDecimal(r["Donate_Amount"]);
                string payTypeCode = r["PayType_Code"].ToString();
                string payTypeName = r["PayType_Name"].ToString();

                statInfo_zr.WalletChargeAmount += payAmount;

                if (payTypeCode == ((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayType.Cash).ToString("d"))
                {
                    statInfo_zr.CashAmount += payAmount;
                }
            }

            // 钱包消费、积分收银
            sqlCondition = "Shop_Code='" + ShopCode + "' AND Operate_Date>='" + beginTime + "' AND Operate_Date<'" + endTime + "'";
            System.Data.DataTable yesterdayConsumePayments = consumeCharge.GetPaymentDataList(sqlCondition, "Charge_ID ASC");
            foreach (System.Data.DataRow r in yesterdayConsumePayments.Rows)
            {
                decimal payAmount = Convert.ToDecimal(r["PayAmount"]);
                string chargeBizType = r["Bill_Type"].ToString();
                string chargeStatus = r["Bill_Status"].ToString();
                string payTypeCode = r["PayType_Code"].ToString();

                statInfo_zr.ConsumeAmount += payAmount;

                if (payTypeCode == ((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayType.Cash).ToString("d"))
                {
                    statInfo_zr.CashAmount += payAmount;
                }
            }

            // 计次卡/期限卡收款
            foreach (System.Data.DataRow r in pointCardCharge.GetDataList("Shop_Code='" + ShopCode + "' AND Charge_Date>='" + beginTime + "' AND Charge_Date<'" + endTime + "'", "RID ASC").Rows)
            {
                statInfo_zr.PointCardChargeAmount += Convert.ToDecimal(r["Pay_Amount"]);
                if (r["PayType_Code"].ToString() == ((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayType.Cash).ToString("d")) statInfo_zr.CashAmount += Convert.ToDecimal(r["Pay_Amount"]);
            }
            #endregion 昨日 结束

            //*********************************
            //经营数据相关
            //*********************************

            #region 生日会员

            DateTime seldt = DateTime.Today;
            // Invariant culture keeps the yyyy-MM-dd text independent of the server locale; the
            // birthday count then matches today's month and day in any year.
            string seldtstr = seldt.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
            hysrsl = PRINENOR.BizComponents.Member.API.Member.GetMemberDataListCnt("(month(BirthDate) = month('" + seldtstr + "') and day(BirthDate) = day('" + seldtstr + "'))").ToString();

            #endregion

            #region 预约申请

            seldt = DateTime.Today;
            seldtstr = seldt.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
            // Reparsing and adding one day gives tomorrow's date, the exclusive end of today's
            // appointment range.
            seldt = DateTime.Parse(seldtstr);
            seldt = seldt.AddDays(1);
            string seldtstrend = seldt.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
            // Appointments of any status except Canceled are counted.
            sqlCondition = "Shop_Code='" + ShopCode + "' AND Status<>'" + ((int)PRINENOR.Modules.Membershop.Core.Enums.ServiceAppointment.AppointmentStatus.Canceled).ToString("d") + "'";
            sqlCondition = sqlCondition + " AND Appointment_Date>='" + seldtstr + "' AND Appointment_Date<'" + seldtstrend + "'";

            PRINENOR.Modules.Membershop.Core.Business.Appointment.ServiceAppointment yy = new Membershop.Core.Business.Appointment.ServiceAppointment();
            // Count of today's matching appointments for this shop, kept as text for the JSON.
            yysqsl = yy.GetDataListCnt(sqlCondition).ToString();

            #endregion

            #region 待确认订单

            // Orders are counted by the status code written in this condition; the gift order
            // count below uses the same code on its own table.
            sqlCondition = "Order_Status='107'";
            PRINENOR.Modules.Shop.Core.Business.Sale.Order o = new Modules.Shop.Core.Business.Sale.Order();
            xddsl = o.GetDataListCnt(sqlCondition).ToString();

            #endregion

            #region 礼品下单管理

            PRINENOR.Modules.Membershop.Core.Business.GiftShop.Order so = new Membershop.Core.Business.GiftShop.Order();
            lpddsl = so.GetDataListCnt("Order_Status='107'").ToString();

            #endregion

            #region 库存不足商品

            PRINENOR.Modules.Membershop.Core.Business.Query.Stat statObj = new PRINENOR.Modules.Membershop.Core.Business.Query.Stat();
            // Only the number of rows is kept; the low-stock list itself is not returned.
            kcbzspsl = statObj.GetChargeItemStockInsufficientDataList("Stock_Shop_Code='" + ShopCode + "'", "Stock_ID ASC").Rows.Count.ToString();

            #endregion

            #region 经营趋势统计

            System.Data.DataTable dtb = null;        // 数据表
            // The trend is limited to this shop.
            sqlCondition = "Shop_Code='" + ShopCode + "'";
            string strDateFirst = dtBegin.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
            string strDateLast = dtEnd.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
            // The trend query covers dates after the first day's text and before the day after
            // dtEnd, both written as yyyy-MM-dd.
            sqlCondition = sqlCondition + " AND Operate_Date>'" + strDateFirst + "' AND Operate_Date<'" + strDateLast + "'";
            dtb = statObj.Get_Jingyingqushi_ByDay_DataList(sqlCondition);
            // Clone copies only the columns, so the table starts empty and receives exactly one
            // row per day from the loop below.
            jingyingqushi_dtbData = dtb.Clone();
            // 不足补0
            for (DateTime dt = dtBegin; dt <= dtEnd; dt = dt.AddDays(1))
            {
                // Dates are matched by their MM.dd text, so the ChargeDate column from the query
                // must use the same form to be found.
                string strDate = dt.ToString("MM.dd", System.Globalization.CultureInfo.InvariantCulture);
                System.Data.DataRow dr = jingyingqushi_dtbData.NewRow();
                bool exist = false;
                // Linear search over the query rows for each day; the break copies at most one row
                // per day.
                foreach (System.Data.DataRow r in dtb.Rows)
                {
                    string rChargeDate = r["ChargeDate"].ToString();
                    string rTotalCharges = Convert.ToDecimal(r["TotalCharges"]).ToString("f2");
                    if (strDate == rChargeDate)
                    {
                        exist = true;
                        dr["ChargeDate"] = strDate;
                        dr["TotalCharges"] = rTotalCharges;
                        jingyingqushi_dtbData.Rows.Add(dr);
                        break;
                    }
                }

                // Days with no row get 0.00, so the chart always has seven points; if the query
                // returns rows for only two days, five of the seven rows are 0.00.
                if (!exist)
                {
                    dr["ChargeDate"] = strDate;
                    dr["TotalCharges"] = "0.00";
                    jingyingqushi_dtbData.Rows.Add(dr);
                }
            }

            #endregion

            #region 会员办理趋势统计

            sqlCondition = "Shop_Code='" + ShopCode + "'";
            strDateFirst = dtBegin.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
            strDateLast = dtEnd.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
            sqlCondition = sqlCondition + " AND Create_Date>'" + strDateFirst + "' AND Create_Date<'" + strDateLast + "'";
            dtb = statObj.Get_Huiyuanbanliqushi_ByDay_DataList(sqlCondition);
            huiyuanbanli_dtbData = dtb.Clone();

            #endregion

            //*********************************
            //构建返回结果
            //*********************************
            return BuildResult();
        }

        private string BuildResult()
        {
            // chart1
            // 填充一个列表
            Dictionary<string, string> key_value_list = new Dictionary<string, string>();
            // Amounts are formatted with two decimals (F2) and the member count as a whole number;
            // all of them are sent as strings.
            string XinzengHuiyuanCnt_jr = statInfo_jr.NewMemberQuantity.ToString();
            string ChongzhiKuanjinCnt_jr = statInfo_jr.WalletChargeAmount.ToString("F2");
            string XiaofeiKuanjinCnt_jr = statInfo_jr.ConsumeAmount.ToString("F2");
            string CalculationSaleCardCnt_jr = statInfo_jr.PointCardChargeAmount.ToString("F2");
            string HuiyuanTiqutuiguiKuanjinCnt_jr = statInfo_jr.WithdrawAmount.ToString("F2");
            string XianjinShoukuanCnt_jr = statInfo_jr.CashAmount.ToString("F2");
            string XinzengHuiyuanCnt_qr = statInfo_qr.NewMemberQuantity.ToString();
            string ChongzhiKuanjinCnt_qr = statInfo_qr.WalletChargeAmount.ToString("F2");
            string XiaofeiKuanjinCnt_qr = statInfo_qr.ConsumeAmount.ToString("F2");
            string CalculationSaleCardCnt_qr = statInfo_qr.PointCardChargeAmount.ToString("F2");
            string HuiyuanTiqutuiguiKuanjinCnt_qr = statInfo_qr.WithdrawAmount.ToString("F2");
            string XianjinShoukuanCnt_qr = statInfo_qr.CashAmount.ToString("F2");
            string XinzengHuiyuanCnt_zr = statInfo_zr.NewMemberQuantity.ToString();
            string ChongzhiKuanjinCnt_zr = statInfo_zr.WalletChargeAmount.ToString("F2");
            string XiaofeiKuanjinCnt_zr = statInfo_zr.ConsumeAmount.ToString("F2");
            string CalculationSaleCardCnt_zr = statInfo_zr.PointCardChargeAmount.ToString("F2");
            string HuiyuanTiqutuiguiKuanjinCnt_zr = statInfo_zr.WithdrawAmount.ToString("F2");
            string XianjinShoukuanCnt_zr = statInfo_zr.CashAmount.ToString("F2");

            // Keys join a day prefix (jr, qr or zr, matching the objects filled in LoadData) with
            // a figure code; Dictionary.Add throws on a repeated key, so each key can appear only
            // once.
            key_value_list.Add("jr_xzhy", XinzengHuiyuanCnt_jr);
            key_value_list.Add("jr_czsk", ChongzhiKuanjinCnt_jr);
            key_value_list.Add("jr_xfsk", XiaofeiKuanjinCnt_jr);
            key_value_list.Add("jr_ccsk", CalculationSaleCardCnt_jr);
            key_value_list.Add("jr_hytx", HuiyuanTiqutuiguiKuanjinCnt_jr);
            key_value_list.Add("jr_xyjy", XianjinShoukuanCnt_jr);

            key_value_list.Add("qr_xzhy", XinzengHuiyuanCnt_qr);
            key_value_list.Add("qr_czsk", ChongzhiKuanjinCnt_qr);
            key_value_list.Add("qr_xfsk", XiaofeiKuanjinCnt_qr);
            key_value_list.Add("qr_ccsk", CalculationSaleCardCnt_qr);
            key_value_list.Add("qr_hytx", HuiyuanTiqutuiguiKuanjinCnt_qr);
            key_value_list.Add("qr_xyjy", XianjinShoukuanCnt_qr);

            key_value_list.Add("zr_xzhy", XinzengHuiyuanCnt_zr);
            key_value_list.Add("zr_czsk", ChongzhiKuanjinCnt_zr);
            key_value_list.Add("zr_xfsk", XiaofeiKuanjinCnt_zr);
            key_value_list.Add("zr_ccsk", CalculationSaleCardCnt_zr);
            key_value_list.Add("zr_hytx", HuiyuanTiqutuiguiKuanjinCnt_zr);
            key_value_list.Add("zr_xyjy", XianjinShoukuanCnt_zr);

            //会员
            key_value_list.Add("hysrsl", hysrsl);
            //预约
            key_value_list.Add("yysqsl", yysqsl);
            //待确认订单
            key_value_list.Add("xddsl", xddsl);
            //库存不足的商品数
            key_value_list.Add("kcbzspsl", kcbzspsl);

            //礼品待确认订单
            key_value_list.Add("lpddsl", lpddsl);


            // 构建列表中的每一个key-value中的值，
            // key添加双引号，构建成json格式的字符串格式
            // 如：key为"swk",则json的key值为"swk":
            List<String> list = new List<string>();
            // Each entry becomes "key":"value"; for example, jr_xzhy with 3 gives "jr_xzhy":"3".
            // Values are wrapped in quotes without escaping.
            foreach (string key in key_value_list.Keys)
            {
                string value = "";
                if (!key_value_list.TryGetValue(key, out value))
                {
                    throw new Exception("没有找到" + key + "的值！");
                }

                string json_key = "\"" + key + "\"";
                string json_value = "\"" + value + "\"";
                list.Add(json_key + ":" + json_value);
            }

            // 拼接最终的传到页面上的字符串
            string[] retStrings = list.ToArray();
            // Joined with commas to form the body of the object; the braces are added at the end.
            string result_01 = string.Join(",", retStrings);

            // chart2
            // 填充一个列表
            List<string> trendPoints = new List<string>();
            // Each trend row becomes an object with date and value strings, such as
            // {"date":"MM.dd","value":"0.00"}, in the order LoadData added them, oldest day first.
            foreach (System.Data.DataRow dr in jingyingqushi_dtbData.Rows)
            {
                string date = dr["ChargeDate"].ToString();
                decimal money = Convert.ToDecimal(dr["TotalCharges"]);
                string strmoney = money.ToString("f2");

                string json_date = "\"" + date + "\"";
                string json_money = "\"" + strmoney + "\"";
                trendPoints.Add("{\"date\":" + json_date + ",\"value\":" + json_money + "}");
            }

            // 拼接最终的传到页面上的字符串
            string[] trendPointStrings = trendPoints.ToArray();
            // The array goes under the key jingyingqushi; the space before the colon is still
            // valid JSON.
            string result_pics = @"""jingyingqushi"" : [" + string.Join(",", trendPointStrings) + @"]";

            // 拼接当前组件需要返回到页面上的最终结果
            string result = "{" + result_01 + "," + result_pics + "}";

            // The final text is one object holding the 23 flat figures followed by the
            // jingyingqushi array.
            return result;
        }

    }

    #region class
    /// <summary>
    /// 欢迎页统计信息
    /// </summary>
    class WelcomeStatInfo
    {
        /// <summary>
        /// Per-day accumulators that start at zero; LoadData adds to them and BuildResult formats
        /// them.
        /// </summary>
        public int NewMemberQuantity = 0;
        public decimal WalletChargeAmount = 0M;
        public decimal ConsumeAmount = 0M;
        public decimal PointCardChargeAmount = 0M;
        public decimal WithdrawAmount = 0M;
        public decimal CashAmount = 0M;
    }
    #endregion
}
