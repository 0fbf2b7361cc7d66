/*
 * Serves the consumption charge form and also accepts its submission. A request with act=add runs
 * Add, which reads the posted hidden fields into a ChargeMasterInfo with payment lines and item
 * lines. Add checks the totals against the client's own sum and hands the model to
 * ConsumeCharge.Charge. The reply is "ok|" plus the business number, or goes through
 * ResponseError. A request without act that is not a postback sets up the pay-type list, the print
 * and notify checkboxes, the item lookup source and the point ratio from
 * SystemConfig.BizConfigInfo.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Modules.ObneVel.Core.Business;
using PRINENOR.Modules.ObneVel.Core.Model;
using PRINENOR.Modules.ObneVel.Core.Business.Consume;
using PRINENOR.Modules.ObneVel.Core.Model.Consume;
using PRINENOR.Modules.ObneVel.Core.Enums;
using ConsumeCharge = PRINENOR.Modules.ObneVel.Core.Enums.ConsumeCharge;

using System.Collections.Generic;

namespace PRINENOR.Modules.ObneVel.consume
{
    public partial class charge_v2 : BasePage_Edit
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string action = Request.QueryString["act"];

            // A present act marks a submission request. Such requests always end here, either
            // through Response.End or through the return below, so the form setup never runs for
            // them.
            if (!string.IsNullOrEmpty(action))
            {
                action = action.ToLower();
                bool success = false;
                string bizNo = null;
                string errorInfo = null;
                switch (action)
                {
                    case "add":
                        {
                            success = Add(out bizNo, out errorInfo);
                            break;
                        }
                    default:
                        break;
                }

                if (success)
                {
                    // The client splits the reply on "|" to get the business number created by
                    // ConsumeCharge.Charge.
                    Response.Write("ok|" + bizNo);
                    Response.End();
                }
                else 
                {
                    // For act=add the message is the one Add set, often prefixed with "01|". Any
                    // other act value is reported as unknown.
                    if (action != "add")
                    {
                        errorInfo = "未知的参数值：act=" + action;
                    }
                    this.ResponseError(errorInfo);
                    return;
                }

            }

            // Form defaults are applied only on the first GET, so postbacks keep the user's
            // choices.
            if (Page.IsPostBack == false)
            {
                LoadPayTypes();

                if (SystemConfig.BizConfigInfo.PrintConsumeChargeBill)
                {
                    this.ckbPrintBill.Checked = true;
                }
                if (SystemConfig.BizConfigInfo.NotifyMemberWhenCharged)
                {
                    this.ckbNotify.Checked = true;
                }

                // Both branches pass the same arguments to the client lookup handler and differ
                // only in the data-source page. The stock-aware source is used when charge items
                // take part in stock management.
                if (SystemConfig.BizConfigInfo.ChargeItem_Apply_StockManage)
                {
                    this.txtItemName.AddAttributes("onfocus"
                        , "ObvaLinSmartDropDownList_OnfocusHandler(this, '../smartdropdownlist_datasrc/get_chargeitems_with_stock.aspx',true,true,500,180);");
                }
                else
                {
                    this.txtItemName.AddAttributes("onfocus"
                       , "ObvaLinSmartDropDownList_OnfocusHandler(this, '../smartdropdownlist_datasrc/get_chargeitems.aspx',true,true,500,180);");
                }

                // Passes the configured Point_XS_Equal_Money value to the page's script through a
                // hidden field.
                this.hfPointXSEqualMoney.Value = SystemConfig.BizConfigInfo.Point_XS_Equal_Money.ToString();                           
            }
        }

        /// <summary>
        /// Each item shows PayTypeConverter's text, and its value is the enum's numeric string.
        /// That value is what Add later reads back from ddlPayTypes. Voucher is not listed, because
        /// Add builds a voucher payment separately from hfVoucherNo.
        /// </summary>
        public void LoadPayTypes()
        {            
            ListItem item = null;
            item = new ListItem(PayTypeConverter.Convert_Value_ToText(((int)PayType.Cash).ToString("d")), ((int)PayType.Cash).ToString("d"));
            ddlPayTypes.Items.Add(item);

            item = new ListItem(PayTypeConverter.Convert_Value_ToText(((int)PayType.Wallet).ToString("d")), ((int)PayType.Wallet).ToString("d"));
            ddlPayTypes.Items.Add(item);


            item = new ListItem(PayTypeConverter.Convert_Value_ToText(((int)PayType.DebitCard).ToString("d")), ((int)PayType.DebitCard).ToString("d"));
            ddlPayTypes.Items.Add(item);


            item = new ListItem(PayTypeConverter.Convert_Value_ToText(((int)PayType.Weixin).ToString("d")), ((int)PayType.Weixin).ToString("d"));
            ddlPayTypes.Items.Add(item);

            item = new ListItem(PayTypeConverter.Convert_Value_ToText(((int)PayType.Zhifubao).ToString("d")), ((int)PayType.Zhifubao).ToString("d"));
            ddlPayTypes.Items.Add(item);

            item = new ListItem(PayTypeConverter.Convert_Value_ToText(((int)PayType.Zhifubao).ToString("d")), ((int)PayType.Zhifubao).ToString("d"));
            ddlPayTypes.Items.Add(item);
                        
            item = new ListItem(PayTypeConverter.Convert_Value_ToText(((int)PayType.Zhifubao).ToString("d")), ((int)PayType.Zhifubao).ToString("d"));
            ddlPayTypes.Items.Add(item);

            item = new ListItem(PayTypeConverter.Convert_Value_ToText(((int)PayType.Other).ToString("d")), ((int)PayType.Other).ToString("d"));
            ddlPayTypes.Items.Add(item);
        }


        /// <summary>
        /// Has two phases. The first reads and validates the posted data; any exception there
        /// becomes "数据赋值及校验失败：" plus its message. The second stamps fixed fields and submits the
        /// model, and exceptions there are reported separately. Returns true only when
        /// ConsumeCharge.Charge succeeds, and bizNo is set only in that case.
        /// </summary>
        private bool Add(out string bizNo, out string errorInfo)
        {
            bizNo = string.Empty;
            errorInfo = string.Empty;

            ChargeMasterInfo newModel = new ChargeMasterInfo();

            string voucherID = "";
            try
            {
                newModel.Name = Request.Form["hfMemberName"];
                newModel.MemberID = Request.Form["hfMemberID"];
                newModel.CardNo = Request.Form["hfCardNo"];
                newModel.MobileNo = Request.Form["hfMobileNo"];                
                // hfTotalAmount is the pre-discount total and is required; a parse failure ends
                // Add through the outer catch.
                newModel.Costs = decimal.Parse(Request.Form["hfTotalAmount"]);
                try
                {
                    // The received and change amounts come from the query string, not the form. If
                    // either one is missing or fails to parse, both fall back to 0.
                    newModel.SK_Amount = decimal.Parse(Request.QueryString["sk"]);                    
                    newModel.ZL_Amount = decimal.Parse(Request.QueryString["zl"]);
                }
                catch
                {
                    newModel.SK_Amount = 0.0M;
                    newModel.ZL_Amount = 0.0M;
                }
                // The remark is HTML-encoded before it is stored and before any strategy note is
                // appended.
                newModel.Remark = Utils.StringHelper.HtmlEncode(Request.Form["txtRemark"]);

                string strategyCode = Request.Form["hfStrategyCode"];

                // The strategy code is recorded in the remark, joined with "；" when the user
                // already typed a remark.
                if (newModel.Charges != newModel.Costs && !string.IsNullOrEmpty(strategyCode))
                {
                    if (string.IsNullOrEmpty(newModel.Remark))
                    {
                        newModel.Remark = "应用了营销策略（策略代码："+strategyCode +")";
                    }
                    else
                    {
                        newModel.Remark = newModel.Remark + "；应用了营销策略（策略代码：" + strategyCode + ")";
                    }
                }

                // A checkbox that is not ticked is not posted at all, so an empty value means
                // member. A walk-in customer also gets the fixed name "散客" in place of any posted
                // member name.
                if (string.IsNullOrEmpty(Request.Form["ckbIsFreeCustomer"]))
                {
                    newModel.Customer_Type = ((int)ConsumeCharge.CustomerType.Member).ToString("d");
                }
                else
                {
                    newModel.Customer_Type = ((int)ConsumeCharge.CustomerType.FreeCustomer).ToString("d");
                    newModel.Name = "散客";
                }

                newModel.DebtCustomerName = Request.Form["txtDebtCustomerName"];
                newModel.DebtMobileNo = Request.Form["txtDebtMobileNo"];

                decimal payAmount = 0.00M;
                decimal voucherFaceValue = 0.00M;

                try
                {
                    // The paid amount must parse and be non-negative; 0 is allowed. Either failure
                    // is caught just below and reported as "01|支付金额不是有效的数字!".
                    payAmount = decimal.Parse(Request.Form["hfPayAmount"]);
                    if (payAmount < 0.0M)
                    {
                        throw new Exception("支付金额算数溢出！");
                    }
                }
                catch
                {
                    errorInfo = "01|支付金额不是有效的数字!";
                    return false;
                }

                voucherID = Request.Form["hfVoucherNo"];

                // The voucher face value is read only when a voucher number was posted.
                if (string.IsNullOrEmpty(voucherID) == false)
                {
                    try
                    {
                        voucherFaceValue = decimal.Parse(Request.Form["hfVoucherFaceValue"]);
                        if (payAmount < 0.0M)
                        {
                            throw new Exception("代金券面值算数溢出！");
                        }
                    }
                    catch
                    {
                        errorInfo = "01|代金券面值不是有效的数字!";
                        return false;
                    }
                }

                List<ChargePaymentInfo> payments = new List<ChargePaymentInfo>();
                ChargePaymentInfo payment = null;

                // At most two payment lines are built: one with the dropdown's pay type when
                // payAmount > 0, and a Voucher line carrying the voucher number when the face
                // value > 0.
                if (payAmount > 0.0M)
                {
                    payment = new ChargePaymentInfo();
                    payment.PayAmount = payAmount;
                    payment.PayType_Code = Request.Form["ddlPayTypes"];
                    payment.PayType_Name = PayTypeConverter.Convert_Value_ToText(payment.PayType_Code);
                    payment.Certificate_No = "";
                    payments.Add(payment);
                }

                if (voucherFaceValue > 0.0M)
                {
                    payment = new ChargePaymentInfo();
                    payment.PayAmount = voucherFaceValue;
                    payment.PayType_Code = ((int)PayType.Voucher).ToString("d");
                    payment.PayType_Name = PayTypeConverter.Convert_Value_ToText(payment.PayType_Code);
                    payment.Certificate_No = voucherID;
                    payments.Add(payment);
                }

                // This line can only be added when payAmount is 0, since a positive amount would
                // already have created a line. It therefore always carries 0, which keeps
                // PayType_Desc non-empty; the Charges check below then rejects the zero total.
                if (newModel.Charges == 0.00M && payments.Count == 0)
                {
                    payment = new ChargePaymentInfo();
                    payment.PayAmount = payAmount;
                    payment.PayType_Code = ((int)PayType.Wallet).ToString("d");
                    payment.PayType_Name = PayTypeConverter.Convert_Value_ToText(payment.PayType_Code);
                    payment.Certificate_No = "";
                    payments.Add(payment);                   
                }
                                
                newModel.Payments = payments;

                string payTypeDesc = "";

                // One payment gives just its name. Several give "Name(amount)" items joined by
                // commas with the leading comma removed, e.g. "A(80.00),B(20.00)".
                if (newModel.Payments.Count == 1)
                {
                    payTypeDesc = newModel.Payments[0].PayType_Name;
                }
                else if (newModel.Payments.Count > 1)
                {
                    foreach (ChargePaymentInfo payItem in payments)
                    {
                        payTypeDesc += "," + payItem.PayType_Name + "(" + payItem.PayAmount.ToString("F2") + ")";
                    }

                    if (payTypeDesc.StartsWith(","))
                    {
                        payTypeDesc = payTypeDesc.Remove(0, 1);
                    }
                }

                newModel.PayType_Desc = payTypeDesc;
                // With Costs 120, payAmount 80 and a voucher of 20, PayAmount and Charges become
                // 100 and Discounts becomes 20.
                newModel.PayAmount = payAmount + voucherFaceValue;
                newModel.Charges = newModel.PayAmount;
                newModel.Discounts = newModel.Costs - newModel.PayAmount;
                
                
                //no item picked: none of its fields is posted
                string[] itemTypes = (Request.Form["hfItemType"] ?? string.Empty).Split(',');
                string[] itemCategories = (Request.Form["hfItemCategory"] ?? string.Empty).Split(',');
                // The loop count comes from itemNames, which drops empty entries, while every
                // other array keeps all its entries. The arrays are matched by position, so an
                // index missing from any of them throws and ends Add through the outer catch.
                string[] itemNames = (Request.Form["hfItemName"] ?? string.Empty).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                string[] itemCodes = (Request.Form["hfItemCode"] ?? string.Empty).Split(',');
                string[] units = (Request.Form["hfUnit"] ?? string.Empty).Split(',');
                string[] prices = (Request.Form["hfPrice"] ?? string.Empty).Split(',');
                string[] finalPrices = (Request.Form["txtFinalPrice"] ?? string.Empty).Split(',');
                string[] quntities = (Request.Form["txtQuantity"] ?? string.Empty).Split(',');
                string[] amounts = (Request.Form["hfAmount"] ?? string.Empty).Split(',');
                string[] waiteres = (Request.Form["txtWaiterName"] ?? string.Empty).Split(',');
                string[] waiterCodeses = (Request.Form["hfWaiterCode"] ?? string.Empty).Split(',');

                List<ChargeItemInfo> chargeItems = new List<ChargeItemInfo>();
                ChargeItemInfo chargeItem = null;


                decimal costs = decimal.Parse(Request.Form["hfTotalAmount"]);
                decimal charges_from_client = decimal.Parse(Request.Form["hfTotalCharges"]); //客户端计算的总金额
                //用于保存服务应用每个项目乘以数量后再相加的总金额
                decimal charges_from_server = 0.0M;

                // With nothing picked, itemNames is empty and no line is built, even though each
                // other split yields one empty entry.
                for (int i = 0; i < itemNames.Length; i++)
                {
                    string itemType = itemTypes[i];
                    string itemCategory = itemCategories[i];
                    string itemName = itemNames[i];
                    string itemCode = itemCodes[i];
                    string unit = units[i];
                    string price = prices[i];
                    string finalPrice = finalPrices[i];
                    string quntity = quntities[i];
                    string amount = amounts[i];
                    string waiter = waiteres[i];
                    string waiterCode = waiterCodeses[i];

                    chargeItem = new ChargeItemInfo();

                    chargeItem.Item_Type = itemType;
                    chargeItem.Item_Category = itemCategory;
                    chargeItem.Item_Name = itemName;
                    chargeItem.Item_Code = itemCode;
                    chargeItem.Unit = unit;
                    chargeItem.Price = decimal.Parse(price);
                    chargeItem.Quantity = decimal.Parse(quntity);
                    // With price 50, final price 40 and quantity 2, Costs is 100, Charges is 80
                    // and Discounts is 20.
                    chargeItem.Costs = chargeItem.Price * chargeItem.Quantity;
                    //最终价格乘以数量得到的金额
                    chargeItem.Charges = decimal.Parse(finalPrice)* chargeItem.Quantity;
                    chargeItem.Discounts = chargeItem.Costs - chargeItem.Charges;
                    chargeItem.Discount_Desc = "";
                    chargeItem.Waiter_Name = waiter;
                    chargeItem.Waiter_Code = waiterCode;
                    chargeItem.Settle_Account_Flag = ((int)OperatorSettleAccountFlag.NotSettleAccount).ToString("d"); ;
                    

                    // The check runs after the amounts are computed. Its exception is reported
                    // through the outer catch with this message appended.
                    if (chargeItem.Price < 0.00M || chargeItem.Quantity < 0.00M)
                    {
                        throw new Exception("单价和数量均不能为负数！");
                    }

                    // This sum covers the posted lines only; it is what is compared with the
                    // client total below.
                    charges_from_server = charges_from_server + chargeItem.Charges;

                    chargeItems.Add(chargeItem);
                }

                // A balancing line is added with price 0 and quantity 1, whose Charges is the gap
                // between the amount paid and the item sum. With items summing to 80 and 75 paid,
                // its Charges is -5 and its Discounts is 5. The stored lines then add up to
                // newModel.Charges.
                if (charges_from_server != newModel.Charges)
                {
                    chargeItem = new ChargeItemInfo();

                    chargeItem.Item_Type = "1";
                    chargeItem.Item_Category = "0999";
                    chargeItem.Item_Name = "整体优惠项目";
                    chargeItem.Item_Code = "00001";
                    chargeItem.Unit = "次";
                    chargeItem.Price = 0.00M;
                    chargeItem.Quantity = 1.00M;
                    chargeItem.Costs = chargeItem.Price * chargeItem.Quantity;
                    chargeItem.Charges = newModel.Charges - charges_from_server;
                    chargeItem.Discounts = chargeItem.Costs - chargeItem.Charges;
                    chargeItem.Discount_Desc = "";
                    chargeItem.Waiter_Name = "";
                    chargeItem.Waiter_Code = "";
                    chargeItem.Settle_Account_Flag = ((int)OperatorSettleAccountFlag.NotSettleAccount).ToString("d");
                    chargeItems.Add(chargeItem);
                }

                newModel.ChargeItems = chargeItems;

                // Nothing is ever added to gifts here, so the loop does not run and Gift_Desc
                // stays empty.
                List<ChargeGiftInfo> gifts = new List<ChargeGiftInfo>();

                string gift_desc = "";

                foreach (ChargeGiftInfo giftItem in gifts)
                {
                    gift_desc = gift_desc + "," + giftItem.Item_Name + "(" + giftItem.Quantity.ToString() + ")";
                }

                if (gift_desc.StartsWith(","))
                {
                    gift_desc = payTypeDesc.Remove(0, 1);
                }

                newModel.Gifts = gifts;
                newModel.Gift_Desc = gift_desc;


                // Member fields are checked in order: name, ID, card number, then mobile number.
                // Only the first empty one is reported.
                if (newModel.Customer_Type == ((int)ConsumeCharge.CustomerType.Member).ToString("d"))
                {
                    if (string.IsNullOrEmpty(newModel.Name))
                    {
                        errorInfo = "01|" + "[会员姓名]该项不能为空!";
                        return false;
                    }

                    if (string.IsNullOrEmpty(newModel.MemberID))
                    {
                        errorInfo = "01|" + "[会员ID]该项不能为空!";
                        return false;
                    }

                    if (string.IsNullOrEmpty(newModel.CardNo))
                    {
                        errorInfo = "01|" + "[会员卡号]该项不能为空!";
                        return false;
                    }

                    if (string.IsNullOrEmpty(newModel.MobileNo))
                    {
                        errorInfo = "01|" + "[手机号]该项不能为空!";
                        return false;
                    }
                }

                // The pay-type description is empty only when no payment line exists.
                if (string.IsNullOrEmpty(newModel.PayType_Desc))
                {
                    errorInfo = "01|" + "[支付方式]该项不能为空!";
                    return false;
                }

                // A total paid of 0 is rejected here, including the zero Wallet fallback added
                // above.
                if (newModel.Charges <= 0)
                {
                    errorInfo = "01|" + "[消费金额]该项必须为大于0的数字!";
                    return false;
                }

                // This is an exact decimal comparison of the client's total with the item sum
                // computed before the balancing line. A difference of 0.01 is enough to refuse the
                // charge.
                if (charges_from_client != charges_from_server)
                {
                    errorInfo = "服务前端计算的总金额与客户端计算的总金额不相等，暂时不能结算！这可能是由于四舍五入的误差导致的！";
                    return false;
                }

                if (newModel.ChargeItems.Count == 0)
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

            bool submitResult = false;

            try
            {
                // Every charge from this page is a normal consumption charge with no point card,
                // and starts as not settled.
                newModel.Charge_Biz_Type = ((int)ConsumeCharge.ChargeBizType.NormalConsumeCharge).ToString("d");
                newModel.Member_PointCardID = 0;
                newModel.PointCard_ID = "";
                newModel.PointCard_Name = "";
                newModel.Settle_Account_Flag = ((int)OperatorSettleAccountFlag.NotSettleAccount).ToString("d");
                
                newModel.Operate_Date = DateTime.Now;
                // The operator and shop come from the logged-in context exposed by BasePage_Edit.
                newModel.Operator_Code = EmployeeID;
                newModel.Operator_Name = EmployeeName;

                newModel.Shop_Code = ShopCode;
                newModel.Shop_Name = ShopName;


                string vipBizNoListExJson = string.Empty;
                // On failure, the text Charge returns through vipBizNoListExJson is passed on as
                // the error message.
                bool doResult = new Core.Business.Consume.ConsumeCharge().Charge(newModel, SystemConfig, out bizNo, out vipBizNoListExJson);

                if (doResult)
                {
                    submitResult = true;                    
                }                
                else
                {
                    errorInfo = vipBizNoListExJson;
                    submitResult = false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "执行收费时发生异常：" + ex.Message;
                submitResult = false;
            }

            // Stays false when Charge returns false or throws. In both cases errorInfo carries the
            // reason back to Page_Load.
            return submitResult;
        }
    }
}
