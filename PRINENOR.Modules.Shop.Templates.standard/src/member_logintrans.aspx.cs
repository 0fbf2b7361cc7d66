/*
 * Logs a member in from a signed link. memberid and sign come in the query string, and sign
 * decrypts with DES to the account, the DES-encrypted password and a minute-precision time joined
 * by |, the same text member_reg's Reg builds. The page checks that the account matches, the
 * member exists, the password's MD5 equals the stored one and the time is at most five minutes
 * old. It then writes the login log, clears old mobile codes, stores the member in session and
 * redirects. Every failed check calls ShowError, which ends the response.
 */
using System;
using System.Web;
using System.Web.UI;

using PRINENOR.Modules.MobileVerify;
using PRINENOR.Modules.Shop.Templates.standard.ClassLibrary;
using PRINENOR.Utils;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.BizComponents.Member.API;


namespace PRINENOR.Modules.Shop.Templates.standard
{
    /// <summary>
    /// 接受来自会员中心的加密数据，实现解码及登录功能
    /// </summary>
    public partial class member_logintrans : BasePage
    {
        #region LifeCycle

        protected void Page_Load(object sender, EventArgs e)
        {
            string memberID = Request.QueryString["memberid"];
            string sign = Request.QueryString["sign"];

            if (string.IsNullOrEmpty(memberID))
            {
                ShowError("参数[memberID]的值无效！");
            }

            if (string.IsNullOrEmpty(sign))
            {
                ShowError("参数[sign]的值无效！");
            }

            try
            {
                string signText = SecurityHelper.Decrypt(sign, CryptProvider.DES);
                // With fewer than three parts, the indexing below throws IndexOutOfRangeException,
                // which the general catch reports through ShowError.
                string[] signParts = signText.Split('|');
                string reserveMemberID = signParts[0];
                string enctyptPassword = signParts[1];
                string datetime = signParts[2];


                if (reserveMemberID != memberID)
                {
                    ShowError("签名信息无效！");
                }

                MemberBasicInfo memberInfo = PRINENOR.BizComponents.Member.API.Member.GetEntity(memberID);
                if (memberInfo == null || string.IsNullOrEmpty(memberInfo.MemberID))
                {
                    ShowError("会员信息不存在！");
                }

                string password = SecurityHelper.Decrypt(enctyptPassword, CryptProvider.DES);
                string sPassword = SecurityHelper.Encrypt(password, CryptProvider.MD5);//将密码密文与数据表中的对比。
                if (sPassword != memberInfo.Password)
                {
                    ShowError("密码错误！");
                }

                // The time is written as yyyy-MM-dd_HH:mm, so the underscore goes back to a space
                // before parsing; a time six minutes old gives TotalMinutes of 6 and is refused.
                DateTime srcDateTime = DateTime.Parse(datetime.Replace("_", " "));
                TimeSpan ts = DateTime.Now - srcDateTime;
                if (ts.TotalMinutes > 5)
                {
                    ShowError("时间戳无效！");
                }

                string errorMsg = null;

                bool succ = PRINENOR.BizComponents.Member.API.Member.AddLoginLog(
                new PRINENOR.BizComponents.Member.Entities.Models.MemberLoginLogInfo()
                {
                    Member_Name = memberInfo.MemberName,
                    MemberID = memberInfo.MemberID,
                    Login_System = "会员中心",
                    Login_IP = Net.GetClientIP(),
                    Login_DateTime = DateTime.Now
                }, out errorMsg);

                if (!succ)
                {
                    ShowError("记录登录日志失败！");
                }

                try
                {
                    PRINENOR.BizComponents.Member.API.Member.UpdateLastLoginDate(memberInfo.MemberID, DateTime.Now);
                }
                catch
                { }

                try
                {
                    // Uses the same code type "1" that registration checks codes against; a
                    // failure here doesn't stop the login.
                    PRINENOR.Modules.MobileVerify.MobileVerificationCode.DeleteOldVerificationCodes("1", memberInfo.MobileNo);
                }
                catch
                { }

                Session["MEMBER_LOGININFO"] = memberInfo;

                // Redirect with true ends the response by aborting the thread. The
                // ThreadAbortException catch below sits before catch (Exception), so that abort,
                // and the one Response.End raises inside ShowError, isn't reported as an error.
                Response.Redirect("/mycenter/default.aspx", true);
            }
            catch (System.Threading.ThreadAbortException)
            { }
            catch (Exception ex)
            {
                ShowError("发生异常了：" + ex.Message);
            }            
        }

        #endregion//LifeCycle Methods End

        /// <summary>
        /// Writes the message and a link back to the login page, then Response.End stops the
        /// request, so callers never continue past this call.
        /// </summary>
        private void ShowError(string errorMsg)
        {
            Response.Write(errorMsg);
            Response.Write("<br />");
            Response.Write("<hr />");
            Response.Write("<a href='/mycenter/login.aspx'>返回登录页</a>");
            Response.End();
        }
    }
}
