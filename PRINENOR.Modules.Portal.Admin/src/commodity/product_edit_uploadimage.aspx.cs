/*
 * Serves two roles. With an act query value it answers an asynchronous request, where add records
 * a batch of already uploaded image names for a product and replies through the base class's ok or
 * error responses. Without act it checks productID, loads the product on first view and stores the
 * ID in hfKey, which the add request posts back.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using PRINENOR.Modules.Portal.WebBase;
using PRINENOR.Modules.Portal.Core.Business.Commodity;
using PRINENOR.Modules.Portal.Core.Models.Commodity;

namespace PRINENOR.Modules.Portal.Admin.commodity
{
    public partial class product_edit_uploadimage : BasePage_Edit
    {
        public int flag = 0;
        /// <summary>
        /// Product being edited, read from the productID query value.
        /// </summary>
        private int productID;  // 商品内码
        public ProductInfo productInfo = new ProductInfo();
        public Product product = new Product();


        protected void Page_Load(object sender, EventArgs e)
        {
            string action = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(action))
            {
                // 异步验证请求：
                bool actSuccess = false;
                string errorInfo = null;

                // Only add is handled; any other act value leaves actSuccess false and a null
                // error text is sent.
                switch (action)
                {
                    case "add":
                        actSuccess = AddImage(out errorInfo);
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
                // The asynchronous reply ends processing here; the page itself is not built.
                return;
            }

            this.productID = this.context.GetIntFromQueryString("productID");
            // -1 marks a missing or invalid productID; Response.End stops the request.
            if (this.productID == -1)
            {
                // 参数无效：
                this.Response.Write("参数[productID]的值无效!");
                this.Response.End();
            }
            if (!this.Page.IsPostBack)
            {
                //=========执行编辑============                 
                productInfo = product.GetEntity(productID);
                // A null entity or a Product_ID of 0 is treated as deleted or missing.
                if (productInfo == null || productInfo.Product_ID == 0)
                {
                    // 该记录已删除：
                    Response.Write("该记录不存在或已经删除!");
                    Response.End();
                }

                // 绑定数据：                
                this.hfKey.Value = productID.ToString();
            }
        }
       

        /// <summary>
        /// 添加图片        
        /// </summary>
        /// <returns></returns>
        private bool AddImage(out string errorInfo)
        {
            errorInfo = string.Empty;
            // The product ID comes from the posted hfKey field, not from the query string.
            int productID = int.Parse(this.Request.Form["hfKey"]);
            List<ProductImageInfo> pis = new List<ProductImageInfo>();
            try
            {
                string hfUploadedFiles = Request.Form["hfUploadedFiles"];
                if (!string.IsNullOrEmpty(hfUploadedFiles))
                {
                    // Names arrive pipe-separated, e.g. a.jpg|b.png gives two image records, each
                    // marked not cover and stamped with the current employee and time.
                    string[] imgList = hfUploadedFiles.Split(new char[] { '|' });
                    if (imgList != null && imgList.Length > 0)
                    {
                        foreach (var newFileName in imgList)
                        {
                            pis.Add(new ProductImageInfo()
                            {
                                Product_ID = productID,
                                Product_Image = newFileName,
                                Is_Cover = "0",
                                Upload_Date = DateTime.Now,
                                Operator_Code = this.EmployeeID,
                                Operator_Name = this.EmployeeName
                            });
                        }
                    }
                }
                // Having nothing to add is an error, sent with the 01| prefix.
                if (pis.Count == 0)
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
                string returnKey = null;
                // On a false return, the business layer's returnKey is passed back as the error
                // text.
                bool ret = this.product.AddImages(pis, ref returnKey);
                if (ret)
                {
                    //添加成功:
                    return true;
                }

                errorInfo = returnKey;
                return false;             
            }
            catch (Exception ex)
            {
                // Failures are reported as text and never rethrown.
                errorInfo = "执行添加时发生异常：" + ex.Message;
                return false;
            }
        }
    }
}
