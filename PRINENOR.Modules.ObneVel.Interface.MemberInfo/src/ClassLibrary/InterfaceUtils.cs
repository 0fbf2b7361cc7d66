/*
 * Same credential check as the consume interface. It decrypts the DES token and splits it on '|'.
 * It then rejects a timestamp over one hour old, and after that a password that differs from a
 * fixed value, setting errorMsg for the caller in either case.
 */
using System;
using PRINENOR.Utils;

namespace PRINENOR.Modules.ObneVel.Interface.MemberInfo.ClassLibrary
{
    public class InterfaceUtils
    {
        public static bool InterfacePasswordCheck(string encryptedPwd, out string errorMsg)
        {
            errorMsg = null;
            string pwd = SecurityHelper.Decrypt(encryptedPwd, CryptProvider.DES);
            string[] s;
            string realPwd, code, timeStamp;
            DateTime time, now;
            TimeSpan timeSpan;

            // Fewer than three fields, or a bad date in the third field, throws rather than
            // returning false, so callers must catch.
            s = pwd.Split('|');

            realPwd = s[0];
            code = s[1];
            timeStamp = s[2];

            time = DateTime.Parse(timeStamp);
            now = DateTime.Now;

            timeSpan = now - time;

            if (timeSpan.TotalHours > 1)
            {
                errorMsg = "时间戳无效！";
                return false;
            }

            if (realPwd != "YOUR_INTERFACE_PASSWORD")
            {
                errorMsg = "接口调用密码无效！";
                return false;
            }

            return true;
        }
    }
}
