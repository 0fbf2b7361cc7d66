/*
 * Answers a request with one JSON-style text built by string concatenation. The text holds
 * per-shop totals for two single-day windows, a birthday count, a low-stock count, a gift-order
 * count and three per-day trend series. Page_Load calls LoadData, which fills the instance fields
 * statInfo_qr, statInfo_zr, hysrsl, kcbzspsl and lpddsl plus the three trend tables, and then
 * calls BuildResult, which reads only those fields. BuildResult therefore works only after
 * LoadData has filled them. Each shop filter passes the shop code through EscapeSql, and any
 * exception while loading or building turns the whole response into the text error.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;

using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Modules.ObneVel.Core;
using PRINENOR.Modules.ObneVel.Core.Business;

using PRINENOR.Modules.ObneVel.Core.Business.Consume;
using PRINENOR.Modules.ObneVel.Core.Business.Charge;
using PRINENOR.Modules.ObneVel.Core.Business.Query;
using PRINENOR.Modules.ObneVel.Core.Business.PointCard;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Utils;

namespace PRINENOR.Modules.ObneVel.welcome
{
    #region WelcomeStatInfo

    /// <summary>
    /// Running totals for one day window. LoadData adds into these fields row by row, so they start
    /// at zero and each instance must cover just one window.
    /// </summary>
    class WelcomeStatInfo
    {
        /// <summary>
        /// Set from the member count query for the window, not summed row by row.
        /// </summary>
        public int NewMemberQuantity;
        /// <summary>
        /// 钱包已充金额
        /// </summary>
        public decimal WalletChargeAmount;
        /// <summary>
        /// 消费金额
        /// </summary>
        public decimal ConsumeAmount;
        /// <summary>
        /// 次卡充值金额
        /// </summary>
        public decimal PointCardChargeAmount;
        /// <summary>
        /// 钱包卡提现金额
        /// </summary>
        public decimal WithdrawAmount;
        /// <summary>
        /// 现有金额
        /// </summary>
        public decimal CashAmount;
    }

    #endregion

    public class get_welcome_statdata : BasePage_Edit
    {
        #region 字段

        /// <summary>
        /// Totals for the window two days before today; BuildResult emits them under keys prefixed
        /// qr_.
        /// </summary>
        WelcomeStatInfo statInfo_qr = new WelcomeStatInfo();
        /// <summary>
        /// Totals for the window one day before today; BuildResult emits them under keys prefixed
        /// zr_.
        /// </summary>
        WelcomeStatInfo statInfo_zr = new WelcomeStatInfo();
        /// <summary>
        /// 今日生日个数
        /// </summary>
        string hysrsl = "0";
        /// <summary>
        /// 库存不足商品数量
        /// </summary>
        string kcbzspsl = "";
        /// <summary>
        /// 送礼礼品订单数量
        /// </summary>
        string lpddsl = "";

        #region 取统计数据

        #region 获取当前昨日经营趋势、充值趋势、会员数趋势数据

        /// <summary>
        /// Shared query object used for the three trend lists and the low-stock list.
        /// </summary>
        PRINENOR.Modules.ObneVel.Core.Business.Query.Stat statObj = new PRINENOR.Modules.ObneVel.Core.Business.Query.Stat();

        /// <summary>
        /// Per-day trend tables that LoadData builds with the schema of each query result. They
        /// hold one row per day from dtBegin to dtEnd; because those fields are Today minus one and
        /// Today, each table gets exactly two rows. They stay null until LoadData runs, so
        /// BuildResult fails if it is called first.
        /// </summary>
        DataTable jingyingqushi_dtbData;
        DataTable chongzhiqushi_dtbData;
        DataTable huiyuanbanli_dtbData;
        /// <summary>
        /// 开始日期
        /// </summary>
        DateTime dtBegin = DateTime.Today.AddDays(-1);
        /// <summary>
        /// 结束日前
        /// </summary>
        DateTime dtEnd = DateTime.Today;

        #endregion

        #endregion

        #endregion
        /// <summary>
        /// Writes the result of LoadData to the response, or the text error if any step throws. It
        /// ends the response either way, so no page markup follows the data.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            string result = string.Empty;
            try
            {
                result = LoadData();
            }
            catch (Exception ex)
            {
                // The exception detail is not written; the client sees only this fixed text.
                Response.Write("error");
                Response.End();
                return;
            }
            Response.Write(result);
            Response.End();
        }

        /// <summary>
        /// Doubles each single quote so a value can sit inside a quoted SQL string literal; null
        /// becomes an empty string. Example: O'Neil becomes O''Neil.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return (value ?? string.Empty).Replace("'", "''");
        }

        /// <summary>
        /// 加载统计数据
        /// </summary>
        private string LoadData()
        {
            // dtYesterday is two days back and dtYesterday2 one day back. Each window runs from
            // midnight of that day up to, but not including, the next midnight. Example: if today
            // is day D, the first window covers D-2 and the second covers D-1.
            DateTime dtNow = DateTime.Today;
            DateTime dtYesterday = dtNow.AddDays(-2);
            DateTime dtYesterday2 = dtNow.AddDays(-1);

            string dateBegin = null;
            string dateEnd = null;

            // One business object per source table; each object is reused for both windows.
            Member mMember = new Member();
            WalletCharge mWalletCharge = new WalletCharge();
            WalletWithdraw mWalletWithdraw = new WalletWithdraw();
            PointCardCharge mPointCardCharge = new PointCardCharge();
            ChargeMaster mChargeMaster = new ChargeMaster();

            // Both bounds come from DateHelper and are pasted into the conditions as quoted text.
            // The >= start and < end tests form a half-open range, so a record at the next
            // midnight belongs to the following window.
            dateBegin = DateHelper.GetLongTimeString_PrecisionToMinute(dtYesterday);
            dateEnd = DateHelper.GetLongTimeString_PrecisionToMinute(dtYesterday.AddDays(1));

            #region 前日

            // New member count for the first window, filtered by shop and Operate_Date.
            statInfo_qr.NewMemberQuantity = mMember.GetMemberDataListCnt(
                "Shop_Code='" + EscapeSql(this.ShopCode) + "'"
                + " AND Operate_Date>='" + dateBegin + "'"
                + " AND Operate_Date<'" + dateEnd + "'");

            #region 充值金额/现金

            // Wallet charges in the window. Every row adds Pay_Amount to the charge total, and
            // only cash rows also add it to CashAmount.
            DataTable dtbQRWalletCharge = mWalletCharge.GetDataList(
                "Shop_Code='" + EscapeSql(this.ShopCode) + "'"
                + " AND Charge_Date>='" + dateBegin + "'"
                + " AND Charge_Date<'" + dateEnd + "'", "RID ASC");

            foreach (DataRow drData in dtbQRWalletCharge.Rows)
            {
                // Convert.ToDecimal throws on a DBNull value, which aborts the whole load and
                // yields the error response.
                decimal qr_Pay_Amount = Convert.ToDecimal(drData["Pay_Amount"]);
                decimal qr_Donate_Amount = Convert.ToDecimal(drData["Donate_Amount"]);
                string qr_PayType_Code = drData["PayType_Code"].ToString();
                string qr_PayType_Name = drData["PayType_Name"].ToString();

                statInfo_qr.WalletChargeAmount += qr_Pay_Amount;

                // The enum is cast to int and formatted as plain digits, so this is a text
                // comparison against the stored PayType_Code.
                if (qr_PayType_Code == ((int)PayType.Cash).ToString("d"))
                {
                    statInfo_qr.CashAmount += qr_Pay_Amount;
                }
            }

            #endregion

            #region 消费金额/现金支付

            // Selects payments for this shop and window whose Charge_Biz_Type equals the normal
            // consume value.
            string conditionC_QR =
                "Shop_Code='" + EscapeSql(this.ShopCode) + "'"//营业机构
                + " AND Operate_Date>='" + dateBegin + "'"
                + " AND Operate_Date<'" + dateEnd + "'"
                + " AND (Charge_Biz_Type='" + ((int)PRINENOR.Modules.ObneVel.Core.Enums.ConsumeCharge.ChargeBizType.NormalConsumeCharge).ToString("d") + "'"
                + " OR Charge_Biz_Type='" + ((int)PRINENOR.Modules.ObneVel.Core.Enums.ConsumeCharge.ChargeBizType.NormalConsumeCharge).ToString("d") + "'"
                + " OR Charge_Biz_Type='" + ((int)PRINENOR.Modules.ObneVel.Core.Enums.ConsumeCharge.ChargeBizType.NormalConsumeCharge).ToString("d") + "') ";

            // Every payment row adds PayAmount to ConsumeAmount, and cash rows also add it to
            // CashAmount.
            DataTable dtQRPayments = mChargeMaster.GetPaymentDataList(conditionC_QR, "Charge_ID ASC");

            foreach (DataRow drData in dtQRPayments.Rows)
            {
                decimal qr_PayAmount = Convert.ToDecimal(drData["PayAmount"]);
                string qr_Bill_Type = drData["Bill_Type"].ToString();
                string qr_Bill_Status = drData["Bill_Status"].ToString();
                string qr_PayType_Code = drData["PayType_Code"].ToString();

                statInfo_qr.ConsumeAmount += qr_PayAmount;

                if (qr_PayType_Code == ((int)PayType.Cash).ToString("d"))
                {
                    statInfo_qr.CashAmount += qr_PayAmount;
                }
            }

            #endregion

            #region 次卡充值金额及现金支付

            // Point card charges: every row adds Pay_Amount to PointCardChargeAmount, and cash
            // rows also add it to CashAmount.
            DataTable dtbQRPointCardCharge = mPointCardCharge.GetDataList(
                "Shop_Code='" + EscapeSql(this.ShopCode) + "'"
                + " AND Charge_Date>='" + dateBegin + "'"
                + " AND Charge_Date<'" + dateEnd + "'", "RID ASC");

            foreach (DataRow drData in dtbQRPointCardCharge.Rows)
            {
                decimal qr_PayAmount = Convert.ToDecimal(drData["Pay_Amount"]);
                string qr_Bill_Type = drData["Bill_Type"].ToString();
                string qr_Bill_Status = drData["Bill_Status"].ToString();
                string qr_PayType_Code = drData["PayType_Code"].ToString();
                string qr_PayType_Name = drData["PayType_Name"].ToString();

                statInfo_qr.PointCardChargeAmount += qr_PayAmount;

                if (qr_PayType_Code == ((int)PayType.Cash).ToString("d"))
                {
                    statInfo_qr.CashAmount += qr_PayAmount;
                }
            }

            #endregion

            #region 提现金额

            // Withdrawals add to WithdrawAmount, and cash ones are subtracted from CashAmount, so
            // CashAmount is cash taken in minus cash paid out. Example: a cash charge of 100, cash
            // consume of 50, cash point card of 30 and cash withdraw of 20 give 160.
            DataTable dtbQRWalletWithdraw = mWalletWithdraw.GetDataList(
                "Shop_Code='" + EscapeSql(this.ShopCode) + "'"
                + " AND Withdraw_Date>='" + dateBegin + "'"
                + " AND Withdraw_Date<'" + dateEnd + "'", "RID ASC");

            foreach (DataRow drData in dtbQRWalletWithdraw.Rows)
            {
                decimal qr_Withdraw_Amount = Convert.ToDecimal(drData["Withdraw_Amount"]);
                string qr_PayType_Code = drData["PayType_Code"].ToString();
                string qr_PayType_Name = drData["PayType_Name"].ToString();

                statInfo_qr.WithdrawAmount += qr_Withdraw_Amount;

                if (qr_PayType_Code == ((int)PayType.Cash).ToString("d"))
                {
                    // CashAmount can go negative when cash withdrawals exceed the cash received in
                    // the window.
                    statInfo_qr.CashAmount -= qr_Withdraw_Amount;
                }
            }

            #endregion

            #endregion

            #region 昨日

            // The second window repeats the same four queries and sums into statInfo_zr. dateBegin
            // and dateEnd are overwritten here, so the first window's queries must run before this
            // point.
            dateBegin = DateHelper.GetLongTimeString_PrecisionToMinute(dtYesterday2);
            dateEnd = DateHelper.GetLongTimeString_PrecisionToMinute(dtYesterday2.AddDays(1));

            statInfo_zr.NewMemberQuantity = mMember.GetMemberDataListCnt(
                "Shop_Code='" + EscapeSql(this.ShopCode) + "'"
                + " AND Operate_Date>='" + dateBegin + "'"
                + " AND Operate_Date<'" + dateEnd + "'");

            #region 充值金额/现金

            DataTable dtbZRWalletCharge = mWalletCharge.GetDataList(
                "Shop_Code='" + EscapeSql(this.ShopCode) + "'"
                + " AND Charge_Date>='" + dateBegin + "'"
                + " AND Charge_Date<'" + dateEnd + "'", "RID ASC");

            // Same summing as the first window's wallet charges, now into statInfo_zr.
            foreach (DataRow drData in dtbZRWalletCharge.Rows)
            {
                decimal zr_Pay_Amount = Convert.ToDecimal(drData["Pay_Amount"]);
                decimal zr_Donate_Amount = Convert.ToDecimal(drData["Donate_Amount"]);
                string zr_PayType_Code = drData["PayType_Code"].ToString();
                string zr_PayType_Name = drData["PayType_Name"].ToString();

                statInfo_zr.WalletChargeAmount += zr_Pay_Amount;

                if (zr_PayType_Code == ((int)PayType.Cash).ToString("d"))
                {
                    statInfo_zr.CashAmount += zr_Pay_Amount;
                }
            }

            #endregion

            #region 消费金额/现金支付

            string conditionC_ZR =
                "Shop_Code='" + EscapeSql(this.ShopCode) + "'"//营业机构
                + " AND Operate_Date>='" + dateBegin + "'"
                + " AND Operate_Date<'" + dateEnd + "'"
                + " AND (Charge_Biz_Type='" + ((int)PRINENOR.Modules.ObneVel.Core.Enums.ConsumeCharge.ChargeBizType.NormalConsumeCharge).ToString("d") + "'"
                + " OR Charge_Biz_Type='" + ((int)PRINENOR.Modules.ObneVel.Core.Enums.ConsumeCharge.ChargeBizType.NormalConsumeCharge).ToString("d") + "'"
                + " OR Charge_Biz_Type='" + ((int)PRINENOR.Modules.ObneVel.Core.Enums.ConsumeCharge.ChargeBizType.NormalConsumeCharge).ToString("d") + "') ";

            // dtQRPayments is reused for the second window's payments; its first-window rows are
            // no longer needed after the earlier loop.
            dtQRPayments = mChargeMaster.GetPaymentDataList(conditionC_ZR, "Charge_ID ASC");

            foreach (DataRow drData in dtQRPayments.Rows)
            {
                decimal zr_PayAmount = Convert.ToDecimal(drData["PayAmount"]);
                string zr_Bill_Type = drData["Bill_Type"].ToString();
                string zr_Bill_Status = drData["Bill_Status"].ToString();
                string zr_PayType_Code = drData["PayType_Code"].ToString();

                statInfo_zr.ConsumeAmount += zr_PayAmount;

                if (zr_PayType_Code == ((int)PayType.Cash).ToString("d"))
                {
                    statInfo_zr.CashAmount += zr_PayAmount;
                }
            }

            #endregion

            #region 次卡充值金额及现金支付

            DataTable dtbZRPointCardCharge = mPointCardCharge.GetDataList(
                "Shop_Code='" + EscapeSql(this.ShopCode) + "'"
                + " AND Charge_Date>='" + dateBegin + "'"
                + " AND Charge_Date<'" + dateEnd + "'", "RID ASC");

            // Same point card summing as the first window, into statInfo_zr.
            foreach (DataRow drData in dtbZRPointCardCharge.Rows)
            {
                decimal zr_PayAmount = Convert.ToDecimal(drData["Pay_Amount"]);
                string zr_Bill_Type = drData["Bill_Type"].ToString();
                string zr_Bill_Status = drData["Bill_Status"].ToString();
                string zr_PayType_Code = drData["PayType_Code"].ToString();
                string zr_PayType_Name = drData["PayType_Name"].ToString();

                statInfo_zr.PointCardChargeAmount += zr_PayAmount;

                if (zr_PayType_Code == ((int)PayType.Cash).ToString("d"))
                {
                    statInfo_zr.CashAmount += zr_PayAmount;
                }
            }

            #endregion

            #region 提现金额

            DataTable dtbZRWalletWithdraw = mWalletWithdraw.GetDataList(
                "Shop_Code='" + EscapeSql(this.ShopCode) + "'"
                + " AND Withdraw_Date>='" + dateBegin + "'"
                + " AND Withdraw_Date<'" + dateEnd + "'", "RID ASC");

            // As in the first window, cash withdrawals reduce CashAmount.
            foreach (DataRow drData in dtbZRWalletWithdraw.Rows)
            {
                decimal zr_Withdraw_Amount = Convert.ToDecimal(drData["Withdraw_Amount"]);
                string zr_PayType_Code = drData["PayType_Code"].ToString();
                string zr_PayType_Name = drData["PayType_Name"].ToString();

                statInfo_zr.WithdrawAmount += zr_Withdraw_Amount;

                if (zr_PayType_Code == ((int)PayType.Cash).ToString("d"))
                {
                    statInfo_zr.CashAmount -= zr_Withdraw_Amount;
                }
            }

            #endregion

            #endregion

            #region 今日生日数
            {
                // dateEnd is reused here to hold today's date as yyyy-MM-dd. The SQL month and day
                // functions compare each BirthDate with it and ignore the year.
                dateEnd = DateTime.Today.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                // The condition matches on month and day only, with no shop test.
                var dateBegin_sr = mMember.GetMemberDataListCnt("(month(BirthDate) = month('" + dateEnd + "') and day(BirthDate) = day('" + dateEnd + "'))");
                hysrsl = dateBegin_sr.ToString();
            }
            #endregion

            #region 统计趋势
            {
                DataTable dtbData = null;

                // branchDateEnd is the day after dtEnd, so the < test still includes records from
                // today. The lower bound uses > against the bare date of dtBegin.
                string condition = "Shop_Code='" + EscapeSql(this.ShopCode) + "'";
                string branchDateBegin = dtBegin.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                string branchDateEnd = dtEnd.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);

                {
                    #region 营业趋势

                    // condition is rebuilt from the shop test before each trend, so the previous
                    // trend's date filter is not carried over.
                    condition = "Shop_Code='" + EscapeSql(this.ShopCode) + "'";

                    condition += " AND Operate_Date>'" + branchDateBegin + "' AND Operate_Date<'" + branchDateEnd + "'";//营业趋势


                    // The loop below matches ChargeDate against MM.dd text, so a day whose
                    // returned date is in another form gets 0.00.
                    dtbData = statObj.Get_Jingyingqushi_ByDay_DataList(condition);


                    #region 添加7天的营业数据

                    // Clone copies the columns only, giving an empty table with the same schema to
                    // fill in day order.
                    jingyingqushi_dtbData = dtbData.Clone();

                    // Emits exactly one row per day, in date order, whether or not the query
                    // returned that day; missing days get 0.00. Example: if the query has only
                    // today's row with 12.5, the table holds yesterday 0.00, then today 12.50.
                    for (DateTime day = dtBegin; day <= dtEnd; day = day.AddDays(1))
                    {
                        string dayKey = day.ToString("MM.dd", System.Globalization.CultureInfo.InvariantCulture);
                        DataRow drData = jingyingqushi_dtbData.NewRow();

                        bool hasDataFlag = false;

                        // Linear scan in which the first row with matching date text wins. The
                        // break stops a duplicate from adding a second row for the same day.
                        foreach (DataRow oneRow in dtbData.Rows)
                        {
                            string tjDate = oneRow["ChargeDate"].ToString();
                            // Formatted to two decimals before the date test, so a row with a null
                            // total throws even when its date does not match.
                            string tjValue = Convert.ToDecimal(oneRow["TotalCharges"]).ToString("f2");

                            if (dayKey == tjDate)
                            {
                                hasDataFlag = true;

                                drData["ChargeDate"] = dayKey;
                                drData["TotalCharges"] = tjValue;

                                jingyingqushi_dtbData.Rows.Add(drData);

                                break;
                            }
                        }

                        if (!hasDataFlag)
                        {
                            drData["ChargeDate"] = dayKey;
                            drData["TotalCharges"] = "0.00";

                            jingyingqushi_dtbData.Rows.Add(drData);
                        }
                    }

                    #endregion

                    #endregion
                }

                {
                    #region 充值趋势

                    // Same fill as the business trend, but filtered on Charge_Date.
                    condition = "Shop_Code='" + EscapeSql(this.ShopCode) + "'";

                    condition += " AND Charge_Date>'" + branchDateBegin + "' AND Charge_Date<'" + branchDateEnd + "'";//充值趋势
                    dtbData = statObj.Get_Chongzhiqushi_ByDay_DataList(condition);


                    #region 添加7天的充值数据

                    chongzhiqushi_dtbData = dtbData.Clone();

                    for (DateTime day = dtBegin; day <= dtEnd; day = day.AddDays(1))
                    {
                        string dayKey = day.ToString("MM.dd", System.Globalization.CultureInfo.InvariantCulture);
                        DataRow drData = chongzhiqushi_dtbData.NewRow();

                        bool hasDataFlag = false;

                        foreach (DataRow oneRow in dtbData.Rows)
                        {
                            string tjDate = oneRow["ChargeDate"].ToString();
                            string tjValue = Convert.ToDecimal(oneRow["TotalCharges"]).ToString("f2");

                            if (dayKey == tjDate)
                            {
                                hasDataFlag = true;

                                drData["ChargeDate"] = dayKey;
                                drData["TotalCharges"] = tjValue;

                                chongzhiqushi_dtbData.Rows.Add(drData);

                                break;
                            }
                        }

                        if (!hasDataFlag)
                        {
                            drData["ChargeDate"] = dayKey;
                            drData["TotalCharges"] = "0.00";

                            chongzhiqushi_dtbData.Rows.Add(drData);
                        }
                    }

                    #endregion

                    #endregion
                }

                {
                    #region 会员办理趋势

                    // The member trend filters on Create_Date, matches rows on the Create_Date
                    // column, and gives missing days a count of 0.
                    condition = "Shop_Code='" + EscapeSql(this.ShopCode) + "'";

                    condition += " AND Create_Date>'" + branchDateBegin + "' AND Create_Date<'" + branchDateEnd + "'";//会员办理趋势
                    dtbData = statObj.Get_Huiyuanbanliqushi_ByDay_DataList(condition);


                    #region 添加7天的办理会员数据

                    huiyuanbanli_dtbData = dtbData.Clone();

                    for (DateTime day = dtBegin; day <= dtEnd; day = day.AddDays(1))
                    {
                        string dayKey = day.ToString("MM.dd", System.Globalization.CultureInfo.InvariantCulture);
                        DataRow drData = huiyuanbanli_dtbData.NewRow();

                        bool hasDataFlag = false;

                        foreach (DataRow oneRow in dtbData.Rows)
                        {
                            string tjDate = oneRow["Create_Date"].ToString();
                            // Convert.ToInt32 rounds a fractional count and throws on null.
                            string tjValue = Convert.ToInt32(oneRow["TotalMemberCount"]).ToString();

                            if (dayKey == tjDate)
                            {
                                hasDataFlag = true;

                                drData["Create_Date"] = dayKey;
                                drData["TotalMemberCount"] = tjValue;

                                huiyuanbanli_dtbData.Rows.Add(drData);

                                break;
                            }
                        }

                        if (!hasDataFlag)
                        {
                            drData["Create_Date"] = dayKey;
                            drData["TotalMemberCount"] = "0";

                            huiyuanbanli_dtbData.Rows.Add(drData);
                        }
                    }

                    #endregion

                    #endregion
                }
            }

            #region 库存不足商品数量
            {
                PRINENOR.Modules.ObneVel.Core.Business.Query.Stat K_stat = new PRINENOR.Modules.ObneVel.Core.Business.Query.Stat();               
              
                    // The value is the number of rows the stock query returns for this shop, as
                    // text.
                    kcbzspsl = statObj.GetChargeItemStockInsufficientDataList("Stock_Shop_Code='" + EscapeSql(ShopCode) + "'", "Stock_ID ASC").Rows.Count.ToString(); ;
            }
            #endregion

            #region 送礼礼品订单
            {
                PRINENOR.Modules.ObneVel.Core.Business.GiftShop.Order fxsdd = new PRINENOR.Modules.ObneVel.Core.Business.GiftShop.Order();
                // Counts orders with the given status code; the condition has no shop test.
                lpddsl = fxsdd.GetDataListCnt("Order_Status='107'").ToString(); ;

            }
            #endregion

            #endregion

            return this.BuildResult();

        }

        /// <summary>
        /// Turns the loaded fields into one JSON object by concatenating text. Each statistic
        /// becomes a quoted string value, and three arrays of date and value objects follow.
        /// </summary>
        private string BuildResult()
        {
            #region 返回自定义结构体

            // Dictionary.Add throws on a repeated key, so each key added below must be distinct.
            Dictionary<string, string> dic_property_value = new Dictionary<string, string>();

            //前日
            string zr_NewMemberQuantity = statInfo_qr.NewMemberQuantity.ToString();
            // F2 always writes two decimals, and the current culture picks the decimal separator.
            // Example: 1234.5 becomes 1234.50.
            string zr_WalletChargeAmount = statInfo_qr.WalletChargeAmount.ToString("F2");
            string zr_ConsumeAmount = statInfo_qr.ConsumeAmount.ToString("F2");
            string zr_PointCardChargeAmount = statInfo_qr.PointCardChargeAmount.ToString("F2");
            string zr_WithdrawAmount = statInfo_qr.WithdrawAmount.ToString("F2");
            string zr_CashAmount = statInfo_qr.CashAmount.ToString("F2");

            //昨日
            string jr_NewMemberQuantity = statInfo_zr.NewMemberQuantity.ToString();
            string jr_WalletChargeAmount = statInfo_zr.WalletChargeAmount.ToString("F2");
            string jr_ConsumeAmount = statInfo_zr.ConsumeAmount.ToString("F2");
            string jr_PointCardChargeAmount = statInfo_zr.PointCardChargeAmount.ToString("F2");
            string jr_WithdrawAmount = statInfo_zr.WithdrawAmount.ToString("F2");
            string jr_CashAmount = statInfo_zr.CashAmount.ToString("F2");

            // Keys with the qr_ prefix take values read from statInfo_qr, the window two days
            // back. Keys with the zr_ prefix take statInfo_zr, the window one day back.
            dic_property_value.Add("qr_xzhy", zr_NewMemberQuantity);
            dic_property_value.Add("qr_czsk", zr_WalletChargeAmount);
            dic_property_value.Add("qr_xfsk", zr_ConsumeAmount);
            dic_property_value.Add("qr_ccsk", zr_PointCardChargeAmount);
            dic_property_value.Add("qr_hytx", zr_WithdrawAmount);
            dic_property_value.Add("qr_xyjy", zr_CashAmount);

            dic_property_value.Add("zr_xzhy", jr_NewMemberQuantity);
            dic_property_value.Add("zr_czsk", jr_WalletChargeAmount);
            dic_property_value.Add("zr_xfsk", jr_ConsumeAmount);
            dic_property_value.Add("zr_ccsk", jr_PointCardChargeAmount);
            dic_property_value.Add("zr_hytx", jr_WithdrawAmount);
            dic_property_value.Add("zr_xyjy", jr_CashAmount);

            dic_property_value.Add("hysrsl", hysrsl); //今日生日个数
            dic_property_value.Add("kcbzspsl", kcbzspsl); //库存不足数量
            dic_property_value.Add("lpddsl", lpddsl);

            List<string> statInfoJson = new List<string>();

            // Each entry becomes "key":"value". Joined with commas, these form the body of the
            // object without braces, for example "qr_xzhy":"3","qr_czsk":"100.00".
            foreach (string propertyName in dic_property_value.Keys)
            {
                string propertyValue = "";
                if (!dic_property_value.TryGetValue(propertyName, out propertyValue))
                {
                    throw new Exception("没有找到" + propertyName + "的值！");
                }

                string key = "\"" + propertyName + "\"";
                string value = "\"" + propertyValue + "\"";

                statInfoJson.Add(key + ":" + value);
            }

            string[] arrInfos = statInfoJson.ToArray();

            string result = string.Join(",", arrInfos);

            #endregion

            #region 返回趋势数据
            {
                #region 构建经营趋势结果


                List<string> jingyingqushiJson = new List<string>();

                // Each day row becomes {"date":"MM.dd","value":"12.50"}. The total goes through
                // Convert.ToDecimal again, so a stored 0.00 text and a number both print with two
                // decimals.
                foreach (DataRow dr in jingyingqushi_dtbData.Rows)
                {
                    string date = dr["ChargeDate"].ToString();
                    string totalCharges = Convert.ToDecimal(dr["TotalCharges"]).ToString("f2");

                    string dateJson = "\"" + date + "\"";
                    string valueJson = "\"" + totalCharges + "\"";

                    jingyingqushiJson.Add("{\"date\":" + dateJson + ",\"value\":" + valueJson + "}");
                }
                string[] arrjyqs = jingyingqushiJson.ToArray();
                //1.注意这里我们使用的是中括号[]表示的是数组类型,
                string qsJsonObj1 = "\"jingyingqushi\" : [" + string.Join(",", arrjyqs) + "]";
                #endregion

                #region 构建充值趋势结果

                List<string> chongzhiqushiJson = new List<string>();

                foreach (DataRow dr in chongzhiqushi_dtbData.Rows)
                {
                    string date = dr["ChargeDate"].ToString();
                    string totalCharges = Convert.ToDecimal(dr["TotalCharges"]).ToString("f2");

                    string dateJson = "\"" + date + "\"";
                    string valueJson = "\"" + totalCharges + "\"";

                    chongzhiqushiJson.Add("{\"date\":" + dateJson + ",\"value\":" + valueJson + "}");
                }
                string[] arrczqs = chongzhiqushiJson.ToArray();
                //1.注意这里我们使用的是中括号[]表示的是数组类型,
                string qsJsonObj2 = "\"chongzhiqushi\" : [" + string.Join(",", arrczqs) + "]"; ;

                #endregion

                #region 构建会员趋势结果


                List<string> huiyuanbanliqushiJson = new List<string>();

                foreach (DataRow dr in huiyuanbanli_dtbData.Rows)
                {
                    string date = dr["Create_Date"].ToString();
                    // Counts print as integers but are still quoted as strings.
                    string totalMemberCount = Convert.ToInt32(dr["TotalMemberCount"]).ToString();

                    string dateJson = "\"" + date + "\"";
                    string valueJson = "\"" + totalMemberCount + "\"";

                    huiyuanbanliqushiJson.Add("{\"date\":" + dateJson + ",\"value\":" + valueJson + "}");
                }
                string[] arrhyqs = huiyuanbanliqushiJson.ToArray();
                //1.注意这里我们使用的是中括号[]表示的是数组类型,
                string qsJsonObj3 = "\"huiyuanbanliqushi\" : [" + string.Join(",", arrhyqs) + "]";


                #endregion





                // Assembles the final object: the statistics first, then the three trend arrays,
                // as in {"qr_xzhy":"3",...,"jingyingqushi" : [...], "chongzhiqushi" : [...],
                // "huiyuanbanliqushi" : [...]}. The fixed keys above guarantee result is not
                // empty, so the comma after it is always needed.
                return "{" + result + "," + qsJsonObj1 + ", " + qsJsonObj2 + ", " + qsJsonObj3 + "}";
            }

            #endregion

        }
    }
}
