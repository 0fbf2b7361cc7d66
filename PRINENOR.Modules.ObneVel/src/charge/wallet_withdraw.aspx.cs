/*
 * Records a member wallet withdrawal at the current shop. When the query string has act=add, the
 * page reads the posted fields into a WalletWithdrawInfo, checks them, and adds the operator and
 * shop from the base page. It then hands the record to WalletWithdraw.Add and answers with "ok|"
 * plus the returned business number, or with an error through ResponseError. Without act, the
 * first load fills the pay-type drop-down and sets the SMS-notify checkbox from the system
 * configuration.
 */
using PRINENOR.Modules.ObneVel.WebBase;
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using PRINENOR.Modules.ObneVel.Core.Business.Charge;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Modules.ObneVel.Core.Model.Charge;
using PRINENOR.Utils;

namespace PRINENOR.Modules.ObneVel.charge
{
    /// <summary>
    /// 钱包提现
    /// </summary>
    public partial class wallet_withdraw : BasePage_Edit
    {
        /// <summary>
        /// Add replaces this instance on every call, so the value set here is only seen by code
        /// that reads the field before Add runs.
        /// </summary>
        WalletWithdrawInfo withdrawInfo = new WalletWithdrawInfo();
        WalletWithdraw withdraw = new WalletWithdraw();
        protected void Page_Load(object sender, EventArgs e)
        {
            // A non-empty act means an AJAX-style submit: this branch always returns, so the
            // normal page setup below is skipped for it.
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                // Lower-casing lets "ADD" or "Add" reach the same case.
                act = act.ToLower();//将进入的参数转换成小写  
                //设置返回结果集和错误信息  
                bool isOK = false;
                string resultBizNo = null;
                string errorInfo = null;
                switch (act)
                {
                    case "add":
                        isOK = Add(out resultBizNo, out errorInfo);
                        break;
                }
                if (isOK)
                {
                    // The reply format is "ok|" followed by the number Add handed back;
                    // Response.End stops the rest of the page from being written.
                    Response.Write("ok|" + resultBizNo);
                    Response.End();
                    return;
                }
                else
                {
                    // For an unknown act, isOK stays false and errorInfo stays null, so the
                    // message naming the act is used instead; for a failed "add", Add's own
                    // message is kept.
                    if (act != "add") errorInfo = "未知的参数值：act=" + act;
                    ResponseError(errorInfo);
                    return;
                }
            }
            // The items are added only on the first GET, so postbacks do not add the same five pay
            // types again.
            if (!Page.IsPostBack)
            {
                //填充支付方式
                LoadPayTypes();

                //设置短信通知会员参数值
                if (base.SystemConfig.BizConfigInfo.NotifyMemberWhenWithdrawed)
                {
                    ckbNotify.Checked = true;
                }
            }
        }
        /// <summary>
        /// 填充充值的支付方式
        /// </summary>
        public void LoadPayTypes()
        {
            ListItem li = null;
            // Each item's value is the enum's numeric form from ToString("d"), and its text comes
            // from PayTypeConverter; Add later reads this value back as PayType_Code.
            li = new ListItem(PayTypeConverter.Convert_Value_ToText(PayType.Cash.ToString("d")), PayType.Cash.ToString("d"));
            ddlPayTypes.Items.Add(li);
            li = new ListItem(PayTypeConverter.Convert_Value_ToText(PayType.DebitCard.ToString("d")), PayType.DebitCard.ToString("d"));
            ddlPayTypes.Items.Add(li);
            li = new ListItem(PayTypeConverter.Convert_Value_ToText(PayType.MasterCard.ToString("d")), PayType.MasterCard.ToString("d"));
            ddlPayTypes.Items.Add(li);
            li = new ListItem(PayTypeConverter.Convert_Value_ToText(PayType.Weixin.ToString("d")), PayType.Weixin.ToString("d"));
            ddlPayTypes.Items.Add(li);
            li = new ListItem(PayTypeConverter.Convert_Value_ToText(PayType.Zhifubao.ToString("d")), PayType.Zhifubao.ToString("d"));
            ddlPayTypes.Items.Add(li);
        }
        /// <summary>
        /// 添加
        /// </summary>
        private bool Add(out string bizNo, out string errorInfo)
        {
            // Both out values are set first, so every early return leaves them as empty strings
            // rather than null.
            bizNo = string.Empty;
            errorInfo = string.Empty;
            withdrawInfo = new WalletWithdrawInfo();

            #region 数据赋值及数据校验
            try
            {
                withdrawInfo.Name = Request.Form["hfMemberName"];
                withdrawInfo.MemberID = Request.Form["hfMemberID"];
                withdrawInfo.CardNo = Request.Form["hfCardNo"];
                withdrawInfo.MobileNo = Request.Form["hfMobileNo"];
                // decimal.Parse throws on empty, missing or non-numeric input such as "abc"; the
                // catch below turns that into an assignment-and-check failure message.
                withdrawInfo.Withdraw_Amount = decimal.Parse(Request.Form["txtWithdrawAmount"]);
                withdrawInfo.PayType_Code = Request.Form["ddlPayTypes"];//将value设成了枚举值
                withdrawInfo.PayType_Name = PayTypeConverter.Convert_Value_ToText(withdrawInfo.PayType_Code);
                withdrawInfo.Remark = Request.Form["txtRemark"];
                
                // The checks run in order and only the first failing field is reported; each of
                // these messages starts with "01|".
                if (string.IsNullOrEmpty(withdrawInfo.Name))
                {
                    errorInfo = "01|[会员姓名]该项不能为空!";
                    return false;
                }
                if (string.IsNullOrEmpty(withdrawInfo.MemberID))
                {
                    errorInfo = "01|[会员ID]该项不能为空!";
                    return false;
                }
                if (string.IsNullOrEmpty(withdrawInfo.CardNo))
                {
                    errorInfo = "01|[会员卡号]该项不能为空!";
                    return false;
                }
                if (string.IsNullOrEmpty(withdrawInfo.MobileNo))
                {
                    errorInfo = "01|[手机号]该项不能为空!";
                    return false;
                }
                if (string.IsNullOrEmpty(withdrawInfo.PayType_Code))
                {
                    errorInfo = "01|[支付方式]该项不能为空!";
                    return false;
                }
                // Zero and negative amounts are rejected here, e.g. "-5" parses but stops at this
                // check.
                if (withdrawInfo.Withdraw_Amount <= 0)
                {
                    errorInfo = "01|[提现金额]该项必须为大于0的数字!";
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }
            #endregion

            #region 数据赋值及执行添加（自动生成编号主键）
            try
            {
                // These values come from the server, never from the form: a new withdrawal always
                // starts as not settled, dated now, under the logged-in employee and shop.
                withdrawInfo.Settle_Account_Flag = OperatorSettleAccountFlag.NotSettleAccount.ToString("d");
                withdrawInfo.Withdraw_Date = DateTime.Now;
                withdrawInfo.Operator_Code = this.EmployeeID;
                withdrawInfo.Operator_Name = this.EmployeeName;
                withdrawInfo.Shop_Code = this.ShopCode;
                withdrawInfo.Shop_Name = this.ShopName;

                string error = null;
                // withdraw.Add supplies bizNo; on failure its error text is passed up unchanged,
                // and the text from any exception gets a prefix.
                bool isOk = withdraw.Add(withdrawInfo, this.SystemConfig,out bizNo,out error);
                if (isOk)
                {
                    return true;
                }
                else
                {
                    errorInfo = error;
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "执行添加时发生异常：" + ex.Message;
                return false;
            }
            #endregion
        }

    }
}
