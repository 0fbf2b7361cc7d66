/*
 * Manages the single microshop QR code image in /shop/images, whose file name is kept under the
 * MICROSHOP_QRCODE_IMAGE config key. UpLoad moves the current image to a timestamped backup, saves
 * the new file as microshop_qrcode_image.<ext>, stores that name and calls ReloadSystemConfig.
 * act=deleteImage deletes the current file, clears the key and redirects back to this page.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Threading;
//
using PRINENOR.Controls;
using PRINENOR.FX.Log;
using static PRINENOR.Modules.Shop.Core.Config.SystemConfig;
using PRINENOR.Modules.Shop.Core.Enums.GlobalShopsite;
using PRINENOR.Modules.Shop.WebBase;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Shop.Admin.basic
{
	public partial class microshop_qrcode_config : BasePage_Edit
	{
		protected void Page_Load(object sender, EventArgs e)
		{
			string act = Request.QueryString["act"];
			if (!string.IsNullOrEmpty(act))
			{
				// act is matched case-sensitively. Any act, known or not, returns before the rest
				// of the page logic runs.
				switch (act)
				{
					case "deleteImage":
						{
							DeleteImage();
							return;
						}
				}
				return;
			}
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
			string strImageType = FileName.Remove(0, FileName.LastIndexOf(".") + 1).ToLower();
			if (Array.IndexOf(strFileTypeLimit, strImageType) == -1)
			{
				lblUploadInfo.Text = "文件格式无效！";
				return;
			}
			FileName = "microshop_qrcode_image." + strImageType;
			try
			{
				var imagePhyFolder = Server.MapPath("/shop/images");
				string sImagePath = imagePhyFolder;   //服务器文件路径
				string sFileName = sImagePath + "\\" + FileName;					 //服务器文件名全路径
				string imageFileNameToDel = sImagePath + "\\" + ShopConfig.BizConfigInfo.MicroShop_QRCode_Image;	 //服务器文件名全路径
				// For a current name of microshop_qrcode_image.png, the backup is
				// bak_<yyyyMMddhhmmss>_microshop_qrcode_image.png. hh is the 12-hour hour. When
				// the key is empty, the delete path is only the folder plus a backslash,
				// File.Exists returns false for it, and no move happens.
				string imageFileNameToDel_bak = sImagePath + "\\" + "bak_"
						+ DateTime.Now.ToString("yyyyMMddhhmmss", CultureInfo.InvariantCulture) + "_" + ShopConfig.BizConfigInfo.MicroShop_QRCode_Image;
				if (!Directory.Exists(sImagePath))  //如果文件目录不存在则创建目录
				{
					Directory.CreateDirectory(sImagePath);
				}
				//删除旧 （备份）
				if (File.Exists(imageFileNameToDel))
				{
					// The old file is moved aside rather than deleted, and this happens before
					// SaveAs, so the previous image survives as a backup.
					File.Move(imageFileNameToDel, imageFileNameToDel_bak);
				}
				upFileObj.PostedFile.SaveAs(sFileName);    //保存文件
				//
				BizConfig.UpdateConfigItemToDB("MICROSHOP_QRCODE_IMAGE", FileName);
				// Reloading after the write lets ShopConfig.BizConfigInfo name the new file for
				// the next upload or delete.
				ReloadSystemConfig();
			}
			catch (Exception ex)
			{
				lblUploadInfo.ForeColor = Color.Red;
				lblUploadInfo.Text = "上传失败：" + ex.Message;
				return;
			}
			lblUploadInfo.ForeColor = Color.Green;
			lblUploadInfo.Text = "二维码设置成功，刷新页面即可看到最新二维码图片！";
		}
		private void DeleteImage()
		{
			try
			{
				try
				{
					// The key is cleared only when the file is found. Errors here are swallowed so
					// the redirect below still runs.
					var imageFilePhy = Server.MapPath("/shop/images/" + ShopConfig.BizConfigInfo.MicroShop_QRCode_Image);
					if (File.Exists(imageFilePhy))
					{
						File.Delete(imageFilePhy);
						BizConfig.UpdateConfigItemToDB("MICROSHOP_QRCODE_IMAGE", string.Empty);
						ReloadSystemConfig();
					}
				}
				catch { }
				// Redirect with true ends the response by throwing ThreadAbortException, which the
				// first catch absorbs. Any other exception writes its message and ends the
				// response.
				Response.Redirect(Request.CurrentExecutionFilePath, true);
			}
			catch (ThreadAbortException) { }
			catch (Exception ex)
			{
				Response.Write("删除失败：" + ex.Message);
				Response.End();
			}
		}
	}
}
