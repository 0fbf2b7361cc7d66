/*
 * Handles member login by mobile number, password and an image captcha, and also answers an act
 * request that returns recent notifications as rendered HTML. Page_Load either serves the
 * act=loadNotifications fragment and stops, or prepares the form. btnSubmit_Click checks the
 * captcha held in session, then the member record and password, and writes a login log. It then
 * issues the YINGSMMS_MYCENTER cookie and the MEMBER_LOGININFO session entry, which the sibling
 * login and logout pages also use. IsLocalUrl limits the redirect after login to site-relative
 * paths.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.Utils;
using PRINENOR.FX.WebBase;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.FX.Core;

namespace PRINENOR.Modules.MyCenter
{
    /// <summary>
    /// 会员登录
    /// </summary>
    public partial class login : BasePage
    {
        string vfyCode = "";

        protected void Page_Load(object sender, EventArgs e)
        {
            // A non-empty act marks a separate request that is handled here; the method returns
            // before the enabled check and before any form setup.
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                switch (act)
                {
                    case "loadNotifications":
                        int pageIndex = 1;

                        // Selects announcements with normal row state, released status,
                        // Announcement_Type 2 and a release date no earlier than one month before
                        // today, with the newest RID first. The enum values are written into the
                        // filter as their numeric strings through ToString("d").
                        System.Data.DataTable kiAnnouncementInfo = new PRINENOR.Modules.Membershop.Core.Business.CorporateAffairs.Announcement().GetTopXDataList(pageIndex, "Row_State='" + ((int)PRINENOR.Modules.Membershop.Core.Enums.Announcement.RowState.Normal).ToString("d") + "' AND Status='" + ((int)PRINENOR.Modules.Membershop.Core.Enums.Announcement.Status.Released).ToString("d") + "' AND Announcement_Type='2' AND Release_Date>='" + DateTime.Today.AddMonths(-1).ToString("yyyy-MM-dd") + "'", "RID DESC");
                        this.rpNotivications.DataSource = kiAnnouncementInfo;
                        this.rpNotivications.DataBind();

                        // The repeater is rendered to an HTML string and written as the whole
                        // response; Response.End stops the page so no page markup follows the
                        // fragment.
                        Response.Write(new PRINENOR.Utils.Control().RenderControl(this.rpNotivications));
                        Response.End();
                        break;
                    default:
                        break;
                }
                // For an unrecognised act only the rest of Page_Load is skipped, so the page still
                // renders but without the QR code, company name and placeholders.
                return;
            }
            // If reading the configuration throws, the exception is swallowed and the page loads
            // as though the member center were enabled; when it is disabled, the message is
            // written and Response.End stops the request.
            try
            {
                if(!SystemConfig.BizConfigInfo.MyCenter_Enabled)
                {
                   Response.Write("会员中心已关闭！");
                   Response.End(); 
                }
            }
            catch
            {}
            if (!Page.IsPostBack)
            {
                // The scheme-and-host prefix comes from stripping the raw path and query off the
                // full request URL, so the QR code encodes an absolute address of the mobile login
                // page.
                string rootURL = Request.Url.ToString().Replace(Request.RawUrl, "");
                string loginPageURL = rootURL + "/mycenter/mobile/login.aspx";
                imgQRCode.ImageUrl = rootURL + "/admin/QRCodeCreator.aspx?content=" + loginPageURL;

                string ourComName =string.Empty;
                ourComName = SystemInfo.CompanyName;
                if (!string.IsNullOrEmpty(ourComName))
                {
                    // Names longer than 14 characters are cut to their first 14 plus an ellipsis,
                    // so a 20-character name shows as 17 characters; an empty name leaves the
                    // label as it is.
                    if (ourComName.Length > 14)
                    {
                        ourComName = ourComName.Substring(0, 14) + "...";
                    }
                    lblCompanyName.Text = ourComName;
                }
            }
            txtMobileNo.Attributes.Add("placeholder", "请输入手机号");
            txtPassword.Attributes.Add("placeholder", "请输入密码");
        }

        public void btnSubmit_Click(object sender, EventArgs e)
        {
            // A validator failure writes a bare message and ends the response instead of showing
            // it in lblLoginInfo.
            if (!Page.IsValid)
            {
                Response.Write("数据校验未通过！");
                Response.End();
                return;
            }

            try
            {
                // 验证验证码是否正确
                string imgVerifyCodeSessionKey = "MEMBER_LOGIN_IMAGEVERIFYCODE";
                string inputedVerifyCode = txtVfyCode.Text.Trim();
                // A missing entry means no captcha is held for this session, or it was already
                // used by an earlier attempt.
                if (Session[imgVerifyCodeSessionKey] == null)
                {
                    lblLoginInfo.Text = "验证码已过期，请刷新后重试！";
                    return;
                }
                string sessionVerifyCode = Session[imgVerifyCodeSessionKey].ToString();
                // The stored code is removed before the comparison, so each captcha allows only
                // one attempt and a wrong guess needs a new image. Case is ignored because both
                // sides are lowered.
                Session.Remove(imgVerifyCodeSessionKey);
                if (inputedVerifyCode.ToLower() != sessionVerifyCode.ToLower())
                {
                    lblLoginInfo.Text = "验证码错误！";
                    return;
                }

                // 获取表单数据
                string memberID = txtMobileNo.Text.Trim();
                string passwordInputed = txtPassword.Text.Trim();
                string memberPasswordInDB="";

                // 验证登录信息是否正确
                if (string.IsNullOrEmpty(memberID))
                {
                    lblLoginInfo.Text = "手机号不能为空！";
                    return;
                }

                // A missing record and a record with an empty MemberID are both treated as an
                // unknown mobile number.
                MemberBasicInfo memberInfo = BizComponents.Member.API.Member.GetEntityByMobileNo(memberID);
                if (memberInfo == null || string.IsNullOrEmpty(memberInfo.MemberID))
                {
                    lblLoginInfo.Text = "会员信息不存在，请检查输入的手机号是否有误！";
                    return;
                }

                if (string.IsNullOrEmpty(memberInfo.MobileNo))
                {
                    lblLoginInfo.Text = "会员资料中登记的手机号为空，因此您暂时不能登录会员中心！";
                    return;
                }

                 // A member without a stored password logs in with the last six characters of the
                 // mobile number: for 12345678901, Remove(0, 5) leaves 678901.
                 if (string.IsNullOrEmpty(memberInfo.Password))
                 {
                     string defaultPwd = string.Empty;
                     if (memberID.Length > 6)
                     {
                         defaultPwd = memberID.Remove(0, memberID.Length - 6);
                     }

                     if (defaultPwd != passwordInputed)
                     {
                         lblLoginInfo.Text = "密码错误！";
                         return;
                     }
                     // In both branches memberPasswordInDB ends up in the same MD5 form as a
                     // stored password, and the cookie token below is built from it.
                     memberPasswordInDB = SecurityHelper.Encrypt(defaultPwd, CryptProvider.MD5);
                 }
                 else
                 {
                     memberPasswordInDB = SecurityHelper.Encrypt(passwordInputed, CryptProvider.MD5);

                     if (memberPasswordInDB != memberInfo.Password)
                     {
                         lblLoginInfo.Text = "密码错误！";
                         return;
                     }
                 }

                // The frozen check runs only after the password has matched, comparing Status with
                // the numeric string of MemberStatus.Freezed.
                if (memberInfo.Status == PRINENOR.BizComponents.Member.Entities.Enums.MemberStatus.Freezed.ToString("d"))
                {
                    lblLoginInfo.Text = "会员账号已经冻结，暂时不能登录！";
                    return;
                }
                
                // 记录登录日志
                MemberLoginLogInfo loginLog = new MemberLoginLogInfo();
                loginLog.MemberID = memberInfo.MemberID;
                loginLog.Member_Name = memberInfo.MemberName;
                loginLog.Login_System = "会员中心";
                loginLog.Login_IP = Net.GetClientIP();
                loginLog.Login_DateTime = DateTime.Now;

                string result = null;
                
                // A failed log write blocks the login, whereas a failed update of the last login
                // date is ignored.
                bool areOK = BizComponents.Member.API.Member.AddLoginLog(loginLog, out result);
                if (!areOK)
                {
                    lblLoginInfo.Text = "记录登录日志失败！";
                    return;
                }
                try
                {
                    BizComponents.Member.API.Member.UpdateLastLoginDate(memberInfo.MemberID, DateTime.Now);
                }
                catch 
                { }
                
                // The cookie holds the member ID and an MD5 of the password hash plus a fixed
                // suffix, joined by '|'. login_by_vfycode builds the same value, so both login
                // paths give a member the same cookie. The expiry is far in the future, and Secure
                // follows whether this request came over HTTPS.
                string temp = SecurityHelper.Encrypt(memberPasswordInDB + "|www.dalrora.com", CryptProvider.MD5);
                HttpCookie cookie = new HttpCookie("YINGSMMS_MYCENTER");
                cookie.Value = memberInfo.MemberID + "|" + temp;
                cookie.Expires = new DateTime(9999, 12, 31);
                cookie.HttpOnly = true;
                cookie.Secure = Request.IsSecureConnection;

                // 写入Cookies
                Response.Cookies.Add(cookie);

                // 将会员信息写入Session中
                Session["MEMBER_LOGININFO"] = memberInfo;

                // 跳转至会员中心主页
                string returnurl = Request.QueryString["returnurl"];
                // returnurl is followed only when IsLocalUrl accepts it; otherwise the member
                // lands on the member center home page.
                if (!String.IsNullOrEmpty(returnurl) && IsLocalUrl(returnurl))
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
                lblLoginInfo.Text = "出现异常：" + ex.Message;
            }
        }

        /// <summary>
        /// 判断地址是否为本站内的地址
        /// </summary>
        private static bool IsLocalUrl(string url)
        {
            // Accepts only paths that start with a single '/' or with '~/' and are not followed by
            // another slash or backslash. So '/mycenter/a.aspx' and '~/a.aspx' pass, while
            // '//host' and '/\host' fail. Anything else returns false, including absolute URLs
            // with a scheme and paths with no leading slash.
            if (string.IsNullOrEmpty(url))
            {
                return false;
            }
            if (url[0] == '/')
            {
                return url.Length == 1 || (url[1] != '/' && url[1] != '\\');
            }
            if (url.Length > 1 && url[0] == '~' && url[1] == '/')
            {
                return url.Length == 2 || (url[2] != '/' && url[2] != '\\');
            }
            return false;
        }
    }
}
