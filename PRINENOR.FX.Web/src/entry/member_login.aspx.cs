/*
 * Code-behind for the member self-service login page. Page_Load ends the response when
 * MYCENTER_ENABLED is not "1". btnSubmit_Click finds the member by mobile number, checks the name
 * and password, stores the member entity in session and redirects to the member center.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Dalrora.UPMS.API;
using PRINENOR.FX.WebBase;
using PRINENOR.FX.Log;
using PRINENOR.FX.Log.Model;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core;
using PRINENOR.Modules.ObneVel.Core.Business;
using PRINENOR.Modules.ObneVel.Core.Business.Basic;
using static PRINENOR.Modules.ObneVel.Core.Config.SystemConfig;

using PRINENOR.Modules.ObneVel.Core.Model;
using PRINENOR.Modules.ObneVel.Core.Model.Basic;
using SystemInfo = PRINENOR.FX.Core.SystemInfo;

namespace PRINENOR.FX.Web.entry
{
    public partial class member_login : BasePage  
    {
        private string vfyCode = "";

        protected void Page_Load(object sender, EventArgs e)
        {
            //会员中心是否开启
            try
            {
                string isEnabled;
                isEnabled = BizConfig.GetConfigItemValueFromDB("MYCENTER_ENABLED");

                // If reading the setting throws, the empty catch swallows it and the page loads as
                // if the platform were enabled.
                if (isEnabled != "1")
                {
                    Response.Write("会员自助平台已关闭！");
                    Response.End();
                    return;
                }
            }
            catch
            { }

            // 显示公司名称
            if (!Page.IsPostBack)
            {
                string companyNameStr = SystemInfo.CompanyName;
                if (!String.IsNullOrEmpty(companyNameStr))
                {
                    if (companyNameStr.Length > 14)
                    {
                        companyNameStr = companyNameStr.Substring(0, 14) + "...";
                    }
                    lblCompanyName.Text = companyNameStr;
                }
            }
        }

        // 登录按钮
        public void btnSubmit_Click(object sender, EventArgs e)
        {
            if (this.Page.IsValid)
            {
            }
            else
            {
                Response.Write("数据校验未通过！");
                Response.End();
                return;
            }
            
            try
            {
                string mobileNo = txtMobileNo.Text.Trim();
                string memberName = txtMemberName.Text.Trim();
                string password = txtPassword.Text.Trim();

                Member memberBiz = new Member();

                // 根据手机号获取会员信息
                MemberBasicInfo memberInfo = memberBiz.GetEntityByMobileNo(mobileNo);

                // All three failures use the same message, so the reply does not reveal whether
                // the number, name or password was wrong.
                if (memberInfo == null || string.IsNullOrEmpty(memberInfo.MemberID))
                {
                    lblLoginInfo.Text = "手机号、姓名或密码错误！";
                    return;
                }

                // The trimmed input must equal the stored name exactly, including letter case.
                if (memberInfo.MemberName != memberName)
                {
                    lblLoginInfo.Text = "手机号、姓名或密码错误！";
                    return;
                }

                // 会员密码：未设置时为手机号的后六位（同会员自助平台的登录）
                string defaultPassword = mobileNo.Length > 6 ? mobileNo.Remove(0, mobileNo.Length - 6) : string.Empty;
                // With a stored password, the typed password is hashed with SecurityHelper.Encrypt
                // using MD5 and compared to the stored value as a string.
                if (string.IsNullOrEmpty(memberInfo.Password) ? defaultPassword != password : SecurityHelper.Encrypt(password, CryptProvider.MD5) != memberInfo.Password)
                {
                    lblLoginInfo.Text = "手机号、姓名或密码错误！";
                    return;
                }

                // The member entity is kept under the MemberInfo session key, and the redirect
                // with endResponse true ends this request.
                Session["MemberInfo"] = memberInfo;

                Response.Redirect("/modules/mycenter/default.aspx", true);
            }
            catch (Exception ex)
            {
                lblLoginInfo.Text = "出现异常：" + ex.Message;
            }
        }
    }
}
