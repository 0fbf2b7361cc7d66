/*
 * Lets a signed-in member change their password after proving the change with an SMS code sent to
 * the mobile number already on their account. A first load reads the member, their level name and
 * their mobile number for the page. The act=sendmobilevfycode post sends a code to the stored
 * number. The act=changepwd post validates the new password, checks the code against that same
 * stored number and passes the old and new passwords to UpdatePasswordBySelf. Used codes are
 * deleted after success, and both posts answer through ResponseOk or ResponseError.
 */
using System;
using PRINENOR.Modules.MyCenterMobile.WebBase;
using PRINENOR.Modules.MobileVerify;
using PRINENOR.FX.Core;
using PRINENOR.BizComponents.Member.API;
using System.Collections.Generic;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Modules.Membershop.Core.Business.SMS;

namespace PRINENOR.Modules.MyCenterMobile.personal
{
    public partial class change_password : BasePage_Edit
    {
        public MemberBasicInfo memberInfo;
        /// <summary>
        /// Shown on the page. It is set to a fixed fallback text whenever the level lookup throws.
        /// </summary>
        public string memberLevelName;
        private string memberID;
        protected void Page_Load(object sender, EventArgs e)
        {
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                act = act.ToLower();
                bool isOk = false;
                string errInfo = null;
                // Only the two named actions do any work. Any other act leaves isOk false, so an
                // error response is sent.
                switch (act)
                {
                    case "sendmobilevfycode":
                        isOk = SendMobileVfyCode(out errInfo);
                        break;
                    case "changepwd":
                        isOk = ChangePassword(out errInfo);
                        break;
                }
                if (isOk)
                {
                    ResponseOk();
                }
                else
                {
                    if (string.IsNullOrEmpty(act))
                    {
                        errInfo = "未知的参数值：act=" + act;
                    }
                    ResponseError(errInfo);
                }
                return;
            }

            if (!Page.IsPostBack)
            {
                memberID = MemberID;
                if (!string.IsNullOrEmpty(memberID))//根据会员ID获取会员信息
                {
                    memberInfo = Member.GetEntity(memberID);
                    // A member ID with no matching record ends the request with a message that
                    // names that ID.
                    if (memberInfo == null || string.IsNullOrEmpty(memberInfo.MemberID))
                    {
                        Response.Write("ID为 " + memberID + " 的会员不存在！");
                        Response.End();
                    }
                    try
                    {
                        // Any exception during the level lookup gives the fallback label instead
                        // of an error page.
                        memberLevelName = new MemberLevelDict().GetEntity(memberInfo.Level_Code).Level_Name;
                    }
                    catch
                    {
                        memberLevelName = "会员级别未知……";
                    }
                }
                // The stored mobile number is put into hfMobileNo, a hidden field that is sent
                // with the page.
                hfMobileNo.Value = memberInfo.MobileNo;
            }
        }

        #region 发送验证码
        private bool SendMobileVfyCode(out string errorInfo)
        {
            errorInfo = string.Empty;

            #region 获取输入参数
            string mobileNo = null;
            try
            {
                // The code always goes to the number stored on the account, never to a posted one,
                // so an account without a number cannot get a code.
                mobileNo = Member.GetEntity(MemberID).MobileNo;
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
            #endregion

            #region 发送短信验证码
            string sendVfyCode_ResultInfo, vfyCode, sms_InterfaceID;
            string sms_VerificationCodeSendPage_URL, websiteRootDomainUrl;
            Dictionary<string, string> postData;
            try
            {
                sendVfyCode_ResultInfo = null;
                vfyCode = MobileVerificationCode.GetNewVerificationCode();
                sms_InterfaceID = SystemConfig.BizConfigInfo.SMS_Interface_ID;
                sms_VerificationCodeSendPage_URL = new SMSInterface().GetEntity(sms_InterfaceID).Interface_VerificationCodeSendPage_URL;
                // Stripping RawUrl from the full URL leaves the scheme, host and port, which are
                // put in front of the interface page's path.
                websiteRootDomainUrl = Request.Url.ToString().Replace(Request.RawUrl, "");
                sms_VerificationCodeSendPage_URL = websiteRootDomainUrl + sms_VerificationCodeSendPage_URL;

                postData = new Dictionary<string, string>();
                postData.Add("biztype", "7");
                postData.Add("mobileno", mobileNo);
                postData.Add("vfycode", vfyCode);

                if (!SMS.PostToSMSInterface(sms_VerificationCodeSendPage_URL, postData, out sendVfyCode_ResultInfo))
                {
                    errorInfo = sendVfyCode_ResultInfo;
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                errorInfo = "执行添加时发生异常：" + ex.Message;
                return false;
            }
            #endregion
        }
        #endregion

        #region 修改密码
        private bool ChangePassword(out string errorInfo)
        {
            errorInfo = string.Empty;

            #region 获取输入参数
            string oldPassword = null, newPassword = null;
            string confirmPassword = null, mobileNo = null;
            string mobileVerifyCode = null;
            try
            {
                // Posted names are made from each control's ClientID with '_' turned into '$', so
                // a ClientID of ctl00_main_txtOldPassword is read as ctl00$main$txtOldPassword.
                oldPassword = Request.Form[txtOldPassword.ClientID.Replace("_", "$")];
                newPassword = Request.Form[txtNewPassword.ClientID.Replace("_", "$")];
                confirmPassword = Request.Form[txtNewPasswordConfirm.ClientID.Replace("_", "$")];
                // The mobile number comes from the account again, so the code check below matches
                // only a code that SendMobileVfyCode sent for this member.
                mobileNo = Member.GetEntity(MemberID).MobileNo;
                mobileVerifyCode = Request.Form[txtMobileVerificationCode.ClientID.Replace("_", "$")];
                if (string.IsNullOrEmpty(newPassword))
                {
                    errorInfo = "01|新密码不能为空!";
                    return false;
                }
                // Length is counted in characters, so a 5-character password is refused and a
                // 6-character one is accepted. The old password is not checked here;
                // UpdatePasswordBySelf receives it.
                if (newPassword.Length < 6)
                {
                    errorInfo = "01|新密码长度不能少于6位!";
                    return false;
                }
                if (newPassword != confirmPassword)
                {
                    errorInfo = "01|两次输入的新密码不一致!";
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }
            #endregion

            #region 检查验证码
            string resultInfo = null;
            // The code is checked under the password-change business type before any password is
            // touched.
            if (!MobileVerificationCode.CheckVerificationCode(MobileVerificationCode.BizType.MEMBER_CHANGEPASSWORD, mobileNo, mobileVerifyCode, out resultInfo))
            {
                errorInfo = "01|短信验证码无效！";
                return false;
            }
            #endregion

            #region 执行修改
            bool isOk;
            try
            {
                isOk = PRINENOR.BizComponents.Member.API.Member.UpdatePasswordBySelf(MemberID, oldPassword, newPassword, out resultInfo);
                if (isOk)
                {
                    try
                    {
                        // A failure to delete the used codes is only logged, and the password
                        // change still reports success.
                        MobileVerificationCode.DeleteOldVerificationCodes(MobileVerificationCode.BizType.MEMBER_CHANGEPASSWORD, mobileNo);
                    }
                    catch (Exception ex)
                    {
                        SystemLogHelper.Error(Request.Url.ToString(), "密码修成功后删除短信验证码失败，验证码类型：7，手机号：" + mobileNo + "，异常信息：" + ex.Message);
                    }
                    return true;
                }
                else
                {
                    // A refusal from the API is returned with its resultInfo unchanged.
                    errorInfo = resultInfo;
                    return false;
                }
            }
            catch (Exception dex)
            {
                errorInfo = "执行处理时发生异常：" + dex.Message;
                return false;
            }
            #endregion
        }
        #endregion
    }
}
