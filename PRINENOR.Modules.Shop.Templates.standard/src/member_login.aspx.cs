/*
 * Handles the shop login form. It looks a member up by mobile number, checks the password, refuses
 * frozen members, writes a login log, then sets a cookie and a session entry and redirects. A
 * returnurl is followed only when IsLocalUrl accepts it; otherwise the shop root is used. Each
 * failure puts a message in lblLoginInfo and stops.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;

using PRINENOR.BizComponents.Member.API;
using PRINENOR.BizComponents.Member.Entities.Enums;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.Modules.Shop.Core;
using PRINENOR.Modules.Shop.Core.Config;
using PRINENOR.Modules.Shop.Templates.standard.ClassLibrary;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Shop.Templates.standard
{
    /// <summary>
    /// 描 述：商城客户端的登录页面
    /// </summary>
    public partial class member_login : BasePage
    {
        #region LifeCycle

        protected void Page_Load(object sender, EventArgs e)
        {
            

        }

        #endregion //LifeCycle End

        public void btnSubmit_Click(object sender, EventArgs e)
        {
            // When validation fails, the response ends with a plain message instead of showing the
            // form again.
            if (!Page.IsValid)
            {
                this.Response.Write("数据校验未通过！");
                this.Response.End();
                return;
            }

            try
            {
                // Both inputs are trimmed, so leading or trailing spaces are never part of the
                // password check.
                string mobileNO = txtMobileNo.Text.Trim();
                string password = txtPassword.Text.Trim();

                MemberBasicInfo memberInfo = PRINENOR.BizComponents.Member.API.Member.GetEntityByMobileNo(mobileNO);

                if (memberInfo == null || string.IsNullOrEmpty(memberInfo.MemberID))
                {
                    lblLoginInfo.Text = "会员信息不存在，请检查输入的手机号是否有误！";
                    return;
                }

                if (string.IsNullOrEmpty(memberInfo.MobileNo))
                {
                    lblLoginInfo.Text = "会员资料中登记的手机号为空，因此您暂时不能登录！";
                    return;
                }

                if (string.IsNullOrEmpty(memberInfo.Password))
                {
                    string sPassword = string.Empty;
                    // With no stored password, the expected password is the last six characters of
                    // the typed mobile number: 12345678901 loses its first five characters and
                    // leaves 678901.
                    if (mobileNO.Length > 6)
                    {
                        sPassword = mobileNO.Remove(0, (mobileNO.Length - 6));
                    }
                    if (sPassword != password)
                    {
                        lblLoginInfo.Text = "密码错误！";
                        return;
                    }
                }
                else
                {
                    // Compares the stored value with SecurityHelper's MD5 of the typed password,
                    // so the stored value must have been written by the same call, as member_reg
                    // does.
                    string encriptPassword = SecurityHelper.Encrypt(password, CryptProvider.MD5);
                    if (encriptPassword != memberInfo.Password)
                    {
                        lblLoginInfo.Text = "密码错误！";
                        return;
                    }
                }

                // The freeze check comes after the password check, so a wrong password on a frozen
                // account still reports a password error.
                if (memberInfo.Status == MemberStatus.Freezed.ToString("d"))
                {
                    lblLoginInfo.Text = "会员已挂失，暂时不能登录！";
                    return;
                }
                
                string errorMsg = null;
                // A failed login log stops the login; the last-login update that follows is
                // best-effort, and its errors are dropped.
                bool succ = PRINENOR.BizComponents.Member.API.Member.AddLoginLog(
                    new MemberLoginLogInfo() { Member_Name = memberInfo.MemberName, MemberID = memberInfo.MemberID, 
                    Login_System = "会员中心", Login_IP = Net.GetClientIP(), Login_DateTime = DateTime.Now }, out errorMsg);
                if (!succ)
                {
                    lblLoginInfo.Text = "记录登录日志失败！";
                    return;
                }

                try
                {
                    PRINENOR.BizComponents.Member.API.Member.UpdateLastLoginDate(memberInfo.MemberID, DateTime.Now);
                }
                catch
                { }

                // 会员中心与支付插件的页面（005 的 BasePage）凭 Cookie 识别会员，与 027、028 的登录页写法相同
                HttpCookie cookie = new HttpCookie("YINGSMMS_MYCENTER");
                cookie.Value = memberInfo.MemberID + "|" + SecurityHelper.Encrypt(SecurityHelper.Encrypt(password, CryptProvider.MD5) + "|www.dalrora.com", CryptProvider.MD5);
                cookie.Expires = new DateTime(9999, 12, 31);
                Response.Cookies.Add(cookie);
                // The session holds the whole member entity, under the same key that
                // member_logintrans sets.
                Session["MEMBER_LOGININFO"] = memberInfo;
                string returnurl = Request.QueryString["returnurl"];
                // returnurl is followed only when it is present and IsLocalUrl accepts it; with
                // true as Redirect's second argument, the response ends there.
                if (!string.IsNullOrEmpty(returnurl) && IsLocalUrl(returnurl))
                {
                    Response.Redirect(returnurl, true);
                }
                else
                {
                    Response.Redirect(ShopRoot + "/", true);
                }
            }
            catch (Exception ex)
            {
                lblLoginInfo.Text = "出现异常：" + ex.Message;
            }
        }

        private static bool IsLocalUrl(string url)
        {
            Uri uri;
            if (!Uri.TryCreate(url, UriKind.Relative, out uri))
            {
                return false;
            }
            string path = url.Trim();
            if (path.StartsWith("~"))
            {
                path = path.Substring(1);
            }
            return !path.StartsWith("//") && !path.StartsWith("/\\") && !path.StartsWith("\\");
        }

    }
}
