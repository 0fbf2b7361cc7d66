/*
 * Builds the recently viewed product list from a browsing-history cookie into productList, leaving
 * out the product named in the "productID" query value. Entries are separated by '^'. The fields
 * inside an entry are separated by '|' in the order ID, URL-encoded name, price, image. MaxLength,
 * DetailPage and Target are only held here as settings for the page to use.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using PRINENOR.Modules.Shop.Core.Business.Commodity;
using PRINENOR.Modules.Shop.Core.Models.Commodity;


namespace PRINENOR.Modules.Shop.Templates.standard.usercontrols.biz
{
    /// <summary>
    /// 浏览历史 2015-2-9
    /// </summary>
    public partial class product_viewhistory : UserControlBase
    {
        public Product product = new Product();

        /// <summary>
        /// Stays empty when the cookie is missing or has an empty value.
        /// </summary>
        public List<ProductInfo> productList = new List<ProductInfo>();

        public int _MaxLength = 18;
        public int MaxLength
        {
            get { return _MaxLength; }
            set { _MaxLength = value; }
        }

        public string _DetailPage = "product_view.aspx";
        public string DetailPage
        {
            get { return _DetailPage; }
            set { _DetailPage = value; }
        }

        public string _Target = "_blank";
        public string Target
        {
            get { return _Target; }
            set { _Target = value; }
        }


        protected void Page_Load(object sender, EventArgs e)
        {
            HttpCookie cookieViewHistory = Request.Cookies["YINGSMEMBER_SHOP_PRODUCTVIEWHISTORY"];
            if (cookieViewHistory != null && !string.IsNullOrEmpty(cookieViewHistory.Value))
            {
                // For example, "12|Pen|9.90|a.jpg^15|Cup|20|b.jpg" splits into two entries.
                var dataSplitArray = cookieViewHistory.Value.Split('^');
                if (dataSplitArray != null && dataSplitArray.Length > 0)
                {
                    var currentProductId = Request.QueryString["productID"];

                    //productId|productName|productPrice|productImage
                    foreach (var dataStr in dataSplitArray)
                    {
                        var tempArray = dataStr.Split('|');//每一个产品ID

                        //不是当前浏览的产品
                        if (string.IsNullOrEmpty(currentProductId) || (!string.IsNullOrEmpty(currentProductId) && currentProductId != tempArray[0]))
                        {
                            // The name is URL-decoded. The ID and price are parsed with int.Parse
                            // and decimal.Parse, which use the current culture's number format.
                            ProductInfo tempProduct = new ProductInfo()
                            {
                                Product_ID = int.Parse(tempArray[0]),
                                Product_Name = Server.UrlDecode(tempArray[1]),
                                Price = decimal.Parse(tempArray[2]),
                                Product_Image1 = tempArray[3]
                            };
                            // Items keep the order in which they appear in the cookie.
                            productList.Add(tempProduct);
                        }
                    }
                    
                    

                }
            }
        }

    }
}
