/*
 * Admin page for the WeChat native-payment settings, working in two modes. With an act query value
 * it handles an AJAX call: "save" runs Save and answers through ResponseOk or ResponseError, and
 * any other value answers with an error. Without act, the first request loads the interface record
 * and the stored settings and fills the text boxes and the hidden key. Save rebuilds a SettingInfo
 * from the posted form, requires four fields, writes it through Setting.Update and then drops the
 * cached configuration.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.Modules.Plugins.Payment.Weixin_NATIVE.ClassLibrary.Business;
using PRINENOR.Modules.Plugins.Payment.Weixin_NATIVE.ClassLibrary.Model;
using PRINENOR.Modules.Payonline.Core.Models;
using PRINENOR.Modules.Payonline.Core.Business;
using PRINENOR.Modules.Membershop.WebBase;

namespace PRINENOR.Modules.Plugins.Payment.Weixin_NATIVE
{
    /// <summary>
    /// 配置页面
    /// </summary>
    public partial class config : BasePage
    {
        /// <summary>
        /// Settings store used by both the first page load and Save.
        /// </summary>
        Setting setting = new Setting();

        /// <summary>
        /// Replaced by the stored settings on first load and by the posted values in Save.
        /// </summary>
        public SettingInfo settingInfo = new SettingInfo();
        public PaymentInterfaceInfo interfaceInfo = new PaymentInterfaceInfo();

        public string interfaceName;

        protected void Page_Load(object sender, EventArgs e)
        {
            //判断请求的操作
            string act = this.Request.QueryString["act"];

            if (!string.IsNullOrEmpty(act))
            {
                // Lower-cased so "SAVE" or "Save" also reaches the save case.
                act = act.ToLower();

                string saveStatus = null;
                string errorInfo = null;
                bool result = false;
                switch (act)
                {
                    case "save":
                        result = this.Save(out saveStatus, out errorInfo);
                        break;
                    default:
                        break;
                }
                if (result)
                {
                    this.ResponseOk();
                    return;
                }
                else
                {
                    // For "save" the message comes from Save; any other act gets an unknown-value
                    // message.
                    if (act != "save")
                    {
                        errorInfo = "未知的参数值：act=" + act;
                    }
                    this.ResponseError(errorInfo);
                    return;
                }
            }

            // AJAX requests have already returned above, so this only fills the form on the first
            // plain request.
            if (!this.Page.IsPostBack)
            {
                // 读取支付接口信息
                string interfaceID = Request.QueryString["interfaceID"];
                // When interfaceID is absent from the query string, null is passed to GetEntity.
                interfaceInfo = new PaymentInterface().GetEntity(interfaceID);

                // 读取配置信息
                settingInfo = setting.GetEntity();

                txtAppID.Text = settingInfo.AppID;
                txtAppSecret.Text = settingInfo.AppSecret;
                txtMerchantID.Text = settingInfo.Merchant_ID;
                txtAPIKey.Text = settingInfo.APIKey;
                txtSSLCertPath.Text = settingInfo.SSL_Cert_Path;
                txtSSLCertPassword.Text = settingInfo.SSL_Cert_Password;
                // The hidden field carries Payment_Interface_ID back to Save as the hfKey form
                // value.
                hfKey.Value = settingInfo.Payment_Interface_ID;
            }
        }

        /// <summary>
        /// 保存配置信息
        /// </summary>
        /// <returns></returns>
        private bool Save(out string saveStatus, out string errorInfo)
        {
            saveStatus = "0";
            errorInfo = string.Empty;

            // 构造配置对象
            settingInfo = new SettingInfo();

            // Taken from the hidden field as posted, with no check.
            settingInfo.Payment_Interface_ID = Request.Form["hfKey"];
            try
            {
                settingInfo.AppID = Request.Form["txtAppID"];
                settingInfo.AppSecret = Request.Form["txtAppSecret"];
                settingInfo.Merchant_ID = Request.Form["txtMerchantID"];
                settingInfo.APIKey = Request.Form["txtAPIKey"];
                settingInfo.SSL_Cert_Path = Request.Form["txtSSLCertPath"];
                settingInfo.SSL_Cert_Password = Request.Form["txtSSLCertPassword"];

                // 数据校验
                if (string.IsNullOrEmpty(settingInfo.AppID))
                {
                    // Checks run in order and stop at the first empty field, so only one "01|"
                    // message is returned per request.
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
                // The SSL certificate path and password are not required.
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

            try
            {
                string tmpMsg = null;
                // A false result passes Update's own message through as errorInfo.
                if (!setting.Update(settingInfo, out tmpMsg))
                {
                    errorInfo = tmpMsg;
                    return false;
                }

                //清除本地的支付接口配置信息缓存
                if (Cache["PAYMENT_INTERFACE_WEIXIN_NATIVE_CONFIGINFO"] != null)
                {
                    // Removed only after a successful update, so the cached copy of the old
                    // settings is not kept.
                    Cache.Remove("PAYMENT_INTERFACE_WEIXIN_NATIVE_CONFIGINFO");
                }
                return true;
            }
            catch (Exception ex)
            {
                // Every failure path reports through errorInfo; Save itself does not throw.
                errorInfo = "执行保存时发生异常：" + ex.Message;
                return false;
            }
        }
    }
}
