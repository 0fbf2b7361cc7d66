/*
 * This page checks a wallet top-up and sends the member to the chosen online payment interface.
 * Page_Load blocks the whole page at the lowest software level. btnNext_Click checks, in order,
 * the amount, that the member exists, the member's status, the balance check and the payment
 * choice. It stops at the first failure with a message in lblErrorInfo. On success it redirects to
 * the interface's order-pay URL, using a fresh GUID as the business number.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.Security;
using PRINENOR.BizComponents.SystemBasic.Entities.Enums;
using static PRINENOR.Modules.Payonline.Core.Enums.Payonline;
using PRINENOR.BizComponents.Member.API;
using PRINENOR.Utils;
using PRINENOR.BizComponents.Member.Entities.Models;

namespace PRINENOR.Modules.MyCenterMobile.account
{
    public partial class wallet_charge : PRINENOR.Modules.MyCenterMobile.WebBase.BasePage_Edit
    {
        public MemberBasicInfo memberInfo;
        public string memberLevelName;
        string memberID = "";

        protected void Page_Load(object sender, EventArgs e)
        {
            #region 2012-01-09 添加
            // A software level of "1" shows the function-limit note and ends the response, so no
            // button handler runs.
            if (PRINENOR.FX.Core.SystemInfo.SoftInfo.SoftLevel == "1")
            {
                ShowSoftFunctionLimitNote(PRINENOR.FX.Core.SystemInfo.SoftInfo.SoftLevelName);
                Response.End(); 
            }
            #endregion
        }

        protected void btnNext_Click(object sender, EventArgs e)
        {
            string sChargeAmount = txtChargeAmount.Text.Trim();

            if (string.IsNullOrEmpty(sChargeAmount))
            {
                lblErrorInfo.Text = "请输入充值金额！";
                return;
            }
            else
            {
                try
                {
                    // The amount must parse as a decimal greater than zero. The exception thrown
                    // for zero or negative values is caught by the same catch, so "0" and "abc"
                    // both show the format error message.
                    Decimal dChargeAmount = Decimal.Parse(sChargeAmount);
                    if (dChargeAmount <= 0)
                    {
                        throw new Exception("充值金额不能为小于0的数字！");
                    }
                }
                catch
                {
                    lblErrorInfo.Text = "充值金额格式错误！";
                    return;
                }
            }

            memberID = MemberID;
            memberInfo = PRINENOR.BizComponents.Member.API.Member.GetEntity(memberID);
            if (memberInfo == null || string.IsNullOrEmpty(memberInfo.MemberID))
            {
                lblErrorInfo.Text = "当前会员信息不存在！";
                return;
            }

            //检查会员状态
            var memberStatus = memberInfo.Status;
            // Status is compared as the numeric code of the enum in string form.
            if (memberStatus == PRINENOR.BizComponents.Member.Entities.Enums.MemberStatus.Freezed.ToString("d"))
            {
                lblErrorInfo.Text = "该会员已经挂失，不能充值！";
                return;
            }
            //检查会员账户余额是否异常
            if (!PRINENOR.BizComponents.Member.API.Member.CheckAccountBalance(memberID, memberInfo.Account_Balance, memberInfo.AccountBalance_Verification_Code, SystemConfig))
            {
                // A false balance check from the stored verification code and system config blocks
                // the charge.
                lblErrorInfo.Text = "该会员账户余额异常，暂时不能充值！";
                return;
            }

            string orderType = PRINENOR.Modules.Payonline.Core.Enums.Payonline.OrderBizType.WalletCharge.ToString("d");
            // A new GUID on every click makes each attempt a separate order.
            string bizNo = Guid.NewGuid().ToString();
            string url = Request.Url.ToString();

            //转到充值根据的支付方式的处理页面
            string paymentInterfaceID = rblPayments.SelectedValue;
            if (string.IsNullOrEmpty(paymentInterfaceID))
            {
                lblErrorInfo.Text = "请选择支付方式！";
                return;
            }
            var paymentInterfaceInfo = new PRINENOR.Modules.Payonline.Core.Business.PaymentInterface().GetEntity(paymentInterfaceID);
            if (paymentInterfaceInfo != null && !string.IsNullOrEmpty(paymentInterfaceInfo.Interface_ID))
            {
                // total_fee carries the trimmed text as typed, not the parsed decimal, so "050.0"
                // is passed unchanged, and show_url is the current page URL. Passing true ends the
                // response after the redirect.
                Response.Redirect(paymentInterfaceInfo.Interface_OrderPay_URL + "?ordertype=" + orderType + "&bizno=" + bizNo + "&total_fee=" + sChargeAmount + "&show_url=" + url, true);
            }
            else
            {
                lblErrorInfo.Text = "无效的支付接口：" + paymentInterfaceID;
                return;
            }
        }
    }
}
