/*
 * Builds the account values that the payment SDK calls need. The constructor looks up the settings
 * object in the ASP.NET cache under the shared key. On a miss, it loads the object through
 * Business.Setting and caches it with a 20-minute sliding expiration. It then copies the values
 * into the public fields.
 */
using System;

namespace PRINENOR.Modules.Plugins.Payment.Weixin_JSAPI.ClassLibrary.SDK
{
	/// <summary>
	/// 	
	/// 配置账号信息
	/// </summary>
	public class Config
	{
		//=======【基本信息设置】=====================================
		/* 微信公众号身份的唯一标识。审核通过后，在微信发送的邮件中查看
		 * MCHID：微信支付分配的商户号
		 * KEY：商户支付密钥Key。审核通过后，在微信发送的邮件中查看
		*/

		//受理商ID，身份标识
		public string APPID = "";

		//商户号
		public string MCHID = "";

		//商户支付密钥Key
		public string KEY = "";

		//JSAPI接口中获取openid，审核后在公众平台开启开发模式后可查看
		public string APPSECRET = "";

		//证书路径,注意应该填写绝对路径（仅退款、撤销订单时需要）
		//ex: c:/cert_apiclient_cert.p12
		public string SSLCERT_PATH = "";
		public string SSLCERT_PASSWORD = "";

		public Config()
		{
			string key = Cache.CacheKey.PAYMENT_INTERFACE_WEIXIN_JSAPI_CONFIGINFO;

			#region 读取缓存

			// This needs a current HttpContext: outside a web request HttpContext.Current is null
			// and this line throws.
			Model.SettingInfo settingInfo = System.Web.HttpContext.Current.Cache[key] as Model.SettingInfo;

			if (settingInfo == null)
			{
				Business.Setting setting = new Business.Setting();
				settingInfo = setting.GetEntity();

				// With sliding expiration, every read within 20 minutes keeps the entry alive. A
				// saved change is therefore not picked up until the entry has gone unread for 20
				// minutes or the key is removed.
				System.Web.HttpContext.Current.Cache.Insert(key, settingInfo, null, System.Web.Caching.Cache.NoAbsoluteExpiration, TimeSpan.FromMinutes(20));
			}


			APPID = settingInfo.AppID;
			APPSECRET = settingInfo.AppSecret;
			MCHID = settingInfo.Merchant_ID;
			KEY = settingInfo.APIKey;
			SSLCERT_PATH = settingInfo.SSL_Cert_Path;
			SSLCERT_PASSWORD = settingInfo.SSL_Cert_Password;

			#endregion
		}
	}
}
