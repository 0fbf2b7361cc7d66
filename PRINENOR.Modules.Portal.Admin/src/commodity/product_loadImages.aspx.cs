/*
 * Lists a product's images: it checks productID from the query string, loads the product with its
 * image list on first view and binds the list to rpMain, or shows a no-images message when the
 * list is empty.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using PRINENOR.Modules.Portal.WebBase;
using PRINENOR.Modules.Portal.Core.Models.Commodity;
using PRINENOR.Modules.Portal.Core.Business.Commodity;

namespace PRINENOR.Modules.Portal.Admin.commodity
{
    public partial class product_loadImages : BasePage_Edit
    {
        public int flag = 0;

        private int productID;  // 商品内码
 
        public ProductInfo productInfo = new ProductInfo();
        public Product product = new Product();

        protected void Page_Load(object sender, EventArgs e)
        {
            // -1 means missing or invalid; Response.End stops the request.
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
                // A null entity or a Product_ID of 0 counts as deleted.
                if (productInfo == null || productInfo.Product_ID == 0)
                {
                    // 该记录已删除：
                    Response.Write("该记录不存在或已经删除!");
                    Response.End();
                }

                // 绑定数据：
                if (productInfo.ImageList.Count > 0)
                {
                    rpMain.DataSource = productInfo.ImageList;
                    rpMain.DataBind();
                }
                else
                {
                    // The repeater stays unbound when there are no images.
                    lblHidden.Text = "暂无图片";
                }
            }
        }
    }
}
