/*
 * Holds the eight merchant settings for WeChat payment as strings: factory code, app credentials,
 * merchant number, API key, notify URL, and SSL certificate path and password. Every getter maps a
 * null backing field to string.Empty, so the config page, SDK.Config and the SQL parameter builder
 * never read null from it. Clone builds a new instance through these getters. SDK.Config stores
 * instances in the ASP.NET cache.
 */
using System;

namespace PRINENOR.Modules.Plugins.Payment.Weixin_.ClassLibrary.Model
{
    /// <summary>
    /// 商家设置
    /// </summary>
    [Serializable]
    public class SettingInfo
    {
        /// <summary>
        /// Backing fields start as null. Only the getters turn that into an empty string, so code
        /// inside this class that reads a field directly sees the raw null.
        /// </summary>
        private string _Factory_Code;
        private string _AppID;
        private string _AppSecret;
        private string _Merchant_ID;
        private string _APIKey;
        private string _Notify_URL;
        private string _SSL_Cert_Path;
        private string _SSL_Cert_Password;

        /// <summary>
        /// 厂商Code
        /// </summary>
        public string Factory_Code
        {
            get
            {
                // For example, a form field missing from the post sets this to null, and the next
                // read returns "". The config page's string.IsNullOrEmpty check still treats that
                // as empty.
                if (this._Factory_Code == null)
                {
                    return string.Empty;
                }
                return this._Factory_Code;
            }
            // Accepts null and any content; nothing here checks format, so validation is left to
            // callers such as the config page.
            set { this._Factory_Code = value; }
        }

        /// <summary>
        /// AppID是公众账号ID
        /// </summary>
        public string AppID
        {
            get
            {
                if (this._AppID == null)
                {
                    return string.Empty;
                }
                return this._AppID;
            }
            set { this._AppID = value; }
        }

        /// <summary>
        /// AppSecret是公众账号Secret
        /// </summary>
        public string AppSecret
        {
            get
            {
                if (this._AppSecret == null)
                {
                    return string.Empty;
                }
                return this._AppSecret;
            }
            set { this._AppSecret = value; }
        }

        /// <summary>
        /// Merchant_ID是商户号
        /// </summary>
        public string Merchant_ID
        {
            get
            {
                if (this._Merchant_ID == null)
                {
                    return string.Empty;
                }
                return this._Merchant_ID;
            }
            set { this._Merchant_ID = value; }
        }

        /// <summary>
        /// APIKey是商户支付密钥，参考开户邮件设置（必须配置，登录商户平台自行设置）
        /// </summary>
        public string APIKey
        {
            get
            {
                if (this._APIKey == null)
                {
                    return string.Empty;
                }
                return this._APIKey;
            }
            set { this._APIKey = value; }
        }

        /// <summary>
        /// 支付结果通知url
        /// </summary>
        public string Notify_URL
        {
            get
            {
                if (this._Notify_URL == null)
                {
                    return string.Empty;
                }
                return this._Notify_URL;
            }
            set { this._Notify_URL = value; }
        }

        /// <summary>
        /// SSLCERT_PATH是退款所需API证书文件路径
        /// </summary>
        public string SSL_Cert_Path
        {
            get
            {
                if (this._SSL_Cert_Path == null)
                {
                    return string.Empty;
                }
                return this._SSL_Cert_Path;
            }
            set { this._SSL_Cert_Path = value; }
        }

        /// <summary>
        /// SSLCERT_PASSWORD是退款所需API证书密码
        /// </summary>
        public string SSL_Cert_Password
        {
            get
            {
                if (this._SSL_Cert_Password == null)
                {
                    return string.Empty;
                }
                return this._SSL_Cert_Password;
            }
            set { this._SSL_Cert_Password = value; }
        }

        /// <summary>
        /// 克隆
        /// </summary>
        /// <returns></returns>
        public SettingInfo Clone()
        {
            // Copies through the getters, so a null field in the source becomes "" in the copy.
            // For example, cloning a fresh SettingInfo gives one whose fields all hold empty
            // strings rather than null.
            var copy = new SettingInfo();
            copy.Factory_Code = this.Factory_Code;
            copy.AppID = this.AppID;
            copy.AppSecret = this.AppSecret;
            copy.Merchant_ID = this.Merchant_ID;
            copy.APIKey = this.APIKey;
            copy.Notify_URL = this.Notify_URL;
            copy.SSL_Cert_Path = this.SSL_Cert_Path;
            copy.SSL_Cert_Password = this.SSL_Cert_Password;

            return copy;
        }
    }//Class_End
}
