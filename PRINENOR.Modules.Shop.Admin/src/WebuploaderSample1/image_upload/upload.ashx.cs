/*
 * Handles a product image upload. It saves the first posted file into a temporary folder, makes
 * small, medium and large thumbnails at sizes taken from the shop configuration, optionally
 * watermarks the medium and large ones, then deletes the intermediate files. ProcessRequest sets
 * the response format, stops at an OPTIONS request and otherwise calls SaveFile, which does all
 * the work through HttpContext.Current. The configuration comes from the ASP.NET cache and is
 * reloaded when missing. The reply is a JSON-RPC style object that names the stored file.
 */
using System;
using System.Text;
using System.Web;
using System.Web.Security;
using PRINENOR.Utils;
using PRINENOR.FX.Log;
using PRINENOR.Modules.Shop.Core.Config;
using PRINENOR.Modules.Shop.WebBase;

namespace WebuploaderSample1.image_upload
{
	/// <summary>
	/// 商品图片上传处理
	/// </summary>
	public class upload : IHttpHandler
	{
		/// <summary>
		/// Set to "product" at the start of every request; SaveFile only builds thumbnails when it
		/// holds that value.
		/// </summary>
		private string bizType;

		public void ProcessRequest(HttpContext context)
		{
			bizType = "product";
            context.Response.ContentType = "text/plain";
			context.Response.ContentEncoding = System.Text.Encoding.UTF8;

			// The combined request collection also covers server variables. An OPTIONS preflight
			// gets an empty reply because Response.End stops processing before SaveFile.
			string REQUEST_METHOD = context.Request["REQUEST_METHOD"];
			if (REQUEST_METHOD == "OPTIONS")
				context.Response.End();

			SaveFile();
		}

		private void SaveFile()
		{
            //获取电商模块配置
			string bizCfgCacheName = "SHOP_BIZCONFIG";

			HttpContext context = HttpContext.Current;
			PRINENOR.Modules.Shop.Core.Config.SystemConfig cfg = (PRINENOR.Modules.Shop.Core.Config.SystemConfig)context.Cache[bizCfgCacheName];
			if (cfg == null)
			{
				PRINENOR.Modules.Shop.Core.Config.SystemConfig.Load(out cfg);
				// The cached configuration has a 20-minute sliding expiration, so it reloads only
				// after 20 minutes without use.
				context.Cache.Insert(bizCfgCacheName, cfg, null, System.Web.Caching.Cache.NoAbsoluteExpiration, TimeSpan.FromMinutes(20));
			}

			string saveName = string.Empty;
			string folderName = string.Empty;

            folderName = ResourceConfig.GetProductTempPhyRootFolder();
			HttpFileCollection files = HttpContext.Current.Request.Files;
			

			if (!System.IO.Directory.Exists(folderName))
				System.IO.Directory.CreateDirectory(folderName);

			// Only the first posted file is used, so at least one file must be in the request.
			string contentType = files[0].ContentType;
			string[] contentTypeInfos = contentType.Split('/');

			// Keeps the subtype only for JPEG in any case: "image/JPEG" gives "JPEG", while
			// "image/png" gives an empty string.
			string ext_sys = contentTypeInfos[1].Equals("jpeg", StringComparison.CurrentCultureIgnoreCase) ? contentTypeInfos[1] : "";

			// A posted name is used as given; otherwise the name is a random number plus "." plus
			// ext_sys, for example "12345.jpeg" or "12345.".
			string name = HttpContext.Current.Request["name"];
			if (!string.IsNullOrEmpty(name))
			{
				saveName = name;
			}
			else
			{
				Random rand = new System.Random(24 * (int)DateTime.Now.Ticks);
				saveName = rand.Next() + "." + ext_sys;
			}

			//避免产生文件重名
			System.Threading.Thread.Sleep(100);

			//不使用NEWID()的方式来进行重命名，避免产生重复的临时文件
			string ext = saveName.Remove(0, (saveName.LastIndexOf(".") + 1));

			//检查上传文件的格式
			string[] myExt = new string[] { "gif", "jpg", "jpeg", "bmp", "png" };
			// ext is the text after the last dot of saveName: "a.PNG" gives "PNG", which passes
			// once lowered, and "12345." gives an empty string, which skips the check. A name
			// without a dot yields the whole name as ext.
			if (ext.Length > 0 && Array.IndexOf(myExt, ext.ToLowerInvariant()) == -1)
			{
				throw new Exception("文件格式错误!");
			}

			DateTime dt = DateTime.Now;
			// The stored name is a 21-digit invariant-culture timestamp down to ten-millionths of
			// a second, followed by ext, so the client's name only supplies the extension.
			string newName = dt.ToString("yyyyMMddHHmmssfffffff", System.Globalization.CultureInfo.InvariantCulture) + "." + ext;

            //保存
            if (bizType == "product")
            {
                // Sizes are "width×height" strings split on the multiplication sign, for example
                // "400×300" gives 400 and 300. A parse failure here happens outside the try block
                // and is not wrapped.
                int src_width = int.Parse(cfg.BizConfigInfo.Product_Image_S_Size.Split('×')[0]);
                int src_height = int.Parse(cfg.BizConfigInfo.Product_Image_S_Size.Split('×')[1]);

                int m_width = int.Parse(cfg.BizConfigInfo.Product_Image_M_Size.Split('×')[0]);
                int m_height = int.Parse(cfg.BizConfigInfo.Product_Image_M_Size.Split('×')[1]);

                int l_width = int.Parse(cfg.BizConfigInfo.Product_Image_L_Size.Split('×')[0]);
                int l_height = int.Parse(cfg.BizConfigInfo.Product_Image_L_Size.Split('×')[1]);

                try
                {

					// src holds the original and the watermark intermediates; s, m and l hold
					// thumbnails that all share newName.
					string tempFolder=folderName;
					string tempSrcPath = tempFolder + @"\src";
					string tempSrcFilePath = tempSrcPath + @"\" + newName;

					string tempSmSubfolder = tempFolder + @"\s";
					string tempMdSubfolder = tempFolder + @"\m";
					string tempLgSubfolder = tempFolder + @"\l";

					string tempSmFilePath = tempSmSubfolder + @"\" + newName;
					string tempMdFilePath = tempMdSubfolder + @"\" + newName;
					string tempLgFilePath = tempLgSubfolder + @"\" + newName;

					string tempWmMdFilePath = tempSrcPath + @"\watermark_m_" + newName;
					string tempWmLgFilePath = tempSrcPath + @"\watermark_l_" + newName;

					if (!System.IO.Directory.Exists(tempSrcPath))
					{
						System.IO.Directory.CreateDirectory(tempSrcPath);
					}
					if (!System.IO.Directory.Exists(tempSmSubfolder))
					{
						System.IO.Directory.CreateDirectory(tempSmSubfolder);
					}
					if (!System.IO.Directory.Exists(tempMdSubfolder))
					{
						System.IO.Directory.CreateDirectory(tempMdSubfolder);
					}
					if (!System.IO.Directory.Exists(tempLgSubfolder))
					{
						System.IO.Directory.CreateDirectory(tempLgSubfolder);
					}

					// The original must be on disk first because all three thumbnails are read
					// from it.
					files[0].SaveAs(tempSrcFilePath);

					PicOpr.CreateThumPic(tempSrcFilePath, tempSmFilePath, src_width, src_height, ext, string.Empty);
					PicOpr.CreateThumPic(tempSrcFilePath, tempMdFilePath, m_width, m_height, ext, string.Empty);
					PicOpr.CreateThumPic(tempSrcFilePath, tempLgFilePath, l_width, l_height, ext, string.Empty);

                    //水印处理
                    if (cfg.BizConfigInfo.Product_Image_Watermark_Enabled)
                    {
                        try
                        {
							// Moves the plain thumbnail aside so the watermark call can read it
							// and write the marked image back to the m or l path. A failed move
							// surfaces later, when Image.FromFile cannot open the file.
							System.IO.File.Move(tempMdFilePath, tempWmMdFilePath);
						}
                        catch { }
						try
						{
							System.IO.File.Move(tempLgFilePath, tempWmLgFilePath);
						}
						catch { }


                        // Integer division: a setting of "80" gives 8 and "85" also gives 8.
                        int water_opacity = int.Parse(cfg.BizConfigInfo.Product_Image_Watermark_Opacity) / 10;
                        // Settings "1" to "5" select the code passed to PicOpr; any other value
                        // keeps 3.
                        int water_position = 3;
                        string water_positionString = cfg.BizConfigInfo.Product_Image_Watermark_Position;
                        if (water_positionString == "1")
                        {
                            water_position = 5;
                        }
                        else if (water_positionString == "2")
                        {
                            water_position = 1;
                        }
                        else if (water_positionString == "3")
                        {
                            water_position = 7;
                        }
                        else if (water_positionString == "4")
                        {
                            water_position = 3;
                        }
                        else if (water_positionString == "5")
                        {
                            water_position = 9;
                        }

                        //文字类型
                        if (cfg.BizConfigInfo.Product_Image_Watermark_Type == "1")
                        {
                            string waterText =cfg.BizConfigInfo.Product_Image_Watermark_Text;
                            string waterTextFamily = cfg.BizConfigInfo.Product_Image_Watermark_FontFamily;
                            int waterTextSize = int.Parse(cfg.BizConfigInfo.Product_Image_Watermark_TextSize);
                            // The colour is parsed from HTML notation such as "#FF0000".
                            System.Drawing.Color waterTextColor = System.Drawing.ColorTranslator.FromHtml(cfg.BizConfigInfo.Product_Image_Watermark_TextColor);

							PicOpr.ImageWaterMarkText(System.Drawing.Image.FromFile(tempWmMdFilePath), tempMdFilePath
								, waterText, water_position, 100, waterTextFamily, waterTextSize, waterTextColor);

							PicOpr.ImageWaterMarkText(System.Drawing.Image.FromFile(tempWmLgFilePath), tempLgFilePath
								, waterText, water_position, 100, waterTextFamily, waterTextSize, waterTextColor);

						}
                        else if (cfg.BizConfigInfo.Product_Image_Watermark_Type == "2")
                        {
                            // The watermark picture is a file named in the configuration, inside
                            // the watermark image folder.
                            string waterImagePath = ResourceConfig.GetProductWatermarkImagePhyFolder() + @"\" + cfg.BizConfigInfo.Product_Image_Watermark_SrcImage;

							PicOpr.ImageWaterMarkPic(System.Drawing.Image.FromFile(tempWmMdFilePath), tempMdFilePath
								, waterImagePath, water_position, 100, water_opacity);

							PicOpr.ImageWaterMarkPic(System.Drawing.Image.FromFile(tempWmLgFilePath), tempLgFilePath
								, waterImagePath, water_position, 100, water_opacity);
						}

                    }

                    //删除源图
                    try
                    {
						// Only the s, m and l results are kept. A delete failure is logged rather
						// than thrown, so the JSON reply is still written.
						if (System.IO.File.Exists(tempWmLgFilePath))
						{
							System.IO.File.Delete(tempWmLgFilePath);
						}

						if (System.IO.File.Exists(tempWmMdFilePath))
						{
							System.IO.File.Delete(tempWmMdFilePath);
						}

						if (System.IO.File.Exists(tempSrcFilePath))
						{
							System.IO.File.Delete(tempSrcFilePath);
						}
					}
                    catch (Exception ex)
                    {
                        SystemLog.Error("product_edit_uploadimage.ashx.cs", "删除源图失败：" + ex.Message);
                    }
                }
                catch (Exception ex)
                {
                    // Any other failure is rethrown with a prefix, and no JSON reply is written.
                    throw new Exception("图片上传失败：" + ex.Message);
                }
            }

			// id and fileName both carry newName, which names the thumbnails in the s, m and l
			// folders.
			HttpContext.Current.Response.Write("{\"jsonrpc\" : \"2.0\", \"result\" : null, \"id\" : \"" + newName + "\", \"fileName\" : \"" + newName + "\"}");
		}

		public bool IsReusable
		{
			get
			{
				// Each request gets a new handler instance, so the bizType field is never shared
				// between requests.
				return false;
			}
		}
	}
}
