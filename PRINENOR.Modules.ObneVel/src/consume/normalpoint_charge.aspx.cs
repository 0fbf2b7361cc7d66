/*
 * Records a member's consumption that is paid with points. When the query string carries act=add,
 * the page reads posted hidden fields into a charge master with its item lines and one points
 * payment, checks them, and passes the record to the consume-charge business layer. The caller
 * gets back plain text: "ok|" plus the business number, or an error. Without act, only the first
 * load runs, and it presets the SMS-notify checkbox from the business configuration. Add reports
 * failure through its boolean result and out text rather than exceptions, in three stages: binding
 * and field checks, customer-type payment rules, then the charge call.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Xml.Linq;
using System.Web.SessionState;

using PRINENOR.Modules.ObneVel.Core;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Modules.ObneVel.Core.Business;
using PRINENOR.Modules.ObneVel.Core.Business.Consume;
using PRINENOR.Modules.ObneVel.Core.Model.Consume;

using SystemInfo = PRINENOR.FX.Core.SystemInfo;
namespace PRINENOR.Modules.ObneVel.consume
{
    public partial class normalpoint_charge : PRINENOR.Modules.ObneVel.WebBase.BasePage_Edit
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string act = Request.QueryString["act"];

            if (!string.IsNullOrEmpty(act))      //有传入请求参数[act],则先处理相应的服务端业务
            {
                // Lowercasing lets "ADD" or "Add" reach the "add" case.
                act = act.ToLower();

                // isSuccess stays false for any act other than "add", so unknown actions fall into
                // the error branch below.
                bool isSuccess = false;
                string bizNo = null;
                string errorInfo = null;

                switch (act)
                {
                    case "add": //添加
                        isSuccess = this.Add(out bizNo, out errorInfo);
                        break;
                }

                if (isSuccess)
                {
                    // The reply is pipe-separated text, for example "ok|" followed by the number
                    // the charge produced. Response.End stops the rest of the page from rendering,
                    // so only this text is returned.
                    this.Response.Write("ok" + "|" + bizNo);
                    Response.End();
                }
                else
                {
                    // For an unknown act, errorInfo is still null here, so it is replaced with a
                    // message that quotes the received value.
                    if (act != "add")
                    {
                        errorInfo = "未知的参数值：act=" + act;
                    }

                    // For a failed add, the text comes from Add; missing-field errors there start
                    // with a "01|" prefix.
                    base.ResponseError(errorInfo);
                }
            }
            else
            {
                // On postbacks the checkbox keeps whatever state the user posted.
                if (!this.Page.IsPostBack)
                {
                    if (this.SystemConfig.BizConfigInfo.NotifyMemberWhenCharged)
                    {
                        //是否短信通知会员消费信息
                        this.ckbNotify.Checked = true;
                    }
                }
            }
        }

        #region 业务方法区

        /// <summary>
        /// 添加[收费信息及明细信息]
        /// </summary>
        private bool Add(out string bizNo, out string errorInfo)
        {
            // Both outs start empty, so every early return below leaves non-null values for
            // Page_Load.
            bizNo = string.Empty;
            errorInfo = string.Empty;

            // Levels "1" and "2" are rejected before any form data is read, with a message built
            // from the level name.
            if (SystemInfo.SoftInfo.SoftLevel == "1" || SystemInfo.SoftInfo.SoftLevel == "2")      //只有旗舰版才允许登分
            {
                errorInfo = this.GetSoftFunctionLimitNoteMsg(SystemInfo.SoftInfo.SoftLevelName);

                return false;
            }

            #region 数据赋值

            ChargeMasterInfo charge = new ChargeMasterInfo();

            // Parse failures, such as a missing or non-numeric total, price or quantity, and the
            // negative-value exception all land in the catch below, which prefixes the message.
            try
            {
                charge.Name = Request.Form["hfMemberName"];
                charge.MemberID = Request.Form["hfMemberID"];
                charge.CardNo = Request.Form["hfCardNo"];
                charge.MobileNo = Request.Form["hfMobileNo"];
                charge.Costs = Decimal.Parse(Request.Form["hfTotalAmount"]);          //消费金额总额以后台为准
                charge.Charges = 0.1m;               //固定为0.1,以保证相应的消费规则能正常触发，因为本次收费的真正的费用以每次单项消费的收费金额为准
                // Worked example: a total of 25.00 gives Discounts 24.90, with PayAmount and
                // SK_Amount both 0.10 and change 0.
                charge.Discounts = charge.Costs - charge.Charges;
                charge.PayAmount = charge.Charges;
                charge.SK_Amount = charge.Charges;    //可以根据具体情况调整[实收金额]
                charge.ZL_Amount = 0m;
                charge.Remark = Utils.StringHelper.HtmlEncode(Request.Form["txtRemark"]);
                charge.Customer_Type = ((int)PRINENOR.Modules.ObneVel.Core.Enums.ConsumeCharge.CustomerType.Member).ToString("d");

                //no item picked: none of its fields is posted
                string hfItemType = Request.Form["hfItemType"] ?? string.Empty;
                string hfItemName = Request.Form["hfItemName"] ?? string.Empty;
                string hfItemCode = Request.Form["hfItemCode"] ?? string.Empty;
                string hfUnit = Request.Form["hfUnit"] ?? string.Empty;
                string txtPrice = Request.Form["txtPrice"] ?? string.Empty;
                string txtQuantity = Request.Form["txtQuantity"] ?? string.Empty;
                string hfAmount = Request.Form["hfAmount"] ?? string.Empty;
                string txtWaiterName = Request.Form["txtWaiterName"] ?? string.Empty;
                string hfWaiterCode = Request.Form["hfWaiterCode"] ?? string.Empty;

                // Each posted field is a comma-joined list with one entry per item row, and index
                // i reads the same row from every array. Only the names drop empty entries, so the
                // name count decides how many rows are read.
                string[] arr_hfItemType = hfItemType.Split(',');
                string[] arr_hfItemName = hfItemName.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                string[] arr_hfItemCode = hfItemCode.Split(',');
                string[] arr_hfUnit = hfUnit.Split(',');
                string[] arr_txtPrice = txtPrice.Split(',');
                string[] arr_txtQuantity = txtQuantity.Split(',');
                string[] arr_hfAmount = hfAmount.Split(',');
                string[] arr_txtWaiterName = txtWaiterName.Split(',');
                string[] arr_hfWaiterCode = hfWaiterCode.Split(',');

                List<ChargeItemInfo> items = new List<ChargeItemInfo>();
                ChargeItemInfo itemInfo = null;

                // With no item posted, the name array is empty and the loop runs zero times; the
                // empty-list check further down then returns its error.
                for (int i = 0; i < arr_hfItemName.Length; i++)
                {
                    string item_Type = arr_hfItemType[i];
                    string item_Name = arr_hfItemName[i];
                    string item_Code = arr_hfItemCode[i];
                    string unit = arr_hfUnit[i];
                    string price = arr_txtPrice[i];
                    string quantity = arr_txtQuantity[i];
                    string amount = arr_hfAmount[i];
                    string waiterName = arr_txtWaiterName[i];
                    string waiterCode = arr_hfWaiterCode[i];

                    itemInfo = new ChargeItemInfo();

                    itemInfo.Item_Type = item_Type;
                    itemInfo.Item_Name = item_Name;
                    itemInfo.Item_Code = item_Code;
                    itemInfo.Unit = unit;
                    itemInfo.Price = Decimal.Parse(price);
                    itemInfo.Quantity = Decimal.Parse(quantity);
                    // Example: price 12.5 and quantity 2 give Costs 25.0 and Discounts 24.9,
                    // whatever amount was posted in hfAmount.
                    itemInfo.Costs = itemInfo.Price * itemInfo.Quantity;   //消费金额以后台计算为准
                    itemInfo.Charges = 0.1m;      //固定为0.1,以保证相应的消费规则能正常触发，因为本次收费的真正的费用以每次单项消费的收费金额为准
                    itemInfo.Discounts = itemInfo.Costs - itemInfo.Charges;
                    itemInfo.Discount_Desc = "";
                    itemInfo.Waiter_Name = waiterName;
                    itemInfo.Waiter_Code = waiterCode;
                    itemInfo.Settle_Account_Flag = ((int)OperatorSettleAccountFlag.NotSettleAccount).ToString("d"); //未日结

                    // This check runs after parsing but before the row is added. The exception
                    // goes to the outer catch, so one negative row aborts the whole charge.
                    if (itemInfo.Price < 0m || itemInfo.Quantity < 0m)
                    {
                        throw new Exception("单价和数量均不能为负数！");
                    }

                    items.Add(itemInfo);
                }

                charge.ChargeItems = items;

                List<ChargePaymentInfo> payments = new List<ChargePaymentInfo>();
                ChargePaymentInfo paymentInfo = null;

                // Exactly one payment is built, of the points pay type, carrying the master's
                // PayAmount (0.1).
                paymentInfo = new ChargePaymentInfo();

                paymentInfo.PayAmount = charge.PayAmount;        //支付金额是根据实收金额得来的

                paymentInfo.PayType_Code = ((int)PRINENOR.Modules.ObneVel.Core.Enums.PayType.Point).ToString("d");
                paymentInfo.PayType_Name = PRINENOR.Modules.ObneVel.Core.Enums.PayTypeConverter.Convert_Value_ToText(paymentInfo.PayType_Code);

                paymentInfo.Certificate_No = "";

                payments.Add(paymentInfo);

                charge.Payments = payments;

                //拼装字段[Charge_Pay_Desc]：支付方式描述
                string charge_Pay_Desc = "";
                // With the single payment above, the first branch applies and the description is
                // just the pay type name. The multi-payment form would read like "A(0.10),B(5.00)"
                // once the leading comma is removed.
                if (charge.Payments.Count == 1)
                {
                    charge_Pay_Desc = charge.Payments[0].PayType_Name;
                }
                else if (charge.Payments.Count > 1)
                {
                    foreach (var payment in payments)
                    {
                        charge_Pay_Desc = charge_Pay_Desc + "," + payment.PayType_Name + "(" + payment.PayAmount.ToString("F2") + ")";
                    }

                    if (charge_Pay_Desc.StartsWith(","))  //此时需要将逗号去掉
                    {
                        charge_Pay_Desc = charge_Pay_Desc.Remove(0, 1);
                    }
                }

                charge.PayType_Desc = charge_Pay_Desc;

                // The gift list is always empty here, so the loop does not run and Gift_Desc stays
                // "".
                List<ChargeGiftInfo> gifts = new List<ChargeGiftInfo>();
                charge.Gifts = gifts;
                string charge_Gift_Desc = "";

                foreach (var gift in gifts)
                {
                    charge_Gift_Desc = charge_Gift_Desc + "," + gift.Item_Name + "(" + gift.Quantity.ToString() + ")";
                }

                if (charge_Gift_Desc.StartsWith(","))  //此时需要将逗号去掉
                {
                    charge_Gift_Desc = charge_Pay_Desc.Remove(0, 1);
                }

                charge.Gift_Desc = charge_Gift_Desc;

                // Customer_Type was set to Member above, so these four checks always run. Each
                // returns a "01|"-prefixed message naming the empty field.
                if (charge.Customer_Type == ((int)PRINENOR.Modules.ObneVel.Core.Enums.ConsumeCharge.CustomerType.Member).ToString("d"))
                {
                    if (string.IsNullOrEmpty(charge.Name))
                    {
                        errorInfo = "01|[会员姓名]该项不能为空!";

                        return false;
                    }

                    if (string.IsNullOrEmpty(charge.MemberID))
                    {
                        errorInfo = "01|[会员ID]该项不能为空!";

                        return false;
                    }

                    if (string.IsNullOrEmpty(charge.CardNo))
                    {
                        errorInfo = "01|[会员卡号]该项不能为空!";

                        return false;
                    }

                    if (string.IsNullOrEmpty(charge.MobileNo))
                    {
                        errorInfo = "01|[手机号]该项不能为空!";

                        return false;
                    }
                }

                // This fails only if the pay type converter returned an empty name.
                if (string.IsNullOrEmpty(charge.PayType_Desc))
                {
                    errorInfo = "01|[支付方式]该项不能为空!";

                    return false;
                }

                if (charge.ChargeItems.Count == 0)
                {
                    errorInfo = "消费清单不能为空！";

                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;

                return false;
            }

            //额外的业务逻辑校验，比如：散客逻辑，会员逻辑，特别注意：本逻辑的校验用户是不可见的，仅仅用于防止JS校验的失效或被屏蔽
            try
            {
                //散客核心业务流程校验：如果是散客则支付方式不允许为余额支付
                ChargePaymentInfo inadmissiblePayment = null;

                // With the type fixed to Member, the free-customer branch is not taken. In the
                // member branch, the balance lookup happens only when a wallet payment exists; the
                // single points payment means Find returns null and no balance is queried.
                if (charge.Customer_Type == ((int)PRINENOR.Modules.ObneVel.Core.Enums.ConsumeCharge.CustomerType.FreeCustomer).ToString("d"))
                {
                    inadmissiblePayment = charge.Payments.Find(payment => payment.PayType_Code == ((int)PayType.Wallet).ToString("d"));

                    if (inadmissiblePayment != null)
                    {
                        string payTypeName = PayTypeConverter.Convert_Value_ToText(inadmissiblePayment.PayType_Code);

                        errorInfo = "对于散客，支付方式不能为：" + payTypeName + "！";

                        return false;
                    }
                }
                else
                {
                    //会员的情况下
                    if (charge.Customer_Type == ((int)PRINENOR.Modules.ObneVel.Core.Enums.ConsumeCharge.CustomerType.Member).ToString("d"))
                    {
                        inadmissiblePayment = charge.Payments.Find(payment => payment.PayType_Code == ((int)PayType.Wallet).ToString("d"));

                        if (inadmissiblePayment != null)       //存在客户采用余额支付的情况
                        {
                            // The balance is compared with the wallet payment's amount. For
                            // example, a balance of 50.00 against a payment of 60.00 fails, and
                            // the message shows "50.00".
                            Decimal walletAccoutTotal = new Member().GetWalletAccountBalance(charge.MemberID);

                            if (walletAccoutTotal < inadmissiblePayment.PayAmount)
                            {
                                errorInfo = "会员卡钱包余额（" + walletAccoutTotal.ToString("F2") + "）不足！";

                                return false;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                errorInfo = "业务校验失败：" + ex.Message;

                return false;
            }
            #endregion

            try
            {
                //对charge.Charge_Biz_Type赋值为消费收费，表明此收费为消费收费类型
                charge.Charge_Biz_Type = ((int)PRINENOR.Modules.ObneVel.Core.Enums.ConsumeCharge.ChargeBizType.NormalPointConsumeCharge).ToString("d");
                // This charge type carries no point card, so the card ID is 0 and the card fields
                // are empty.
                charge.Member_PointCardID = 0;
                charge.PointCard_ID = "";
                charge.PointCard_Name = "";
                // Both master and items start as not settled, so they are counted in the later day
                // settlement.
                charge.Settle_Account_Flag = ((int)OperatorSettleAccountFlag.NotSettleAccount).ToString("d"); //未日结，用于POS端日结
                // Operator and shop details come from the page's inherited properties, so the
                // record is stamped with the current session's employee and shop.
                charge.Operate_Date = DateTime.Now;
                charge.Operator_Code = this.EmployeeID;
                charge.Operator_Name = this.EmployeeName;
                charge.Shop_Code = this.ShopCode;
                charge.Shop_Name = this.ShopName;


                string tips = null;

                // On success, Charge fills bizNo, which Page_Load returns after "ok|". On false,
                // tips holds the reason and becomes errorInfo. Any exception it throws is caught
                // below and prefixed.
                if (new PRINENOR.Modules.ObneVel.Core.Business.Consume.ConsumeCharge().Charge(charge, this.SystemConfig,out bizNo, out tips))
                {
                    //处理完毕
                    return true;
                }
                else
                {
                    errorInfo = tips;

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
