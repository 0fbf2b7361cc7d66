/*
 * Runs the item-based consumption checkout page, on which a cashier rings up charge items for a
 * member or a walk-in customer and takes payment. Page_Load checks the "act" query parameter and
 * sends AJAX requests to saving a charge (Add), checking a member password, listing item specs or
 * looking up a spec price. On a plain first load it fills the pay-type list and hidden fields from
 * system config, which the client script reads. Add turns the posted form fields into a
 * ChargeMasterInfo with payments and line items, runs the validations, checks device IDs against
 * stock and then hands the record to ConsumeCharge.Charge. A successful save answers "ok|" plus
 * the business number; a failure goes through ResponseError.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.BizComponents.SystemBasic.Entities;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.BizComponents.CommonEntities;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.Modules.Membershop.Core;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Membershop.Core.Business;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Modules.Membershop.Core.Business.Consume;
using PRINENOR.Modules.Membershop.Core.Business.Goods;
using PRINENOR.Modules.Membershop.Core.Models;
using PRINENOR.Modules.Membershop.Core.Models.Consume;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.BizComponents.Member.API;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.Modules.Payonline.Core;
using ChargeItemInfo = PRINENOR.Modules.Membershop.Core.Models.Consume.ChargeItemInfo;
using ConsumeCharge = PRINENOR.Modules.Membershop.Core.Business.Consume.ConsumeCharge;

namespace PRINENOR.Modules.Membershop.consume
{
    /// <summary>
    /// 项目消费收银界面
    /// </summary>
    public partial class charge_by_item : BasePage_Edit
    {
        /// <summary>
        /// 消费项目的扩展属性列表
        /// </summary>
        public List<BizEntityExtendColumnInfo> extendColumns;

        /// <summary>
        /// 业务实体扩展属性实现类
        /// </summary>
        PRINENOR.Modules.Membershop.Core.Business.Basic.BizEntityExtendColumn extendColumn = new PRINENOR.Modules.Membershop.Core.Business.Basic.BizEntityExtendColumn();

        /// <summary>
        /// 消费业务实现类
        /// </summary>
        public ConsumeCharge consumeCharge = new ConsumeCharge();

        /// <summary>
        /// Any non-empty "act" marks an AJAX call, and every path through the branch below writes
        /// its own response and returns, so the normal page setup never runs for these requests.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            #region Ajax请求
            // The action name comes from the query string, while the values each action needs are
            // read from the form or the request.
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                // These three values are shared by the switch and by the common response code
                // after it; only "add" leaves ajaxResult true for that code to report.
                bool ajaxResult = false;
                string bizNo = null;
                string ajaxMessage = null;

                switch (act)
                {
                    case "add":
                        // Add reports its outcome only through these values, and the shared code
                        // below turns them into "ok|bizNo" or an error message.
                        ajaxResult = Add(out bizNo, out ajaxMessage);
                        break;
                    // This action writes its own reply, either "ok" or the error text, and
                    // Response.End stops the request, so the shared code below is never reached.
                    case "verifyPassword":
                        ajaxResult = VerifyPassword(out ajaxMessage);
                        if (ajaxResult)
                        {
                            Response.Write("ok");
                        }
                        else
                        {
                            Response.Write(ajaxMessage);
                        }
                        Response.End();
                        break;
                    case "loadSpecs":
                        // Looks up the item entity by its posted code, then loads spec rows by the
                        // entity's RID rather than by the code.
                        string itemCode = Request.Form["itemCode"];
                        PRINENOR.Modules.Membershop.Core.Business.Basic.ChargeItem chargeItemBll = new PRINENOR.Modules.Membershop.Core.Business.Basic.ChargeItem();
                        PRINENOR.BizComponents.SystemBasic.Entities.Models.ChargeItemInfo entity = chargeItemBll.GetEntityByItemCode(itemCode);
                        DataTable specDt = chargeItemBll.GetSpecDataList(entity.RID);
                        // When the item has no specs the body stays empty; otherwise it is a
                        // JSON-style array built by hand, e.g. [{"specCode":"S1",
                        // "specValue":"Large"}].
                        if (specDt != null && specDt.Rows.Count > 0)
                        {
                            List<string> strSpecList = new List<string>();
                            foreach (DataRow row in specDt.Rows)
                            {
                                string ItemSpecCode = row["Spec_Code"].ToString();
                                string itemSpec = row["Spec_Value"].ToString();

                                strSpecList.Add("{\"specCode\":\"" + ItemSpecCode + "\", \"specValue\":\"" + itemSpec + "\"}");
                            }
                            Response.Write("[" + string.Join(",", strSpecList.ToArray()) + "]");
                        }
                        Response.End();
                        break;
                    case "getItemPrice":
                        // The spec code is passed through SecurityHelper before the lookup, and
                        // the price is written with two decimals, so 12.5 comes back as "12.50".
                        string itemSpecCode = SecurityHelper.FiltrateSqlInjectionCharacters(Request.Form["itemSpecCode"]);
                        decimal itemPrice = new PRINENOR.Modules.Membershop.Core.Business.Basic.ChargeItem().GetItemPriceBySpec(itemSpecCode);
                        Response.Write(itemPrice.ToString("F2"));
                        Response.End();
                        break;
                    // An unknown action leaves ajaxResult false and ajaxMessage null, so the code
                    // below reports "未知的参数值：act=" with the given value.
                    default:
                        break;
                }
                // Only a successful "add" reaches this point with ajaxResult true, and the reply
                // carries the new business number after the pipe.
                if (ajaxResult)
                {
                    Response.Write("ok|" + bizNo);
                    Response.End();
                    return;
                }

                // A failed Add always sets a message; the fallback text here covers the
                // unknown-action case.
                if (string.IsNullOrEmpty(ajaxMessage))
                {
                    ajaxMessage = "未知的参数值：act=" + act;
                }
                ResponseError(ajaxMessage);
                return;
            }
            #endregion

            // The setup runs only on the first GET. extendColumns is filled only here, which is
            // why Add loads its own copy.
            if (!Page.IsPostBack)
            {
                extendColumns = consumeCharge.GetChargeItemExtendColumns();

                LoadPayTypes();

                if (this.SystemConfig.BizConfigInfo.PrintConsumeChargeBill)
                {
                    ckbPrintBill.Checked = true;
                }
                if (this.SystemConfig.BizConfigInfo.NotifyMemberWhenCharged)
                {
                    ckbNotify.Checked = true;
                }

                // Setting SelectedValue throws when the configured default code is not among the
                // bound pay types; the empty catch lets the page render anyway.
                try
                {
                    ddlPayTypes.ClearSelection();
                    ddlPayTypes.SelectedValue = this.SystemConfig.BizConfigInfo.Default_PayType_For_Member;
                }
                catch { }

                // These hidden fields hand config to the client script. Verify-password becomes
                // "1" or "0", and the two default pay-type codes let the script switch defaults
                // when the customer type changes.
                hfDefaultPayTypeCodeForMember.Value = this.SystemConfig.BizConfigInfo.Default_PayType_For_Member;
                hfDefaultPayTypeCodeForFreeCustomer.Value = this.SystemConfig.BizConfigInfo.Default_PayType_For_FreeCustomer;
                hfPointXSEqualMoney.Value = this.SystemConfig.BizConfigInfo.Point_XS_Equal_Money.ToString();
                hfVerifyPassword.Value = this.SystemConfig.BizConfigInfo.VerifyPassword_When_Consume ? "1" : "0";
                hfSystemApplyMode.Value = this.SystemConfig.BizConfigInfo.System_Apply_Mode;
                hfChargeItemInputMode.Value = this.SystemConfig.BizConfigInfo.ChargeItem_Input_Mode;
            }
        }

        /// <summary>
        /// 加载支付方式
        /// </summary>
        public void LoadPayTypes()
        {
            // Binds only the pay types linked to pay occasion '02', ordered by RID. The option
            // value is PayType_Code, which Add later reads back from the posted "ddlPayTypes".
            PRINENOR.Modules.Membershop.Core.Business.Basic.PayOccasion payOccasionBll = new PRINENOR.Modules.Membershop.Core.Business.Basic.PayOccasion();
            DataTable dt = payOccasionBll.GetPaymentsDataList("PayOccasion_Code='02'", "RID ASC");
            ddlPayTypes.DataSource = dt;
            ddlPayTypes.DataTextField = "PayType_Name";
            ddlPayTypes.DataValueField = "PayType_Code";
            ddlPayTypes.DataBind();
        }

        /// <summary>
        /// 新增记录
        /// </summary>
        /// <returns></returns>
        private bool Add(out string bizNo, out string errorInfo)
        {
            // Both out values are set up front so every return path has them; bizNo stays empty on
            // any failure and is filled only by ConsumeCharge.Charge.
            bizNo = string.Empty;
            errorInfo = string.Empty;

            ChargeMasterInfo entity = new ChargeMasterInfo();
            // This local list hides the page field of the same name. AJAX requests return before
            // the first-load block, so the field would be unset here; this copy is what gets
            // passed to Charge.
            List<BizEntityExtendColumnInfo> extendColumns = consumeCharge.GetChargeItemExtendColumns();
            string voucherNo = "";

            #region 组装数据及数据校验

            // Any exception thrown while assembling or validating, including a failed
            // decimal.Parse of a posted total, is caught at the end of this block and returned
            // with the "数据赋值及校验失败：" prefix.
            try
            {
                entity.Name = Request.Form["hfMemberName"];
                entity.MemberID = Request.Form["hfMemberID"];
                entity.CardNo = Request.Form["hfCardNo"];
                entity.MobileNo = Request.Form["hfMobileNo"];
                entity.Merchant_Code = Request.Form["txtMerchant_hiddenValue"];
                entity.Merchant_Name = Request.Form["txtMerchant"];
                entity.Costs = decimal.Parse(Request.Form["hfTotalAmount"]);
                try
                {
                    // The received and change amounts come from the query string, not the form. If
                    // either one is missing or malformed, both are set to zero together.
                    entity.SK_Amount = decimal.Parse(Request.QueryString["sk"]);
                    entity.ZL_Amount = decimal.Parse(Request.QueryString["zl"]);
                }
                catch
                {
                    entity.SK_Amount = 0.0M;
                    entity.ZL_Amount = 0.0M;
                }
                entity.Remark = StringHelper.HtmlEncode(Request.Form["txtRemark"]);
                string strategyCode = Request.Form["hfStrategyCode"];
                // When a strategy code is posted, a marketing note with the HTML-encoded code is
                // written into the remark, either as the whole remark or added after "；" when the
                // cashier typed one.
                if (entity.Charges != entity.Costs && !string.IsNullOrEmpty(strategyCode))
                {
                    if (string.IsNullOrEmpty(entity.Remark))
                    {
                        entity.Remark = "应用了营销活动（策略编码：" + StringHelper.HtmlEncode(strategyCode) + ")";
                    }
                    else
                    {
                        entity.Remark += "；应用了营销活动（策略编码：" + StringHelper.HtmlEncode(strategyCode) + ")";
                    }
                }
                // An unchecked checkbox is not posted at all, so an empty value means a member
                // sale. A checked box makes the sale a free-customer sale and replaces the name
                // with "散客".
                if (string.IsNullOrEmpty(Request.Form["ckbIsFreeCustomer"]))
                {
                    entity.Customer_Type = PRINENOR.Modules.Membershop.Core.Enums.ConsumeCharge.CustomerType.Member.ToString("d");
                }
                else
                {
                    entity.Customer_Type = PRINENOR.Modules.Membershop.Core.Enums.ConsumeCharge.CustomerType.FreeCustomer.ToString("d");
                    entity.Name = "散客";
                }
                entity.Payonline_OrderNo = Request.Form["hfPayonlineOrderNo"];
                entity.DebtCustomerName = Request.Form["txtDebtCustomerName"];
                entity.DebtMobileNo = Request.Form["txtDebtMobileNo"];

                // Both amounts start at zero, so a sale with no voucher adds nothing from that
                // side.
                decimal cashAmount = 0.00M;
                decimal voucherAmount = 0.00M;

                // A negative amount is turned into a thrown exception that the catch below picks
                // up, so negative and unparsable input both return the same "01|" message.
                try
                {
                    cashAmount = decimal.Parse(Request.Form["hfPayAmount"]);
                    if (cashAmount < 0.0M) 
                    {
                        throw new Exception("支付金额算数溢出！");
                    }
                }
                catch
                {
                    errorInfo = "01|支付金额不是有效的数字!";
                    return false;
                }

                // The voucher face value is read only when a voucher number is posted; without a
                // number any posted face value is ignored.
                voucherNo = Request.Form["hfVoucherNo"];
                if (!string.IsNullOrEmpty(voucherNo))
                {
                    try
                    {
                        voucherAmount = decimal.Parse(Request.Form["hfVoucherFaceValue"]);
                        if (voucherAmount < 0.0M)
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

                #region 支付信息

                // A payment entry is added for each non-zero amount. The cash entry uses the pay
                // type chosen in the dropdown, and its display name is looked up by that code.
                List<ChargePaymentInfo> payments = new List<ChargePaymentInfo>();
                ChargePaymentInfo paymentCashInfo = null;
                if (cashAmount > 0.0M)
                {
                    paymentCashInfo = new ChargePaymentInfo();
                    paymentCashInfo.PayAmount = cashAmount;
                    paymentCashInfo.PayType_Code = Request.Form["ddlPayTypes"];
                    paymentCashInfo.PayType_Name = new PRINENOR.Modules.Membershop.Core.Business.Basic.Payment().GetEntity(paymentCashInfo.PayType_Code).PayType_Name;
                    paymentCashInfo.Certificate_No = "";
                    payments.Add(paymentCashInfo);
                }
                // The voucher entry uses the fixed Voucher pay type and stores the voucher number
                // as its certificate number.
                if (voucherAmount > 0.0M)
                {
                    paymentCashInfo = new ChargePaymentInfo();
                    paymentCashInfo.PayAmount = voucherAmount;
                    paymentCashInfo.PayType_Code = PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayType.Voucher.ToString("d");
                    paymentCashInfo.PayType_Name = new PRINENOR.Modules.Membershop.Core.Business.Basic.Payment().GetEntity(paymentCashInfo.PayType_Code).PayType_Name;
                    paymentCashInfo.Certificate_No = voucherNo;
                    payments.Add(paymentCashInfo);
                }
                // When neither cash nor voucher produced an entry, the cash amount must be zero
                // (negatives were rejected above). In that case, if Charges is also zero, a single
                // point-card entry with amount zero is added.
                if (entity.Charges == 0M && payments.Count == 0)
                {
                    paymentCashInfo = new ChargePaymentInfo();
                    paymentCashInfo.PayAmount = cashAmount;
                    paymentCashInfo.PayType_Code = PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayType.PointCard.ToString("d");
                    paymentCashInfo.PayType_Name = new PRINENOR.Modules.Membershop.Core.Business.Basic.Payment().GetEntity(paymentCashInfo.PayType_Code).PayType_Name;
                    paymentCashInfo.Certificate_No = "";
                    payments.Add(paymentCashInfo);
                }
                entity.Payments = payments;

                // A single payment is described by its name alone. Several are described as
                // "name(amount)" joined by commas, e.g. "NameA(80.00),NameB(20.00)", after the
                // leading comma is removed.
                string PayType_Desc = "";
                if (entity.Payments.Count == 1)
                {
                    PayType_Desc = entity.Payments[0].PayType_Name;
                }
                else if (entity.Payments.Count > 1)
                {
                    foreach (ChargePaymentInfo payment in payments)
                    {
                        PayType_Desc += "," + payment.PayType_Name + "(" + payment.PayAmount.ToString("F2") + ")";
                    }
                    if (PayType_Desc.StartsWith(","))
                    {
                        PayType_Desc = PayType_Desc.Remove(0, 1);
                    }
                }
                entity.PayType_Desc = PayType_Desc;
                // The amount paid becomes the charge, and the gap from the list total becomes the
                // discount. Example: Costs 120, cash 80, voucher 20 gives PayAmount 100, Charges
                // 100, Discounts 20.
                entity.PayAmount = cashAmount + voucherAmount;
                entity.Charges = entity.PayAmount;
                entity.Discounts = entity.Costs - entity.PayAmount;
                #endregion

                #region 消费项目信息
                //no item picked: none of its fields is posted
                string itemTypes = Request.Form["hfItemType"] ?? string.Empty;
                string itemCategorys = Request.Form["hfItemCategory"] ?? string.Empty;
                string itemNames = Request.Form["hfItemName"] ?? string.Empty;
                string itemCodes = Request.Form["hfItemCode"] ?? string.Empty;
                string itemSpecCodes = Request.Form["hfItemSpecCode"] ?? string.Empty;
                string itemSpecs = Request.Form["hfItemSpecValue"] ?? string.Empty;
                // The device-ID field is left possibly null, because a null array later chooses
                // the branch that checks whether the item needs device IDs at all.
                string itemDeviceIdsFromHiddenValue = Request.Form["hfItemDeviceIDs"];
                string itemUnits = Request.Form["hfUnit"] ?? string.Empty;
                string itemPrices = Request.Form["hfPrice"] ?? string.Empty;
                string itemFinalPrices = Request.Form["txtFinalPrice"] ?? string.Empty;
                string itemQuantitys = Request.Form["txtQuantity"] ?? string.Empty;
                string itemChargeTotals = Request.Form["hfAmount"] ?? string.Empty;
                string waiterNames = Request.Form["txtWaiterName"] ?? string.Empty;
                string waiterCodes = Request.Form["hfWaiterCode"] ?? string.Empty;
                string totalAmount = Request.Form["hfTotalAmount"];
                string totalCharges = Request.Form["hfTotalCharges"];
                string extendKeyValues = Request.Form["hfExtendKeyValues"] ?? string.Empty;

                // The arrays are parallel and indexed by row. Only the names drop empty entries,
                // so the name count sets the number of rows, while the other fields keep blank
                // entries to stay aligned with them.
                string[] itemTypeArray = itemTypes.Split(',');
                string[] itemCategoryArray = itemCategorys.Split(',');
                string[] itemNameArray = itemNames.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                string[] itemCodeArray = itemCodes.Split(',');
                string[] itemSpecCodeArray = itemSpecCodes.Split(',');
                string[] itemSpecArray = itemSpecs.Split(',');
                string[] deviceIdsFromHiddenValueArray = string.IsNullOrEmpty(itemDeviceIdsFromHiddenValue) ? null : itemDeviceIdsFromHiddenValue.Split(',');
                string[] unitArray = itemUnits.Split(',');
                string[] priceArray = itemPrices.Split(',');
                string[] finalPriceArray = itemFinalPrices.Split(',');
                string[] quantityArray = itemQuantitys.Split(',');
                string[] totalArray = itemChargeTotals.Split(',');
                string[] waiterNameArray = waiterNames.Split(',');
                string[] waiterCodeArray = waiterCodes.Split(',');
                string[] extendKeyValueArray = extendKeyValues.Split(',');

                List<ChargeItemInfo> chargeItems = new List<ChargeItemInfo>();
                ChargeItemInfo chargeItem = null;

                // chargesTotal is the client's sum of line charges, which is compared with the
                // server's own sum after the loop.
                decimal chargeAmount = decimal.Parse(totalAmount);
                decimal chargesTotal = decimal.Parse(totalCharges);
                decimal chargesTotalCalc = 0.0M;

                #region 获取所有消费项目信息（所需信息：Is_DeviceID_Enabled）

                // Builds an IN filter with apostrophes doubled, e.g. codes X and O'K give
                // Item_Code IN('X','O''K'). The resulting table is used only to read
                // Is_DeviceID_Enabled for each row.
                List<string> itemCodeList = new List<string>();
                for (int i = 0; i < itemCodeArray.Length; i++)
                {
                    itemCodeList.Add("'" + itemCodeArray[i].Replace("'", "''") + "'");
                }
                string strItemCodes = "Item_Code IN(" + string.Join(",", itemCodeList.ToArray()) + ")";
                DataTable itemDt = new PRINENOR.Modules.Membershop.Core.Business.Basic.ChargeItem().GetDataList(strItemCodes, "RID ASC");

                #endregion

                // One ChargeItemInfo is built per posted row, and rows keep the order in which
                // they were posted.
                for (int i = 0; i < itemNameArray.Length; i++)
                {
                    string Item_Type = itemTypeArray[i];
                    string Item_Category = itemCategoryArray[i];
                    string Item_Name = itemNameArray[i];
                    string Item_Code = itemCodeArray[i];
                    string Item_SpecCode = itemSpecCodeArray[i];
                    string Item_Spec = itemSpecArray[i];
                    string Unit = unitArray[i];
                    string Price = priceArray[i];
                    string FinalPrice = finalPriceArray[i];
                    string Quantity = quantityArray[i];
                    string Total = totalArray[i];
                    string Waiter_Name = waiterNameArray[i];
                    string Waiter_Code = waiterCodeArray[i];
                    string ExtendKeyValue = extendKeyValueArray[i];

                    chargeItem = new ChargeItemInfo();
                    chargeItem.Item_Type = Item_Type;
                    chargeItem.Item_Category = Item_Category;
                    chargeItem.Item_Name = Item_Name;
                    chargeItem.Item_Code = Item_Code;
                    chargeItem.Item_SpecCode = Item_SpecCode;
                    chargeItem.Item_Spec = Item_Spec;
                    chargeItem.Unit = Unit;
                    // List and final prices are both multiplied by quantity. Example: Price 50,
                    // FinalPrice 40, Quantity 2 gives Costs 100, Charges 80, Discounts 20.
                    chargeItem.Price = decimal.Parse(Price);
                    chargeItem.Quantity = decimal.Parse(Quantity);
                    chargeItem.Costs = chargeItem.Price * chargeItem.Quantity;
                    chargeItem.Charges = decimal.Parse(FinalPrice) * chargeItem.Quantity;
                    chargeItem.Discounts = chargeItem.Costs - chargeItem.Charges;
                    chargeItem.Discount_Desc = "";
                    chargeItem.Waiter_Name = Waiter_Name;
                    chargeItem.Waiter_Code = Waiter_Code;

                    #region 设备ID

                    #region 如果是服务类
                    // Device IDs are handled only for service items; other item types skip this
                    // section entirely.
                    if (chargeItem.Item_Type == PRINENOR.BizComponents.SystemBasic.Entities.Enums.ChargeItem.ItemType.ServiceItem.ToString("d"))
                    {
                        // When the field is posted, each row holds its own device IDs separated by
                        // pipes, e.g. "D1|D2" for a quantity of two.
                        if (deviceIdsFromHiddenValueArray != null) 
                        {
                            string deviceIdsInRow = deviceIdsFromHiddenValueArray[i];
                            string[] deviceIdArray = null;
                            if (!string.IsNullOrEmpty(deviceIdsInRow))
                            {
                                deviceIdArray = deviceIdsInRow.Split('|');
                            }
                            else
                            {
                                // An empty entry for the row is allowed only if the item's record
                                // does not have Is_DeviceID_Enabled set to Yes.
                                DataRow[] itemForDeviceIdRows = itemDt.Select("Item_Code='" + Item_Code + "'");
                                if (itemForDeviceIdRows != null && itemForDeviceIdRows.Length > 0)
                                {
                                    //是否启用设备ID
                                    string Is_DeviceID_Enabled = itemForDeviceIdRows[0]["Is_DeviceID_Enabled"].ToString();
                                    if (Is_DeviceID_Enabled == YesNo.Yes.ToString("d"))
                                    {
                                        errorInfo = "01|" + Item_Name + " 的设备ID不能为空!";
                                        return false;
                                    }
                                }
                            }

                            // One ID is read for each unit of quantity, so quantity 2 reads
                            // entries 0 and 1. An empty entry is reported by its 1-based position.
                            if (deviceIdArray != null && deviceIdArray.Length >= 1)
                            {
                                ChargeItemDeviceIDInfo itemDeviceId = null;
                                for (int j = 0; j < chargeItem.Quantity; j++)
                                {
                                    if (string.IsNullOrEmpty(deviceIdArray[j]))
                                    {
                                        errorInfo = "01|" + Item_Name + " 的设备ID存在空项（第" + (j + 1).ToString() + "项为空）!";
                                        return false;
                                    }
                                    itemDeviceId = new ChargeItemDeviceIDInfo();
                                    itemDeviceId.DeviceID = deviceIdArray[j];
                                    itemDeviceId.ItemID = 0;
                                    chargeItem.DeviceIDs.Add(itemDeviceId);
                                }
                            }
                        }
                        else
                        {
                            // With no device field posted at all, the same rule applies: an item
                            // that requires device IDs is rejected.
                            DataRow[] itemForDeviceIdRows = itemDt.Select("Item_Code='" + Item_Code + "'");
                            if (itemForDeviceIdRows != null && itemForDeviceIdRows.Length > 0)
                            {
                                //是否启用设备ID
                                string Is_DeviceID_Enabled = itemForDeviceIdRows[0]["Is_DeviceID_Enabled"].ToString();
                                if (Is_DeviceID_Enabled == YesNo.Yes.ToString("d"))
                                {
                                    errorInfo = "01|" + Item_Name + " 的设备ID不能为空!";
                                    return false;
                                }
                            }
                        }
                    }
                    #endregion

                    #endregion

                    #region 扩展属性
                    // Extended values arrive as "key=value" pairs separated by pipes, e.g.
                    // "color=red|size=L". A repeated key makes Dictionary.Add throw, and a pair
                    // without "=" fails on index 1; both end in the outer catch.
                    if (!string.IsNullOrEmpty(ExtendKeyValue))
                    {
                        string[] keyValueArray = ExtendKeyValue.Split('|');
                        if (keyValueArray != null && keyValueArray.Length > 0)
                        {
                            Dictionary<string, string> keyValueDict = new Dictionary<string, string>();
                            foreach (string keyValue in keyValueArray)
                            {
                                string Key = keyValue.Split('=')[0];
                                string Value = keyValue.Split('=')[1];
                                keyValueDict.Add(Key, Value);
                            }
                            chargeItem.ExtendKeyValues = keyValueDict;
                        }
                    }
                    #endregion

                    // The check comes after the amounts are computed, and its exception is
                    // reported through the outer catch with its assembly-failure prefix.
                    if (chargeItem.Price < 0 || chargeItem.Quantity < 0)
                    {
                        throw new Exception("单价和数量均不能为负数！");
                    }

                    // The running sum covers only the posted rows and leaves out the balancing
                    // item added below; it is later compared with the client's total.
                    chargesTotalCalc = chargesTotalCalc + chargeItem.Charges;
                    
                    chargeItems.Add(chargeItem);
                }

                if (chargesTotalCalc != entity.Charges)
                {
                    chargeItem = new ChargeItemInfo();
                    chargeItem.Item_Type = "1";
                    chargeItem.Item_Category = "9999";
                    chargeItem.Item_Name = "整体优惠项目";
                    chargeItem.Item_Code = "00001";
                    chargeItem.Unit = "次";
                    chargeItem.Price = 0.00M;
                    chargeItem.Quantity = 1M;
                    chargeItem.Costs = chargeItem.Price * chargeItem.Quantity;
                    chargeItem.Charges = entity.Charges - chargesTotalCalc;
                    chargeItem.Discounts = chargeItem.Costs - chargeItem.Charges;
                    chargeItem.Discount_Desc = "";
                    chargeItem.Waiter_Name = "";
                    chargeItem.Waiter_Code = "";
                    chargeItems.Add(chargeItem);
                }

                entity.ChargeItems = chargeItems;
                #endregion

                #region 赠送项目信息

                // The gift list is always empty here, so the loop adds nothing and Gift_Desc is
                // stored empty.
                List<ChargeGiftInfo> gifts = new List<ChargeGiftInfo>();
                entity.Gifts = gifts;
                string Gift_Desc = "";
                foreach (ChargeGiftInfo gift in gifts)
                {
                    Gift_Desc += "," + gift.Item_Name + "(" + gift.Quantity.ToString() + ")";
                }
                if (Gift_Desc.StartsWith(","))
                {
                    Gift_Desc = PayType_Desc.Remove(0, 1);
                }
                entity.Gift_Desc = Gift_Desc;

                #endregion

                #region （相关校验）

                // A member sale needs a name, an ID and a mobile number. When the config asks for
                // it, the password is checked again on the server, separately from the client's
                // verifyPassword call.
                if (entity.Customer_Type == PRINENOR.Modules.Membershop.Core.Enums.ConsumeCharge.CustomerType.Member.ToString("d"))
                {
                    if (string.IsNullOrEmpty(entity.Name))
                    {
                        errorInfo = "01|[会员姓名]该项不能为空!";
                        return false;
                    }
                    if (string.IsNullOrEmpty(entity.MemberID))
                    {
                        errorInfo = "01|[会员ID]该项不能为空!";
                        return false;
                    }
                    if (string.IsNullOrEmpty(entity.MobileNo))
                    {
                        errorInfo = "01|[手机号]该项不能为空!";
                        return false;
                    }
                    //开启消费密码验证时，校验会员密码
                    if (SystemConfig.BizConfigInfo.VerifyPassword_When_Consume
                        && !PRINENOR.BizComponents.Member.API.Member.CheckPassword(entity.MemberID, Request.Form["txtPassword"]))
                    {
                        errorInfo = "密码错误！";
                        return false;
                    }
                }

                // In apply mode "2" a merchant is required. The posted code must exist, and its
                // stored name must equal the posted name, which catches a name edited by hand.
                if (SystemConfig.BizConfigInfo.System_Apply_Mode == "2")
                {
                    if (string.IsNullOrEmpty(entity.Merchant_Name) || string.IsNullOrEmpty(entity.Merchant_Code))
                    {
                        errorInfo = "01|[商户]该项不能为空（或商户信息不正确）!";
                        return false;
                    }
                    else
                    {
                        MerchantInfo merchant = PRINENOR.BizComponents.SystemBasic.DataInterface.Merchant.GetEntity(entity.Merchant_Code);
                        if (merchant == null || string.IsNullOrEmpty(merchant.Merchant_Code))
                        {
                            errorInfo = "01" + "|商户“" + entity.Merchant_Name + "”不存在!";
                            return false;
                        }
                        if (merchant.Merchant_Name != entity.Merchant_Name)
                        {
                            errorInfo = "01" + "|商户名称“" + entity.Merchant_Name + "”与商户编码“" + entity.Merchant_Code + "”不匹配，请确保您没有手工修改商户名称，或者重新输入商户信息!";
                            return false;
                        }
                    }
                }

                // An empty description means no payment entry carried a name, so the sale is
                // rejected.
                if (string.IsNullOrEmpty(entity.PayType_Desc))
                {
                    errorInfo = "01|[支付方式]该项不能为空!";
                    return false;
                }
                // Charges was set equal to PayAmount above, so a sale with no cash and no voucher
                // amount always stops here.
                if (entity.Charges <= 0)
                {
                    errorInfo = "01|[消费金额]该项必须为大于0的数字!";
                    return false;
                }
                // The comparison is an exact decimal match between the client's total and the
                // server's sum of rows, so any rounding difference blocks the sale.
                if (chargesTotal != chargesTotalCalc)
                {
                    errorInfo = "服务前端计算的总金额与客户端计算的总金额不相等，暂时不能结算！这可能是由于四舍五入的误差导致的！";
                    return false;
                }
                if (entity.ChargeItems.Count == 0)
                {
                    errorInfo = "消费清单不能为空！";
                    return false;
                }
                #endregion
            }
            catch (Exception ex)
            {
                // The message returned carries no "01|" code, only the prefix and the exception
                // text.
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }
            #endregion

            #region 设备ID归属校验
            // For every non-product line that carries device IDs, the IDs must exist in this
            // shop's stock for that item code; they are checked one by one against rows loaded
            // once per item.
            try
            {
                foreach (var item in entity.ChargeItems)
                {
                    if (item.Item_Type != PRINENOR.BizComponents.SystemBasic.Entities.Enums.ChargeItem.ItemType.Product.ToString("d"))
                    {
                        if (item.DeviceIDs != null && item.DeviceIDs.Count > 0)
                        {
                            var deviceIdBll = new StockDeviceID();
                            // Both the item code and each device ID have their apostrophes doubled
                            // before being used in the filter; the shop code comes from the page.
                            DataTable deviceIdDt = deviceIdBll.GetDataList("Shop_Code='" + this.ShopCode + "' AND Item_Code='" + item.Item_Code.Replace("'", "''") + "' ", "RID ASC");
                            if (deviceIdDt != null && deviceIdDt.Rows.Count > 0)
                            {
                                DataRow[] deviceIdRows = null;
                                foreach (var deviceId in item.DeviceIDs)
                                {
                                    deviceIdRows = deviceIdDt.Select("DeviceID='" + deviceId.DeviceID.Replace("'", "''") + "'");
                                    if (deviceIdRows == null || deviceIdRows.Length == 0)
                                    {
                                        errorInfo = "01|" + item.Item_Name + " 的设备ID：" + deviceId.DeviceID + " 无效！";
                                        return false;
                                    }
                                }
                            }
                            else
                            {
                                // An item with no stock device rows at all in this shop is
                                // rejected as a whole, before any single ID is checked.
                                errorInfo = "01|" + item.Item_Name + " 的设备ID无效或库存中不存在该设备ID！";
                                return false;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors from the stock lookup get their own prefix, which keeps them apart from
                // form-assembly failures.
                errorInfo = "业务校验失败：" + ex.Message;
                return false;
            }
            #endregion

            try
            {

                // Fills the fields that never come from the form: a normal consume type, no point
                // card, not yet settled, the current time, and the operator and shop of the page.
                entity.Charge_Biz_Type = PRINENOR.Modules.Membershop.Core.Enums.ConsumeCharge.ChargeBizType.NormalConsumeCharge.ToString("d");
                entity.Member_PointCardID = 0;
                entity.PointCard_ID = "";
                entity.PointCard_Name = "";
                entity.Settle_Account_Flag = OperatorSettleAccountFlag.NotSettleAccount.ToString("d");
                entity.Operate_Date = DateTime.Now;
                entity.Operator_Code = this.EmployeeID;
                entity.Operator_Name = this.EmployeeName;
                entity.Shop_Code = this.ShopCode;
                entity.Shop_Name = this.ShopName;

                string returnInfo = null;
                // A fresh ConsumeCharge does the saving. Its bizNo goes straight to the caller's
                // out value, and on failure its returnInfo becomes the error text.
                if (new ConsumeCharge().Charge(entity, extendColumns, this.SystemConfig, out bizNo, out returnInfo))
                {
                    return true;
                }
                else
                {
                    errorInfo = returnInfo;
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Exceptions thrown during saving are returned as text with this prefix instead of
                // reaching the page.
                errorInfo = "执行收费时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 验证密码
        /// </summary>
        /// <param name="errorInfo"></param>
        /// <returns></returns>
        private bool VerifyPassword(out string errorInfo)
        {
            // The two values are read with Request's indexer, which searches the query string,
            // form, cookies and server variables, so they can arrive either way.
            errorInfo = string.Empty;
            string memberID = string.Empty;
            string pwd = string.Empty;
            try
            {
                memberID = Request["memberID"];
                pwd = Request["password"];
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            try
            {
                // Returns true only on a password match. Both a mismatch and an exception from the
                // member API become a message, which Page_Load writes back in place of "ok".
                if (PRINENOR.BizComponents.Member.API.Member.CheckPassword(memberID, pwd))
                {
                    return true;
                }
                errorInfo = "密码错误！";
                return false;
            }
            catch (Exception ex)
            {
                errorInfo = "验证密码时发生异常：" + ex.Message;
                return false;
            }
        }
    }
}
