/*
 * Signs a member in with an SMS code instead of a password. An ajax call with
 * act=sendMobileVfyCode reads txtMobileNo from the form post and checks that it belongs to a
 * member. It then makes a new code and posts it with the number to the configured SMS interface
 * page, answering "ok" or an error text. The form submit finds the member by mobile number, checks
 * the code under business type "0" and rejects frozen members. It then clears old codes, logs the
 * login and writes the same cookie and session entry as login.aspx. IsSameSiteUrl is also used by
 * login.aspx to vet return URLs.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using PRINENOR.FX.Core;
using PRINENOR.FX.WebBase;
using PRINENOR.BizComponents.Member.API;
using PRINENOR.BizComponents.Member.Entities;
using PRINENOR.Modules.Membershop.Core.Business.SMS;
using PRINENOR.Modules.MobileVerify;
using PRINENOR.Modules.MyCenter.WebBase;
using PRINENOR.Utils;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.BizComponents.Member.Entities.Enums;

namespace PRINENOR.Modules.MyCenterMobile
{
    public partial class login_by_vfycode : PRINENOR.FX.WebBase.BasePage
    {
        #region Page_Load()
        protected void Page_Load(object sender, EventArgs e)
        {
            // A non-empty act marks an ajax call. It ends before the configuration check and the
            // login redirect below.
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                bool success = false;
                string errorInfo = null;
                switch (act)
                {
                    case "sendMobileVfyCode":
                        success = SendMobileVfyCode(out errorInfo);
                        break;
                }

                if (success)
                {
                    Response.Write("ok");
                    Response.End();
                    return;
                }
                // An unknown act gets its own message. A failed send keeps SendMobileVfyCode's
                // text, where input and lookup problems start with "01|" and exception messages do
                // not.
                if (act != "sendMobileVfyCode")
                {
                    errorInfo = "未知的参数值：act=" + act;
                }
                Response.Write(errorInfo);
                Response.End();
                return;
            }

            try
            {
                // Any failure while reading the configuration is swallowed, so the page then stays
                // open.
                if (!this.SystemConfig.BizConfigInfo.MyCenter_Enabled)
                {
                    Response.Write("会员中心已关闭！");
                    Response.End();
                }
            }
            catch { }

            if (this.Session["MEMBER_LOGININFO"] != null)
            {
                Response.Redirect("default.aspx", true);
            }

            if (!this.Page.IsPostBack)
            {
                string companyName = PRINENOR.FX.Core.SystemInfo.CompanyName;
                if (!string.IsNullOrEmpty(companyName))
                {
                    if (companyName.Length > 14)
                    {
                        companyName = companyName.Substring(0, 14) + "...";
                    }
                    this.lblCompanyName.Text = companyName;
                }
            }
        }
        #endregion

        #region SendMobileVfyCode() 发送短信验证码
        /// <summary>
        /// Returns true once the SMS interface accepts the post. Each of the three stages maps its
        /// exceptions to its own message prefix, and none of them throws to the caller.
        /// </summary>
        private bool SendMobileVfyCode(out string errorInfo)
        {
            errorInfo = string.Empty;
            string mobileno = null;
            try
            {
                // The number is read from the raw form post, not from the server control.
                mobileno = Request.Form["txtMobileNo"];
                if (string.IsNullOrEmpty(mobileno))
                {
                    errorInfo = "01|请先填写手机号!";
                    return false;
                }
                if (!PRINENOR.Utils.DataValidator.IsMobile(mobileno))
                {
                    errorInfo = "01|手机号格式错误!";
                    return false;
                }
            }
            catch (System.Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            MemberBasicInfo memberInfo = null;
            try
            {
                memberInfo = PRINENOR.BizComponents.Member.API.Member.GetEntityByMobileNo(mobileno);
                // Codes are sent only to numbers that belong to a member with an ID.
                if (memberInfo == null || string.IsNullOrEmpty(memberInfo.MemberID))
                {
                    errorInfo = "01|系统中不存在该手机号.";
                    return false;
                }
            }
            catch (System.Exception ex)
            {
                errorInfo = "逻辑校验失败：" + ex.Message;
                return false;
            }

            try
            {
                //生成短信验证码，并发送手机短信
                string success = null;
                string vfycode = MobileVerificationCode.GetNewVerificationCode();
                string smsInterfaceID = this.SystemConfig.BizConfigInfo.SMS_Interface_ID;
                string vfyCodeSendPageUrl = new PRINENOR.Modules.Membershop.Core.Business.SMS.SMSInterface().GetEntity(smsInterfaceID).Interface_VerificationCodeSendPage_URL;
                string thisSitUrl = this.Request.Url.ToString().Replace(this.Request.RawUrl, "");
                vfyCodeSendPageUrl = thisSitUrl + vfyCodeSendPageUrl;
                Dictionary<string, string> urlArgs = new Dictionary<string, string>();
                // Business type "0" matches the type under which btnSubmit_Click checks the code
                // and deletes old codes.
                urlArgs.Add("biztype", "0");
                urlArgs.Add("mobileno", mobileno);
                urlArgs.Add("vfycode", vfycode);//验证码生成规则，由短信接口决定；
                // On failure, the interface's reply text, returned in success, becomes errorInfo.
                if (!PRINENOR.Modules.MobileVerify.SMS.PostToSMSInterface(vfyCodeSendPageUrl, urlArgs, out success))
                {
                    errorInfo = success;
                    return false;
                }
                return true;
            }
            catch (System.Exception ex)
            {
                errorInfo = "执行添加时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion

        #region btnSubmit_Click
        /// <summary>
        /// Handles the form post. Each rejection sets lblLoginInfo and returns, and only a full
        /// pass sets the cookie and session entry and redirects.
        /// </summary>
        public void btnSubmit_Click(object sender, EventArgs e)
        {
            if (!this.Page.IsValid)
            {
                Response.Write("数据校验未通过！");
                Response.End();
                return;
            }

            try
            {
                string txtUserID = txtMobileNo.Text.Trim();
                string txtMobileVFyCode = txtMobileVerificationCode.Text.Trim();
                // An empty number stops here. An empty code is left for the code check to reject.
                if (string.IsNullOrEmpty(txtUserID))
                {
                    this.lblLoginInfo.Text = "手机号不能为空！";
                    return;
                }

                //获取会员信息
                MemberBasicInfo memberInfo = PRINENOR.BizComponents.Member.API.Member.GetEntityByMobileNo(txtUserID);
                if (memberInfo == null || string.IsNullOrEmpty(memberInfo.MemberID))
                {
                    this.lblLoginInfo.Text = "会员信息不存在，请检查输入的手机号是否有误！";
                    return;
                }

                string errorInfo = null;
                // The code is checked for type "0" and this number. The detail in errorInfo is
                // dropped, and the user sees one generic message.
                if (!MobileVerificationCode.CheckVerificationCode("0", txtUserID, txtMobileVFyCode, out errorInfo))
                {
                    this.lblLoginInfo.Text = "短信验证码无效！";
                    return;
                }
                
                //历史遗留数据：无密码且密码为空时，登录密码采用手机号后六位进行加密得到；
                string memberPwd = "";
                if (string.IsNullOrEmpty(memberInfo.Password))
                {
                    string phoneNo = string.Empty;
                    if (txtUserID.Length > 6)
                        phoneNo = txtUserID.Remove(0, txtUserID.Length - 6);
                    memberPwd = SecurityHelper.Encrypt(phoneNo, CryptProvider.MD5);
                }
                else
                    memberPwd = memberInfo.Password;

                //冻结账号无权限登录；
                if (memberInfo.Status == ((int)MemberStatus.Freezed).ToString("d"))
                {
                    this.lblLoginInfo.Text = "会员账号已经冻结，暂时不能登录！";
                    return;
                }

                //登录成功！
                //删除之前的过期短信验证码
                try
                {
                    // Old codes for this number are deleted only after every check has passed, so
                    // a rejected attempt leaves them in place. A failure here is ignored.
                    MobileVerificationCode.DeleteOldVerificationCodes("0",txtUserID);
                }
                catch { }

                //写登录日志
                string failCode = null;
                bool success = PRINENOR.BizComponents.Member.API.Member.AddLoginLog(
                    new PRINENOR.BizComponents.Member.Entities.Models.MemberLoginLogInfo()
                    {
                        Member_Name = memberInfo.MemberName,
                        MemberID = memberInfo.MemberID,
                        Login_System = "会员中心",
                        Login_IP = Net.GetClientIP(),
                        Login_DateTime = System.DateTime.Now
                    },
                    out failCode);
                // A failed log write stops the login before the cookie or session entry is set.
                if (!success)
                {
                    this.lblLoginInfo.Text = "记录登录日志失败！";
                    return;
                }

                //修改最后登录时间
                try
                {
                    // A failure to update the last login time is ignored.
                    PRINENOR.BizComponents.Member.API.Member.UpdateLastLoginDate(memberInfo.MemberID, System.DateTime.Now);
                }
                catch { }

                //生成cookie
                string cookiesValueText = memberPwd + "|" + "www.dalrora.com";
                // The cookie value is the MD5 of the password hash, a "|" and a fixed site string.
                // The member ID is put in front below, giving the same "MemberID|hash" layout as
                // login.aspx.
                string cookieValue = SecurityHelper.Encrypt(cookiesValueText, CryptProvider.MD5);

                HttpCookie myCookies = new HttpCookie("YINGSMMS_MYCENTER");
                myCookies.Value = memberInfo.MemberID + "|" + cookieValue;
                // The expiry falls in the last representable year. HttpOnly keeps the cookie from
                // page scripts, and Secure is set only on HTTPS requests.
                myCookies.Expires = new DateTime(9999, 12, 31);
                myCookies.HttpOnly = true;
                myCookies.Secure = Request.IsSecureConnection;
                Response.Cookies.Add(myCookies);

                //存储会员登录后主信息供页面使用：
                this.Session["MEMBER_LOGININFO"] = memberInfo;
                string returnUrl = Request.QueryString["returnurl"];
                // returnurl is followed only when IsSameSiteUrl accepts it. Otherwise the member
                // lands on default.aspx.
                if (!string.IsNullOrEmpty(returnUrl) && IsSameSiteUrl(Request.Url, returnUrl))
                {
                    Response.Redirect(returnUrl, true);
                }
                else
                {
                    Response.Redirect("default.aspx", true);
                }
            }
            catch (Exception ex)
            {
                this.lblLoginInfo.Text = "出现异常：" + ex.Message;
            }
        }

        /// <summary>
        /// Resolves url against the request URL, so a relative path takes the current host and
        /// passes. An absolute URL passes only when its scheme is http or https and its host equals
        /// the request host, ignoring case; ports are not compared. "/a.aspx" is accepted,
        /// "javascript:x" fails the scheme test, and "//other.host/x" fails the host test.
        /// </summary>
        internal static bool IsSameSiteUrl(Uri requestUrl, string url)
        {
            Uri target;
            if (!Uri.TryCreate(requestUrl, url, out target))
            {
                return false;
            }
            if (target.Scheme != Uri.UriSchemeHttp && target.Scheme != Uri.UriSchemeHttps)
            {
                return false;
            }
            return string.Equals(target.Host, requestUrl.Host, StringComparison.OrdinalIgnoreCase);
        }
        #endregion
    }
}
