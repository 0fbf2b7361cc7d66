/*
 * Admin page for the Alipay PC payment settings. A request with an act query value is treated as
 * an AJAX call: "save" runs Save and answers through ResponseOk or ResponseError, and any other
 * value answers with an error. A request without act fills the five text boxes and the hidden key
 * from the stored settings on first load. Save builds a SettingInfo from the posted form, requires
 * Partner, Seller_ID, Seller_Account_No and MD5Key, writes it through Setting.Update and removes
 * the cached configuration.
 */
using System;
using System.Collections.Generic;
using System.Web;
using PRINENOR.FX.WebBase;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Payonline.Core;
using PRINENOR.Modules.Payonline.Core.Enums;
using PRINENOR.Modules.Payonline.Core.Models;
using PRINENOR.Modules.Payonline.Core.Business;
using PRINENOR.Modules.Plugins.Payment.Zhifubao_PC.ClassLibrary.Model;
using PRINENOR.Modules.Plugins.Payment.Zhifubao_PC.ClassLibrary.Business;


namespace PRINENOR.Modules.Plugins.Payment.Zhifubao_PC
{
    /// <summary>
    /// 支付宝（及时到账支付）接口插件安装/修改页。
    /// 
    /// 重要：
    ///     此页需要在“管理后台”中显示。
    /// </summary>
    public partial class config : PRINENOR.Modules.Membershop.WebBase.BasePage
    {
        #region 变量

        /// <summary>
        /// Shared by the first-load read and Save.
        /// </summary>
        private Setting setting = new Setting();

        public SettingInfo settingInfo = new SettingInfo();
        /// <summary>
        /// Loaded on first load from the interfaceID query value.
        /// </summary>
        public PaymentInterfaceInfo interfaceInfo = new PaymentInterfaceInfo();
        public string interfaceName;

        #endregion

        #region 页事件处理

        protected void Page_Load(object sender, EventArgs e)
        {
            #region 处理AJAX请求

            String act = this.Request.QueryString["act"];
            if (!String.IsNullOrEmpty(act))
            {
                // Lower-cased, so any casing of "save" matches.
                act = act.ToLower();

                bool result = false;
                String saveStatus = null;
                String errorInfo = null;

                switch (act)
                {
                    case "save":
                        {
                            result = Save(out saveStatus, out errorInfo);
                            break;
                        }
                    default:
                        {
                            break;
                        }
                }

                if (result)
                {
                    this.ResponseOk();
                    return;
                }
                else
                {
                    // Save supplies its own message; an unknown act gets one naming the value.
                    if (act != "save")
                    {
                        errorInfo = "未知的参数值：act=" + act;
                    }

                    this.ResponseError(errorInfo);
                    return;
                }
            }

            #endregion

            #region 加载页面

            // AJAX calls have already returned above, so this runs only for the first plain page
            // request.
            if (!this.Page.IsPostBack)
            {
                String key = this.Request.QueryString["interfaceID"];
                this.interfaceInfo = new PaymentInterface().GetEntity(key);

                // An empty table yields empty strings here, so the boxes start blank.
                this.settingInfo = this.setting.GetEntity();

                ((System.Web.UI.WebControls.TextBox)this.txtPartner).Text = this.settingInfo.Partner;
                ((System.Web.UI.WebControls.TextBox)this.txtSellerID).Text = this.settingInfo.Seller_ID;
                ((System.Web.UI.WebControls.TextBox)this.txtSellerAccountNo).Text = this.settingInfo.Seller_Account_No;
                ((System.Web.UI.WebControls.TextBox)this.txtMD5Key).Text = this.settingInfo.MD5Key;
                ((System.Web.UI.WebControls.TextBox)this.txtNotifyURL).Text = this.settingInfo.Notify_URL;
                
                // Carries Payment_Interface_ID back to Save as the hfKey form value.
                this.hfKey.Value = this.settingInfo.Payment_Interface_ID;
            }

            #endregion
        }

        #endregion

        #region AJAX 处理：执行保存

        private bool Save(out String saveStatus, out String errorInfo)
        {
            saveStatus = "0";
            errorInfo = String.Empty;

            #region 收集数据

            this.settingInfo = new SettingInfo();

            // Taken as posted, with no check.
            this.settingInfo.Payment_Interface_ID = Request.Form["hfKey"];
            
            try
            {
                this.settingInfo.Partner = Request.Form["txtPartner"];
                this.settingInfo.Seller_ID = Request.Form["txtSellerID"];

                // 收款支付宝账号
                this.settingInfo.Seller_Account_No = Request.Form["txtSellerAccountNo"];

                this.settingInfo.MD5Key = Request.Form["txtMD5Key"];
                // Notify_URL is optional; a missing value is saved as an empty string through
                // SettingInfo.
                this.settingInfo.Notify_URL = Request.Form["txtNotifyURL"];

                // Checks stop at the first empty required field, so one message is returned per
                // request.
                if ( String.IsNullOrEmpty(this.settingInfo.Partner) )
                {
                    errorInfo = "01|“合作身份者ID”不能为空！";
                    return false;
                }
                if (String.IsNullOrEmpty(this.settingInfo.Seller_ID))
                {
                    errorInfo = "01|“收款支付宝用户ID”不能为空！";
                    return false;
                }
                if (String.IsNullOrEmpty(this.settingInfo.Seller_Account_No))
                {
                    errorInfo = "01|“收款支付宝账号”不能为空！";
                    return false;
                }

                if (String.IsNullOrEmpty(this.settingInfo.MD5Key))
                {
                    errorInfo = "01|“MD5密钥”不能为空！";
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }
            #endregion

            #region 执行保存

            try
            {
                String msg = null;
                // If the table has no row, Update returns false with its not-found message, which
                // becomes errorInfo.
                if (!this.setting.Update(this.settingInfo, out msg))
                {
                    errorInfo = msg;
                    return false;
                }

                // Dropped only after a successful update, so the cached copy of the old settings
                // is not kept.
                if (this.Cache["PAYMENT_INTERFACE_ZHIFUBAO_PC_CONFIGINFO"] != null)
                {
                    this.Cache.Remove("PAYMENT_INTERFACE_ZHIFUBAO_PC_CONFIGINFO");
                }

                return true;
            }
            catch (Exception ex)
            {
                // Save reports every failure through errorInfo and does not throw.
                errorInfo = "执行保存时发生异常：" + ex.Message;
                return false;
            }

            #endregion
        }

        #endregion
    }
}
