/*
 * Runs the member wallet withdrawal page, which also serves text endpoints. When the query string
 * carries "act", "add" reads the posted form into a WalletWithdrawInfo and validates it, including
 * the account-type rules and an optional member password. It then stamps operator and shop data
 * and hands the record to WalletWithdraw.Add, answering "ok|" followed by the bill number.
 * "verifyPassword" checks a member password and writes its own reply, and any other act ends in
 * ResponseError. A first visit fills the pay type list and takes the notify and password defaults
 * from the shop configuration.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using PRINENOR.FX.WebBase;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Membershop.Core.Models.Charge;
using PRINENOR.Modules.Membershop.Core.Business.Charge;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.BizComponents.Member.API;
using PRINENOR.Modules.Membershop.Core.Enums.Withdraw;

namespace PRINENOR.Modules.Membershop.charge
{
    public partial class wallet_withdraw : BasePage_Edit
    {
        WalletWithdrawInfo withdrawInfo = new WalletWithdrawInfo();
        WalletWithdraw withdraw = new WalletWithdraw();

        protected void Page_Load(object sender, EventArgs e)
        {
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                // ifop stays false unless a case succeeds, and result stays null only when no case
                // ran.
                bool ifop = false;
                string bizNo = null;
                string result = null;
                switch (act)
                {
                    case "add":
                        ifop = Add(out bizNo, out result);
                        break;
                    case "verifyPassword":
                        ifop = VerifyPassword(out result);
                        if (ifop)
                        {
                            Response.Write("ok");
                        }
                        else
                        {
                            Response.Write(result);
                        }
                        Response.End();
                        break;
                }
                // Only a successful add reaches here, because verifyPassword has already ended the
                // response itself.
                if (ifop)
                {
                    Response.Write("ok|" + bizNo);
                    Response.End();
                    return;
                }

                // An empty result means the act matched no case, so the unknown-parameter message
                // is used.
                if (string.IsNullOrEmpty(result))
                {
                    result = "未知的参数值：act=" + act;
                }

                ResponseError(result);
                return;
            }


            if (!Page.IsPostBack)
            {
                // Only runs on the first visit, so a postback keeps the user's pay type and
                // checkbox choices.
                LoadPayTypes();

                if (SystemConfig.BizConfigInfo.NotifyMemberWhenWithdrawed)
                {
                    ckbNotify.Checked = true;
                }

                hfVerifyPassword.Value = SystemConfig.BizConfigInfo.VerifyPassword_When_Withdraw ? "1" : "0";
            }
        }

        public void LoadPayTypes()
        {
            PayOccasion payOccasion = new PayOccasion();
            // Only pay types with occasion code '50' are listed, in RID order; the posted
            // ddlPayTypes value is a PayType_Code from this list.
            DataTable dt = payOccasion.GetPaymentsDataList("PayOccasion_Code='50'", "RID ASC");
            
            ddlPayTypes.DataSource = dt;
            ddlPayTypes.DataTextField = "PayType_Name";
            ddlPayTypes.DataValueField = "PayType_Code";
            ddlPayTypes.DataBind();
        }

        private bool Add(out string bizNo, out string errorInfo)
        {
            bizNo = string.Empty;
            errorInfo = string.Empty;

            withdrawInfo = new WalletWithdrawInfo();
            try
            {
                withdrawInfo.Member_Name = Request.Form["hfMemberName"];
                withdrawInfo.MemberID = Request.Form["hfMemberID"];
                withdrawInfo.MobileNo = Request.Form["hfMobileNo"];
                // decimal.Parse throws on an empty or non-numeric amount, which the catch below
                // reports as an assignment failure.
                withdrawInfo.Withdraw_Amount = decimal.Parse(Request.Form["txtWithdrawAmount"]);
                withdrawInfo.PayType_Code = Request.Form["ddlPayTypes"];

                Payment ptEntity = new Payment();
                // The name is looked up from the posted code, so the stored name always matches
                // the stored code.
                withdrawInfo.PayType_Name = ptEntity.GetEntity(withdrawInfo.PayType_Code).PayType_Name;

                withdrawInfo.Member_Account_Type = Request.Form["rblAccountType"];
                // The account number, account name and bank name are HTML-encoded before storing;
                // the member fields and remark are stored as posted.
                withdrawInfo.Member_Account_No = StringHelper.HtmlEncode(Request.Form["txtAccountNo"]);
                withdrawInfo.Member_Account_Name = StringHelper.HtmlEncode(Request.Form["txtAccountName"]);
                withdrawInfo.Member_Bank_Name = StringHelper.HtmlEncode(Request.Form["txtBankName"]);
                withdrawInfo.Remark = Request.Form["txtRemark"];

                // Checks run in order and the first failing one decides the "01|" message.
                if (string.IsNullOrEmpty(withdrawInfo.Member_Name))
                {
                    errorInfo = "01|[会员姓名]该项不能为空!";
                    return false;
                }
                if (string.IsNullOrEmpty(withdrawInfo.MemberID))
                {
                    errorInfo = "01|[会员ID]该项不能为空!";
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
                if (withdrawInfo.Withdraw_Amount <= 0)
                {
                    errorInfo = "01|[提现金额]该项必须为大于0的数字!";
                    return false;
                }

                if (string.IsNullOrEmpty(withdrawInfo.Member_Account_Type))
                {
                    errorInfo = "01|请选择收款账户类型！";
                    return false;
                }

                // The posted type is compared with the numeric string of each enum value. Bank
                // accounts need bank name, account number and account name, while Zhifubao
                // accounts need only the account number; any other type needs none of them.
                if (withdrawInfo.Member_Account_Type == ((int)AccountType.Bank).ToString("d"))
                {
                    if (string.IsNullOrEmpty(withdrawInfo.Member_Bank_Name)
                        || string.IsNullOrEmpty(withdrawInfo.Member_Account_No)
                        || string.IsNullOrEmpty(withdrawInfo.Member_Account_Name))
                    {
                       
                        errorInfo = "01|当收款账户类型为“银行卡账户”时，必须填写收款账户、账户名和开户行！";
                        return false;
                    }                    
                }
                else if (withdrawInfo.Member_Account_Type == ((int)AccountType.Zhifubao).ToString("d"))
                {
                    if (string.IsNullOrEmpty(withdrawInfo.Member_Account_No))
                    {

                        errorInfo = "01|当收款账户类型为“支付宝账户”时，必须填写收款账户！";
                        return false;
                    } 
                }
                // When the shop requires it, the member password is checked here on the server
                // against the posted txtPassword.
                if (SystemConfig.BizConfigInfo.VerifyPassword_When_Withdraw && !Member.CheckPassword(withdrawInfo.MemberID, Request.Form["txtPassword"]))
                {
                    errorInfo = "01|密码错误！";
                    return false;
                }
            }
            catch (Exception ee)
            {
                errorInfo = "数据赋值及校验失败：" + ee.Message;
                return false;
            }

            try
            {
                // These fields come from the server and the session: not yet settled, withdrawn
                // now, by this employee in this shop.
                withdrawInfo.Settle_Account_Flag = ((int)PRINENOR.Modules.Membershop.Core.Enums.OperatorSettleAccountFlag.NotSettleAccount).ToString("d");
                withdrawInfo.Withdraw_Date = DateTime.Now;
                withdrawInfo.Operator_Code = EmployeeID;
                withdrawInfo.Operator_Name = EmployeeName;
                withdrawInfo.Shop_Code = ShopCode;
                withdrawInfo.Shop_Name = ShopName;

                string result = null;
                // WalletWithdraw.Add performs the withdrawal and supplies the bill number; its
                // failure message is passed on as errorInfo.
                bool ifop = withdraw.Add(withdrawInfo, SystemConfig, out bizNo, out result);
                if (ifop)
                {
                    return true;
                }

                errorInfo = result;
                return false;
            }
            catch (Exception ee)
            {
                errorInfo = "执行添加时发生异常：" + ee.Message;
                return false;
            }
        }

        private bool VerifyPassword(out string errorInfo)
        {
            errorInfo = string.Empty;
            string memberID = string.Empty;
            string password = string.Empty;
            try
            {
                // Request's indexer accepts the member id and password from either the query
                // string or the form.
                memberID = Request["memberID"];
                password = Request["password"];
            }
            catch (Exception ee)
            {
                errorInfo = "数据赋值及校验失败：" + ee.Message;
                return false;
            }

            try
            {
                // Only a false result gives "密码错误！"; an exception from the check gets its own
                // message below.
                if (Member.CheckPassword(memberID, password))
                {
                    return true;
                }

                errorInfo = "密码错误！";
                return false;
            }
            catch (Exception ee)
            {
                errorInfo = "验证密码时发生异常：" + ee.Message;
                return false;
            }
        }
    }
}
