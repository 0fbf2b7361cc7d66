/*
 * Admin page for the WAP interface settings, with two modes chosen by the act query value. With
 * act present it handles an AJAX request, where only "save" is known, answers through ResponseOk
 * or ResponseError and stops. Without act, the first GET loads the interface record and the stored
 * settings into the form controls. Save reads the posted fields, requires four of them, writes
 * them through Setting.Update and drops the cached config entry.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Payonline.Core.Business;
using PRINENOR.Modules.Payonline.Core.Models;
using PRINENOR.Modules.Plugins.Payment.Zhifubao_WAP.ClassLibrary.Business;
using PRINENOR.Modules.Plugins.Payment.Zhifubao_WAP.ClassLibrary.Model;

namespace PRINENOR.Modules.Plugins.Payment.Zhifubao_WAP
{
    public partial class config : BasePage
    {
        #region 属性
        /// <summary>
        /// One Setting instance serves both the initial load and Save.
        /// </summary>
        Setting setting = new Setting();

        public string interfaceName = string.Empty;
        /// <summary>
        /// Public so the page markup can read it; it starts as an empty object, so it is non-null
        /// before Page_Load fills it.
        /// </summary>
        public SettingInfo settingInfo = new SettingInfo();
        public PaymentInterfaceInfo interfaceInfo = new PaymentInterfaceInfo();

        #endregion

        #region 页面加载
        /// <summary>
        /// 页面加载
        /// </summary>
        protected void Page_Load(object sender, EventArgs e) {
            //ajax操作
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act)) {
                // Lowercased so that "Save" or "SAVE" also match.
                act = act.ToLower();
                bool result = false;
                string saveStatus = null;
                string errorInfo = null;
                switch (act) {
                    case "save":
                        result = Save(out saveStatus, out errorInfo);
                        break;
                }

                // Any act other than "save" leaves result false and errorInfo null, which gives
                // the unknown-act message.
                if (result) {
                    ResponseOk();
                }
                else {
                    if (string.IsNullOrEmpty(errorInfo)) {
                        errorInfo = "未知的参数值：act=" + act;
                    }

                    // The return after this response keeps the AJAX request from falling into the
                    // form-display branch.
                    ResponseError(errorInfo);
                }

                //本次操作结束
                return;
            }

            //页面操作
            //显示编辑界面
            if (!Page.IsPostBack) {
                var interfaceID = Request.QueryString["interfaceID"];
                // interfaceID comes from the query string, while settingInfo below comes from the
                // table whatever that ID is.
                interfaceInfo = new PaymentInterface().GetEntity(interfaceID);

                #region 显示参数设置的值

                settingInfo = setting.GetEntity();

                //合作身份者ID
                txtPartner.Text = settingInfo.Partner;

                //收款支付宝用户ID
                txtSellerID.Text = settingInfo.Seller_ID;

                //收款支付宝账号
                txtSellerAccountNo.Text = settingInfo.Seller_Account_No;

                //MD5密钥
                txtMD5Key.Text = settingInfo.MD5Key;

                //当交易状态为TRADE_SUCCESS时调用模版消息url
                txtNotifyURL.Text = settingInfo.Notify_URL;

                //接口编号
                hfKey.Value = settingInfo.Payment_Interface_ID;
                #endregion
            }
        }
        #endregion

        #region 参数设置保存
        /// <summary>
        /// 参数设置保存
        /// </summary>
        /// <returns>是否保存成功</returns>
        private bool Save(out string saveStatus, out string errorInfo) {
            saveStatus = "0";
            errorInfo = string.Empty;            
            
            #region 获取要存储到参数集合对象中的参数值

            // The interface ID comes back from the hfKey hidden field that the first load filled.
            settingInfo = new SettingInfo() {
                Payment_Interface_ID = Request.Form["hfKey"]
            };

            try {
                //合作身份者ID
                settingInfo.Partner = Request.Form["txtPartner"];

                //收款支付宝用户ID
                settingInfo.Seller_ID = Request.Form["txtSellerID"];

                //收款支付宝账号
                settingInfo.Seller_Account_No = Request.Form["txtSellerAccountNo"];

                //MD5密钥
                settingInfo.MD5Key = Request.Form["txtMD5Key"];

                //当交易状态为TRADE_SUCCESS时调用模版消息url
                settingInfo.Notify_URL = Request.Form["txtNotifyURL"];

                // Error texts carry a "01|" prefix, and Notify_URL is the one field allowed to be
                // empty.
                if (string.IsNullOrEmpty(settingInfo.Partner)) {
                    errorInfo = "01|“合作身份者ID”不能为空！";
                    return false;
                }

                if (string.IsNullOrEmpty(settingInfo.Seller_ID)) {
                    errorInfo = "01|“收款支付宝用户ID”不能为空！";
                    return false;
                }

                if (string.IsNullOrEmpty(settingInfo.Seller_Account_No)) {
                    errorInfo = "01|“收款支付宝账号”不能为空！";
                    return false;
                }

                if (string.IsNullOrEmpty(settingInfo.MD5Key)) {
                    errorInfo = "01|“MD5密钥”不能为空！";
                    return false;
                }
            }
            catch (Exception ex) {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }
            #endregion

            #region 持久化保存设置的值

            try {
                string retInfo = null;
                // Update returns false when the table has no row, and its message is passed on as
                // the error.
                bool updateResult = setting.Update(settingInfo, out retInfo);
                if (!updateResult) {
                    errorInfo = retInfo;
                    return false;
                }

                //将保存后的配置值放入缓存中供在线支付使用
                if (Cache["PAYMENT_INTERFACE_ZHIFUBAO_WAP_CONFIGINFO"] != null) {
                    // Removing the entry keeps values from before the save from being served out
                    // of the cache.
                    Cache.Remove("PAYMENT_INTERFACE_ZHIFUBAO_WAP_CONFIGINFO");
                }

                return true;
            }
            catch (Exception ex) {
                errorInfo = "执行保存时发生异常：" + ex.Message;
                return false;
            }

            #endregion
        }
        #endregion

    }
}
