/*
 * Builds a live summary of the not-yet-settled takings for the current ShopCode and EmployeeID and
 * returns it as one flat JSON object. Page_Load checks the software level, then calls LoadData.
 * LoadData runs the same filter against the WalletCharge, ChargeMaster payment, ChargeMaster
 * master, PointCardCharge and WalletWithdraw tables, in that order. It adds totals and counts into
 * the dayAccountInfo field, and keeps one detail item per payment code and business type in its
 * Items list. BuildResult then reads those items back through the four Get_*_MX helpers, computes
 * per-method totals and writes the JSON text. Items must be filled before BuildResult runs,
 * because every missing item reads as "0.00".
 */
using System;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Modules.ObneVel.Core.Business.Consume;
using PRINENOR.Modules.ObneVel.Core.Model.Consume;
using PRINENOR.Modules.ObneVel.Core.Business.PointCard;
using PRINENOR.Modules.ObneVel.Core.Model.PointCard;
using PRINENOR.Modules.ObneVel.Core.Business.Charge;
using PRINENOR.Modules.ObneVel.Core.Model.Charge;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Modules.ObneVel.Core;
using PRINENOR.Modules.ObneVel.Core.Model.DayAccount;
using System.Collections.Generic;
using PRINENOR.Utils;
using SystemInfo = PRINENOR.FX.Core.SystemInfo;
namespace PRINENOR.Modules.ObneVel.consume
{
    /// <summary>
    /// Figures are rebuilt from the source tables on each request, and no stored day-account record
    /// is read. Only rows whose settle flag is NotSettleAccount count, for the shop and operator
    /// taken from the base page.
    /// </summary>
    public class get_dayaccount_statdata : BasePage_Edit
    {
        /// <summary>
        /// 初始化日结账统计
        /// </summary>
        protected DayAccountInfo dayAccountInfo = new DayAccountInfo();
        /// <summary>
        /// Runs on every request, postback or not. On success and on a caught failure it ends the
        /// response itself, so no page markup follows the written text.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Level "1" installs are refused before any query runs; the exception escapes the page
            // instead of producing the "error" reply.
            if (SystemInfo.SoftInfo.SoftLevel == "1")
            {
                throw new Exception(SystemInfo.SoftInfo.SoftLevelName + "软件不支持该功能，请升级到更高级别的版本！");
            }

            // Stays empty only when LoadData throws. In that case the catch block ends the
            // response before this value could be written.
            string result = string.Empty;
            try
            {
                // Any failure while loading or building the figures is answered with the plain
                // text "error" in place of JSON, so callers must check for that string before
                // parsing.
                result = LoadData();
            }
            catch (Exception)
            {
                // The fixed text "error" is the only failure signal a caller gets, and the
                // exception details are dropped.
                Response.Write("error");
                // Ending the response here keeps the empty result below from being written after
                // "error".
                Response.End();
            }          
            // On success the whole response body is the JSON text from BuildResult, with nothing
            // before or after it.
            Response.Write(result);
            Response.End();
        }

        /// <summary>
        /// 转义条件中的单引号
        /// </summary>
        private static string SqlEscape(object value)
        {
            // Convert.ToString turns a null value into an empty string, so a missing ShopCode or
            // EmployeeID gives a filter that compares against ''. Each single quote is doubled, so
            // a'b becomes a''b and the value stays inside its quoted literal in the condition
            // text.
            return Convert.ToString(value).Replace("'", "''");
        }

        /// <summary>
        /// 获取数据
        /// </summary>
        private string LoadData()
        {
            // Resets the field, so every total, counter and the Items list start from a new
            // instance on each call. The instance made by the field initializer is replaced here.
            dayAccountInfo = new DayAccountInfo();
            WalletCharge BLLWalletCharge = new WalletCharge();
            WalletWithdraw BLLWalletWithdraw = new WalletWithdraw();
            PointCardCharge BLLPointCardCharge = new PointCardCharge();
            ChargeMaster BLLChargeMaster = new ChargeMaster();
            // The variable is reassigned by each query below, and this first empty table is never
            // read.
            System.Data.DataTable DataTable = new System.Data.DataTable();
            // The same shop, operator and settle-flag filter is rebuilt before each source below,
            // so every section covers the same set of records.
            string paymentCondition = string.Format("Shop_Code='{0}' AND Operator_Code='{1}' AND Settle_Account_Flag='{2}'", SqlEscape(ShopCode), SqlEscape(EmployeeID), ((int)OperatorSettleAccountFlag.NotSettleAccount).ToString("d"));
            // Rows come in RID order. When several rows share a payment code, the detail item
            // keeps the PayType_Name of the first such row.
            DataTable = BLLWalletCharge.GetDataList(paymentCondition,"RID ASC");
            foreach (System.Data.DataRow row in DataTable.Rows)
            {
                // A null or non-numeric Pay_Amount or Donate_Amount fails conversion, and the
                // catch in Page_Load then turns the whole reply into "error".
                decimal payAmount = Convert.ToDecimal(row["Pay_Amount"]);
                decimal donateAmount = Convert.ToDecimal(row["Donate_Amount"]);
                //账单类型
                string billType = row["Bill_Type"].ToString();
                string billStatus = row["Bill_Status"].ToString();
                //支付类型编码
                string payTypeCode = row["PayType_Code"].ToString();
                //支付类型名称
                string payTypeName = row["PayType_Name"].ToString();

                // Only Charge and Refund bill types change the top-up totals and counts. A row of
                // any other type still adds to the per-method detail and to the donated amount
                // below.
                if (billType == ((int)BillType.NormalBill).ToString("d"))
                {
                    dayAccountInfo.Czsk_Amount += payAmount;
                    dayAccountInfo.Czsk_Count++;
                }
                if (billType == ((int)BillType.CXBill).ToString("d"))
                {
                    // The row amount is negated before it is added, so the refund total carries
                    // the opposite sign to the amounts stored on refund rows. The summary later
                    // subtracts this total from receipts.
                    dayAccountInfo.Cztk_Amount += (payAmount * -1);
                    dayAccountInfo.Cztk_Count++;
                }

                //支付明细处理
                DayAccountItemInfo matchingItem = dayAccountInfo.Items.Find(delegate(DayAccountItemInfo arg)
                {
                    // Top-up detail items are keyed by payment code plus the CZSK business type. A
                    // code used by a purchase, card sale or withdrawal therefore gets its own
                    // separate item.
                    return arg.PayType_Code == payTypeCode && arg.Biz_Type == ((int)DayAccountItemBizType.CZSK).ToString("d");
                });
                if (matchingItem == null)
                {
                    // The first row for a payment code creates the item with that row's amount as
                    // stored, and later rows add to it.
                    DayAccountItemInfo dayAccountItemInfo = new DayAccountItemInfo();
                    dayAccountItemInfo.PayType_Code = payTypeCode;
                    dayAccountItemInfo.PayType_Name = payTypeName;
                    // The detail item takes each row's amount as stored, refund rows included,
                    // while Cztk_Amount negates them. If a charge row holds 100.00 and a refund
                    // row is stored as -30.00, the cash item ends at 70.00 and Cztk_Amount at
                    // 30.00.
                    dayAccountItemInfo.Yj_Amount = payAmount;
                    dayAccountItemInfo.Biz_Type = ((int)DayAccountItemBizType.CZSK).ToString("d");
                    dayAccountInfo.Items.Add(dayAccountItemInfo);
                }
                else
                {
                    // Adding into the found element means this loop leaves at most one CZSK item
                    // per payment code.
                    matchingItem.Yj_Amount += payAmount;
                }
                // The donated amount is summed over every row, whatever its bill type.
                dayAccountInfo.Donate_Amount += donateAmount;
            }
            // The same filter text serves both ChargeMaster queries that follow: the payment rows
            // and the master rows.
            string paymentCondition1 = string.Format("Shop_Code='{0}' AND Operator_Code='{1}' AND Settle_Account_Flag='{2}'", SqlEscape(ShopCode), SqlEscape(EmployeeID), ((int)OperatorSettleAccountFlag.NotSettleAccount).ToString("d"));
            // Purchase amounts come from the payment rows, and a receipt paid with several methods
            // yields one row per method. Purchase counts therefore come from the master rows
            // further down, not from these rows.
            DataTable = BLLChargeMaster.GetPaymentDataList(paymentCondition1, "Charge_ID ASC");
            foreach (System.Data.DataRow row in DataTable.Rows)
            {
                // This source names the amount column PayAmount, without the underscore the other
                // tables use.
                decimal payAmount = Convert.ToDecimal(row["PayAmount"]);
                //账单类型
                string billType = row["Bill_Type"].ToString();
                string billStatus = row["Bill_Status"].ToString();
                //支付类型编码
                string payTypeCode = row["PayType_Code"].ToString();

                // Purchase receipt and refund amounts are summed here, but their counts are left
                // to the master-row loop.
                if (billType == ((int)BillType.NormalBill).ToString("d"))
                {
                    dayAccountInfo.Xfsk_Amount += payAmount;
                }
                if (billType == ((int)BillType.CXBill).ToString("d"))
                {
                    // Negated in the same way as the top-up refunds, so xfhj in BuildResult is
                    // receipts minus this negated figure.
                    dayAccountInfo.Xftk_Amount += (payAmount * -1);
                }
                //支付明细处理
                DayAccountItemInfo matchingItem = dayAccountInfo.Items.Find(delegate(DayAccountItemInfo arg)
                {
                    // Keyed by code and XFSK, so purchase detail stays apart from top-up and
                    // card-sale detail for the same code.
                    return arg.PayType_Code == payTypeCode && arg.Biz_Type == ((int)DayAccountItemBizType.XFSK).ToString("d");
                });
                if (matchingItem == null)
                {
                    DayAccountItemInfo dayAccountItemInfo = new DayAccountItemInfo();
                    dayAccountItemInfo.PayType_Code = payTypeCode;
                    // Payment rows carry no method name here, so purchase items keep an empty
                    // name. Output looks items up by code only, so the name is not needed
                    // downstream.
                    dayAccountItemInfo.PayType_Name = "";
                    dayAccountItemInfo.Yj_Amount = payAmount;
                    dayAccountItemInfo.Biz_Type = ((int)DayAccountItemBizType.XFSK).ToString("d");
                    dayAccountInfo.Items.Add(dayAccountItemInfo);
                }
                else
                {
                    // Several payment rows of one receipt under the same code all add into this
                    // single item.
                    matchingItem.Yj_Amount += payAmount;
                }
            }
            // Master rows give one row per receipt. They supply the receipt and refund counts plus
            // the discount and points totals, without touching the payment-method detail.
            DataTable = BLLChargeMaster.GetDataList(paymentCondition1, "Charge_ID ASC");
            // One row per receipt master, and each row adds at most one to a count.
            foreach (System.Data.DataRow row in DataTable.Rows)
            {
                //账单类型
                string billType = row["Bill_Type"].ToString();
                string billStatus = row["Bill_Status"].ToString();
                // A null Discounts value fails conversion here and ends the request with "error".
                decimal discounts = Convert.ToDecimal(row["Discounts"]);
                // Conversion fails on a null or non-integer Cost_Points, and the whole request
                // then answers "error".
                int costPoints = Convert.ToInt32(row["Cost_Points"]);

                // Only receipt and refund master rows are counted. Rows of other bill types still
                // feed the discount and points sums below.
                if (billType == ((int)BillType.NormalBill).ToString("d"))
                {
                    dayAccountInfo.Xfsk_Count++;
                }
                if (billType == ((int)BillType.CXBill).ToString("d"))
                {
                    dayAccountInfo.Xftk_Count++;
                }

                dayAccountInfo.Discount_Amount += discounts;
                // Points are summed as integers over every master row and reach the output under
                // the cost_points key, apart from the Point payment-method total.
                dayAccountInfo.Cost_Points += costPoints;
            }
            string paymentCondition3 = string.Format("Shop_Code='{0}' AND Operator_Code='{1}' AND Settle_Account_Flag='{2}'", SqlEscape(ShopCode), SqlEscape(EmployeeID), ((int)OperatorSettleAccountFlag.NotSettleAccount).ToString("d"));
            // Prepaid card sales follow the same rules as wallet top-ups: net per-method detail,
            // plus separate positive receipt and negated refund totals.
            DataTable = BLLPointCardCharge.GetDataList(paymentCondition3, "RID ASC");
            // Card sale rows follow the same RID order and first-row-name rule as the top-up rows.
            foreach (System.Data.DataRow row in DataTable.Rows)
            {
                // A null amount here also fails conversion and turns the whole reply into "error".
                decimal payAmount = Convert.ToDecimal(row["Pay_Amount"]);
                //账单类型
                string billType = row["Bill_Type"].ToString();
                string billStatus = row["Bill_Status"].ToString();
                //支付类型编码
                string payTypeCode = row["PayType_Code"].ToString();
                //支付类型名称
                string payTypeName = row["PayType_Name"].ToString();

                if (billType == ((int)BillType.NormalBill).ToString("d"))
                {
                    dayAccountInfo.Jckxssk_Amount += payAmount;
                    dayAccountInfo.Jckxssk_Count++;
                }
                if (billType == ((int)BillType.CXBill).ToString("d"))
                {
                    dayAccountInfo.Jckxstk_Amount += (payAmount * -1);
                    dayAccountInfo.Jckxstk_Count++;
                }
                //支付明细处理
                DayAccountItemInfo matchingItem = dayAccountInfo.Items.Find(delegate(DayAccountItemInfo arg)
                {
                    // Card-sale items use the JCKXSSK business type, so one payment code can hold
                    // separate items for top-ups, purchases, card sales and withdrawals.
                    return arg.PayType_Code == payTypeCode && arg.Biz_Type == ((int)DayAccountItemBizType.JCKXSSK).ToString("d");
                });
                if (matchingItem == null)
                {
                    DayAccountItemInfo dayAccountItemInfo = new DayAccountItemInfo();
                    dayAccountItemInfo.PayType_Code = payTypeCode;
                    dayAccountItemInfo.PayType_Name = payTypeName;
                    dayAccountItemInfo.Yj_Amount = payAmount;
                    dayAccountItemInfo.Biz_Type = ((int)DayAccountItemBizType.JCKXSSK).ToString("d");
                    dayAccountInfo.Items.Add(dayAccountItemInfo);
                }
                else
                {
                    matchingItem.Yj_Amount += payAmount;
                }
            }
            string paymentCondition4 = string.Format("Shop_Code='{0}' AND Operator_Code='{1}' AND Settle_Account_Flag='{2}'", SqlEscape(ShopCode), SqlEscape(EmployeeID), ((int)OperatorSettleAccountFlag.NotSettleAccount).ToString("d"));
            // Withdrawal rows use the same filter and RID order as the other sources.
            DataTable = BLLWalletWithdraw.GetDataList(paymentCondition4, "RID ASC");
            foreach (System.Data.DataRow row in DataTable.Rows)
            {
                // Withdrawals have no bill type. Every row adds to the withdrawal total and count,
                // and its detail item is kept apart from the others by the Tx business type.
                decimal withdrawAmount = Convert.ToDecimal(row["Withdraw_Amount"]);

                // The withdrawal detail is keyed by the code on the withdrawal row, and
                // BuildResult subtracts it from the matching per-method total.
                string payTypeCode = row["PayType_Code"].ToString();
                string payTypeName = row["PayType_Name"].ToString();

                // Withdrawal amounts are added as stored, with no negation, so txhj shows their
                // plain sum.
                dayAccountInfo.Tx_Amount += withdrawAmount;
                dayAccountInfo.Tx_Count ++;

                //支付明细处理
                DayAccountItemInfo matchingItem = dayAccountInfo.Items.Find(delegate(DayAccountItemInfo arg)
                {
                    return arg.PayType_Code == payTypeCode && arg.Biz_Type == ((int)DayAccountItemBizType.Tx).ToString("d");
                });
                if (matchingItem == null)
                {
                    DayAccountItemInfo dayAccountItemInfo = new DayAccountItemInfo();
                    dayAccountItemInfo.PayType_Code = payTypeCode;
                    dayAccountItemInfo.PayType_Name = payTypeName;
                    dayAccountItemInfo.Yj_Amount = withdrawAmount;
                    dayAccountItemInfo.Biz_Type = ((int)DayAccountItemBizType.Tx).ToString("d");
                    dayAccountInfo.Items.Add(dayAccountItemInfo);
                }
                else
                {
                    matchingItem.Yj_Amount += withdrawAmount;
                }
            }
            // The overall receipt and refund totals combine top-ups, purchases and prepaid card
            // sales. Withdrawals appear in neither.
            dayAccountInfo.Charge_Amount = dayAccountInfo.Czsk_Amount + dayAccountInfo.Xfsk_Amount + dayAccountInfo.Jckxssk_Amount;
            // Each part is the negated refund figure from its own section, so Refund_Amount
            // follows the same sign rule.
            dayAccountInfo.Refund_Amount = dayAccountInfo.Cztk_Amount + dayAccountInfo.Xftk_Amount + dayAccountInfo.Jckxstk_Amount;
            // Folds the detail items into one total per payment method, subtracting withdrawal
            // items and adding all others. Example: cash top-ups of 100, cash purchases of 50 and
            // a cash withdrawal of 30 give Yj_Cash = 120. Wallet and credit-account codes have no
            // total here, and codes outside the listed types are ignored.
            foreach (DayAccountItemInfo item in dayAccountInfo.Items)
            {
                // Withdrawal items are tested first, so a code under the Tx type lowers its Yj_
                // total, while the same code under any other business type raises it.
                if (item.Biz_Type == ((int)DayAccountItemBizType.Tx).ToString("d"))
                {
                    if (item.PayType_Code == ((int)PayType.Cash).ToString("d"))
                    {
                        // For example, a cash withdrawal item of 30.00 with no cash receipts
                        // leaves Yj_Cash at -30.00.
                        dayAccountInfo.Yj_Cash -= item.Yj_Amount;
                    }
                    else if (item.PayType_Code == ((int)PayType.MasterCard).ToString("d"))
                    {
                        dayAccountInfo.Yj_MasterCard -= item.Yj_Amount;
                    }
                    else if (item.PayType_Code == ((int)PayType.DebitCard).ToString("d"))
                    {
                        dayAccountInfo.Yj_DebitCard -= item.Yj_Amount;
                    }
                    else if (item.PayType_Code == ((int)PayType.Zhifubao).ToString("d"))
                    {
                        dayAccountInfo.Yj_Zhifubao -= item.Yj_Amount;
                    }
                    else if (item.PayType_Code == ((int)PayType.Weixin).ToString("d"))
                    {
                        dayAccountInfo.Yj_Weixin -= item.Yj_Amount;
                    }
                    else if (item.PayType_Code == ((int)PayType.PointCard).ToString("d"))
                    {
                        dayAccountInfo.Yj_PointCard -= item.Yj_Amount;
                    }
                    else if (item.PayType_Code == ((int)PayType.Voucher).ToString("d"))
                    {
                        dayAccountInfo.Yj_Voucher -= item.Yj_Amount;
                    }
                    else if (item.PayType_Code == ((int)PayType.Point).ToString("d"))
                    {
                        dayAccountInfo.Yj_Point -= item.Yj_Amount;
                    }
                }
                else
                {
                    // Top-up, purchase and card-sale items all add here, so Yj_Cash is the net
                    // cash across those three sections.
                    if (item.PayType_Code == ((int)PayType.Cash).ToString("d"))
                    {
                        dayAccountInfo.Yj_Cash += item.Yj_Amount;
                    }
                    else if ((item.PayType_Code == ((int)PayType.MasterCard).ToString("d")))
                    {
                        dayAccountInfo.Yj_MasterCard += item.Yj_Amount;
                    }
                    else if (item.PayType_Code == ((int)PayType.DebitCard).ToString("d"))
                    {
                        dayAccountInfo.Yj_DebitCard += item.Yj_Amount;
                    }
                    else if (item.PayType_Code == ((int)PayType.Zhifubao).ToString("d"))
                    {
                        dayAccountInfo.Yj_Zhifubao += item.Yj_Amount;
                    }
                    else if (item.PayType_Code == ((int)PayType.Weixin).ToString("d"))
                    {
                        dayAccountInfo.Yj_Weixin += item.Yj_Amount;
                    }
                    else if (item.PayType_Code == ((int)PayType.PointCard).ToString("d"))
                    {
                        dayAccountInfo.Yj_PointCard += item.Yj_Amount;
                    }
                    else if (item.PayType_Code == ((int)PayType.Voucher).ToString("d"))
                    {
                        dayAccountInfo.Yj_Voucher += item.Yj_Amount;
                    }
                    else if (item.PayType_Code == ((int)PayType.Point).ToString("d"))
                    {
                        dayAccountInfo.Yj_Point += item.Yj_Amount;
                    }
                }
            }

            // Passes the field LoadData has just filled. BuildResult reads only from its argument.
            return this.BuildResult(this.dayAccountInfo);
        }

        /// <summary>
        /// Formats every figure as text and serializes the set as a flat JSON object of string
        /// values. Money is written with two decimals, and counts and points as integers.
        /// </summary>
        private string BuildResult(DayAccountInfo dayAccountInfo){
            // Every money value uses the "F2" format, so 5 becomes "5.00" and -3.456 becomes
            // "-3.46".
            string czzshj = dayAccountInfo.Donate_Amount.ToString("F2");
            string xfyhhj = dayAccountInfo.Discount_Amount.ToString("F2");
            // Receipts minus the negated refund total. Example: receipts 500.00 and a refund total
            // of -80.00 give 580.00.
            string czhj = (dayAccountInfo.Czsk_Amount - dayAccountInfo.Cztk_Amount).ToString("F2");
            string czsk = dayAccountInfo.Czsk_Amount.ToString("F2");
            string cztk = dayAccountInfo.Cztk_Amount.ToString("F2");
            string czskbs = dayAccountInfo.Czsk_Count.ToString();
            string cztkbs = dayAccountInfo.Cztk_Count.ToString();
            // Uses the same netting as czhj: purchase receipts minus the negated purchase refund
            // total.
            string xfhj = (dayAccountInfo.Xfsk_Amount - dayAccountInfo.Xftk_Amount).ToString("F2");
            string xfsk = dayAccountInfo.Xfsk_Amount.ToString("F2");
            string xftk = dayAccountInfo.Xftk_Amount.ToString("F2");
            string xfskbs = dayAccountInfo.Xfsk_Count.ToString();
            string xftkbs = dayAccountInfo.Xftk_Count.ToString();
            // Card sale receipts minus the negated card refund total, netted like the other two
            // sections.
            string jckhj = (dayAccountInfo.Jckxssk_Amount - dayAccountInfo.Jckxstk_Amount).ToString("F2");
            string jcksk = dayAccountInfo.Jckxssk_Amount.ToString("F2");
            string jcktk = dayAccountInfo.Jckxstk_Amount.ToString("F2");
            string jckskbs = dayAccountInfo.Jckxssk_Count.ToString();
            string jcktkbs = dayAccountInfo.Jckxstk_Count.ToString();
            // Withdrawals are shown as their plain sum, with no netting.
            string txhj = dayAccountInfo.Tx_Amount.ToString("F2");
            string txbs = dayAccountInfo.Tx_Count.ToString();
            //充值明细
            string cz_cash = Get_Cz_MX(((int)PayType.Cash).ToString("d"), dayAccountInfo);
            string cz_mastercard = Get_Cz_MX(((int)PayType.MasterCard).ToString("d"), dayAccountInfo);
            string cz_debitcard = Get_Cz_MX(((int)PayType.DebitCard).ToString("d"), dayAccountInfo);
            string cz_zhifubao = Get_Cz_MX(((int)PayType.Zhifubao).ToString("d"), dayAccountInfo);
            string cz_weixin = Get_Cz_MX(((int)PayType.Weixin).ToString("d"), dayAccountInfo);
            // Wallet and credit-account codes get detail lookups here even though the Yj_ fold in
            // LoadData skips them. A code with no item still yields "0.00".
            string cz_wallet = Get_Cz_MX(((int)PayType.Wallet).ToString("d"), dayAccountInfo);
            string cz_qianfeijizhang = Get_Cz_MX(((int)PayType.Qianfeijizhang).ToString("d"), dayAccountInfo);
            string cz_jck = Get_Cz_MX(((int)PayType.PointCard).ToString("d"), dayAccountInfo);
            string cz_voucher = Get_Cz_MX(((int)PayType.Voucher).ToString("d"), dayAccountInfo);
            //消费明细
            string xf_cash = Get_Xf_MX(((int)PayType.Cash).ToString("d"), dayAccountInfo);
            string xf_mastercard = Get_Xf_MX(((int)PayType.MasterCard).ToString("d"), dayAccountInfo);
            string xf_debitcard = Get_Xf_MX(((int)PayType.DebitCard).ToString("d"), dayAccountInfo);
            string xf_zhifubao = Get_Xf_MX(((int)PayType.Zhifubao).ToString("d"), dayAccountInfo);
            string xf_weixin = Get_Xf_MX(((int)PayType.Weixin).ToString("d"), dayAccountInfo);
            string xf_wallet = Get_Xf_MX(((int)PayType.Wallet).ToString("d"), dayAccountInfo);
            string xf_qianfeijizhang = Get_Xf_MX(((int)PayType.Qianfeijizhang).ToString("d"), dayAccountInfo);
            string xf_jck = Get_Xf_MX(((int)PayType.PointCard).ToString("d"), dayAccountInfo);
            string xf_voucher = Get_Xf_MX(((int)PayType.Voucher).ToString("d"), dayAccountInfo);
            // Only the purchase section is asked for the Point code, and its value alone feeds
            // hj_point.
            string xf_point = Get_Xf_MX(((int)PayType.Point).ToString("d"), dayAccountInfo);
            //季充卡消费明细
            string jck_cash = Get_Jck_MX(((int)PayType.Cash).ToString("d"), dayAccountInfo);
            string jck_mastercard = Get_Jck_MX(((int)PayType.MasterCard).ToString("d"), dayAccountInfo);
            string jck_debitcard = Get_Jck_MX(((int)PayType.DebitCard).ToString("d"), dayAccountInfo);
            string jck_zhifubao = Get_Jck_MX(((int)PayType.Zhifubao).ToString("d"), dayAccountInfo);
            string jck_weixin = Get_Jck_MX(((int)PayType.Weixin).ToString("d"), dayAccountInfo);
            string jck_wallet = Get_Jck_MX(((int)PayType.Wallet).ToString("d"), dayAccountInfo);
            string jck_qianfeijizhang = Get_Jck_MX(((int)PayType.Qianfeijizhang).ToString("d"), dayAccountInfo);
            string jck_jck = Get_Jck_MX(((int)PayType.PointCard).ToString("d"), dayAccountInfo);
            string jck_voucher = Get_Jck_MX(((int)PayType.Voucher).ToString("d"), dayAccountInfo);
            //提现明细
            string tx_cash = Get_Tx_MX(((int)PayType.Cash).ToString("d"), dayAccountInfo);
            string tx_mastercard = Get_Tx_MX(((int)PayType.MasterCard).ToString("d"), dayAccountInfo);
            string tx_debitcard = Get_Tx_MX(((int)PayType.DebitCard).ToString("d"), dayAccountInfo);
            string tx_zhifubao = Get_Tx_MX(((int)PayType.Zhifubao).ToString("d"), dayAccountInfo);
            string tx_weixin = Get_Tx_MX(((int)PayType.Weixin).ToString("d"), dayAccountInfo);
            string tx_wallet = Get_Tx_MX(((int)PayType.Wallet).ToString("d"), dayAccountInfo);
            string tx_qianfeijizhang = Get_Tx_MX(((int)PayType.Qianfeijizhang).ToString("d"), dayAccountInfo);
            string tx_jck = Get_Tx_MX(((int)PayType.PointCard).ToString("d"), dayAccountInfo);
            string tx_voucher = Get_Tx_MX(((int)PayType.Voucher).ToString("d"), dayAccountInfo);
            //合计情况
            string hj_cash = (decimal.Parse(cz_cash) + decimal.Parse(xf_cash) + decimal.Parse(jck_cash) - decimal.Parse(tx_cash)).ToString("F2");
            // Starts empty, and one of the two branches below always replaces it.
            string hj_cash_dx = "";
            // The word conversion is given only a non-negative amount. A negative cash total is
            // converted from its absolute value and prefixed with 负, e.g. -12.50 is written as 负
            // followed by the words for 12.50.
            if (decimal.Parse(hj_cash) >= 0)
            {
                // hj_cash is already two-decimal text, so it goes to the converter unchanged.
                hj_cash_dx = new MoneyHelper().MoneyToChinese(hj_cash);
            }
            else
            {
                hj_cash_dx = "负" + new MoneyHelper().MoneyToChinese(Math.Abs(decimal.Parse(hj_cash)).ToString("F2"));
            }
            // Every method uses the same formula: the three receipt sections are added and
            // withdrawals subtracted, each formatted to two decimals.
            string hj_mastercard = (decimal.Parse(cz_mastercard) + decimal.Parse(xf_mastercard) + decimal.Parse(jck_mastercard) - decimal.Parse(tx_mastercard)).ToString("F2");
            string hj_debitcard = (decimal.Parse(cz_debitcard) + decimal.Parse(xf_debitcard) + decimal.Parse(jck_debitcard) - decimal.Parse(tx_debitcard)).ToString("F2");
            string hj_zhifubao = (decimal.Parse(cz_zhifubao) + decimal.Parse(xf_zhifubao) + decimal.Parse(jck_zhifubao) - decimal.Parse(tx_zhifubao)).ToString("F2");
            string hj_weixin = (decimal.Parse(cz_weixin) + decimal.Parse(xf_weixin) + decimal.Parse(jck_weixin) - decimal.Parse(tx_weixin)).ToString("F2");
            string hj_wallet = (decimal.Parse(cz_wallet) + decimal.Parse(xf_wallet) + decimal.Parse(jck_wallet) - decimal.Parse(tx_wallet)).ToString("F2");
            string hj_qianfeijizhang = (decimal.Parse(cz_qianfeijizhang) + decimal.Parse(xf_qianfeijizhang) + decimal.Parse(jck_qianfeijizhang) - decimal.Parse(tx_qianfeijizhang)).ToString("F2");
            string hj_jck = (decimal.Parse(cz_jck) + decimal.Parse(xf_jck) + decimal.Parse(jck_jck) - decimal.Parse(tx_jck)).ToString("F2");
            string hj_voucher = (decimal.Parse(cz_voucher) + decimal.Parse(xf_voucher) + decimal.Parse(jck_voucher) - decimal.Parse(tx_voucher)).ToString("F2");
            // Points appear only as a purchase payment method, so their total is the purchase
            // detail alone.
            string hj_point = decimal.Parse(xf_point).ToString("F2");
            //返回JSON字符串
            Dictionary<string, string> resultDic = new Dictionary<string, string>();
            // Dictionary.Add throws on a repeated key, so each key name must stay unique. Such a
            // throw would reach the catch in Page_Load and give "error".
            resultDic.Add("czzshj", czzshj);
            resultDic.Add("xfyhhj", xfyhhj);
            resultDic.Add("czhj", czhj);
            resultDic.Add("czsk", czsk);
            resultDic.Add("cztk", cztk);
            resultDic.Add("czskbs", czskbs);
            resultDic.Add("cztkbs", cztkbs);
            resultDic.Add("xfhj", xfhj);
            resultDic.Add("xfsk", xfsk);
            resultDic.Add("xftk", xftk);
            resultDic.Add("xfskbs", xfskbs);
            resultDic.Add("xftkbs", xftkbs);
            resultDic.Add("jckhj", jckhj);
            resultDic.Add("jcksk", jcksk);
            resultDic.Add("jcktk", jcktk);
            resultDic.Add("jckskbs", jckskbs);
            resultDic.Add("jcktkbs", jcktkbs);
            resultDic.Add("txhj", txhj);
            resultDic.Add("txbs", txbs);
            resultDic.Add("cz_cash", cz_cash);
            resultDic.Add("cz_mastercard", cz_mastercard);
            resultDic.Add("cz_debitcard", cz_debitcard);
            resultDic.Add("cz_zhifubao", cz_zhifubao);
            resultDic.Add("cz_weixin", cz_weixin);
            resultDic.Add("cz_wallet", cz_wallet);
            resultDic.Add("cz_qianfeijizhang", cz_qianfeijizhang);
            resultDic.Add("cz_jck", cz_jck);
            resultDic.Add("cz_voucher", cz_voucher);
            resultDic.Add("xf_cash", xf_cash);
            resultDic.Add("xf_mastercard", xf_mastercard);
            resultDic.Add("xf_debitcard", xf_debitcard);
            resultDic.Add("xf_zhifubao", xf_zhifubao);
            resultDic.Add("xf_weixin", xf_weixin);
            resultDic.Add("xf_wallet", xf_wallet);
            resultDic.Add("xf_qianfeijizhang", xf_qianfeijizhang);
            resultDic.Add("xf_jck", xf_jck);
            resultDic.Add("xf_voucher", xf_voucher);
            resultDic.Add("jck_cash", jck_cash);
            resultDic.Add("jck_mastercard", jck_mastercard);
            resultDic.Add("jck_debitcard", jck_debitcard);
            resultDic.Add("jck_zhifubao", jck_zhifubao);
            resultDic.Add("jck_weixin", jck_weixin);
            resultDic.Add("jck_wallet", jck_wallet);
            resultDic.Add("jck_qianfeijizhang", jck_qianfeijizhang);
            resultDic.Add("jck_jck", jck_jck);
            resultDic.Add("jck_voucher", jck_voucher);
            resultDic.Add("tx_cash", tx_cash);
            resultDic.Add("tx_mastercard", tx_mastercard);
            resultDic.Add("tx_debitcard", tx_debitcard);
            resultDic.Add("tx_zhifubao", tx_zhifubao);
            resultDic.Add("tx_weixin", tx_weixin);
            resultDic.Add("tx_wallet", tx_wallet);
            resultDic.Add("tx_qianfeijizhang", tx_qianfeijizhang);
            resultDic.Add("tx_jck", tx_jck);
            resultDic.Add("tx_voucher", tx_voucher);
            resultDic.Add("hj_cash", hj_cash);
            resultDic.Add("hj_cash_dx", hj_cash_dx);
            resultDic.Add("hj_mastercard", hj_mastercard);
            resultDic.Add("hj_debitcard", hj_debitcard);
            resultDic.Add("hj_zhifubao", hj_zhifubao);
            resultDic.Add("hj_weixin", hj_weixin);
            resultDic.Add("hj_wallet", hj_wallet);
            resultDic.Add("hj_qianfeijizhang", hj_qianfeijizhang);
            resultDic.Add("hj_jck", hj_jck);
            resultDic.Add("hj_voucher", hj_voucher);
            resultDic.Add("hj_point", hj_point);
            // Cost_Points is written as a plain integer, unlike the two-decimal money values.
            resultDic.Add("cost_points", dayAccountInfo.Cost_Points.ToString());

            // Collects one "key":"value" pair per dictionary entry, and these are then joined with
            // commas.
            List<string> list = new List<string>();
            // Values are wrapped in quotes without escaping. That holds only while every value is
            // a number, a count, or the Chinese amount text without quotes or backslashes.
            foreach (string key in resultDic.Keys)
            {
                string value = "";
                // The key comes from the dictionary's own key set, so this lookup always succeeds.
                if (!resultDic.TryGetValue(key, out value))
                {
                    throw new Exception("没有找到" + key + "的值！");
                }
                // Keys are quoted as they are. They are fixed ASCII names, so they need no
                // escaping.
                string itemKey = "\"" + key + "\"";
                string itemValue = "\"" + value + "\"";
                list.Add(itemKey + ":" + itemValue);
            }
            // The pairs are joined with commas and no whitespace inside the braces.
            string[] items = list.ToArray();
            // Produces a single object such as {"czzshj":"0.00","xfyhhj":"0.00",...}, with every
            // value as a JSON string.
            return "{" + string.Join(",", items) + "}";
        }

        /// <summary>
        /// 获得充值明细
        /// </summary>
        /// <param name="payTypeCode">支付类型编码</param>
        /// <param name="dayAccountInfo">日记账信息</param>
        /// <returns></returns>
        private string Get_Cz_MX(string payTypeCode, DayAccountInfo dayAccountInfo)
        {
            // Returns the top-up total for this code from the CZSK item, formatted to two
            // decimals, or "0.00" when LoadData saw no such row. Callers parse the result back, so
            // it must stay plain numeric text.
            DayAccountItemInfo matchingItem = dayAccountInfo.Items.Find(delegate(DayAccountItemInfo arg)
            {
                return arg.PayType_Code == payTypeCode && arg.Biz_Type == ((int)DayAccountItemBizType.CZSK).ToString("d");
            });
            if (matchingItem == null)
            {
                return "0.00";
            }
            else
            {
                return matchingItem.Yj_Amount.ToString("F2");
            }
        }

        /// <summary>
        /// 获得消费明细
        /// </summary>
        /// <param name="payTypeCode">支付类型编码</param>
        /// <param name="dayAccountInfo">日记账信息</param>
        /// <returns></returns>
        private string Get_Xf_MX(string payTypeCode, DayAccountInfo dayAccountInfo)
        {
            // Same lookup for XFSK purchase items. It also serves the Point code, whose amount
            // becomes hj_point.
            DayAccountItemInfo matchingItem = dayAccountInfo.Items.Find(delegate(DayAccountItemInfo arg)
            {
                return arg.PayType_Code == payTypeCode && arg.Biz_Type == ((int)DayAccountItemBizType.XFSK).ToString("d");
            });
            if (matchingItem == null)
            {
                return "0.00";
            }
            else
            {
                return matchingItem.Yj_Amount.ToString("F2");
            }
        }


        /// <summary>
        /// 获得季充卡消费明细
        /// </summary>
        /// <param name="payTypeCode">支付类型编码</param>
        /// <param name="dayAccountInfo">日记账信息</param>
        /// <returns></returns>
        private string Get_Jck_MX(string payTypeCode, DayAccountInfo dayAccountInfo)
        {
            // Same lookup for JCKXSSK card-sale items. A code with no card sales reads as "0.00".
            DayAccountItemInfo matchingItem = dayAccountInfo.Items.Find(delegate(DayAccountItemInfo arg)
            {
                return arg.PayType_Code == payTypeCode && arg.Biz_Type == ((int)DayAccountItemBizType.JCKXSSK).ToString("d");
            });
            if (matchingItem == null)
            {
                return "0.00";
            }
            else
            {
                return matchingItem.Yj_Amount.ToString("F2");
            }
        }

        /// <summary>
        /// 获得提现明细
        /// </summary>
        /// <param name="payTypeCode">支付类型编码</param>
        /// <param name="dayAccountInfo">日记账信息</param>
        /// <returns></returns>
        private string Get_Tx_MX(string payTypeCode, DayAccountInfo dayAccountInfo)
        {
            // Same lookup for Tx withdrawal items, whose amounts the callers subtract from each
            // per-method total.
            DayAccountItemInfo matchingItem = dayAccountInfo.Items.Find(delegate(DayAccountItemInfo arg)
            {
                return arg.PayType_Code == payTypeCode && arg.Biz_Type == ((int)DayAccountItemBizType.Tx).ToString("d");
            });
            if (matchingItem == null)
            {
                return "0.00";
            }
            else
            {
                return matchingItem.Yj_Amount.ToString("F2");
            }
        }
    }
}
