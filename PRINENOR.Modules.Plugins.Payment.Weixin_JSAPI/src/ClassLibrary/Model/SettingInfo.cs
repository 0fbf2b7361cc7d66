/*
 * Carries the JSAPI payment interface settings as eight string properties: the account, merchant,
 * key, notify URL and certificate values that Config later copies into its own fields. Every
 * getter turns an unset field into an empty string, so readers never get null from this type.
 * Clone builds a new instance holding the same eight values. The class is marked Serializable.
 */
using System;

namespace PRINENOR.Modules.Plugins.Payment.Weixin_JSAPI.ClassLibrary.Model
{
	/// <summary>
	/// SettingInfo。
	/// </summary>
	[System.Serializable]
	public class SettingInfo
	{
		/// <summary>
		/// 支付接口编号。
		/// </summary>
		private string _Payment_Interface_ID;
		public string Payment_Interface_ID
		{
			get
			{
				// A null field falls back to string.Empty, and every getter below follows the same
				// rule. An empty result therefore means either that the value was never set or
				// that it was set to empty.
				if(_Payment_Interface_ID == null)
				{
					return string.Empty;
				}
				return _Payment_Interface_ID;
			}
			set { _Payment_Interface_ID = value; }
		}
		/// <summary>
		/// 公众号AppID。
		/// </summary>
		private string _AppID;
		public string AppID
		{
			get
			{
				if(_AppID == null)
				{
					return string.Empty;
				}
				return _AppID;
			}
			set { _AppID = value; }
		}
		/// <summary>
		/// 公众号AppSecret。
		/// </summary>
		private string _AppSecret;
		public string AppSecret
		{
			get
			{
				if(_AppSecret == null)
				{
					return string.Empty;
				}
				return _AppSecret;
			}
			set { _AppSecret = value; }
		}
		/// <summary>
		/// 商户号。
		/// </summary>
		private string _Merchant_ID;
		public string Merchant_ID
		{
			get
			{
				if(_Merchant_ID == null)
				{
					return string.Empty;
				}
				return _Merchant_ID;
			}
			set { _Merchant_ID = value; }
		}
		/// <summary>
		/// API密钥。
		/// </summary>
		private string _APIKey;
		public string APIKey
		{
			get
			{
				if(_APIKey == null)
				{
					return string.Empty;
				}
				return _APIKey;
			}
			set { _APIKey = value; }
		}
		/// <summary>
		/// 异步通知URL。
		/// </summary>
		private string _Notify_URL;
		public string Notify_URL
		{
			get
			{
				if(_Notify_URL == null)
				{
					return string.Empty;
				}
				return _Notify_URL;
			}
			set { _Notify_URL = value; }
		}
		/// <summary>
		/// 商户证书的相对路径。
		/// </summary>
		private string _SSL_Cert_Path;
		public string SSL_Cert_Path
		{
			get
			{
				if(_SSL_Cert_Path == null)
				{
					return string.Empty;
				}
				return _SSL_Cert_Path;
			}
			set { _SSL_Cert_Path = value; }
		}
		/// <summary>
		/// 商户证书的访问密码。
		/// </summary>
		private string _SSL_Cert_Password;
		public string SSL_Cert_Password
		{
			get
			{
				if(_SSL_Cert_Password == null)
				{
					return string.Empty;
				}
				return _SSL_Cert_Password;
			}
			set { _SSL_Cert_Password = value; }
		}

		/// <summary>
		/// 克隆方法(注意类名声明决定返回类型，不可随意修改)。
		/// </summary>
		public SettingInfo Clone()
		{
			// The values are copied through the getters, so any field that was null in the source
			// becomes an empty string in the clone. Strings are immutable, so later changes to
			// either object do not affect the other.
			SettingInfo model = new SettingInfo();

			model.Payment_Interface_ID = this.Payment_Interface_ID;
			model.AppID = this.AppID;
			model.AppSecret = this.AppSecret;
			model.Merchant_ID = this.Merchant_ID;
			model.APIKey = this.APIKey;
			model.Notify_URL = this.Notify_URL;
			model.SSL_Cert_Path = this.SSL_Cert_Path;
			model.SSL_Cert_Password = this.SSL_Cert_Password;

			return model;
		}
	}
}
