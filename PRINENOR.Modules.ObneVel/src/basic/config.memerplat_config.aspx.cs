/*
 * Edits three settings of the member self-service platform: a mobile banner value, the banner's
 * link and an enable flag. A request carrying act=save is answered as an AJAX call. Page_Load runs
 * Save, which writes each posted value through BizConfig.UpdateConfigItemToDB and drops the cached
 * SYSTEM_BIZCONFIG entry, then replies through ResponseOk or ResponseError and returns before any
 * form setup. Without act, the first GET fills the three controls from the config table through
 * GetConfigValue.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Modules.ObneVel.Core;

namespace PRINENOR.Modules.ObneVel.basic
{
    public partial class memerplat_config : BasePage_Edit
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                // Lowercasing lets act=SAVE or act=Save match. Any other act falls to default,
                // which leaves result false and errorInfo null, so the reply below names the
                // unknown value.
                act = act.ToLower();
                bool result = false;
                string saveStatus = null;
                string errorInfo = null;
                switch (act)
                {
                    case "save":
                        result = Save(out saveStatus, out errorInfo); break;
                    default: break;
                }

                // result true means Save ran to the end; saveStatus then tells full success ("1") from
                // partial failure ("2"). A false result always carries errorInfo or gets the
                // unknown-act message.
                if (result)
                {
                    if (saveStatus == "0") ResponseError("保存失败！");
                    else if (saveStatus == "1") ResponseOk();
                    else if (saveStatus == "2") ResponseError("部分设置项保存失败：<br/>" + errorInfo);
                }
                else
                {
                    if (string.IsNullOrEmpty(errorInfo))
                        errorInfo = "未知的参数值：act=" + act;
                    ResponseError(errorInfo);
                }
                return;
            }
            #region
            if (!Page.IsPostBack)
            {
                // The whole config table is loaded once, and each control then picks its own row
                // out of it by key.
                DataTable configList = PRINENOR.Modules.ObneVel.Core.Config.SystemConfig.BizConfig.GetConfigItemDataList();
                txtCustomBanner.Text = GetConfigValue(configList, "MYCENTER_MOBILE_BANNER");
                txtCustomBannerLink.Text = GetConfigValue(configList, "MYCENTER_MOBILE_BANNER_LINK");
                // If the stored MYCENTER_ENABLED value matches no dropdown item, setting
                // SelectedValue throws. The empty catch swallows that, and the list stays cleared.
                try
                {
                    ddlMyCenterEnabled.ClearSelection();
                    ddlMyCenterEnabled.SelectedValue = GetConfigValue(configList, "MYCENTER_ENABLED");
                }
                catch { }
            }
            #endregion
        }

        /// <summary>
        /// Picks the row whose ConfigKey equals key and returns its ConfigValue as text. The key is
        /// placed between single quotes in the DataTable filter expression as given, and indexing
        /// [0] throws when no row matches.
        /// </summary>
        private string GetConfigValue(DataTable dtbConfigData, string key)
        {
            return dtbConfigData.Select("ConfigKey='" + key + "'")[0]["ConfigValue"].ToString();
        }

        /// <summary>        
        /// 执行保存操作
        /// </summary>
        /// <param name="saveStatus">执行结果值标志位：0保存失败 1保存成功 2部分保存成功</param>
        /// <param name="errorInfo">执行过程中的错误信息返回</param>
        /// <returns>保存成功返回true 失败返回false</returns>
        private bool Save(out string saveStatus, out string errorInfo)
        {
            saveStatus = "0";
            errorInfo = string.Empty;

            string customBanner = "", customBannerLink = "";
            string m_disableingMemberCenter = "";
            #region 获取记录值
            try
            {
                // Values are read from the raw form post by field name, not through the controls.
                // A field missing from the post gives null, and that null is passed on to the
                // update unchanged.
                customBanner = Request.Form["txtCustomBanner"];
                customBannerLink = Request.Form["txtCustomBannerLink"];
                m_disableingMemberCenter = Request.Form["ddlMyCenterEnabled"];
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }
            #endregion

            try
            {
                // Each setting is written on its own, so a failed write does not stop the next
                // one. A false return adds a message to failedList, while an exception jumps to
                // the outer catch and skips the remaining writes.
                List<string> failedList = new List<string>();
                #region 保存设置项
                if (!PRINENOR.Modules.ObneVel.Core.Config.SystemConfig.BizConfig.UpdateConfigItemToDB("MYCENTER_MOBILE_BANNER", customBanner))
                    failedList.Add("保存“自助平台（手机版）Banner”失败！");

                if (!PRINENOR.Modules.ObneVel.Core.Config.SystemConfig.BizConfig.UpdateConfigItemToDB("MYCENTER_MOBILE_BANNER_LINK", customBannerLink))
                    failedList.Add("保存“Banner链接网址”失败！");

                if (!PRINENOR.Modules.ObneVel.Core.Config.SystemConfig.BizConfig.UpdateConfigItemToDB("MYCENTER_ENABLED", m_disableingMemberCenter))
                    failedList.Add("保存“是否启用会员自助平台”失败！");

                if (failedList.Count == 0)
                {
                    saveStatus = "1";
                }
                else if (failedList.Count > 0)
                {
                    // Failure messages are joined with <br/> for HTML display. If only the link
                    // write fails, errorInfo holds that one message followed by <br/>.
                    saveStatus = "2";
                    foreach (string failedItem in failedList)
                    {
                        errorInfo += failedItem + "<br/>";
                    }
                }
                #endregion

                // The cache entry is removed after full or partial success alike, but not when an
                // update throws.
                if (Cache["SYSTEM_BIZCONFIG"] != null)
                {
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
    }
}
