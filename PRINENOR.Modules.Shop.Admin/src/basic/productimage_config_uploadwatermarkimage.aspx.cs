/*
 * Receives the product watermark image. It accepts only gif, jpg, jpeg, bmp or png extensions,
 * saves the file as watermark.<ext> in the product watermark folder, creating the folder when
 * needed, and calls the client function onUploaded with that bare file name. Nothing in the
 * configuration changes here.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
//
using PRINENOR.Modules.Shop.Core.Config;
using PRINENOR.FX.Log;
using System.IO;
using PRINENOR.Modules.Shop.WebBase;

namespace PRINENOR.Modules.Shop.Admin.basic
{
	public partial class productimage_config_uploadwatermarkimage : BasePage_Edit
	{
		protected void Page_Load(object sender, EventArgs e)
		{
		}

		public void UpLoad(object sender, System.EventArgs e)
		{
			lblUploadInfo.Text = "上传中……";
			string FileName = upFileObj.PostedFile.FileName;
			int FileSize = upFileObj.PostedFile.ContentLength;
			if (FileName == "" || FileName == null)
			{
				lblUploadInfo.Text = "请指定要上传的文件!";
				return;
			}
			string[] strFileTypeLimit = new string[5] { "gif", "jpg", "jpeg", "bmp", "png" };
			// A name with no dot yields the whole name as the extension, which fails the list
			// check. Logo.JPG gives jpg.
			string strImageType = FileName.Remove(0, FileName.LastIndexOf(".") + 1).ToLower();
			if (Array.IndexOf(strFileTypeLimit, strImageType) == -1)
			{
				lblUploadInfo.Text = "文件格式错误!";
				return;
			}
			// The original name is dropped, so logo.JPG and a.jpg both map to the same path,
			// watermark.jpg.
			FileName = "watermark." + strImageType;
			string imageFileIdentifier = FileName;
			try
			{
				var imageFilePhyFolder = ResourceConfig.GetProductWatermarkImagePhyFolder();
				string sImagePath = imageFilePhyFolder;   //服务器文件路径
				string sFileName = sImagePath + "\\" + FileName;					 //服务器文件名全路径
				// The file named in the current product configuration stays until productimage_config
				// saves the new name, so the configuration never names a missing image.
				if (!Directory.Exists(sImagePath))  //如果文件目录不存在则创建目录
				{
					Directory.CreateDirectory(sImagePath);
				}
				upFileObj.PostedFile.SaveAs(sFileName);    //保存文件
			}
			catch (Exception ex)
			{
				lblUploadInfo.Text = "上传失败：" + ex.Message;
				return;
			}
			// The catch above returns, so the client callback runs only after the file was saved.
			string scriptName = "onUploaded";
			if (!Page.ClientScript.IsStartupScriptRegistered(this.GetType(), scriptName))
			{
				Page.ClientScript.RegisterStartupScript(
					this.GetType(),
					"", "<script>" + scriptName + "('" + imageFileIdentifier + "');</script>");
			}
		}
	}
}
