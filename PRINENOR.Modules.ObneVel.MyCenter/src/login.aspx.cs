/*
 * Code-behind for the member self-service login page. Page_Load refuses service unless the
 * MYCENTER_ENABLED setting is "1", and on first load it shows a QR code for the mobile login page
 * and a shortened company name. btnSubmit_Click finds the member by mobile number and checks the
 * password. It then stores the member in Session["MemberInfo"] and redirects to the desktop or
 * mobile start page, depending on which path served the login.
 */
namespace PRINENOR.Modules.ObneVel.MyCenter
{
    using System;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using System.Web.UI.HtmlControls;
    using PRINENOR.Modules.ObneVel.Core;
    using PRINENOR.Modules.ObneVel.Core.Business.Basic;
    using PRINENOR.Modules.ObneVel.Core.Config;

    using PRINENOR.Utils;
    using PRINENOR.FX.WebBase;
    using PRINENOR.FX.Core;
    using SystemConfig = PRINENOR.FX.Core.Config.SystemConfig;

    public partial class login : BasePage
    {
        private string vfyCode = "";

        protected void Page_Load(object sender, System.EventArgs e)
        {
            try
            {
                // A failed config read is swallowed and the page stays open. Response.End inside
                // the try raises ThreadAbortException, which the runtime re-raises after the empty
                // catch, so the closed message still ends the response.
                String val = SystemConfig.BizConfig.GetConfigItemValueFromDB("MYCENTER_ENABLED");
                if (val != "1")
                {
                    Response.Write("会员自助平台已关闭！");
                    Response.End();
                    return;
                }
            }
            catch { }

            if (!Page.IsPostBack)
            {
                string uriBase = Request.Url.GetLeftPart(UriPartial.Authority);
                string url = uriBase + "/modules/mycentermobile/login.aspx";
                imgQRCode.ImageUrl = uriBase + "/admin/QRCodeCreator.aspx?content=" + url;

                string companyName = SystemInfo.CompanyName;
                if (!string.IsNullOrEmpty(companyName))
                {
                    // Names over 14 characters are cut to 14 and followed by "..."; for example, a
                    // 20-character name shows 14 characters plus the dots.
                    if (companyName.Length > 14)
                    {
                        companyName = companyName.Substring(0, 14) + "...";
                    }
                    lblCompanyName.Text = companyName;
                }
            }
        }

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
                string userID = txtMobileNo.Text.Trim();
                string pwd = txtPassword.Text.Trim();

                PRINENOR.Modules.ObneVel.Core.Business.Member bllMember = new PRINENOR.Modules.ObneVel.Core.Business.Member();
                PRINENOR.Modules.ObneVel.Core.Model.MemberBasicInfo myMemberInfo = bllMember.GetEntityByMobileNo(userID);
                if (myMemberInfo == null || string.IsNullOrEmpty(myMemberInfo.MemberID))
                {
                    lblLoginInfo.Text = "会员信息不存在，请检查输入的手机号是否有误！";
                    return;
                }

                if (string.IsNullOrEmpty(myMemberInfo.MobileNo))
                {
                    lblLoginInfo.Text = "会员资料中登记的手机号为空，因此您暂时不能登录会员自助平台！";
                    return;
                }

                // With no stored password, the expected password is the last six characters of the
                // entered mobile number; for example, 13800138000 gives 138000. A number of six or
                // fewer characters leaves that value empty.
                if (string.IsNullOrEmpty(myMemberInfo.Password))
                {
                    string strDefault = string.Empty;
                    if (userID.Length > 6)
                    {
                        strDefault = userID.Remove(0, userID.Length - 6);
                    }
                    if (strDefault != pwd)
                    {
                        lblLoginInfo.Text = "密码错误！";
                        return;
                    }
                }
                else
                {
                    // The stored password is compared as an exact string with SecurityHelper's MD5
                    // output, so the stored form must match that output's format.
                    string encryptPWD = SecurityHelper.Encrypt(pwd, CryptProvider.MD5);
                    if (encryptPWD != myMemberInfo.Password)
                    {
                        lblLoginInfo.Text = "密码错误！";
                        return;
                    }
                }

                Session["MemberInfo"] = myMemberInfo;

                // 手机版登录页（/modules/mycentermobile/login.aspx，即本页）登录后进入手机版的账户信息页
                if (Request.Path.ToLower().StartsWith("/modules/mycentermobile/"))
                    Response.Redirect("/modules/mycentermobile/mainbiz/config.aspx", true);
                else
                    Response.Redirect("/modules/mycenter/default.aspx", true);
            }
            catch (Exception Exp)
            {
                lblLoginInfo.Text = "出现异常：" + Exp.Message;
            }

        }
    }
}
