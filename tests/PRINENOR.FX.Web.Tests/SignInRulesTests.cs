/*
 * Checks operator sign-in against the seeded database. The user name and password check is tested
 * first, then how Passport.Authenticate reads the UPMS_PASSPORT forms ticket cookie. Expired or
 * unreadable tickets are refused, a valid one yields the operator's employee code, and a ticket
 * past half its life is re-issued into the response cookie.
 */
using System;
using System.Web;
using System.Web.Security;
using Dalrora.UPMS.API;
using PRINENOR.Tests;
using Xunit;

namespace PRINENOR.FX.Web.Tests
{
    /// <summary>
    /// 操作员登录规则（数据库：db/015_fx_web.sql 的 admin / 123456）。
    /// </summary>
    [Trait("db", "1")]
    public class SignInRulesTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so the context is set up again before each
        /// one.
        /// </summary>
        public SignInRulesTests()
        {
            WebContext.Use();
        }

        [Fact]
        public void Password_WrongOrUnknownAccount_Refused()
        {
            // Only the exact seeded pair passes. A one-character change to the password or an
            // unknown account both return false.
            Assert.True(User.CheckUserIDAndPassword("admin", "123456"));
            Assert.False(User.CheckUserIDAndPassword("admin", "1234567"));
            Assert.False(User.CheckUserIDAndPassword("nobody", "123456"));
        }

        [Fact]
        public void Ticket_ExpiredOrForged_NotAuthenticated()
        {
            string uid = null, emp = null, role = null;
            // This ticket was issued two hours ago and expired an hour ago, so it is encrypted
            // correctly but out of date.
            FormsAuthenticationTicket expired = new FormsAuthenticationTicket(1, "admin", DateTime.Now.AddHours(-2), DateTime.Now.AddHours(-1), false, "0");
            HttpContext.Current.Request.Cookies.Set(new HttpCookie("UPMS_PASSPORT", FormsAuthentication.Encrypt(expired)));
            Assert.False(Passport.Authenticate(ref uid, ref emp, ref role));

            // A cookie value that is not an encrypted ticket is refused instead of throwing.
            HttpContext.Current.Request.Cookies.Set(new HttpCookie("UPMS_PASSPORT", "not-a-ticket"));
            Assert.False(Passport.Authenticate(ref uid, ref emp, ref role));

            // A valid one-hour ticket for admin is accepted, and the emp argument is filled with
            // the operator code "0000".
            FormsAuthenticationTicket valid = new FormsAuthenticationTicket(1, "admin", DateTime.Now, DateTime.Now.AddHours(1), false, "0");
            HttpContext.Current.Request.Cookies.Set(new HttpCookie("UPMS_PASSPORT", FormsAuthentication.Encrypt(valid)));
            Assert.True(Passport.Authenticate(ref uid, ref emp, ref role));
            Assert.Equal("0000", emp);
        }

        [Fact]
        public void Ticket_PastHalfItsLife_RenewedWhileWorking()
        {
            string uid = null, emp = null, role = null;
            // The ticket spans 30 minutes and 20 have passed, which is beyond half its life.
            // Authenticate writes a renewed ticket to the response cookie of the same name, with
            // more than 29 minutes left and the same user name.
            FormsAuthenticationTicket old = new FormsAuthenticationTicket(1, "admin", DateTime.Now.AddMinutes(-20), DateTime.Now.AddMinutes(10), false, "0");
            HttpContext.Current.Request.Cookies.Set(new HttpCookie("UPMS_PASSPORT", FormsAuthentication.Encrypt(old)));
            Assert.True(Passport.Authenticate(ref uid, ref emp, ref role));
            FormsAuthenticationTicket renewed = FormsAuthentication.Decrypt(HttpContext.Current.Response.Cookies["UPMS_PASSPORT"].Value);
            Assert.True(renewed.Expiration > DateTime.Now.AddMinutes(29), renewed.Expiration.ToString());
            Assert.Equal("admin", renewed.Name);
        }
    }
}
