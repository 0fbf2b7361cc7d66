/*
 * Answers a request with one shop's takings over a date range as a hand-built JSON string, or the
 * text "error" if any step throws. Page_Load reads shopcode, begindate and enddate into the
 * private fields. LoadData then builds every where clause from those fields, querying members,
 * wallet charges, charge-master payments and bills, point-card charges, wallet withdrawals and
 * category sales, and adds the results into dayAccountInfo. BuildResult turns those totals and
 * per-pay-type items into flat string values plus a fenleixiaoshou array. LoadData relies on the
 * fields being set first, since every filter concatenates them.
 */
using System;
using System.Collections.Generic;
using PRINENOR.Modules.ObneVel.Core.Model.DayAccount;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Modules.ObneVel.Core;
using PRINENOR.Modules.ObneVel.Core.Business;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core.Business.Charge;
using System.Data;
using PRINENOR.Modules.ObneVel.Core.Business.PointCard;
using PRINENOR.Modules.ObneVel.Core.Business.Consume;
using PRINENOR.Modules.ObneVel.Core.Business.Query;

using SystemInfo = PRINENOR.FX.Core.SystemInfo;
namespace PRINENOR.Modules.ObneVel.consume
{
    public partial class master_dayreport_getstatdata : PRINENOR.Modules.ObneVel.WebBase.BasePage_Edit
    {
        /// <summary>
        /// Inclusive lower bound of every date filter. Page_Load sets it to yyyy-MM-dd HH:mm:ss in
        /// the invariant culture, so any time of day in the request is kept.
        /// </summary>
        private string beginDate;
        /// <summary>
        /// Exclusive upper bound of every date filter: the day after the requested end date (or
        /// after today), as a bare yyyy-MM-dd, so it means midnight starting that next day.
        /// </summary>
        private string endDate;
        /// <summary>
        /// Shop filter, run through SecurityHelper.FiltrateSqlInjectionCharacters and then with
        /// single quotes doubled so it stays one literal inside Shop_Code='...'.
        /// </summary>
        private string shopCode;
        /// <summary>
        /// 账户情况表
        /// </summary>
        protected DayAccountInfo dayAccountInfo = new DayAccountInfo();

        /// <summary>
        /// Checks the query string, fills the three filter fields and writes LoadData's result as
        /// the whole response body.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // This check is outside the try, so its exception is not turned into the "error" text;
            // it leaves the page instead.
            if (SystemInfo.SoftInfo.SoftLevel == "1")
            {
                throw new Exception(SystemInfo.SoftInfo.SoftLevelName + "软件不支持该功能，请升级到更高级别的版本！");
            }
            string retStr = string.Empty;
            // Any exception from the parameter checks or from LoadData ends in the catch below,
            // which answers "error" instead of the report.
            try
            {
                shopCode = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["shopcode"]);
                if (string.IsNullOrEmpty(shopCode))
                {
                    throw new Exception("参数shopcode的值无效！");
                }
                // Doubling quotes keeps the value one SQL literal; for example a'b becomes a''b
                // and is read back as a'b inside the quotes.
                shopCode = shopCode.Replace("'", "''");
                string beginDateStr = Request.QueryString["begindate"];
                // begindate is required: only a non-empty value that passes
                // DataValidator.IsDateTime reaches DateTime.Parse, and anything else throws, which
                // the catch turns into "error".
                if (!string.IsNullOrEmpty(beginDateStr) && DataValidator.IsDateTime(beginDateStr))
                {
                    DateTime beginTemp = DateTime.Parse(beginDateStr);
                    // Formatting with the invariant culture gives the literal one fixed layout
                    // whatever culture the server runs under.
                    beginDate = beginTemp.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                }
                else
                {
                    throw new Exception("参数begindate的值无效！");
                }
                string endDateStr = Request.QueryString["enddate"];
                // Unlike begindate, enddate is optional: a missing or invalid value falls back to
                // today rather than failing.
                if (!string.IsNullOrEmpty(endDateStr) && DataValidator.IsDateTime(endDateStr))
                {
                    DateTime timeTemp = DateTime.Parse(endDateStr);
                    // One day is added and then only the date is formatted, dropping any time.
                    // Compared with <, this covers the whole requested end day; day D with any
                    // time becomes D+1 at midnight.
                    DateTime timeResult = timeTemp.AddDays(1);
                    endDate = timeResult.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                }
                else
                {
                    // Without a usable enddate, the range runs through the end of today.
                    endDate = DateTime.Today.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                }
                // Only reached once all three fields are set, since every where clause in LoadData
                // is built from them.
                retStr = LoadData();
            }
            catch (Exception)
            {
                // Response.End stops the request here, so the write of the empty retStr below is
                // not reached on failure.
                Response.Write("error");
                Response.End();
            }
            // On success the JSON from BuildResult is the entire body.
            Response.Write(retStr);
            Response.End();
        }

        /// <summary>
        /// 加载数据
        /// </summary>
        /// <returns></returns>
        private string LoadData()
        {
            // A fresh DayAccountInfo is assigned so no totals carry over from an earlier call;
            // every step below adds into this one object.
            dayAccountInfo = new DayAccountInfo();
            decimal TotalAccountBalanceCnt = 0.0M;
            int newCnt = 0;
            Member member = new Member();
            WalletCharge walletCharge = new WalletCharge();
            WalletWithdraw wechartWithdraw = new WalletWithdraw();
            PointCardCharge pointCardCharge = new PointCardCharge();
            ChargeMaster chargeMaster = new ChargeMaster();

            // The balance covers all of the shop's members regardless of dates; only the
            // new-member count below is limited to the range.
            member.GetTotalAccountBalance("Shop_Code='" + shopCode + "'", out TotalAccountBalanceCnt);
            // Counts members whose Create_Date falls in [beginDate, endDate).
            newCnt = member.GetMemberDataListCnt("Shop_Code='" + shopCode + "' AND Create_Date>='" + beginDate + "' AND Create_Date<'" + endDate + "'");
            DataTable walletChargeDt = walletCharge.GetDataList("Shop_Code='" + shopCode + "' AND Charge_Date>='" + beginDate +
                "' AND Charge_Date<'" + endDate + "' ", "RID ASC");
            foreach (DataRow dr in walletChargeDt.Rows)
            {
                decimal PayAmount = Convert.ToDecimal(dr["Pay_Amount"]);
                decimal DonateAmount = Convert.ToDecimal(dr["Donate_Amount"]);
                string billType = dr["Bill_Type"].ToString();
                string billStatus = dr["Bill_Status"].ToString();
                string payTypeCode = dr["PayType_Code"].ToString();
                string payTypeName = dr["PayType_Name"].ToString();
                // Bill_Type is compared as the enum's integer text. A row that is neither
                // NormalBill nor CXBill adds to neither total, but it still reaches the
                // per-pay-type item and Donate_Amount below.
                if (billType == ((int)Core.Enums.BillType.NormalBill).ToString("d"))
                {
                    dayAccountInfo.Czsk_Amount += PayAmount;
                    dayAccountInfo.Czsk_Count += 1;
                }
                if (billType == ((int)Core.Enums.BillType.CXBill).ToString("d"))
                {
                    // Refund rows are negated, so a row whose Pay_Amount is -50 adds 50 to
                    // Cztk_Amount and 1 to Cztk_Count.
                    dayAccountInfo.Cztk_Amount += PayAmount * -1;
                    dayAccountInfo.Cztk_Count += 1;
                }
                // Items holds one entry per pair of pay-type code and Biz_Type. Yj_Amount takes
                // the raw signed PayAmount, so the -50 refund above lowers this CZSK item by 50
                // while raising Cztk_Amount by 50.
                var item = dayAccountInfo.Items.Find(arg => arg.PayType_Code == payTypeCode && arg.Biz_Type == ((int)Core.Enums.DayAccountItemBizType.CZSK).ToString("d"));
                if (item == null)
                {
                    var diai = new DayAccountItemInfo();
                    diai.PayType_Code = payTypeCode;
                    diai.PayType_Name = payTypeName;
                    diai.Yj_Amount = PayAmount;
                    diai.Biz_Type = ((int)Core.Enums.DayAccountItemBizType.CZSK).ToString("d");
                    dayAccountInfo.Items.Add(diai);
                }
                else
                {
                    item.Yj_Amount += PayAmount;
                }
                // Donate_Amount adds every row, refunds included, with no change of sign.
                dayAccountInfo.Donate_Amount += DonateAmount;
            }
            // One filter on Operate_Date serves both charge-master queries, so payment rows and
            // bill rows cover the same range.
            string sWhere = "Shop_Code='" + shopCode +
                    "' AND Operate_Date>='" + beginDate +
                    "' AND Operate_Date<'" + endDate + "'";
            // Amounts come from these payment rows, while Xfsk_Count and Xftk_Count come from the
            // bill rows read further down, so counts do not depend on how many payment rows a bill
            // has.
            DataTable chargeMasterpaymentDt = chargeMaster.GetPaymentDataList(sWhere, "Charge_ID ASC");
            foreach (DataRow dr in chargeMasterpaymentDt.Rows)
            {
                decimal PayAmount = Convert.ToDecimal(dr["PayAmount"]);
                string billType = dr["Bill_Type"].ToString();
                string billStatus = dr["Bill_Status"].ToString();
                string payTypeCode = dr["PayType_Code"].ToString();
                if (billType == ((int)Core.Enums.BillType.NormalBill).ToString("d"))
                {
                    dayAccountInfo.Xfsk_Amount += PayAmount;
                }
                if (billType == ((int)Core.Enums.BillType.CXBill).ToString("d"))
                {
                    dayAccountInfo.Xftk_Amount += PayAmount * -1;
                }
                var item = dayAccountInfo.Items.Find(arg => arg.PayType_Code == payTypeCode && arg.Biz_Type == ((int)Core.Enums.DayAccountItemBizType.XFSK).ToString("d"));
                if (item == null)
                {
                    var diai = new DayAccountItemInfo();
                    diai.PayType_Code = payTypeCode;
                    // Payment rows are not read for a pay-type name, so XFSK items carry an empty
                    // PayType_Name; BuildResult looks items up by code only.
                    diai.PayType_Name = "";
                    diai.Yj_Amount = PayAmount;
                    diai.Biz_Type = ((int)Core.Enums.DayAccountItemBizType.XFSK).ToString("d");
                    dayAccountInfo.Items.Add(diai);
                }
                else
                {
                    item.Yj_Amount += PayAmount;
                }
            }
            DataTable chargeMasterDt = chargeMaster.GetDataList(sWhere, "Charge_ID ASC");
            foreach (DataRow dr in chargeMasterDt.Rows)
            {
                string billType = dr["Bill_Type"].ToString();
                string billStatus = dr["Bill_Status"].ToString();
                // Discounts and Cost_Points are added for every bill, refund bills included, with
                // no change of sign.
                decimal Discounts = Convert.ToDecimal(dr["Discounts"]);
                int CostPoints = Convert.ToInt32(dr["Cost_Points"]);
                if (billType == ((int)Core.Enums.BillType.NormalBill).ToString("d"))
                {
                    dayAccountInfo.Xfsk_Count += 1;
                }
                if (billType == ((int)Core.Enums.BillType.CXBill).ToString("d"))
                {
                    dayAccountInfo.Xftk_Count += 1;
                }
                dayAccountInfo.Discount_Amount += Discounts;
                dayAccountInfo.Cost_Points += CostPoints;
            }

            // Point-card charges follow the wallet-charge pattern, feeding the Jckxssk/Jckxstk
            // totals and the JCKXSSK items.
            DataTable pointCardDt = pointCardCharge.GetDataList("Shop_Code='" + shopCode + "' AND Charge_Date>='" + beginDate
                + "' AND Charge_Date<'" + endDate + "' ", "RID ASC");
            foreach (DataRow dr in pointCardDt.Rows)
            {
                decimal PayAmount = Convert.ToDecimal(dr["Pay_Amount"]);
                string billType = dr["Bill_Type"].ToString();
                string billStatus = dr["Bill_Status"].ToString();
                string payTypeCode = dr["PayType_Code"].ToString();
                string payTypeName = dr["PayType_Name"].ToString();
                if (billType == ((int)Core.Enums.BillType.NormalBill).ToString("d"))
                {
                    dayAccountInfo.Jckxssk_Amount += PayAmount;
                    dayAccountInfo.Jckxssk_Count += 1;
                }
                if (billType == ((int)Core.Enums.BillType.CXBill).ToString("d"))
                {
                    dayAccountInfo.Jckxstk_Amount += PayAmount * -1;
                    dayAccountInfo.Jckxstk_Count += 1;
                }
                var item = dayAccountInfo.Items.Find(arg => arg.PayType_Code == payTypeCode && arg.Biz_Type == ((int)Core.Enums.DayAccountItemBizType.JCKXSSK).ToString("d"));
                if (item == null)
                {
                    var diai = new DayAccountItemInfo();
                    diai.PayType_Code = payTypeCode;
                    diai.PayType_Name = payTypeName;
                    diai.Yj_Amount = PayAmount;
                    diai.Biz_Type = ((int)Core.Enums.DayAccountItemBizType.JCKXSSK).ToString("d");
                    dayAccountInfo.Items.Add(diai);
                }
                else
                {
                    item.Yj_Amount += PayAmount;
                }
            }
            WalletWithdraw walletWithdraw = wechartWithdraw;
            // Withdrawals have no bill-type test: every row counts once and adds its
            // Withdraw_Amount as stored.
            DataTable walletWithdrawDt = walletWithdraw.GetDataList("Shop_Code='" + shopCode + "' AND Withdraw_Date>='" + beginDate +
                "' AND Withdraw_Date<'" + endDate + "'", "RID ASC");
            foreach (DataRow dr in walletWithdrawDt.Rows)
            {
                decimal Withdraw_Amount = Convert.ToDecimal(dr["Withdraw_Amount"]);
                string payTypeCode = dr["PayType_Code"].ToString();
                string payTypeName = dr["PayType_Name"].ToString();
                dayAccountInfo.Tx_Amount += Withdraw_Amount;
                dayAccountInfo.Tx_Count += 1;
                // Tx items are kept apart from the charge items because the Yj_ totals below
                // subtract them instead of adding them.
                DayAccountItemInfo item = dayAccountInfo.Items.Find(arg => arg.PayType_Code == payTypeCode && arg.Biz_Type == ((int)Core.Enums.DayAccountItemBizType.Tx).ToString("d"));
                if (item == null)
                {
                    var diai = new DayAccountItemInfo();
                    diai.PayType_Code = payTypeCode;
                    diai.PayType_Name = payTypeName;
                    diai.Yj_Amount = Withdraw_Amount;
                    diai.Biz_Type = ((int)Core.Enums.DayAccountItemBizType.Tx).ToString("d");
                    dayAccountInfo.Items.Add(diai);
                }
                else
                {
                    item.Yj_Amount += Withdraw_Amount;
                }
            }

            // Charge_Amount and Refund_Amount combine the three charge sources; withdrawals sit in
            // neither.
            dayAccountInfo.Charge_Amount = dayAccountInfo.Czsk_Amount + dayAccountInfo.Xfsk_Amount + dayAccountInfo.Jckxssk_Amount;
            dayAccountInfo.Refund_Amount = dayAccountInfo.Cztk_Amount + dayAccountInfo.Xftk_Amount + dayAccountInfo.Jckxstk_Amount;

            // Folds the items into one Yj_ total per pay type: Tx items subtract and every other
            // Biz_Type adds. For example, cash items of CZSK 300, XFSK 200 and Tx 100 give Yj_Cash
            // 400. The Wallet code goes into Yj_PointCard, and codes not tested here, such as
            // Qianfeijizhang or PointCard, add to no Yj_ total.
            foreach (DayAccountItemInfo dm in dayAccountInfo.Items)
            {
                if (dm.Biz_Type == ((int)Core.Enums.DayAccountItemBizType.Tx).ToString("d"))
                {
                    if (dm.PayType_Code == ((int)Core.Enums.PayType.Cash).ToString("d"))
                    {
                        dayAccountInfo.Yj_Cash -= dm.Yj_Amount;
                    }
                    else if (dm.PayType_Code == ((int)Core.Enums.PayType.MasterCard).ToString("d"))
                    {
                        dayAccountInfo.Yj_MasterCard -= dm.Yj_Amount;
                    }
                    else if (dm.PayType_Code == ((int)Core.Enums.PayType.DebitCard).ToString("d"))
                    {
                        dayAccountInfo.Yj_DebitCard -= dm.Yj_Amount;
                    }
                    else if (dm.PayType_Code == ((int)Core.Enums.PayType.Zhifubao).ToString("d"))
                    {
                        dayAccountInfo.Yj_Zhifubao -= dm.Yj_Amount;
                    }
                    else if (dm.PayType_Code == ((int)Core.Enums.PayType.Weixin).ToString("d"))
                    {
                        dayAccountInfo.Yj_Weixin -= dm.Yj_Amount;
                    }
                    else if (dm.PayType_Code == ((int)Core.Enums.PayType.Wallet).ToString("d"))
                    {
                        dayAccountInfo.Yj_PointCard -= dm.Yj_Amount;
                    }
                    else if (dm.PayType_Code == ((int)Core.Enums.PayType.Voucher).ToString("d"))
                    {
                        dayAccountInfo.Yj_Voucher -= dm.Yj_Amount;
                    }
                    else if (dm.PayType_Code == ((int)Core.Enums.PayType.Point).ToString("d"))
                    {
                        dayAccountInfo.Yj_Point -= dm.Yj_Amount;
                    }
                }
                else
                {
                    if (dm.PayType_Code == ((int)Core.Enums.PayType.Cash).ToString("d"))
                    {
                        dayAccountInfo.Yj_Cash += dm.Yj_Amount;
                    }
                    else if (dm.PayType_Code == ((int)Core.Enums.PayType.MasterCard).ToString("d"))
                    {
                        dayAccountInfo.Yj_MasterCard += dm.Yj_Amount;
                    }
                    else if (dm.PayType_Code == ((int)Core.Enums.PayType.DebitCard).ToString("d"))
                    {
                        dayAccountInfo.Yj_DebitCard += dm.Yj_Amount;
                    }
                    else if (dm.PayType_Code == ((int)Core.Enums.PayType.Zhifubao).ToString("d"))
                    {
                        dayAccountInfo.Yj_Zhifubao += dm.Yj_Amount;
                    }
                    else if (dm.PayType_Code == ((int)Core.Enums.PayType.Weixin).ToString("d"))
                    {
                        dayAccountInfo.Yj_Weixin += dm.Yj_Amount;
                    }
                    else if (dm.PayType_Code == ((int)Core.Enums.PayType.Wallet).ToString("d"))
                    {
                        dayAccountInfo.Yj_PointCard += dm.Yj_Amount;
                    }
                    else if (dm.PayType_Code == ((int)Core.Enums.PayType.Voucher).ToString("d"))
                    {
                        dayAccountInfo.Yj_Voucher += dm.Yj_Amount;
                    }
                    else if (dm.PayType_Code == ((int)Core.Enums.PayType.Point).ToString("d"))
                    {
                        dayAccountInfo.Yj_Point += dm.Yj_Amount;
                    }
                }
            }
            // Category sales for the same shop and Operate_Date range, limited by Charge_Biz_Type.
            PRINENOR.Modules.ObneVel.Core.Business.Query.Stat ss = new Stat();
            DataTable ItemAnalysisDt = ss.Get_Fenleixiaoshou_DataList("Shop_Code='" + shopCode +
                "' AND Operate_Date>='" + beginDate +
                "' AND Operate_Date<'" + endDate
                + "' AND (Charge_Biz_Type='" + ((int)Core.Enums.ConsumeCharge.ChargeBizType.NormalConsumeCharge).ToString("d")
                + "' OR Charge_Biz_Type='" + ((int)Core.Enums.ConsumeCharge.ChargeBizType.NormalConsumeCharge).ToString("d")
                + "' OR Charge_Biz_Type='" + ((int)Core.Enums.ConsumeCharge.ChargeBizType.NormalConsumeCharge).ToString("d") + "')"
            );
            // Keyed by Category_Name. Dictionary.Add throws on a repeated name, and Page_Load then
            // answers "error".
            Dictionary<string, decimal> itemAnalysisDict = new Dictionary<string, decimal>();
            foreach (DataRow item in ItemAnalysisDt.Rows)
            {
                string categoryName = item["Category_Name"].ToString();
                decimal totalCharges = Convert.ToDecimal(item["TotalCharges"]);
                itemAnalysisDict.Add(categoryName, totalCharges);
            }
            // Passes the figures on separately because the balance, new-member count and category
            // sales are not stored in dayAccountInfo.
            return BuildResult(dayAccountInfo, TotalAccountBalanceCnt, newCnt, itemAnalysisDict);
        }

        /// <summary>
        /// Returns the CZSK item amount for one pay-type code as F2 text (1234.5 becomes 1234.50,
        /// using the current culture's separator), or "0.00" when no such item was built.
        /// </summary>
        private string Get_Cz_MX(string payTypeCode, DayAccountInfo dayAccountInfo)
        {
            var item = dayAccountInfo.Items.Find(arg => arg.PayType_Code == payTypeCode && arg.Biz_Type == ((int)Core.Enums.DayAccountItemBizType.CZSK).ToString("d"));
            if (item == null)
            {
                return "0.00";
            }
            return item.Yj_Amount.ToString("F2");
        }

        /// <summary>
        /// Same lookup as Get_Cz_MX for XFSK items, which come from charge-master payment rows.
        /// </summary>
        private string Get_Xf_MX(string payTypeCode, DayAccountInfo dayAccountInfo)
        {
            var item = dayAccountInfo.Items.Find(arg => arg.PayType_Code == payTypeCode && arg.Biz_Type == ((int)Core.Enums.DayAccountItemBizType.XFSK).ToString("d"));
            if (item == null)
            {
                return "0.00";
            }
            return item.Yj_Amount.ToString("F2");
        }

        /// <summary>
        /// Same lookup as Get_Cz_MX for JCKXSSK items, which come from point-card charges.
        /// </summary>
        private string Get_Jck_MX(string payTypeCode, DayAccountInfo dayAccountInfo)
        {
            var item = dayAccountInfo.Items.Find(arg => arg.PayType_Code == payTypeCode && arg.Biz_Type == ((int)Core.Enums.DayAccountItemBizType.JCKXSSK).ToString("d"));
            if (item == null)
            {
                return "0.00";
            }
            return item.Yj_Amount.ToString("F2");
        }

        /// <summary>
        /// Same lookup as Get_Cz_MX for Tx items. The amount is the withdrawn sum as stored,
        /// without the subtraction applied to the Yj_ totals.
        /// </summary>
        private string Get_Tx_MX(string payTypeCode, DayAccountInfo dayAccountInfo)
        {
            var item = dayAccountInfo.Items.Find(arg => arg.PayType_Code == payTypeCode && arg.Biz_Type == ((int)Core.Enums.DayAccountItemBizType.Tx).ToString("d"));
            if (item == null)
            {
                return "0.00";
            }
            return item.Yj_Amount.ToString("F2");
        }

        /// <summary>
        /// 营业日报的数据（JSON）：与日结（get_dayaccount_statdata）同名的各项合计与各支付方式明细，
        /// 另有会员账户余额合计 hyzhye、新增会员数 xzhy，以及分类销售 fenleixiaoshou（[{"name":分类,"value":金额}]）
        /// </summary>
        private string BuildResult(DayAccountInfo dayAccountInfo, decimal totalAccountBalance, int newMemberCount, Dictionary<string, decimal> itemAnalysisDict)
        {
            // Every value is stored as text, and each key may be added once only, since Add throws
            // on a repeat.
            Dictionary<string, string> resultDic = new Dictionary<string, string>();
            // Refund totals were negated into positive amounts, so subtracting them leaves takings
            // less refunds; for example, Czsk 500 and Cztk 80 give czhj 420.00.
            resultDic.Add("czhj", (dayAccountInfo.Czsk_Amount - dayAccountInfo.Cztk_Amount).ToString("F2"));
            resultDic.Add("czskbs", dayAccountInfo.Czsk_Count.ToString());
            resultDic.Add("xfhj", (dayAccountInfo.Xfsk_Amount - dayAccountInfo.Xftk_Amount).ToString("F2"));
            resultDic.Add("xfskbs", dayAccountInfo.Xfsk_Count.ToString());
            resultDic.Add("jckhj", (dayAccountInfo.Jckxssk_Amount - dayAccountInfo.Jckxstk_Amount).ToString("F2"));
            // The count keys report normal-bill rows only; refund counts are not written out.
            resultDic.Add("jckskbs", dayAccountInfo.Jckxssk_Count.ToString());
            resultDic.Add("txhj", dayAccountInfo.Tx_Amount.ToString("F2"));
            resultDic.Add("txbs", dayAccountInfo.Tx_Count.ToString());
            resultDic.Add("czzshj", dayAccountInfo.Donate_Amount.ToString("F2"));
            resultDic.Add("xfyhhj", dayAccountInfo.Discount_Amount.ToString("F2"));
            // payTypes and codes are parallel arrays: index i names the key suffix for codes[i],
            // so both must change together. Here jck pairs with PointCard and wallet with Wallet.
            string[] payTypes = { "cash", "mastercard", "debitcard", "zhifubao", "weixin", "wallet", "qianfeijizhang", "jck", "voucher" };
            Core.Enums.PayType[] codes = { Core.Enums.PayType.Cash, Core.Enums.PayType.MasterCard, Core.Enums.PayType.DebitCard, Core.Enums.PayType.Zhifubao,
                Core.Enums.PayType.Weixin, Core.Enums.PayType.Wallet, Core.Enums.PayType.Qianfeijizhang, Core.Enums.PayType.PointCard, Core.Enums.PayType.Voucher };
            for (int i = 0; i < payTypes.Length; i++)
            {
                // Each code yields four keys (cz_, xf_, jck_, tx_), so the nine types give 36
                // keys, each "0.00" when no matching item exists.
                string code = ((int)codes[i]).ToString("d");
                resultDic.Add("cz_" + payTypes[i], Get_Cz_MX(code, dayAccountInfo));
                resultDic.Add("xf_" + payTypes[i], Get_Xf_MX(code, dayAccountInfo));
                resultDic.Add("jck_" + payTypes[i], Get_Jck_MX(code, dayAccountInfo));
                resultDic.Add("tx_" + payTypes[i], Get_Tx_MX(code, dayAccountInfo));
            }
            // Point is outside the loop and only its consume share is written, as xf_point.
            resultDic.Add("xf_point", Get_Xf_MX(((int)Core.Enums.PayType.Point).ToString("d"), dayAccountInfo));
            resultDic.Add("hyzhye", totalAccountBalance.ToString("F2"));
            resultDic.Add("xzhy", newMemberCount.ToString());

            List<string> items = new List<string>();
            // Numbers and counts alike are written as quoted JSON strings; keys and values are not
            // escaped.
            foreach (KeyValuePair<string, string> pair in resultDic)
            {
                items.Add("\"" + pair.Key + "\":\"" + pair.Value + "\"");
            }
            List<string> categories = new List<string>();
            foreach (KeyValuePair<string, decimal> pair in itemAnalysisDict)
            {
                // Category names escape backslashes before quotes, so a"b becomes a\"b without its
                // new backslash being doubled again.
                categories.Add("{\"name\":\"" + pair.Key.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\",\"value\":\"" + pair.Value.ToString("F2") + "\"}");
            }
            // fenleixiaoshou is always present and becomes [] when no category rows came back.
            items.Add("\"fenleixiaoshou\":[" + string.Join(",", categories.ToArray()) + "]");
            // The plain keys come first, then fenleixiaoshou, all joined into one object.
            return "{" + string.Join(",", items.ToArray()) + "}";
        }

    }//end
}
