/*
 * Business layer for SMS verification codes, exposing static methods that each create a fresh
 * data-access object. Sending goes in order: CheckVerificationCodeSendCondition refuses a send
 * when the newest code for the same business type and number is under a minute old,
 * GetNewVerificationCode makes a six-character code, and SaveVerificationCode deletes earlier
 * codes for that pair before inserting the new one. CheckVerificationCode then accepts a code only
 * while the newest matching row has not passed its Expire_Date. Filters are built as SQL text,
 * with values quoted and their single quotes doubled by SqlEscape.
 */
using System;
using System.Text;
using System.Data;
using System.Security.Cryptography;

using PRINENOR.FX.Core;
using PRINENOR.FX.Exceptions;
using PRINENOR.Utils;
using PRINENOR.Modules.MobileVerify.DataAccess;
using PRINENOR.Modules.MobileVerify.Model;

namespace PRINENOR.Modules.MobileVerify
{
    /// <summary>
    /// 手机验证码
    /// </summary>
    public class MobileVerificationCode
    {
        /// <summary>
        /// Values stored in Biz_Type. Callers pass one of them as bizType, so each purpose keeps
        /// its own codes and send interval for the same mobile number.
        /// </summary>
        public class BizType
        {
            /// <summary>
            /// 会员注册
            /// </summary>
            public const string MEMBER_REG = "1";

            /// <summary>
            /// 修改手机号
            /// </summary>
            public const string CHANGE_MOBILENO = "2";

            /// <summary>
            /// 服务预约
            /// </summary>
            public const string SERVICE_APPOINTMENT = "3";

            /// <summary>
            /// 找回密码
            /// </summary>
            public const string MEMBER_FINDPASSWORD = "5";

            /// <summary>
            /// 注销会员
            /// </summary>
            public const string MEMBER_WITHDRAW = "6";

            /// <summary>
            /// 会员修改密码
            /// </summary>
            public const string MEMBER_CHANGEPASSWORD = "7";

        }


        private const string CODE_PATH = "MobileVerificationCode.";

        #region 生成随机验证码

        public static string GetNewVerificationCode()
        {
            string charset = "0,1,2,3,4,5,6,8,9";
            // Always six characters long.
            return CreateRandomCode(charset, 6);
        }


        /// <summary>
        /// Splits the charset on commas and picks n entries with a cryptographic generator. When a
        /// pick equals the previous one, the whole attempt is discarded and a new code is generated
        /// recursively, so no character repeats back to back: picks 3,3 restart, while 3,4,3 is
        /// kept.
        /// </summary>
        private static string CreateRandomCode(string charset, int n)
        {
            string[] cs = charset.Split(',');
            string result = "";
            int lastIndex = -1;
            int tmpIdx;
            // Each attempt creates and disposes its own generator; the recursive call inside the
            // loop makes another before this one is disposed.
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                for (int i = 0; i < n; i++)
                {
                    tmpIdx = NextIndex(rng, cs.Length - 1);
                    if (lastIndex == tmpIdx)
                        return CreateRandomCode(charset, n);
                    lastIndex = tmpIdx;
                    result += cs[tmpIdx];
                }
            }
            return result;
        }

        /// <summary>
        /// Turns four random bytes into an unsigned 32-bit value and takes it modulo maxValue,
        /// giving 0 to maxValue-1. A maxValue of 0 or less always gives 0.
        /// </summary>
        private static int NextIndex(RandomNumberGenerator rng, int maxValue)
        {
            if (maxValue <= 0)
                return 0;
            byte[] buffer = new byte[4];
            rng.GetBytes(buffer);
            uint value = BitConverter.ToUInt32(buffer, 0);
            return (int)(value % (uint)maxValue);
        }

        #endregion

        /// <summary>
        /// Doubles single quotes so a value stays inside its '...' literal in the filters below;
        /// null stays null and concatenates as empty text.
        /// </summary>
        private static string SqlEscape(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        #region 保存短信记录

        /// <summary>
        /// errorMsg is always null on return; failures surface as exceptions. Deleting first means
        /// an older code for the same type and number can no longer be validated once the new one
        /// is saved.
        /// </summary>
        public static bool SaveVerificationCode(MobileVerificationCodeInfo entity, out string errorMsg)
        {
            errorMsg = null;
            try
            {
                DeleteOldVerificationCodes(entity.Biz_Type, entity.MobileNo);

                DataAccess.MobileVerificationCode dalObj = new DataAccess.MobileVerificationCode();
                return dalObj.Insert(entity);
            }
            catch (Exception e)
            {
                throw new Exception("MobileVerificationCode.SaveVerificationCode(...):" + e.Message);
            }
        }

        #endregion

        #region 检查验证码发送条件(是否存在发送时间间隔过短现象)
        public static bool CheckVerificationCodeSendCondition(string bizType, string mobileNo, out string errorMsg)
        {
            errorMsg = null;
            try
            {
                DataAccess.MobileVerificationCode dalObj = new DataAccess.MobileVerificationCode();
                DataTable dt;
                // Ordered by RID DESC so that row 0 is the most recent record; only its
                // Create_Date is checked.
                dt = dalObj.GetDataList("Biz_Type='" + SqlEscape(bizType) + "' AND MobileNo='" + SqlEscape(mobileNo) + "'", "RID DESC");
                if (dt != null && dt.Rows.Count > 0)
                {
                    DateTime sendTime = Convert.ToDateTime(dt.Rows[0]["Create_Date"]);
                    TimeSpan tSpan = DateTime.Now.Subtract(sendTime);
                    // Under one minute blocks the send: created 10:00:30 and checked 10:01:10
                    // gives about 0.67 minutes, so false with a message. The comparison uses the
                    // web server's local clock.
                    if (tSpan.TotalMinutes < 1)
                    {
                        errorMsg = "请不要频繁发送验证码！";
                        return false;
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                throw new Exception("MobileVerificationCode.CheckVerificationCodeSendCondition(...):" + e.Message);
            }
        }
        #endregion

        #region 检查验证码
        /// <summary>
        /// False covers both no matching code and an expired one; errorMsg is never set to a
        /// message here.
        /// </summary>
        public static bool CheckVerificationCode(string bizType, string mobileNo, string verificationCode, out string errorMsg)
        {
            errorMsg = null;
            try
            {
                DataAccess.MobileVerificationCode dalObj = new DataAccess.MobileVerificationCode();
                DataTable dt;
                // TOP 1 with RID DESC picks the newest row that matches type, number and code
                // together.
                dt = dalObj.GetTopXDataList(1, "Biz_Type='" + SqlEscape(bizType) + "' AND MobileNo='" + SqlEscape(mobileNo) + "' AND VerificationCode='" + SqlEscape(verificationCode) + "'", "RID DESC");
                if (dt != null && dt.Rows.Count > 0)
                {
                    DateTime expireTime = Convert.ToDateTime(dt.Rows[0]["Expire_Date"]);
                    // Expiry is inclusive: a check at exactly Expire_Date still succeeds.
                    if (DateTime.Now <= expireTime) return true;
                }
                return false;
            }
            catch (Exception e)
            {
                throw new Exception("MobileVerificationCode.CheckVerificationCode(...):" + e.Message);
            }
        }
        #endregion

        #region 删除现有验证码
        /// <summary>
        /// Deletes through the data layer and discards its true/false result.
        /// </summary>
        public static void DeleteOldVerificationCodes(string bizType, string mobileNo)
        {
            try
            {
                DataAccess.MobileVerificationCode dalObj = new DataAccess.MobileVerificationCode();
                dalObj.DeleteOldVerificationCodes(bizType, mobileNo);
            }
            catch (Exception e)
            {
                throw new Exception("MobileVerificationCode.CheckVerificationCode(...):" + e.Message);
            }
        }
        #endregion

        #region 检查是否有验证码还未到期
        public static bool ExistsValidVerificationCode(string bizType, string mobileNo)
        {
            try
            {
                DataAccess.MobileVerificationCode dalObj = new DataAccess.MobileVerificationCode();
                int cnt;
                // getdate() uses the database server's clock, whereas CheckVerificationCode
                // compares Expire_Date with the web server's DateTime.Now.
                cnt = dalObj.GetDataListCnt("Biz_Type='" + SqlEscape(bizType) + "' AND MobileNo='" + SqlEscape(mobileNo) + "' AND Expire_Date>getdate()");
                if (cnt > 0)
                {
                    return true;
                }
                return false;
            }
            catch (Exception e)
            {
                throw new Exception("MobileVerificationCode.ExistsValidVerificationCode(...):" + e.Message);
            }
        }
        #endregion


    }
}
