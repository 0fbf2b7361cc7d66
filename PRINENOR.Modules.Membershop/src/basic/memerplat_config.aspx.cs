/*
 * Lets an administrator view and edit five member-centre configuration items: the on/off switch,
 * the PC and mobile banner images, and their link targets. A normal first GET fills the controls
 * from the config table read through BizConfig. A request that carries an act query value is
 * handled as an AJAX call instead. Its only action, save, reads the posted form fields, writes
 * each item back one at a time and answers through ResponseOk or ResponseError. Once a save gets
 * past the form reading, the cached system config is dropped, so later reads see the new values.
 */
using System;
using System.Collections.Generic;
using System.Data;
using PRINENOR.Modules.Membershop.WebBase;

using static PRINENOR.FX.Core.Config.SystemConfig;
namespace PRINENOR.Modules.Membershop.basic
{
    public class memerplat_config : BasePage_Edit
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.DropDownList ddlMyCenterEnabled;
        protected PRINENOR.Controls.TextBox txtCustomBanner;
        protected PRINENOR.Controls.TextBox txtCustomBannerLink;
        protected PRINENOR.Controls.TextBox txtCustomBannerMobile;
        protected PRINENOR.Controls.TextBox txtCustomBannerMobileLink;
        protected System.Web.UI.WebControls.HiddenField hfKey;
        protected PRINENOR.Controls.Hint Hint1;
        protected System.Web.UI.WebControls.ValidationSummary ValidationSummary1;

        #region 页面事件处理

        protected void Page_Load(object sender, EventArgs e)
        {
            #region 处理AJAX请求

            // Any non-empty act skips the normal page setup. The method always returns after
            // answering, so the controls are never bound on such requests.
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                // Matching ignores case, so act=SAVE and act=save both reach Save.
                act = act.ToLower();
                bool isSuccess = false;
                string result = null;
                string errorInfo = null;
                switch (act)
                {
                    case "save":
                        isSuccess = Save(out result, out errorInfo);
                        break;
                    default:
                        break;
                }
                // Save reports the outcome in result: "1" means all five items were written, and
                // "2" means some writes failed and errorInfo lists them. A false return means an
                // exception occurred, and errorInfo holds its message.
                if (isSuccess)
                {
                    if (result == "0")
                    {
                        ResponseError("保存失败！");
                        return;
                    }
                    else if (result == "1")
                    {
                        ResponseOk();
                        return;
                    }
                    else if (result == "2")
                    {
                        // For example, if the two link items fail, errorInfo holds their two
                        // messages, each followed by <br/>, appended after this prefix.
                        ResponseError("部分设置项保存失败：<br/>" + errorInfo);
                        return;
                    }
                }
                else
                {
                    if (string.IsNullOrEmpty(act))
                    {
                        errorInfo = "未知的参数值：act=" + act;
                    }
                    ResponseError(errorInfo);
                }
                return;
            }

            #endregion

            // Only the first GET fills the form; on postbacks the controls keep the posted values.
            if (!Page.IsPostBack)
            {
                DataTable dtbConfigData = BizConfig.GetConfigItemDataList();
                txtCustomBanner.Text = this.GetConfigValue(dtbConfigData, "MYCENTER_BANNER");
                txtCustomBannerLink.Text = this.GetConfigValue(dtbConfigData, "MYCENTER_BANNER_LINK");
                txtCustomBannerMobile.Text = this.GetConfigValue(dtbConfigData, "MYCENTER_MOBILE_BANNER");
                txtCustomBannerMobileLink.Text = this.GetConfigValue(dtbConfigData, "MYCENTER_MOBILE_BANNER_LINK");
                try
                {
                    // SelectedValue throws when the stored value is not one of the list items. The
                    // empty catch then leaves the list cleared instead of failing the page.
                    this.ddlMyCenterEnabled.ClearSelection();
                    this.ddlMyCenterEnabled.SelectedValue = this.GetConfigValue(dtbConfigData, "MYCENTER_ENABLED");
                }
                catch { }
            }
        }

        #endregion

        #region 内部函数

        /// <summary>
        /// Takes the first row whose ConfigKey equals key and returns its ConfigValue as text. With
        /// no matching row the [0] index throws, so every key read here must exist in the table.
        /// </summary>
        private string GetConfigValue(DataTable dtbConfigData, string key)
        {
            return dtbConfigData.Select("ConfigKey='" + key + "'")[0]["ConfigValue"].ToString();
        }

        private bool Save(out string saveStatus, out string errorInfo)
        {
            // These defaults are what the caller sees when an exception ends the method early.
            saveStatus = "0";
            errorInfo = string.Empty;

            string txtCustomBanner = ""
                , txtCustomBannerLink = ""
                , txtCustomBannerMobile = ""
                , txtCustomBannerMobileLink = ""
                , ddlMyCenterEnabled = "";
            try
            {
                // Values come straight from Request.Form by the controls' names. A field that was
                // not posted yields null, which is passed on to the update as it is.
                txtCustomBanner = Request.Form["txtCustomBanner"];
                txtCustomBannerLink = Request.Form["txtCustomBannerLink"];
                txtCustomBannerMobile = Request.Form["txtCustomBannerMobile"];
                txtCustomBannerMobileLink = Request.Form["txtCustomBannerMobileLink"];
                ddlMyCenterEnabled = Request.Form["ddlMyCenterEnabled"];
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            try
            {
                List<string> resultList = new List<string>();

                // Every item is attempted even if an earlier one fails. Each failure only adds a
                // message, so the outcome can be a partial save.
                if (!BizConfig.UpdateConfigItemToDB("MYCENTER_BANNER", txtCustomBanner))
                {
                    resultList.Add("保存“自助平台（PC版）Banner”失败！");
                }
                if (!BizConfig.UpdateConfigItemToDB("MYCENTER_BANNER_LINK", txtCustomBannerLink))
                {
                    resultList.Add("保存“PC版Banner链接网址”失败！");
                }
                if (!BizConfig.UpdateConfigItemToDB("MYCENTER_MOBILE_BANNER", txtCustomBannerMobile))
                {
                    resultList.Add("保存“自助平台（手机版）Banner”失败！");
                }
                if (!BizConfig.UpdateConfigItemToDB("MYCENTER_MOBILE_BANNER_LINK", txtCustomBannerMobileLink))
                {
                    resultList.Add("保存“手机版Banner链接网址”失败！");
                }
                if (!BizConfig.UpdateConfigItemToDB("MYCENTER_ENABLED", ddlMyCenterEnabled))
                {
                    resultList.Add("保存“是否启用会员自助平台”失败！");
                }

                if (resultList.Count == 0)
                {
                    saveStatus = "1";
                }
                else if (resultList.Count > 0)
                {
                    saveStatus = "2";
                    foreach (string item in resultList)
                    {
                        errorInfo += item + "<br/>";
                    }
                }

                //移除系统配置缓存
                if (Cache["SYSTEM_BIZCONFIG"] != null)
                {
                    // The cache is dropped after every save that reaches this point, whether all,
                    // some or none of the writes succeeded.
                    Cache.Remove("SYSTEM_BIZCONFIG");
                }

                return true;
            }
            catch (Exception ex)
            {
                errorInfo = "执行保存时发生异常：" + ex.Message;
                return false;
            }
        }

        #endregion
    }
}
