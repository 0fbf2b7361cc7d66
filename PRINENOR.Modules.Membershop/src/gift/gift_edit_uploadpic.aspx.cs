/*
 * Handles a gift picture posted from the page's file input. UpLoad checks that a file was chosen
 * and that its extension is an image type. It saves the file under a timestamp name in the "src"
 * folder of the gift picture root. From that copy it builds three square thumbnails in the "s",
 * "m" and "l" folders, all with the same file name. On success a startup script passes that name
 * to the client-side onUploaded function. Every failure is shown in lblUploadInfo, and the method
 * returns early.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Collections.Generic;
using PRINENOR.FX.Core;
using PRINENOR.FX.Core.Config;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.BizComponents.Member.API;
using PRINENOR.BizComponents.Member.Entities;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Utils;
using System.IO;
namespace PRINENOR.Modules.Membershop.gift
{
    /// <summary>
    /// 上传礼品图片
    /// </summary>
    public class gift_edit_uploadpic : BasePage_Edit
    {
        /// <summary>
        /// Controls declared by hand for the matching markup. UpLoad reads upFileObj and writes to
        /// lblUploadInfo.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Label lblFormTitle;
        protected System.Web.UI.HtmlControls.HtmlTableRow trEditResult;
        protected System.Web.UI.WebControls.Literal litEditResult;
        protected System.Web.UI.HtmlControls.HtmlInputFile upFileObj;
        protected System.Web.UI.WebControls.Button Button1;
        protected System.Web.UI.WebControls.Label lblUploadInfo;

        /// <summary>
        /// 加载页面
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
           
        }
        /// <summary>
        /// 服务器端上传文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void UpLoad(object sender, EventArgs e)
        {
            lblUploadInfo.Text = "上传中……";
            // An empty FileName means no file was chosen, which the next check catches.
            string localFilePath = this.upFileObj.PostedFile.FileName;
            int fileLengthOfByte = this.upFileObj.PostedFile.ContentLength;

            //判断文件是否为空
            if ("".Equals(localFilePath) || localFilePath == null)
            {
                lblUploadInfo.Text = "请指定要上传的文件!";
                return;
            }

            //判断文件类型
            string[] supportedExts = new string[]{"gif","jpg","jpeg","bmp","png"};
            // Keeps the text after the last dot, lowercased. For example, "Photo.JPG" gives "jpg".
            // A name with no dot keeps the whole name, which then normally fails the list check.
            string fileExtName = localFilePath.Remove(0, localFilePath.LastIndexOf(".") + 1).ToLower();
            if (Array.IndexOf(supportedExts, fileExtName) == -1)
            {
                lblUploadInfo.Text = "文件格式错误!";
                return;
            }

            //文件重命名：年月日时分秒+文件扩展名
            string serverFileName = System.DateTime.Now.ToString("yyyyMMddHHmmssfffffff", System.Globalization.DateTimeFormatInfo.InvariantInfo) + "." + fileExtName;
           
            //拼成系统文件名(如20070702153015.jpg)
            string serverFileNameThumb = serverFileName;
            //缩略图尺寸
            int thum_width = 100; //缩略图宽
            // Sizes in pixels: "s" is 100×100, "m" is 301×301, and "l" is 450×450. CreateThumPic
            // takes height before width.
            int thum_height = 100; //缩略图高

            int thum_width_200 = 301; //缩略图宽
            int thum_height_200 = 301; //缩略图高

            int thum_width_450 = 450; //缩略图宽
            int thum_height_450 = 450; //缩略图高

            //--------------物理路径----------------------			 
            string phisicalBasicPath;//物理路径		            	
            string phisicalSrcPath;//原图物理路径
            string phisical255SrcPath;//小图物理路径
            string phisical450SrcPath;//大图物理路径
            string phisicalLargeSrcPath;//450大图物理路径

            string phisicalSrcFile;//小图物理路径+文件名
            string phisicalBigSrcFile;//大图物理路径+文件名
            string physical450SrcFile;//450大图物理路径+文件名
            try
            {
                //物理路径
                phisicalBasicPath = ResourceConfig.GetGiftPhyRootFolder();
                //原图物理路径
                phisicalSrcPath = phisicalBasicPath + "\\src";
                //缩略图物理路径
                phisical255SrcPath = phisicalBasicPath + "\\s";
                // Thumbnail folders under the root: "m" and "l" receive the two larger sizes.
                phisical450SrcPath = phisicalBasicPath + "\\m";
                phisicalLargeSrcPath = phisicalBasicPath + "\\l";
                //物理路径+文件名
                phisicalSrcFile = phisical255SrcPath + "\\" + serverFileNameThumb;
                phisicalBigSrcFile = phisical450SrcPath + "\\" + serverFileNameThumb;
                physical450SrcFile = phisicalLargeSrcPath + "\\" + serverFileNameThumb;
                //如指定目录不存在，则创建目录
                if (!Directory.Exists(phisicalSrcPath))
                {
                    Directory.CreateDirectory(phisicalSrcPath);
                }
                if (!Directory.Exists(phisical255SrcPath))
                {
                    Directory.CreateDirectory(phisical255SrcPath);
                }
                if (!Directory.Exists(phisical450SrcPath))
                {
                    Directory.CreateDirectory(phisical450SrcPath);
                }
                if (!Directory.Exists(phisicalLargeSrcPath))
                {
                    Directory.CreateDirectory(phisicalLargeSrcPath);
                }
                //先保存原图上传
                this.upFileObj.PostedFile.SaveAs(phisicalSrcPath + "\\" + serverFileName);
                //小图
                //后生成缩略图
                PicOpr.CreateThumPic(phisicalSrcPath + "\\" + serverFileName, phisicalSrcFile, thum_height, thum_width, fileExtName, string.Empty);
                //大图
                PicOpr.CreateThumPic(phisicalSrcPath + "\\" + serverFileName, phisicalBigSrcFile, thum_height_200, thum_width_200, fileExtName,  string.Empty);

                //450大图
                PicOpr.CreateThumPic(phisicalSrcPath + "\\" + serverFileName, physical450SrcFile, thum_height_450, thum_width_450, fileExtName,  string.Empty);
            }
            catch (Exception ex)
            {
                // A failure at any step leaves files already written in place, and no client
                // callback is sent.
                lblUploadInfo.Text = "上传失败：" + ex.Message;
                return;
            }

            //将上传文件转为缩略图、保存到永久目录后，显示返回结果
            string pickey = "onUploaded";
            // The stored name goes to the client through a script that calls onUploaded.
            if (!this.Page.ClientScript.IsStartupScriptRegistered(this.GetType(), pickey))
            {
                this.Page.ClientScript.RegisterStartupScript(this.GetType(), "", "<script>onUploaded('" + serverFileNameThumb + "');</script>");
            }
        }
    }
}
