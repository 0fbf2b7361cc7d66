/*
 * Handles a member's withdrawal request. With no act query value, the first load fills the form
 * from the member record and the MEMBER_WITHDRAW_GUIDE config text. With act=sendmobilevfycode it
 * sends an SMS verification code to the member's stored mobile number. With act=add it validates
 * the posted fields, checks that code and stores a new request. Every action answers through
 * ResponseOk or ResponseError, both of which end the response. The code is sent and checked under
 * business type "6", and after a successful add the old codes of that type for the number are
 * deleted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using PRINENOR.FX.Core.Config;
using PRINENOR.BizComponents.SystemBasic.Entities.Enums;
using PRINENOR.BizComponents.Member.Entities.Models;

namespace PRINENOR.Modules.MyCenterMobile.account
{
    public partial class withdraw_request : PRINENOR.Modules.MyCenterMobile.WebBase.BasePage_Edit
    {
        public MemberBasicInfo memberInfo;
        public string memberWithdrawGuide;

        protected void Page_Load(object sender, EventArgs e)
        {
            // The whole page stops here when withdrawals are turned off in the business config.
            if (!SystemConfig.BizConfigInfo.Member_Withdraw_Enabled)
            {
                Response.Write("会员提现功能已关闭！");
                Response.End();
            }

            string act = Request.QueryString["act"];
            //参数处理
            if (!string.IsNullOrEmpty(act))
            {
                // Lower-casing makes act case-insensitive, so "Add" and "ADD" both reach Add.
                act = act.ToLower();
                Boolean success = false;
                string result = null;

                switch (act)
                {
                    case "sendmobilevfycode":
                        success = SendMobileVfyCode(out result);
                        break;
                    case "add":
                        success = Add(out result);
                        break;
                    // Any other act value leaves success false and result null, and that null is
                    // what reaches ResponseError.
                    default:
                        break;
                }

                // ResponseOk and ResponseError both end the response, so neither branch reaches
                // the form-loading code.
                if (success)
                {
                    ResponseOk();
                }
                else
                {
                    if (string.IsNullOrEmpty(act))
                    {
                        result = "未知的参数值：act=" + act;
                    }
                    ResponseError(result);
                }
            }
            else
            {
                // The form is filled only on the first request. On postbacks the controls keep
                // their posted or ViewState values.
                if (!IsPostBack)
                {
                    #region 初始化
                    //赋值
                    memberInfo = PRINENOR.BizComponents.Member.API.Member.GetEntity(MemberID);
                    // "F2" formats to two decimals, so 1234.5 becomes "1234.50". The same value
                    // prefills the amount field, so the default request is for the whole balance.
                    lblAccountBalance.Text = memberInfo.Account_Balance.ToString("F2");
                    txtAccountName.Text = MemberName;
                    txtWithdrawAmount.Text = memberInfo.Account_Balance.ToString("F2");
                    // The hidden field serves the client only. SendMobileVfyCode and Add reload
                    // the number from the member record instead of reading this field.
                    hfMobileNo.Value = memberInfo.MobileNo;


                    DataTable bizConfigDtb = SystemConfig.BizConfig2.GetConfigItemDataList();
                    memberWithdrawGuide = GetConfigValue(bizConfigDtb, "MEMBER_WITHDRAW_GUIDE");
                    #endregion
                }
            }
        }

        private string GetConfigValue(DataTable dtbConfigData, string key)
        {
            // Takes the first row whose ConfigKey matches. If no row matches, indexing [0] throws,
            // and Page_Load does not catch that exception.
            return dtbConfigData.Select("ConfigKey='" + key + "'")[0]["ConfigValue"].ToString();
        }

        /// <summary>
        /// 获取当前登录会员登记的手机号
        /// </summary>
        /// <returns></returns>
        private string GetMemberMobileNo()
        {
            var currentMember = PRINENOR.BizComponents.Member.API.Member.GetEntity(MemberID);
            // A missing member yields a null number, which SendMobileVfyCode rejects.
            return currentMember != null ? currentMember.MobileNo : null;
        }

        /// <summary>
        /// 发送会员手机验证码
        /// </summary>
        /// <param name="errorInfo"></param>
        /// <returns></returns>
        private bool SendMobileVfyCode(out string errorInfo)
        {
            // An out parameter must be assigned on every return path, so it starts empty.
            errorInfo = string.Empty;

            string mobileNo = null;
            try
            {
                mobileNo = GetMemberMobileNo();
                // A missing number stops the send before any SMS work and replies with the same
                // "01|" prefix the other validation messages use.
                if (string.IsNullOrEmpty(mobileNo))
                {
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
                //生成短信验证码
                string sendError = null;
                var vfyCode = PRINENOR.Modules.MobileVerify.MobileVerificationCode.GetNewVerificationCode();
                //手机短信验证码发送接口
                string smsInterfaceID = SystemConfig.BizConfigInfo.SMS_Interface_ID;
                // Looks up the configured SMS interface and takes its relative send-page URL.
                string sendInterfaceUrl = new PRINENOR.Modules.Membershop.Core.Business.SMS.SMSInterface().GetEntity(smsInterfaceID).Interface_VerificationCodeSendPage_URL;
                string webSiteUrlDomain = Request.Url.ToString().Replace(Request.RawUrl, "");
                sendInterfaceUrl = webSiteUrlDomain + sendInterfaceUrl;

                Dictionary<string, string> keyValues = new Dictionary<string, string>();
                // The same "6" is passed to CheckVerificationCode and DeleteOldVerificationCodes
                // in Add, so the code sent here is the one Add accepts.
                keyValues.Add("biztype", "6");
                keyValues.Add("mobileno", mobileNo);
                keyValues.Add("vfycode", vfyCode);

                // On failure, the interface's sendError text becomes the reply.
                if (PRINENOR.Modules.MobileVerify.SMS.PostToSMSInterface(sendInterfaceUrl, keyValues, out sendError))
                {
                    return true;
                }
                else
                {
                    errorInfo = sendError;
                    return false;
                }
            }
            catch (Exception ex)
            {
                // The exception message becomes the reply and control falls through to the final
                // return false.
                errorInfo = "执行添加时发生异常：" + ex.Message;
            }
            return false;
        }

        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="errorInfo"></param>
        /// <returns></returns>
        private bool Add(out string errorInfo)
        {
            errorInfo = string.Empty;

            var newInfo = new PRINENOR.Modules.Membershop.Core.Models.Withdraw.WithdrawRequestInfo();
            string mobileNo = null;
            string mobileVfyCode = null;
            try
            {
                try
                {
                    // Parsed with the current culture. A missing field or non-numeric text ends up
                    // in the catch and yields the format error.
                    newInfo.Withdraw_Amount = decimal.Parse(Request.Form["txtWithdrawAmount"]);
                }
                catch
                {
                    errorInfo = "01|提现金额格式无效！";
                    return false;
                }

                newInfo.Account_Type = Request.Form["rblAccountType"];
                // Account fields are HTML-encoded before they are validated and stored.
                // Account_Type stays raw because it is compared with numeric enum strings.
                newInfo.Account_No = PRINENOR.Utils.StringHelper.HtmlEncode(Request.Form["txtAccountNo"]);
                newInfo.Account_Name = PRINENOR.Utils.StringHelper.HtmlEncode(Request.Form["txtAccountName"]);
                newInfo.Bank_Name = PRINENOR.Utils.StringHelper.HtmlEncode(Request.Form["txtBankName"]);
                mobileNo = GetMemberMobileNo();
                mobileVfyCode = Request.Form["txtMobileVerificationCode"];

                #region 检验
                // The checks run in order and stop at the first failure, each returning a "01|"
                // message.
                if (newInfo.Withdraw_Amount <= 0)
                {
                    errorInfo = "01|提现金额必须为大于0的数字！";
                    return false;
                }
                if (string.IsNullOrEmpty(newInfo.Account_No))
                {
                    errorInfo = "01|提现账户不能为空！";
                    return false;
                }
                if (string.IsNullOrEmpty(newInfo.Account_Type))
                {
                    errorInfo = "01|请选择账户类型！";
                    return false;
                }
                else
                {
                    // ToString("d") gives the enum's numeric value as a string, matching the
                    // posted radio value. Bank needs name, number and bank, Zhifubao needs only a
                    // number, and any other type value passes without further checks.
                    if (newInfo.Account_Type == PRINENOR.Modules.Membershop.Core.Enums.Withdraw.AccountType.Bank.ToString("d"))
                    {
                        if (string.IsNullOrEmpty(newInfo.Bank_Name) || string.IsNullOrEmpty(newInfo.Account_No) || string.IsNullOrEmpty(newInfo.Account_Name))
                        {
                            errorInfo = "01|当收款账户类型为“银行卡账户”时，必须填写收款账户、账户名和开户行！";
                            return false;
                        }
                    }
                    else if (newInfo.Account_Type == PRINENOR.Modules.Membershop.Core.Enums.Withdraw.AccountType.Zhifubao.ToString("d"))
                    {
                        if (string.IsNullOrEmpty(newInfo.Account_No))
                        {
                            errorInfo = "01|当收款账户类型为“支付宝账户”时，必须填写收款账户！";
                            return false;
                        }
                    }
                }
                //校验通过后赋值
                newInfo.MemberID = MemberID;
                // The server, not the form, sets the request time and the NewRequest status. The
                // processing fields start empty and Process_Date starts as NULL_DATE.
                newInfo.Request_Date = DateTime.Now;
                newInfo.Status = PRINENOR.Modules.Membershop.Core.Enums.Withdraw.Status.NewRequest.ToString("d");
                newInfo.Process_Desc = string.Empty;
                newInfo.Process_Date = PRINENOR.Utils.DateHelper.NULL_DATE;
                newInfo.Operator_Code = string.Empty;
                newInfo.Operator_Name = string.Empty;
                newInfo.Shop_Code = string.Empty;
                newInfo.Shop_Name = string.Empty;
                newInfo.Withdraw_BizNo = string.Empty;
                #endregion
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            #region 逻辑校验
            try
            {
                //短信验证码，驗證碼是一次性的
                string checkError = null;
                // The code is checked against the number from the member record, not the form.
                // checkError is dropped and a generic message is returned instead.
                if (!PRINENOR.Modules.MobileVerify.MobileVerificationCode.CheckVerificationCode("6", mobileNo, mobileVfyCode, out checkError))
                {
                    errorInfo = "01|短信验证码无效！";
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "逻辑校验失败：" + ex.Message;
                return false;
            }
            #endregion 逻辑校验

            try
            {
                string addError = null;
                // The request is stored through WithdrawRequest.Add together with the system
                // config. Any failure text comes back through addError.
                bool added = new PRINENOR.Modules.Membershop.Core.Business.Withdraw.WithdrawRequest().Add(newInfo, SystemConfig, out addError);

                if (added)
                {
                    //处理成功后，从数据库中删除原有的旧得动态口令
                    try
                    {
                        // The request is already stored, so a failed cleanup is only logged and
                        // Add still returns true.
                        PRINENOR.Modules.MobileVerify.MobileVerificationCode.DeleteOldVerificationCodes("6", mobileNo);
                    }
                    catch (Exception ex)
                    {
                        this.SystemLogHelper.Error(this.Request.Url.ToString(), "提现申请提交成功后删除短信验证码失败，验证码类型：6，手机号：" + mobileNo + "，异常信息：" + ex.Message);
                    }
                    return true;
                }
                else
                {
                    errorInfo = addError;
                    return false;
                }
            }
            catch (Exception ex)
            {
                // The exception message becomes the reply and control falls through to return
                // false.
                errorInfo = "执行处理时发生异常：" + ex.Message;
            }
            return false;
        }
    }
}
