/*
 * Backs the admin page that lists one product's images and handles two asynchronous actions on
 * them. When the act query value is present, Page_Load runs DeleteImage or SetCover against the
 * posted ckbImage ids, answers through ResponseOk or ResponseError, and stops. Otherwise it reads
 * productID and, on the first request, loads the product and binds its image list. Both actions go
 * through the shared product business object, and DeleteImage also removes the image files from
 * disk.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using PRINENOR.Modules.Portal.WebBase;
using PRINENOR.Modules.Portal.Core.Config;
using PRINENOR.Modules.Portal.Core.Models.Commodity;
using PRINENOR.Modules.Portal.Core.Business.Commodity;

namespace PRINENOR.Modules.Portal.Admin.commodity
{
    public partial class product_image_editlist : BasePage_Edit
    {
        public int flag = 0;

        private int productID;  // 商品内码

        public ProductInfo productInfo = new ProductInfo();
        /// <summary>
        /// Business object used to load the product and for every image delete and cover change
        /// made from this page.
        /// </summary>
        public Product product = new Product();

        protected void Page_Load(object sender, EventArgs e)
        {
            // A non-empty act marks an asynchronous call from the list page; such calls never
            // render the page and return before productID is read.
            string action = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(action))
            {
                // 异步验证请求：
                bool actSuccess = false;
                string errorInfo = null;

                // An act value other than deleteImage or setCover matches no case, so actSuccess
                // stays false and ResponseError receives a null message.
                switch (action)
                {
                    case "deleteImage":
                        actSuccess = DeleteImage();
                        break;
                    case "setCover":
                        actSuccess = SetCover(out errorInfo);
                        break;
                }

                if (actSuccess)
                {
                    base.ResponseOk();
                }
                else
                {
                    if (string.IsNullOrEmpty(action))
                    {
                        errorInfo = "未知的参数值：act=" + action;
                    }
                    base.ResponseError(errorInfo);
                }
                return;
            }

            // -1 is the value the check below treats as a missing or invalid productID;
            // Response.End then stops the request after the plain text message, so nothing below
            // runs.
            this.productID = this.context.GetIntFromQueryString("productID");
            if (this.productID == -1)
            {
                // 参数无效：
                this.Response.Write("参数[productID]的值无效!");
                this.Response.End();
            }
            if (!this.Page.IsPostBack)
            {
                //=========执行编辑============                 
                productInfo = product.GetEntity(productID, true);
                // A null result and a Product_ID of 0 both mean the product is gone.
                if (productInfo == null || productInfo.Product_ID == 0)
                {
                    // 该记录已删除：
                    Response.Write("该记录不存在或已经删除!");
                    Response.End();
                }

                // 绑定数据：
                if (productInfo.ImageList.Count > 0)
                {
                    // The repeater is bound only when there is at least one image; with none, the
                    // label shows the empty-list text instead.
                    rpMain.DataSource = productInfo.ImageList;
                    rpMain.DataBind();
                }
                else
                {
                    lblHidden.Text = "暂无图片";
                }
                // The product id is written to the hidden field on the first load only; on
                // postbacks the field keeps the value posted back with the form.
                this.hfKey.Value = productID.ToString();
            }
        }
        /// <summary>
        ///  批量删除图片
        /// </summary>
        /// <remarks>
        /// select ckbImage
        /// </remarks>
        /// <returns></returns>
        private bool DeleteImage()
        {
            bool ret = false;
            // ckbImage is the comma-separated list of checked image ids posted by the form; for
            // example, "3,5" deletes images 3 and 5 in turn.
            string ckbImage = Request.Form["ckbImage"];
            if (!string.IsNullOrEmpty(ckbImage))
            {
                // 执行删除：                
                string[] IDArray = ckbImage.Split(new char[] { ',' });
                if (IDArray != null && IDArray.Length > 0)
                {
                    foreach (string id in IDArray)
                    {
                        string errorInfo = null;
                        string fileName = null;

                        // Each id must parse as an integer; int.Parse throws otherwise, and ids
                        // after it are not processed. The data layer returns the deleted image's
                        // file name through fileName.
                        if (product.DeleteImage(int.Parse(id), ref fileName, ref errorInfo))
                        {
                            // 成功后，删除物理图片
                            ret = true;
                            // One successful delete makes the whole call report success even if
                            // other ids fail: with "3,5", a failure on 3 and a success on 5
                            // returns true. File names containing .. keep their database delete
                            // but skip the file removal.
                            if (fileName != null && fileName.Contains(".."))
                            {
                                continue;
                            }

                            // The same file name is stored in four size folders (s, m, l and src)
                            // under the product resource root, and each copy is removed.
                            string delImgFileS = ResourceConfig.GetProductPhyRootFolder() + "\\s\\" + fileName;
                            string delImgFileM = ResourceConfig.GetProductPhyRootFolder() + "\\m\\" + fileName;
                            string delImgFileL = ResourceConfig.GetProductPhyRootFolder() + "\\l\\" + fileName;
                            string delImgFileSrc = ResourceConfig.GetProductPhyRootFolder() + "\\src\\" + fileName;

                            PRINENOR.Utils.FSHelper.DeleteFile(delImgFileS);
                            PRINENOR.Utils.FSHelper.DeleteFile(delImgFileM);
                            PRINENOR.Utils.FSHelper.DeleteFile(delImgFileL);
                            PRINENOR.Utils.FSHelper.DeleteFile(delImgFileSrc);
                        }
                    }
                }
            }
            return ret;
        }
        /// <summary>
        /// 设置封面
        /// </summary>
        /// <returns></returns>
        private bool SetCover(out string errorInfo)
        {
            errorInfo = string.Empty;
            // Exactly one checked id is required; none, or more than one, fails with a message
            // before the data layer is called.
            string ckbImage = Request.Form["ckbImage"];
            if (string.IsNullOrEmpty(ckbImage))
            {
                errorInfo = "01|请选择要设置为封面的图片！";
                return false;
            }
            string[] IDArray = ckbImage.Split(new char[] { ',' });
            if (IDArray != null && IDArray.Length > 0)
            {
                if (IDArray.Length > 1)
                {
                    errorInfo = "01|只能选择一张图片作为封面！";
                    return false;
                }
            }
            try
            {
                string returnKey = null;
                string fileName = null;
                // On failure the data layer's text comes back through fileName and becomes the
                // error message; returnKey is not used here.
                bool ret = product.SetCover(int.Parse(IDArray[0]), ref returnKey, ref fileName);
                if (ret)
                {
                    //成功:
                    return true;
                }
                errorInfo = fileName;
                return false;
            }
            catch (Exception ex)
            {
                errorInfo = "执行更新时发生异常：" + ex.Message;
                return false;
            }
        }
    }
}
