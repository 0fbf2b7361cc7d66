/*
 * Starts an online wallet top-up for the signed-in member. It validates the amount, checks that
 * the member exists, is not frozen and has a balance that passes its verification check, then
 * looks up the chosen payment interface. Control then leaves the site through a redirect to that
 * interface's order-pay URL, carrying the order type, a freshly generated business number and the
 * amount.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using PRINENOR.Modules.MyCenter.WebBase;
using PRINENOR.BizComponents.Member.API;
using Member = PRINENOR.BizComponents.Member.API.Member;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.BizComponents.Member.Entities.Enums;
using PRINENOR.BizComponents.Member.Entities;
using PRINENOR.Modules.Payonline.Core.Business;
using PRINENOR.Modules.Payonline.Core.Models;
using static PRINENOR.Modules.Payonline.Core.Enums.Payonline;

namespace PRINENOR.Modules.MyCenter.account
{
    public class wallet_charge : BasePage_Edit
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected PRINENOR.Controls.TextBox txtChargeAmount;
        protected RadioButtonList rblPayments;
        protected Button btnCharge;
        protected Label lblErrorInfo;
        public MemberBasicInfo memberInfo;
        public string memberLevelName;
        /// <summary>
        /// 当前登录会员ID
        /// </summary>
        private string memberID;


        /// <summary>
        /// 页面加载
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            //如果是基础版
            if (FX.Core.SystemInfo.SoftInfo.SoftLevel == "1")
            {
                // Response.End after the notice stops the request, so no button handler runs on
                // this software level.
                ShowSoftFunctionLimitNote(FX.Core.SystemInfo.SoftInfo.SoftLevelName);
                Response.End();
            }
        }

        protected void btnCharge_Click(object sender, EventArgs e)
        {
            string chargeAmount = this.txtChargeAmount.Text.Trim();
            if (string.IsNullOrEmpty(chargeAmount))
            {
                this.lblErrorInfo.Text = "请输入充值金额！";
                return;
            }
            decimal amount = 0;
            try
            {
                // A non-positive amount throws inside the same try, so the catch below shows the
                // format-error message for both "0" and "abc"; the thrown text is never displayed.
                amount = decimal.Parse(chargeAmount);
                if (amount <= 0)
                    throw new Exception("充值金额不能为小于0的数字！");
            }
            catch
            {
                this.lblErrorInfo.Text = "充值金额格式错误！";
                return;
            }

            memberID = MemberID;
            this.memberInfo = Member.GetEntity(memberID);
            // A null entity and an entity with an empty MemberID are both treated as "member not
            // found".
            if (this.memberInfo == null || string.IsNullOrEmpty(this.memberInfo.MemberID))
            {
                this.lblErrorInfo.Text = "当前会员信息不存在！";
                return;
            }
            //会员状态
            var memberStatus = this.memberInfo.Status;
            // Status is stored as text and compared with the numeric form of Freezed.
            if (memberStatus == MemberStatus.Freezed.ToString("d"))
            {
                this.lblErrorInfo.Text = "该会员已经挂失，不能充值！";
                return;
            }
            // The stored balance and its verification code are checked together; a mismatch blocks
            // the top-up before any payment starts.
            if (!Member.CheckAccountBalance(memberID, memberInfo.Account_Balance, memberInfo.AccountBalance_Verification_Code, SystemConfig))
            {
                this.lblErrorInfo.Text = "该会员账户余额异常，暂时不能充值！";
                return;
            }
            string ordertype = OrderBizType.WalletCharge.ToString("d");
            PRINENOR.Modules.Payonline.Core.Business.PaymentInterface pcPI = new PRINENOR.Modules.Payonline.Core.Business.PaymentInterface();
            //充值订单号
            string bizno = Guid.NewGuid().ToString();
            string selectedValue = rblPayments.SelectedValue;
            //支付方式编号
            PaymentInterfaceInfo payInfo = pcPI.GetEntity(selectedValue);
            // A null entity or an empty Interface_ID, as when no radio item is selected, falls
            // through to the prompt to choose a payment method.
            if (payInfo != null && !string.IsNullOrEmpty(payInfo.Interface_ID))
            {
                // The amount is sent as the trimmed text the user typed, for example "100.50", not
                // as the parsed decimal. Passing true ends the response here.
                Response.Redirect(payInfo.Interface_OrderPay_URL + "?ordertype=" + ordertype + "&bizno=" + bizno + "&total_fee=" + chargeAmount, true);
            }
            else
            {
                this.lblErrorInfo.Text = "请选择支付方式！";
            }

        }
    }
}
