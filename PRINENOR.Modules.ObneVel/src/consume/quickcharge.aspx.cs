/*
 * Serves a quick-charge cash page that records one lump-sum payment without itemised goods. A
 * request with an act query value is treated as an AJAX call. Page_Load routes "add" to Add and
 * replies in plain text with "ok|" plus the business number, or passes an error message to
 * ResponseError. Add reads posted form fields into a ChargeMasterInfo, builds one synthetic charge
 * item and one payment, and checks amounts and member fields. It then stamps operator and shop
 * data and hands the master to ConsumeCharge.Charge. A plain first load instead fills the
 * payment-type list and presets controls from the system configuration.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Modules.ObneVel.Core.Business;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Modules.ObneVel.Core.Model;
using PRINENOR.Modules.ObneVel.Core.Model.Consume;
using static PRINENOR.Modules.ObneVel.Core.Enums.ConsumeCharge;
using PRINENOR.Modules.ObneVel.Core.Business.Consume;

namespace PRINENOR.Modules.ObneVel.consume
{
    public partial class quickcharge : BasePage_Edit
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string act = Request.QueryString["act"];
            // Any non-empty act makes this an AJAX request. The value is lower-cased before
            // matching, so "ADD" and "add" both reach Add.
            if (!string.IsNullOrEmpty(act))
            {
                act = act.ToLower();
                bool exec_succ = false;
                string bizNo = null;
                string errorInfo = null;
                switch (act)
                {
                    case "add":
                        {
                            exec_succ = Add(out bizNo, out errorInfo);
                            break;
                        }
                }

                if (exec_succ)
                {
                    // The success reply is plain text: "ok|" followed by the business number that
                    // Charge returned.
                    Response.Write("ok|" + bizNo);
                    // Response.End stops page processing in ASP.NET, so no page markup is written
                    // after the reply.
                    Response.End();
                }
                else
                {
                    // An act other than "add" never sets errorInfo, so a message is supplied here.
                    // For "add", the message from Add is kept.
                    if (act != "add")
                    {
                        errorInfo = "未知的参数值：act=" + act;
                    }
                    ResponseError(errorInfo);
                }
                // Returning here keeps AJAX requests from running the normal page setup below.
                return;
            }

            // Controls are set up only on the first request and not on postbacks, so choices
            // already made on the page are not reset.
            if (!this.Page.IsPostBack)
            {
                LoadPayTypes();
                if (base.SystemConfig.BizConfigInfo.NotifyMemberWhenCharged)
                {
                    this.ckbNotify.Checked = true;
                }
                // Puts the configured point-to-money ratio into a hidden field on the page, in its
                // string form.
                this.hfPointXSEqualMoney.Value = base.SystemConfig.BizConfigInfo.Point_XS_Equal_Money.ToString();
            }
        }

        /// <summary>
        /// Each option's value is the PayType enum's numeric code from ToString("d"), and its text
        /// comes from PayTypeConverter. Add uses the same converter to turn the posted code back
        /// into a name. Options appear in the order they are added.
        /// </summary>
        public void LoadPayTypes()
        {
            //点钞卡
            ListItem li = null;
            li = new ListItem(PayTypeConverter.Convert_Value_ToText(PayType.Cash.ToString("d")), PayType.Cash.ToString("d"));
            ddlPayTypes.Items.Add(li);

            //银行卡（刷卡）
            li = new ListItem(PayTypeConverter.Convert_Value_ToText(PayType.DebitCard.ToString("d")), PayType.DebitCard.ToString("d"));
            ddlPayTypes.Items.Add(li);

            //购物卡
            li = new ListItem(PayTypeConverter.Convert_Value_ToText(PayType.NormalPoint.ToString("d")), PayType.NormalPoint.ToString("d"));
            ddlPayTypes.Items.Add(li);
              
            //会员卡
            li = new ListItem(PayTypeConverter.Convert_Value_ToText(PayType.Wallet.ToString("d")), PayType.Wallet.ToString("d"));
            ddlPayTypes.Items.Add(li);

            //微信支付
            li = new ListItem(PayTypeConverter.Convert_Value_ToText(PayType.Weixin.ToString("d")), PayType.Weixin.ToString("d"));
            ddlPayTypes.Items.Add(li);

            //支付宝支付
            li = new ListItem(PayTypeConverter.Convert_Value_ToText(PayType.Zhifubao.ToString("d")), PayType.Zhifubao.ToString("d"));
            ddlPayTypes.Items.Add(li);

            //市民卡
            li = new ListItem(PayTypeConverter.Convert_Value_ToText(PayType.DebitCard.ToString("d")), PayType.DebitCard.ToString("d"));
            ddlPayTypes.Items.Add(li);

            //其他支付
            li = new ListItem(PayTypeConverter.Convert_Value_ToText(PayType.Other.ToString("d")), PayType.Other.ToString("d"));
            ddlPayTypes.Items.Add(li);
        }
        #region Ajax方式操作数据

        /// <summary>
        /// Returns true only when Charge succeeds, and bizNo then holds the new business number. On
        /// failure errorInfo carries a message, with field errors prefixed "01|". Reading and
        /// validation run in one try block and the charge in another, so an exception gets a prefix
        /// that tells which stage failed.
        /// </summary>
        private bool Add(out string bizNo, out string errorInfo)
        {
            bizNo = string.Empty;
            errorInfo = string.Empty;
            ChargeMasterInfo master = new ChargeMasterInfo();
            try
            {
                master.Name = this.Request.Form["hfMemberName"];
                master.MemberID = this.Request.Form["hfMemberID"];
                master.CardNo = this.Request.Form["hfCardNo"];
                master.MobileNo = this.Request.Form["hfMobileNo"];

                try
                {
                    // decimal.Parse uses the server's current culture. A missing field (null) or
                    // non-numeric text throws, and the bare catch turns that into a field error.
                    master.Costs = decimal.Parse(this.Request.Form["txtTotalAmount"]);
                }
                catch
                {
                    errorInfo = "01|[合计金额]数字无效!";
                    return false;
                }
                try
                {
                    master.Charges = decimal.Parse(this.Request.Form["txtChargeAmount"]);
                }
                catch
                {
                    errorInfo = "01|[实收金额]数字无效!";
                    return false;
                }
                
                // The discount is derived, not posted. A total of 100 and a received amount of 80
                // give Discounts 20, PayAmount and SK_Amount 80, and change 0.
                master.Discounts = master.Costs - master.Charges;
                master.PayAmount = master.Charges;
                master.SK_Amount = master.Charges;
                master.ZL_Amount = 0;
                

                // The remark is HTML-encoded before it is stored.
                master.Remark = PRINENOR.Utils.StringHelper.HtmlEncode(Request.Form["txtRemark"]);
                string strategyCode = this.Request.Form["hfStrategyCode"];
                // The strategy note is added only when received differs from total and a strategy
                // code was posted. The encoded code is used alone when the remark is empty, or
                // appended after a full-width semicolon otherwise.
                if (master.Charges != master.Costs && !string.IsNullOrEmpty(strategyCode))
                {
                    string encodedStrategyCode = PRINENOR.Utils.StringHelper.HtmlEncode(strategyCode);
                    if (string.IsNullOrEmpty(master.Remark))
                    {
                        master.Remark = "应用了营销策略（策略代码：" + encodedStrategyCode + ")";
                    }
                    else
                    {
                        master.Remark += "；应用了营销策略（策略代码：" + encodedStrategyCode + ")";
                    }
                }

                // An unchecked checkbox posts no field, so an empty value means a member charge. A
                // checked one marks a walk-in customer and overwrites the name with a fixed label,
                // which also skips the member field checks below.
                if (string.IsNullOrEmpty(this.Request.Form["ckbIsFreeCustomer"]))
                {
                    master.Customer_Type = PRINENOR.Modules.ObneVel.Core.Enums.CustomerType.Member.ToString("d");
                }
                else
                {
                    master.Customer_Type = PRINENOR.Modules.ObneVel.Core.Enums.CustomerType.FreeCustomer.ToString("d");
                    master.Name = "散客";
                }
                List<ChargeItemInfo> chargeItems = new List<ChargeItemInfo>();
                // One synthetic line item stands for the whole amount. Price is the total and
                // Quantity is 1, so the item's Costs, Charges and Discounts equal the master's,
                // e.g. 100, 80 and 20.
                ChargeItemInfo item = new ChargeItemInfo();
                item.Item_Type = "1";
                item.Item_Category = "0999";
                item.Item_Name = "快速收银专用项目";
                item.Item_Code = "00000";
                item.Unit = "次";
                item.Price = master.Costs;
                item.Quantity = 1;
                item.Costs = item.Price * item.Quantity;
                item.Charges = master.Charges;
                item.Discounts = item.Costs - item.Charges;
                item.Discount_Desc = "";
                item.Settle_Account_Flag = OperatorSettleAccountFlag.NotSettleAccount.ToString("d");
                chargeItems.Add(item);
                master.ChargeItems = chargeItems;

                List<ChargePaymentInfo> payments = new List<ChargePaymentInfo>();
                ChargePaymentInfo payment = null;
                payment = new ChargePaymentInfo();
                payment.PayAmount = master.PayAmount;
                // The posted value is the numeric code set by LoadPayTypes. Its display name is
                // looked up again rather than taken from the form.
                payment.PayType_Code = Request.Form["ddlPayTypes"];
                payment.PayType_Name = PayTypeConverter.Convert_Value_ToText(payment.PayType_Code);
                payment.Certificate_No = "";
                payments.Add(payment);
                master.Payments = payments;

                string pay_desc = "";
                // With the single payment built above, this first branch runs and the description
                // is just the pay-type name. With several payments it would read
                // "name(amount),..." with two decimals and the leading comma stripped.
                if (master.Payments.Count == 1)
                {
                    pay_desc = master.Payments[0].PayType_Name;
                }
                else if (master.Payments.Count > 1)
                {
                    foreach (var p in payments)
                    {
                        pay_desc += "," + p.PayType_Name + "(" + p.PayAmount.ToString("F2") + ")";
                    }
                    if (pay_desc.StartsWith(","))
                    {
                        pay_desc = pay_desc.Remove(0, 1);
                    }
                }
                master.PayType_Desc = pay_desc;

                // Gifts stay empty here, so the loop adds nothing and Gift_Desc ends as an empty
                // string.
                List<ChargeGiftInfo> gifts = new List<ChargeGiftInfo>();
                master.Gifts = gifts;
                string gift_desc = "";
                foreach (var g in gifts)
                {
                    gift_desc += "," + g.Item_Name + "(" + g.Quantity.ToString() + ")";
                }
                if (gift_desc.StartsWith(","))
                {
                    gift_desc = pay_desc.Remove(0, 1);
                }
                master.Gift_Desc = gift_desc;

                #region 前置检查

                // Member fields are required only for member charges. The walk-in branch has
                // already set Name.
                if (master.Customer_Type == PRINENOR.Modules.ObneVel.Core.Enums.CustomerType.Member.ToString("d"))
                {
                    if (string.IsNullOrEmpty(master.Name))
                    {
                        errorInfo = "01|[会员姓名]该项不能为空!";
                        return false;
                    }
                    if (string.IsNullOrEmpty(master.MemberID))
                    {
                        errorInfo = "01|[会员ID]该项不能为空!";
                        return false;
                    }
                    if (string.IsNullOrEmpty(master.CardNo))
                    {
                        errorInfo = "01|[会员卡号]该项不能为空!";
                        return false;
                    }
                    if (string.IsNullOrEmpty(master.MobileNo))
                    {
                        errorInfo = "01|[手机号]该项不能为空!";
                        return false;
                    }
                }
                // PayType_Desc is the converter's name for the posted code, so this rejects a
                // payment whose code yields no text.
                if (string.IsNullOrEmpty(master.PayType_Desc))
                {
                    errorInfo = "01|[支付方式]该项不能为空!";
                    return false;
                }
                if (master.Costs <= 0)
                {
                    errorInfo = "01|[合计金额]该项必须为大于0的数字!";
                    return false;
                }
                // A received amount above the total gives a negative discount and is rejected. For
                // example, a total of 50 and a received amount of 60 give -10.
                if (master.Discounts < 0)
                {
                    errorInfo = "01|[优惠金额]该项必须为大于或等于0的数字!";
                    return false;
                }
                if (master.Charges <= 0)
                {
                    errorInfo = "01|[实收金额]该项必须为大于0的数字!";
                    return false;
                }
                // Discounts was computed as Costs minus Charges, so this cross-checks that
                // derivation before charging.
                if (master.Discounts + master.Charges != master.Costs)
                {
                    errorInfo = "01|等式：优惠金额+实收金额=合计金额 不成立！";
                    return false;
                }
                if (master.ChargeItems.Count == 0)
                {
                    errorInfo = "消费清单不能为空！";
                    return false;
                }

                #endregion
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            try
            {
                // The remaining fields are fixed for quick charges: normal consume type, no point
                // card, and not yet settled. Operator and shop come from the base page.
                master.Charge_Biz_Type = ChargeBizType.NormalConsumeCharge.ToString("d");

                master.Member_PointCardID = 0;
                master.PointCard_ID = "";
                master.PointCard_Name = "";
                master.Settle_Account_Flag = OperatorSettleAccountFlag.NotSettleAccount.ToString("d");
                // Stamped with the server's local time.
                master.Operate_Date = DateTime.Now;
                master.Operator_Code = this.EmployeeID;
                master.Operator_Name = this.EmployeeName;

                master.Shop_Code = this.ShopCode;
                master.Shop_Name = this.ShopName;

                string bizErrorInfo = null;
                // Charge does the actual recording. On false its message is passed through
                // unchanged, and any exception it throws is caught below with its own prefix.
                bool result = new PRINENOR.Modules.ObneVel.Core.Business.Consume.ConsumeCharge().Charge(master, this.SystemConfig, out bizNo, out bizErrorInfo);
                if (result)
                {
                    return true;
                }
                else
                {
                    errorInfo = bizErrorInfo;
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "执行收费时发生异常：" + ex.Message;
                return false;
            }
        }

        #endregion
    }
}
