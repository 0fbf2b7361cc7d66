/*
 * Checks an interface call's credential. The DES-decrypted token must hold a password equal to a
 * fixed value and a timestamp no more than one hour old; otherwise the method returns false with a
 * message. A token with fewer than three '|' fields, or an unparsable date, throws instead.
 */
using System;
using PRINENOR.Utils;

namespace PRINENOR.Modules.ObneVel.Interface.MemberConsume.ClassLibrary
{
    public class InterfaceUtils
    {
        public static bool InterfacePasswordCheck(string encryptedPwd, out string errorMsg)
        {
            errorMsg = null;
            string key = SecurityHelper.Decrypt(encryptedPwd, CryptProvider.DES);
            string[] timestamp1 = key.Split(new char[] { '|' });
            string pwd = timestamp1[0];
            string user = timestamp1[1];
            string timestamp = timestamp1[2];
            DateTime dt = DateTime.Parse(timestamp);
            DateTime now = DateTime.Now;
            TimeSpan ts = now - dt;
            // Example: a stamp of 10:00 checked at 11:30 gives 1.5 hours and fails. A stamp later
            // than now gives a negative span and passes.
            if (ts.TotalHours > 1)
            {
                errorMsg = "时间戳无效！";
                return false;
            }
            if (pwd != "YOUR_INTERFACE_PASSWORD")
            {
                errorMsg = "接口调用密码无效！";
                return false;
            }
            return true;
        }
    }
}
