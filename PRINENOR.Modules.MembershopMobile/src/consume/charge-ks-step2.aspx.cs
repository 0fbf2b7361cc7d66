/*
 * Runs a quick cashier step for either a member or a walk-in customer, both as a rendered form and
 * as two text-only actions chosen by the act query parameter. A plain request binds the waiter and
 * pay-type dropdowns and fills hidden fields that the client posts back: member ID, customer type,
 * and whether a password is required. With act=charge, the page rebuilds a one-line charge record
 * from the posted form values, validates it and hands it to ConsumeCharge.Charge, answering "ok|"
 * plus the business number. With act=verifyPassword, it answers "ok" or an error text. The charge
 * action depends on the field names and hidden values that the form render produced.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using PRINENOR.Modules.MembershopMobile.WebBase;
using PRINENOR.BizComponents.Member.Entities;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.BizComponents.Member.API;
using PRINENOR.BizComponents.SystemBasic.Entities;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.Modules.Membershop.Core;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Membershop.Core.Models.Consume;
using PRINENOR.Modules.Membershop.Core.Models.PointCard;
using PRINENOR.Modules.Membershop.Core.Business;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Modules.Membershop.Core.Business.Consume;
using PRINENOR.Modules.Membershop.Core.Business.PointCard;
using PRINENOR.FX.Log;
using PRINENOR.FX.Core;
using PRINENOR.Utils;

namespace PRINENOR.Modules.MembershopMobile.consume
{
    /// <summary>
    /// 收银
    /// </summary>
    public class consume_charge_ks_step2 : BasePage_Admin
    {
        /// <summary>
        /// Filled by Page_Load on first render, or by Charge from the posted member ID. Each
        /// request gets a new page instance, so the value never carries from the render to the
        /// charge call.
        /// </summary>
        public MemberBasicInfo memberInfo;
        PointCardChargeInfo chargeInfo = new PointCardChargeInfo();
        PointCardCharge charge = new PointCardCharge();

        protected HtmlForm Form1;
        protected PRINENOR.Controls.TextBox txtTotalAmount;
        protected PRINENOR.Controls.TextBox txtChargeAmount;
        protected PRINENOR.Controls.TextBox txtDiscountAmount;
        protected DropDownList ddlWaiters;
        protected DropDownList ddlPayTypes;
        protected PRINENOR.Controls.TextBox txtRemark;
        protected HiddenField hfMemberID;
        protected HiddenField hfVerifyPassword;
        protected HiddenField hfCustomerType;
        protected PRINENOR.Controls.TextBox txtPassword;
        protected CheckBox ckbNotify;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Any non-empty act turns the request into a plain-text reply. The method returns
            // afterwards, so the form setup below never runs for these calls.
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                bool result = false;
                string errorInfo = null;
                string bizNo = null;

                switch (act)
                {
                    case "charge"://执行收费
                        result = Charge(out bizNo, out errorInfo);
                        break;

                    case "verifyPassword"://验证密码
                        // Response.End aborts the request in classic ASP.NET, so neither branch
                        // reaches the break or the shared ok|/ResponseError handling below. The
                        // reply here is a bare "ok" or the error text.
                        result = VerifyPassword(out errorInfo);
                        if (result)
                        {
                            Response.Write("ok");
                            Response.End();
                        }
                        else
                        {
                            Response.Write(errorInfo);
                            Response.End();
                        }
                        break;

                    default:
                        // An unrecognised act leaves result false, so this message goes to
                        // ResponseError.
                        errorInfo = "未知的参数值：act=" + act;
                        break;
                }

                if (result)
                {
                    // Only the charge action gets here on success, and bizNo is whatever the
                    // business call produced.
                    Response.Write("ok|" + bizNo);
                    Response.End();
                }
                else
                {
                    ResponseError(errorInfo);
                }
                return;
            }

            // Dropdowns are bound only on the first render, so posted selections survive
            // postbacks.
            if (!this.Page.IsPostBack)
            {
                //员工信息――开单人和代充员工
                LoadShopEmployees();
                //加载收款方式
                LoadPayTypes();

                // The presence of MemberID decides between the member branch and the walk-in
                // branch for the whole form.
                string memberID = context.GetStringFromQueryString("MemberID");
                if (!string.IsNullOrEmpty(memberID))
                {
                    memberInfo = PRINENOR.BizComponents.Member.API.Member.GetEntity(memberID);
                    // Response.End stops rendering when the lookup returns an entity with no
                    // MemberID.
                    if (string.IsNullOrEmpty(memberInfo.MemberID))
                    {
                        this.Response.Write("该会员不存在或已经删除!");
                        this.Response.End();
                    }
                    //会员编号
                    hfMemberID.Value = memberID;
                    //公共会员类型
                    hfCustomerType.Value = CustomerType.Member.ToString("d");

                    //[收银]收款方式默认值
                    try
                    {
                        // Setting SelectedValue throws when the configured code is not among the
                        // bound items. The empty catch then keeps the list's default selection.
                        ddlPayTypes.SelectedValue = this.SystemConfig.BizConfigInfo.Default_PayType_For_Member;
                    }
                    catch
                    {
                    }

                    //[收银]是否要求密码
                    try
                    {
                        // The "1"/"0" flag is for the client side only. Charge reads
                        // VerifyPassword_When_Consume again on the server rather than this field.
                        hfVerifyPassword.Value = this.SystemConfig.BizConfigInfo.VerifyPassword_When_Consume ? "1" : "0";
                    }
                    catch (Exception ex)
                    {
                        Response.Write(ex.Message);
                    }

                    //收银完成之后是否短信提示会员
                    if (this.SystemConfig.BizConfigInfo.NotifyMemberWhenConsumed)
                    {
                        // Pre-checks the notify box when the shop setting asks for it. The member
                        // can still untick it.
                        ckbNotify.Checked = true;
                    }
                }
                else
                {
                    //公共会员
                    hfCustomerType.Value = CustomerType.FreeCustomer.ToString("d");

                    //[收银]收款方式默认值
                    try
                    {
                        ddlPayTypes.SelectedValue = this.SystemConfig.BizConfigInfo.Default_PayType_For_FreeCustomer;
                    }
                    catch
                    {
                    }

                    // A walk-in has no member to notify, so the option is forced off and locked.
                    ckbNotify.Checked = false;
                    ckbNotify.Enabled = false;
                }//**********if (!string.IsNullOrEmpty(memberID))
            }//if (!this.Page.IsPostBack)
        }

        /// <summary>
        /// 加载开单人及代充人列表
        /// </summary>
        private void LoadShopEmployees()
        {
            // Keeps only employees flagged Is_Show='1', skips code '0000' and limits the list to
            // the current shop, sorted by code. Single quotes in ShopCode are doubled because the
            // value is spliced into the filter text, and a null ShopCode becomes an empty string.
            DataTable dt = PRINENOR.BizComponents.SystemBasic.DataInterface.Employee.GetDataList("Is_Show='1' AND Employee_Code<>'0000' AND Shop_Code='" + (this.ShopCode ?? string.Empty).Replace("'", "''") + "'", "Employee_Code ASC");

            ddlWaiters.DataSource = dt;
            ddlWaiters.DataTextField = "Employee_Name";
            ddlWaiters.DataValueField = "Employee_Code";
            ddlWaiters.DataBind();
        }

        /// <summary>
        /// 从数据库加载支付方式
        /// </summary>
        public void LoadPayTypes()
        {
            // Lists the pay types attached to occasion code '0202' in RID order. The same codes
            // are posted back as ddlPayTypes and looked up again in Charge.
            DataTable dt = PRINENOR.BizComponents.SystemBasic.DataInterface.PayOccasion.GetPaymentsDataList("PayOccasion_Code='0202'", "RID ASC");
            ddlPayTypes.DataSource = dt;
            ddlPayTypes.DataTextField = "PayType_Name";
            ddlPayTypes.DataValueField = "PayType_Code";
            ddlPayTypes.DataBind();
        }

        /// <summary>
        /// 执行收费
        /// </summary>
        /// <param name="bizNo"></param>
        /// <param name="errorInfo"></param>
        /// <returns></returns>
        private bool Charge(out string bizNo, out string errorInfo)
        {
            bizNo = string.Empty;
            errorInfo = string.Empty;

            // Raw posted values are read by control ID, so renaming a control breaks the lookup.
            // The hidden field holds the enum's numeric text from ToString("d"), which is compared
            // here the same way.
            string customerType = Request.Form["hfCustomerType"];

            // Only this branch loads the member and checks a password. Any other value, including
            // a missing field, is treated as a walk-in below.
            if (customerType == CustomerType.Member.ToString("d"))
            {
                try
                {
                    string memberID = Request.Form["hfMemberID"];
                    // A lookup that throws is reported as "读取会员信息失败" with the exception text.
                    memberInfo = PRINENOR.BizComponents.Member.API.Member.GetEntity(memberID);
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

                //[收银]是否要求密码
                try
                {
                    // The password comes from the posted txtPassword field, and the check runs
                    // only while the shop setting requires it.
                    if (this.SystemConfig.BizConfigInfo.VerifyPassword_When_Consume)
                    {
                        if (!PRINENOR.BizComponents.Member.API.Member.CheckPassword(memberInfo.MemberID, Request.Form["txtPassword"]))
                        {
                            errorInfo = "密码错误！";
                            return false;
                        }
                    }
                }
                catch (Exception ex)
                {
                    errorInfo = "验证密码时发生异常：" + ex.Message;
                    return false;
                }
            }//**********if (customerType == CustomerType.Member.ToString("d"))


            MemberPointCard cardDB = new MemberPointCard();
            //组装消费数据
            ChargeMasterInfo consume = new ChargeMasterInfo();
            // Wraps record building and validation, so an unexpected exception here becomes
            // "数据赋值及校验失败". Validation messages carry a "01|" prefix, while exception messages do
            // not.
            try
            {
                if (customerType == CustomerType.Member.ToString("d"))
                {
                    consume.Name = memberInfo.MemberName;
                    consume.MemberID = memberInfo.MemberID;
                    consume.CardNo = memberInfo.CardNo;
                    consume.MobileNo = memberInfo.MobileNo;
                }
                else
                {
                    consume.Name = "散客";
                    consume.MemberID = string.Empty;
                    consume.CardNo = string.Empty;
                    consume.MobileNo = string.Empty;
                }
                //商户
                consume.Merchant_Code = Request.Form["txtMerchant_hiddenValue"];
                consume.Merchant_Name = Request.Form["txtMerchant"];
                try
                {
                    // A missing or unparsable total ends the charge with an "01|" message before
                    // any amount checks.
                    consume.Costs = decimal.Parse(Request.Form["txtTotalAmount"]);
                }
                catch
                {
                    errorInfo = "01|[合计金额]数字无效!";
                    return false;
                }

                try
                {
                    consume.Charges = decimal.Parse(Request.Form["txtChargeAmount"]);
                }
                catch
                {
                    errorInfo = "01|[实收金额]数字无效!";
                    return false;
                }

                // Discount is derived rather than posted. A total of 100 and a charge of 80 give a
                // discount of 20.
                consume.Discounts = consume.Costs - consume.Charges;

                consume.PayAmount = consume.Charges;
                consume.SK_Amount = consume.Charges;
                consume.ZL_Amount = 0;
                // The remark is HTML-encoded before it is stored with the charge.
                consume.Remark = StringHelper.HtmlEncode(Request.Form["txtRemark"]);
                consume.Customer_Type = Request.Form["hfCustomerType"];

                consume.Payonline_OrderNo = string.Empty;
                consume.DebtCustomerName = string.Empty;
                consume.DebtMobileNo = string.Empty;

                //消费项目项目数据（行数据）
                List<PRINENOR.Modules.Membershop.Core.Models.Consume.ChargeItemInfo> consumeItems = new List<PRINENOR.Modules.Membershop.Core.Models.Consume.ChargeItemInfo>();
                // The whole bill is recorded as one synthetic item line carrying the full amounts.
                PRINENOR.Modules.Membershop.Core.Models.Consume.ChargeItemInfo contentItem = new PRINENOR.Modules.Membershop.Core.Models.Consume.ChargeItemInfo();
                    contentItem.Item_Type = "1";
                    contentItem.Item_Category = "9999";
                    contentItem.Item_Name = "快速消费专用项目";
                    contentItem.Item_Code = "00000";
                    contentItem.Unit = "次";
                    contentItem.Price = consume.Costs;
                    contentItem.Quantity = 1;
                    // Quantity is 1, so for total 100, charge 80 the line gets Costs 100, Charges
                    // 80 and Discounts 20, mirroring the master record.
                    contentItem.Costs = contentItem.Price * contentItem.Quantity;
                    contentItem.Charges = consume.Charges;
                    contentItem.Discounts = contentItem.Costs - contentItem.Charges;
                    contentItem.Discount_Desc = "";
                consumeItems.Add(contentItem);
                consume.ChargeItems = consumeItems;

                //支付方式
                List<ChargePaymentInfo> payments = new List<ChargePaymentInfo>();
                ChargePaymentInfo paymentItem = null;

                paymentItem = new ChargePaymentInfo();
                paymentItem.PayAmount = consume.PayAmount;
                paymentItem.PayType_Code = Request.Form["ddlPayTypes"];
                // The name is looked up again from the posted code. Any exception from this lookup
                // lands in the outer catch.
                paymentItem.PayType_Name = new PRINENOR.Modules.Membershop.Core.Business.Basic.Payment().GetEntity(paymentItem.PayType_Code).PayType_Name;
                paymentItem.Certificate_No = "";
                payments.Add(paymentItem);
                consume.Payments = payments;

                //支付方式说明（中文）
                string payTypeDesc = "";
                // One payment gives just its name. Several would give e.g.
                // "Cash(50.00),Card(30.00)" after the leading comma is removed. Only one payment
                // is ever added here.
                if (consume.Payments.Count == 1)
                {
                    payTypeDesc = consume.Payments[0].PayType_Name;
                }
                else if (consume.Payments.Count > 1)
                {
                    foreach (ChargePaymentInfo item in payments)
                    {
                        payTypeDesc += "," + item.PayType_Name + "(" + item.PayAmount.ToString("F2") + ")";
                    }
                    //去除开头的逗号
                    if (payTypeDesc.StartsWith(","))
                    {
                        payTypeDesc = payTypeDesc.Remove(0, 1);
                    }
                }
                consume.PayType_Desc = payTypeDesc;

                //赠送项目（行数据）
                List<ChargeGiftInfo> gifts = new List<ChargeGiftInfo>();
                
                // Gifts is always empty on this page, so the loop below adds nothing and Gift_Desc
                // stays empty.
                consume.Gifts = gifts;

                //赠送说明（中文）
                string gifttDesc = "";
                foreach (ChargeGiftInfo item in gifts)
                {
                    gifttDesc += "," + item.Item_Name + "(" + item.Quantity + ")";
                }
                //去除开头的逗号
                if (gifttDesc.StartsWith(","))
                {
                    gifttDesc = payTypeDesc.Remove(0, 1);
                }
                consume.Gift_Desc = gifttDesc;

                // These checks apply only to members. A member record with no mobile number is
                // therefore refused.
                if (consume.Customer_Type == PRINENOR.Modules.Membershop.Core.Enums.ConsumeCharge.CustomerType.Member.ToString("d"))
                {
                    //验证
                    if (string.IsNullOrEmpty(consume.Name))
                    {
                        errorInfo = "01|[会员姓名]该项不能为空!";
                        return false;
                    }

                    if (string.IsNullOrEmpty(consume.MemberID))
                    {
                        errorInfo = "01|[会员ID]该项不能为空!";
                        return false;
                    }

                    if (string.IsNullOrEmpty(consume.MobileNo))
                    {
                        errorInfo = "01|[手机号]该项不能为空!";
                        return false;
                    }
                }//if (consume.Customer_Type == ConsumeCharge.CustomerType.Member.ToString("d"))

                //验证商户信息
                if (this.SystemConfig.BizConfigInfo.System_Apply_Mode == "2")
                {
                    if (string.IsNullOrEmpty(consume.Merchant_Name) || string.IsNullOrEmpty(consume.Merchant_Code))
                    {
                        errorInfo = "01|[商户]该项不能为空（或商户信息不正确）!";
                        return false;
                    }

                    MerchantInfo mInfo = PRINENOR.BizComponents.SystemBasic.DataInterface.Merchant.GetEntity(consume.Merchant_Code);
                    if (mInfo == null || string.IsNullOrEmpty(mInfo.Merchant_Code))
                    {
                        errorInfo = "01|商户“" + consume.Merchant_Name + "”不存在!";
                        return false;
                    }
                    //检查商户名称是否正确，并且商户名称是否被修改
                    else if (mInfo.Merchant_Name != consume.Merchant_Name)
                    {
                        // Names are compared exactly, so a merchant name edited after picking the
                        // code is rejected.
                        errorInfo = "01|商户名称“" + consume.Merchant_Name + "”与商户编码“" + consume.Merchant_Code + "”不匹配，请确保您没有手工修改商户名称，或者重新输入商户信息!";
                        return false;
                    }
                }

                //支付方式验证
                if (string.IsNullOrEmpty(consume.PayType_Desc))
                {
                    // This is empty when the looked-up pay type name is empty.
                    errorInfo = "01|[支付方式]该项不能为空!";
                    return false;
                }

                //消费金额验证
                if (consume.Costs <= 0)
                {
                    // Zero or negative totals are refused.
                    errorInfo = "01|[消费总额]该项必须为大于0的数字!";
                    return false;
                }

                //实收金额验证
                if (consume.Charges <= 0)
                {
                    // A charge of zero is refused too, so a fully discounted bill cannot go
                    // through here.
                    errorInfo = "01|[实收金额]该项必须为大于0的数字!";
                    return false;
                }

                //优惠金额+实收金额=总额
                if ((consume.Discounts + consume.Charges) != consume.Costs)
                {
                    // Discounts was set to Costs minus Charges above, so with 100 and 80 the check
                    // reads 20 + 80 = 100.
                    errorInfo = "01|等式：优惠金额+实收金额=合计金额 不成立！";
                    return false;
                }

                //消费项目不可为空
                if (consume.ChargeItems.Count == 0)
                {
                    // The list always holds the one synthetic line built above.
                    errorInfo = "消费清单不能为空！";
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }


            try
            {
                // Marks the record as a simple consume charge with no point card: ID 0 and empty
                // card fields. It is also flagged as not yet settled.
                consume.Charge_Biz_Type = PRINENOR.Modules.Membershop.Core.Enums.ConsumeCharge.ChargeBizType.SimpleConsumeCharge.ToString("d");
                consume.Member_PointCardID = 0;
                consume.PointCard_ID = "";
                consume.PointCard_Name = "";
                consume.Settle_Account_Flag = OperatorSettleAccountFlag.NotSettleAccount.ToString("d");

                // The operation time comes from the server clock. Operator and shop come from the
                // page's EmployeeID, EmployeeName, ShopCode and ShopName.
                consume.Operate_Date = DateTime.Now;
                consume.Operator_Code = this.EmployeeID;
                consume.Operator_Name = this.EmployeeName;
                consume.Shop_Code = this.ShopCode;
                consume.Shop_Name = this.ShopName;

                string chargeError = null;
                // The business call fills bizNo. On failure its error text is passed back as-is,
                // without the "01|" prefix.
                bool result = new PRINENOR.Modules.Membershop.Core.Business.Consume.ConsumeCharge().Charge(consume, null, this.SystemConfig, out bizNo, out chargeError);

                if (result)
                {
                    return true;
                }
                else
                {
                    errorInfo = chargeError;
                    return false;
                }

            }
            catch (Exception ex)
            {
                // An exception from the business call is reported with its message under a
                // separate heading from validation failures.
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
            errorInfo = string.Empty;

            string memberID = string.Empty;
            string password = string.Empty;

            try
            {
                // The Request indexer searches the query string, form, cookies and server
                // variables, so either GET or POST values work. A missing key yields null.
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
                // The result rests entirely on CheckPassword. There is no separate check that the
                // member exists.
                bool matched = PRINENOR.BizComponents.Member.API.Member.CheckPassword(memberID, password);
                if (matched)
                    return true;
                else
                    errorInfo = "密码错误！";
                // A mismatch falls through to here with "密码错误！" set.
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
