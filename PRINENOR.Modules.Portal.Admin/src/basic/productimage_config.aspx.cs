/*
 * Loads the product-image size and watermark settings into this admin form and writes them back on
 * request. A request without "act" reads the whole config table once, on first load only, and
 * fills each text box and dropdown by key through GetConfigValue. A request with act=save goes to
 * Save, which reads the posted values straight from Request.Form, checks the three size fields,
 * and writes each key separately through SystemConfig.BizConfig.UpdateConfigItemToDB before
 * reloading the system config. Save hands back a status string and an error text, which Page_Load
 * turns into ResponseOk or ResponseError.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using PRINENOR.Modules.Portal.WebBase;

using PRINENOR.Modules.Portal.Core;              //引入SystemConfig命名空间
using PRINENOR.Modules.Portal.Core.Config;        //引入SystemConfig命名空间

namespace PRINENOR.Modules.Portal.Admin.basic
{
    /// <summary>
    /// 综合设置页面
    /// </summary>
    public partial class productimage_config : BasePage_Edit
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            //扩展请求
            string strAct = Request.QueryString["act"];
            // Any non-empty act makes this a command request: it is answered here and ended by the
            // return below, so the form-filling branch never runs for it.
            if (!string.IsNullOrEmpty(strAct))
            {
                // Lowercasing lets "Save" or "SAVE" match the "save" case.
                strAct = strAct.ToLower();

                // These defaults matter: an act that matches no case leaves blnResult false and
                // strErrorInfo null, which leads to the "unknown parameter" message in the else
                // branch.
                bool blnResult = false;
                string strSaveResult = null;
                string strErrorInfo = null;

                switch (strAct)
                {
                    case "save":
                        {
                            blnResult = Save(out strSaveResult, out strErrorInfo);
                            break;
                        }
                }

                // True only when Save got through its whole save step. Validation failures and
                // exceptions return false with errorInfo already filled in.
                if (blnResult)
                {
                    // Save sets saveStatus to "0" first and only moves it to "1" or "2", so this
                    // branch is reached only if that order changes.
                    if (strSaveResult == "0")
                    {
                        this.ResponseError("保存失败！");
                        return;
                    }
                    else if (strSaveResult == "1")
                    {
                        this.ResponseOk();
                        return;
                    }
                    else if (strSaveResult == "2")
                    {
                        // saveStatus "2" means some keys saved and some did not; the ones that did are
                        // not rolled back.
                        this.ResponseError("部分设置项保存失败：<br/>" + strErrorInfo);
                        return;
                    }
                }
                else
                {
                    // Every false return from Save sets errorInfo to text, so an empty value here
                    // can only come from an act that matched no case.
                    if (string.IsNullOrEmpty(strErrorInfo))
                    {
                        strErrorInfo = "未知的参数值：act=" + strAct;
                    }
                    // Validation messages from Save carry a "01|" prefix, which is passed on
                    // unchanged.
                    this.ResponseError(strErrorInfo);
                }

                return;
            }

            //
            if (!this.Page.IsPostBack)
            {
                //加载数据
                DataTable dtbConfigData = SystemConfig.BizConfig.GetConfigItemDataList();

                // These text box loads have no try block, so a key missing from the table makes
                // GetConfigValue throw and stops the page load.
                this.txtProductImageSSize.Text = this.GetConfigValue(dtbConfigData, "PRODUCT_IMAGE_S_SIZE");
                this.txtProductImageMSize.Text = this.GetConfigValue(dtbConfigData, "PRODUCT_IMAGE_M_SIZE");
                this.txtProductImageLSize.Text = this.GetConfigValue(dtbConfigData, "PRODUCT_IMAGE_L_SIZE");

                // ClearSelection comes first so that only one item ends up selected. A stored
                // value that is not in the list makes the SelectedValue setter throw; the empty
                // catch then leaves the list with no explicit selection. The catch also absorbs a
                // missing key.
                try { this.ddlProductImageWatermarkEnabled.ClearSelection(); this.ddlProductImageWatermarkEnabled.SelectedValue = this.GetConfigValue(dtbConfigData, "PRODUCT_IMAGE_WATERMARK_ENABLED"); }
                catch { }

                try { this.ddlProductImageWatermarkType.ClearSelection(); this.ddlProductImageWatermarkType.SelectedValue = this.GetConfigValue(dtbConfigData, "PRODUCT_IMAGE_WATERMARK_TYPE"); }
                catch { }

                this.txtProductImageWatermarkText.Text = this.GetConfigValue(dtbConfigData, "PRODUCT_IMAGE_WATERMARK_TEXT");

                this.txtProductImageWatermarkSrcImage.Text = this.GetConfigValue(dtbConfigData, "PRODUCT_IMAGE_WATERMARK_SRCIMAGE");

                try { this.ddlProductImageWatermarkTextSize.ClearSelection(); this.ddlProductImageWatermarkTextSize.SelectedValue = this.GetConfigValue(dtbConfigData, "PRODUCT_IMAGE_WATERMARK_TEXTSIZE"); }
                catch { }

                this.txtProductImageWatermarkTextColor.Text = this.GetConfigValue(dtbConfigData, "PRODUCT_IMAGE_WATERMARK_TEXTCOLOR");

                try { this.ddlProductImageWatermarkFontFamily.ClearSelection(); this.ddlProductImageWatermarkFontFamily.SelectedValue = this.GetConfigValue(dtbConfigData, "PRODUCT_IMAGE_WATERMARK_FONTFAMILY"); }
                catch { }

                try { this.ddlProductImageWatermarkPosition.ClearSelection(); this.ddlProductImageWatermarkPosition.SelectedValue = this.GetConfigValue(dtbConfigData, "PRODUCT_IMAGE_WATERMARK_POSITION"); }
                catch { }

                try { this.ddlProductImageWatermarkOpacity.ClearSelection(); this.ddlProductImageWatermarkOpacity.SelectedValue = this.GetConfigValue(dtbConfigData, "PRODUCT_IMAGE_WATERMARK_OPACITY"); }
                catch { }
            }
        }

        #region fields

        /// <summary>
        /// Filters rows with DataTable.Select on ConfigKey and returns the first row's ConfigValue
        /// as a string. For example, the key PRODUCT_IMAGE_S_SIZE becomes the filter
        /// ConfigKey='PRODUCT_IMAGE_S_SIZE'. When no row matches, indexing [0] throws
        /// IndexOutOfRangeException, and a DBNull value comes back as an empty string.
        /// </summary>
        private string GetConfigValue(DataTable dtbConfigData, string key)
        {
            return dtbConfigData.Select("ConfigKey='" + key + "'")[0]["ConfigValue"].ToString();
        }

        #endregion

        #region methods

        /// <summary>
        /// 保存表单数据
        /// </summary>
        /// <param name="saveStatus"></param>
        /// <param name="errorInfo"></param>
        /// <returns></returns>
        private bool Save(out string saveStatus, out string errorInfo)
        {
            // Starts at "0", and every early false return leaves it there. Only a completed save
            // step moves it to "1" or "2".
            saveStatus = "0";
            // Starts empty so that partial-failure messages can be appended to it further down.
            errorInfo = string.Empty;

            // Declared outside the try because the save block after it reads them, and C# requires
            // them to be definitely assigned.
            string strPIS = "";
            string strPIM = "";
            string strPIL = "";
            string strPIWE = "";
            string strPIWT = "";
            string strPIWTxt = "";
            string strPIWSI = "";
            string strPIWTS = "";
            string strPIWTC = "";
            string strPIWF = "";
            string strPIWP = "";
            string strPIWO = "";

            //字段校验及赋值
            try
            {
                // The values are read by posted field name rather than from the server controls,
                // so the posted names must equal these strings. A name that is absent from the
                // post gives null.
                strPIS = this.Request.Form["txtProductImageSSize"];
                strPIM = this.Request.Form["txtProductImageMSize"];
                strPIL = this.Request.Form["txtProductImageLSize"];
                strPIWE = this.Request.Form["ddlProductImageWatermarkEnabled"];
                strPIWT = this.Request.Form["ddlProductImageWatermarkType"];
                strPIWTxt = this.Request.Form["txtProductImageWatermarkText"];
                strPIWSI = this.Request.Form["txtProductImageWatermarkSrcImage"];
                strPIWTS = this.Request.Form["ddlProductImageWatermarkTextSize"];
                strPIWTC = this.Request.Form["txtProductImageWatermarkTextColor"];
                strPIWF = this.Request.Form["ddlProductImageWatermarkFontFamily"];
                strPIWP = this.Request.Form["ddlProductImageWatermarkPosition"];
                strPIWO = this.Request.Form["ddlProductImageWatermarkOpacity"];

                #region 校验

                // The checks run in order and the first failure returns, so the user sees one
                // message at a time.
                if (string.IsNullOrEmpty(strPIS))
                {
                    errorInfo = "01|“小图尺寸”不能为空！";
                    return false;
                }
                if (string.IsNullOrEmpty(strPIM))
                {
                    errorInfo = "01|“中图尺寸”不能为空！";
                    return false;
                }
                if (string.IsNullOrEmpty(strPIL))
                {
                    errorInfo = "01|“大图尺寸”不能为空！";
                    return false;
                }

                // Only the presence of the '×' character is tested. For example, "200×200" passes,
                // while "200x200" written with a Latin x fails with the "不符合要求" message.
                if (strPIS.IndexOf("×") == -1)
                {
                    errorInfo = "01|“小图尺寸”不符合要求！";
                    return false;
                }
                if (strPIM.IndexOf("×") == -1)
                {
                    errorInfo = "01|“中图尺寸”不符合要求！";
                    return false;
                }
                if (strPIL.IndexOf("×") == -1)
                {
                    errorInfo = "01|“大图尺寸”不符合要求！";
                    return false;
                }

                // An empty colour is saved as "#000000". The other fields, including the watermark
                // text, are saved as posted, even when empty or null.
                if (string.IsNullOrEmpty(strPIWTC))
                {
                    strPIWTC = "#000000";
                }

                #endregion
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            //保存
            try
            {
                // Each key is written independently. A failed write only adds a message and the
                // following keys are still attempted, so a partial save stays in place.
                List<string> arrErrors = new List<string>();

                if (!SystemConfig.BizConfig.UpdateConfigItemToDB("PRODUCT_IMAGE_S_SIZE", strPIS))
                {
                    arrErrors.Add("保存“小图尺寸”失败！");
                }

                if (!SystemConfig.BizConfig.UpdateConfigItemToDB("PRODUCT_IMAGE_M_SIZE", strPIM))
                {
                    arrErrors.Add("保存“中图尺寸”失败！");
                }

                if (!SystemConfig.BizConfig.UpdateConfigItemToDB("PRODUCT_IMAGE_L_SIZE", strPIL))
                {
                    arrErrors.Add("保存“大图尺寸”失败！");
                }

                // Dropdown values are stored exactly as posted; nothing checks them against the
                // list items.
                if (!SystemConfig.BizConfig.UpdateConfigItemToDB("PRODUCT_IMAGE_WATERMARK_ENABLED", strPIWE))
                {
                    arrErrors.Add("保存“图片水印”失败！");
                }

                if (!SystemConfig.BizConfig.UpdateConfigItemToDB("PRODUCT_IMAGE_WATERMARK_TYPE", strPIWT))
                {
                    arrErrors.Add("保存“水印类型”失败！");
                }

                if (!SystemConfig.BizConfig.UpdateConfigItemToDB("PRODUCT_IMAGE_WATERMARK_TEXT", strPIWTxt))
                {
                    arrErrors.Add("保存“水印文字”失败！");
                }

                if (!SystemConfig.BizConfig.UpdateConfigItemToDB("PRODUCT_IMAGE_WATERMARK_SRCIMAGE", strPIWSI))
                {
                    arrErrors.Add("保存“水印图片”失败！");
                }
                else if (strPIWSI != PortalConfig.BizConfigInfo.Product_Image_Watermark_SrcImage)
                {
                    // The image the settings named until now goes once they name the uploaded one, so
                    // only one watermark image is left in the folder.
                    string fileAbsPath_Old = ResourceConfig.GetProductWatermarkImagePhyFolder() + "\\" + PortalConfig.BizConfigInfo.Product_Image_Watermark_SrcImage;
                    // An exception here, for example a locked file, jumps to the outer catch and
                    // returns false, so the keys after this one are not written.
                    if (System.IO.File.Exists(fileAbsPath_Old)) System.IO.File.Delete(fileAbsPath_Old);
                }

                if (!SystemConfig.BizConfig.UpdateConfigItemToDB("PRODUCT_IMAGE_WATERMARK_TEXTSIZE", strPIWTS))
                {
                    arrErrors.Add("保存“文字大小”失败！");
                }

                if (!SystemConfig.BizConfig.UpdateConfigItemToDB("PRODUCT_IMAGE_WATERMARK_TEXTCOLOR", strPIWTC))
                {
                    arrErrors.Add("保存“文字颜色”失败！");
                }

                if (!SystemConfig.BizConfig.UpdateConfigItemToDB("PRODUCT_IMAGE_WATERMARK_FONTFAMILY", strPIWF))
                {
                    arrErrors.Add("保存“文字字体”失败！");
                }

                if (!SystemConfig.BizConfig.UpdateConfigItemToDB("PRODUCT_IMAGE_WATERMARK_POSITION", strPIWP))
                {
                    arrErrors.Add("保存“水印位置”失败！");
                }

                if(!SystemConfig.BizConfig.UpdateConfigItemToDB("PRODUCT_IMAGE_WATERMARK_OPACITY", strPIWO))
                {
                    arrErrors.Add("保存“水印透明度”失败！");
                }

                // A count is never negative, so these two branches cover every outcome.
                if (arrErrors.Count == 0)
                {
                    saveStatus = "1";
                }
                else if (arrErrors.Count > 0)
                {
                    saveStatus = "2";
                    // For example, two failures give "保存“小图尺寸”失败！<br/>保存“水印图片”失败！<br/>", which
                    // Page_Load then prefixes with its own heading.
                    foreach (string strErrorInfo in arrErrors)
                    {
                        errorInfo += strErrorInfo + "<br/>";
                    }
                }

                //重新加载系统配置
                this.ReloadSystemConfig();

                // True means the save step ran to the end; saveStatus tells whether every key was
                // written.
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
