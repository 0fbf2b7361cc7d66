/*
 * Tests the member-centre login cookie check by calling BasePage's non-public CheckSecret through
 * reflection on a fresh BasePage. Secrets are built the way the login page writes them: the stored
 * password hash is joined with a fixed suffix and hashed again with MD5. Only a secret built from
 * the member's own stored hash passes. A member with an empty password is checked as if the last
 * six digits of the mobile number were the password.
 */
using System.Reflection;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.Modules.MyCenter.WebBase;
using PRINENOR.Utils;
using Xunit;

namespace PRINENOR.Modules.MyCenter.WebBase.Tests
{
    /// <summary>
    /// 会员中心页面的登录Cookie校验（BasePage.CheckSecret），Cookie按 /mycenter/login.aspx 的写法生成。
    /// </summary>
    public class MemberCookieTests
    {
        private static bool Check(MemberBasicInfo member, string secret)
        {
            MethodInfo check = typeof(BasePage).GetMethod("CheckSecret", BindingFlags.NonPublic | BindingFlags.Instance);
            return (bool)check.Invoke(new BasePage(), new object[] { member, secret });
        }

        private static string LoginCookieSecret(string passwordInDB)
        {
            return SecurityHelper.Encrypt(passwordInDB + "|www.dalrora.com", CryptProvider.MD5);
        }

        [Fact]
        public void Secret_FromLogin_Accepted_Forged_Refused()
        {
            MemberBasicInfo member = new MemberBasicInfo { MobileNo = "13800138000", Password = SecurityHelper.Encrypt("654321", CryptProvider.MD5) };
            Assert.True(Check(member, LoginCookieSecret(member.Password)));
            Assert.False(Check(member, LoginCookieSecret(SecurityHelper.Encrypt("123456", CryptProvider.MD5))));
            // The stored hash on its own, without the suffix and second hash, must also be
            // refused.
            Assert.False(Check(member, member.Password));

            // 未设密码：以手机号后六位为密码
            MemberBasicInfo noPassword = new MemberBasicInfo { MobileNo = "13800138000", Password = "" };
            // 13800138000 ends in 138000, so the accepted secret starts from the hash of that
            // digit string, while a secret built from an empty password is refused.
            Assert.True(Check(noPassword, LoginCookieSecret(SecurityHelper.Encrypt("138000", CryptProvider.MD5))));
            Assert.False(Check(noPassword, LoginCookieSecret(SecurityHelper.Encrypt("", CryptProvider.MD5))));
        }
    }
}
