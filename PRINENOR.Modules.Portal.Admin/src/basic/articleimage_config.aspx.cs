/*
 * Edits article image settings: three image sizes and a group of watermark options, each stored as
 * a configuration item. A request whose query string carries act=save (any letter case) makes Save
 * read the posted form fields, validate them and write each setting through
 * SystemConfig.BizConfig. The outcome goes back through ResponseOk or ResponseError, and Page_Load
 * then returns without filling the controls. A first request without act loads all configuration
 * rows once and fills each text box and dropdown from the row whose key matches. After a save,
 * ReloadSystemConfig is called, and a replaced watermark image file is removed from disk.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using PRINENOR.FX.WebBase;

using PRINENOR.Modules.Portal.Core.Config;
using PRINENOR.Modules.Portal.Core.Config.Entity;

using PRINENOR.Modules.Portal.Core.Business.Basic;

namespace PRINENOR.Modules.Portal.Admin.basic
{
    /// <summary>
    /// articleimage_config 的摘要说明。
    /// </summary>
    public partial class articleimage_config : PRINENOR.Modules.Portal.WebBase.BasePage_Edit
    {
        #region PageLoad

        protected void Page_Load(object sender, EventArgs e)
        {
            // 检索参数合法性校验
            // -------------------------
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                #region act不为空的请求

                // Lowercasing lets "Save" or "SAVE" match the case label below.
                act = act.ToLower();

                bool isSuccess = false;
                string saveStatus = null;
                string errorInfo = null;

                // Only "save" is handled; any other act leaves isSuccess false and errorInfo null.
                switch (act)
                {
                    case "save":
                        isSuccess = Save(out saveStatus, out errorInfo);
                        break;
                }

                // Save returns true only after setting saveStatus to "1" (every item stored) or
                // "2" (some items failed). A false result means validation or an exception stopped
                // it, and errorInfo holds the reason.
                if (isSuccess)
                {
                    if (saveStatus == "0")
                    {
                        ResponseError("保存失败！");
                        return;
                    }
                    else if (saveStatus == "1")
                    {
                        ResponseOk();
                        return;
                    }
                    else if (saveStatus == "2")
                    {
                        // errorInfo here is the list built by Save, with each failed item followed
                        // by "<br/>".
                        ResponseError("部分设置项保存失败：<br/>" + errorInfo);
                        return;
                    }
                }
                else
                {
                    if (string.IsNullOrEmpty(act))
                        errorInfo = "未知的参数值：act=" + act;

                    ResponseError(errorInfo);
                    return;
                }

                return;

                #endregion
            }

            if (!Page.IsPostBack)
            {
                // The whole configuration table is fetched once and searched per key by
                // GetConfigValue, rather than queried once per control.
                DataTable dtbConfigData = SystemConfig.BizConfig.GetConfigItemDataList();

                // GetConfigValue throws when a key has no row, and these text box assignments have
                // no catch, so a missing size key stops the page load.
                txtArticleImageSSize.Text = GetConfigValue(dtbConfigData, "ARTICLE_IMAGE_S_SIZE");
                txtArticleImageMSize.Text = GetConfigValue(dtbConfigData, "ARTICLE_IMAGE_M_SIZE");
                txtArticleImageLSize.Text = GetConfigValue(dtbConfigData, "ARTICLE_IMAGE_L_SIZE");

                try
                {
                    // Setting SelectedValue to a value that is not in the list throws. The empty
                    // catch then leaves the list cleared, so it shows its default item. The same
                    // applies to a missing key.
                    ddlArticleImageWatermarkEnabled.ClearSelection();
                    ddlArticleImageWatermarkEnabled.SelectedValue = GetConfigValue(dtbConfigData, "ARTICLE_IMAGE_WATERMARK_ENABLED");
                }
                catch { }

                try
                {
                    ddlArticleImageWatermarkType.ClearSelection();
                    ddlArticleImageWatermarkType.SelectedValue = GetConfigValue(dtbConfigData, "ARTICLE_IMAGE_WATERMARK_TYPE");
                }
                catch { }

                txtArticleImageWatermarkText.Text = GetConfigValue(dtbConfigData, "ARTICLE_IMAGE_WATERMARK_TEXT");
                txtArticleImageWatermarkSrcImage.Text = GetConfigValue(dtbConfigData, "ARTICLE_IMAGE_WATERMARK_SRCIMAGE");

                try
                {
                    ddlArticleImageWatermarkTextSize.ClearSelection();
                    ddlArticleImageWatermarkTextSize.SelectedValue = GetConfigValue(dtbConfigData, "ARTICLE_IMAGE_WATERMARK_TEXTSIZE");
                }
                catch { }

                txtArticleImageWatermarkTextColor.Text = GetConfigValue(dtbConfigData, "ARTICLE_IMAGE_WATERMARK_TEXTCOLOR");

                try
                {
                    ddlArticleImageWatermarkFontFamily.ClearSelection();
                    ddlArticleImageWatermarkFontFamily.SelectedValue = GetConfigValue(dtbConfigData, "ARTICLE_IMAGE_WATERMARK_FONTFAMILY");
                }
                catch { }

                try
                {
                    ddlArticleImageWatermarkPosition.ClearSelection();
                    ddlArticleImageWatermarkPosition.SelectedValue = GetConfigValue(dtbConfigData, "ARTICLE_IMAGE_WATERMARK_POSITION");
                }
                catch { }

                try
                {
                    ddlArticleImageWatermarkOpacity.ClearSelection();
                    ddlArticleImageWatermarkOpacity.SelectedValue = GetConfigValue(dtbConfigData, "ARTICLE_IMAGE_WATERMARK_OPACITY");
                }
                catch { }
            }
        }

        /// <summary>
        /// Finds rows with the DataTable filter expression ConfigKey='KEY' and returns the first
        /// row's ConfigValue as a string. With no match, drs[0] throws IndexOutOfRangeException. A
        /// DBNull value becomes "" through ToString.
        /// </summary>
        private string GetConfigValue(DataTable dtbConfigData, string key)
        {
            DataRow[] drs = dtbConfigData.Select("ConfigKey='" + key + "'");
            DataRow dr = drs[0];
            return dr["ConfigValue"].ToString();
        }

        #endregion

        /// <summary>
        /// Returns false with errorInfo set when a field fails validation or an exception occurs.
        /// Otherwise it returns true with saveStatus "1" or "2". saveStatus starts at "0" so it is
        /// assigned on every path.
        /// </summary>
        private bool Save(out string saveStatus, out string errorInfo)
        {
            saveStatus = "0";
            errorInfo = string.Empty;

            string articleImageSSize = "", articleImageMSize = "", articleImageLSize = "";

            string articleImageWatermarkEnabled = "", articleImageWatermarkType = "",
                articleImageWatermarkText = "", articleImageWatermarkSrcImage = "",
                articleImageWatermarkTextSize = "", articleImageWatermarkTextColor = "",
                articleImageWatermarkFontFamily = "",
                articleImageWatermarkPosition = "",
                articleImageWatermarkOpacity = "";

            try
            {
                // The Request.Form keys match the control IDs. A field that was not posted gives
                // null, which the empty checks below treat like an empty value.
                articleImageSSize = Request.Form["txtArticleImageSSize"];
                articleImageMSize = Request.Form["txtArticleImageMSize"];
                articleImageLSize = Request.Form["txtArticleImageLSize"];

                articleImageWatermarkEnabled = Request.Form["ddlArticleImageWatermarkEnabled"];
                articleImageWatermarkType = Request.Form["ddlArticleImageWatermarkType"];
                articleImageWatermarkText = Request.Form["txtArticleImageWatermarkText"];
                articleImageWatermarkSrcImage = Request.Form["txtArticleImageWatermarkSrcImage"];

                articleImageWatermarkTextSize = Request.Form["ddlArticleImageWatermarkTextSize"];
                articleImageWatermarkTextColor = Request.Form["txtArticleImageWatermarkTextColor"];
                articleImageWatermarkFontFamily = Request.Form["ddlArticleImageWatermarkFontFamily"];

                articleImageWatermarkPosition = Request.Form["ddlArticleImageWatermarkPosition"];
                articleImageWatermarkOpacity = Request.Form["ddlArticleImageWatermarkOpacity"];

                // 参数校验
                if (string.IsNullOrEmpty(articleImageSSize))
                {
                    errorInfo = "01|“小图尺寸”不能为空！";
                    return false;
                }

                if (string.IsNullOrEmpty(articleImageMSize))
                {
                    errorInfo = "01|“中图尺寸”不能为空！";
                    return false;
                }

                if (string.IsNullOrEmpty(articleImageLSize))
                {
                    errorInfo = "01|“大图尺寸”不能为空！";
                    return false;
                }

                // A size must contain the multiplication sign "×". For example, "120×90" passes,
                // while "120x90" written with the letter x is rejected.
                if (articleImageSSize.IndexOf("×") == -1)
                {
                    errorInfo = "01|“小图尺寸”不符合要求！";
                    return false;
                }

                if (articleImageMSize.IndexOf("×") == -1)
                {
                    errorInfo = "01|“中图尺寸”不符合要求！";
                    return false;
                }

                if (articleImageLSize.IndexOf("×") == -1)
                {
                    errorInfo = "01|“大图尺寸”不符合要求！";
                    return false;
                }

                // An empty colour is stored as black, so the setting is never saved blank.
                if (string.IsNullOrEmpty(articleImageWatermarkTextColor))
                {
                    articleImageWatermarkTextColor = "#000000";
                }
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            try
            {
                List<string> errItems = new List<string>();
                // Every update is attempted even after an earlier one fails, so settings can be
                // saved in part. Each failure adds one message to errItems.
                if (!SystemConfig.BizConfig.UpdateConfigItemToDB("ARTICLE_IMAGE_S_SIZE", articleImageSSize)) errItems.Add("保存“小图尺寸”失败！");
                if (!SystemConfig.BizConfig.UpdateConfigItemToDB("ARTICLE_IMAGE_M_SIZE", articleImageMSize)) errItems.Add("保存“中图尺寸”失败！");
                if (!SystemConfig.BizConfig.UpdateConfigItemToDB("ARTICLE_IMAGE_L_SIZE", articleImageLSize)) errItems.Add("保存“大图尺寸”失败！");

                if (!SystemConfig.BizConfig.UpdateConfigItemToDB("ARTICLE_IMAGE_WATERMARK_ENABLED", articleImageWatermarkEnabled)) errItems.Add("保存“图片水印”失败！");
                if (!SystemConfig.BizConfig.UpdateConfigItemToDB("ARTICLE_IMAGE_WATERMARK_TYPE", articleImageWatermarkType)) errItems.Add("保存“水印类型”失败！");
                if (!SystemConfig.BizConfig.UpdateConfigItemToDB("ARTICLE_IMAGE_WATERMARK_TEXT", articleImageWatermarkText)) errItems.Add("保存“水印文字”失败！");
                // The else branch runs only when the new image name was stored and differs from
                // the one held in PortalConfig.BizConfigInfo. That earlier name is then used to
                // locate the old file.
                if (!SystemConfig.BizConfig.UpdateConfigItemToDB("ARTICLE_IMAGE_WATERMARK_SRCIMAGE", articleImageWatermarkSrcImage)) errItems.Add("保存“水印图片”失败！");
                else if (articleImageWatermarkSrcImage != PortalConfig.BizConfigInfo.Article_Image_Watermark_SrcImage)
                {
                    // 删除原先图片文件：设置已改为新上传的图片
                    string distFsPath = ResourceConfig.GetArticleWatermarkImagePhyFolder() + "\\" + PortalConfig.BizConfigInfo.Article_Image_Watermark_SrcImage;
                    // The old file is deleted only if it exists under the watermark image folder.
                    if (System.IO.File.Exists(distFsPath)) System.IO.File.Delete(distFsPath);
                }

                if (!SystemConfig.BizConfig.UpdateConfigItemToDB("ARTICLE_IMAGE_WATERMARK_TEXTSIZE", articleImageWatermarkTextSize)) errItems.Add("保存“文字大小”失败！");
                if (!SystemConfig.BizConfig.UpdateConfigItemToDB("ARTICLE_IMAGE_WATERMARK_TEXTCOLOR", articleImageWatermarkTextColor)) errItems.Add("保存“文字颜色”失败！");
                if (!SystemConfig.BizConfig.UpdateConfigItemToDB("ARTICLE_IMAGE_WATERMARK_FONTFAMILY", articleImageWatermarkFontFamily)) errItems.Add("保存“文字字体”失败！");

                if (!SystemConfig.BizConfig.UpdateConfigItemToDB("ARTICLE_IMAGE_WATERMARK_POSITION", articleImageWatermarkPosition)) errItems.Add("保存“水印位置”失败！");
                if (!SystemConfig.BizConfig.UpdateConfigItemToDB("ARTICLE_IMAGE_WATERMARK_OPACITY", articleImageWatermarkOpacity)) errItems.Add("保存“水印透明度”失败！");

                // For example, failures on the watermark text and the text size give saveStatus
                // "2". errorInfo is then "保存“水印文字”失败！<br/>保存“文字大小”失败！<br/>".
                if (errItems.Count == 0)
                {
                    saveStatus = "1";
                }
                else if (errItems.Count > 0)
                {
                    saveStatus = "2";
                    foreach (string item in errItems)
                    {
                        errorInfo += item + "<br/>";
                    }
                }

                // The reload runs even when some items failed, so the stored values that succeeded
                // take effect.
                ReloadSystemConfig();

                return true;
            }
            catch (Exception ex)
            {
                // If an exception occurs partway, the updates already made stay stored and
                // ReloadSystemConfig is skipped.
                errorInfo = "执行保存时发生异常：" + ex.Message;
                return false;
            }
        }
    }
}
