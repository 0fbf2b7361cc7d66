/*
 * Records a top-up of a member's wallet. With act=add in the query string, Page_Load runs Add. Add
 * takes the member fields from hidden inputs and the amounts, pay type and remark from the form,
 * validates them, and stamps the date, operator, shop and unsettled flag. It then passes the
 * record with SystemConfig to WalletCharge.Add, and success is answered with "ok|" plus the
 * business number that call returns. Without act, the first load fills the pay-type list and ticks
 * the print and SMS boxes according to the business config.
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
    /// 会员钱包充值
    /// </summary>
    public partial class member_charge : BasePage_Edit
    {
        /// <summary>
        /// Replaced with a new object at the start of every Add call.
        /// </summary>
        WalletChargeInfo chargeInfo = new WalletChargeInfo();
        WalletCharge charge = new WalletCharge();
        protected void Page_Load(object sender, EventArgs e)
        {
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                act = act.ToLower();//将进入的参数转换成小写  
                //设置返回结果集和错误信息  
                bool isOK = false;
                string resultBizNo = null;
                string errorInfo = null;
                // Only "add" is handled. Any other act leaves isOK false.
                switch (act)
                {
                    case "add":
                        isOK = Add(out resultBizNo, out errorInfo);
                        break;
                }
                if (isOK)
                {
                    // The client receives "ok|" followed by the business number from
                    // WalletCharge.Add. Response.End stops the page here.
                    Response.Write("ok|" + resultBizNo);
                    Response.End();
                    return;
                }
                else
                {
                    // For a failed add, the reason from Add is kept; for any other act, this
                    // message replaces the null errorInfo.
                    if (act != "add") errorInfo = "未知的参数值：act=" + act;
                    ResponseError(errorInfo);
                    return;
                }
            }
            if (!Page.IsPostBack)
            {
                //填充支付方式
                LoadPayTypes();

                //设置打印单据参数值
                if (base.SystemConfig.BizConfigInfo.PrintWalletChargeBill)
                {
                    ckbPrintBill.Checked = true;
                }
                //设置短信通知会员参数值
                if (base.SystemConfig.BizConfigInfo.NotifyMemberWhenCharged)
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
            // Each item's value is the PayType number as a string and its text comes from
            // PayTypeConverter, so Add can turn the posted value back into a name.
            ListItem li = null;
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
            bizNo = string.Empty;
            errorInfo = string.Empty;
            chargeInfo = new WalletChargeInfo();

            #region 数据赋值及数据校验
            try
            {
                chargeInfo.Name = Request.Form["hfMemberName"];
                chargeInfo.MemberID = Request.Form["hfMemberID"];
                chargeInfo.CardNo = Request.Form["hfCardNo"];
                chargeInfo.MobileNo = Request.Form["hfMobileNo"];
                // decimal.Parse throws on a blank or non-numeric box, including the donate amount,
                // and the catch below turns that into a validation failure.
                chargeInfo.Pay_Amount = decimal.Parse(Request.Form["txtPayAmount"]);
                chargeInfo.Donate_Amount = decimal.Parse(Request.Form["txtDonateAmount"]);
                // For example, 100 paid plus 20 donated gives a Charge_Amount of 120.
                chargeInfo.Charge_Amount = chargeInfo.Pay_Amount + chargeInfo.Donate_Amount;
                chargeInfo.PayType_Code = Request.Form["ddlPayTypes"];//将value设成了是枚举值
                chargeInfo.PayType_Name = PayTypeConverter.Convert_Value_ToText(chargeInfo.PayType_Code);
                chargeInfo.Remark = Request.Form["txtRemark"];
                
                //数据校验
                if (string.IsNullOrEmpty(chargeInfo.Name))
                {
                    errorInfo = "01|[会员姓名]该项不能为空!";
                    return false;
                }
                if (string.IsNullOrEmpty(chargeInfo.MemberID))
                {
                    errorInfo = "01|[会员ID]该项不能为空!";
                    return false;
                }
                if (string.IsNullOrEmpty(chargeInfo.CardNo))
                {
                    errorInfo = "01|[会员卡号]该项不能为空!";
                    return false;
                }
                if (string.IsNullOrEmpty(chargeInfo.MobileNo))
                {
                    errorInfo = "01|[手机号]该项不能为空!";
                    return false;
                }
                if (string.IsNullOrEmpty(chargeInfo.PayType_Code))
                {
                    errorInfo = "01|[支付方式]该项不能为空!";
                    return false;
                }
                // The paid amount must be above zero, while the donated amount may be zero but not
                // negative.
                if (chargeInfo.Pay_Amount <= 0)
                {
                    errorInfo = "01|[充值金额]该项必须为大于0的数字!";
                    return false;
                }
                if (chargeInfo.Donate_Amount < 0)
                {
                    errorInfo = "01|[充值金额]该项不能为小于0的数字!";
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
                // Every new charge starts as not settled, together with the current time and the
                // logged-in operator and shop from the base page.
                chargeInfo.Settle_Account_Flag = OperatorSettleAccountFlag.NotSettleAccount.ToString("d");
                chargeInfo.Charge_Date = DateTime.Now;
                chargeInfo.Operator_Code = this.EmployeeID;
                chargeInfo.Operator_Name = this.EmployeeName;
                chargeInfo.Shop_Code = this.ShopCode;
                chargeInfo.Shop_Name = this.ShopName;

                string error = null;
                // WalletCharge.Add fills bizNo, which Page_Load returns to the client on success.
                // On failure, its error text becomes errorInfo.
                bool isOk = charge.Add(chargeInfo, this.SystemConfig, out bizNo, out error);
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
