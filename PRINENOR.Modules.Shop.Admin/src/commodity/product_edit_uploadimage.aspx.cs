/*
 * Admin page that attaches already-uploaded image files to one product. A plain GET with productID
 * checks that the product exists and stores its id in the hfKey hidden field. A form post with
 * act=add reads that id and a pipe-separated list of uploaded file names back from the form,
 * builds one image record per name and saves them in one AddImages call. The result is returned
 * through the base page's ResponseOk or ResponseError helpers.
 */
using System;
using System.Collections.Generic;

using PRINENOR.FX.Core;
using PRINENOR.FX.Log;
using PRINENOR.Controls;
using PRINENOR.Modules.Shop.Core;
using PRINENOR.Modules.Shop.Core.Models.Commodity;
using PRINENOR.Modules.Shop.Core.Business.Commodity;
using PRINENOR.Modules.Shop.WebBase;

namespace PRINENOR.Modules.Shop.Admin.commodity
{
    public partial class product_edit_uploadimage :BasePage_Edit
    {
        public int flag = 0;
        private int productID;
        public ProductInfo productInfo = new ProductInfo();
        public PRINENOR.Modules.Shop.Core.Business.Commodity.Product product = new PRINENOR.Modules.Shop.Core.Business.Commodity.Product();

        protected void Page_Load(object sender, EventArgs e)
        {
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                #region ajax operations

                //只是为了复用现有的AjaxRequest函数和页面脚本而已，
                //这里没有什么Ajax请求，都是表单提交（表单的action就是本页面）
                bool isOk = false;
                string errorInfoWhenOperate = null;

                // Only "add" is handled. Any other act leaves isOk false and ends in ResponseError
                // with a null message.
                switch (act)
                {
                    case "add":
                        isOk = AddImage(out errorInfoWhenOperate);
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

                // -1 is treated as the invalid marker from the query-string helper. The request
                // stops with a message before any lookup is done.
                productID = context.GetIntFromQueryString("productID");
                if (productID == -1)
                {
                    Response.Write("参数[productID]的值无效!");
                    Response.End();
                    return;
                }

                if (!Page.IsPostBack)
                {
                   
                    {
                        // A missing entity and one whose Product_ID is 0 are both treated as
                        // deleted. Only a found product gets its id written into hfKey, which
                        // AddImage later reads from the posted form.
                        productInfo = product.GetEntity(productID);
                        if (productInfo == null || productInfo.Product_ID == 0)
                        {
                            Response.Write("该记录不存在或已经删除!");
                            Response.End();
                        }
                        else
                        {
                            this.hfKey.Value = productID.ToString();
                        }
                    }
                }
                #endregion
            }

        }
        private bool AddImage(out string errorInfo)
        {
            errorInfo = string.Empty;
            // hfKey must hold an integer. It is parsed before the try blocks, so a bad value
            // throws instead of becoming errorInfo.
            int productId = int.Parse(Request.Form["hfKey"]);

            List<ProductImageInfo> entityList = new List<ProductImageInfo>();
            try
            {
                string uploadedFiles = Request.Form["hfUploadedFiles"];
                if (!string.IsNullOrEmpty(uploadedFiles))
                {
                    // The names are the ones the upload handler returned, joined by '|'. For
                    // example, "a.jpg|b.png" yields two records, each marked Is_Cover "0" and
                    // stamped with the current operator and time. Split keeps empty segments, so
                    // "a||b" yields three records.
                    string[] fileNames = uploadedFiles.Split('|');
                    if (fileNames != null && fileNames.Length > 0)
                    {
                        foreach (string fileName in fileNames)
                        {
                            entityList.Add(new ProductImageInfo
                            {
                                Product_ID = productId,
                                Product_Image = fileName,
                                Is_Cover = "0",
                                Upload_Date = System.DateTime.Now,
                                Operator_Code = this.EmployeeID,
                                Operator_Name = this.EmployeeName
                            });
                        }
                    }
                }

                // An empty or missing list gives a message prefixed "01|" and nothing is saved.
                if (entityList.Count == 0)
                {
                    errorInfo = "01|请指定要上传的图片！";
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            try
            {
                // When AddImages returns false, its own errorInfo is passed on unchanged to
                // ResponseError.
                bool isok = product.AddImages(entityList, out errorInfo);
                if (isok)
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "执行添加时发生异常：" + ex.Message;
                return false;
            }
            return false;
        }
    }
}
