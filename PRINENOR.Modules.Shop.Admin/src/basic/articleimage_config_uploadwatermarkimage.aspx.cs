/*
 * Receives the watermark image for article images. It accepts only gif, jpg, jpeg, bmp or png
 * extensions, saves the file as watermark.<ext> in the article watermark folder, creating the
 * folder when needed, and calls the client function onUploaded with that bare file name. No
 * configuration is written here; the name is stored when articleimage_config saves it.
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
	public partial class articleimage_config_uploadwatermarkimage : BasePage_Edit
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
			// The extension is the text after the last dot, lowercased: photo.PNG gives png. A
			// name without a dot yields the whole name, which then fails the list check.
			string strImageType = FileName.Remove(0, FileName.LastIndexOf(".") + 1).ToLower();
			if (Array.IndexOf(strFileTypeLimit, strImageType) == -1)
			{
				lblUploadInfo.Text = "文件格式错误!";
				return;
			}
			FileName = "watermark." + strImageType;
			string imageFileIdentifier = FileName;
			try
			{
				var imageFilePhyFolder = ResourceConfig.GetArticleWatermarkImagePhyFolder();
				string sImagePath = imageFilePhyFolder;   //服务器文件路径
				string sFileName = sImagePath + "\\" + FileName;					 //服务器文件名全路径
				if (!Directory.Exists(sImagePath))  //如果文件目录不存在则创建目录
				{
					Directory.CreateDirectory(sImagePath);
				}
				// The file named in the current configuration stays until articleimage_config saves
				// the new name, so the configuration never names a missing image.
				upFileObj.PostedFile.SaveAs(sFileName);    //保存文件
			}
			catch (Exception ex)
			{
				lblUploadInfo.Text = "上传失败：" + ex.Message;
				return;
			}
			// This point is reached only after SaveAs succeeded, because the catch returns, so
			// onUploaded gets a name that exists on disk.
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
