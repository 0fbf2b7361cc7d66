/*
 * Signs a member into the mobile member centre with an account and password. Page_Load stops when
 * the centre is disabled and sends members already in the session to default.aspx. It also shows
 * the company name, shortened if long. btnSubmit_Click checks the image code held in the session
 * and finds the member by mobile or card number. It then checks the password, rejects frozen
 * members and logs the login. Finally it writes a long-lived cookie and the session entry, with
 * the same cookie layout that login_by_vfycode writes and logout clears.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.BizComponents.Member.Entities.Enums;
using PRINENOR.Utils;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.Modules.MyCenterMobile.WebBase;

namespace PRINENOR.Modules.MyCenterMobile
{
    public partial class login : PRINENOR.Modules.MyCenterMobile.WebBase.BasePage
    {

        protected void Page_Load(object sender, EventArgs e)
        {

            // Any failure while reading the configuration is swallowed, so the page then stays
            // open.
            try
            {
                if (!SystemConfig.BizConfigInfo.MyCenter_Enabled)
                {
                    Response.Write("会员中心已关闭！");
                    Response.End();
                }
            }
            catch
            {

            }
            // A member already held in the session skips the form.
            if (Session["MEMBER_LOGININFO"] != null)
            {
                Response.Redirect("default.aspx", true);
            }
            if (!Page.IsPostBack)
            {
                string companyName = PRINENOR.FX.Core.SystemInfo.CompanyName;
                if (!string.IsNullOrEmpty(companyName))
                {
                    // Names longer than 14 characters are cut to 14 and given "...". A
                    // 20-character name shows its first 14 characters plus the dots.
                    if (companyName.Length > 14)
                    {
                        companyName = companyName.Substring(0, 14) + "...";
                    }
                    this.lblCompanyName.Text = companyName;
                }
            }

        }

        /// <summary>
        /// 登录按钮点击事件
        /// </summary>
        public void btnSubmit_Click(object sender, EventArgs e)
        {
            if (!Page.IsValid)
            {
                Response.Write("数据校验未通过！");
                Response.End();
                return;
            }

            try
            {
                string imageVerifyKey = "MEMBER_LOGIN_IMAGEVERIFYCODE";
               
                string inputedImageVerifyCode = this.txtVfyCode.Text.Trim();
                // A missing session code means no code was issued or it has expired.
                if (Session[imageVerifyKey] == null)
                {
                    lblLoginInfo.Text = "验证码已过期，请刷新后重试！";
                    return;
                }

                string sessionVerifyCode = Session[imageVerifyKey].ToString();
                // The code is removed after one read, so each image allows a single attempt, right
                // or wrong, and a retry needs a new image.
                Session.Remove(imageVerifyKey);
                // The comparison ignores case.
                if (inputedImageVerifyCode.ToLower() != sessionVerifyCode.ToLower())
                {
                    lblLoginInfo.Text = "验证码错误！";
                    return;
                }

                string mobileNo = this.txtMobileNo.Text.Trim();
                string password = this.txtPassword.Text.Trim();

                MemberBasicInfo memberInfo = null;

                //检查是手机号还是卡号登录 优先匹配手机号
                if (DataValidator.IsMobile(mobileNo))//手机登录方式
                {
                    memberInfo = PRINENOR.BizComponents.Member.API.Member.GetEntityByMobileNo(mobileNo);
                }
                else//实体卡号登录
                {
                    memberInfo = PRINENOR.BizComponents.Member.API.Member.GetEntity(mobileNo);
                }
                // Login requires a mobile number on record. The cookie value built below also
                // depends on it when no password is stored.
                if (string.IsNullOrEmpty(memberInfo.MobileNo))
                {
                    lblLoginInfo.Text = "会员资料中登记的手机号为空，因此您暂时不能登录会员中心！";
                    return;
                }

                #region 验证密码
                if (string.IsNullOrEmpty(memberInfo.Password))
                {
                    //如果不存在密码，则用登录账号后六位作为密码
                    string memberSysNo = string.Empty;
                    // The entered account's last six characters are the expected password. An
                    // 11-digit number ending in 345678 expects "345678". An input of six
                    // characters or fewer leaves memberSysNo empty, so only an empty password
                    // matches.
                    if (mobileNo.Length > 6)
                    {
                        memberSysNo = mobileNo.Remove(0, mobileNo.Length - 6);
                    }
                    if (memberSysNo != password)
                    {
                        lblLoginInfo.Text = "密码错误！";
                        return;
                    }

                }
                else
                {
                    // Stored passwords are MD5 results from SecurityHelper, so the entered text is
                    // hashed the same way and compared as a string.
                    string pwEncrypt = PRINENOR.Utils.SecurityHelper.Encrypt(password, CryptProvider.MD5);

                    if (pwEncrypt != memberInfo.Password)
                    {
                        lblLoginInfo.Text = "密码错误！";
                        return;
                    }
                }
                #endregion
                // The frozen status is compared as its integer written as a string.
                if (memberInfo.Status == ((int)MemberStatus.Freezed).ToString())
                {
                    lblLoginInfo.Text = "会员已挂失，暂时不能登录！";
                    return;
                }

                string resultInfo = null;

                // A failed log write stops the login before any cookie or session entry is set.
                if (!PRINENOR.BizComponents.Member.API.Member.AddLoginLog(new PRINENOR.BizComponents.Member.Entities.Models.MemberLoginLogInfo()
                {
                    Member_Name = memberInfo.MemberName,
                    MemberID = memberInfo.MemberID,
                    Login_System = "会员中心",
                    Login_IP = PRINENOR.Utils.Net.GetClientIP(),
                    Login_DateTime = DateTime.Now
                }, out resultInfo))
                {
                    lblLoginInfo.Text = "记录登录日志失败！";
                    return;
                }

                //成功后更新会员最后登录时间
                try
                {
                    // A failure to update the last login time is ignored and the login goes on.
                    PRINENOR.BizComponents.Member.API.Member.UpdateLastLoginDate(memberInfo.MemberID, DateTime.Now);
                }
                catch
                { 
                }
                // 会员中心（005 的 BasePage，支付插件的页面）凭 Cookie 识别会员，与桌面版登录页写法相同
                string pwdInDB = string.IsNullOrEmpty(memberInfo.Password) ? SecurityHelper.Encrypt(memberInfo.MobileNo.Remove(0, Math.Max(0, memberInfo.MobileNo.Length - 6)), CryptProvider.MD5) : memberInfo.Password;
                HttpCookie cookie = new HttpCookie("YINGSMMS_MYCENTER");
                // The cookie holds "MemberID|" followed by the MD5 of the stored password hash, a
                // "|" and a fixed site string. Without a stored password, the hash of the mobile
                // number's last six characters is used, and Math.Max makes Remove keep the whole
                // number when it is six characters or fewer.
                cookie.Value = memberInfo.MemberID + "|" + SecurityHelper.Encrypt(pwdInDB + "|www.dalrora.com", CryptProvider.MD5);
                // The expiry falls in the last representable year. HttpOnly keeps the cookie from
                // page scripts, and Secure is set only when the request came over HTTPS.
                cookie.Expires = new DateTime(9999, 12, 31);
                cookie.HttpOnly = true;
                cookie.Secure = Request.IsSecureConnection;
                Response.Cookies.Add(cookie);
                Session["MEMBER_LOGININFO"] = memberInfo;

                string retUrl = Request.QueryString["returnurl"];
                // returnurl is followed only when IsSameSiteUrl accepts it. Otherwise the member
                // lands on default.aspx.
                if (!string.IsNullOrEmpty(retUrl) && login_by_vfycode.IsSameSiteUrl(Request.Url, retUrl))
                {
                    Response.Redirect(retUrl, true);
                }
                else
                {
                    Response.Redirect("default.aspx", true);
                }
            }
            catch (Exception ex)
            {
                // Exception messages are shown in the label. Redirect(…, true) ends the request
                // with a ThreadAbortException that this block also sees, and the runtime rethrows
                // it.
                lblLoginInfo.Text = "出现异常：" + ex.Message;
            }
        }
    }
}
