/*
 * Checks a licence code against the host URL it is used on and unpacks the licence terms carried
 * inside it. The code is DES-decrypted into a signature and an inner payload joined by '^'; the
 * payload is decrypted again and split on '|' into customer ID, maximum shop count and module
 * list. The signature must equal the MD5 of the host URL joined by '|' to the decrypted signing
 * key. The two note methods return fixed HTML notices for an unlicensed system or module.
 */
using System;
using PRINENOR.Utils;
using PRINENOR.FX.Core.Config;

namespace PRINENOR.FX.Core
{
    /// <summary>
    /// 软件授权验证
    /// </summary>
    public class SoftSecurity
    {
        /// <summary>
        /// 验证系统授权码
        /// </summary>
        /// <param name="authorizationCode"></param>
        /// <param name="hostURL"></param>
        /// <returns></returns>
        public static bool VerifySystemAuthorizationCode(string authorizationCode, string hostURL, out string customerID, out int maxShopCount, out string systemModules)
        {
			// 默认值
			customerID = "0000000000";
			maxShopCount = 1;
            systemModules = "";

            // 先检查授权码是否正确
            try
            {
                string key = "<AUTH_SIGN_KEY>";

                string signDES = SecurityHelper.Decrypt(key, CryptProvider.DES);
                string authCode = SecurityHelper.Decrypt(authorizationCode, CryptProvider.DES);
                string signMD5 = authCode.Split('^')[0];
                string authInfo = authCode.Split('^')[1];

                string srcInfo = SecurityHelper.Decrypt(authInfo, CryptProvider.DES);
                // The outputs are assigned before the signature is compared, so a code that
                // decodes but was issued for another host returns false while still leaving its
                // decoded values in the outputs.
                customerID = (srcInfo).Split('|')[0];
				maxShopCount =  int.Parse((srcInfo).Split('|')[1]);
                systemModules = (srcInfo).Split('|')[2];
                if (SecurityHelper.Encrypt(hostURL + "|" + signDES, CryptProvider.MD5) == signMD5)
                {
                    return true; 
                }
            }
            catch
            {
                // 未经授权，默认只能生成会员卡
                systemModules =  "1";  // 1 为会员卡授权码，必选项
                return false;
            }
            return false;
        }

        /// <summary>
        /// 获取营销软件授权信息
        /// </summary>
        /// <returns></returns>
        public static string GetNoteInfo()
        {

            string message = "<div style='padding:10px;background-color:#f7f7f7;border:1px solid #dddddd;font-size:14px;'>系统未授权！请联系<a href='http://www.samplesoft.example' target='_blank'>示例软件(http://www.samplesoft.example)</a>获取授权！</div>";
            return message;
        }

        /// <summary>
        /// 获取模块未授权信息
        /// </summary>
        /// <returns></returns>
        public static string GetModuleNoteInfo()
        {

            string message = "<div style='padding:10px;background-color:#f7f7f7;border:1px solid #dddddd;font-size:14px;'>该功能模块未授权！请联系<a href='http://www.samplesoft.example' target='_blank'>示例软件(http://www.samplesoft.example)</a>获取授权！</div>";
            return message;
        }
    }
}
