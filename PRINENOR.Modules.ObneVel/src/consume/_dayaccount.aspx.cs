/*
 * Builds an operator's end-of-shift settlement (day account) for the current shop and employee,
 * and also shows when that operator last settled. With an "act" query value, Page_Load dispatches
 * to an action and answers through ResponseOk or ResponseError; "add" is the only action it
 * recognizes. Add gathers the operator's unsettled rows from wallet charges, consume payments,
 * consume bills, point-card charges and wallet withdrawals. It totals counts and amounts per
 * category and builds one item per pay type and business type, then folds those items into
 * per-pay-type handover amounts. The finished model and the shared cutoff time go to
 * DayAccount.Add. Every SQL filter is built as text, with values passed through SqlText.
 */
using System;
using System.Data;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.Modules.ObneVel.Core.Business.DayAccount;
using PRINENOR.Modules.ObneVel.Core.Business.Charge;
using PRINENOR.Modules.ObneVel.Core.Business.Consume;
using PRINENOR.Modules.ObneVel.Core.Business.PointCard;
using PRINENOR.Modules.ObneVel.Core.Model.DayAccount;
using PRINENOR.Modules.ObneVel.Core.Enums;
using static PRINENOR.Modules.ObneVel.Core.Enums.ConsumeCharge;


namespace PRINENOR.Modules.ObneVel.consume
{
    public partial class _dayaccount : PRINENOR.Modules.ObneVel.WebBase.BasePage_Edit
    {
        #region 页面加载

        /// <summary>
        /// An "act" query value selects the action path; without one, only the first non-postback
        /// load fills the last-settlement label.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                // Lowercasing lets "ADD" or "Add" reach the same case.
                act = act.ToLower();
                bool success = false;
                string errorInfo = null;
                // Any value other than "add" leaves success false and errorInfo null, so the
                // unknown-parameter message below is sent with the given act.
                switch (act)
                {
                    case "add":
                        success = this.Add(out errorInfo);
                        break;
                    
                }

                if (success) 
                {
                    ResponseOk();
                }
                else
                {
                    // errorInfo is still null only when no case ran, because Add assigns it before
                    // it returns.
                    if (errorInfo == null)
                    {
                        errorInfo = "未知的参数值：act=" + act;
                    }

                    ResponseError(errorInfo);
                }
            }
            else
            {
                if (!Page.IsPostBack)
                {
                    DayAccount biz = new DayAccount();
                    // Rows are sorted by RID descending, so row 0 is the record with the highest
                    // RID and is shown as the latest normal settlement.
                    DataTable dt = biz.GetDataList("Shop_Code='" + SqlText(ShopCode) + "' AND Operator_Code='" + SqlText(EmployeeID) + "' AND Status='" + DayAccountStatus.Normal.ToString("d") + "'", "RID DESC");
                    if (dt.Rows.Count > 0)
                    {
                        DateTime ttt = Convert.ToDateTime(dt.Rows[0]["SettleAccount_DateTime"]);
                        // The time is shown to the minute, for example 2 PM on a given day
                        // displays as "yyyy-MM-dd 14:00".
                        this.lblLastDayAccountInfo.Text = ttt.ToString("yyyy-MM-dd HH:mm");
                    }
                    else
                    {
                        this.lblLastDayAccountInfo.Text = "暂无结账记录";
                    }
                }


            }
        }

        #endregion

        #region 私有业务方法

        /// <summary>
        /// A null value becomes an empty string, and each single quote is doubled so the value
        /// stays inside its quoted SQL literal, for example O'Neil becomes O''Neil.
        /// </summary>
        private static string SqlText(object value)
        {
            return value == null ? string.Empty : value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// Returns true only when DayAccount.Add reports success. On failure errorInfo holds that
        /// call's message, or the exception text if saving threw. An exception thrown while reading
        /// the rows is not caught here.
        /// </summary>
        private bool Add(out string errorInfo)
        {
            errorInfo = string.Empty;

            DayAccountInfo model = new DayAccountInfo();
            WalletCharge wCharge = new WalletCharge();
            WalletWithdraw wWithdraw = new WalletWithdraw();
            PointCardCharge pCharge = new PointCardCharge();
            ChargeMaster consume = new ChargeMaster();

            // The cutoff is taken once, in invariant format, so the charge queries and
            // DayAccount.Add share the same bound. The consume and withdrawal queries apply no
            // date limit.
            string endTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);

            #region 累加统计
            {
                #region 充值功能以执行日期判定[即为经办日期]
                string sqlWhere = null;
                // Selects this shop's and operator's wallet charges that are not yet settled and
                // were charged at or before the cutoff, in RID order.
                sqlWhere = "Shop_Code='" + SqlText(base.ShopCode) + "' AND Operator_Code='" + SqlText(base.EmployeeID) + "' AND Settle_Account_Flag='" + OperatorSettleAccountFlag.NotSettleAccount.ToString("d") + "' AND Charge_Date<='" + endTime + "'";
                DataTable tbl = wCharge.GetDataList(sqlWhere, "RID ASC");
                foreach (DataRow row in tbl.Rows)
                {
                    decimal payAmount = Convert.ToDecimal(row["Pay_Amount"]);
                    decimal donate = Convert.ToDecimal(row["Donate_Amount"]);
                    string billType = row["Bill_Type"].ToString();
                    string billStatus = row["Bill_Status"].ToString();
                    string payTypeCode = row["PayType_Code"].ToString();
                    string payTypeName = row["PayType_Name"].ToString();

                    // Normal bills add to the charge totals. CX bills add the negated amount to
                    // the refund totals, so a CX row with Pay_Amount -50 adds 50 to Cztk_Amount.
                    // Rows of any other bill type touch neither total but still feed the items and
                    // the donation sum.
                    if (billType == BillType.NormalBill.ToString("d"))
                    {
                        model.Czsk_Amount += payAmount;
                        model.Czsk_Count += 1;
                    }
                    if (billType == BillType.CXBill.ToString("d"))
                    {
                        model.Cztk_Amount += payAmount * (-1);
                        model.Cztk_Count += 1;
                    }

                    // Keeps one item per pay type for the CZSK business type and adds the signed
                    // amount to it. For example, a cash normal bill of 100 and a cash CX row of
                    // -30 leave that item at 70.
                    DayAccountItemInfo currInfo = model.Items.Find(delegate(DayAccountItemInfo v) { return v.PayType_Code == payTypeCode && v.Biz_Type == DayAccountItemBizType.CZSK.ToString("d"); });
                    if (currInfo == null)
                    {
                        DayAccountItemInfo currInfo2 = new DayAccountItemInfo();
                        currInfo2.PayType_Code = payTypeCode;
                        currInfo2.PayType_Name = payTypeName;
                        currInfo2.Yj_Amount = payAmount;
                        currInfo2.Biz_Type = DayAccountItemBizType.CZSK.ToString("d");
                        model.Items.Add(currInfo2);
                    }
                    else
                    {
                        currInfo.Yj_Amount += payAmount;
                    }

                    // Donations are summed for every row, whatever its bill type.
                    model.Donate_Amount += donate;
                }

                #endregion

                #region 消费功能以结算日期判定[以生成交易流水日期判定]
                {
                    // Selects this operator's unsettled payment rows for the three consume
                    // business types, with no date bound.
                    sqlWhere = "Shop_Code='" + SqlText(base.ShopCode) + "' AND Operator_Code='" + SqlText(base.EmployeeID) + "' AND (Charge_Biz_Type='" + ChargeBizType.NormalConsumeCharge.ToString("d") + "' OR Charge_Biz_Type='" + ChargeBizType.PointCardConsumeCharge.ToString("d") + "' OR Charge_Biz_Type='" + ChargeBizType.NormalPointConsumeCharge.ToString("d") + "') AND Settle_Account_Flag='" + OperatorSettleAccountFlag.NotSettleAccount.ToString("d") + "'";
                    DataTable tblPmt = consume.GetPaymentDataList(sqlWhere, "Charge_ID ASC");
                    foreach (DataRow row in tblPmt.Rows)
                    {
                        // This list's amount column is PayAmount, not Pay_Amount as in the charge
                        // tables.
                        decimal payAmount = Convert.ToDecimal(row["PayAmount"]);
                        string billType = row["Bill_Type"].ToString();
                        string billStatus = row["Bill_Status"].ToString();
                        string payTypeCode = row["PayType_Code"].ToString();

                        // Only amounts are summed here; the consume bill counts come from the bill
                        // list in the next block.
                        if (billType == BillType.NormalBill.ToString("d"))
                        {
                            model.Xfsk_Amount += payAmount;
                        }
                        if (billType == BillType.CXBill.ToString("d"))
                        {
                            model.Xftk_Amount += payAmount * (-1);
                        }

                        // Consume payments get their own items under XFSK, separate from wallet
                        // charge items that use the same pay type.
                        DayAccountItemInfo currInfo = model.Items.Find(delegate(DayAccountItemInfo v) { return v.PayType_Code == payTypeCode && v.Biz_Type == DayAccountItemBizType.XFSK.ToString("d"); });
                        if (currInfo == null)
                        {
                            DayAccountItemInfo currInfo2 = new DayAccountItemInfo();
                            currInfo2.PayType_Code = payTypeCode;
                            currInfo2.PayType_Name = "";   // 结账的交易支付方式明细不取名称 -- 考虑业务修改去的时候便于调用交易流水取名称
                            currInfo2.Yj_Amount = payAmount;
                            currInfo2.Biz_Type = DayAccountItemBizType.XFSK.ToString("d");
                            model.Items.Add(currInfo2);
                        }
                        else
                        {
                            currInfo.Yj_Amount += payAmount;
                        }
                    }
                }
                #endregion

                #region 消费单数
                {
                    // Uses the same filter as the payment query, but reads the bill list to count
                    // bills and sum discounts and points.
                    sqlWhere = "Shop_Code='" + SqlText(base.ShopCode) + "' AND Operator_Code='" + SqlText(base.EmployeeID) + "' AND (Charge_Biz_Type='" + ChargeBizType.NormalConsumeCharge.ToString("d") + "' OR Charge_Biz_Type='" + ChargeBizType.PointCardConsumeCharge.ToString("d") + "' OR Charge_Biz_Type='" + ChargeBizType.NormalPointConsumeCharge.ToString("d") + "') AND Settle_Account_Flag='" + OperatorSettleAccountFlag.NotSettleAccount.ToString("d") + "'";

                    DataTable tblBill = consume.GetDataList(sqlWhere, "Charge_ID ASC");
                    foreach (DataRow row in tblBill.Rows)
                    {
                        
                        string billType = row["Bill_Type"].ToString();
                        string billStatus = row["Bill_Status"].ToString();
                        decimal discounts = Convert.ToDecimal(row["Discounts"]);
                        int point = Convert.ToInt32(row["Cost_Points"]);

                        // Bills of other types still add their discounts and points below without
                        // being counted.
                        if (billType == BillType.NormalBill.ToString("d"))
                        {
                            model.Xfsk_Count += 1;
                        }
                        if (billType == BillType.CXBill.ToString("d"))
                        {
                            model.Xftk_Count += 1;
                        }

                        model.Discount_Amount += discounts;
                        model.Cost_Points += point;
                    }

                }
                #endregion

                #region 计次消费以充值日期判断
                {
                    // Point-card charges use the same cutoff bound as wallet charges and follow
                    // the same normal/CX split.
                    sqlWhere = "Shop_Code='" + SqlText(base.ShopCode) + "' AND Operator_Code='" + SqlText(base.EmployeeID) + "' AND Settle_Account_Flag='" + OperatorSettleAccountFlag.NotSettleAccount.ToString("d") + "' AND Charge_Date<='" + endTime + "'";
                    DataTable tblPmt = pCharge.GetDataList(sqlWhere, "RID ASC");
                    foreach (DataRow row in tblPmt.Rows)
                    {
                        decimal payAmount = Convert.ToDecimal(row["Pay_Amount"]);
                        string billType = row["Bill_Type"].ToString();
                        string billStatus = row["Bill_Status"].ToString();
                        string payTypeCode = row["PayType_Code"].ToString();
                        string payTypeName = row["PayType_Name"].ToString();

                        if (billType == BillType.NormalBill.ToString("d"))
                        {
                            model.Jckxssk_Amount += payAmount;
                            model.Jckxssk_Count += 1;
                        }
                        if (billType == BillType.CXBill.ToString("d"))
                        {
                            model.Jckxstk_Amount += payAmount * (-1);
                            model.Jckxstk_Count += 1;
                        }

                        // Point-card items are kept under the JCKXSSK business type.
                        DayAccountItemInfo currInfo = model.Items.Find(delegate(DayAccountItemInfo v) { return v.PayType_Code == payTypeCode && v.Biz_Type == DayAccountItemBizType.JCKXSSK.ToString("d"); });
                        if (currInfo == null)
                        {
                            DayAccountItemInfo currInfo2 = new DayAccountItemInfo();
                            currInfo2.PayType_Code = payTypeCode;
                            currInfo2.PayType_Name = payTypeName;
                            currInfo2.Yj_Amount = payAmount;
                            currInfo2.Biz_Type = DayAccountItemBizType.JCKXSSK.ToString("d");
                            model.Items.Add(currInfo2);
                        }
                        else
                        {
                            currInfo.Yj_Amount += payAmount;
                        }

                    }
                }
                #endregion

                #region 提现以执行日期判定[即为经办日期]

                {
                    // Withdrawals have no bill-type split, so every unsettled row adds to
                    // Tx_Amount and Tx_Count.
                    sqlWhere = "Shop_Code='" + SqlText(base.ShopCode) + "' AND Operator_Code='" + SqlText(base.EmployeeID) + "' AND Settle_Account_Flag='" + OperatorSettleAccountFlag.NotSettleAccount.ToString("d") + "'";
                    DataTable tblPmt = wWithdraw.GetDataList(sqlWhere, "RID ASC");
                    foreach (DataRow row in tblPmt.Rows)
                    {
                        decimal withdrawAmount = Convert.ToDecimal(row["Withdraw_Amount"]);
                        string payTypeCode = row["PayType_Code"].ToString();
                        string payTypeName = row["PayType_Name"].ToString();

                        model.Tx_Amount += withdrawAmount;
                        model.Tx_Count += 1;

                        // Withdrawal items are kept under the Tx business type and are subtracted
                        // in the handover step below.
                        DayAccountItemInfo currInfo = model.Items.Find(delegate(DayAccountItemInfo v) { return v.PayType_Code == payTypeCode && v.Biz_Type == DayAccountItemBizType.Tx.ToString("d"); });
                        if (currInfo == null)
                        {
                            DayAccountItemInfo currInfo2 = new DayAccountItemInfo();
                            currInfo2.PayType_Code = payTypeCode;
                            currInfo2.PayType_Name = payTypeName;
                            currInfo2.Yj_Amount = withdrawAmount;
                            currInfo2.Biz_Type = DayAccountItemBizType.Tx.ToString("d");
                            model.Items.Add(currInfo2);
                        }
                        else
                        {
                            currInfo.Yj_Amount += withdrawAmount;
                        }
                    }
                }
                #endregion

                #region 统计出收款合计&退款合计
                // Charge and refund totals cover wallet charges, consume payments and point-card
                // charges; withdrawals are in neither.
                model.Charge_Amount = model.Czsk_Amount + model.Xfsk_Amount + model.Jckxssk_Amount;
                model.Refund_Amount = model.Cztk_Amount + model.Xftk_Amount + model.Jckxstk_Amount;
                #endregion

                #region 各支付方式交班金额计算

                // Folds each item into its pay type's handover sum: Tx items subtract and all
                // other items add. For example, cash CZSK 200, XFSK 150 and Tx 50 give Yj_Cash
                // 300. Items whose pay type code matches none of the listed types add to no sum.
                foreach (DayAccountItemInfo info in model.Items)
                {
                    if (info.Biz_Type == DayAccountItemBizType.Tx.ToString("d"))
                    {
                        if (info.PayType_Code == PayType.Cash.ToString("d"))
                        {
                            model.Yj_Cash -= info.Yj_Amount;
                        }
                        else if (info.PayType_Code == PayType.MasterCard.ToString("d"))
                        {
                            model.Yj_MasterCard -= info.Yj_Amount;
                        }
                        else if (info.PayType_Code == PayType.DebitCard.ToString("d"))
                        {
                            model.Yj_DebitCard -= info.Yj_Amount;
                        }
                        else if (info.PayType_Code == PayType.Zhifubao.ToString("d"))
                        {
                            model.Yj_Zhifubao -= info.Yj_Amount;
                        }
                        else if (info.PayType_Code == PayType.Weixin.ToString("d"))
                        {
                            model.Yj_Weixin -= info.Yj_Amount;
                        }
                        else if (info.PayType_Code == PayType.PointCard.ToString("d"))
                        {
                            model.Yj_PointCard -= info.Yj_Amount;
                        }
                        else if (info.PayType_Code == PayType.Voucher.ToString("d"))
                        {
                            model.Yj_Voucher -= info.Yj_Amount;
                        }
                        else if (info.PayType_Code == PayType.Point.ToString("d"))
                        {
                            model.Yj_Point -= info.Yj_Amount;
                        }

                        // Skipping the rest of the loop body stops a withdrawal item from also
                        // being added back below.
                        continue;
                    }

                    if (info.PayType_Code == PayType.Cash.ToString("d"))
                    {
                        model.Yj_Cash += info.Yj_Amount;
                    }
                    else if (info.PayType_Code == PayType.MasterCard.ToString("d"))
                    {
                        model.Yj_MasterCard += info.Yj_Amount;
                    }
                    else if (info.PayType_Code == PayType.DebitCard.ToString("d"))
                    {
                        model.Yj_DebitCard += info.Yj_Amount;
                    }
                    else if (info.PayType_Code == PayType.Zhifubao.ToString("d"))
                    {
                        model.Yj_Zhifubao += info.Yj_Amount;
                    }
                    else if (info.PayType_Code == PayType.Weixin.ToString("d"))
                    {
                        model.Yj_Weixin += info.Yj_Amount;
                    }
                    else if (info.PayType_Code == PayType.PointCard.ToString("d"))
                    {
                        model.Yj_PointCard += info.Yj_Amount;
                    }
                    else if (info.PayType_Code == PayType.Voucher.ToString("d"))
                    {
                        model.Yj_Voucher += info.Yj_Amount;
                    }
                    else if (info.PayType_Code == PayType.Point.ToString("d"))
                    {
                        model.Yj_Point += info.Yj_Amount;
                    }

                }
                #endregion
            }
            #endregion

            // Only the model stamping and the save are inside the try.
            try
            {
                // The date and time come from separate DateTime.Now calls, taken after endTime, so
                // they can differ slightly from the cutoff.
                model.SettleAccount_Date = DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                model.SettleAccount_DateTime = DateTime.Now;
                model.Operator_Code = base.EmployeeID;
                model.Operator_Name = base.EmployeeName;
                model.Shop_Code = base.ShopCode;
                model.Shop_Name = base.ShopName;
                model.Status = DayAccountStatus.Normal.ToString("d");
                string errMsg = null;
                // The same endTime used in the queries is passed in along with the model.
                bool success = new DayAccount().Add(model, endTime, out errMsg);
                if (success)
                {
                    return true;
                }

                errorInfo = errMsg;
                return false;

            }
            catch (Exception ex)
            {
                // The exception message is prefixed with a settlement-failure notice and returned
                // as the error text.
                errorInfo = "执行结账时发生异常：" + ex.Message;
                return false;
            }
        }
        
        #endregion




    }
}
