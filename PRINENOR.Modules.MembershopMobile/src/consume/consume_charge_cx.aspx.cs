/*
 * Serves the mobile page that cancels (reverses) a completed charge, plus two AJAX actions it
 * calls back to. A plain GET with bizNo loads the charge and its items, binds them to rpMain and
 * writes the charge key, member, operator and config flags into hidden fields for client script.
 * The client first posts act=verifyPassword when a member password is required; on success the
 * member ID is kept in Session. It then posts act=transCX, which requires that Session value to
 * match the charge's member. Only then does TransCX run its payment-method check and call CXBill,
 * and on success it clears the Session key.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using PRINENOR.BizComponents.Member.API;
using PRINENOR.Modules.Membershop.Core.Business.Consume;
using PRINENOR.Modules.Membershop.Core.Models.Consume;
using PRINENOR.Modules.MembershopMobile.WebBase;

namespace PRINENOR.Modules.MembershopMobile.consume
{
    public class consume_charge_cx : BasePage_Admin
    {
        /// <summary>
        /// Business object shared by the initial load and TransCX; both use it to look a charge up
        /// by its business number.
        /// </summary>
        private ChargeMaster charge = new ChargeMaster();
        private string bizNo;
        /// <summary>
        /// Set by Page_Load on first load, and again by TransCX from the posted bizNo; protected so
        /// the markup can read it.
        /// </summary>
        protected ChargeMasterInfo chargeInfo;

        protected HtmlForm Form1;
        protected System.Web.UI.WebControls.Repeater rpMain;
        protected System.Web.UI.WebControls.DropDownList ddlCXReason;
        protected System.Web.UI.WebControls.HiddenField hfKey;
        protected System.Web.UI.WebControls.HiddenField hfBizNo;
        protected System.Web.UI.WebControls.HiddenField hfMemberID;
        protected System.Web.UI.WebControls.HiddenField hfPayTypeCode;
        protected System.Web.UI.WebControls.HiddenField hfPayTypeName;
        protected System.Web.UI.WebControls.HiddenField hfVerifyPassword;
        protected System.Web.UI.WebControls.HiddenField hfOperatorCode;
        protected System.Web.UI.WebControls.HiddenField hfOperatorName;
        protected System.Web.UI.WebControls.HiddenField hfActType;
        protected PRINENOR.Controls.TextBox txtPassword;

        protected void Page_Load(object sender, EventArgs e)
        {
            #region 执行切换

            // Any non-empty act makes this an AJAX request: the matching handler writes a short
            // text reply and the request ends here, so the bizNo lookup below never runs for it.
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                bool actResult = false;
                string resultStr = null;
                string extResult = string.Empty;
                switch (act)
                {
                    case "transCX":
                        string cxBizNo = null;
                        // On success the reply is "ok|" followed by the new cancellation business
                        // number, so the client can split on the first '|'.
                        actResult = TransCX(out cxBizNo, out resultStr);
                        if (actResult)
                        {
                            Response.Write("ok|" + cxBizNo);
                            Response.End();
                        }
                        else
                        {
                            // Failures go through the base page's ResponseError, unlike
                            // verifyPassword, which writes its message as raw text.
                            ResponseError(resultStr);
                            Response.End();
                        }
                        break;

                    case "verifyPassword":
                        // Replies with plain "ok" or the bare error message; the verified member
                        // ID is stored in Session by VerifyPassword itself.
                        actResult = VerifyPassword(out resultStr);
                        if (actResult)
                        {
                            Response.Write("ok");
                            Response.End();
                        }
                        else
                        {
                            Response.Write(resultStr);
                            Response.End();
                        }
                        break;
                    default:
                        break;
                }
                // Response.End stops the request (ASP.NET raises ThreadAbortException), so an
                // unknown act also returns an empty reply instead of rendering the page.
                Response.End();
            }

	        #endregion

            bizNo = Request.QueryString["bizNo"];
            // Without a bizNo there is nothing to show, so the request ends with an error message
            // and no page.
            if (string.IsNullOrEmpty(bizNo))
            {
                Response.Write("参数[bizNo]的值无效!");
                Response.End();
            }

            if (!this.Page.IsPostBack)
            {
                chargeInfo = charge.GetEntity(bizNo, true, true);
                // A missing entity and one with Charge_ID 0 are both treated as not found.
                if (chargeInfo == null || chargeInfo.Charge_ID == 0)
                {
                    Response.Write("交易不存在!");
                    Response.End();
                }

                rpMain.DataSource = chargeInfo.ChargeItems;
                rpMain.DataBind();

                // These hidden values are what the client posts back as transID, bizNo,
                // operatorCode, operatorName and actType when it calls act=transCX.
                hfKey.Value = chargeInfo.Charge_ID.ToString();
                hfMemberID.Value = chargeInfo.MemberID;
                hfBizNo.Value = chargeInfo.BizNo;
                hfOperatorCode.Value = EmployeeID;
                hfOperatorName.Value = EmployeeName;
                hfActType.Value = "1";  //本地结算方式为1
                try
                {
                    // The client uses "1" or "0" to decide whether to ask for the member password
                    // first; TransCX checks the same config flag on the server.
                    hfVerifyPassword.Value = SystemConfig.BizConfigInfo.VerifyPassword_When_Consume ? "1" : "0";
                }
                catch (Exception ex)
                {
                    // A config read failure writes the message into the response, and the page
                    // still renders with hfVerifyPassword left unset.
                    Response.Write(ex.Message);
                }

            }


        }

        /// <summary>
        /// Returns true and the new cancellation number on success. Otherwise it returns false with
        /// errorInfo set. Lookup errors carry a plain prefix, while validation and payment-method
        /// errors start with "01|".
        /// </summary>
        private bool TransCX(out string cxBizNo, out string errorInfo)
        {
            cxBizNo = string.Empty;
            errorInfo=string.Empty;

            // int.Parse sits outside any try block here, so a missing or non-numeric transID
            // raises out of TransCX instead of filling errorInfo.
            int transID = int.Parse(Request.Form["transID"]);
            // This local hides the field of the same name and comes from the posted form, not the
            // query string.
            string bizNo = Request.Form["bizNo"];
            string cxReason = Request.Form["cxReason"];
            string operatorCode = Request.Form["operatorCode"];
            string operatorName = Request.Form["operatorName"];
            string actType = Request.Form["actType"];

            //制单人取当前登录的操作员
            string editorCode = this.EmployeeID;
            string editorName = this.EmployeeName;

            #region 获取交易信息

            try
            {
                chargeInfo = charge.GetEntity(bizNo, false, true);
                if (chargeInfo == null || chargeInfo.Charge_ID == 0)
                {
                    throw new Exception("交易不存在！");
                }
                // The posted transID must be the Charge_ID of the charge found by bizNo, so both
                // posted values have to name the same transaction.
                if (chargeInfo.Charge_ID != transID)
                {
                    throw new Exception("交易不匹配！");
                }

            }
            catch (Exception ex)
            {
                errorInfo = "获取交易信息失败："+ex.Message;
                return false;
            }
            #endregion

            #region 参数校验

            try
            {
                if (string.IsNullOrEmpty(cxReason))
                {
                    errorInfo = "01|未说明撤销原因！";
                    return false;
                }

                if (string.IsNullOrEmpty(operatorCode))
                {
                    errorInfo = "01|操作员代码为空！";
                    return false;
                }

                // Only "1" and "2" are accepted. The page itself always sends "1".
                if (actType != "1" && actType != "2")
                {
                    errorInfo = "01|未知的actType值："+ actType;
                    return false;
                }
                // The password gate applies only when the config flag is on and the charge belongs
                // to a member; a charge with an empty MemberID skips it.
                if (SystemConfig.BizConfigInfo.VerifyPassword_When_Consume && !string.IsNullOrEmpty(chargeInfo.MemberID))
                {
                    string verifiedMemberID = Session["ConsumeChargeCX_VerifiedMemberID"] as string;
                    // The Session value must equal this charge's member exactly, so a password
                    // verified for one member cannot authorise cancelling another member's charge.
                    if (string.IsNullOrEmpty(verifiedMemberID) || verifiedMemberID != chargeInfo.MemberID)
                    {
                        errorInfo = "01|会员密码未验证！";
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            #endregion

            #region 支付方式校验

            // 使用了支付接口的支付方式不支持在手机端撤销
            string payTypeCode;
            string payTypeName;
            PRINENOR.BizComponents.SystemBasic.Entities.Models.PaymentInfo paymentIfo;
            // Every payment line is checked, and the first one whose payment type has a
            // Payment_Interface_ID rejects the whole cancellation. A type that cannot be found, or
            // has an empty code, does not block it.
            foreach (ChargePaymentInfo payment in chargeInfo.Payments)
            {
                payTypeCode = payment.PayType_Code;
                payTypeName = payment.PayType_Name;
                paymentIfo =
                    PRINENOR.BizComponents.SystemBasic.DataInterface.Payment.GetEntity(payTypeCode);
                if (paymentIfo != null && !string.IsNullOrEmpty(paymentIfo.PayType_Code)
                    && !string.IsNullOrEmpty(paymentIfo.Payment_Interface_ID))
                {
                    errorInfo = "01|本笔交易的支付方式（"+payTypeName+"）不支持在手机端进行撤销！";
                    return false;
                }
            }

            #endregion

            #region 执行撤销


            try
            {
                PRINENOR.Modules.Membershop.Core.Business.Consume.ConsumeCharge consumeController =
                    new PRINENOR.Modules.Membershop.Core.Business.Consume.ConsumeCharge();
                // Operator fields come from the form, while the editor is always the logged-in
                // employee; CXBill fills cxBizNo and errorInfo itself.
                if (consumeController.CXBill(transID, operatorCode,
                        operatorName, editorCode, editorName, ShopCode, cxReason,
                        actType, SystemConfig, out cxBizNo, out errorInfo))
                {
                    // The verification is single-use: after a successful cancel the next one needs
                    // a fresh password check. On failure it is kept, so a retry needs no new
                    // password.
                    Session.Remove("ConsumeChargeCX_VerifiedMemberID");
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "执行处理时发生异常："+ex.Message;
                return false;
            }
           


            #endregion
        }



        /// <summary>
        /// Checks the posted member password. On success it records the member ID in Session under
        /// the key that TransCX later compares against.
        /// </summary>
        private bool VerifyPassword(out string errorInfo)
        {
            errorInfo = string.Empty;
            string memberID=string.Empty;
            string password = string.Empty;

            try
            {
                // Request's indexer searches the query string, form, cookies and server variables
                // in turn, so these values may arrive by either GET or POST.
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
                if (PRINENOR.BizComponents.Member.API.Member.CheckPassword(memberID, password))
                {
                    Session["ConsumeChargeCX_VerifiedMemberID"] = memberID;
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
