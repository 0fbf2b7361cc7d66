/*
 * Saves an uploaded brand logo under a timestamped name in the brand folder, then calls the
 * client's onUploaded function with that name. UpLoad rejects a missing name or a non-image
 * extension, reporting through lblUploadInfo and returning early. It then saves the file and
 * registers the startup script.
 */
using System;
using System.Web;
using System.Web.Security;
using PRINENOR.FX.WebBase;
using PRINENOR.Utils;
using PRINENOR.FX.Core.Config;
using PRINENOR.Modules.Shop.Core.Config;
using PRINENOR.FX.Log;
using PRINENOR.Modules.Shop.WebBase;
using PRINENOR.Modules.Shop.Core.Models.Commodity;
using PRINENOR.Modules.Shop.Core.Business.Commodity;
using ResourceConfig = PRINENOR.Modules.Shop.Core.Config.ResourceConfig;
namespace PRINENOR.Modules.Shop.Admin.commodity
{
	/// <summary>
	/// 编辑Brand 上传LOGO
	/// </summary>
	public partial class brand_edit_uploadpic :  BasePage_Edit
	{
		#region 保存数据=======================================================================

		protected void Page_Load(object sender, EventArgs e)
		{
		}

		public void UpLoad(object sender, EventArgs e)
		{
			lblUploadInfo.Text = "上传中……";

			//得到文件名
			string fileName=this.upFileObj.PostedFile.FileName;
			//得到文件大小
			int fileLen=upFileObj.PostedFile.ContentLength;

			if (fileName == "" || fileName == null)
			{
				lblUploadInfo.Text = "请指定要上传的文件!";
				return;
			}

			//检查上传文件的格式
			string[] myExt = new string[] { "gif", "jpg", "jpeg", "bmp", "png" };
			// Strips everything up to the last dot: "logo.PNG" gives "PNG", lowered to "png". A
			// name without a dot yields the whole name, which then fails the check.
			string ext = fileName.Remove(0, (fileName.LastIndexOf(".") + 1));
			ext = ext.ToLower();
			if ( Array.IndexOf(myExt, ext)==-1)
			{
				lblUploadInfo.Text="文件格式错误!";
				return;
			}

			//生成文件名
			fileName = DateTime.Now.ToString("yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture) + "." + ext;
			// The new name has second resolution, for example 14 digits plus ".png".
			string newName = fileName;

			try
			{
				//上传文件
				string phyFolder = ResourceConfig.GetBrandPhyRootFolder();
				string uploadFolder = phyFolder;

				string uploadPath = uploadFolder + "\\" + fileName;

				if (!System.IO.Directory.Exists(uploadFolder))
				{
					System.IO.Directory.CreateDirectory(uploadFolder);
				}

				upFileObj.PostedFile.SaveAs(uploadPath);
			}
			catch (Exception ex)
			{
				lblUploadInfo.Text = "上传失败：" + ex.Message;
				return;
			}

			string scriptName = "onUploaded";
			// On success the page emits a script such as onUploaded('name.png'), passing the saved
			// file name.
			if (!base.Page.ClientScript.IsStartupScriptRegistered(this.GetType(), scriptName))
			{
				base.Page.ClientScript.RegisterStartupScript(this.GetType(), "",
				  "<script>" + scriptName + "('" + newName + "');</script>"
				 );
			}
		}

		#endregion
	}
}
