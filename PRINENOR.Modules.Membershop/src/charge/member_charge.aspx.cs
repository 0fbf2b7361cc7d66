/*
 * Runs the member wallet top-up page, which also serves small text endpoints. When the query
 * string carries "act", the request becomes one of three endpoints. "add" reads the posted form
 * into a WalletChargeInfo, validates it, stamps operator and shop data and hands it to
 * WalletCharge.Add. "verifyPassword" checks a member password. "applyChargeSaleActivity" asks the
 * charge promotion API for the offer matching a member and amount and returns it as JSON. Without
 * "act", a first visit only fills the pay type list and sets defaults from the shop configuration.
 * The chargeInfo and charge fields are used by these steps within a single request.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Script.Serialization;

using PRINENOR.Modules.Membershop.Core.Business.Charge;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Modules.Membershop.Core.Models.Charge;
using PRINENOR.Modules.Membershop.Core.Business.Sale.Activity;
using PRINENOR.Modules.Membershop.Core.Enums;

using PRINENOR.BizComponents.Member.API;
using PRINENOR.BizComponents.Member.Entities.Models;

namespace PRINENOR.Modules.Membershop.charge
{
    /// <summary>
    /// 会员充值管理：添加
    /// </summary>
    public partial class member_charge : PRINENOR.Modules.Membershop.WebBase.BasePage_Edit
    {
       /// <summary>
       /// Controls bound from the markup by id; Add reads the same ids back from Request.Form
       /// rather than from these control properties.
       /// </summary>
       protected HtmlForm Form1;
       protected PRINENOR.Controls.TextBox txtPayAmount;
       protected System.Web.UI.WebControls.HiddenField hfStrategyCode;
       protected System.Web.UI.WebControls.HiddenField hfStrategyName;
       protected PRINENOR.Controls.TextBox txtDonateAmount;
       protected PRINENOR.Controls.TextBox txtChargeAmount;
       protected System.Web.UI.WebControls.DropDownList ddlPayTypes;
       protected PRINENOR.Controls.TextBox txtRemark;
       protected System.Web.UI.WebControls.HiddenField hfKey;
       protected System.Web.UI.WebControls.HiddenField hfVerifyPassword;
       protected PRINENOR.Controls.Hint Hint1;
       protected System.Web.UI.WebControls.ValidationSummary ValidationSummary1;
       protected PRINENOR.Controls.SmartDropDownList SmartDropDownList1;
       protected CheckBox ckbPrintBill;
       protected CheckBox ckbNotify;
       protected PRINENOR.Controls.TextBox txtPassword;

        //用户登录账户
        public String UserName
        {
            // Kept in view state so the value survives postbacks of this page; the getter expects
            // a value to have been stored first.
            get { return ViewState["UserName"].ToString(); }
            set { ViewState["UserName"] = value; }
        }
        //钱包充值信息
        private WalletChargeInfo chargeInfo = new WalletChargeInfo();
        //会员钱包充值
        private PRINENOR.Modules.Membershop.Core.Business.Charge.WalletCharge charge = new PRINENOR.Modules.Membershop.Core.Business.Charge.WalletCharge();

        /// <summary>
        /// 页面加载过程
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // A non-empty "act" turns the request into an endpoint call whose reply is plain text,
            // and the return below keeps it from running the normal page set-up.
            String action = Request.QueryString["act"];
            if (!String.IsNullOrEmpty(action))
            {
                // isSuccess starts false, so any branch that does not set it ends in ResponseError
                // with whatever errorInfo holds.
                Boolean isSuccess = false;
                String bizNo = null;
                String errorInfo = null;
                switch (action)
                {
                    case "add":
                        isSuccess = Add(out bizNo, out errorInfo);
                        break;
                    // This branch writes and ends its own reply ("ok" or the message), so the
                    // shared reply after the switch is never reached for it.
                    case "verifyPassword":
                        isSuccess = VerifyPassword(out errorInfo);
                        if (isSuccess == true)
                        {
                            Response.Write("ok");
                        }
                        else
                        {
                            Response.Write(errorInfo);
                        }
                        Response.End();
                        break;
                    // Replies with a JSON object when a promotion applies, an empty body when none
                    // does, and "error" when parsing or the lookup throws.
                    case "applyChargeSaleActivity":
                        String memberID = Request.QueryString["memberID"].Trim();
                        String chargeAmount = Request.QueryString["chargeAmount"].Trim();
                        // Response.End ends the request by throwing ThreadAbortException; the
                        // empty handler lets it pass, since the runtime rethrows it. Without that
                        // handler, the general handler would append "error" to a good reply.
                        try
                        {
                            String result = TryGetAvailableSaleActivity(memberID, decimal.Parse(chargeAmount));
                            Response.Write(result);
                            Response.End();
                        }
                        catch (System.Threading.ThreadAbortException) { }
                        catch
                        {
                            Response.Write("error");
                            Response.End();
                        }
                        break;
                    // An unknown act leaves isSuccess false, so the message below is sent through
                    // ResponseError.
                    default:
                        errorInfo = "未知的参数值：act=" + action;
                        break;
                }
                
                // A successful add answers "ok|" followed by the new bill number. Validation
                // failures carry messages prefixed "01|", while exceptions carry a plain message.
                if (isSuccess)
                {
                    Response.Write("ok|" + bizNo);
                    Response.End();
                }
                else
                {
                    ResponseError(errorInfo);
                }
                return;
            }
            //
            if (!Page.IsPostBack)
            {
                //加载支付方式状态
                this.LoadPayTypes();
                //加载配置信息
                if (this.SystemConfig.BizConfigInfo.PrintWalletChargeBill)
                {
                    // The checkboxes only take their defaults from the shop configuration on the
                    // first visit; postbacks keep what the user chose.
                    this.ckbPrintBill.Checked = true;
                }
                if (this.SystemConfig.BizConfigInfo.NotifyMemberWhenCharged)
                {
                    this.ckbNotify.Checked = true;
                }
                //加载校验账户密码（动态读取开关数据）
                try
                {
                    // Exposes the password setting to the page as "1" or "0". Add checks the same
                    // setting again on the server.
                    this.hfVerifyPassword.Value = this.SystemConfig.BizConfigInfo.VerifyPassword_When_WalletCharge ? "1" : "0";
                }
                catch (Exception ex)
                {
                    // A failure reading the setting is written into the response and the page
                    // still renders.
                    Response.Write(ex.Message);
                }
            }
        }

        /// <summary>
        /// 加载支付类型
        /// </summary>
        public void LoadPayTypes()
        {
            PayOccasion payment = new PayOccasion();
            // Only pay types with occasion code '01' are listed, in RID order; the posted
            // ddlPayTypes value is the PayType_Code bound here.
            DataTable permentCollection = payment.GetPaymentsDataList("PayOccasion_Code='01'", "RID ASC");
            ddlPayTypes.DataSource = permentCollection;
            ddlPayTypes.DataTextField = "PayType_Name";
            ddlPayTypes.DataValueField = "PayType_Code";
            ddlPayTypes.DataBind();
        }

        /// <summary>
        /// 添加记录
        /// </summary>
        /// <param name="bizNo"></param>
        /// <param name="errorInfo"></param>
        /// <returns></returns>
        private Boolean Add(out String bizNo, out String errorInfo)
        {
            // The out values are assigned up front so every early return hands back empty strings
            // rather than unset values.
            bizNo = String.Empty;
            errorInfo = String.Empty;
            //
            chargeInfo = new WalletChargeInfo();
            try
            {
                // Member identity comes from hidden fields posted with the form, not from the
                // server controls declared above.
                this.chargeInfo.Name = Request.Form["hfMemberName"];
                this.chargeInfo.MemberID = Request.Form["hfMemberID"];
                this.chargeInfo.CardNo = Request.Form["hfCardNo"];
                this.chargeInfo.MobileNo = Request.Form["hfMobileNo"];
                
                // Decimal.Parse throws on an empty or non-numeric amount, which lands in the catch
                // below as an assignment failure. The stored total is payment plus donation; for
                // example, 100 paid and 20 donated gives Charge_Amount 120.
                this.chargeInfo.Pay_Amount = Decimal.Parse(Request.Form["txtPayAmount"]);
                this.chargeInfo.Donate_Amount = Decimal.Parse(Request.Form["txtDonateAmount"]);
                this.chargeInfo.Charge_Amount = this.chargeInfo.Pay_Amount + this.chargeInfo.Donate_Amount;
                
                this.chargeInfo.PayType_Code = Request.Form["ddlPayTypes"];
                // The name is looked up from the posted code, so the stored name always matches
                // the stored code.
                var paywayEntity = new Payment().GetEntity(this.chargeInfo.PayType_Code);
                this.chargeInfo.PayType_Name = paywayEntity.PayType_Name;
                this.chargeInfo.Remark = Request.Form["txtRemark"];
                this.chargeInfo.Payonline_OrderNo = Request.Form["hfPayonlineOrderNo"];
                
                // Checks run in order and the first failing one decides the message; the "01|"
                // prefix marks a validation error.
                if (String.IsNullOrEmpty(this.chargeInfo.Name)) { errorInfo = "01|[会员姓名]该项不能为空!"; return false; }
                if (String.IsNullOrEmpty(this.chargeInfo.MemberID)) { errorInfo = "01|[会员ID]该项不能为空!"; return false; }
                if (String.IsNullOrEmpty(this.chargeInfo.MobileNo)) { errorInfo = "01|[手机号]该项不能为空!"; return false; }
                if (String.IsNullOrEmpty(this.chargeInfo.PayType_Code)) { errorInfo = "01|[支付方式]该项不能为空!"; return false; }
                // The payment must be strictly positive, while a donation of 0 is accepted and
                // only negative donations are refused.
                if (this.chargeInfo.Pay_Amount <= 0) { errorInfo = "01|[充值金额]该项必须为大于0的数字!"; return false; }
                if (this.chargeInfo.Donate_Amount < 0) { errorInfo = "01|[充值金额]该项不能为小于0的数字!"; return false; }
                // When the shop requires a password, it is checked here against the posted
                // txtPassword, independent of any earlier verifyPassword call.
                if (this.SystemConfig.BizConfigInfo.VerifyPassword_When_WalletCharge && !Member.CheckPassword(this.chargeInfo.MemberID, Request.Form["txtPassword"])) { errorInfo = "01|密码错误！"; return false; }
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }
            //添加操作
            try
            {
                // These fields are set on the server from the logged-in session and the clock: not
                // yet settled, charged now, by this employee in this shop, as an operator-made
                // charge.
                this.chargeInfo.Settle_Account_Flag = OperatorSettleAccountFlag.NotSettleAccount.ToString("d");
                this.chargeInfo.Charge_Date = System.DateTime.Now;
                this.chargeInfo.Operator_Code = this.EmployeeID;
                this.chargeInfo.Operator_Name = this.EmployeeName;
                this.chargeInfo.Shop_Code = this.ShopCode;
                this.chargeInfo.Shop_Name = this.ShopName;
                this.chargeInfo.Charge_Type = PRINENOR.Modules.Membershop.Core.Enums.WalletCharge.ChargeType.ChargeByOperator.ToString("d");
                
                //钱包充值事务操作，成功返回充值单号
                errorInfo = null;
                // WalletCharge.Add performs the top-up and supplies the bill number; on failure
                // its own errorInfo is what reaches the caller.
                Boolean succeeded = this.charge.Add(this.chargeInfo, this.SystemConfig, out bizNo, out errorInfo);
                if (succeeded == true)
                {
                    return true;
                }
                else
                {
                    errorInfo = errorInfo;
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Any exception from the top-up becomes a message for the caller instead of an
                // error page.
                errorInfo = "执行添加时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 验证账户密码
        /// </summary>
        /// <param name="errorInfo"></param>
        /// <returns></returns>
        private Boolean VerifyPassword(out String errorInfo)
        {
            errorInfo = String.Empty;
            //
            String memberID = String.Empty;
            String password = String.Empty;
            try
            {
                // Request's indexer looks the key up across query string, form, cookies and server
                // variables, so either GET or POST parameters work.
                memberID = Request["memberID"];
                password = Request["password"];
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }
            //validate(optional)
            try
            {
                // Only a false result gives "密码错误！"; an exception from the check is reported
                // separately below.
                Boolean isValidate = Member.CheckPassword(memberID, password);
                if (isValidate == false)
                {
                    errorInfo = "密码错误！";
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "验证密码时发生异常：" + ex.Message;
                return false;
            }
        }
        
        /// <summary>
        /// 查询充值赠送（优惠活动）
        /// </summary>
        /// <param name="memberID"></param>
        /// <param name="chargeAmount"></param>
        /// <returns></returns>
        private String TryGetAvailableSaleActivity(String memberID, decimal chargeAmount)
        {
            ChargeSaleActivityAPI chargeSaleActivityAPI = new ChargeSaleActivityAPI();
            CustomerVisitInfo customerVisitInfo = new CustomerVisitInfo();
            ChargeSaleActivityResult userSaleActivity = null;
            // The member is loaded by id, and its name, sex and level code feed the promotion
            // matching together with the amount.
            MemberBasicInfo memberBasicInfo = Member.GetEntity(memberID);
            //
            customerVisitInfo.CustomerName = memberBasicInfo.MemberName;
            customerVisitInfo.CustomerSex = memberBasicInfo.Sex;
            customerVisitInfo.CustomerType = PRINENOR.Modules.Membershop.Core.Enums.ConsumeCharge.CustomerType.Member.ToString("d");
            customerVisitInfo.MemberLevelCode = memberBasicInfo.Level_Code;
            // Age is sent empty, and the customer and business types are sent as the numeric
            // strings of their enum values.
            customerVisitInfo.CustomerAge = "";
            customerVisitInfo.ChargeAmount = chargeAmount;
            customerVisitInfo.BizType = PRINENOR.Modules.Membershop.Core.Enums.SaleActivity.BizType.Charge.ToString("d");
            //
            bool isSuccess = chargeSaleActivityAPI.ApplyChargeSaleActivity(Context, base.ShopCode, customerVisitInfo, out userSaleActivity);
            if (isSuccess)
            {
                // 构造返回值
                var activityCode = userSaleActivity.StrategyCode;
                var acitivityName = userSaleActivity.StrategyName;
                // The donation is formatted with two decimals, so 20 becomes "20.00" in the JSON
                // under donateAmount.
                var donateAmount = userSaleActivity.DonateAmount.ToString("F2");
                return new JavaScriptSerializer().Serialize(new { activityCode = activityCode, activityName = acitivityName, donateAmount = donateAmount });
            }
            else
            {
                // An empty body tells the caller that no promotion applies to this amount.
                return "";
            }
        }

    }
}
