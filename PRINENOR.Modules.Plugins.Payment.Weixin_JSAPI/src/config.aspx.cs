/*
 * Backs the admin form for the JSAPI payment settings. A plain request fills the text boxes from
 * setting.GetEntity. A request with act=save validates the posted fields, passes them to
 * setting.Update and removes the cached configuration. The key Payment_Interface_ID travels in
 * hfKey between the two requests. Save answers through ResponseOk or ResponseError and does not
 * re-render the page.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.Modules.Membershop.WebBase;
using System.Collections.Generic;
using PRINENOR.Modules.Payonline.Core.Business;
using PRINENOR.Modules.Payonline.Core.Models;
using PRINENOR.Modules.Plugins.Payment.Weixin_JSAPI.ClassLibrary.Model;
using PRINENOR.Modules.Plugins.Payment.Weixin_JSAPI.ClassLibrary.Business;

namespace PRINENOR.Modules.Plugins.Payment.Weixin_JSAPI
{
	/// <summary>
	/// “支付接口”处理页。
	/// </summary>
	public class config : BasePage
	{
		/// <summary>
		/// 业务类。
		/// </summary>
		Setting setting = new Setting();

		public string interfaceName;
		public SettingInfo settingInfo = new SettingInfo();
		public PaymentInterfaceInfo interfaceInfo = new PaymentInterfaceInfo();

		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected Label lblFormTitle;
		protected PRINENOR.Controls.TextBox txtAppID;
		protected PRINENOR.Controls.TextBox txtAppSecret;
		protected PRINENOR.Controls.TextBox txtMerchantID;
		protected PRINENOR.Controls.TextBox txtAPIKey;
		protected PRINENOR.Controls.TextBox txtSSLCertPath;
		protected PRINENOR.Controls.TextBox txtSSLCertPassword;
		protected HiddenField hfKey;

		protected void Page_Load(object sender, EventArgs e)
		{
			string action = Request.QueryString["act"];

			if (!string.IsNullOrEmpty(action))
			{
				#region 执行回调函数

				action = action.ToLower();

				bool isSaved = false;
				string succTips = null;
				string errorInfo = null;

				// Only save has a case; any other act leaves isSaved false and errorInfo null.
				switch (action)
				{
					case "save":
						{
							isSaved = Save(out succTips, out errorInfo);
							break;
						}
				}

				if (isSaved)
				{
					ResponseOk();
				}
				else
				{
					// Two cases reach this branch with an empty message: an unknown act, and a
					// failed save whose Update returned no text. Both are reported as an unknown
					// act value.
					if (string.IsNullOrEmpty(errorInfo))
					{
						errorInfo = "未知的参数值：act=" + action;
					}

					ResponseError(errorInfo);
				}

				#endregion
			}
			else
			{
				#region 初始化客户端显示

				// Values load only on the first request, so a postback keeps what was typed.
				if (!Page.IsPostBack)
				{
					#region 定义变量

					string factoryCode = Request.QueryString["interfaceID"];

					#endregion

					// Looked up by the interfaceID query value; it does not feed the text boxes
					// below.
					interfaceInfo = new PaymentInterface().GetEntity(factoryCode);

					settingInfo = setting.GetEntity();

					#region 初始化客户端控件(TextBox)的值

					txtAppID.Text = settingInfo.AppID;
					txtAppSecret.Text = settingInfo.AppSecret;
					txtMerchantID.Text = settingInfo.Merchant_ID;
					txtAPIKey.Text = settingInfo.APIKey;
					txtSSLCertPath.Text = settingInfo.SSL_Cert_Path;
					txtSSLCertPassword.Text = settingInfo.SSL_Cert_Password;

					// The key has no visible field. It leaves in hfKey and returns as
					// Request.Form["hfKey"] in Save.
					hfKey.Value = settingInfo.Payment_Interface_ID;

					#endregion
				}

				#endregion
			}
		}

		/// <summary>
		/// 保存数据。
		/// </summary>
		/// <param name="saveStatus"></param>
		/// <param name="errorInfo"></param>
		/// <returns></returns>
		private bool Save(out string saveStatus, out string errorInfo)
		{
			// Always "0"; Page_Load receives it in succTips and does not read it.
			saveStatus = "0";
			errorInfo = string.Empty;

			// A fresh entity is built from the form only, so Notify_URL is never set here before
			// Update.
			settingInfo = new SettingInfo();

			settingInfo.Payment_Interface_ID = Request.Form["hfKey"];

			#region 接收表单提交的值

			try
			{
				settingInfo.AppID = Request.Form["txtAppID"];
				settingInfo.AppSecret = Request.Form["txtAppSecret"];
				settingInfo.Merchant_ID = Request.Form["txtMerchantID"];
				settingInfo.APIKey = Request.Form["txtAPIKey"];
				settingInfo.SSL_Cert_Path = Request.Form["txtSSLCertPath"];
				settingInfo.SSL_Cert_Password = Request.Form["txtSSLCertPassword"];

				// Only these four fields are required, so the certificate path and password may be
				// empty. Validation messages start with "01|", while the exception messages below
				// do not.
				if (string.IsNullOrEmpty(settingInfo.AppID))
				{
					errorInfo = "01|“公众号AppID”不能为空！";
					return false;
				}

				if (string.IsNullOrEmpty(settingInfo.AppSecret))
				{
					errorInfo = "01|“公众号AppSecret”不能为空！";
					return false;
				}

				if (string.IsNullOrEmpty(settingInfo.Merchant_ID))
				{
					errorInfo = "01|“商户号”不能为空！";
					return false;
				}

				if (string.IsNullOrEmpty(settingInfo.APIKey))
				{
					errorInfo = "01|“API密钥”不能为空！";
					return false;
				}
			}
			catch (Exception ex)
			{
				errorInfo = "数据赋值及校验失败：" + ex.Message;

				return false;
			}

			#endregion

			#region 保存数据

			try
			{
				#region 定义局部变量

				List<String> listIDs = new List<string>();
				string err = null;

				#endregion


				#region 执行操作
				// On false, err passes on unchanged; if it is empty, Page_Load reports it as an
				// unknown act.
				if (!setting.Update(settingInfo, out err))
				{
					errorInfo = err;
					return false;
				}
				#endregion

				#region 清空相关缓存

				//更新配置信息缓存
				if (Cache["PAYMENT_INTERFACE_WEIXIN_JSAPI_CONFIGINFO"] != null)
				{
					// Only the JSAPI cache key is removed.
					Cache.Remove("PAYMENT_INTERFACE_WEIXIN_JSAPI_CONFIGINFO");
				}

				#endregion

				//
				// 数据保存成功，返回操作成功
				//
				return true;
			}
			catch (Exception ex)
			{
				errorInfo = "执行保存时发生异常：" + ex.Message;

				return false;
			}

			#endregion
		}

	}
}
