/*
 * Edits the article-image settings: the small, medium and large image sizes and the watermark
 * options. A request without act fills the controls on first load, taking each value from the
 * config table that BizConfig.GetConfigItemDataList returns. A request with act=save runs Save,
 * which reads the posted form, checks the sizes, writes each key through
 * BizConfig.UpdateConfigItemToDB and calls ReloadSystemConfig. Page_Load then turns Save's result
 * into ResponseOk or ResponseError. The watermark file itself arrives through
 * articleimage_config_uploadwatermarkimage, and Save removes the file the settings named before
 * once a different name is stored.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
//
using PRINENOR.Utils;
using PRINENOR.Controls;
using PRINENOR.Modules.Payonline.Core.Enums.Payment;
using static PRINENOR.Modules.Shop.Core.Config.SystemConfig;
using PRINENOR.Modules.Shop.Core.Enums.GlobalShopsite;
using PRINENOR.Modules.Shop.WebBase;

namespace PRINENOR.Modules.Shop.Admin.basic
{
	public partial class articleimage_config : BasePage_Edit
	{


		protected void Page_Load(object sender, EventArgs e)
		{
			// A present act marks an action request, and the page controls are not filled. act is
			// lowercased, so save, Save and SAVE all match.
			string act = Request.QueryString["act"];
			if (!string.IsNullOrEmpty(act))
			{
				// 处理act指定的操作
				act = act.ToLower();
				bool actSuccess = false;
				string saveStatus = null;
				string errorInfo = null;
				// save is the only handled action. Any other act leaves actSuccess false and
				// errorInfo null, and that null is passed to ResponseError as it is.
				switch (act)
				{
					case "save":
						{
							actSuccess = Save(out saveStatus, out errorInfo);
							break;
						}
				}
				// 处理操作执行结果
				if (actSuccess)
				{
					// Save only returns true after the write loop, where saveStatus becomes "1" or "2",
					// so the "0" branch is not reached from Save.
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
						ResponseError("部分设置项保存失败：<br/>" + errorInfo);
					}
				}
				else
				{
					if (string.IsNullOrEmpty(act))
					{
						errorInfo = "未知的参数值：act=" + act;
					}
					// errorInfo holds Save's validation text, which starts with 01|, or an
					// exception message from one of Save's catch blocks.
					ResponseError(errorInfo);
				}
			}
			else
			{ // 基本页面处理逻辑
				// Controls are filled only on the first GET. A postback keeps what the user
				// posted.
				if (!Page.IsPostBack)
				{
					// One call fetches every config row, and each control then picks its own key
					// from this table.
					DataTable dtbConfigData = BizConfig.GetConfigItemDataList();
					//
					txtArticleImageSSize.Text = GetConfigValue(dtbConfigData, "ARTICLE_IMAGE_S_SIZE");
					txtArticleImageMSize.Text = GetConfigValue(dtbConfigData, "ARTICLE_IMAGE_M_SIZE");
					txtArticleImageLSize.Text = GetConfigValue(dtbConfigData, "ARTICLE_IMAGE_L_SIZE");
					//
					try
					{
						// Setting SelectedValue to a stored value that matches no list item
						// throws, and the empty catch then leaves the list cleared instead of
						// failing the page. ClearSelection runs first so no earlier selection
						// survives a failed match.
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
					//
					txtArticleImageWatermarkText.Text = GetConfigValue(dtbConfigData, "ARTICLE_IMAGE_WATERMARK_TEXT");
					txtArticleImageWatermarkSrcImage.Text = GetConfigValue(dtbConfigData, "ARTICLE_IMAGE_WATERMARK_SRCIMAGE");
					//
					try
					{
						ddlArticleImageWatermarkTextSize.ClearSelection();
						ddlArticleImageWatermarkTextSize.SelectedValue = GetConfigValue(dtbConfigData, "ARTICLE_IMAGE_WATERMARK_TEXTSIZE");
					}
					catch { }
					txtArticleImageWatermarkTextColor.Text = GetConfigValue(dtbConfigData, "ARTICLE_IMAGE_WATERMARK_TEXTCOLOR");
					//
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
					//
					try
					{
						ddlArticleImageWatermarkOpacity.ClearSelection();
						ddlArticleImageWatermarkOpacity.SelectedValue = GetConfigValue(dtbConfigData, "ARTICLE_IMAGE_WATERMARK_OPACITY");
					}
					catch { }
				}
			}
		}



		/// <summary>
		/// Returns the first row whose ConfigKey equals key. If no row matches, indexing [0] throws
		/// IndexOutOfRangeException; in Page_Load only the dropdown calls are wrapped in try, so a
		/// missing text-box key fails the page load.
		/// </summary>
		private string GetConfigValue(DataTable dtbConfigData, string key)
		{
			return
				dtbConfigData.Select("ConfigKey='" + key + "'")[0]["ConfigValue"].ToString();
		}

		/// <summary>
		/// Returns false with errorInfo on a validation failure or exception; returns true with
		/// saveStatus "1" when every item saved, or "2" with one "&lt;br/&gt;"-joined line per failed
		/// item.
		/// </summary>
		private bool Save(out string saveStatus, out string errorInfo)
		{
			saveStatus = "0";
			errorInfo = string.Empty;
			// These locals hide the control fields of the same names, so the rest of Save works on
			// posted strings and never on the controls.
			string txtArticleImageSSize = "";
			string txtArticleImageMSize = "";
			string txtArticleImageLSize = "";
			string ddlArticleImageWatermarkEnabled = "";
			string ddlArticleImageWatermarkType = "";
			string txtArticleImageWatermarkText = "";
			string txtArticleImageWatermarkSrcImage = "";
			string ddlArticleImageWatermarkTextSize = "";
			string txtArticleImageWatermarkTextColor = "";
			string ddlArticleImageWatermarkFontFamily = "";
			string ddlArticleImageWatermarkPosition = "";
			string ddlArticleImageWatermarkOpacity = "";
			try
			{
				// Values come from the posted form keys. A key that was not posted gives null, and
				// only the three sizes are checked for that.
				txtArticleImageSSize = Request.Form["txtArticleImageSSize"];
				txtArticleImageMSize = Request.Form["txtArticleImageMSize"];
				txtArticleImageLSize = Request.Form["txtArticleImageLSize"];
				ddlArticleImageWatermarkEnabled = Request.Form["ddlArticleImageWatermarkEnabled"];
				ddlArticleImageWatermarkType = Request.Form["ddlArticleImageWatermarkType"];
				txtArticleImageWatermarkText = Request.Form["txtArticleImageWatermarkText"];
				txtArticleImageWatermarkSrcImage = Request.Form["txtArticleImageWatermarkSrcImage"];
				ddlArticleImageWatermarkTextSize = Request.Form["ddlArticleImageWatermarkTextSize"];
				txtArticleImageWatermarkTextColor = Request.Form["txtArticleImageWatermarkTextColor"];
				ddlArticleImageWatermarkFontFamily = Request.Form["ddlArticleImageWatermarkFontFamily"];
				ddlArticleImageWatermarkPosition = Request.Form["ddlArticleImageWatermarkPosition"];
				ddlArticleImageWatermarkOpacity = Request.Form["ddlArticleImageWatermarkOpacity"];
				//
				if (string.IsNullOrEmpty(txtArticleImageSSize)) { errorInfo = "01|“小图尺寸”不能为空！"; return false; }
				if (string.IsNullOrEmpty(txtArticleImageMSize)) { errorInfo = "01|“中图尺寸”不能为空！"; return false; }
				if (string.IsNullOrEmpty(txtArticleImageLSize)) { errorInfo = "01|“大图尺寸”不能为空！"; return false; }
				//
				if (txtArticleImageSSize.IndexOf("×") == -1) { errorInfo = "01|“小图尺寸”不符合要求！"; return false; }
				// Sizes are checked in S, M, L order, first for emptiness and then for the
				// multiplication sign × (not the letter x). 200×150 passes, 200x150 fails, and the
				// first failing size returns false with its 01| message.
				if (txtArticleImageMSize.IndexOf("×") == -1) { errorInfo = "01|“中图尺寸”不符合要求！"; return false; }
				if (txtArticleImageLSize.IndexOf("×") == -1) { errorInfo = "01|“大图尺寸”不符合要求！"; return false; }
				//
				if (string.IsNullOrEmpty(txtArticleImageWatermarkTextColor))
				{
					// An empty color falls back to black instead of failing. The dropdown values
					// and the other texts are stored as posted, null included.
					txtArticleImageWatermarkTextColor = "#000000";
				}
			}
			catch (Exception e)
			{
				errorInfo = "数据赋值及校验失败：" + e.Message;
				return false;
			}
			//
			try
			{
				// Each key is written on its own, with no rollback. A failed write is only
				// recorded and the later writes still run, so a partial save keeps every earlier
				// successful write.
				List<string> lstErrors = new List<string>();
				//
				if (!BizConfig.UpdateConfigItemToDB("ARTICLE_IMAGE_S_SIZE", txtArticleImageSSize)) { lstErrors.Add("保存“小图尺寸”失败！"); }
				if (!BizConfig.UpdateConfigItemToDB("ARTICLE_IMAGE_M_SIZE", txtArticleImageMSize)) { lstErrors.Add("保存“中图尺寸”失败！"); }
				if (!BizConfig.UpdateConfigItemToDB("ARTICLE_IMAGE_L_SIZE", txtArticleImageLSize)) { lstErrors.Add("保存“大图尺寸”失败！"); }
				if (!BizConfig.UpdateConfigItemToDB("ARTICLE_IMAGE_WATERMARK_ENABLED", ddlArticleImageWatermarkEnabled)) { lstErrors.Add("保存“图片水印”失败！"); }
				if (!BizConfig.UpdateConfigItemToDB("ARTICLE_IMAGE_WATERMARK_TYPE", ddlArticleImageWatermarkType)) { lstErrors.Add("保存“水印类型”失败！"); }
				if (!BizConfig.UpdateConfigItemToDB("ARTICLE_IMAGE_WATERMARK_TEXT", txtArticleImageWatermarkText)) { lstErrors.Add("保存“水印文字”失败！"); }
				if (!BizConfig.UpdateConfigItemToDB("ARTICLE_IMAGE_WATERMARK_SRCIMAGE", txtArticleImageWatermarkSrcImage)) { lstErrors.Add("保存“水印图片”失败！"); }
				else if (txtArticleImageWatermarkSrcImage != ShopConfig.BizConfigInfo.Article_Image_Watermark_SrcImage)
				{
					// The image the settings named until now goes once they name the uploaded one.
					string sOldFileName = PRINENOR.Modules.Shop.Core.Config.ResourceConfig.GetArticleWatermarkImagePhyFolder() + "\\" + ShopConfig.BizConfigInfo.Article_Image_Watermark_SrcImage;
					// ShopConfig still holds the name from before this save, because
					// ReloadSystemConfig runs later. The upload page always names the file
					// watermark.<ext>, so moving from watermark.png to watermark.jpg deletes
					// watermark.png. A new upload with the same extension keeps the same name,
					// skips this branch and keeps the file it overwrote.
					if (System.IO.File.Exists(sOldFileName)) System.IO.File.Delete(sOldFileName);
				}
				if (!BizConfig.UpdateConfigItemToDB("ARTICLE_IMAGE_WATERMARK_TEXTSIZE", ddlArticleImageWatermarkTextSize)) { lstErrors.Add("保存“文字大小”失败！"); }
				if (!BizConfig.UpdateConfigItemToDB("ARTICLE_IMAGE_WATERMARK_TEXTCOLOR", txtArticleImageWatermarkTextColor)) { lstErrors.Add("保存“文字颜色”失败！"); }
				if (!BizConfig.UpdateConfigItemToDB("ARTICLE_IMAGE_WATERMARK_FONTFAMILY", ddlArticleImageWatermarkFontFamily)) { lstErrors.Add("保存“文字字体”失败！"); }
				if (!BizConfig.UpdateConfigItemToDB("ARTICLE_IMAGE_WATERMARK_POSITION", ddlArticleImageWatermarkPosition)) { lstErrors.Add("保存“水印位置”失败！"); }
				if (!BizConfig.UpdateConfigItemToDB("ARTICLE_IMAGE_WATERMARK_OPACITY", ddlArticleImageWatermarkOpacity)) { lstErrors.Add("保存“水印透明度”失败！"); }
				//
				if (lstErrors.Count == 0)
				{
					saveStatus = "1";
				}
				else if (lstErrors.Count > 0)
				{
					// With two failures, say the text and the opacity, errorInfo becomes
					// 保存“水印文字”失败！<br/>保存“水印透明度”失败！<br/>, ending in <br/>. ReloadSystemConfig below
					// runs after both a full and a partial save.
					saveStatus = "2";
					foreach (string item in lstErrors)
					{
						errorInfo += item + "<br/>";
					}
				}
				//
				ReloadSystemConfig();
				//
				return true;
			}
			catch (Exception e)
			{
				// An exception from a write or from the file delete lands here. Writes already
				// made stay stored, and ReloadSystemConfig is skipped.
				errorInfo = "执行保存时发生异常：" + e.Message;
				return false;
			}
		}
	}
}
