/*
 * Accepts one posted image from the form field "file" for an order refund, checks its extension
 * and size, saves it under a timestamp name in the refund temp image folder, and answers with a
 * small hand-built JSON object. Every exit writes one JSON body and then calls Response.End, which
 * stops the request by raising ThreadAbortException. The first catch swallows that exception, so a
 * normal end is not reported as an error. The client receives result_code "ok" with file_name, or
 * "error" with a message.
 */
using System;

namespace PRINENOR.Modules.MyCenter.shop
{
    public class order_refund_imageupload : System.Web.IHttpHandler
    {
        public void ProcessRequest(System.Web.HttpContext context)
        {
            context.Response.ContentType = "text/html";

            try
            {
                // 检查是否有文件
                System.Web.HttpPostedFile file = context.Request.Files["file"];
                if (file != null)
                {
                    string uploadImagesDir = PRINENOR.Modules.Shop.Core.Config.ResourceConfig.GetOrderRefundTempImagesPhyRootFolder();

                    // 获取文件的扩展名
                    string fileNameExt = System.IO.Path.GetExtension(file.FileName);
                    // The comparison ignores case, so "PHOTO.JPG" passes, but the saved name keeps
                    // the original casing in fileNameExt.
                    string fileNameExtLowered = fileNameExt.ToLower();
                    if (!fileNameExtLowered.Equals(".gif")
                        && !fileNameExtLowered.Equals(".jpg")
                        && !fileNameExtLowered.Equals(".png")
                        && !fileNameExtLowered.Equals(".bmp"))
                    {
                        context.Response.Write("{\"result_code\":\"error\",\"result_msg\":\"图片格式不正确，支持的图片格式为：.gif、.jpg、.png、.bmp\"}");
                        context.Response.End();
                        return;
                    }
                    //添加功能：检测上传图片的大小 不能超过2M
                    if (file.ContentLength > 2 * 1024 * 1024)
                    {
                        // Reached when ContentLength exceeds 2,097,152 bytes; a file of exactly
                        // that size is accepted.
                        context.Response.Write("{\"result_code\":\"error\",\"result_msg\":\"图片大小不能超过2M，请重新上传！\"}");
                        context.Response.End();
                        return;
                    }

                    // The name is fourteen digits of local date and time, then seven
                    // fraction-of-second digits, then the original extension. The invariant
                    // culture keeps the digit format the same whatever the server culture.
                    string fileNameNew = System.DateTime.Now.ToString("yyyyMMddHHmmssfffffff", System.Globalization.CultureInfo.InvariantCulture) + fileNameExt;
                    string serverPath = uploadImagesDir + "\\" + fileNameNew;
                    // 如果上传文件夹不存在则先创建再上传
                    if (!System.IO.Directory.Exists(uploadImagesDir))
                    {
                        // Creating the folder on first use lets SaveAs succeed before the folder
                        // exists.
                        System.IO.Directory.CreateDirectory(uploadImagesDir);
                    }

                    // 保存文件
                    file.SaveAs(serverPath);

                    // Only the generated name goes back to the client, not serverPath.
                    context.Response.Write("{\"result_code\":\"ok\",\"result_msg\":\"上传成功！\", \"file_name\":\"" + fileNameNew + "\"}");
                    context.Response.End();
                    return;
                }
                else
                {
                    // 没有要上传的文件
                    context.Response.Write("{\"result_code\":\"error\",\"result_msg\":\"请选择要上传的图片！\"}");
                    context.Response.End();
                    return;
                }
            }
            catch (System.Threading.ThreadAbortException)
            {
                // 不作处理
            }
            catch (System.Exception ex)
            {
                // Backslashes become slashes because a raw backslash in the message, such as one
                // in a Windows path, would start an escape sequence inside this hand-built JSON
                // string.
                context.Response.Write("{\"result_code\":\"error\",\"result_msg\":\"" + ex.Message.Replace("\\", "/") + "！\"}");
                context.Response.End();
                return;
            }
        }

        public bool IsReusable
        {
            get
            {
                // Returning false means a new handler instance serves each request.
                return false;
            }
        }
    }
}
