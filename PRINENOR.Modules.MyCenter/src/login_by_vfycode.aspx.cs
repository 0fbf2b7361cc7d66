/*
 * Logs a member in by mobile number and an SMS verification code instead of a password, and serves
 * two act requests: rendering recent notifications and sending a code by SMS. SendMobileVfyCode
 * checks the posted number, confirms that a member owns it, and posts a new code to the configured
 * SMS interface. btnSubmit_Click later checks that code under the same business type. It then
 * writes the login log, the YINGSMMS_MYCENTER cookie and the MEMBER_LOGININFO session entry in the
 * same form as the password login page. IsLocalUrl limits the redirect to relative addresses.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.Security;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using PRINENOR.FX.Core;
using PRINENOR.FX.WebBase;
using PRINENOR.Utils;
using PRINENOR.BizComponents.Member.API;
using Member = PRINENOR.BizComponents.Member.API.Member;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.BizComponents.Member.Entities.Enums;
using static PRINENOR.Modules.Membershop.Core.Enums.Announcement;
using PRINENOR.Modules.Membershop.Core.Business.CorporateAffairs;
using PRINENOR.Modules.Membershop.Core.Business.SMS;
using PRINENOR.Modules.Membershop.Core.Models.SMS;
using PRINENOR.Modules.MobileVerify;

namespace PRINENOR.Modules.MyCenter
{
    public class login_by_vfycode : BasePage
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected Label lblCompanyName;

        protected TextBox txtMobileNo;
        protected RequiredFieldValidator rfvUserID;
        protected RequiredFieldValidator rfvVfyCode;
        protected TextBox txtMobileVerificationCode;
        protected Button btnSubmit;
        protected Label lblLoginInfo;
        protected System.Web.UI.WebControls.ValidationSummary ValidationSummary1;
        protected System.Web.UI.WebControls.Image imgQRCode;

        /// <summary>
        /// Used only to render the notification fragment for act=loadNotifications.
        /// </summary>
        protected System.Web.UI.WebControls.Repeater rpNotivications;

        protected void Page_Load(object sender, EventArgs e)
        {
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                // result and errorInfo make up the reply: 'ok' when an action succeeded, otherwise
                // its error text, or a message naming the unknown act when no case set one.
                bool result = false;
                string errorInfo = null;
                switch (act)
                {
                    // Same query and filter as the password login page; Response.End stops the
                    // request before result is examined.
                    case "loadNotifications":
                        var topX = 1;
                        var announcement = new PRINENOR.Modules.Membershop.Core.Business.CorporateAffairs.Announcement();
                        var dt = announcement.GetTopXDataList(topX, "Row_State='" + RowState.Normal.ToString("d") + "' AND Status='" + Status.Released.ToString("d") + "' AND Announcement_Type='2' AND Release_Date>='" + DateTime.Today.AddMonths(-1).ToString("yyyy-MM-dd") + "'", "RID DESC");
                        this.rpNotivications.DataSource = dt;
                        this.rpNotivications.DataBind();
                        this.Response.Write(new PRINENOR.Utils.Control().RenderControl(this.rpNotivications));
                        Response.End();
                        break;
                    // The caller receives either 'ok' or an error string; input and lookup errors
                    // start with '01|', while exception messages carry no such prefix.
                    case "sendMobileVfyCode":
                        result = SendMobileVfyCode(out errorInfo);
                        break;
                }
                if (result)
                {
                    Response.Write("ok");
                    Response.End();
                }
                else
                {
                    if (string.IsNullOrEmpty(errorInfo))
                    {
                        errorInfo = "未知的参数值：act=" + act;
                    }
                    Response.Write(errorInfo);
                    Response.End();
                }
                return;
            }

            // A configuration read that throws is swallowed, so the page then behaves as if the
            // member center were enabled.
            try
            {
                //是否启用会员中心
                if (!SystemConfig.BizConfigInfo.MyCenter_Enabled)
                {
                    this.Response.Write("会员中心已关闭！");
                    this.Response.End();
                }
            }
            catch
            {
            }

            if (!Page.IsPostBack)
            {
                #region//加载二维码      
                // The scheme and host are found by removing the raw path and query from the full
                // URL; the QR code points at the mobile login page.
                string root = Request.Url.ToString().Replace(Request.RawUrl, "");
                string url = root + "/mycenter/mobile/login.aspx";
                this.imgQRCode.ImageUrl = root + "/admin/QRCodeCreator.aspx?content=" + url;
                #endregion

                #region//公共数据
                string companyName = SystemInfo.CompanyName;
                if (!string.IsNullOrEmpty(companyName))
                {
                    // A name of more than 14 characters is cut to 14 characters plus '...'.
                    if (companyName.Length > 14)
                    {
                        companyName = companyName.Substring(0, 14) + "...";
                    }
                    this.lblCompanyName.Text = companyName;
                }
                #endregion
            }
            // Both placeholders are set on every request, postbacks included.
            txtMobileNo.Attributes.Add("placeholder", "请输入手机号");
            txtMobileVerificationCode.Attributes.Add("placeholder", "请输入短信验证码");
        }

        private bool SendMobileVfyCode(out string errorInfo)
        {
            errorInfo = string.Empty;
            string mobileNo = null;
            try
            {
                // Reads the raw posted field named txtMobileNo, so the caller must send the number
                // under exactly that name.
                mobileNo = Request.Form["txtMobileNo"];
                if (string.IsNullOrEmpty(mobileNo))
                {
                    errorInfo = "01|请先填写手机号!";
                    return false;
                }
                // Each stage has its own try block, so the error text shows which stage failed:
                // input checks, member lookup or sending.
                if (!DataValidator.IsMobile(mobileNo))
                {
                    errorInfo = "01|手机号格式错误!";
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            MemberBasicInfo memberInfo;
            try
            {
                // Codes are sent only to numbers that belong to an existing member with a
                // non-empty MemberID.
                memberInfo = Member.GetEntityByMobileNo(mobileNo);
                if (memberInfo == null || string.IsNullOrEmpty(memberInfo.MemberID))
                {
                    errorInfo = "01|系统中不存在该手机号.";
                    return false;
                }

            }
            catch (Exception ex)
            {
                errorInfo = "逻辑校验失败：" + ex.Message;
                return false;
            }

            try
            {

                string promptInfo = null;
                // Every send generates a fresh code.
                string vfyCode = MobileVerificationCode.GetNewVerificationCode();

                // The SMS interface is looked up by the configured ID. Its send-page URL is
                // treated as site-relative and is appended to the current scheme and host before
                // posting.
                string ifcID = SystemConfig.BizConfigInfo.SMS_Interface_ID;
                string url = new PRINENOR.Modules.Membershop.Core.Business.SMS.SMSInterface().GetEntity(ifcID).Interface_VerificationCodeSendPage_URL;
                string root = Request.Url.ToString().Replace(Request.RawUrl, "");
                url = root + url;

                Dictionary<string, string> paramList = new Dictionary<string, string>();
                // biztype '0' matches the business type that btnSubmit_Click passes to
                // CheckVerificationCode and DeleteOldVerificationCodes.
                paramList.Add("biztype", "0");//业务类型：验证码
                paramList.Add("mobileno", mobileNo);
                paramList.Add("vfycode", vfyCode);

                // On failure the interface's prompt text becomes the reply sent back to the
                // caller.
                if (!PRINENOR.Modules.MobileVerify.SMS.PostToSMSInterface(url, paramList, out promptInfo))
                {
                    errorInfo = promptInfo;
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "执行添加时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 用户登录
        /// </summary>
        public void btnSubmit_Click(object sender, EventArgs e)
        {
            // A validator failure ends the response with a bare message instead of filling
            // lblLoginInfo.
            if (!Page.IsValid)
            {
                Response.Write("数据校验未通过！");
                Response.End();
                return;
            }

            try
            {
               
                string userID = txtMobileNo.Text.Trim();
                string vfyCode = txtMobileVerificationCode.Text.Trim();

                if (string.IsNullOrEmpty(userID))
                {
                    this.lblLoginInfo.Text = "手机号不能为空！";
                    return;
                }
                //用户验证
                MemberBasicInfo memberInfo = Member.GetEntityByMobileNo(userID);

                if (memberInfo == null || string.IsNullOrEmpty(memberInfo.MemberID))
                {
                    this.lblLoginInfo.Text = "会员信息不存在，请检查输入的手机号是否有误！";
                    return;
                }
                string errorInfo = null;
                // The code is checked against business type '0' and the entered number. The
                // detailed errorInfo is not shown; the user sees only a generic message.
                if (!MobileVerificationCode.CheckVerificationCode("0", userID, vfyCode,out errorInfo))
                {
                    this.lblLoginInfo.Text = "短信验证码无效！";
                    return;
                }

                // Rebuilds the password value the password login page would hold: the stored MD5
                // value when there is one, otherwise the MD5 of the number's last six characters
                // (12345678901 gives the MD5 of 678901). This keeps the cookie token the same on
                // both login pages.
                string password = memberInfo.Password;
                //无密码时，登录密码采用手机号后六位进行加密得到（同密码登录）
                if (string.IsNullOrEmpty(password))
                    password = SecurityHelper.Encrypt(userID.Length > 6 ? userID.Remove(0, userID.Length - 6) : string.Empty, CryptProvider.MD5);

                // Frozen accounts are turned away here, after the SMS code has been accepted.
                if (memberInfo.Status == MemberStatus.Freezed.ToString("d"))
                {
                    this.lblLoginInfo.Text = "会员账号已经冻结，暂时不能登录！";
                    return;
                }
                // Once every check has passed, earlier codes for this number under business type
                // '0' are deleted; a failure here is ignored and does not block the login.
                try
                {
                    //删除相关手机的旧验证码
                    MobileVerificationCode.DeleteOldVerificationCodes("0", userID);
                }
                catch { }
                string promptInfo = null;

                //记录登录日志
                MemberLoginLogInfo info = new MemberLoginLogInfo();
                info.Member_Name = memberInfo.MemberName;
                info.MemberID = memberInfo.MemberID;
                info.Login_System = "会员中心";
                info.Login_IP = Net.GetClientIP();
                info.Login_DateTime = DateTime.Now;

                // A failed log write stops the login; a failed update of the last login date below
                // is ignored.
                bool ret = Member.AddLoginLog(info, out promptInfo);
                if (!ret)
                {
                    this.lblLoginInfo.Text = "记录登录日志失败！";
                    return;
                }

                //更新最后登录时间
                try
                {
                    Member.UpdateLastLoginDate(memberInfo.MemberID, DateTime.Now);
                }
                catch { }

                // Same token as the password page: the MD5 of the password hash plus a fixed
                // suffix, joined to the member ID with '|'. The expiry is far in the future, and
                // Secure follows the connection.
                password = SecurityHelper.Encrypt(password + "|www.dalrora.com", CryptProvider.MD5);
                HttpCookie cookie = new HttpCookie("YINGSMMS_MYCENTER");
                cookie.Value = memberInfo.MemberID + "|" + password;
                cookie.Expires = new DateTime(9999, 12, 31);
                cookie.HttpOnly = true;
                cookie.Secure = Request.IsSecureConnection;
                Response.Cookies.Add(cookie);

                Session["MEMBER_LOGININFO"] = memberInfo;

                string returnurl = Request.QueryString["returnurl"];
                // This IsLocalUrl rejects null and empty values itself, so no separate emptiness
                // check comes before it.
                if (IsLocalUrl(returnurl))
                {
                    Response.Redirect(returnurl, true);
                }
                else
                {
                    Response.Redirect("/mycenter/default.aspx", true);
                }
            }
            catch (Exception ex)
            {
                this.lblLoginInfo.Text = "出现异常：" + ex.Message;
            }
        }

        /// <summary>
        /// 判断跳转地址是否为本站内的相对地址
        /// </summary>
        private static bool IsLocalUrl(string url)
        {
            // Rejects empty input, any character below 0x20, DEL, and a leading '//', '/\' or '\'.
            // What remains must parse as a relative URI, so 'http:' addresses return false. Unlike
            // the check on the password page, this one also accepts paths without a leading slash,
            // such as 'default.aspx'.
            if (string.IsNullOrEmpty(url))
                return false;
            foreach (char c in url)
            {
                if (c < 0x20 || c == 0x7f)
                    return false;
            }
            if (url.StartsWith("//") || url.StartsWith("/\\") || url.StartsWith("\\"))
                return false;
            Uri uri;
            return Uri.TryCreate(url, UriKind.Relative, out uri);
        }
    }
}
