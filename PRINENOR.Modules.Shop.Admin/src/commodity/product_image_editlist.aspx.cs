/*
 * Lists a product's images for editing and serves two AJAX actions on them. With act in the query
 * string, deleteImage or setCover runs on the posted checked image IDs, and the page replies with
 * ResponseOk or ResponseError. Otherwise productID is required, and on first load the product and
 * its images are bound to rpMain. Both actions share the product business object created with the
 * page.
 */
using System;

using PRINENOR.Utils;
using PRINENOR.FX.Core;
using PRINENOR.FX.Log;
using PRINENOR.Controls;
using PRINENOR.Modules.Shop.Core;
using PRINENOR.Modules.Shop.Core.Config;
using PRINENOR.Modules.Shop.Core.Models.Commodity;
using PRINENOR.Modules.Shop.Core.Business.Commodity;
using PRINENOR.Modules.Shop.WebBase;
namespace PRINENOR.Modules.Shop.Admin.commodity
{
    public partial class product_image_editlist : BasePage_Edit
    {
        public int flag = 0; 
        private int productID ;
        public ProductInfo productInfo = new ProductInfo();
        public PRINENOR.Modules.Shop.Core.Business.Commodity.Product product = new PRINENOR.Modules.Shop.Core.Business.Commodity.Product();

        protected void Page_Load(object sender, EventArgs e)
        {
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                #region ajax operations

                bool isOk = false;
                string errorInfoWhenOperate = null;
                // An act other than these two matches no case and leaves isOk false, so it is
                // answered with ResponseError.
                switch (act)
                {

                    case "deleteImage":
                        isOk = DeleteImage();
                        break;
                    case "setCover":
                        isOk = SetCover(out errorInfoWhenOperate);
                        break;
                }

                //根据操作结果返回
                if (isOk)
                {
                    base.ResponseOk();
                }
                else
                {
                    if (string.IsNullOrEmpty(act))
                    {
                        errorInfoWhenOperate = "未知的参数值：act=" + act;
                    }
                    base.ResponseError(errorInfoWhenOperate);
                }

                #endregion
            }
            else
            {
                #region normal operations

                productID = context.GetIntFromQueryString("productID");
                // A productID of -1 counts as invalid and ends the response before anything is
                // loaded.
                if (productID == -1)
                {
                    Response.Write("参数[productID]的值无效!");
                    Response.End();
                    return;
                }

                if (!Page.IsPostBack)
                {
                    productInfo = product.GetEntity(productID, true);
                    // A null result and a result with Product_ID 0 are both treated as not found.
                    if (productInfo == null || productInfo.Product_ID == 0)
                    {
                        Response.Write("该记录不存在或已经删除!");
                        Response.End();
                    }
                    else
                    {
                        // rpMain is bound only when the product has images; with none, it is left
                        // unbound.
                        if (productInfo.ImageList.Count > 0)
                        {
                            rpMain.DataSource = productInfo.ImageList;
                            rpMain.DataBind();
                        }
                        this.hfKey.Value = productID.ToString();
                    }
                }
                #endregion
            }

        }
        /// <summary>
        /// Deletes each posted image and its files. Returns true if at least one database delete
        /// succeeded, even when others failed.
        /// </summary>
        private bool DeleteImage()
        {
            bool operateResult = false;
            string ids = Request.Form["ckbImage"];
            if (!string.IsNullOrEmpty(ids))
            {
                // ckbImage arrives comma-joined, such as 12,15,20. Each part goes through
                // int.Parse, so a non-numeric part throws out of the method.
                string[] arrIDs = ids.Split(',');
                if (arrIDs != null && arrIDs.Length > 0)
                {
                    string fileName;
                    string AttributeImgs;
                    //循环删除
                    foreach (string id in arrIDs)
                    {
                        fileName = null;
                        AttributeImgs = null;
                        bool isok = product.DeleteImage(int.Parse(id), out fileName, out AttributeImgs);
                        if (isok)
                        {
                            operateResult = true;
                            // A returned file name containing .. skips file removal, but the
                            // deleted record still counts as success.
                            if (fileName != null && fileName.Contains(".."))
                            {
                                continue;
                            }
                            // The file is removed from four folders under the product root (s, m,
                            // l and src), so a.jpg is deleted in each.
                            string spicname = ResourceConfig.GetProductPhyRootFolder() + "\\s\\" + fileName;
                            string mpicname = ResourceConfig.GetProductPhyRootFolder() + "\\m\\" + fileName;
                            string lpicname = ResourceConfig.GetProductPhyRootFolder() + "\\l\\" + fileName;
                            string souceFile = ResourceConfig.GetProductPhyRootFolder() + "\\src\\" + fileName;
                            PRINENOR.Utils.FSHelper.DeleteFile(spicname);
                            PRINENOR.Utils.FSHelper.DeleteFile(mpicname);
                            PRINENOR.Utils.FSHelper.DeleteFile(lpicname);
                            PRINENOR.Utils.FSHelper.DeleteFile(souceFile);
                            #region//删除属性图
                            // AttributeImgs is split on commas, and each part is deleted from the
                            // folder given by GetProductImagePhyFolder_GM.
                            string[] attributeImageFiles = AttributeImgs.Split(',');
                            if (attributeImageFiles != null && attributeImageFiles.Length > 0)
                            {
                                foreach (string itemattr in attributeImageFiles)
                                {
                                    string filepath = ResourceConfig.GetProductImagePhyFolder_GM() + "\\" + itemattr;
                                    PRINENOR.Utils.FSHelper.DeleteFile(filepath);
                                }
                            }
                            #endregion
                        }
                    }
                }
            }
            return operateResult;
        }
        /// <summary>
        /// Accepts exactly one posted image ID. The two selection errors start with 01|; other
        /// messages come from product.SetCover or a caught exception.
        /// </summary>
        private bool SetCover(out string errorInfo)
        {
            errorInfo = string.Empty;
            string imageID = Request.Form["ckbImage"];
            if (string.IsNullOrEmpty(imageID))
            {
                errorInfo = "01|请选择要设置为封面的图片！";
                return false;
            }
            string[] ids = imageID.Split(',');
            if (ids != null && ids.Length > 0)
            {
                // Split on a non-empty string never returns null or an empty array, so two or more
                // IDs, as in 3,7, are always rejected here.
                if (ids.Length > 1)
                {
                    errorInfo = "01|只能选择一张图片作为封面！";
                    return false;
                }
            }
            try
            {
                string fileName;
                // int.Parse sits inside the try, so a non-numeric ID is reported as an update
                // exception.
                bool isok = product.SetCover(int.Parse(ids[0]), out fileName, out errorInfo);
                if (isok)
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "执行更新时发生异常：" + ex.Message;
                return false;
            }
            // Reached when product.SetCover returns false, leaving errorInfo as SetCover set it.
            return false;
        }
    }
}
