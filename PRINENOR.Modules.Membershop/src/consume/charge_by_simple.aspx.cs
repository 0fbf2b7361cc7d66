/*
 * Handles a quick-consume charge page that works in two modes, chosen by the act query parameter.
 * Without act, the first GET fills the payment-type dropdown and copies configuration values into
 * hidden fields that are sent to the browser. With act, the request is an Ajax call answered in
 * plain text. act=add reads the posted form into one charge record with a single item and a single
 * payment, validates it, and hands it to ConsumeCharge.Charge, which returns the business number.
 * act=verifyPassword checks a member's password and replies "ok" or the error text, and other
 * failures are passed to ResponseError from the base page.
 */
using System;
using System.Data;
using System.Web;
using System.Collections.Generic;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Membershop.Core.Models.Consume;
using ChargeMasterInfo = PRINENOR.Modules.Membershop.Core.Models.Consume.ChargeMasterInfo;
using ChargePaymentInfo = PRINENOR.Modules.Membershop.Core.Models.Consume.ChargePaymentInfo;
using ChargeItemInfo = PRINENOR.Modules.Membershop.Core.Models.Consume.ChargeItemInfo;
using ChargeGiftInfo = PRINENOR.Modules.Membershop.Core.Models.Consume.ChargeGiftInfo;

using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.Utils;
using PRINENOR.BizComponents.Member.API;


using PRINENOR.Modules.Payonline.Core.Business;
using PRINENOR.Modules.Payonline.Core.Enums;
using PRINENOR.Modules.Payonline.Core.Models;


namespace PRINENOR.Modules.Membershop.consume
{
    public partial class charge_by_simple : PRINENOR.Modules.Membershop.WebBase.BasePage_Edit
    {
        protected void Page_Load(object sender, System.EventArgs e)
        {
            // Any non-empty act puts the request in Ajax mode, and the return at the end of this
            // branch stops the page rendering below from running.
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                #region Ajax操作

                bool isSuccess = false;
                string otherInfo = null;
                string errorInfo = null;

                // An act value that matches no case leaves isSuccess false and errorInfo null, so
                // ResponseError receives null.
                switch (act)
                {
                    case "add":
                        isSuccess = this.Add(out otherInfo, out errorInfo);
                        break;

                    // This action writes its own reply and ends the response, so the shared "ok|"
                    // reply below is never written for it.
                    case "verifyPassword":
                        isSuccess = this.VerifyPassword(out errorInfo);
                        if (isSuccess)
                        {
                            Response.Write("ok");
                        }
                        else
                        {
                            Response.Write(errorInfo);
                        }
                        Response.End();
                        break;
                }

                if (isSuccess)
                {
                    // The text after the bar is the business number that Add received from
                    // ConsumeCharge.Charge, for example "ok|" followed by that number.
                    Response.Write("ok|" + otherInfo);
                    Response.End();
                }
                else
                {
                    if (string.IsNullOrEmpty(act))
                    {
                        errorInfo = "未知的参数值：act=" + act;
                    }
                    ResponseError(errorInfo);
                }

                return;
                #endregion
            }

            #region 页面

            // Runs only on the first GET, so postbacks keep the user's dropdown choice and hidden
            // field values.
            if (!Page.IsPostBack)
            {
                LoadPayTypes();

                // Setting SelectedValue to a code that is not in the bound list throws, and the
                // empty catch swallows it, so the list simply keeps its default selection.
                try
                {
                    this.ddlPayTypes.ClearSelection();
                    // 优先使用会员的默认付款方式
                    ddlPayTypes.SelectedValue = this.SystemConfig.BizConfigInfo.Default_PayType_For_Member;
                }
                catch { }

                // Both default payment codes, for members and for free customers, are sent to the
                // browser so the page can show either one.
                hfDefaultPayTypeCodeForMember.Value = this.SystemConfig.BizConfigInfo.Default_PayType_For_Member;
                hfDefaultPayTypeCodeForFreeCustomer.Value = this.SystemConfig.BizConfigInfo.Default_PayType_For_FreeCustomer;

                if (this.SystemConfig.BizConfigInfo.NotifyMemberWhenConsumed)
                {
                    ckbNotify.Checked = true;
                }
                hfPointXSEqualMoney.Value = SystemConfig.BizConfigInfo.Point_XS_Equal_Money.ToString();
                // The boolean password setting is encoded as "1" or "0" because hidden fields hold
                // strings.
                hfVerifyPassword.Value = SystemConfig.BizConfigInfo.VerifyPassword_When_Consume ? "1" : "0";
                hfSystemApplyMode.Value = SystemConfig.BizConfigInfo.System_Apply_Mode;
            }

            #endregion

        }



        /// <summary>
        /// 登载付款方式
        /// </summary>
        public void LoadPayTypes()
        {
            // Only payment types whose PayOccasion_Code is '02' are listed, ordered by RID; their
            // names are shown as text and their codes are the values.
            DataTable dt = new PRINENOR.Modules.Membershop.Core.Business.Basic.PayOccasion().GetPaymentsDataList("PayOccasion_Code='02'", "RID ASC");
            this.ddlPayTypes.DataSource = dt;
            this.ddlPayTypes.DataTextField = "PayType_Name";
            this.ddlPayTypes.DataValueField = "PayType_Code";
            this.ddlPayTypes.DataBind();
        }

        #region 值传递及基本校验

        #region 添加
        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="errorInfo"></param>
        /// <returns></returns>
        private bool Add(out string bizNo, out string errorInfo)
        {
            // Both out values are set first, so every early return leaves them as empty strings
            // rather than null.
            bizNo = string.Empty;
            errorInfo = string.Empty;

            ChargeMasterInfo cm = new ChargeMasterInfo();

            // 值赋值
            try
            {
                cm.Name = Request.Form["hfMemberName"];
                cm.MemberID = Request.Form["hfMemberID"];

                cm.CardNo = Request.Form["hfCardNo"];


                cm.MobileNo = Request.Form["hfMobileNo"];

                // 商户
                cm.Merchant_Code = Request.Form["txtMerchant_hiddenValue"];
                cm.Merchant_Name = Request.Form["txtMerchant"];


                try
                {
                    // Decimal.Parse throws on null, empty or non-numeric input, and the catch
                    // turns that into an error with the "01|" prefix used by the other field
                    // messages.
                    cm.Costs = System.Decimal.Parse(Request.Form["txtTotalAmount"]);
                }
                catch
                {
                    errorInfo = "01|[合计金额]数字无效!";
                    return false;
                }

                try
                {
                    cm.Charges = System.Decimal.Parse(Request.Form["txtChargeAmount"]);
                }
                catch
                {
                    errorInfo = "01|[实收金额]数字无效!";
                    return false;
                }

                // Worked example: a total of 100 and a charge of 80 give Discounts 20, with
                // PayAmount and SK_Amount both 80 and ZL_Amount 0, since no change is given.
                cm.Discounts = cm.Costs - cm.Charges;
                cm.PayAmount = cm.Charges; // 实付金额=实收金额
                cm.SK_Amount = cm.Charges;
                cm.ZL_Amount = 0;
                // The remark is HTML-encoded before it is stored, and the strategy code appended
                // below is encoded the same way.
                cm.Remark = StringHelper.HtmlEncode(Request.Form["txtRemark"]);
                // 如果存在营销活动
                string strategyCode = Request.Form["hfStrategyCode"];
                // The campaign note is added only when a discount exists and a strategy code was
                // posted, and it is joined with "；" when a remark is already present.
                if (cm.Charges != cm.Costs && !string.IsNullOrEmpty(strategyCode))
                {
                    if (string.IsNullOrEmpty(cm.Remark))
                    {
                        cm.Remark = "应用了营销活动（策略编码：" + StringHelper.HtmlEncode(strategyCode) + ")";
                    }
                    else
                    {
                        cm.Remark = cm.Remark + "；应用了营销活动（策略编码：" + StringHelper.HtmlEncode(strategyCode) + ")";
                    }
                }
                // A checkbox that is not checked is left out of the posted form, so an empty value
                // means a member; a free customer gets a fixed name in place of the posted one.
                if (string.IsNullOrEmpty(Request.Form["ckbIsFreeCustomer"]))
                {
                    cm.Customer_Type = PRINENOR.Modules.Membershop.Core.Enums.ConsumeCharge.CustomerType.Member.ToString("d");
                }
                else
                {
                    cm.Customer_Type = PRINENOR.Modules.Membershop.Core.Enums.ConsumeCharge.CustomerType.FreeCustomer.ToString("d");
                    cm.Name = "散客";
                }
                cm.Payonline_OrderNo = Request.Form["hfPayonlineOrderNo"];
                /*** 收费项目 ***/
                List<ChargeItemInfo> items = new List<ChargeItemInfo>();
                // One built-in item carries the whole amount: Price equals Costs and Quantity is
                // 1, so the item's Costs, Charges and Discounts match the master's.
                ChargeItemInfo ci = new ChargeItemInfo();
                ci.Item_Type = "1";
                ci.Item_Category = "9999";
                ci.Item_Name = "快速消费专用项目";
                ci.Item_Code = "00000";
                ci.Unit = "次";
                ci.Price = cm.Costs;
                ci.Quantity = 1;
                ci.Costs = ci.Price * ci.Quantity;
                ci.Charges = cm.Charges;
                ci.Discounts = ci.Costs - ci.Charges;
                ci.Discount_Desc = "";
                items.Add(ci);
                cm.ChargeItems = items;
                /*** 付款方式 ***/
                List<ChargePaymentInfo> payments = new List<ChargePaymentInfo>();
                ChargePaymentInfo cpi = new ChargePaymentInfo();
                cpi.PayAmount = cm.PayAmount;
                cpi.PayType_Code = Request.Form["ddlPayTypes"];
                // The payment name is looked up from the posted code, and any exception from this
                // lookup is caught by the outer catch as a "数据赋值及校验失败" error.
                cpi.PayType_Name = new PRINENOR.Modules.Membershop.Core.Business.Basic.Payment().GetEntity(cpi.PayType_Code).PayType_Name;
                cpi.Certificate_No = "";
                payments.Add(cpi);

                cm.Payments = payments;
                // One payment gives just its name, and several give "name(amount)" parts joined by
                // commas with the leading comma removed; only one payment is built here, so the
                // first branch applies.
                string payTypeDesc = "";
                if (cm.Payments.Count == 1)
                {
                    payTypeDesc = cm.Payments[0].PayType_Name;
                }
                else if (cm.Payments.Count > 1)
                {
                    foreach (ChargePaymentInfo ccpi in payments)
                    {
                        payTypeDesc = payTypeDesc + "," + ccpi.PayType_Name + "(" + ccpi.PayAmount.ToString("F2") + ")";
                    }
                    if (payTypeDesc.StartsWith(","))
                    {
                        payTypeDesc = payTypeDesc.Remove(0, 1);
                    }
                }
                cm.PayType_Desc = payTypeDesc;
                /*** 赠送项目 ***/
                List<ChargeGiftInfo> gifts = new List<ChargeGiftInfo>();
                // The gift list is always empty here, so giftDesc stays "" and neither the loop
                // nor the strip changes it.
                cm.Gifts = gifts;
                string giftDesc = "";
                foreach (ChargeGiftInfo cgi in gifts)
                {
                    giftDesc = giftDesc + "," + cgi.Item_Name + "(" + cgi.Quantity.ToString() + ")";
                }
                if (giftDesc.StartsWith(","))
                {
                    giftDesc = payTypeDesc.Remove(0, 1);
                }
                cm.Gift_Desc = giftDesc;
                // The name, member ID and mobile checks apply only to members, so free customers
                // skip them and the password check.
                if (cm.Customer_Type == PRINENOR.Modules.Membershop.Core.Enums.ConsumeCharge.CustomerType.Member.ToString("d"))
                {
                    if (string.IsNullOrEmpty(cm.Name))
                    {
                        errorInfo = "01|[会员姓名]该项不能为空!";
                        return false;
                    }

                    if (string.IsNullOrEmpty(cm.MemberID))
                    {
                        errorInfo = "01|[会员ID]该项不能为空!";
                        return false;
                    }


                    if (string.IsNullOrEmpty(cm.MobileNo))
                    {
                        errorInfo = "01|[手机号]该项不能为空!";
                        return false;
                    }

                    //开启消费密码验证时，校验会员密码
                    if (SystemConfig.BizConfigInfo.VerifyPassword_When_Consume
                        && !PRINENOR.BizComponents.Member.API.Member.CheckPassword(cm.MemberID, Request.Form["txtPassword"]))
                    {
                        errorInfo = "密码错误！";
                        return false;
                    }
                }

                #region 基础校验

                // In apply mode "2" a merchant is required: the posted code must resolve to an
                // existing merchant whose stored name exactly equals the posted name.
                if (SystemConfig.BizConfigInfo.System_Apply_Mode == "2")
                {
                    if (string.IsNullOrEmpty(cm.Merchant_Name) || string.IsNullOrEmpty(cm.Merchant_Code))
                    {
                        errorInfo = "01|[商户]该项不能为空（或商户信息不正确）!";
                        return false;
                    }
                    var merchant = PRINENOR.BizComponents.SystemBasic.DataInterface.Merchant.GetEntity(cm.Merchant_Code);
                    if (merchant == null || string.IsNullOrEmpty(merchant.Merchant_Code))
                    {
                        errorInfo = "01|商户“" + cm.Merchant_Name + "”不存在!";
                        return false;
                    }
                    else if (merchant.Merchant_Name != cm.Merchant_Name)
                    {
                        errorInfo = "01|商户名称“" + cm.Merchant_Name + "”与商户编码“" + cm.Merchant_Code + "”不匹配，请确保您没有手工修改商户名称，或者重新输入商户信息!";
                        return false;
                    }
                }

                // This fails when the chosen payment type has an empty name, because PayType_Desc
                // was built from that name.
                if (string.IsNullOrEmpty(cm.PayType_Desc))
                {
                    errorInfo = "01|[支付方式]该项不能为空!";
                    return false;
                }
                // Both amounts must be strictly positive, so zero is rejected here as well as
                // negative values.
                if (cm.Costs <= 0)
                {
                    errorInfo = "01|[合计金额]该项必须为大于0的数字!";
                    return false;
                }
                if (cm.Charges <= 0)
                {
                    errorInfo = "01|[实收金额]该项必须为大于0的数字!";
                    return false;
                }
                // Discounts was computed as Costs − Charges above, so for example 100 and 80 give
                // 20 + 80 = 100.
                if ((cm.Discounts + cm.Charges) != cm.Costs)
                {
                    errorInfo = "01|等式：优惠金额+实收金额=合计金额 不成立！";
                    return false;
                }
                // Exactly one item is always built above, so this check does not fail for requests
                // handled by this method.
                if (cm.ChargeItems.Count == 0)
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

            // 附加属性值
            List<BizEntityExtendColumnInfo> extendColumnValues = null;
            // 收费
            try
            {
                // These fields are set only after validation passes: the biz type, no point card,
                // the not-settled flag, the current time, and the operator and shop from the base
                // page.
                cm.Charge_Biz_Type = PRINENOR.Modules.Membershop.Core.Enums.ConsumeCharge.ChargeBizType.SimpleConsumeCharge.ToString("d");
                cm.Member_PointCardID = 0;
                cm.PointCard_ID = "";
                cm.PointCard_Name = "";
                cm.Settle_Account_Flag = OperatorSettleAccountFlag.NotSettleAccount.ToString("d");
                cm.Operate_Date = DateTime.Now;
                cm.Operator_Code = EmployeeID;
                cm.Operator_Name = EmployeeName;
                cm.Shop_Code = ShopCode;
                cm.Shop_Name = ShopName;
                string otherInfo = null;
                // Charge fills bizNo; when it fails, its otherInfo becomes the error text returned
                // to the caller.
                bool isSuccess = new PRINENOR.Modules.Membershop.Core.Business.Consume.ConsumeCharge().Charge(
                      cm, extendColumnValues, this.SystemConfig, out bizNo, out otherInfo);
                if (isSuccess)
                {
                    return true;
                }
                else
                {
                    errorInfo = otherInfo;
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

        #region 校验密码
        /// <summary>
        /// 校验密码
        /// </summary>
        /// <param name="errorInfo"></param>
        /// <returns></returns>
        private bool VerifyPassword(out string errorInfo)
        {
            errorInfo = string.Empty;
            string memberID = string.Empty;
            string password = string.Empty;
            try
            {
                // The Request indexer looks in the query string, form, cookies and server
                // variables, so either a GET or a POST can supply these values.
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
                // A value missing from the request is passed to CheckPassword as null, and any
                // exception it throws becomes an error message rather than failing the request.
                bool isPass = PRINENOR.BizComponents.Member.API.Member.CheckPassword(memberID, password);
                if (isPass)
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
        #endregion


        #endregion

    }
}
