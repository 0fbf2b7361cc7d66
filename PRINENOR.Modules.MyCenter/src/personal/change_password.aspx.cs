/*
 * Runs the member's change-password page, where the change must be confirmed by an SMS code sent
 * to the mobile number already on file. With act=sendmobilevfycode it looks up that stored number
 * and posts a fresh code to the SMS send page. With act=changepwd it checks the posted passwords
 * and the code, calls UpdatePasswordBySelf with the old and new passwords, and then clears the
 * used codes. Without an act, the first GET loads the member, the level name and the hidden
 * mobile-number field. Both actions reply through ResponseOk or ResponseError and return early.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using PRINENOR.BizComponents.Member.Entities.Enums;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.FX.WebBase;
using System.Collections.Generic;
using PRINENOR.FX.Core;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Modules.Membershop.Core.Business.SMS;
using PRINENOR.Modules.MobileVerify;

namespace PRINENOR.Modules.MyCenter.personal
{
    /// <summary>
    /// 修改密码
    /// </summary>
    public partial class change_password : PRINENOR.Modules.MyCenter.WebBase.BasePage_Edit
    {
        #region 公共属性
        /// <summary>
        /// Public and filled only in the first-load branch, together with memberLevelName.
        /// </summary>
        public MemberBasicInfo memberInfo;
        /// <summary>
        ///会员级别
        /// </summary>
        public string memberLevelName;
        #endregion
        #region 内部变量

        /// <summary>
        /// 会员ID
        /// </summary>
        string memberID;
        #endregion

        protected void Page_Load(object sender, EventArgs e)
        {
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                // Lower-casing lets any casing of the act value select the same branch; any other
                // value leaves result false.
                act = act.ToLower();
                bool result = false;
                string errorInfo = null;
                switch (act)
                {
                    case "sendmobilevfycode":
                        result = SendMobileVfyCode(out errorInfo);
                        break;
                    case "changepwd":
                        result = ChangePassword(out errorInfo);
                        break;
                    default:
                        break;
                }
                if (result)
                {
                    ResponseOk();
                }
                else
                {
                    if (string.IsNullOrEmpty(act))
                    {
                        errorInfo = "未知的参数值：act=" + act;
                    }
                    ResponseError(errorInfo);
                }
                // Returning here ends action handling, so the first-load code below never runs for
                // an action request.
                return;
            }

            if (!Page.IsPostBack)
            {
                memberID = MemberID;
                
                if (!string.IsNullOrEmpty(memberID))
                {
                    memberInfo = BizComponents.Member.API.Member.GetEntity(memberID);
                    // A null entity and an entity with an empty MemberID are both treated as
                    // missing, and the response ends with a message naming the requested ID.
                    if (memberInfo == null || string.IsNullOrEmpty(memberInfo.MemberID))
                    {
                        Response.Write("ID为 " + memberID + " 的会员不存在！");
                        Response.End();
                    }
                    try
                    {
                        // Any failure to turn Level_Code into a level name falls back to
                        // placeholder text instead of failing the page.
                        memberLevelName = new MemberLevelDict().GetEntity(memberInfo.Level_Code).Level_Name;

                    }
                    catch 
                    {
                        memberLevelName = "会员级别未知……";
                    }
                }
                // The hidden field carries the stored mobile number into the rendered page.
                hfMobileNo.Value = memberInfo.MobileNo;
            }
        }

        /// <summary>
        /// 发送短信验证码
        /// </summary>
        private bool SendMobileVfyCode(out string errorInfo)
        {
            errorInfo = string.Empty;

            string mobileNo = null;

            try
            {
                // The number comes from the stored member record, not from the form, so codes can
                // only go to the number already registered on the account.
                mobileNo = BizComponents.Member.API.Member.GetEntity(MemberID).MobileNo;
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
                string result = null;

                // 生成并保存验证码
                string vfyCode = PRINENOR.Modules.MobileVerify.MobileVerificationCode.GetNewVerificationCode();

                // 获取验证码发送接口的地址
                string smsInterfaceID = this.SystemConfig.BizConfigInfo.SMS_Interface_ID;
                // The configured send-page path is made absolute by prefixing the current
                // request's scheme, host and port, which are found by removing RawUrl from the
                // full URL.
                string vfyCodeSendPage_URL = new SMSInterface().GetEntity(smsInterfaceID).Interface_VerificationCodeSendPage_URL;
                string urlHost = Request.Url.ToString().Replace(Request.RawUrl, "");
                vfyCodeSendPage_URL = urlHost + vfyCodeSendPage_URL;

                Dictionary<string, string> selfPostFormValues = new Dictionary<string, string>();
                selfPostFormValues.Add("biztype", "7");
                selfPostFormValues.Add("mobileno", mobileNo);
                selfPostFormValues.Add("vfycode", vfyCode);

                // 异步发送验证码
                if (!PRINENOR.Modules.MobileVerify.SMS.PostToSMSInterface(vfyCodeSendPage_URL, selfPostFormValues, out result))
                {
                    // On a failed post, the interface's detail text is returned as it is.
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
        /// 修改密码
        /// </summary>
        private bool ChangePassword(out string errorInfo)
        {
            errorInfo = string.Empty;

            // 获取表单数据
            string oldPassword = null;
            string newPassword = null;
            string newPasswordConfirm = null;
            string mobileNo = null;
            string mobileVfyCode = null;
            try
            {
                // Form keys are built from each control's ClientID with underscores turned into
                // dollar signs; for example, a ClientID of ctl00_main_txtOldPassword is read from
                // the posted field ctl00$main$txtOldPassword.
                oldPassword = Request.Form[txtOldPassword.ClientID.Replace("_", "$")];
                newPassword = Request.Form[txtNewPassword.ClientID.Replace("_", "$")];
                newPasswordConfirm = Request.Form[txtNewPasswordConfirm.ClientID.Replace("_", "$")];
                // As in SendMobileVfyCode, the number is read again from the member record, so the
                // code is checked against the same number it was sent to.
                mobileNo = BizComponents.Member.API.Member.GetEntity(MemberID).MobileNo;
                mobileVfyCode = Request.Form[txtMobileVerificationCode.ClientID.Replace("_", "$")];
                if (string.IsNullOrEmpty(newPassword))
                {
                    errorInfo = "01|新密码不能为空!";
                    return false;
                }
                // The length rule counts characters, so 12345 is refused and 123456 passes; no
                // other strength rule is applied, and the old password is not checked for
                // emptiness here.
                if (newPassword.Length < 6)
                {
                    errorInfo = "01|新密码长度不能少于6位!";
                    return false;
                }
                // The comparison is exact and case-sensitive, so Abc123 and abc123 count as
                // different.
                if (newPassword != newPasswordConfirm)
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

            string result = null;

            // 验证短信验证码是否有效
            if (!PRINENOR.Modules.MobileVerify.MobileVerificationCode.CheckVerificationCode(PRINENOR.Modules.MobileVerify.MobileVerificationCode.BizType.MEMBER_CHANGEPASSWORD, mobileNo, mobileVfyCode, out result))
            {
                // The code check runs before the password update, so a wrong or missing code stops
                // the change before the old password is submitted; the check's detail text is
                // replaced by a fixed message.
                errorInfo = "01|短信验证码无效！";
                return false;
            }

            bool areOK;
            try
            {
                // The old password is passed only to UpdatePasswordBySelf, because this page makes
                // no separate CheckPassword call. A wrong old password therefore comes back as
                // that call's failure text in result.
                areOK = BizComponents.Member.API.Member.UpdatePasswordBySelf(MemberID, oldPassword, newPassword, out result);
                if (areOK)
                {
                    try
                    {
                        // 删除当前手机号所有短信验证码
                        PRINENOR.Modules.MobileVerify.MobileVerificationCode.DeleteOldVerificationCodes(PRINENOR.Modules.MobileVerify.MobileVerificationCode.BizType.MEMBER_CHANGEPASSWORD, mobileNo);
                    }
                    catch (Exception ex)
                    {
                        // A failure to clear the codes is logged but does not undo the success,
                        // because the password has already been changed.
                        this.SystemLogHelper.Error(Request.Url.ToString(), "密码修成功后删除短信验证码失败，验证码类型：7，手机号：" + mobileNo + "，异常信息：" + ex.Message);
                    }
                    return true;
                }
                // Failure text from UpdatePasswordBySelf is returned without adding the 01|
                // prefix.
                errorInfo = result;
                return false;
              
            }
            catch (Exception ex)
            {
                errorInfo = "执行处理时发生异常：" + ex.Message;
                return false;
            }
        }

    }
}
