/*
 * Holds the payment interface settings: app and merchant identifiers, API key, notify address, and
 * certificate path and password. Each property getter turns a null backing field into an empty
 * string, so readers never see null. Clone copies all eight values through those getters into a
 * new instance.
 */
using System;

namespace PRINENOR.Modules.Plugins.Payment.Weixin_NATIVE.ClassLibrary.Model
{

	/// <summary>
	/// 实体类SettingInfo
	/// </summary>
	[Serializable]
	public class SettingInfo
	{
		#region Model
		/// <summary>
		/// Backing fields stay null until set; only the getters substitute an empty string.
		/// </summary>
		private string _Payment_Interface_ID;
		private string _AppID;
		private string _AppSecret;
		private string _Merchant_ID;
		private string _APIKey;
		private string _Notify_URL;
		private string _SSL_Cert_Path;
		private string _SSL_Cert_Password;
		/// <summary>
		/// 支付接口ID
		/// </summary>
		public string Payment_Interface_ID
		{
			set { _Payment_Interface_ID = value; }
			// Same null-to-empty rule as every getter below: after setting Payment_Interface_ID to
			// null, reading it returns "".
			get { if (_Payment_Interface_ID == null){ return string.Empty; } else { return _Payment_Interface_ID; } }
		}
		/// <summary>
		/// AppID(应用ID)
		/// </summary>
		public string AppID
		{
			set { _AppID = value; }
			get { if (_AppID == null){ return string.Empty; } else { return _AppID; } }
		}
		/// <summary>
		/// 公众号AppSecret
		/// </summary>
		public string AppSecret
		{
			set { _AppSecret = value; }
			get { if (_AppSecret == null){ return string.Empty; } else { return _AppSecret; } }
		}
		/// <summary>
		/// 商户号
		/// </summary>
		public string Merchant_ID
		{
			set { _Merchant_ID = value; }
			get { if (_Merchant_ID == null){ return string.Empty; } else { return _Merchant_ID; } }
		}
		/// <summary>
		/// APIKey
		/// </summary>
		public string APIKey
		{
			set { _APIKey = value; }
			get { if (_APIKey == null){ return string.Empty; } else { return _APIKey; } }
		}
		/// <summary>
		/// Notify_URL(接受微信支付结果通知的连接)
		/// </summary>
		public string Notify_URL
		{
			set { _Notify_URL = value; }
			get { if (_Notify_URL == null){ return string.Empty; } else { return _Notify_URL; } }
		}
		/// <summary>
		/// SSL证书所在路径(本地cert路径-用于退款等操作)
		/// </summary>
		public string SSL_Cert_Path
		{
			set { _SSL_Cert_Path = value; }
			get { if (_SSL_Cert_Path == null){ return string.Empty; } else { return _SSL_Cert_Path; } }
		}
		/// <summary>
		/// SSL证书密码(本地cert密码-用于退款等操作)
		/// </summary>
		public string SSL_Cert_Password
		{
			set { _SSL_Cert_Password = value; }
			get { if (_SSL_Cert_Password == null){ return string.Empty; } else { return _SSL_Cert_Password; } }
		}
		#endregion Model

        /// <summary>
        /// 克隆方法
        /// </summary>
        /// <returns></returns>
        public SettingInfo Clone()
        {
            // Values are read through the getters, so a null field becomes an empty string in the
            // copy: if AppID was never set, the clone's _AppID holds "" rather than null.
            SettingInfo entity = new SettingInfo();
            entity.Payment_Interface_ID = this.Payment_Interface_ID;
			entity.AppID = this.AppID;
			entity.AppSecret = this.AppSecret;
			entity.Merchant_ID = this.Merchant_ID;
			entity.APIKey = this.APIKey;
			entity.Notify_URL = this.Notify_URL;
			entity.SSL_Cert_Path = this.SSL_Cert_Path;
			entity.SSL_Cert_Password = this.SSL_Cert_Password;

            // The copy shares nothing with the source except immutable strings, so setting a
            // property on one instance leaves the other unchanged.
            return entity;
        }

    }
}
