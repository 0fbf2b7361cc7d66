/*
 * Builds the unsettled takings summary for one shop and one operator and writes it as a flat JSON
 * object whose values are all strings. Page_Load calls LoadData, which queries four sources with
 * the same shop, operator and not-yet-settled filter: wallet top-ups, consumption payments and
 * charges, point-card sales, and withdrawals. Each row adds to the totals and counts on a shared
 * DayAccountInfo, and to one item per pay type and business type in its Items list. BuildResult
 * then reads those items through the four Get_*_MX helpers, combines them into per-method net
 * figures and serializes everything. If any exception is thrown while loading or formatting, the
 * reply is the plain text "error" instead.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using PRINENOR.Utils;

using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core;
using PRINENOR.Modules.Membershop.Core.Business.Charge;
using PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment;
using PRINENOR.Modules.Membershop.Core.Models.DayAccount;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Membershop.Core.Enums.Transaction;
using PRINENOR.Modules.Membershop.Core.Business.PointCard;
using PRINENOR.Modules.Membershop.Core.Business.Consume;


namespace PRINENOR.Modules.Membershop.consume
{
    //设备上的交款操作时，通过该页获取信息，包括
    //支付方式明细(分方式统计支付金额求和)
    //储值明细(储值次数统计，储值总金额统计) 
    //消费明细(消费次数统计，消费总金额统计)
    //统计出对应明细，然后组织成json串输出
    public class get_dayaccount_statdata : BasePage_Edit
    {
        /// <summary>
        /// Running totals for one request. LoadData replaces this with a new instance before
        /// summing, so a repeated call on the same page object starts again from zero.
        /// </summary>
        protected DayAccountInfo dayAccountInfo = new DayAccountInfo();

        /// <summary>
        /// Replies with either the JSON built by LoadData or, if any step of loading or formatting
        /// throws, the literal text error. Response.End in the catch stops the request there, so
        /// the empty result below is not written after the error text.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            string result = string.Empty;
            try
            {
                // LoadData also calls BuildResult, so formatting failures end up in the same catch
                // as query failures.
                result = LoadData();
            }
            catch (Exception ex)
            {
                Response.Write("error");
                Response.End();
            }

            // The success write and End sit outside the try, so the request end they trigger is
            // not caught and turned into an error reply.
            Response.Write(result);
            Response.End();
        }

        /// <summary>
        /// Doubles each single quote so that a value can sit inside a quoted SQL literal in the
        /// filter strings below. For example, ab'c becomes ab''c. It does nothing else, so the
        /// result must always be placed between single quotes.
        /// </summary>
        private static string SqlEscape(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }

        //加载初始化数据
        private string LoadData()
        {
           // Reset so that totals from an earlier call on this page object cannot leak into this
           // summary.
           dayAccountInfo = new DayAccountInfo();

           //shop_code及员工EmployeeID需要传入
           
            PRINENOR.Modules.Membershop.Core.Business.Charge.WalletCharge walletChargeBiz = new PRINENOR.Modules.Membershop.Core.Business.Charge.WalletCharge();
            // One business object per data source. Each GetDataList call below receives a filter
            // string and a sort string built in this method.
            WalletWithdraw walletWithdrawBiz = new WalletWithdraw();
            PointCardCharge pointCardChargeBiz = new PointCardCharge();
            ChargeMaster chargeMasterBiz = new ChargeMaster();

            #region 统计储值明细
            // This filter is shared by every section: same shop, same operator, and rows not yet
            // settled, with the flag compared as its numeric enum text from ToString("d"). Only
            // rows that match all three conditions feed the summary.
            DataTable walletCharges = walletChargeBiz.GetDataList("Shop_Code='" + SqlEscape(ShopCode) + "' AND Operator_Code='" + SqlEscape(EmployeeID) + "' AND Settle_Account_Flag='" + OperatorSettleAccountFlag.NotSettleAccount.ToString("d") + "'", "RID ASC");
            foreach (DataRow charge in walletCharges.Rows)
            {

                // Every wallet row, whatever its bill type, adds its raw Pay_Amount to the
                // per-method item below and its Donate_Amount to the gift total.
                decimal payAmount = Convert.ToDecimal(charge["Pay_Amount"]);
                decimal donate_amount = Convert.ToDecimal(charge["Donate_Amount"]);
                string billType = charge["Bill_Type"].ToString();
                string billStatus = charge["Bill_Status"].ToString();
                string payTypeCode = charge["PayType_Code"].ToString();
                string payTypeName = charge["PayType_Name"].ToString();

                // Normal bills count as takings: the amount and a count of one go to the Czsk
                // fields.
                if (billType == BillType.NormalBill.ToString("d"))
                {
                    dayAccountInfo.Czsk_Amount += payAmount;
                    dayAccountInfo.Czsk_Count += 1;
                }
                // A CX bill's amount is negated before it is added, so a row of -50 adds 50 to
                // Cztk_Amount. The per-method item below still receives the raw row value.
                if (billType == BillType.CXBill.ToString("d"))
                {
                    dayAccountInfo.Cztk_Amount += payAmount * -1;
                    dayAccountInfo.Cztk_Count += 1;
                }
                // Items hold one entry per pay type and business type. The first row for a pair
                // creates the entry and later rows add to it. For example, cash rows of 100 and 20
                // give one CZSK cash item with Yj_Amount 120.
                DayAccountItemInfo findItem = dayAccountInfo.Items.Find(arg => arg.PayType_Code == payTypeCode && arg.Biz_Type == DayAccountItemBizType.CZSK.ToString("d"));
                if (findItem == null)
                {
                    DayAccountItemInfo yjDayAccountItem = new DayAccountItemInfo();
                    yjDayAccountItem.PayType_Code = payTypeCode;
                    yjDayAccountItem.PayType_Name = payTypeName;
                    yjDayAccountItem.Yj_Amount = payAmount;
                    yjDayAccountItem.Biz_Type = DayAccountItemBizType.CZSK.ToString("d");
                    dayAccountInfo.Items.Add(yjDayAccountItem);
                }
                else
                {
                    findItem.Yj_Amount += payAmount;
                }

                // Summed over every wallet row, including CX bills.
                dayAccountInfo.Donate_Amount += donate_amount;
            }
            #endregion

            #region 统计消费明细
            // Same filter text as the wallet section, reused for both consumption queries that
            // follow.
            string where = "Shop_Code='" + SqlEscape(ShopCode) + "' AND Operator_Code='" + SqlEscape(EmployeeID) + "' AND Settle_Account_Flag='" + OperatorSettleAccountFlag.NotSettleAccount.ToString("d") + "'";
            {
                //本次消费支付项目列表
                DataTable paymentitems = chargeMasterBiz.GetPaymentDataList(where, "Charge_ID ASC");
                // Amounts and per-method items come from these payment rows. The counts come from
                // the charge rows read further down.
                foreach (DataRow charge in paymentitems.Rows)
                {
                    // This list names its amount column PayAmount, not Pay_Amount as in the other
                    // sources.
                    decimal payAmount = Convert.ToDecimal(charge["PayAmount"]);
                    string billType = charge["Bill_Type"].ToString();
                    string billStatus = charge["Bill_Status"].ToString();
                    string payTypeCode = charge["PayType_Code"].ToString();

                    // Normal payment rows add to Xfsk_Amount, and CX rows add their negated amount
                    // to Xftk_Amount. No count is taken here.
                    if (billType == BillType.NormalBill.ToString("d"))
                    {
                        dayAccountInfo.Xfsk_Amount += payAmount;
                    }
                    if (billType == BillType.CXBill.ToString("d"))
                    {
                        dayAccountInfo.Xftk_Amount += payAmount * -1;
                    }
                    // Consumption items get an empty PayType_Name because this loop never reads a
                    // name column. The Get_Xf_MX lookups match on code only.
                    DayAccountItemInfo findItem = dayAccountInfo.Items.Find(arg => arg.PayType_Code == payTypeCode && arg.Biz_Type == DayAccountItemBizType.XFSK.ToString("d"));

                    if (findItem == null)
                    {
                        DayAccountItemInfo yjDayAccountItem = new DayAccountItemInfo();
                        yjDayAccountItem.PayType_Code = payTypeCode;
                        yjDayAccountItem.PayType_Name = "";
                        yjDayAccountItem.Yj_Amount = payAmount;
                        yjDayAccountItem.Biz_Type = DayAccountItemBizType.XFSK.ToString("d");
                        dayAccountInfo.Items.Add(yjDayAccountItem);
                    }
                    else
                    {
                        findItem.Yj_Amount += payAmount;
                    }
                }

                // Counts, discounts and points come from this charge list. Each charge row adds
                // one to either the normal or the CX count.
                DataTable chargeitems = chargeMasterBiz.GetDataList(where, "Charge_ID ASC");
                foreach (DataRow charge in chargeitems.Rows)
                {
                    string billType = charge["Bill_Type"].ToString();
                    string billStatus = charge["Bill_Status"].ToString();
                    // Convert.ToDecimal and Convert.ToInt32 throw on DBNull, so a null Discounts
                    // or Cost_Points in any row makes the whole page reply error.
                    decimal discount = Convert.ToDecimal(charge["Discounts"]);
                    int costPoints =Convert.ToInt32(charge["Cost_Points"]);

                    if (billType == BillType.NormalBill.ToString("d"))
                    {
                        dayAccountInfo.Xfsk_Count += 1;
                    }
                    if (billType == BillType.CXBill.ToString("d"))
                    {
                        dayAccountInfo.Xftk_Count += 1;
                    }
                    // Discounts and points are summed over all charge rows, CX bills included.
                    dayAccountInfo.Discount_Amount += discount;
                    dayAccountInfo.Cost_Points += costPoints;
                }
                
            }
            #endregion

            #region 统计计次卡消费储值明细
            {
                // Point-card sales follow the wallet pattern, filed under JCKXSSK, but have no
                // gift amount.
                string unsettledCondition = "Shop_Code='" + SqlEscape(ShopCode) + "' AND Operator_Code='" + SqlEscape(EmployeeID) + "' AND Settle_Account_Flag='" + OperatorSettleAccountFlag.NotSettleAccount.ToString("d") + "'";
                DataTable pointCardCharges = pointCardChargeBiz.GetDataList(unsettledCondition, "RID ASC");
                foreach (DataRow charge in pointCardCharges.Rows)
                {

                    decimal payAmount = Convert.ToDecimal(charge["Pay_Amount"]);
                    string billType = charge["Bill_Type"].ToString();
                    string billStatus = charge["Bill_Status"].ToString();
                    string payTypeCode = charge["PayType_Code"].ToString();
                    string payTypeName = charge["PayType_Name"].ToString();

                    if (billType == BillType.NormalBill.ToString("d"))
                    {
                        dayAccountInfo.Jckxssk_Amount += payAmount;
                        dayAccountInfo.Jckxssk_Count += 1;
                    }
                    if (billType == BillType.CXBill.ToString("d"))
                    {
                        dayAccountInfo.Jckxstk_Amount += payAmount * -1;
                        dayAccountInfo.Jckxstk_Count += 1;
                    }
                    // Kept separate from the CZSK and XFSK entries for the same pay code, so each
                    // section's per-method figure stays apart.
                    DayAccountItemInfo findItem = dayAccountInfo.Items.Find(arg => arg.PayType_Code == payTypeCode && arg.Biz_Type == DayAccountItemBizType.JCKXSSK.ToString("d"));
                    if (findItem == null)
                    {
                        DayAccountItemInfo yjDayAccountItem = new DayAccountItemInfo();
                        yjDayAccountItem.PayType_Code = payTypeCode;
                        yjDayAccountItem.PayType_Name = payTypeName;
                        yjDayAccountItem.Yj_Amount = payAmount;
                        yjDayAccountItem.Biz_Type = DayAccountItemBizType.JCKXSSK.ToString("d");
                        dayAccountInfo.Items.Add(yjDayAccountItem);
                    }
                    else
                    {
                        findItem.Yj_Amount += payAmount;
                    }
                }
            }
            #endregion
            #region 统计提现数据
            {
                // Withdrawals have no bill-type split: every row adds to Tx_Amount and Tx_Count,
                // and to a Tx item per pay type.
                string unsettledCondition = "Shop_Code='" + SqlEscape(ShopCode) + "' AND Operator_Code='" + SqlEscape(EmployeeID) + "' AND Settle_Account_Flag='" + OperatorSettleAccountFlag.NotSettleAccount.ToString("d") + "'";
                DataTable withdrawItems = walletWithdrawBiz.GetDataList(unsettledCondition, "RID ASC");
                foreach (DataRow withDraw in withdrawItems.Rows)
                {
                    decimal withDrawAmount = Convert.ToDecimal(withDraw["Withdraw_Amount"]);
                    string payTypeCode = withDraw["PayType_Code"].ToString();
                    string payTypeName = withDraw["PayType_Name"].ToString();
                    dayAccountInfo.Tx_Amount += withDrawAmount;
                    dayAccountInfo.Tx_Count += 1;
                    // Tx items store the withdrawn amount unsigned; the subtraction happens later,
                    // in the totals loop and in the hj_ sums.
                    DayAccountItemInfo findItem = dayAccountInfo.Items.Find(arg => arg.PayType_Code == payTypeCode && arg.Biz_Type == DayAccountItemBizType.Tx.ToString("d"));
                    if (findItem == null)
                    {
                        DayAccountItemInfo yjDayAccountItem = new DayAccountItemInfo();
                        yjDayAccountItem.PayType_Code = payTypeCode;
                        yjDayAccountItem.PayType_Name = payTypeName;
                        yjDayAccountItem.Yj_Amount = withDrawAmount;
                        yjDayAccountItem.Biz_Type = DayAccountItemBizType.Tx.ToString("d");
                        dayAccountInfo.Items.Add(yjDayAccountItem);
                    }
                    else
                    {
                        findItem.Yj_Amount += withDrawAmount;
                    }
                }
                //设置储值数据
                dayAccountInfo.Charge_Amount = dayAccountInfo.Czsk_Amount + dayAccountInfo.Xfsk_Amount + dayAccountInfo.Jckxssk_Amount;
                // Mirrors the charge total above: the three refund sums are added, each already
                // made positive by negation. For example, Cztk 50, Xftk 10 and Jckxstk 0 give a
                // Refund_Amount of 60.
                dayAccountInfo.Refund_Amount = dayAccountInfo.Cztk_Amount + dayAccountInfo.Xftk_Amount + dayAccountInfo.Jckxstk_Amount;

            }
            // Folds every item into per-method totals: Tx items subtract and all others add. For
            // example, cash CZSK 100, XFSK 30 and Tx 20 leave Yj_Cash at 110. Codes listed in
            // neither chain, such as Wallet or Qianfeijizhang, change no total.
            foreach (var item in dayAccountInfo.Items)
            {
                // In both branches, the two Zhifubao codes merge into one total and the two Weixin
                // codes into another.
                if (item.Biz_Type == DayAccountItemBizType.Tx.ToString("d"))
                {
                    #region 计算提现汇总
                    //提现金额
                    if (item.PayType_Code == PayType.Cash.ToString("d"))
                    {
                        dayAccountInfo.Yj_Cash -= item.Yj_Amount;
                    }
                    else if (item.PayType_Code == PayType.MasterCard.ToString("d"))
                    {
                        dayAccountInfo.Yj_MasterCard -= item.Yj_Amount;
                    }
                    else if (item.PayType_Code == PayType.DebitCard.ToString("d"))
                    {
                        dayAccountInfo.Yj_DebitCard -= item.Yj_Amount;
                    }
                    else if (item.PayType_Code == PayType.Zhifubao_Offline.ToString("d") || item.PayType_Code == PayType.Zhifubao_F2FTM.ToString("d"))
                    {
                        dayAccountInfo.Yj_Zhifubao -= item.Yj_Amount;
                    }
                    else if (item.PayType_Code == PayType.Weixin_Offline.ToString("d") || item.PayType_Code == PayType.Weixin_MICROPAY.ToString("d"))
                    {
                        dayAccountInfo.Yj_Weixin -= item.Yj_Amount;
                    }
                    else if (item.PayType_Code == PayType.PointCard.ToString("d"))
                    {
                        dayAccountInfo.Yj_PointCard -= item.Yj_Amount;
                    }
                    else if (item.PayType_Code == PayType.Voucher.ToString("d"))
                    {
                        dayAccountInfo.Yj_Voucher -= item.Yj_Amount;
                    }
                    else if (item.PayType_Code == PayType.Point.ToString("d"))
                    {
                        dayAccountInfo.Yj_Point -= item.Yj_Amount;
                    }
                    #endregion
                }
                else
                {
                    #region 计算充值、消费、计次卡充值汇总
                    // Top-up, consumption and point-card items land in the same per-method totals,
                    // with no split by business type.
                    if (item.PayType_Code == PayType.Cash.ToString("d"))
                    {
                        dayAccountInfo.Yj_Cash += item.Yj_Amount;
                    }
                    else if (item.PayType_Code == PayType.MasterCard.ToString("d"))
                    {
                        dayAccountInfo.Yj_MasterCard += item.Yj_Amount;
                    }
                    else if (item.PayType_Code == PayType.DebitCard.ToString("d"))
                    {
                        dayAccountInfo.Yj_DebitCard += item.Yj_Amount;
                    }
                    else if (item.PayType_Code == PayType.Zhifubao_Offline.ToString("d") || item.PayType_Code == PayType.Zhifubao_F2FTM.ToString("d"))
                    {
                        dayAccountInfo.Yj_Zhifubao += item.Yj_Amount;
                    }
                    else if (item.PayType_Code == PayType.Weixin_Offline.ToString("d") || item.PayType_Code == PayType.Weixin_MICROPAY.ToString("d"))
                    {
                        dayAccountInfo.Yj_Weixin += item.Yj_Amount;
                    }
                    else if (item.PayType_Code == PayType.PointCard.ToString("d"))
                    {
                        dayAccountInfo.Yj_PointCard += item.Yj_Amount;
                    }
                    else if (item.PayType_Code == PayType.Voucher.ToString("d"))
                    {
                        dayAccountInfo.Yj_Voucher += item.Yj_Amount;
                    }
                    else if (item.PayType_Code == PayType.Point.ToString("d"))
                    {
                        dayAccountInfo.Yj_Point += item.Yj_Amount;
                    }
                    #endregion
                }
            }
            #endregion

            // The filled summary is formatted into the JSON reply here, still inside Page_Load's
            // try.
            return BuildResult(dayAccountInfo);

        }
        /// <summary>
        /// Turns the summary into string values: amounts with F2 format, counts as plain integers,
        /// and per-method figures read from Items through the Get_*_MX helpers. It then writes them
        /// as one JSON object in which every value is quoted.
        /// </summary>
        private string BuildResult(DayAccountInfo dayAccountInfo)
        {
            string czzshj = dayAccountInfo.Donate_Amount.ToString("F2");
            string xfyhhj = dayAccountInfo.Discount_Amount.ToString("F2");
            // Each net figure is takings minus refunds. For example, Czsk 500 and Cztk 50 give
            // "450.00".
            string czhj = (dayAccountInfo.Czsk_Amount - dayAccountInfo.Cztk_Amount).ToString("F2");
            string czsk = dayAccountInfo.Czsk_Amount.ToString("F2");
            string cztk = dayAccountInfo.Cztk_Amount.ToString("F2");
            // Counts are written without a decimal format, for example "3".
            string czskbs = dayAccountInfo.Czsk_Count.ToString();
            string cztkbs = dayAccountInfo.Cztk_Count.ToString();
            string xfhj = (dayAccountInfo.Xfsk_Amount - dayAccountInfo.Xftk_Amount).ToString("F2");
            string xfsk = dayAccountInfo.Xfsk_Amount.ToString("F2");
            string xftk = dayAccountInfo.Xftk_Amount.ToString("F2");
            string xfskbs = dayAccountInfo.Xfsk_Count.ToString();
            string xftkbs = dayAccountInfo.Xftk_Count.ToString();
            string jckhj = (dayAccountInfo.Jckxssk_Amount - dayAccountInfo.Jckxstk_Amount).ToString("F2");
            string jcksk = dayAccountInfo.Jckxssk_Amount.ToString("F2");
            string jcktk = dayAccountInfo.Jckxstk_Amount.ToString("F2");
            string jckskbs = dayAccountInfo.Jckxssk_Count.ToString();
            string jcktkbs = dayAccountInfo.Jckxstk_Count.ToString();
            string txhj = dayAccountInfo.Tx_Amount.ToString("F2");
            string txbs = dayAccountInfo.Tx_Count.ToString();
            // Per-method top-up amounts. A method with no CZSK item reads as "0.00".
            string cz_cash = Get_Cz_MX(PayType.Cash.ToString("d"), dayAccountInfo);
            string cz_mastercard = Get_Cz_MX(PayType.MasterCard.ToString("d"), dayAccountInfo);
            string cz_debitcard = Get_Cz_MX(PayType.DebitCard.ToString("d"), dayAccountInfo);
            // Zhifubao and Weixin merge two pay codes each by parsing the two F2 strings back to
            // decimal and adding them; for example, 12.30 and 7.70 give "20.00". F2 formatting and
            // decimal.Parse both follow the current culture, so the round trip holds while that
            // culture stays the same.
            string cz_zhifubao = (decimal.Parse(Get_Cz_MX(PayType.Zhifubao_Offline.ToString("d"), dayAccountInfo)) + decimal.Parse(Get_Cz_MX(PayType.Zhifubao_F2FTM.ToString("d"), dayAccountInfo))).ToString("F2");
            string cz_weixin = (decimal.Parse(Get_Cz_MX(PayType.Weixin_Offline.ToString("d"), dayAccountInfo)) + decimal.Parse(Get_Cz_MX(PayType.Weixin_MICROPAY.ToString("d"), dayAccountInfo))).ToString("F2");
            // Wallet and Qianfeijizhang columns are read only from Items; the Yj_ totals loop has
            // no branch for them.
            string cz_wallet = Get_Cz_MX(PayType.Wallet.ToString("d"), dayAccountInfo);
            string cz_qianfeijizhang = Get_Cz_MX(PayType.Qianfeijizhang.ToString("d"), dayAccountInfo);
            // The jck column reads PointCard items, which the totals loop above files under
            // Yj_PointCard.
            string cz_jck = Get_Cz_MX(PayType.PointCard.ToString("d"), dayAccountInfo);
            string cz_voucher = Get_Cz_MX(PayType.Voucher.ToString("d"), dayAccountInfo);
            string xf_cash = Get_Xf_MX(PayType.Cash.ToString("d"), dayAccountInfo);
            string xf_mastercard = Get_Xf_MX(PayType.MasterCard.ToString("d"), dayAccountInfo);
            string xf_debitcard = Get_Xf_MX(PayType.DebitCard.ToString("d"), dayAccountInfo);
            string xf_zhifubao = (decimal.Parse(Get_Xf_MX(PayType.Zhifubao_Offline.ToString("d"), dayAccountInfo)) + decimal.Parse(Get_Xf_MX(PayType.Zhifubao_F2FTM.ToString("d"), dayAccountInfo))).ToString("F2");
            string xf_weixin = (decimal.Parse(Get_Xf_MX(PayType.Weixin_Offline.ToString("d"), dayAccountInfo)) + decimal.Parse(Get_Xf_MX(PayType.Weixin_MICROPAY.ToString("d"), dayAccountInfo))).ToString("F2");
            string xf_wallet = Get_Xf_MX(PayType.Wallet.ToString("d"), dayAccountInfo);
            string xf_qianfeijizhang = Get_Xf_MX(PayType.Qianfeijizhang.ToString("d"), dayAccountInfo);
            string xf_jck = Get_Xf_MX(PayType.PointCard.ToString("d"), dayAccountInfo);
            string xf_voucher = Get_Xf_MX(PayType.Voucher.ToString("d"), dayAccountInfo);
            // Only the consumption section has a Point column; the other three sections do not
            // produce one.
            string xf_point = Get_Xf_MX(PayType.Point.ToString("d"), dayAccountInfo);
            string jck_cash = Get_Jck_MX(PayType.Cash.ToString("d"), dayAccountInfo);
            string jck_mastercard = Get_Jck_MX(PayType.MasterCard.ToString("d"), dayAccountInfo);
            string jck_debitcard = Get_Jck_MX(PayType.DebitCard.ToString("d"), dayAccountInfo);
            string jck_zhifubao = (decimal.Parse(Get_Jck_MX(PayType.Zhifubao_Offline.ToString("d"), dayAccountInfo)) + decimal.Parse(Get_Jck_MX(PayType.Zhifubao_F2FTM.ToString("d"), dayAccountInfo))).ToString("F2");
            string jck_weixin = (decimal.Parse(Get_Jck_MX(PayType.Weixin_Offline.ToString("d"), dayAccountInfo)) + decimal.Parse(Get_Jck_MX(PayType.Weixin_MICROPAY.ToString("d"), dayAccountInfo))).ToString("F2");
            string jck_wallet = Get_Jck_MX(PayType.Wallet.ToString("d"), dayAccountInfo);
            string jck_qianfeijizhang = Get_Jck_MX(PayType.Qianfeijizhang.ToString("d"), dayAccountInfo);
            string jck_jck = Get_Jck_MX(PayType.PointCard.ToString("d"), dayAccountInfo);
            string jck_voucher = Get_Jck_MX(PayType.Voucher.ToString("d"), dayAccountInfo);
            // Withdrawal columns, which are subtracted in the hj_ totals below.
            string tx_cash = Get_Tx_MX(PayType.Cash.ToString("d"), dayAccountInfo);
            string tx_mastercard = Get_Tx_MX(PayType.MasterCard.ToString("d"), dayAccountInfo);
            string tx_debitcard = Get_Tx_MX(PayType.DebitCard.ToString("d"), dayAccountInfo);
            string tx_zhifubao = (decimal.Parse(Get_Tx_MX(PayType.Zhifubao_Offline.ToString("d"), dayAccountInfo)) + decimal.Parse(Get_Tx_MX(PayType.Zhifubao_F2FTM.ToString("d"), dayAccountInfo))).ToString("F2");
            string tx_weixin = (decimal.Parse(Get_Tx_MX(PayType.Weixin_Offline.ToString("d"), dayAccountInfo)) + decimal.Parse(Get_Tx_MX(PayType.Weixin_MICROPAY.ToString("d"), dayAccountInfo))).ToString("F2");
            string tx_wallet = Get_Tx_MX(PayType.Wallet.ToString("d"), dayAccountInfo);
            string tx_qianfeijizhang = Get_Tx_MX(PayType.Qianfeijizhang.ToString("d"), dayAccountInfo);
            string tx_jck = Get_Tx_MX(PayType.PointCard.ToString("d"), dayAccountInfo);
            string tx_voucher = Get_Tx_MX(PayType.Voucher.ToString("d"), dayAccountInfo);

            // Net per method = top-up + consumption + point-card sale − withdrawal. For cash, 100
            // + 30 + 0 − 20 gives "110.00".
            string hj_cash = (decimal.Parse(cz_cash) + decimal.Parse(xf_cash) + decimal.Parse(jck_cash) - decimal.Parse(tx_cash)).ToString("F2");
            string hj_cash_dx = "";
            // MoneyToChinese receives only a non-negative amount. A negative total is passed as
            // its absolute value, with 负 placed in front, so -12.50 sends "12.50". Only cash gets
            // this text form.
            if (decimal.Parse(hj_cash) >= 0)
            {
                hj_cash_dx = new MoneyHelper().MoneyToChinese(hj_cash);
            }
            else
            {
                hj_cash_dx = "负" + new MoneyHelper().MoneyToChinese(Math.Abs(decimal.Parse(hj_cash)).ToString("F2"));
            }
            string hj_mastercard = (decimal.Parse(cz_mastercard) + decimal.Parse(xf_mastercard) + decimal.Parse(jck_mastercard) - decimal.Parse(tx_mastercard)).ToString("F2");
            string hj_debitcard = (decimal.Parse(cz_debitcard) + decimal.Parse(xf_debitcard) + decimal.Parse(jck_debitcard) - decimal.Parse(tx_debitcard)).ToString("F2");
            string hj_zhifubao = (decimal.Parse(cz_zhifubao) + decimal.Parse(xf_zhifubao) + decimal.Parse(jck_zhifubao) - decimal.Parse(tx_zhifubao)).ToString("F2");
            string hj_weixin = (decimal.Parse(cz_weixin) + decimal.Parse(xf_weixin) + decimal.Parse(jck_weixin) - decimal.Parse(tx_weixin)).ToString("F2");
            string hj_wallet = (decimal.Parse(cz_wallet) + decimal.Parse(xf_wallet) + decimal.Parse(jck_wallet) - decimal.Parse(tx_wallet)).ToString("F2");
            string hj_qianfeijizhang = (decimal.Parse(cz_qianfeijizhang) + decimal.Parse(xf_qianfeijizhang) + decimal.Parse(jck_qianfeijizhang) - decimal.Parse(tx_qianfeijizhang)).ToString("F2");
            string hj_jck = (decimal.Parse(cz_jck) + decimal.Parse(xf_jck) + decimal.Parse(jck_jck) - decimal.Parse(tx_jck)).ToString("F2");
            string hj_voucher = (decimal.Parse(cz_voucher) + decimal.Parse(xf_voucher) + decimal.Parse(jck_voucher) - decimal.Parse(tx_voucher)).ToString("F2");
            // Point has no top-up, sale or withdrawal column, so its net figure is the consumption
            // figure reformatted.
            string hj_point = decimal.Parse(xf_point).ToString("F2");

            // Add throws on a repeated key, so each key here appears exactly once; these keys
            // become the JSON field names.
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            dictionary.Add("czzshj", czzshj);
            dictionary.Add("xfyhhj", xfyhhj);
            dictionary.Add("czhj", czhj);
            dictionary.Add("czsk", czsk);
            dictionary.Add("cztk", cztk);
            dictionary.Add("czskbs", czskbs);
            dictionary.Add("cztkbs", cztkbs);
            dictionary.Add("xfhj", xfhj);
            dictionary.Add("xfsk", xfsk);
            dictionary.Add("xftk", xftk);
            dictionary.Add("xfskbs", xfskbs);
            dictionary.Add("xftkbs", xftkbs);
            dictionary.Add("jckhj", jckhj);
            dictionary.Add("jcksk", jcksk);
            dictionary.Add("jcktk", jcktk);
            dictionary.Add("jckskbs", jckskbs);
            dictionary.Add("jcktkbs", jcktkbs);
            dictionary.Add("txhj", txhj);
            dictionary.Add("txbs", txbs);
            dictionary.Add("cz_cash", cz_cash);
            dictionary.Add("cz_mastercard", cz_mastercard);
            dictionary.Add("cz_debitcard", cz_debitcard);
            dictionary.Add("cz_zhifubao", cz_zhifubao);
            dictionary.Add("cz_weixin", cz_weixin);
            dictionary.Add("cz_wallet", cz_wallet);
            dictionary.Add("cz_qianfeijizhang", cz_qianfeijizhang);
            dictionary.Add("cz_jck", cz_jck);
            dictionary.Add("cz_voucher", cz_voucher);
            dictionary.Add("xf_cash", xf_cash);
            dictionary.Add("xf_mastercard", xf_mastercard);
            dictionary.Add("xf_debitcard", xf_debitcard);
            dictionary.Add("xf_zhifubao", xf_zhifubao);
            dictionary.Add("xf_weixin", xf_weixin);
            dictionary.Add("xf_wallet", xf_wallet);
            dictionary.Add("xf_qianfeijizhang", xf_qianfeijizhang);
            dictionary.Add("xf_jck", xf_jck);
            dictionary.Add("xf_voucher", xf_voucher);
            dictionary.Add("jck_cash", jck_cash);
            dictionary.Add("jck_mastercard", jck_mastercard);
            dictionary.Add("jck_debitcard", jck_debitcard);
            dictionary.Add("jck_zhifubao", jck_zhifubao);
            dictionary.Add("jck_weixin", jck_weixin);
            dictionary.Add("jck_wallet", jck_wallet);
            dictionary.Add("jck_qianfeijizhang", jck_qianfeijizhang);
            dictionary.Add("jck_jck", jck_jck);
            dictionary.Add("jck_voucher", jck_voucher);
            dictionary.Add("tx_cash", tx_cash);
            dictionary.Add("tx_mastercard", tx_mastercard);
            dictionary.Add("tx_debitcard", tx_debitcard);
            dictionary.Add("tx_zhifubao", tx_zhifubao);
            dictionary.Add("tx_weixin", tx_weixin);
            dictionary.Add("tx_wallet", tx_wallet);
            dictionary.Add("tx_qianfeijizhang", tx_qianfeijizhang);
            dictionary.Add("tx_jck", tx_jck);
            dictionary.Add("tx_voucher", tx_voucher);
            dictionary.Add("hj_cash", hj_cash);
            dictionary.Add("hj_cash_dx", hj_cash_dx);
            dictionary.Add("hj_mastercard", hj_mastercard);
            dictionary.Add("hj_debitcard", hj_debitcard);
            dictionary.Add("hj_zhifubao", hj_zhifubao);
            dictionary.Add("hj_weixin", hj_weixin);
            dictionary.Add("hj_wallet", hj_wallet);
            dictionary.Add("hj_qianfeijizhang", hj_qianfeijizhang);
            dictionary.Add("hj_jck", hj_jck);
            dictionary.Add("hj_voucher", hj_voucher);
            dictionary.Add("hj_point", hj_point);
            // Cost_Points is an integer sum over the charge rows, written without a decimal
            // format.
            dictionary.Add("cost_points", dayAccountInfo.Cost_Points.ToString());



            // Builds the JSON by hand: each pair becomes "key":"value", so counts also come out as
            // strings, for example "czskbs":"3". Nothing is escaped in keys or values.
            List<string> kvList = new List<string>();
            foreach (string key in dictionary.Keys)
            {
                string value = "";
                if (!dictionary.TryGetValue(key, out value))
                {
                    throw new Exception("没有找到" + key + "的值！");
                }
                string keTem = "\"" + key + "\"";
                string valueTem = "\"" + value + "\"";
                kvList.Add(keTem + ":" + valueTem);
            }

            string[] arrKV = kvList.ToArray();
            // With no matching rows at all, every amount key reads "0.00" and every count key
            // reads "0".
            return "{" + string.Join(",", arrKV) + "}";
        }
        /// <summary>
        /// Returns the CZSK item's Yj_Amount for one pay code with F2 format, or "0.00" when
        /// LoadData created no such item. LoadData keeps at most one item per code and business
        /// type, so the first match is the only one.
        /// </summary>
        private string Get_Cz_MX(string payTypeCode, DayAccountInfo dayAccountInfo)
        {
            DayAccountItemInfo getItem = dayAccountInfo.Items.Find(arg => arg.PayType_Code == payTypeCode && arg.Biz_Type == DayAccountItemBizType.CZSK.ToString("d"));
            if (getItem == null)
            {
                return "0.00";
            }
            else
            {
                return getItem.Yj_Amount.ToString("F2");
            }
        }
        /// <summary>
        /// Same lookup for consumption items (XFSK). These were filled from the payment rows, so
        /// their sums include CX rows at their raw value.
        /// </summary>
        private string Get_Xf_MX(string payTypeCode, DayAccountInfo dayAccountInfo)
        {
            DayAccountItemInfo getItem = dayAccountInfo.Items.Find(arg => arg.PayType_Code == payTypeCode && arg.Biz_Type == DayAccountItemBizType.XFSK.ToString("d"));
            if (getItem == null)
            {
                return "0.00";
            }
            else
            {
                return getItem.Yj_Amount.ToString("F2");
            }
        }
        /// <summary>
        /// Same lookup for point-card sale items (JCKXSSK).
        /// </summary>
        private string Get_Jck_MX(string payTypeCode, DayAccountInfo dayAccountInfo)
        {
            DayAccountItemInfo getItem = dayAccountInfo.Items.Find(arg => arg.PayType_Code == payTypeCode && arg.Biz_Type == DayAccountItemBizType.JCKXSSK.ToString("d"));
            if (getItem == null)
            {
                return "0.00";
            }
            else
            {
                return getItem.Yj_Amount.ToString("F2");
            }
        }
        /// <summary>
        /// Same lookup for withdrawal items (Tx). The amount is returned unsigned, and BuildResult
        /// applies the minus in the hj_ sums.
        /// </summary>
        private string Get_Tx_MX(string payTypeCode, DayAccountInfo dayAccountInfo)
        {
            DayAccountItemInfo getItem = dayAccountInfo.Items.Find(arg => arg.PayType_Code == payTypeCode && arg.Biz_Type == DayAccountItemBizType.Tx.ToString("d"));
            if (getItem == null)
            {
                return "0.00";
            }
            else
            {
                return getItem.Yj_Amount.ToString("F2");
            }
        }
    }
}
