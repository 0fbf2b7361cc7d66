/*
 * Records a member's consumption charge that is paid by points, and checks a member's password,
 * for calls from the page's own script. Page_Load sends any request with an act query value to Add
 * or VerifyPassword and answers in plain text instead of rendering the page. Add builds a
 * ChargeMasterInfo from posted hidden fields and comma-separated item lists, then runs three
 * guarded stages in order: it assigns and validates the data, checks business rules, and saves
 * through ConsumeCharge.Charge. Each stage turns any exception into a message with its own prefix
 * and returns false. A plain page load only sets the notify checkbox and the password flag from
 * the system configuration.
 */
using System;
using System.Collections.Generic;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Models.Consume;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment;
using ConsumeChargeEnums = PRINENOR.Modules.Membershop.Core.Enums.ConsumeCharge;

namespace PRINENOR.Modules.Membershop.consume
{
    public partial class charge_by_point : BasePage_Edit
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // A non-empty act marks a script call; every branch below writes a text reply and ends
            // the response, so the form markup is never rendered for these calls.
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                bool result = false;
                string bizNo = null;
                string errorInfo = null;
                switch (act)
                {
                    case "add":
                        result = this.Add(out bizNo, out errorInfo);
                        break;
                    // This branch writes its own reply, either "ok" or the error text, and ends
                    // the response, so the shared reply code below is not used for it.
                    case "verifyPassword":
                        result = this.VerifyPassword(out errorInfo);
                        if (result)
                        {
                            this.Response.Write("ok");
                            this.Response.End();
                        }
                        else
                        {
                            this.Response.Write(errorInfo);
                            this.Response.End();
                        }
                        break;
                    default:
                        break;
                }

                // Only a successful add gets here with result true; the client gets "ok|" followed
                // by the business number that Charge produced.
                if (result)
                {
                    this.Response.Write("ok|" + bizNo);
                    this.Response.End();
                    return;
                }
                // A failed add keeps the message Add set. Any other act value, including an
                // unknown one, gets a message that quotes that value back.
                if (act != "add")
                {
                    errorInfo = "未知的参数值：act=" + act;
                }
                this.ResponseError(errorInfo);
                return;
            }
            if (!this.Page.IsPostBack)
            {
                // This only ever ticks the box; when the setting is off, the checkbox keeps its
                // markup default.
                if (this.SystemConfig.BizConfigInfo.NotifyMemberWhenCharged)
                {
                    this.ckbNotify.Checked = true;
                }
                // The page script reads this hidden field ("1" on, "0" off) to decide whether to
                // ask for a password before posting.
                this.hfVerifyPassword.Value = this.SystemConfig.BizConfigInfo.VerifyPassword_When_Consume ? "1" : "0";
            }
        }

        /// <summary>
        /// Returns true only when ConsumeCharge.Charge succeeds; bizNo is filled only in that case
        /// and otherwise stays empty.
        /// </summary>
        private bool Add(out string bizNo, out string errorInfo)
        {
            bizNo = string.Empty;
            errorInfo = string.Empty;

            ChargeMasterInfo masterInfo = new ChargeMasterInfo();
            try
            {                
                masterInfo.Name = Request.Form["hfMemberName"];
                masterInfo.MemberID = Request.Form["hfMemberID"];
                masterInfo.CardNo = Request.Form["hfCardNo"];
                masterInfo.MobileNo = Request.Form["hfMobileNo"];
                // A missing or non-numeric total throws here, and the catch below turns it into
                // the "数据赋值及校验失败" message.
                masterInfo.Costs = decimal.Parse(Request.Form["hfTotalAmount"]);
                masterInfo.Charges = 0.0m;
                // Nothing is charged in money, so the whole cost is booked as discount and the
                // paid, received and change amounts are zero; for example, a total of "120.50"
                // gives Costs 120.50, Discounts 120.50 and PayAmount 0.
                masterInfo.Discounts = masterInfo.Costs - masterInfo.Charges;
                masterInfo.PayAmount = masterInfo.Charges;
                masterInfo.SK_Amount = masterInfo.Charges;
                masterInfo.ZL_Amount = 0;
                masterInfo.Remark = PRINENOR.Utils.StringHelper.HtmlEncode(Request.Form["txtRemark"]);
                // Customer_Type is always Member here, so the member field checks below always
                // run.
                masterInfo.Customer_Type = ConsumeChargeEnums.CustomerType.Member.ToString("d");

                //no item picked: none of its fields is posted
                string itemTypeAll = Request.Form["hfItemType"] ?? string.Empty;
                string itemCagegoryAll = Request.Form["hfItemCategory"] ?? string.Empty;
                string itemNameAll = Request.Form["hfItemName"] ?? string.Empty;
                string itemCodeAll = Request.Form["hfItemCode"] ?? string.Empty;
                string unitAll = Request.Form["hfUnit"] ?? string.Empty;
                string priceAll = Request.Form["txtPrice"] ?? string.Empty;
                string quantityAll = Request.Form["txtQuantity"] ?? string.Empty;

                string hfAmount = Request.Form["hfAmount"] ?? string.Empty;

                string waiterNameAll = Request.Form["txtWaiterName"] ?? string.Empty;//6. 服务人员姓名
                string waiterCodeAll = Request.Form["hfWaiterCode"] ?? string.Empty;//7. 服务人员编号

                // Each field is posted as one comma-joined string, and position i in every array
                // describes the same item; "a,b,c" splits into three entries.
                string[] itemTypeArr = itemTypeAll.Split(new char[] { ',' });
                string[] itemCategoryArr = itemCagegoryAll.Split(new char[] { ',' });
                // Only the name list drops empty entries, and its length sets the loop count; with
                // no hfItemName posted it has zero items, so the loop never runs and the
                // empty-list check below rejects the charge.
                string[] itemNameArr = itemNameAll.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                string[] itemCodeArr = itemCodeAll.Split(new char[] { ',' });
                string[] unitArr = unitAll.Split(new char[] { ',' });
                string[] priceArr = priceAll.Split(new char[] { ',' });
                string[] quantityArr = quantityAll.Split(new char[] { ',' });
                string[] amountArr = hfAmount.Split(new char[] { ',' });

                string[] waiterNameArr = waiterNameAll.Split(new char[] { ',' });
                string[] waiterCodeArr = waiterCodeAll.Split(new char[] { ',' });
                List<ChargeItemInfo> itemInfoList = new List<ChargeItemInfo>();
                ChargeItemInfo itemInfo = null;
                // When another list has fewer entries than the name list, indexing past its end
                // throws, and the outer catch reports it as a data assignment failure.
                for (int i = 0; i < itemNameArr.Length; i++)
                {
                    string item_type = itemTypeArr[i];
                    string item_category = itemCategoryArr[i];
                    string item_name = itemNameArr[i];
                    string item_code = itemCodeArr[i];
                    string unit = unitArr[i];
                    string price = priceArr[i];
                    string quantity = quantityArr[i];
                    string amounts = amountArr[i];
                    string waiter_name = waiterNameArr[i];
                    string waiter_code = waiterCodeArr[i];

                    itemInfo = new ChargeItemInfo();
                    itemInfo.Item_Type = item_type;
                    itemInfo.Item_Category = item_category;
                    itemInfo.Item_Name = item_name;
                    itemInfo.Item_Code = item_code;
                    itemInfo.Unit = unit;
                    itemInfo.Price = decimal.Parse(price);
                    itemInfo.Quantity = decimal.Parse(quantity);
                    // Line cost is price times quantity and is booked wholly as discount; price 25
                    // and quantity 3 give Costs 75, Charges 0 and Discounts 75.
                    itemInfo.Costs = itemInfo.Price * itemInfo.Quantity;
                    itemInfo.Charges = 0.0m;
                    itemInfo.Discounts = itemInfo.Costs - itemInfo.Charges;
                    itemInfo.Discount_Desc = "";
                    itemInfo.Waiter_Name = waiter_name;
                    itemInfo.Waiter_Code = waiter_code;
                    // The check runs after parsing, so a negative value throws, the outer catch
                    // prefixes the message, and no item list is kept.
                    if (itemInfo.Price < 0 || itemInfo.Quantity < 0)
                    {
                        throw new Exception("单价和数量均不能为负数！");
                    }
                    itemInfoList.Add(itemInfo);
                }
                masterInfo.ChargeItems = itemInfoList;

                //构建消费支付列表
                List<ChargePaymentInfo> paymentInfoList = new List<ChargePaymentInfo>();
                // The charge always has exactly one payment, of type Point, for the master
                // PayAmount.
                ChargePaymentInfo paymentInfo = new ChargePaymentInfo();
                paymentInfo.PayAmount = masterInfo.PayAmount;
                paymentInfo.PayType_Code = PayType.Point.ToString("d");
                paymentInfo.PayType_Name = PayTypeConverter.Convert_Value_ToText(paymentInfo.PayType_Code);
                paymentInfo.Certificate_No = "";
                paymentInfoList.Add(paymentInfo);

                masterInfo.Payments = paymentInfoList;

                //消费支付类型描述
                string paytypeDesc = "";
                // With one payment the description is just its type name. With several it becomes
                // "name(amount)" pairs with the leading comma stripped; payments A 10 and B 5.5
                // give ",A(10.00),B(5.50)" and then "A(10.00),B(5.50)".
                if (masterInfo.Payments.Count == 1)
                {
                    paytypeDesc = masterInfo.Payments[0].PayType_Name;
                }
                else if (masterInfo.Payments.Count > 1)
                {
                    foreach (ChargePaymentInfo payment in paymentInfoList)
                    {
                        paytypeDesc += ("," + payment.PayType_Name + "(" + payment.PayAmount.ToString("F2") + ")");
                    }
                    if (paytypeDesc.StartsWith(","))
                    {
                        paytypeDesc = paytypeDesc.Remove(0, 1);
                    }
                }
                masterInfo.PayType_Desc = paytypeDesc;

                //构建消费赠品
                List<ChargeGiftInfo> listGifts = new List<ChargeGiftInfo>();
                masterInfo.Gifts = listGifts;
                string giftDesc = "";
                foreach (ChargeGiftInfo gift in listGifts)
                {
                    giftDesc += ("," + gift.Item_Name + "(" + gift.Quantity.ToString() + ")");
                }
                if (giftDesc.StartsWith(","))
                {
                    giftDesc = paytypeDesc.Remove(0, 1);
                }
                masterInfo.Gift_Desc = giftDesc;

                //校验                
                if (masterInfo.Customer_Type == ConsumeChargeEnums.CustomerType.Member.ToString("d"))
                {
                    // Name, member ID and mobile number come from hidden fields that the page
                    // fills when a member is picked; if any is empty, Add stops here before the
                    // password check.
                    if (string.IsNullOrEmpty(masterInfo.Name))
                    {
                        errorInfo = "01|[会员姓名]该项不能为空!";
                        return false;
                    }
                    if (string.IsNullOrEmpty(masterInfo.MemberID))
                    {
                        errorInfo = "01|[会员ID]该项不能为空!";
                        return false;
                    }

                    if (string.IsNullOrEmpty(masterInfo.MobileNo))
                    {
                        errorInfo = "01|[手机号]该项不能为空!";
                        return false;
                    }

                    //开启消费密码验证时，校验会员密码
                    if (this.SystemConfig.BizConfigInfo.VerifyPassword_When_Consume
                        && !PRINENOR.BizComponents.Member.API.Member.CheckPassword(masterInfo.MemberID, Request.Form["txtPassword"]))
                    {
                        errorInfo = "密码错误！";
                        return false;
                    }
                }

                if (string.IsNullOrEmpty(masterInfo.PayType_Desc))
                {
                    errorInfo = "01|[支付方式]该项不能为空!";
                    return false;
                }

                // This also catches a post that has no item names at all.
                if (masterInfo.ChargeItems.Count == 0)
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

            //业务校验
            try
            {
                //如果是散客，支付方式不能为会员卡钱包
                ChargePaymentInfo targetPayment = null;
                if (masterInfo.Customer_Type == ConsumeChargeEnums.CustomerType.FreeCustomer.ToString("d"))
                {
                    targetPayment = masterInfo.Payments.Find(delegate(ChargePaymentInfo payment)
                    {
                        return payment.PayType_Code == PayType.Wallet.ToString("d");
                    });
                    if (targetPayment != null)
                    {
                        string targetName = PayTypeConverter.Convert_Value_ToText(targetPayment.PayType_Code);
                        errorInfo = "对于散客，支付方式不能为：" + targetName + "！";
                        return false;
                    }
                }
                else if (masterInfo.Customer_Type == ConsumeChargeEnums.CustomerType.Member.ToString("d"))
                {
                    targetPayment = masterInfo.Payments.Find(delegate(ChargePaymentInfo payment)
                    {
                        return payment.PayType_Code == PayType.Wallet.ToString("d");
                    });
                    if (targetPayment != null)
                    {
                        decimal accountBalance = PRINENOR.BizComponents.Member.API.Member.GetWalletAccountBalance(masterInfo.MemberID);
                        if (accountBalance < targetPayment.PayAmount)
                        {
                            errorInfo = "会员卡钱包余额（" + accountBalance.ToString("F2") + "）不足！";
                            return false;
                        }
                    }
                }                
            }
            catch (Exception ex)
            {
                errorInfo = "业务校验失败：" + ex.Message;
                return false;
            }

            try
            {
                // These fields mark the charge as a normal point charge that is not tied to any
                // point card, by using ID 0 and empty card text.
                masterInfo.Charge_Biz_Type = ConsumeChargeEnums.ChargeBizType.NormalPointConsumeCharge.ToString("d");
                masterInfo.Member_PointCardID = 0;
                masterInfo.PointCard_ID = "";
                masterInfo.PointCard_Name = "";

                // New charges start as not settled, and they are stamped with the current time and
                // with the operator and shop that the base page holds.
                masterInfo.Settle_Account_Flag = OperatorSettleAccountFlag.NotSettleAccount.ToString("d");
                masterInfo.Operate_Date = DateTime.Now;
                masterInfo.Operator_Code = base.EmployeeID;
                masterInfo.Operator_Name = base.EmployeeName;
                masterInfo.Shop_Code = base.ShopCode;
                masterInfo.Shop_Name = base.ShopName;

                string executeError = null;
                PRINENOR.Modules.Membershop.Core.Business.Consume.ConsumeCharge consumeCharge = new PRINENOR.Modules.Membershop.Core.Business.Consume.ConsumeCharge();
                // Charge sets bizNo and executeError through its out parameters; when it returns
                // false, its error text is passed on to the client unchanged.
                bool result = consumeCharge.Charge(masterInfo, null, base.SystemConfig, out bizNo, out executeError);
                if (result)
                {
                    return true;
                }
                else
                {
                    errorInfo = executeError;
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "执行收费时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Serves the verifyPassword call and sets errorInfo only on failure; Page_Load writes "ok"
        /// or this text back to the client.
        /// </summary>
        private bool VerifyPassword(out string errorInfo)
        {
            errorInfo = string.Empty;

            string memberID = string.Empty;
            string password = string.Empty;
            try
            {
                // The Request indexer looks through the query string, then form fields, cookies
                // and server variables, so the script can send these values either way.
                memberID = Request["memberID"];
                password = Request["password"];
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            //业务校验
            try
            {
                // An exception from the member API is reported with its own prefix, so the client
                // can tell it apart from a plain wrong password.
                bool result = PRINENOR.BizComponents.Member.API.Member.CheckPassword(memberID, password);
                if (result)
                {
                    return true;
                }
                else
                {
                    errorInfo = "密码错误！";
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "验证密码时发生异常：" + ex.Message;
                return false;
            }
        }
    }
}
