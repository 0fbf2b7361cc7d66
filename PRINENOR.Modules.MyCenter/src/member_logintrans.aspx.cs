/*
 * Completes a member sign-in from a signed link. It reads memberid, sign and timestamp from the
 * query string, recomputes the sign from the member's stored Password, and rejects the link if the
 * sign differs or is more than five minutes old. On success it writes a login-log row, updates the
 * last-login time and clears old registration codes. It then sets a persistent member-center
 * cookie and a session entry, and redirects to the mobile or desktop center. Every failed check
 * goes through ShowError, which ends the response, so no code after a failed check runs.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;

namespace PRINENOR.Modules.MyCenter
{
    public class member_logintrans : PRINENOR.FX.WebBase.BasePage
    {
        /// <summary>
        /// This is a field rather than a local because ShowError also reads it to pick the mobile
        /// or desktop login link. It is assigned before any check can fail.
        /// </summary>
        private string device;

        protected void Page_Load(object sender, EventArgs e)
        {
            //获取输入参数
            string memberID = this.Request.QueryString["memberid"];
            string sign = this.Request.QueryString["sign"];
            string timestamp = this.Request.QueryString["timestamp"];
            device = this.Request.QueryString["device"];

            // These checks sit outside the try block. ShowError ends the response here, so a
            // missing parameter stops the request before the member lookup.
            if (string.IsNullOrEmpty(memberID))
            {
                ShowError("参数[memberID]的值无效！");
            }
            if (string.IsNullOrEmpty(sign))
            {
                ShowError("参数[sign]的值无效！");
            }
            if (string.IsNullOrEmpty(timestamp))
            {
                ShowError("参数[timestamp]的值无效！");
            }

            //获取会员信息
            try
            {
                PRINENOR.BizComponents.Member.Entities.Models.MemberBasicInfo memberInfo = PRINENOR.BizComponents.Member.API.Member.GetEntity(memberID);
                // ShowError ends the response, so the Password read below is never reached with a
                // null memberInfo.
                if (memberInfo == null || string.IsNullOrEmpty(memberInfo.MemberID))
                {
                    ShowError("会员信息不存在！");
                }

                //验证交易标识
                string signContent = memberID + "|" + memberInfo.Password + "|" + timestamp;
                // The sign is recomputed as DESPlus over memberID|stored Password|timestamp and
                // compared as an exact, case-sensitive string. member_reg's Reg builds its sign in
                // this same layout.
                string checkSign = Utils.SecurityHelper.Encrypt(signContent, Utils.CryptProvider.DESPlus);
                if (sign != checkSign)
                {
                    ShowError("签名信息无效！");
                }

                //检查时间戳是否超时，签名的有效时限是5分钟
                int year = int.Parse(timestamp.Substring(0, 4));
                // The timestamp must hold at least 12 digits in yyyyMMddHHmm form. A shorter or
                // non-numeric value throws here, and the general catch reports it as an exception
                // message.
                int month = int.Parse(timestamp.Substring(4, 2));
                int day = int.Parse(timestamp.Substring(6, 2));
                int hour = int.Parse(timestamp.Substring(8, 2));
                int minute = int.Parse(timestamp.Substring(10, 2));
                DateTime ts_dt = new DateTime(year, month, day, hour, minute, 0);
                TimeSpan ts = DateTime.Now - ts_dt;
                // Seconds are dropped, so the five minutes count from the start of the stamped
                // minute. A link stamped 10:00 is rejected once the clock passes 10:05:00, whether
                // it was made at 10:00:05 or at 10:00:55.
                if (ts.TotalMinutes > 5)
                {
                    ShowError("时间戳已超过有效期限！");
                }

                //插入登录成功的记录信息到会员登录日志
                string outErrorInfo = null;
                // The login log must be written for the sign-in to go on. The two steps after it
                // are best-effort, and any exception they raise is swallowed.
                bool logLoginFlag = PRINENOR.BizComponents.Member.API.Member.AddLoginLog(new PRINENOR.BizComponents.Member.Entities.Models.MemberLoginLogInfo()
                {
                    Member_Name = memberInfo.MemberName,
                    MemberID = memberInfo.MemberID,
                    Login_System = "会员中心",
                    Login_IP = PRINENOR.Utils.Net.GetClientIP(),
                    Login_DateTime = DateTime.Now
                }, out outErrorInfo);
                if (!logLoginFlag)
                {
                    ShowError("记录登录日志失败！");
                }
                //记录会员登录时间
                try
                {
                    PRINENOR.BizComponents.Member.API.Member.UpdateLastLoginDate(memberInfo.MemberID, DateTime.Now);
                }
                catch
                { }
                //删除过期的请求验证码
                try
                {
                    // Removes the MEMBER_REG codes kept for this member's mobile number, the same
                    // business type that member_reg checks before creating a member.
                    PRINENOR.Modules.MobileVerify.MobileVerificationCode.DeleteOldVerificationCodes(PRINENOR.Modules.MobileVerify.MobileVerificationCode.BizType.MEMBER_REG, memberInfo.MobileNo);
                }
                catch
                { }

                string mobileno = memberInfo.MobileNo;
                //保存登录状态到COOKIE
                string securityPassword = "";
                // The cookie secret is the stored Password. When that is empty, the secret is the
                // MD5 of the last six characters of the mobile number.
                if (string.IsNullOrEmpty(memberInfo.Password))
                {
                    //获取手机号码后六位
                    string account = string.Empty;
                    if (mobileno.Length > 6)
                    {
                        // Remove keeps the trailing six characters. For example, 12345678901 has
                        // length 11, so the first 5 are dropped, leaving 678901. A number of six
                        // characters or fewer leaves account empty.
                        account = mobileno.Remove(0, mobileno.Length - 6);
                    }
                    securityPassword = Utils.SecurityHelper.Encrypt(account, Utils.CryptProvider.MD5);
                }
                else
                {
                    securityPassword = memberInfo.Password;
                }
                // The cookie value becomes memberID|MD5(secret|fixed site suffix).
                string cookieValue = Utils.SecurityHelper.Encrypt(securityPassword + "|" + "www.dalrora.com", Utils.CryptProvider.MD5);
                HttpCookie cookie = new HttpCookie("YINGSMMS_MYCENTER");
                cookie.Value = memberInfo.MemberID + "|" + cookieValue;
                // A far-future expiry makes the cookie persistent instead of lasting only for the
                // browser session.
                cookie.Expires = new DateTime(9999, 12, 31);
                Response.Cookies.Add(cookie);
                //保存登录状态到SESSION
                Session["MEMBER_LOGININFO"] = memberInfo;
                //设备判断
                if (device == "mobile")
                {
                    // Passing true ends the response by raising ThreadAbortException. The catch
                    // for that type lets the redirect through without turning it into an error
                    // message.
                    Response.Redirect("/mycenter/mobile/default.aspx", true);
                }
                else
                {
                    Response.Redirect("/mycenter/default.aspx", true);
                }
            }
            catch (System.Threading.ThreadAbortException)
            {
            }
            catch (Exception ex)
            {
                // ThreadAbortException from ShowError and from the redirects is taken by the
                // clause above. This clause therefore only reports other failures, such as an
                // unparsable timestamp.
                ShowError("发生异常了：" + ex.Message);
            }
        }

        /// <summary>
        /// 显示错误信息
        /// </summary>
        /// <param name="errorMsg">错误信息</param>
        private void ShowError(string errorMsg)
        {
            // Writes the message, a rule and a link to the device-specific login page, then calls
            // Response.End. Response.End throws ThreadAbortException, so a caller never continues
            // past a call to this method.
            this.Response.Write(errorMsg);
            this.Response.Write("<br />");
            this.Response.Write("<hr />");

            //设备判断
            if (device == "mobile")
            {
                this.Response.Write("<a href='/mycenter/mobile/login.aspx'>返回登录页</a>"); 
            }
            else
            {
                this.Response.Write("<a href='/mycenter/login.aspx'>返回登录页</a>");   
            }

            this.Response.End();
        }
    }
}
