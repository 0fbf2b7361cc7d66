/*
 * Backs the admin page that shows and saves the WeChat payment settings. With no act in the query
 * string, a first load fills the text boxes from Business.Setting.GetEntity and puts Factory_Code
 * into the hidden field hfKey. With act=save, Save reads the posted fields, checks the four
 * required ones, writes all four tables through Business.Setting.Update and clears the cached
 * settings. Save rebuilds the entity only from Request.Form, so the hidden field is how
 * Factory_Code survives the round trip.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using PRINENOR.Modules.Plugins.Payment.Weixin_.ClassLibrary.Model;
using PRINENOR.Modules.Plugins.Payment.Weixin_.ClassLibrary.Business;
using PRINENOR.Modules.Membershop.WebBase;


namespace PRINENOR.Modules.Plugins.Payment.Weixin_
{
    public partial class config : BasePage
    {
        /// <summary>
        /// Created for each page instance, so each request gets its own business object and
        /// data-access state.
        /// </summary>
        private Setting setting = new Setting(); 
        public SettingInfo settingInfo = new SettingInfo();

        protected void Page_Load(object sender, EventArgs e)
        {
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                // Lowercased so that act=SAVE or act=Save also reaches the save branch.
                act = act.ToLower();
                bool isSaved = false;
                string saveStatus = null;
                string response = null;

                switch (act)
                {                   
                    case "save": //点击保存按钮
                        isSaved = Save(out saveStatus, out response);
                        break;
                    default:
                        break;
                }

                // isSaved stays false for any act other than save, so those requests fall into the
                // error branch.
                if (isSaved)
                {
                    ResponseOk();
                }
                else
                {
                    // Only unknown acts get this generic message; a failed save keeps the
                    // errorInfo that Save produced.
                    if (act != "save")
                    {
                        response = "未知的参数值：act=" + act;
                    }
                    ResponseError(response);
                }
            }
            else
            {
                // Skipped on postback so that values the user typed are not replaced by the stored
                // ones.
                if (!(Page.IsPostBack))
                {
                    settingInfo = setting.GetEntity();
                    txtAppID.Text = settingInfo.AppID;
                    txtAppSecret.Text = settingInfo.AppSecret;
                    txtMerchantID.Text = settingInfo.Merchant_ID;
                    txtAPIKey.Text = settingInfo.APIKey;
                    txtSSLCertPath.Text = settingInfo.SSL_Cert_Path;
                    txtSSLCertPassword.Text = settingInfo.SSL_Cert_Password;
                    hfKey.Value = settingInfo.Factory_Code;
                }
            }
        }

        #region Method

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="saveStatus"></param>
        /// <param name="errorInfo"></param>
        /// <returns></returns>
        private bool Save(out string saveStatus, out string errorInfo)
        {
            // saveStatus is set but never changed, so callers always get "0".
            saveStatus = "0";
            errorInfo = string.Empty;

            // A fresh entity means any field not read from the form, such as Notify_URL, is sent
            // to the database as an empty string.
            settingInfo = new SettingInfo();
            settingInfo.Factory_Code = Request.Form["hfKey"];
            try
            {
                settingInfo.AppID = Request.Form["txtAppID"];
                settingInfo.AppSecret = Request.Form["txtAppSecret"];
                settingInfo.Merchant_ID = Request.Form["txtMerchantID"];
                settingInfo.APIKey = Request.Form["txtAPIKey"];
                settingInfo.SSL_Cert_Path = Request.Form["txtSSLCertPath"];
                settingInfo.SSL_Cert_Password = Request.Form["txtSSLCertPassword"];

                // Checks run in this order and stop at the first empty field. For example, with
                // AppID and APIKey both blank, only the AppID message is returned. The SSL
                // certificate fields are optional. A field missing from the post reads as null,
                // which the getter turns into "", so it fails the same check.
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

            try
            {
                string msg = null;

                // Update throws on database errors, and the catch below turns that into a message.
                // A false result means at least one of the four tables had no row to update.
                if (setting.Update(settingInfo, out msg))
                {
                    //清除已被缓存的内容，以便系统重新加载
                    if (Cache["PAYMENT_INTERFACE_WEIXIN_JSAPI_CONFIGINFO"] != null)
                    {
                        Cache.Remove("PAYMENT_INTERFACE_WEIXIN_JSAPI_CONFIGINFO");
                    }
                    if (Cache["PAYMENT_INTERFACE_WEIXIN_NATIVE_CONFIGINFO"] != null)
                    {
                        Cache.Remove("PAYMENT_INTERFACE_WEIXIN_NATIVE_CONFIGINFO");
                    }
                    if (Cache["PAYMENT_INTERFACE_WEIXIN_MICROPAY_CONFIGINFO"] != null)
                    {
                        Cache.Remove("PAYMENT_INTERFACE_WEIXIN_MICROPAY_CONFIGINFO");
                    }
                    if (Cache["PAYMENT_INTERFACE_WEIXIN_CONFIGINFO_BASIC"] != null)
                    {
                        Cache.Remove("PAYMENT_INTERFACE_WEIXIN_CONFIGINFO_BASIC");
                    }
                    return true;
                }
                else
                {
                    errorInfo = msg;
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "执行保存时发生异常：" + ex.Message;
                return false;
            }
        }

        #endregion Method
    }//Class_End
}
