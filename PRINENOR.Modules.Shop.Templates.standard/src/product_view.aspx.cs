/*
 * Shows a single product page and also answers a separate request for one SKU. With
 * act=getSKUInfo, Page_Load reads ProductID and SKUID from the form and writes a small JSON object
 * with that SKU's ID, name, content, stock and price, then stops. Otherwise it loads the product
 * and shows a notice for missing, off-shelf or unpublished items. For a product it can show, it
 * counts a hit, fills brand, promotions, related products and comment count, and records the
 * product in the browsing-history cookie.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using PRINENOR.Utils;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.Shop.Core;
using PRINENOR.Modules.Shop.Core.Business.Commodity;
using PRINENOR.Modules.Shop.Core.Business.Sale;
using PRINENOR.Modules.Shop.Core.Models;
using PRINENOR.Modules.Shop.Core.Models.Commodity;

namespace PRINENOR.Modules.Shop.Templates.standard
{
    public class product_view : PRINENOR.Modules.Shop.Templates.standard.ClassLibrary.BasePage
    {
        /// <summary>
        /// Product数据访问
        /// </summary>
        public Product product = new Product();

        public string brandName;

        public ProductInfo productInfo = new ProductInfo();

        private int productID;

        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.HtmlControls.HtmlGenericControl divNote;
        protected System.Web.UI.HtmlControls.HtmlGenericControl divMain;
        protected Repeater rpPromotionalActivities;
        protected System.Web.UI.HtmlControls.HtmlGenericControl divRelatedProducts;
        protected Repeater rpRelatedProducts;
        protected Label lblHidden;
        protected System.Web.UI.HtmlControls.HtmlGenericControl spanCommentCount;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Any non-empty act returns after the switch, so an unknown act gives an empty
            // response instead of the product page.
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                switch (act)
                { 
                    case "getSKUInfo":
                        {
                            productID = int.Parse(Request.Form["ProductID"]);
                            string skuid = Request.Form["SKUID"];
                            List<string> jsonitem_set = new List<string>();

                            #region 取商品
                            productInfo = product.GetEntity(productID, false, false, true);
                            foreach (SKUInfo s in productInfo.SKUList)
                            {
                                if (s.SKU_ID == skuid)
                                {
                                    // The JSON is assembled by hand and every field is written as
                                    // a JSON string, with the price given two decimals.
                                    jsonitem_set.Add("\"SKU_ID\":\"" + s.SKU_ID + "\"");
                                    jsonitem_set.Add("\"SKU\":\"" + s.SKU + "\"");
                                    jsonitem_set.Add("\"SKU_Content\":\"" + s.SKU_Content + "\"");
                                    jsonitem_set.Add("\"Stock\":\"" + s.Stock.ToString() + "\"");
                                    jsonitem_set.Add("\"Sale_Price\":\"" + s.Sale_Price.ToString("F2") + "\"");

                                    break;
                                }
                            }
                            #endregion

                            // With no matching SKU the set stays empty and the reply is {}.
                            Response.Write("{" + string.Join(",", jsonitem_set.ToArray()) + "}");
                            Response.End();
                        }
                        break;

                    default:
                        break;
                }

                return;
            }
            
            productID = context.GetIntFromQueryString("productID");
            if (productID == -1)
            {
                #region 错误类型
                Response.Write("参数[productID]的值无效！");
                Response.End();
                #endregion

                return;
            }

            if (!Page.IsPostBack)
            {
                // Both panels start hidden; only one of them is shown, depending on whether the
                // product can be displayed.
                divNote.Visible = false;
                divMain.Visible = false;

                #region 取商品
                productInfo = product.GetEntity(productID, true, true, true);

                // A product with Product_ID 0 is treated as not found, just like null.
                if (productInfo == null || productInfo.Product_ID == 0)
                {
                    divNote.Visible = true;
                    divNote.InnerHtml = "该商品不存在或已删除！";
                    return;
                }
                else if (productInfo.Status == PRINENOR.Modules.Shop.Core.Enums.Product.Status.OffShelf) 
                {
                    divNote.Visible = true;
                    divNote.InnerHtml = "该商品已下架！";
                    return;
                }
                else if (productInfo.Status == PRINENOR.Modules.Shop.Core.Enums.Product.Status.Unpublished)
                {
                    divNote.Visible = true;
                    divNote.InnerHtml = "该商品暂未发布！";
                    return;
                }
                #endregion

                divMain.Visible = true;
                #region 点击量
                // Errors from hit counting are swallowed so a failed update never stops the page.
                try
                {
                    product.UpdateHits(productID);
                }
                catch { }
                #endregion

                #region 品牌
                brandName = new Brand().GetEntity(productInfo.Brand_ID).Brand_Name;
                #endregion

                #region 促销活动
                DataTable dtbPromotionalActivities = ProductSale.GetProductPromotionalActivities(productID);
                rpPromotionalActivities.DataSource = dtbPromotionalActivities;
                rpPromotionalActivities.DataBind();
                #endregion

                #region 相关商品
                DataTable dtbRelatedProducts = product.GetRelatedProducts(productID);
                rpRelatedProducts.DataSource = dtbRelatedProducts;
                rpRelatedProducts.DataBind();

                // The related-products block is hidden when there is nothing to bind.
                if (dtbRelatedProducts == null || dtbRelatedProducts.Rows.Count == 0)
                {
                    divRelatedProducts.Visible = false;
                }
                #endregion

                #region 评论数
                spanCommentCount.InnerHtml = productInfo.Comment_Count.ToString();
                #endregion

                #region 缓存最近浏览过的商品
                // The history cookie holds up to eight entries separated by '^', newest first,
                // each as ID|encoded name|price|image.
                HttpCookie cookie = Request.Cookies["YINGSMEMBER_SHOP_PRODUCTVIEWHISTORY"];
                if (cookie == null)
                {
                    cookie = new HttpCookie("YINGSMEMBER_SHOP_PRODUCTVIEWHISTORY");       
                }
                // The name is URL-encoded so a '|' or '^' inside it cannot break the entry format.
                string cookieNewValue = productInfo.Product_ID.ToString() + "|" + Server.UrlEncode(productInfo.Product_Name) + "|" + productInfo.Price.ToString("F2") + "|" + productInfo.Product_Image1;
                if (string.IsNullOrEmpty(cookie.Value))
                {
                    cookie.Value = cookieNewValue;
                }
                else
                {
                    List<string> cookieValueList = new List<string>();

                    string[] cookieValueArray = cookie.Value.Split('^');
                    if (cookieValueArray != null && cookieValueArray.Length > 0)
                    {
                        int length = 0;
                        // A new entry is put first, followed by at most seven old ones, e.g. eight
                        // stored entries plus a new one drop the last. An entry already present is
                        // not moved: the first eight stored entries are kept as they are.
                        if (!cookieValueArray.Contains(cookieNewValue))
                        {
                            cookieValueList.Add(cookieNewValue);
                            length = 7;
                        }
                        else
                        {
                            length = 8;
                        }
                        for (int i = 0; i < length; i++)
                        {
                            if (i < cookieValueArray.Length)
                            {
                                cookieValueList.Add(cookieValueArray[i]);
                            }
                        }
                    }
                    else
                    {
                        cookieValueList.Add(cookieNewValue);
                    }

                    cookie.Value = string.Join("^", cookieValueList.ToArray());
                }
                // The expiry is renewed on every view, so the history lasts one day after the last
                // visit.
                cookie.Expires = DateTime.Now.AddDays(1.0);
                Response.Cookies.Add(cookie);
                #endregion
            }
        }
    }
}
