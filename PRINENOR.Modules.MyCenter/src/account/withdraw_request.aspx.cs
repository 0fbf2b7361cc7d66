/*
 * Serves a member's withdrawal page and its two action calls. Page_Load first ends the response
 * when withdrawals are switched off in the business config. A non-empty act query value then runs
 * one action and writes an OK or error reply: "sendmobilevfycode" creates a code and posts it to
 * the configured SMS page, and "add" reads the posted form, validates it, checks that code and
 * stores a new request. The expected order is to send a code first and then add with it, because
 * Add checks the code under the same business type and stored mobile number. Without act, the
 * first load fills the form from the member record and the config guide text.
 */
using System;
using System.Collections.Generic;
using PRINENOR.FX.WebBase;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.Modules.MyCenter.WebBase;
using PRINENOR.Modules.Membershop.Core.Models.Withdraw;
using PRINENOR.BizComponents.Member.API;
using PRINENOR.Modules.Membershop.Core.Business.Withdraw;
using PRINENOR.Modules.MobileVerify;
using System.Data;
using PRINENOR.Modules.Membershop.Core.Business.SMS;
using PRINENOR.Utils;
using PRINENOR.FX.Core;
using PRINENOR.Modules.Membershop.Core.Enums.Withdraw;

namespace PRINENOR.Modules.MyCenter.account
{
    public class withdraw_request : BasePage_Edit
    {
        /// <summary>
        /// 会员信息
        /// </summary>
        public MemberBasicInfo memberInfo = null;
        public string memberWithdrawGuide = null;

        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Label lblFormTitle;
        protected System.Web.UI.WebControls.Label lblAccountBalance;
        protected PRINENOR.Controls.TextBox txtWithdrawAmount;
        protected System.Web.UI.WebControls.RadioButtonList rblAccountType;
        protected PRINENOR.Controls.TextBox txtBankName;
        protected PRINENOR.Controls.TextBox txtAccountNo;
        protected PRINENOR.Controls.TextBox txtAccountName;
        protected System.Web.UI.WebControls.HiddenField hfMobileNo;
        protected PRINENOR.Controls.TextBox txtMobileVerificationCode;
        protected PRINENOR.Controls.Hint Hint1;
        protected PRINENOR.Controls.ValidationSummary ValidationSummary1;

        protected void Page_Load(object sender, EventArgs e)
        {
            //会员提现功能配置检查
            if (!base.SystemConfig.BizConfigInfo.Member_Withdraw_Enabled)
            {
                Response.Write("会员提现功能已关闭！");
                // Ending the response here stops the action dispatch and the form filling below
                // from running while the feature is off.
                Response.End();
            }

            string act = Request.QueryString["act"];
            // Any non-empty act turns the request into an action call that replies through
            // ResponseOk or ResponseError and returns before the form code; an act matching
            // neither case leaves isOk false and result null.
            if (!string.IsNullOrEmpty(act))
            {
                // Lowercasing makes the match case-insensitive, so "Add" and "ADD" both reach the
                // add case.
                act = act.ToLower();
                bool isOk = false;
                string result = null;

                switch (act)
                {
                    case "sendmobilevfycode":    //发送短信验证码
                        isOk = this.SendMobileVfyCode(out result);
                        break;
                    case "add":    //添加

                        isOk = this.Add(out result);
                        break;


                }

                if (isOk)
                {
                    base.ResponseOk();
                }
                else
                {
                    if (string.IsNullOrEmpty(act))
                    {
                        result = "未知的参数值：act=" + act;
                    }

                    base.ResponseError(result);
                }

                return;
            }

            if (!Page.IsPostBack)
            {
                memberInfo = PRINENOR.BizComponents.Member.API.Member.GetEntity(base.MemberID);
                // "F2" gives two decimals, e.g. a balance of 12.5 shows as "12.50"; the same text
                // pre-fills the amount, so the default request is for the whole balance.
                lblAccountBalance.Text = memberInfo.Account_Balance.ToString("F2");
                txtAccountName.Text = base.MemberName;
                txtWithdrawAmount.Text = memberInfo.Account_Balance.ToString("F2");
                //绑定手机号
                hfMobileNo.Value = memberInfo.MobileNo;

                //获取会员提现提示
                DataTable dtbConfigData = PRINENOR.FX.Core.Config.SystemConfig.BizConfig2.GetConfigItemDataList();
                // The guide text is looked up by key in the full config item table; see
                // GetConfigValue for the no-match case.
                memberWithdrawGuide = GetConfigValue(dtbConfigData, "MEMBER_WITHDRAW_GUIDE");

            }
        }

        private string GetConfigValue(DataTable dtbConfigData, string key)
        {
            // Filters rows whose ConfigKey equals key and returns the first row's ConfigValue;
            // when no row matches, indexing [0] throws IndexOutOfRangeException, which this method
            // does not catch.
            return dtbConfigData.Select("ConfigKey='" + key + "'")[0]["ConfigValue"].ToString();
        }

        /// <summary>
        /// 发送短信验证码
        /// </summary>
        /// <param name="errorInfo"></param>
        /// <returns></returns>
        private bool SendMobileVfyCode(out string errorInfo)
        {
            // The out parameter must be assigned before any return, so it starts empty and success
            // leaves it empty.
            errorInfo = string.Empty;

            string mobileNo = null;
            try
            {
                // The number is taken from the stored member record, not from the hidden field on
                // the form, so the code goes to the number on file.
                mobileNo = PRINENOR.BizComponents.Member.API.Member.GetEntity(base.MemberID).MobileNo;
                if (string.IsNullOrEmpty(mobileNo))
                {
                    // Validation messages carry the "01|" prefix, while messages built from caught
                    // exceptions below do not.
                    errorInfo = "01|手机号为空，不能发送短信验证码!";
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
                string result = null;
                string newVfyCode = MobileVerificationCode.GetNewVerificationCode();

                string smsInterfaceID = base.SystemConfig.BizConfigInfo.SMS_Interface_ID;
                string smsPath = new SMSInterface().GetEntity(smsInterfaceID).Interface_VerificationCodeSendPage_URL;
                // Removing RawUrl (path plus query) from the full URL leaves the scheme, host and
                // port, and the interface's configured send-page path is appended to it so the
                // post goes to this same site.
                string host = Request.Url.ToString().Replace(Request.RawUrl, "");
                smsPath = host + smsPath;

                Dictionary<string, string> smsData = new Dictionary<string, string>();
                // This business type value must match the one Add passes to CheckVerificationCode
                // and DeleteOldVerificationCodes, or the code sent here will not be found there.
                smsData.Add("biztype", "6");
                smsData.Add("mobileno", mobileNo);
                smsData.Add("vfycode", newVfyCode);

                // On failure the interface's reply text becomes the error message returned to the
                // caller.
                if (!Modules.MobileVerify.SMS.PostToSMSInterface(smsPath, smsData, out result))
                {
                    errorInfo = result;
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                errorInfo = "执行添加时发生异常：" + ex.Message;
                return false;
            }



        }

        /// <summary>
        /// 添加数据
        /// </summary>
        /// <param name="errorInfo"></param>
        /// <returns></returns>
        private bool Add(out string errorInfo)
        {
            errorInfo = string.Empty;

            WithdrawRequestInfo entityNew = new WithdrawRequestInfo();

            string mobileNo = null;
            string mobileVerificationCode = null;
            try
            {
                try
                {
                    // decimal.Parse throws on missing or non-numeric input, which is reported as
                    // an invalid amount; the current culture decides the decimal separator, e.g.
                    // "100.50" parses to 100.50 under a culture that uses a point.
                    entityNew.Withdraw_Amount = decimal.Parse(Request.Form["txtWithdrawAmount"]);
                }
                catch
                {
                    errorInfo = "01|提现金额格式无效！";
                    return false;
                }

                entityNew.Account_Type = Request.Form["rblAccountType"];
                // The account fields are HTML-encoded before validation, so the emptiness checks
                // below see the encoded text; Account_Type is kept raw because it is compared with
                // enum number strings.
                entityNew.Account_No = StringHelper.HtmlEncode(Request.Form["txtAccountNo"]);
                entityNew.Account_Name = StringHelper.HtmlEncode(Request.Form["txtAccountName"]);
                entityNew.Bank_Name = StringHelper.HtmlEncode(Request.Form["txtBankName"]);
                // The stored number is used again so the code check below matches the number
                // SendMobileVfyCode sent to.
                mobileNo = PRINENOR.BizComponents.Member.API.Member.GetEntity(base.MemberID).MobileNo;
                mobileVerificationCode = Request.Form["txtMobileVerificationCode"];

                #region 校验

                // Zero and negative amounts are rejected, e.g. "0" or "-5".
                if (entityNew.Withdraw_Amount <= 0)
                {
                    errorInfo = "01|提现金额必须为大于0的数字！";
                    return false;
                }

                if (string.IsNullOrEmpty(entityNew.Account_No))
                {
                    errorInfo = "01|提现账户不能为空！";
                    return false;
                }

                if (string.IsNullOrEmpty(entityNew.Account_Type))
                {
                    errorInfo = "01|请选择账户类型！";
                    return false;
                }

                // ToString("d") yields the enum's decimal value as text, so the radio list must
                // post the number; an account type matching neither Bank nor Zhifubao passes with
                // only the shared checks above.
                if (entityNew.Account_Type == AccountType.Bank.ToString("d"))
                {
                    if (string.IsNullOrEmpty(entityNew.Bank_Name) || string.IsNullOrEmpty(entityNew.Account_No) || string.IsNullOrEmpty(entityNew.Account_Name))
                    {
                        errorInfo = "01|当收款账户类型为“银行卡账户”时，必须填写收款账户、账户名和开户行！";
                        return false;
                    }
                }
                else if (entityNew.Account_Type == AccountType.Zhifubao.ToString("d"))
                {
                    if (string.IsNullOrEmpty(entityNew.Account_No))
                    {
                        errorInfo = "01|当收款账户类型为“支付宝账户”时，必须填写收款账户！";
                        return false;
                    }
                }

                #endregion

                entityNew.MemberID = base.MemberID;
                entityNew.Request_Date = DateTime.Now;
                // A new request starts in the NewRequest status, with processing, operator, shop
                // and business-number fields blank and Process_Date set to DateHelper.NULL_DATE.
                entityNew.Status = PRINENOR.Modules.Membershop.Core.Enums.Withdraw.Status.NewRequest.ToString("d");
                entityNew.Process_Desc = string.Empty;
                entityNew.Process_Date = DateHelper.NULL_DATE;
                entityNew.Operator_Code = string.Empty;
                entityNew.Operator_Name = string.Empty;
                entityNew.Shop_Code = string.Empty;
                entityNew.Shop_Name = string.Empty;
                entityNew.Withdraw_BizNo = string.Empty;





            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            try
            {
                #region 根据短信验证码校验

                string checkError = null;

                // The code is checked only after every field check has passed, so a malformed form
                // fails before the verification service is called.
                if (!MobileVerificationCode.CheckVerificationCode("6", mobileNo, mobileVerificationCode, out checkError))
                {
                    errorInfo = "01|短信验证码无效！";
                    return false;
                }

                #endregion
            }
            catch (Exception ex)
            {
                errorInfo = "逻辑校验失败：" + ex.Message;
                return false;
            }

            try
            {
                string result = null;
                // WithdrawRequest.Add gets the current system config and reports its own failure
                // text through result.
                if (new WithdrawRequest().Add(entityNew, base.SystemConfig, out result))
                {
                    //添加成功后，删除该手机号的短信验证码

                    try
                    {
                        // Clearing the number's codes after a successful add stops the same code
                        // from passing the check again for another request.
                        MobileVerificationCode.DeleteOldVerificationCodes("6", mobileNo);
                    }
                    catch (Exception ex1)
                    {
                        // A failed cleanup is only logged, because the request is already stored
                        // and the method still returns true.
                        SystemLogHelper.Error(Request.Url.ToString(), "提现申请提交成功后删除短信验证码失败，验证码类型："
                            +"6"
                            +"，手机号："
                            +mobileNo
                            +"，异常信息：" 
                            + ex1.Message);
                    }

                    return true;
                }
                else
                {
                    errorInfo = result;
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "执行处理时发生异常：" + ex.Message;
                return false;
            }
        }

    }
}
