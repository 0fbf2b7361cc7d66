/*
 * Issues and checks the operator's login cookie, which holds an encrypted forms-authentication
 * ticket. Both SaveAuthInfo overloads go through Save, which stores the user ID as the ticket name
 * and the auth type number as its user data. Authenticate reads that cookie back on each request,
 * decrypts it, checks that the account is still active, reissues it through Save when it renews,
 * and returns the account's employee number and role. Logout overwrites the cookie with an empty,
 * already expired one. Every method uses HttpContext.Current, so all of them must run inside a
 * request.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using Dalrora.UPMS.Components.User;

namespace Dalrora.UPMS.API
{
    /// <summary>
    /// 操作员登录凭证（加密的 Cookie 票据）
    /// </summary>
    public class Passport
    {
        /// <summary>
        /// 凭证类型
        /// </summary>
        public enum AuthType
        {
            /// <summary>管理后台（浏览器会话）</summary>
            Admin,
            /// <summary>保持登录</summary>
            Persistent,
            /// <summary>保持登录，全站有效</summary>
            AllRange
        }

        /// <summary>
        /// Save writes this name, Authenticate reads it and Logout overwrites it, so the three
        /// always work on the same cookie.
        /// </summary>
        private const string COOKIE_NAME = "UPMS_PASSPORT";

        /// <summary>
        /// 保存登录凭证（浏览器关闭即失效）
        /// </summary>
        public static void SaveAuthInfo(string userID)
        {
            // Initialize loads the forms settings from configuration, so
            // FormsAuthentication.Timeout holds the configured value before it is added to the
            // current time.
            FormsAuthentication.Initialize();
            // The ticket still expires after the timeout (for example 30 minutes from now), but
            // persistent=false leaves the cookie without an Expires date.
            Save(AuthType.Admin, userID, DateTime.Now.Add(FormsAuthentication.Timeout), false);
        }

        /// <summary>
        /// 保存登录凭证，到 expires 为止
        /// </summary>
        public static void SaveAuthInfo(AuthType authType, string userID, DateTime expires)
        {
            Save(authType, userID, expires, true);
        }

        /// <summary>
        /// The persistent flag sets both the ticket's IsPersistent and whether the cookie gets an
        /// Expires date.
        /// </summary>
        private static void Save(AuthType authType, string userID, DateTime expires, bool persistent)
        {
            // The auth type is stored as its number: "d" formats Persistent as "1". Authenticate
            // parses it back with int.Parse.
            FormsAuthenticationTicket ticket = new FormsAuthenticationTicket(1, userID, DateTime.Now, expires, persistent, authType.ToString("d"));
            HttpCookie cookie = new HttpCookie(COOKIE_NAME, FormsAuthentication.Encrypt(ticket));
            // With HttpOnly, page scripts cannot read the cookie. Path "/" sends it with every
            // request to the site.
            cookie.HttpOnly = true;
            cookie.Path = "/";
            // With no Expires set, the browser drops the cookie when it closes.
            if (persistent) cookie.Expires = expires;
            // Set replaces any cookie of this name already on the response, so a renewal does not
            // add a second copy.
            HttpContext.Current.Response.Cookies.Set(cookie);
        }

        /// <summary>
        /// 验证当前请求的登录凭证：有效时得到账号、员工编号与角色
        /// </summary>
        public static bool Authenticate(ref string userID, ref string employeeNo, ref string roleString)
        {
            HttpCookie cookie = HttpContext.Current.Request.Cookies[COOKIE_NAME];
            if (cookie == null || string.IsNullOrEmpty(cookie.Value)) return false;
            FormsAuthenticationTicket ticket;
            try
            {
                // Decrypt throws on a malformed or altered value. The catch treats any such
                // failure as not logged in.
                ticket = FormsAuthentication.Decrypt(cookie.Value);
            }
            catch
            {
                return false;
            }
            // Expired compares the ticket's expiration with the current local time.
            if (ticket == null || ticket.Expired) return false;

            DataRow row = User.GetUserRow(ticket.Name);
            // The State column is compared as text with the enum's number, so a disabled or
            // deleted account is refused even while it holds a valid ticket.
            if (row == null || row["State"].ToString() != UserAccountState.Active.ToString("d")) return false;
            // 滑动过期（如 forms 验证）：过了有效期的一半，换发新的凭证
            FormsAuthenticationTicket renewed = FormsAuthentication.RenewTicketIfOld(ticket);
            // A new cookie is written only when the ticket was renewed. It keeps the original auth
            // type and persistence, and it takes the renewed expiration.
            if (renewed != ticket) Save((AuthType)int.Parse(ticket.UserData), ticket.Name, renewed.Expiration, ticket.IsPersistent);

            // The ref outputs are set only on success. Every false return leaves the caller's
            // values as they were.
            userID = ticket.Name;
            employeeNo = row["EmployeeNo"].ToString();
            roleString = row["RoleID"].ToString();
            return true;
        }

        /// <summary>
        /// 退出登录
        /// </summary>
        public static void Logout()
        {
            HttpCookie cookie = new HttpCookie(COOKIE_NAME, string.Empty);
            cookie.Path = "/";
            // A date in the past makes the browser delete the cookie. The path must match the "/"
            // used in Save, or the old cookie stays.
            cookie.Expires = DateTime.Now.AddDays(-1);
            HttpContext.Current.Response.Cookies.Set(cookie);
        }
    }
}
