/*
 * Runs the second step of taking a payment for services on a mobile shop page, and serves both the
 * page itself and the page's Ajax calls. When the query string carries an act value, Page_Load
 * sends it to a handler that returns item specs, spec prices, member discounts, a password check
 * or the full settlement. The handler writes plain text or JSON and ends the response. Otherwise
 * the first render binds categories, payment types and staff, and fills hidden fields (member ID,
 * level, customer type, password flag) that the browser posts back. Settle rebuilds the charge
 * from those posted comma-separated fields and re-checks totals, member, merchant and device IDs
 * against stored data, then passes the result to ConsumeCharge.Charge for saving.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.UI.WebControls;

using PRINENOR.Utils;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.BizComponents.Member.API;
using PRINENOR.Modules.Membershop.Core.Models;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Modules.Membershop.Core.Business.Consume;
using PRINENOR.Modules.Membershop.Core.Business.Sale;
using PRINENOR.Modules.Membershop.Core.Business.Sale.Activity;
using PRINENOR.Modules.Membershop.Core.Business.Goods;
using PRINENOR.Modules.Membershop.Core.Models.Consume;
using PRINENOR.Modules.MembershopMobile.WebBase;
using ChargeItemInfo = PRINENOR.Modules.Membershop.Core.Models.Consume.ChargeItemInfo;
using BizEntityExtendColumn = PRINENOR.Modules.Membershop.Core.Business.Basic.BizEntityExtendColumn;
using ConsumeCharge = PRINENOR.Modules.Membershop.Core.Business.Consume.ConsumeCharge;

namespace PRINENOR.Modules.MembershopMobile.consume
{
    public partial class consume_charge_step2 : BasePage_Admin
    {
        #region 实体和方法

        /// <summary>
        /// 会员信息实体
        /// </summary>
        public MemberBasicInfo memberInfo;

        private BizEntityExtendColumn extendColumn = new BizEntityExtendColumn();

        /// <summary>
        /// 扩展列实体
        /// </summary>
        public List<BizEntityExtendColumnInfo> extendColumns = null;

        /// <summary>
        /// 收费业务类
        /// </summary>
        public ConsumeCharge consumeCharge = new ConsumeCharge();

        #endregion

        /// <summary>
        /// 页面加载事件
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // 处理页面Ajax请求
            string act = Request.QueryString["act"];
            // Any non-empty act turns the request into an Ajax call, and the return after the
            // switch keeps the first-render binding below from running for it.
            if (!string.IsNullOrEmpty(act))
            {
                // hasError is true when the action succeeded: Settle and VerifyPassword both
                // return true on success, and the shared block after the switch answers "ok|bizNo"
                // when it is true.
                bool hasError = false;
                string bizNo = null;
                string errorInfo = null;
                switch (act)
                {
                    // Only settle and unknown act values reach the shared result block. Every
                    // other case calls Response.End, which stops the request inside that case.
                    case "settle": //消费处理
                        //消费结算
                        hasError = Settle(out bizNo, out errorInfo);
                        break;

                    case "loadSpecs": //读取服务项的规格
                        // The item is looked up by code to get its RID, which is the key for the
                        // spec table.
                        string itemCode = Request.Form["itemCode"];
                        var item = PRINENOR.BizComponents.SystemBasic.DataInterface.ChargeItem.GetEntityByItemCode(itemCode);
                        DataTable specTable = PRINENOR.BizComponents.SystemBasic.DataInterface.ChargeItem.GetSpecDataList(item.RID);
                        if (specTable != null && specTable.Rows.Count > 0)
                        {
                            var list = new List<string>();
                            foreach (DataRow row in specTable.Rows)
                            {
                                string specCode = row["Spec_Code"].ToString();
                                string specValue = row["Spec_Value"].ToString();
                                // Each JSON object is built by hand from the stored values. For
                                // example, code S1 with value Large gives {"specCode":"S1",
                                // "specValue":"Large"}.
                                list.Add("{\"specCode\":\"" + specCode + "\", \"specValue\":\"" + specValue + "\"}");
                            }
                            Response.Write("[" + string.Join(",", list.ToArray()) + "]");
                        }
                        // When the item has no specs, nothing is written, so the caller receives
                        // an empty body rather than an empty array.
                        Response.End();
                        break;

                    case "getItemPrice": //获取服务项的价格
                        // The spec code goes through FiltrateSqlInjectionCharacters before the
                        // lookup. The price is returned with two decimals, so 12.5 becomes
                        // "12.50".
                        string itemSpecCode = SecurityHelper.FiltrateSqlInjectionCharacters(Request.Form["itemSpecCode"]);
                        decimal price = PRINENOR.BizComponents.SystemBasic.DataInterface.ChargeItem.GetItemPriceBySpec(itemSpecCode);
                        Response.Write(price.ToString("F2"));
                        Response.End();
                        break;

                    case "getItemDiscount": //获取服务项的折扣
                        // This action reads itemcode and levelcode from the query string, while
                        // the spec actions read their codes from the form.
                        itemCode = Request.QueryString["itemcode"].Trim();
                        string levelCode = Request.QueryString["levelcode"].Trim();
                        string result = string.Empty;
                        try
                        {
                            // The answer is the "type|value" text from GetItemDiscount. Any
                            // exception inside it is answered with the plain word error instead.
                            result = GetItemDiscount(itemCode, levelCode);
                        }
                        catch (Exception)
                        {
                            Response.Write("error");
                            Response.End();
                        }
                        Response.Write(result);
                        Response.End();
                        break;

                    case "verifyPassword": //验证密码
                        //验证密码
                        hasError = VerifyPassword(out errorInfo);
                        // Writes "ok" when the password matches and the error text otherwise.
                        // Unlike settle, this answer carries no bizNo.
                        if (hasError)
                        {
                            Response.Write("ok");
                        }
                        else
                        {
                            Response.Write(errorInfo);
                        }
                        Response.End();
                        break;

                    default:
                        break;
                }

                //处理Ajax请求结果
                if (hasError)
                {
                    Response.Write("ok|" + bizNo);
                    Response.End();
                }
                else
                {
                    // Reaching this point with no error text means the act value matched no case,
                    // so the message names the unknown act.
                    if (string.IsNullOrEmpty(errorInfo)) errorInfo = "未知的参数值：act=" + act;
                    ResponseError(errorInfo);
                }
                return;
            }

            // First render only. On postbacks the controls keep their state, so binding and
            // defaults are not repeated.
            if (!Page.IsPostBack)
            {
                //加载服务类别
                LoadCategories();

                //加载支付方式
                LoadPayTypes();

                //加载店铺员工
                LoadShopEmployees();

                //先试试是否为会员的消费请求
                string memberID = context.GetStringFromQueryString("MemberID");
                // A MemberID in the query string makes this a member charge. Without one, the page
                // treats the customer as a free customer.
                if (!string.IsNullOrEmpty(memberID))
                {
                    memberInfo = Member.GetEntity(memberID);
                    // An entity whose MemberID is empty is treated as a missing member, and the
                    // request ends with a plain-text message.
                    if (string.IsNullOrEmpty(memberInfo.MemberID))
                    {
                        Response.Write("该会员不存在或已经删除!");
                        Response.End();
                    }

                    //会员基本信息
                    hfMemberID.Value = memberID;
                    // These hidden fields are what Settle later reads from Request.Form to decide
                    // the customer type and to reload the member.
                    hfMemberLevelCode.Value = memberInfo.Level_Code;
                    hfCustomerType.Value = ((int)CustomerType.Member).ToString("d");

					if (this.SystemConfig.BizConfigInfo.NotifyMemberWhenConsumed)
					{
						this.ckbNotify.Checked = true;
					}

                    //根据业务配置，设置收费时默认使用的支付方式
                    try
                    {
                        // In ASP.NET, setting SelectedValue to a code that is not among the bound
                        // payment types throws, so the empty catch keeps the list's default
                        // selection. LoadPayTypes must therefore run before this line.
                        ddlPayTypes.SelectedValue = SystemConfig.BizConfigInfo.Default_PayType_For_Member;
                    }
                    catch { }

                    //收费时需要短信验证码授权
                    try
                    {
                        // The flag reaches the page as "1" or "0". Settle checks
                        // VerifyPassword_When_Consume again on the server when it settles.
                        hfVerifyPassword.Value = SystemConfig.BizConfigInfo.VerifyPassword_When_Consume ? "1" : "0";
                    }
                    catch (Exception ex)
                    {
                        Response.Write(ex.Message);
                    }
                }
                else //非会员的收费请求
                {
                    // A free customer gets its own default payment type, and member notification
                    // is unchecked and disabled below.
                    hfCustomerType.Value = ((int)CustomerType.FreeCustomer).ToString("d");

                    //根据业务配置，设置默认使用的支付方式
                    try
                    {
                        ddlPayTypes.SelectedValue = SystemConfig.BizConfigInfo.Default_PayType_For_FreeCustomer;
                    }
                    catch { }

					//这种情况下禁止使用短信提醒功能
                    this.ckbNotify.Checked = false;
                    this.ckbNotify.Enabled = false;
                }

                //加载扩展列
                extendColumns = consumeCharge.GetChargeItemExtendColumns();
            }
        }

        /// <summary>
        /// 加载服务类别
        /// </summary>
        private void LoadCategories()
        {
            // Selects enabled top-level categories only. Parent_Code must be empty, and the Status
            // value is the integer text of DictDataStatus.Enabled.
            string condition = "Status='" + ((int)DictDataStatus.Enabled).ToString("d") + "' AND Parent_Code=''";
            var dt = PRINENOR.BizComponents.SystemBasic.DataInterface.ChargeItemCategory.GetDataList(condition, "Order_Index ASC");

            rpCategories.DataSource = dt;
            rpCategories.DataBind();
        }

        /// <summary>
        /// 加载店铺员工
        /// </summary>
        private void LoadShopEmployees()
        {
            // Lists the visible employees of the current shop, leaving out employee code '0000',
            // sorted by code. The selected code is what Settle reads back as ddlWaiters.
            var dt = PRINENOR.BizComponents.SystemBasic.DataInterface.Employee.GetDataList("Is_Show='1' AND "
                + "Employee_Code<>'0000' AND Shop_Code='" + this.ShopCode + "'", "Employee_Code ASC");

            ddlWaiters.DataSource = dt;
            ddlWaiters.DataTextField = "Employee_Name";
            ddlWaiters.DataValueField = "Employee_Code";
            ddlWaiters.DataBind();
        }

        /// <summary>
        /// 加载支付方式
        /// </summary>
        public void LoadPayTypes()
        {
            // Binds the payment types set up for pay occasion '0202' in RID order. The value is
            // the PayType_Code that Settle uses to look up the payment name.
            var dt = PRINENOR.BizComponents.SystemBasic.DataInterface.PayOccasion.GetPaymentsDataList("PayOccasion_Code='0202'", "RID ASC");

            ddlPayTypes.DataSource = dt;
            ddlPayTypes.DataTextField = "PayType_Name";
            ddlPayTypes.DataValueField = "PayType_Code";
            ddlPayTypes.DataBind();
        }

        /// <summary>
        /// 尝试应用营销活动
        /// </summary>
        /// <param name="memberID"></param>
        /// <param name="chargeAmount">消费金额</param>
        private string TryApplySaleActivity(string memberID, decimal chargeAmount)
        {
            // Builds a CustomerVisitInfo from the stored member: name, sex, level code and the
            // given amount, typed as a member charge with an empty age. It then asks
            // ChargeSaleActivityAPI whether an activity applies for this shop.
            var actAPI = new ChargeSaleActivityAPI();
            var info = new CustomerVisitInfo();
            ChargeSaleActivityResult actInfo = null;
            var member = Member.GetEntity(memberID);
            info.CustomerName = member.MemberName;
            info.CustomerSex = member.Sex;
            info.CustomerType = ((int)PRINENOR.Modules.Membershop.Core.Enums.ConsumeCharge.CustomerType.Member).ToString("d");
            info.MemberLevelCode = member.Level_Code;
            info.CustomerAge = "";
            info.ChargeAmount = chargeAmount;
            info.BizType = ((int)PRINENOR.Modules.Membershop.Core.Enums.SaleActivity.BizType.Charge).ToString("d");
            var applied = actAPI.ApplyChargeSaleActivity(this.Context, ShopCode, info, out actInfo);
            // When an activity applies, returns a JSON object with strategy code, strategy name
            // and donated amount in two decimals, e.g.
            // {"activityCode":"A1","activityName":"X","donateAmount":"10.00"}. Otherwise it
            // returns an empty string.
            if (applied)
            {
                var actCode = actInfo.StrategyCode;
                var actName = actInfo.StrategyName;
                var donateAmountStr = actInfo.DonateAmount.ToString("F2");
                return "{\"activityCode\":\"" + actCode + "\",\"activityName\":\"" + actName + "\",\"donateAmount\":\"" + donateAmountStr + "\"}";
            }

            return "";
        }

        /// <summary>
        /// 按指定服务项目折扣
        /// </summary>
        /// <param name="itemCode"></param>
        /// <param name="levelCode"></param>
        /// <returns></returns>
        private string GetItemDiscount(string itemCode, string levelCode)
        {
            // The item's own member pricing is the fallback, used only when no discount row exists
            // for this item and member level.
            var item = PRINENOR.BizComponents.SystemBasic.DataInterface.ChargeItem.GetEntityByItemCode(itemCode);
            var itemDiscount = new ChargeItemDiscount();
            // Single quotes are doubled in both codes before they go into the filter. If several
            // rows match, the first one after ordering by Level_Code as a number is used.
            var dt = itemDiscount.GetDataList("Item_Code='" + itemCode.Replace("'", "''") + "' AND Level_Code='" + levelCode.Replace("'", "''") + "'", "cast(Level_Code as int) ASC");
            if (dt == null || dt.Rows.Count == 0)
            {
                decimal memberPrice = item.Member_Price;
                decimal memberDiscount = item.Member_Discount;
                // A positive member price takes priority over the discount rate. Member_Price 80
                // gives "2|80.00", while Member_Price 0 with Member_Discount 0.85 gives "1|0.85".
                if (memberPrice > 0)  //指定了会员价
                {
                    return BuildResult("2", memberPrice.ToString("F2"));
                }
                else
                {
                    return BuildResult("1", memberDiscount.ToString("F2"));
                }
            }

            // The level-specific row follows the same rule: type 2 carries a fixed member price
            // and type 1 a discount rate.
            decimal price = Convert.ToDecimal(dt.Rows[0]["Member_Price"]);
            decimal discount = Convert.ToDecimal(dt.Rows[0]["Member_Discount"]);
            if (price > 0) //指定了会员价
            {
                return BuildResult("2", price.ToString("F2"));
            }
            else
            {
                return BuildResult("1", discount.ToString("F2"));
            }
        }

        /// <summary>
        /// Joins type and value with a pipe, the format that the getItemDiscount action writes out
        /// unchanged.
        /// </summary>
        private string BuildResult(string type, string value)
        {
            return type + "|" + value;
        }

        /// <summary>
        /// 消费结算
        /// </summary>
        private bool Settle(out string bizNo, out string errorInfo)
        {
            // Settle returns true only after ConsumeCharge.Charge succeeds. Every failure sets
            // errorInfo and returns false instead of throwing.
            bizNo = string.Empty;
            errorInfo = string.Empty;
            // The customer type comes from the posted hidden field. A member charge therefore
            // needs hfMemberID to resolve to an existing member before anything else is built.
            string customerType = Request.Form["hfCustomerType"];

            //先尝试判断是否会员消费
            if (customerType == ((int)CustomerType.Member).ToString("d"))
            {
                try
                {
                    string memberID = Request.Form["hfMemberID"];
                    memberInfo = Member.GetEntity(memberID);
                    if (string.IsNullOrEmpty(memberInfo.MemberID))
                    {
                        errorInfo = "该会员不存在或已经删除!";
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    errorInfo = "读取会员信息失败：" + ex.Message;
                    return false;
                }
            }

            //需要的变量
            string waiterCode = string.Empty;
            string waiterName = string.Empty;

            //校验并构建消费信息实体
            ChargeMasterInfo chargeInfo = new ChargeMasterInfo();
            // Loaded again here into a local variable, because the field of the same name is only
            // filled during the page's first render, not during this Ajax call.
            var extendColumns = consumeCharge.GetChargeItemExtendColumns();
            try
            {
                if (customerType == ((int)CustomerType.Member).ToString("d"))
                {
                    // Identity fields come from the stored member record, not from the form. A
                    // free customer gets a fixed name and an empty ID, card number and mobile
                    // number.
                    chargeInfo.Name = memberInfo.MemberName;
                    chargeInfo.MemberID = memberInfo.MemberID;
                    chargeInfo.CardNo = memberInfo.CardNo;
                    chargeInfo.MobileNo = memberInfo.MobileNo;
                }
                else
                {
                    chargeInfo.Name = "散客";
                    chargeInfo.MemberID = string.Empty;
                    chargeInfo.CardNo = string.Empty;
                    chargeInfo.MobileNo = string.Empty;
                }
                chargeInfo.Merchant_Code = Request.Form["txtMerchant_hiddenValue"];
                chargeInfo.Merchant_Name = Request.Form["txtMerchant"];
                // decimal.Parse throws on missing or malformed totals, and the catch at the end of
                // this block turns that into a validation error. For example, Costs 100 and
                // Charges 90 give Discounts 10.
                chargeInfo.Costs = decimal.Parse(Request.Form["hfTotalCosts"]);
                chargeInfo.Charges = decimal.Parse(Request.Form["hfTotalCharges"]);
                chargeInfo.Discounts = chargeInfo.Costs - chargeInfo.Charges;
                chargeInfo.SK_Amount = 0.0M;
                chargeInfo.ZL_Amount = 0.0M;
                waiterCode = Request.Form["ddlWaiters"];
                // The waiter name is read from the stored employee, and this one waiter code and
                // name are later copied onto every item line.
                waiterName = PRINENOR.BizComponents.SystemBasic.DataInterface.Employee.GetEntity(waiterCode).Employee_Name;
                chargeInfo.Remark = StringHelper.HtmlEncode(Request.Form["txtRemark"]);

                //赠送的优惠券和应用的营销活动
                string actStrategyCode = Request.Form["hfStrategyCode"]; //营销活动的策略代码
                // The strategy code is recorded only when a discount actually happened, meaning
                // Charges differ from Costs. It is added after any remark the user typed, joined
                // with a full-width semicolon.
                if (chargeInfo.Charges != chargeInfo.Costs && !string.IsNullOrEmpty(actStrategyCode))
                {
                    if (string.IsNullOrEmpty(chargeInfo.Remark))
                    {
                        chargeInfo.Remark = "应用了营销活动（策略代码：" + actStrategyCode + ")";
                    }
                    else
                    {
                        chargeInfo.Remark += "；应用了营销活动（策略代码：" + actStrategyCode + ")";
                    }
                }

                chargeInfo.Customer_Type = Request.Form["hfCustomerType"];
                chargeInfo.Payonline_OrderNo = string.Empty;
                chargeInfo.DebtCustomerName = string.Empty;
                chargeInfo.DebtMobileNo = string.Empty;

                //校验支付方式
                var chargePaymentInfoList = new List<ChargePaymentInfo>();
                // One payment is built here and pays the whole charge with the selected type, so
                // PayType_Desc becomes that type's name. The multi-payment branch would format it
                // as Name(60.00),Name(30.00).
                ChargePaymentInfo payInfo = new ChargePaymentInfo();
                payInfo.PayAmount = chargeInfo.Charges;
                payInfo.PayType_Code = Request.Form["ddlPayTypes"];
                payInfo.PayType_Name = PRINENOR.BizComponents.SystemBasic.DataInterface.Payment.GetEntity(payInfo.PayType_Code).PayType_Name;
                payInfo.Certificate_No = "";
                chargePaymentInfoList.Add(payInfo);
                chargeInfo.Payments = chargePaymentInfoList;
                string strPaymentTypes = "";
                if (chargeInfo.Payments.Count == 1)
                {
                    strPaymentTypes = chargeInfo.Payments[0].PayType_Name;
                }
                else if (chargeInfo.Payments.Count > 1)
                {
                    foreach (var subpayInfo in chargePaymentInfoList)
                    {
                        strPaymentTypes += "," + subpayInfo.PayType_Name + "(" + subpayInfo.PayAmount.ToString("F2") + ")";
                    }
                    if (strPaymentTypes.StartsWith(","))
                    {
                        strPaymentTypes = strPaymentTypes.Remove(0, 1);
                    }
                }
                chargeInfo.PayType_Desc = strPaymentTypes;
                chargeInfo.PayAmount = chargeInfo.Charges;
                //再次校正消费金额（这是消费金额真正来源）
                chargeInfo.Charges = chargeInfo.PayAmount;
                // PayAmount equals the posted total here, and Discounts is recomputed from it, so
                // Costs minus Charges equals Discounts.
                chargeInfo.Discounts = chargeInfo.Costs - chargeInfo.PayAmount;

                //校验服务项
                string itemTypeStr = Request.Form["hfItemType"];
                string itemCategoryStr = Request.Form["hfItemCategory"];
                string itemNameStr = Request.Form["hfItemName"];
                string itemCodeStr = Request.Form["hfItemCode"];
                string itemSpecStr = Request.Form["hfItemSpecCode"];
                string itemSpecValueStr = Request.Form["hfItemSpecValue"];
                string itemDeviceIDStr = Request.Form["hfItemDeviceIDs"];
                string unitStr = Request.Form["hfUnit"];
                string priceStr = Request.Form["hfPrice"];
                string discountFinalPriceStr = Request.Form["hfFinalPrice"];
                string quantityStr = Request.Form["txtQuantity"];
                string totalPriceStr = Request.Form["hfAmount"];
                string waiterNameStr = Request.Form["hfWaiterName"];
                string waiterCodeStr = Request.Form["hfWaiterCode"];
                string totalCostsStr = Request.Form["hfTotalCosts"];
                string totalChargesStr = Request.Form["hfTotalCharges"];
                string extendKeyValuesStr = Request.Form["hfExtendKeyValues"];

                // Each posted field holds one comma-separated entry per item, in the same order.
                // The loop below reads all of them by the same index.
                string[] itemTypes = itemTypeStr.Split(',');
                string[] itemCategories = itemCategoryStr.Split(',');
                string[] itemNames = itemNameStr.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries); //no item picked: its fields are posted empty
                string[] itemCodes = itemCodeStr.Split(',');
                string[] itemSpecs = itemSpecStr.Split(',');
                string[] itemSpecValues = itemSpecValueStr.Split(',');
                // Device IDs are optional for the whole form. When the field is empty, the array
                // stays null and the per-item rule below decides whether an item required them.
                string[] itemDeviceIDs = null;
                if (!string.IsNullOrEmpty(itemDeviceIDStr))
                {
                    itemDeviceIDs = itemDeviceIDStr.Split(',');
                }
                string[] itemUnits = unitStr.Split(',');
                string[] itemPrices = priceStr.Split(',');
                string[] itemFinalPrices = discountFinalPriceStr.Split(',');
                string[] itemQuantities = quantityStr.Split(',');
                string[] itemTotalPrices = totalPriceStr.Split(',');
                string[] waiterNames = waiterNameStr.Split(',');
                string[] waiterCodes = waiterCodeStr.Split(',');
                string[] itemExtendKeyValues = extendKeyValuesStr.Split(',');

                List<ChargeItemInfo> chargeItemInfoList = new List<ChargeItemInfo>();
                ChargeItemInfo itemInfo = null;
                // totalCharges parses the same hfTotalCharges field as chargeInfo.Charges, and it
                // is compared with the recomputed item sum near the end.
                var totalCosts = decimal.Parse(totalCostsStr);
                var totalCharges = decimal.Parse(totalChargesStr);

                var realTotalCharges = 0M; //实际消费金额


                //列出所有的服务项目编号逗号分隔字符串
                List<string> itemCodeList = new List<string>();
                // Builds one IN filter from every posted item code, with quotes doubled, so the
                // device-ID settings for all items come from a single query.
                for (int i = 0; i < itemCodes.Length; i++)
                {
                    itemCodeList.Add("'" + itemCodes[i].Replace("'", "''") + "'");
                }
                string itemCodeCondition = "Item_Code IN(" + string.Join(",", itemCodeList.ToArray()) + ")";
                var itemTable = PRINENOR.BizComponents.SystemBasic.DataInterface.ChargeItem.GetDataList(itemCodeCondition, "RID ASC");
                //逐项处理所有的服务项目明细
                for (int i = 0; i < itemNames.Length; i++)
                {
                    // Each pass reads entry i from every array. The number of passes comes from
                    // itemNames, the only array split with empty entries removed.
                    string itemType = itemTypes[i];
                    string itemCategory = itemCategories[i];
                    string itemName = itemNames[i];
                    string itemCode = itemCodes[i];
                    string itemSpec = itemSpecs[i];
                    string itemSpecValue = itemSpecValues[i];
                    string itemUnit = itemUnits[i];
                    string itemPrice = itemPrices[i];
                    string itemFinalPrice = itemFinalPrices[i];
                    string itemQuantity = itemQuantities[i];
                    string itemTotalPrice = itemTotalPrices[i];
                    string itemExtendKeyValueStr = itemExtendKeyValues[i];

                    itemInfo = new ChargeItemInfo();
                    itemInfo.Item_Type = itemType;
                    itemInfo.Item_Category = itemCategory;
                    itemInfo.Item_Name = itemName;
                    itemInfo.Item_Code = itemCode;
                    itemInfo.Item_SpecCode = itemSpec;
                    itemInfo.Item_Spec = itemSpecValue;
                    itemInfo.Unit = itemUnit;
                    itemInfo.Price = decimal.Parse(itemPrice);
                    itemInfo.Quantity = decimal.Parse(itemQuantity);
                    // Line amounts are recomputed from unit price, discounted final price and
                    // quantity. Price 50, final price 45 and quantity 2 give Costs 100, Charges 90
                    // and Discounts 10.
                    itemInfo.Costs = itemInfo.Price * itemInfo.Quantity;
                    itemInfo.Charges = decimal.Parse(itemFinalPrice) * itemInfo.Quantity;
                    itemInfo.Discounts = itemInfo.Costs - itemInfo.Charges;
                    itemInfo.Discount_Desc = "";
                    itemInfo.Waiter_Name = waiterName;
                    itemInfo.Waiter_Code = waiterCode;
                    //设置服务项目的设备ID清单
                    if (itemDeviceIDs != null)
                    {
                        // An item's device IDs are separated by pipes, and one ID is taken per
                        // unit of quantity, so quantity 2 with "D1|D2" adds two device records.
                        // Fewer IDs than the quantity causes an index error that the outer catch
                        // reports, and an empty entry returns the 01 error naming its position.
                        string deviceIDsOfItem = itemDeviceIDs[i];
                        string[] deviceIDList = null;
                        if (!string.IsNullOrEmpty(deviceIDsOfItem))
                        {
                            deviceIDList = deviceIDsOfItem.Split('|');
                        }
                        if (deviceIDList != null && deviceIDList.Length >= 1)
                        {
                            ChargeItemDeviceIDInfo deviceInfo = null;
                            // j only has to be below Quantity, so a fractional quantity such as
                            // 1.5 still reads two IDs.
                            for (int j = 0; j < itemInfo.Quantity; j++)
                            {
                                if (string.IsNullOrEmpty(deviceIDList[j]))
                                {
                                    errorInfo = "01|" + itemName + " 的设备ID存在空项（第" + (j + 1) + "项为空）!";
                                    return false;
                                }
                                deviceInfo = new ChargeItemDeviceIDInfo();
                                deviceInfo.DeviceID = deviceIDList[j];
                                deviceInfo.ItemID = 0;
                                itemInfo.DeviceIDs.Add(deviceInfo);
                            }
                        }
                    }
                    else  //没有填写设备ID，检查是否需要填写
                    {
                        //判断是否启用了设备ID采集检查
                        if (SystemConfig.BizConfigInfo.DeviceID_Enabled)
                        {
                            //判断设备ID的采集配置
                            DataRow[] rows = itemTable.Select("Item_Code='" + itemCode + "'");
                            // Without posted device IDs, an item is rejected only when
                            // DeviceID_Enabled is on and the item's row from the earlier query has
                            // Is_DeviceID_Enabled equal to YesNo.Yes.
                            if(rows != null && rows.Length > 0)
                            {
                                var isDeviceIDEnabled = rows[0]["Is_DeviceID_Enabled"].ToString();
                                if (isDeviceIDEnabled == ((int)YesNo.Yes).ToString("d"))
                                {
                                    errorInfo = "01|" + itemName + " 的设备ID不能为空!";
                                    return false;
                                }
                            }
                        }
                    }

                    //设置服务项目扩展KeyValue值
                    if (!string.IsNullOrEmpty(itemExtendKeyValueStr))
                    {
                        // Extend values arrive as col=value pairs separated by pipes, e.g.
                        // "color=red|size=L". A repeated column name makes Dictionary.Add throw,
                        // and a pair without '=' throws on index 1. Both are caught below as
                        // validation errors.
                        string[] kvList = itemExtendKeyValueStr.Split('|');
                        if (kvList != null && kvList.Length > 0)
                        {
                            var dict = new Dictionary<string, string>();
                            foreach (var kv in kvList)
                            {
                                var col = kv.Split('=')[0];
                                var val = kv.Split('=')[1];
                                dict.Add(col, val);
                            }
                            itemInfo.ExtendKeyValues = dict;
                        }
                    }

                    //防止恶意伪造提交数据
                    if (itemInfo.Price < 0 || itemInfo.Quantity < 0)
                    {
                        // Negative price or quantity throws here, and the outer catch turns that
                        // into a validation failure instead of a saved charge.
                        throw new Exception("单价和数量均不能为负数！");
                    }

                    //累计实际消费金额
                    realTotalCharges += itemInfo.Charges;

                    // The running sum uses the line charges computed above, not the per-line
                    // totals posted in hfAmount.
                    chargeItemInfoList.Add(itemInfo);
                }

                //校正消费金额（按计算获得的消费金额，和客户端上传的消费金额，以及收银金额是不是一致）
                if (realTotalCharges != chargeInfo.Charges)
                {
                    //补充“整体优惠项目”
                    itemInfo = new ChargeItemInfo();
                    // When the item sum differs from the paid charge, an extra item with price 0
                    // and quantity 1 carries the difference. Items worth 90 with 88 paid give a
                    // line charge of -2 and a discount of 2.
                    itemInfo.Item_Type = "1";
                    itemInfo.Item_Category = "9999";
                    itemInfo.Item_Name = "整体优惠项目";
                    itemInfo.Item_Code = "00001";
                    itemInfo.Unit = "次";
                    itemInfo.Price = 0;
                    itemInfo.Quantity = 1;
                    itemInfo.Costs = itemInfo.Price * itemInfo.Quantity;
                    itemInfo.Charges = chargeInfo.Charges - realTotalCharges;
                    itemInfo.Discounts = itemInfo.Costs - itemInfo.Charges;
                    itemInfo.Discount_Desc = "";
                    itemInfo.Waiter_Name = "";
                    itemInfo.Waiter_Code = "";
                    chargeItemInfoList.Add(itemInfo);
                }
                chargeInfo.ChargeItems = chargeItemInfoList;

                //校验赠送
                List<ChargeGiftInfo> giftList = new List<ChargeGiftInfo>();
                // Gifts receives the list created here, and Gift_Desc is derived from its entries.
                chargeInfo.Gifts = giftList;
                string gift_desc = "";
                foreach (var itemInfo2 in giftList)
                {
                    gift_desc += "," + itemInfo2.Item_Name + "(" + itemInfo2.Quantity.ToString() + ")";
                }
                if (gift_desc.StartsWith(","))
                {
                    gift_desc = strPaymentTypes.Remove(0, 1);
                }
                chargeInfo.Gift_Desc = gift_desc;

                //校验必填性，判断消费方是否一致，防止恶意篡改页面
                if (chargeInfo.Customer_Type == ((int)PRINENOR.Modules.Membershop.Core.Enums.ConsumeCharge.CustomerType.Member).ToString("d"))
                {
                    // A member charge must carry name, ID and mobile number from the stored
                    // record. An empty mobile number stops the charge even for an existing member.
                    if (string.IsNullOrEmpty(chargeInfo.Name))
                    {
                        errorInfo = "01|[会员姓名] 不能为空!";
                        return false;
                    }
                    if (string.IsNullOrEmpty(chargeInfo.MemberID))
                    {
                        errorInfo = "01|[会员ID] 不能为空!";
                        return false;
                    }
                    if (string.IsNullOrEmpty(chargeInfo.MobileNo))
                    {
                        errorInfo = "01|[手机号] 不能为空!";
                        return false;
                    }
                    //开启消费密码验证时，校验会员密码
                    if (SystemConfig.BizConfigInfo.VerifyPassword_When_Consume
                        && !PRINENOR.BizComponents.Member.API.Member.CheckPassword(chargeInfo.MemberID, Request.Form["txtPassword"]))
                    {
                        // Reached when VerifyPassword_When_Consume is on and the txtPassword
                        // posted with the settlement fails Member.CheckPassword. This check runs
                        // regardless of the separate verifyPassword Ajax call.
                        errorInfo = "密码错误！";
                        return false;
                    }
                }

                //商户数据校验
                if (SystemConfig.BizConfigInfo.System_Apply_Mode == "2")
                {
                    // Merchant checks apply only when System_Apply_Mode is "2". Code and name must
                    // both be posted, the code must resolve to a stored merchant, and the stored
                    // name must equal the posted name exactly.
                    if (string.IsNullOrEmpty(chargeInfo.Merchant_Name) || string.IsNullOrEmpty(chargeInfo.Merchant_Code))
                    {
                        errorInfo = "01|[商户]该项不能为空（或商户信息不正确）!";
                        return false;
                    }

                    //验证商户是否存在，以及商户代码和名称是否一致，防止页面添加字段的方式恶意篡改
                    var merchantInfo = PRINENOR.BizComponents.SystemBasic.DataInterface.Merchant.GetEntity(chargeInfo.Merchant_Code);
                    if (merchantInfo == null || string.IsNullOrEmpty(merchantInfo.Merchant_Code))
                    {
                        errorInfo = "01|商户“" + chargeInfo.Merchant_Name + "”不存在!";
                        return false;
                    }
                    if (merchantInfo.Merchant_Name != chargeInfo.Merchant_Name)
                    {
                        errorInfo = "01|商户名称“" + chargeInfo.Merchant_Name + "”与商户代码“" + chargeInfo.Merchant_Code + "”不匹配，"
                            + "请确保您没有手工修改商户名称，或者重新输入商户信息!";
                        return false;
                    }
                }

                //验证支付方式是否选择
                if (string.IsNullOrEmpty(chargeInfo.PayType_Desc))
                {
                    errorInfo = "01|[支付方式] 不能为空!";
                    return false;
                }

                // After the payment check, the remaining checks run in order: a charge above zero
                // (so a total of 0 is rejected), agreement between the posted total and the
                // recomputed item sum, and at least one item line.
                if (chargeInfo.Charges <= 0)
                {
                    errorInfo = "01|[消费金额] 必须为大于0的数字!";
                    return false;
                }
                // Both sides come from the same rounding of line charges. A posted total of 90.00
                // against a computed 89.99 is rejected.
                if (totalCharges != realTotalCharges)
                {
                    errorInfo = "服务前端计算的总金额与客户端计算的总金额不相等，暂时不能结算！这可能是由于四舍五入的误差导致的！";
                    return false;
                }
                if (chargeInfo.ChargeItems.Count == 0)
                {
                    errorInfo = "消费清单不能为空！";
                    return false;
                }

            }
            catch (Exception ex)
            {
                // Any exception from parsing, lookups or index errors in the block above ends up
                // here and is reported with its message.
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            //设备ID校验
            try
            {
                // Runs only when DeviceID_Check is on, and only for items that carry device IDs.
                // Each ID must appear among the shop's StockDeviceID rows for that item code, and
                // an item with no such rows at all is rejected.
                if (SystemConfig.BizConfigInfo.DeviceID_Check)
                {
                    foreach (var item in chargeInfo.ChargeItems)
                    {
                        if (item.DeviceIDs != null && item.DeviceIDs.Count > 0)
                        {
                            StockDeviceID guaranteeDeviceIDMgr = new StockDeviceID();
                            var dt = guaranteeDeviceIDMgr.GetDataList("Shop_Code='" + ShopCode + "' " +
                                    "AND Item_Code='" + item.Item_Code.Replace("'", "''") + "' ", "RID ASC");
                            if (dt != null && dt.Rows.Count > 0)
                            {
                                DataRow[] rows = null;
                                foreach (var deviceInfo in item.DeviceIDs)
                                {
                                    rows = dt.Select("DeviceID='" + deviceInfo.DeviceID.Replace("'", "''") + "'");
                                    if (rows == null || rows.Length == 0)
                                    {
                                        errorInfo = "01|" + item.Item_Name + " 的设备ID：" + deviceInfo.DeviceID + " 无效！";
                                        return false;
                                    }
                                }
                            }
                            else
                            {
                                errorInfo = "01|" + item.Item_Name + " 的设备ID清单为空！";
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

            //保存数据
            try
            {
                // These fixed values mark the charge as a normal consume charge with no point card
                // and not yet settled by the operator. Operator and shop come from the logged-in
                // page context.
                chargeInfo.Charge_Biz_Type = ((int)PRINENOR.Modules.Membershop.Core.Enums.ConsumeCharge.ChargeBizType.NormalConsumeCharge).ToString("d");
                chargeInfo.Member_PointCardID = 0;
                chargeInfo.PointCard_ID = "";
                chargeInfo.PointCard_Name = "";
                chargeInfo.Settle_Account_Flag = ((int)OperatorSettleAccountFlag.NotSettleAccount).ToString("d");
                chargeInfo.Operate_Date = DateTime.Now;
                chargeInfo.Operator_Code = this.EmployeeID;
                chargeInfo.Operator_Name = this.EmployeeName;
                chargeInfo.Shop_Code = this.ShopCode;
                chargeInfo.Shop_Name = this.ShopName;
                string chargeError = null;
                // Saving goes through a new ConsumeCharge instance with the locally loaded extend
                // columns and the system configuration. Charge fills bizNo, which goes back to
                // Page_Load for the "ok|bizNo" answer.
                bool isCharged = new ConsumeCharge().Charge(
                    chargeInfo,
                    extendColumns,
                    SystemConfig,
                    out bizNo,
                    out chargeError
                );
                if (isCharged)
                {
                    return true;
                }
                else
                {
                    // Charge's own error text is passed on unchanged, without the 01 prefix used
                    // by the validation messages.
                    errorInfo = chargeError;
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
        /// 验证密码
        /// </summary>
        /// <returns></returns>
        private bool VerifyPassword(out string errorInfo)
        {
            errorInfo = string.Empty;
            string memberID = string.Empty;
            string password = string.Empty;
            try
            {
                // The HttpRequest indexer searches the query string, form, cookies and server
                // variables, so memberID and password may come from any of them.
                memberID = Request["memberID"];
                password = Request["password"];
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            try
            {
                // Returns true only when Member.CheckPassword accepts the pair. A rejected
                // password and an exception produce different messages.
                bool isValidated = Member.CheckPassword(memberID, password);
                if (isValidated)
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
