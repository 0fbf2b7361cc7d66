/*
 * Builds a day-end settlement for the logged-in operator at the current shop. A request without
 * act shows the time of that operator's latest enabled settlement. act=add gathers the operator's
 * unsettled top-ups, consumption bills, point-card sales and withdrawals, totals them by business
 * kind and by pay type, and saves one record through DayAccount.Add. Add fills one DayAccountInfo
 * in four collection passes, each adding items keyed by pay type and business type. A final pass
 * folds those items into the Yj_* per-method totals, so it must run after all four collection
 * passes.
 */
using System;
using System.Data;
using PRINENOR.Modules.Membershop.Core.Business.Consume;
using PRINENOR.Modules.Membershop.Core.Enums.Transaction;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Membershop.Core.Business.DayAccount;
using PRINENOR.Modules.Membershop.Core.Models.DayAccount;
using PRINENOR.BizComponents.SystemBasic.Entities.Enums;
using PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment;
using PRINENOR.BizComponents.SystemBasic.Entities;
using PRINENOR.BizComponents.Member.Entities;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Business.Charge;
using PRINENOR.Modules.Membershop.Core.Business.PointCard;
using System.Globalization;

using static PRINENOR.Modules.Membershop.Core.Enums.ConsumeCharge;
namespace PRINENOR.Modules.Membershop.consume
{
    public partial class _dayaccount : PRINENOR.Modules.Membershop.WebBase.BasePage_Edit
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // A request with "act" is an action call answered with an ok or error response. A
            // request without it renders the page.
            string act = Request.QueryString["act"];

            if (!string.IsNullOrEmpty(act))
            {
                // Lower-casing makes "ADD" and "Add" match the "add" case.
                act = act.ToLower();

                // execFlag stays false for an unknown action, and the else branch below reports
                // that case.
                bool execFlag = false;
                string errorInfo = null;

                // add is the only action this page handles.
                switch (act)
                {
                    case "add":
                        execFlag = Add(out errorInfo);
                        break;
                }

                if (execFlag)
                {
                    ResponseOk();
                }
                else
                {
                    // The unknown-action text is used only when the action is not "add". A failed
                    // add keeps the message set by Add.
                    if (act != "add")
                    {
                        errorInfo = "未知的参数值：act=" + act;
                    }
                    ResponseError(errorInfo);
                }
                // Returning here keeps action calls from running the page-render branch below.
                return;
            }

            if (!Page.IsPostBack)
            {
                //获取上次结账时间
                DayAccount dayAccountService = new DayAccount();
                // Sorting by RID descending puts the newest enabled settlement first, and only
                // that row is read.
                DataTable daytimeDT = dayAccountService.GetDataList("Shop_Code='" + ShopCode + "' AND Operator_Code='" + EmployeeID + "' AND Status='" + DayAccountStatus.Normal.ToString("d") + "'", "RID DESC");

                // Only the first, newest row is read. Its SettleAccount_DateTime is the field Add
                // fills with the save time.
                if (daytimeDT.Rows.Count > 0)
                {
                    // Shown to the minute, in year-month-day order.
                    lblLastDayAccountInfo.Text = Convert.ToDateTime(daytimeDT.Rows[0]["SettleAccount_DateTime"]).ToString("yyyy-MM-dd HH:mm");
                }
                else
                {
                    // Shown when this operator has no enabled settlement record at this shop.
                    lblLastDayAccountInfo.Text = "暂无结账记录";
                }
            }
        }

        /// <summary>
        /// Builds one settlement record from this operator's waiting records at this shop and saves
        /// it. Returns false and sets errorInfo when the save reports failure or throws.
        /// </summary>
        private bool Add(out string errorInfo)
        {
            // Starts empty rather than null, so a caller always has a string to show.
            errorInfo = string.Empty;

            // A single entity collects every total and the item list. The passes never share
            // items, because each one searches Items with its own Biz_Type.
            DayAccountInfo dayAccountEntity = new DayAccountInfo();
            PRINENOR.Modules.Membershop.Core.Business.Charge.WalletCharge walletChareService = new PRINENOR.Modules.Membershop.Core.Business.Charge.WalletCharge();
            WalletWithdraw walletWithdrawService = new WalletWithdraw();
            PointCardCharge pointCardChargeService = new PointCardCharge();

            // ChargeMaster supplies both the per-payment rows and the per-bill rows of
            // consumption.
            ChargeMaster chargeService = new ChargeMaster();

            //查询需要结账记录
            string dayAccountTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            // Unsettled top-ups of this operator at this shop up to the cutoff dayAccountTime,
            // which is fixed once at the start, so rows dated after it are not counted here. The
            // same cutoff bounds the point-card query and is passed to DayAccount.Add.
            DataTable chargeDataTable = walletChareService.GetDataList("Shop_Code='" + ShopCode + "' AND Operator_Code='" + EmployeeID + "' AND Settle_Account_Flag='" + OperatorSettleAccountFlag.NotSettleAccount.ToString("d") + "' AND Charge_Date<='" + dayAccountTime + "'", "RID ASC");

            foreach (DataRow dr in chargeDataTable.Rows)
            {
                decimal payAmount = Convert.ToDecimal(dr["Pay_Amount"]);
                decimal donateAmount = Convert.ToDecimal(dr["Donate_Amount"]);
                string billType = dr["Bill_Type"].ToString();
                string billStatus = dr["Bill_Status"].ToString();
                string payTypeCode = dr["PayType_Code"].ToString();
                string payTypeName = dr["PayType_Name"].ToString();

                //充值收款
                if (billType == BillType.NormalBill.ToString("d"))
                {
                    // Only NormalBill rows count as top-up takings and only CXBill rows as
                    // refunds. A row of any other bill type adds to neither, but it still adds to
                    // its pay type's item below.
                    dayAccountEntity.Czsk_Amount += payAmount;
                    dayAccountEntity.Czsk_Count += 1;
                }

                //充值退款
                if (billType == BillType.CXBill.ToString("d"))
                {
                    // Flipping the sign keeps the refund total positive when refund rows carry
                    // negative amounts, while the per-method item below adds the raw amount so
                    // refunds lower that method's net. Example: a 100 cash top-up and a -30 cash
                    // refund give Czsk_Amount 100, Cztk_Amount 30 and a cash recharge item of 70.
                    dayAccountEntity.Cztk_Amount += payAmount * -1;
                    dayAccountEntity.Cztk_Count += 1;
                }

                // Items are keyed by pay type and business type together, so one pay type used for
                // both recharge and consumption gets two items. The per-method loop further down
                // adds them into one Yj_* total.
                DayAccountItemInfo dayAccountItemEntity = dayAccountEntity.Items.Find(arg => arg.PayType_Code == payTypeCode && arg.Biz_Type == DayAccountItemBizType.CZSK.ToString("d"));
                // The first row for a pay type creates the item with that row's amount, and later
                // rows add to it. Example: cash rows of 100 and 50 give one cash item of 150.
                if (dayAccountItemEntity == null)
                {
                    DayAccountItemInfo dayAccountItemEntityTemp = new DayAccountItemInfo();
                    dayAccountItemEntityTemp.PayType_Code = payTypeCode;
                    dayAccountItemEntityTemp.PayType_Name = payTypeName;
                    dayAccountItemEntityTemp.Yj_Amount = payAmount;
                    dayAccountItemEntityTemp.Biz_Type = DayAccountItemBizType.CZSK.ToString("d");

                    dayAccountEntity.Items.Add(dayAccountItemEntityTemp);
                }
                else
                {
                    dayAccountItemEntity.Yj_Amount += payAmount;
                }

                // The donated amount is added for every top-up row, whatever its bill type.
                dayAccountEntity.Donate_Amount = dayAccountEntity.Donate_Amount + donateAmount;
            }

            // Same shop, operator and unsettled filter as above, but with no Charge_Date bound, so
            // consumption rows count whatever their date. The withdrawal query below is built the
            // same way.
            string chargesWhere = "Shop_Code='" + ShopCode + "' AND Operator_Code='" + EmployeeID + "' AND Settle_Account_Flag='" + OperatorSettleAccountFlag.NotSettleAccount.ToString("d") + "'";
            // Payment rows give the amount per pay type. A bill paid by several methods appears
            // here once per method, so bill counts are not taken from this table.
            DataTable consumeDataPayTable = chargeService.GetPaymentDataList(chargesWhere, "Charge_ID ASC");

            // Receipts and refunds are split by bill type with the same rule as in the top-up
            // pass.
            foreach (DataRow dr in consumeDataPayTable.Rows)
            {
                // Payment rows name this column PayAmount, while the top-up and point-card tables
                // use Pay_Amount.
                decimal payAmount = Convert.ToDecimal(dr["PayAmount"]);
                string billType = dr["Bill_Type"].ToString();
                string billStatus = dr["Bill_Status"].ToString();
                string payTypeCode = dr["PayType_Code"].ToString();

                //余额消费收款
                if (billType == BillType.NormalBill.ToString("d"))
                {
                    dayAccountEntity.Xfsk_Amount += payAmount;
                }

                //余额消费退款
                if (billType == BillType.CXBill.ToString("d"))
                {
                    dayAccountEntity.Xftk_Amount += payAmount * -1;
                }

                // XFSK items stay separate from CZSK items of the same pay type, and both later
                // land in the same Yj_* field.
                DayAccountItemInfo dayAccountItemEntity = dayAccountEntity.Items.Find(arg => arg.PayType_Code == payTypeCode && arg.Biz_Type == DayAccountItemBizType.XFSK.ToString("d"));
                if (dayAccountItemEntity == null)
                {
                    DayAccountItemInfo dayAccountItemEntityTemp = new DayAccountItemInfo();
                    dayAccountItemEntityTemp.PayType_Code = payTypeCode;
                    // Consumption payment rows give no pay type name here, so these items are
                    // saved with an empty name.
                    dayAccountItemEntityTemp.PayType_Name = "";
                    dayAccountItemEntityTemp.Yj_Amount = payAmount;
                    dayAccountItemEntityTemp.Biz_Type = DayAccountItemBizType.XFSK.ToString("d");

                    dayAccountEntity.Items.Add(dayAccountItemEntityTemp);
                }
                else
                {
                    dayAccountItemEntity.Yj_Amount += payAmount;
                }
            }

            //统计账单数量和积分
            DataTable consumeDataTable = chargeService.GetDataList(chargesWhere, "Charge_ID ASC");

            // One row per bill, so each bill counts once even when several methods paid it.
            // Example: a bill paid 60 in cash and 40 by card gives two payment rows above but adds
            // just 1 to Xfsk_Count here.
            foreach (DataRow dr in consumeDataTable.Rows)
            {
                string billType = dr["Bill_Type"].ToString();
                string billStatus = dr["Bill_Status"].ToString();
                decimal discounts = Convert.ToDecimal(dr["Discounts"]);
                int costPoints = Convert.ToInt32(dr["Cost_Points"]);

                //余额消费收款
                if (billType == BillType.NormalBill.ToString("d"))
                {
                    dayAccountEntity.Xfsk_Count += 1;
                }

                //余额消费退款
                if (billType == BillType.CXBill.ToString("d"))
                {
                    dayAccountEntity.Xftk_Count += 1;
                }

                // Discounts and spent points are summed over all bill types, refunds included,
                // with no change of sign.
                dayAccountEntity.Discount_Amount = dayAccountEntity.Discount_Amount + discounts;
                dayAccountEntity.Cost_Points += costPoints;
            }

            //汇总积分卡充值
            //查询需要结账记录
            DataTable pointCardDataTable = pointCardChargeService.GetDataList("Shop_Code='" + ShopCode + "' AND Operator_Code='" + EmployeeID + "' AND Settle_Account_Flag='" + OperatorSettleAccountFlag.NotSettleAccount.ToString("d") + "' AND Charge_Date<='" + dayAccountTime + "'", "RID ASC");

            // Point-card sales use the same cutoff as top-ups.
            foreach (DataRow dr in pointCardDataTable.Rows)
            {
                decimal payAmount = Convert.ToDecimal(dr["Pay_Amount"]);
                string billType = dr["Bill_Type"].ToString();
                string billStatus = dr["Bill_Status"].ToString();
                string payTypeCode = dr["PayType_Code"].ToString();
                string payTypeName = dr["PayType_Name"].ToString();

                //积分卡充值收款
                if (billType == BillType.NormalBill.ToString("d"))
                {
                    dayAccountEntity.Jckxssk_Amount += payAmount;
                    dayAccountEntity.Jckxssk_Count += 1;
                }

                //积分卡充值退款
                if (billType == BillType.CXBill.ToString("d"))
                {
                    // As with top-up refunds, the sign is flipped for the refund total, while the
                    // item below adds the row's raw amount.
                    dayAccountEntity.Jckxstk_Amount += payAmount * -1;
                    dayAccountEntity.Jckxstk_Count += 1;
                }

                // Point-card sales get their own JCKXSSK items, which later add to the same Yj_*
                // fields as the other receipts.
                DayAccountItemInfo dayAccountItemEntity = dayAccountEntity.Items.Find(arg => arg.PayType_Code == payTypeCode && arg.Biz_Type == DayAccountItemBizType.JCKXSSK.ToString("d"));
                if (dayAccountItemEntity == null)
                {
                    DayAccountItemInfo dayAccountItemEntityTemp = new DayAccountItemInfo();
                    dayAccountItemEntityTemp.PayType_Code = payTypeCode;
                    dayAccountItemEntityTemp.PayType_Name = payTypeName;
                    dayAccountItemEntityTemp.Yj_Amount = payAmount;
                    dayAccountItemEntityTemp.Biz_Type = DayAccountItemBizType.JCKXSSK.ToString("d");

                    dayAccountEntity.Items.Add(dayAccountItemEntityTemp);
                }
                else
                {
                    dayAccountItemEntity.Yj_Amount += payAmount;
                }
            }

            //汇总提现
            string billDateWhere = "Shop_Code='" + ShopCode + "' AND Operator_Code='" + EmployeeID + "' AND Settle_Account_Flag='" + OperatorSettleAccountFlag.NotSettleAccount.ToString("d") + "'";
            // Withdrawals have no bill-type split: every unsettled withdrawal row adds to
            // Tx_Amount and Tx_Count.
            DataTable dataTable = walletWithdrawService.GetDataList(billDateWhere, "RID ASC");

            foreach (DataRow dr in dataTable.Rows)
            {
                decimal withdraw_amount = Convert.ToDecimal(dr["Withdraw_Amount"]);
                string payTypeCode = dr["PayType_Code"].ToString();
                string payTypeName = dr["PayType_Name"].ToString();

                dayAccountEntity.Tx_Amount += withdraw_amount;
                dayAccountEntity.Tx_Count += 1;

                // Withdrawal items get Biz_Type Tx, which the per-method loop below subtracts
                // instead of adding.
                DayAccountItemInfo dayAccountItemEntity = dayAccountEntity.Items.Find(arg => arg.PayType_Code == payTypeCode && arg.Biz_Type == DayAccountItemBizType.Tx.ToString("d"));
                if (dayAccountItemEntity == null)
                {
                    DayAccountItemInfo dayAccountItemEntityTemp = new DayAccountItemInfo();
                    dayAccountItemEntityTemp.PayType_Code = payTypeCode;
                    dayAccountItemEntityTemp.PayType_Name = payTypeName;
                    dayAccountItemEntityTemp.Yj_Amount = withdraw_amount;
                    dayAccountItemEntityTemp.Biz_Type = DayAccountItemBizType.Tx.ToString("d");

                    dayAccountEntity.Items.Add(dayAccountItemEntityTemp);
                }
                else
                {
                    dayAccountItemEntity.Yj_Amount += withdraw_amount;
                }
            }

            // Charge and refund totals cover top-ups, consumption and point-card sales only.
            // Withdrawals and donated amounts are kept in their own fields.
            dayAccountEntity.Charge_Amount = dayAccountEntity.Czsk_Amount + dayAccountEntity.Xfsk_Amount + dayAccountEntity.Jckxssk_Amount;
            // Example: 100 in top-up takings, 50 in consumption takings and 20 in point-card sales
            // give Charge_Amount 170. The refund fields add up the same way into Refund_Amount.
            dayAccountEntity.Refund_Amount = dayAccountEntity.Cztk_Amount + dayAccountEntity.Xftk_Amount + dayAccountEntity.Jckxstk_Amount;

            //根据支付方式统计
            foreach (DayAccountItemInfo item in dayAccountEntity.Items)
            {
                // Each item is mapped to one Yj_* field by its pay type. The two Zhifubao codes
                // share Yj_Zhifubao and the two Weixin codes share Yj_Weixin. An item whose pay
                // type matches none of the listed codes stays in Items but adds to no Yj_* field.
                if (item.Biz_Type == DayAccountItemBizType.Tx.ToString("d"))
                {
                    // Each step only adds or subtracts, so the order of items does not change the
                    // totals. A cash withdrawal larger than the cash takings leaves Yj_Cash below
                    // zero.
                    if (item.PayType_Code == PayType.Cash.ToString("d"))
                    {
                        // Withdrawals pay money out, so their per-method totals are subtracted
                        // from the expected takings. Example: 500 cash from top-ups and a 200 cash
                        // withdrawal leave Yj_Cash at 300.
                        dayAccountEntity.Yj_Cash = dayAccountEntity.Yj_Cash - (item.Yj_Amount);
                    }
                    else if (item.PayType_Code == PayType.MasterCard.ToString("d"))
                    {
                        dayAccountEntity.Yj_MasterCard = dayAccountEntity.Yj_MasterCard - (item.Yj_Amount);
                    }
                    else if (item.PayType_Code == PayType.DebitCard.ToString("d"))
                    {
                        dayAccountEntity.Yj_DebitCard = dayAccountEntity.Yj_DebitCard - (item.Yj_Amount);
                    }
                    else if (item.PayType_Code == PayType.Zhifubao_Offline.ToString("d") || item.PayType_Code == PayType.Zhifubao_F2FTM.ToString("d"))
                    {
                        dayAccountEntity.Yj_Zhifubao = dayAccountEntity.Yj_Zhifubao - (item.Yj_Amount);
                    }
                    else if (item.PayType_Code == PayType.Weixin_Offline.ToString("d") || item.PayType_Code == PayType.Weixin_MICROPAY.ToString("d"))
                    {
                        dayAccountEntity.Yj_Weixin = dayAccountEntity.Yj_Weixin - (item.Yj_Amount);
                    }
                    else if (item.PayType_Code == PayType.PointCard.ToString("d"))
                    {
                        dayAccountEntity.Yj_PointCard = dayAccountEntity.Yj_PointCard - (item.Yj_Amount);
                    }
                    else if (item.PayType_Code == PayType.Voucher.ToString("d"))
                    {
                        dayAccountEntity.Yj_Voucher = dayAccountEntity.Yj_Voucher - (item.Yj_Amount);
                    }
                    else if (item.PayType_Code == PayType.Point.ToString("d"))
                    {
                        dayAccountEntity.Yj_Point = dayAccountEntity.Yj_Point - (item.Yj_Amount);
                    }
                }
                else
                {
                    // Top-up, consumption and point-card items all add. Example: a cash CZSK item
                    // of 70 and a cash XFSK item of 50 give Yj_Cash 120 before any cash withdrawal
                    // is taken off.
                    if (item.PayType_Code == PayType.Cash.ToString("d"))
                    {
                        dayAccountEntity.Yj_Cash = dayAccountEntity.Yj_Cash + (item.Yj_Amount);
                    }
                    else if (item.PayType_Code == PayType.MasterCard.ToString("d"))
                    {
                        dayAccountEntity.Yj_MasterCard = dayAccountEntity.Yj_MasterCard + (item.Yj_Amount);
                    }
                    else if (item.PayType_Code == PayType.DebitCard.ToString("d"))
                    {
                        dayAccountEntity.Yj_DebitCard = dayAccountEntity.Yj_DebitCard + (item.Yj_Amount);
                    }
                    else if (item.PayType_Code == PayType.Zhifubao_Offline.ToString("d") || item.PayType_Code == PayType.Zhifubao_F2FTM.ToString("d"))
                    {
                        dayAccountEntity.Yj_Zhifubao = dayAccountEntity.Yj_Zhifubao + (item.Yj_Amount);
                    }
                    else if (item.PayType_Code == PayType.Weixin_Offline.ToString("d") || item.PayType_Code == PayType.Weixin_MICROPAY.ToString("d"))
                    {
                        dayAccountEntity.Yj_Weixin = dayAccountEntity.Yj_Weixin + (item.Yj_Amount);
                    }
                    else if (item.PayType_Code == PayType.PointCard.ToString("d"))
                    {
                        dayAccountEntity.Yj_PointCard = dayAccountEntity.Yj_PointCard + (item.Yj_Amount);
                    }
                    else if (item.PayType_Code == PayType.Voucher.ToString("d"))
                    {
                        dayAccountEntity.Yj_Voucher = dayAccountEntity.Yj_Voucher + (item.Yj_Amount);
                    }
                    else if (item.PayType_Code == PayType.Point.ToString("d"))
                    {
                        dayAccountEntity.Yj_Point = dayAccountEntity.Yj_Point + (item.Yj_Amount);
                    }
                }
            }

            try
            {
                // Invariant culture keeps the date digits and separators the same whatever the
                // server's culture settings.
                dayAccountEntity.SettleAccount_Date = DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                // The clock is read again here, a moment after dayAccountTime was taken. This is
                // the field Page_Load shows as the last settlement time.
                dayAccountEntity.SettleAccount_DateTime = DateTime.Now;
                dayAccountEntity.Operator_Code = EmployeeID;
                dayAccountEntity.Operator_Name = EmployeeName;
                dayAccountEntity.Shop_Code = ShopCode;
                dayAccountEntity.Shop_Name = ShopName;
                // Saved with the Normal status that Page_Load filters on, so after a successful
                // save this record is the one shown next.
                dayAccountEntity.Status = DayAccountStatus.Normal.ToString("d");

                string msg = null;
                // The cutoff goes along with the entity. On a failed save, the returned message
                // becomes errorInfo.
                bool succeeded = new PRINENOR.Modules.Membershop.Core.Business.DayAccount.DayAccount().Add(dayAccountEntity, dayAccountTime, out msg);
                if (succeeded)
                {
                    return true;
                }
                else
                {
                    errorInfo = msg;
                }
            }
            catch (Exception ex)
            {
                // Any exception from filling or saving the record is turned into a message, so the
                // request still gets an error response instead of an error page.
                errorInfo = "执行结账时发生异常：" + ex.Message;
            }

            // Reached after a failed save or a caught exception; only a successful save returns
            // true above.
            return false;
        }
    }
}
