/*
 * Loads and saves the product image settings: three image size strings and a set of watermark
 * options. A request without "act" fills the form from the stored configuration table on its first
 * load. A request with act=save has Save read the raw posted form, check the three sizes, write
 * each key through UpdateConfigItemToDB and reload the cached configuration. Page_Load then turns
 * Save's return value, status flag and message into ResponseOk or ResponseError. Save compares the
 * posted watermark image name with the cached ShopConfig value before ReloadSystemConfig runs, so
 * that call has to stay last.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using PRINENOR.Modules.Shop.WebBase;
using PRINENOR.Modules.Shop.Core.Config;

namespace PRINENOR.Modules.Shop.Admin.basic
{
    /// <summary>
    /// 产品图片处理设置
    /// </summary>
    public partial class productimage_config : BasePage_Edit
    {
        /// <summary>
        /// This follows the same act/save dispatch and response mapping as the system settings
        /// page.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // The act value comes from the query string, so a save is triggered by the URL and not
            // by a button event.
            string action = Request.QueryString["act"];

            if (!string.IsNullOrEmpty(action))
            {
                // Lower-casing lets "SAVE" or "Save" reach the "save" case.
                action = action.ToLower();

                // This stays false for any act other than "save" and whenever Save returns false.
                bool actSuccess = false;//操作成功标记
                string saveStatus = null;//结果标记
                string errorInfo = null;//出错信息
                switch (action)
                {
                    case "save":
                        // Save returns true only after it has attempted every write and reloaded
                        // the configuration. The outcome itself is carried in saveStatus.
                        actSuccess = this.Save(out saveStatus, out errorInfo);
                        break;

                    default:
                        break;
                }
                if (actSuccess)
                {
                    // The "0" branch is not reached through Save, because Save sets "1" or "2"
                    // before it returns true.
                    if (saveStatus == "0")
                    {
                        ResponseError("保存失败！");
                    }
                    else if (saveStatus == "1")
                    {
                        ResponseOk();
                    }
                    else if (saveStatus == "2")
                    {
                        // errorInfo here is the list of failed items built in Save, each followed
                        // by "<br/>".
                        ResponseError("部分设置项保存失败：<br/>" + errorInfo);
                    }
                }
                else
                {
                    // When Save returns false it always sets a message first. An empty message
                    // therefore means no handler ran, and act=reset, for example, reports
                    // "未知的参数值：act=reset".
                    if (string.IsNullOrEmpty(errorInfo))
                    {
                        errorInfo = "未知的参数值：act=" + action;
                    }
                    // Validation messages such as "01|“小图尺寸”不能为空！" are passed through unchanged,
                    // including the "01|" prefix.
                    ResponseError(errorInfo);
                }
            }
            else
            {
                // On a postback the controls keep their posted state rather than being overwritten
                // from storage.
                if (!Page.IsPostBack)
                {
                    // The table is read once and every lookup below filters it by ConfigKey.
                    DataTable dtbConfigData = PRINENOR.Modules.Shop.Core.Config.SystemConfig.BizConfig.GetConfigItemDataList();
                    // The text box lookups are not wrapped in try blocks, so if any of these keys
                    // is missing the page load fails.
                    txtProductImageSSize.Text = GetConfigValue(dtbConfigData, "PRODUCT_IMAGE_S_SIZE");
                    txtProductImageMSize.Text = GetConfigValue(dtbConfigData, "PRODUCT_IMAGE_M_SIZE");
                    txtProductImageLSize.Text = GetConfigValue(dtbConfigData, "PRODUCT_IMAGE_L_SIZE");
                    // Setting SelectedValue to a value not in the list throws
                    // ArgumentOutOfRangeException. The empty catch leaves the list with nothing
                    // selected instead of failing the page, and a missing config key is swallowed
                    // the same way.
                    try 
                    {
                        // Clearing first makes sure that only the stored value ends up selected.
                        ddlProductImageWatermarkEnabled.ClearSelection();
                        ddlProductImageWatermarkEnabled.SelectedValue = GetConfigValue(dtbConfigData, "PRODUCT_IMAGE_WATERMARK_ENABLED");
                    }
                    catch
                    { }
                    try
                    {
                        ddlProductImageWatermarkType.ClearSelection();
                        ddlProductImageWatermarkType.SelectedValue = GetConfigValue(dtbConfigData, "PRODUCT_IMAGE_WATERMARK_TYPE");
                    }
                    catch
                    { }
                    txtProductImageWatermarkText.Text = GetConfigValue(dtbConfigData, "PRODUCT_IMAGE_WATERMARK_TEXT");
                    txtProductImageWatermarkSrcImage.Text = GetConfigValue(dtbConfigData, "PRODUCT_IMAGE_WATERMARK_SRCIMAGE");
                    try
                    {
                        ddlProductImageWatermarkTextSize.ClearSelection();
                        ddlProductImageWatermarkTextSize.SelectedValue = GetConfigValue(dtbConfigData, "PRODUCT_IMAGE_WATERMARK_TEXTSIZE");
                    }
                    catch
                    { }
                    txtProductImageWatermarkTextColor.Text = GetConfigValue(dtbConfigData, "PRODUCT_IMAGE_WATERMARK_TEXTCOLOR");
                    try
                    {
                        ddlProductImageWatermarkFontFamily.ClearSelection();
                        ddlProductImageWatermarkFontFamily.SelectedValue = GetConfigValue(dtbConfigData, "PRODUCT_IMAGE_WATERMARK_FONTFAMILY");
                    }
                    catch
                    { }
                    try
                    {
                        ddlProductImageWatermarkPosition.ClearSelection();
                        ddlProductImageWatermarkPosition.SelectedValue = GetConfigValue(dtbConfigData, "PRODUCT_IMAGE_WATERMARK_POSITION");
                    }
                    catch
                    { }
                    try
                    {
                        ddlProductImageWatermarkOpacity.ClearSelection();
                        ddlProductImageWatermarkOpacity.SelectedValue = GetConfigValue(dtbConfigData, "PRODUCT_IMAGE_WATERMARK_OPACITY");
                    }
                    catch
                    { }
                }
            }
        }

        /// <summary>
        /// 获取配置项值
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        private string GetConfigValue(DataTable dtbConfigData, string key)
        {
            // As on the system settings page, a missing key throws, because row [0] is read
            // without checking. Outside the try blocks above, that fails the whole page load.
            return dtbConfigData.Select("ConfigKey='" + key + "'")[0]["ConfigValue"].ToString();
        }

        /// <summary>
        /// 数据保存
        /// </summary>
        /// <returns>保存是否成功</returns>
        bool Save(out string saveStatus, out string errorInfo)
        {
            // "0" is the flag left in place on every early return.
            saveStatus = "0";//未知错误
            errorInfo = string.Empty;

            // These defaults are overwritten by Request.Form, which gives null for a field absent
            // from the post.
            string _txtProductImageSSize = "";
            string _txtProductImageMSize = "";
            string _txtProductImageLSize = "";
            string _ddlProductImageWatermarkEnabled = "";
            string _ddlProductImageWatermarkType = "";
            string _txtProductImageWatermarkText = "";
            string _txtProductImageWatermarkSrcImage = "";
            string _ddlProductImageWatermarkTextSize = "";
            string _txtProductImageWatermarkTextColor = "";
            string _ddlProductImageWatermarkFontFamily = "";
            string _ddlProductImageWatermarkPosition = "";
            string _ddlProductImageWatermarkOpacity = "";

            try
            {
                // The keys are the posted field names and must match the names the form actually
                // sends.
                _txtProductImageSSize = Request.Form["txtProductImageSSize"];
                _txtProductImageMSize = Request.Form["txtProductImageMSize"];
                _txtProductImageLSize = Request.Form["txtProductImageLSize"];
                _ddlProductImageWatermarkEnabled = Request.Form["ddlProductImageWatermarkEnabled"];
                _ddlProductImageWatermarkType = Request.Form["ddlProductImageWatermarkType"];
                _txtProductImageWatermarkText = Request.Form["txtProductImageWatermarkText"];
                _txtProductImageWatermarkSrcImage = Request.Form["txtProductImageWatermarkSrcImage"];
                _ddlProductImageWatermarkTextSize = Request.Form["ddlProductImageWatermarkTextSize"];
                _txtProductImageWatermarkTextColor = Request.Form["txtProductImageWatermarkTextColor"];
                _ddlProductImageWatermarkFontFamily = Request.Form["ddlProductImageWatermarkFontFamily"];
                _ddlProductImageWatermarkPosition = Request.Form["ddlProductImageWatermarkPosition"];
                _ddlProductImageWatermarkOpacity = Request.Form["ddlProductImageWatermarkOpacity"];

                // Validation returns on the first failure, so only one message is reported per
                // request, and nothing is written until all three sizes pass.
                if (string.IsNullOrEmpty(_txtProductImageSSize))
                {
                    errorInfo = "01|“小图尺寸”不能为空！";
                    return false;
                }
                if (string.IsNullOrEmpty(_txtProductImageMSize))
                {
                    errorInfo = "01|“中图尺寸”不能为空！";
                    return false;
                }
                if (string.IsNullOrEmpty(_txtProductImageLSize))
                {
                    errorInfo = "01|“大图尺寸”不能为空！";
                    return false;
                }
                // The only format check is that the text contains the multiplication sign "×", not
                // the letter x. "200×200" passes, while "200x200" and "×" alone are rejected or
                // accepted purely on that character.
                if (_txtProductImageSSize.IndexOf("×") == -1)
                {
                    errorInfo = "01|“小图尺寸”不符合要求！";
                    return false;
                }
                if (_txtProductImageMSize.IndexOf("×") == -1)
                {
                    errorInfo = "01|“中图尺寸”不符合要求！";
                    return false;
                }
                if (_txtProductImageLSize.IndexOf("×") == -1)
                {
                    errorInfo = "01|“大图尺寸”不符合要求！";
                    return false;
                }
                // An empty colour is stored as black, #000000, rather than as an empty string. The
                // other watermark fields have no such default and may be saved empty or null.
                if (string.IsNullOrEmpty(_txtProductImageWatermarkTextColor))
                {
                    _txtProductImageWatermarkTextColor = "#000000";
                }
            }
            catch (Exception ex)
            {
                // Any exception while reading the form is turned into a message, and Page_Load
                // reports it through ResponseError.
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            try
            {
                // This collects one message per failed write and is used later to choose between
                // status "1" and "2".
                List<string> saveItemNameList = new List<string>();
                // Each item is saved independently with no rollback, so a partial failure leaves
                // the earlier items written. The failed items are listed in errorInfo.
                if (!PRINENOR.Modules.Shop.Core.Config.SystemConfig.BizConfig.UpdateConfigItemToDB("PRODUCT_IMAGE_S_SIZE", _txtProductImageSSize))
                {
                    saveItemNameList.Add("保存“小图尺寸”失败！");
                }
                if (!PRINENOR.Modules.Shop.Core.Config.SystemConfig.BizConfig.UpdateConfigItemToDB("PRODUCT_IMAGE_M_SIZE", _txtProductImageMSize))
                {
                    saveItemNameList.Add("保存“中图尺寸”失败！");
                }
                if (!PRINENOR.Modules.Shop.Core.Config.SystemConfig.BizConfig.UpdateConfigItemToDB("PRODUCT_IMAGE_L_SIZE", _txtProductImageLSize))
                {
                    saveItemNameList.Add("保存“大图尺寸”失败！");
                }
                if (!PRINENOR.Modules.Shop.Core.Config.SystemConfig.BizConfig.UpdateConfigItemToDB("PRODUCT_IMAGE_WATERMARK_ENABLED", _ddlProductImageWatermarkEnabled))
                {
                    saveItemNameList.Add("保存“图片水印”失败！");
                }
                if (!PRINENOR.Modules.Shop.Core.Config.SystemConfig.BizConfig.UpdateConfigItemToDB("PRODUCT_IMAGE_WATERMARK_TYPE", _ddlProductImageWatermarkType))
                {
                    saveItemNameList.Add("保存“水印类型”失败！");
                }
                if (!PRINENOR.Modules.Shop.Core.Config.SystemConfig.BizConfig.UpdateConfigItemToDB("PRODUCT_IMAGE_WATERMARK_TEXT", _txtProductImageWatermarkText))
                {
                    saveItemNameList.Add("保存“水印文字”失败！");
                }
                // The old file is considered only when the new name was stored successfully. The
                // comparison uses the cached configuration, which still holds the previous name
                // because ReloadSystemConfig has not run yet. For example, going from
                // "watermark.png" to "watermark.jpg" deletes watermark.png. Saving "watermark.png"
                // again deletes nothing, which keeps a freshly uploaded file of the same name.
                if (!PRINENOR.Modules.Shop.Core.Config.SystemConfig.BizConfig.UpdateConfigItemToDB("PRODUCT_IMAGE_WATERMARK_SRCIMAGE", _txtProductImageWatermarkSrcImage))
                {
                    saveItemNameList.Add("保存“水印图片”失败！");
                }
                else if (_txtProductImageWatermarkSrcImage != ShopConfig.BizConfigInfo.Product_Image_Watermark_SrcImage)
                {
                    // The image the settings named until now goes once they name the uploaded one.
                    string sOldFileName = ResourceConfig.GetProductWatermarkImagePhyFolder() + "\\" + ShopConfig.BizConfigInfo.Product_Image_Watermark_SrcImage;
                    // If File.Delete throws, control jumps to the outer catch. Save then returns
                    // false with the exception text, the remaining items are not written and the
                    // configuration is not reloaded.
                    if (System.IO.File.Exists(sOldFileName)) System.IO.File.Delete(sOldFileName);
                }
                if (!PRINENOR.Modules.Shop.Core.Config.SystemConfig.BizConfig.UpdateConfigItemToDB("PRODUCT_IMAGE_WATERMARK_TEXTSIZE", _ddlProductImageWatermarkTextSize))
                {
                    saveItemNameList.Add("保存“文字大小”失败！");
                }
                if (!PRINENOR.Modules.Shop.Core.Config.SystemConfig.BizConfig.UpdateConfigItemToDB("PRODUCT_IMAGE_WATERMARK_TEXTCOLOR", _txtProductImageWatermarkTextColor))
                {
                    saveItemNameList.Add("保存“文字颜色”失败！");
                }
                if (!PRINENOR.Modules.Shop.Core.Config.SystemConfig.BizConfig.UpdateConfigItemToDB("PRODUCT_IMAGE_WATERMARK_FONTFAMILY", _ddlProductImageWatermarkFontFamily))
                {
                    saveItemNameList.Add("保存“文字字体”失败！");
                }
                if (!PRINENOR.Modules.Shop.Core.Config.SystemConfig.BizConfig.UpdateConfigItemToDB("PRODUCT_IMAGE_WATERMARK_POSITION", _ddlProductImageWatermarkPosition))
                {
                    saveItemNameList.Add("保存“水印位置”失败！");
                }
                if (!PRINENOR.Modules.Shop.Core.Config.SystemConfig.BizConfig.UpdateConfigItemToDB("PRODUCT_IMAGE_WATERMARK_OPACITY", _ddlProductImageWatermarkOpacity))
                {
                    saveItemNameList.Add("保存“水印透明度”失败！");
                }

                // Zero failures give "1". One or more failed items give "2", together with the
                // joined messages.
                if (saveItemNameList.Count == 0)
                {
                    saveStatus = "1";
                }
                else if (saveItemNameList.Count > 0)
                {
                    saveStatus = "2";//部分保存失败

                    foreach (string actionItemName in saveItemNameList)
                    {
                        // errorInfo starts as string.Empty, so two failures produce
                        // "msgA<br/>msgB<br/>".
                        errorInfo += actionItemName + "<br/>";
                    }
                }

                // Reloads even after partial failures, so the cached config matches what was
                // actually stored.
                ReloadSystemConfig();

                // Returning true tells Page_Load to read saveStatus rather than treat errorInfo as
                // a plain error.
                return true;
            }
            catch (Exception ex)
            {
                // This catch covers the update calls, the file deletion and the reload. Items
                // written before the exception stay written.
                errorInfo = "执行保存时发生异常：" + ex.Message;
                return false;
            }
        }
    }
}
