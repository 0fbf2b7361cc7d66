/*
 * Serializable configuration model for the SMS gateway account. It holds the account SID and
 * token, the URL that messages are posted to, the balance-query URL, and a signature with its
 * position. Every getter maps a null backing field to an empty string, so consumers can compare or
 * concatenate without null checks. Clone builds an independent copy by reading through those
 * getters. The SID, token and two URLs correspond to the four values YunsmsSDK's constructor
 * takes.
 */
#region Imports

using System;
using PRINENOR.Utils;


#endregion
namespace PRINENOR.Modules.Plugins.SMS.Yunsms.ClassLibrary.Model
{
    ///<summary>
    /// 云讯短信平台配置
    ///</summary>
    [Serializable]
    public class SettingInfo
    {
        #region 构造方法和属性
        /// <summary>
        /// 平台登录名称
        /// </summary>
        private string _MainAccount_SID;
        /// <summary>
        /// 认证口令
        /// </summary>
        private string _MainAccount_Token;
        /// <summary>
        /// 平台url
        /// </summary>
        private string _SMS_Post_URL;
        /// <summary>
        /// 获取余额url
        /// </summary>
        private string _Balance_Query_URL;
        /// <summary>
        /// 签名
        /// </summary>
        private string _Signature;
        /// <summary>
        /// 签名的位置
        /// </summary>
        private string _Signature_Position;
        #endregion

        #region 公共属性
        /// <summary>
        /// 平台登录名称
        /// </summary>
        public string MainAccount_SID
        {
            get
            {
                // A default-constructed instance reports string.Empty here, never null. The null
                // check is the getter's only logic.
                if (_MainAccount_SID == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _MainAccount_SID;
                }
            }
            set
            {
                // No trimming or validation on set: whatever is passed is stored, including null.
                _MainAccount_SID = value;
            }
        }

        /// <summary>
        /// 认证口令
        /// </summary>
        public string MainAccount_Token
        {
            get
            {
                // Same null-to-empty rule. The token is returned as stored; this class applies no
                // hashing or encoding to it.
                if (_MainAccount_Token == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _MainAccount_Token;
                }
            }
            set
            {
                _MainAccount_Token = value;
            }
        }

        /// <summary>
        /// 平台url
        /// </summary>
        public string SMS_Post_URL
        {
            get
            {
                // An unset posting URL reads as an empty string rather than null, so a caller must
                // check for "" to detect a missing setting.
                if (_SMS_Post_URL == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _SMS_Post_URL;
                }
            }
            set
            {
                _SMS_Post_URL = value;
            }
        }

        /// <summary>
        /// 获取余额url
        /// </summary>
        public string Balance_Query_URL
        {
            get
            {
                // Follows the same rule: a missing balance-query URL reads as "".
                if (_Balance_Query_URL == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _Balance_Query_URL;
                }
            }
            set
            {
                _Balance_Query_URL = value;
            }
        }
        /// <summary>
        /// 签名
        /// </summary>
        public string Signature
        {
            get
            {
                // Signature text is stored as given. Nothing in this class inserts it into message
                // content.
                if (_Signature == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _Signature;
                }
            }
            set
            {
                _Signature = value;
            }
        }
        /// <summary>
        /// 签名的位置
        /// </summary>
        public string Signature_Position
        {
            get
            {
                // Position is free-form text with no set of allowed values enforced, so any string
                // is accepted, including an empty one.
                if (_Signature_Position == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _Signature_Position;
                }
            }
            set
            {
                _Signature_Position = value;
            }
        }

        #endregion

        #region 克隆模型对象
        /// <summary>
        /// 克隆模型对象
        /// </summary>
        /// <returns></returns>
        public SettingInfo Clone()
        {
            // Reads each value through its getter, so a null field in the source becomes "" in the
            // copy. For example, an instance with only SMS_Post_URL set clones to one holding that
            // URL and five empty strings.
            SettingInfo clonedSettingInfo = new SettingInfo();
            clonedSettingInfo.MainAccount_SID = this.MainAccount_SID;
            clonedSettingInfo.MainAccount_Token = this.MainAccount_Token;
            clonedSettingInfo.SMS_Post_URL = this.SMS_Post_URL;
            clonedSettingInfo.Balance_Query_URL = this.Balance_Query_URL;
            clonedSettingInfo.Signature = this.Signature;
            clonedSettingInfo.Signature_Position = this.Signature_Position;
            return clonedSettingInfo;
        }

        #endregion
    }
}
