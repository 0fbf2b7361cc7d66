/*
 * Renders a flash-sale product page, and also answers a small AJAX request for one SKU's details.
 * When the query string carries a non-empty "act", Page_Load handles only that request: GetSKUInfo
 * writes JSON and ends the response. Otherwise, on the first load, it checks the activity and then
 * its product. The first check that fails shows divNote with a message. If every check passes, it
 * shows divMain, adds a hit, loads the brand name and rewrites the view-history cookie. Both paths
 * set the shared productID and productInfo fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using PRINENOR.Modules.Shop.Core.Business.Commodity;
using PRINENOR.Modules.Shop.Core.Business.Operation;
using PRINENOR.Modules.Shop.Core.Models.Commodity;
using PRINENOR.FX.Core;
using PRINENOR.Modules.Shop.Templates.standard.ClassLibrary;
using PRINENOR.Modules.Shop.Core.Business.Operation.Flashsale;
using PRINENOR.Modules.Shop.Core.Models.Operation.Flashsale;

namespace PRINENOR.Modules.Shop.Templates.standard
{
    public class flashsale_view : BasePage
    {
        #region 页面控件
        protected HtmlForm form1;
        protected HtmlGenericControl divNote;
        protected HtmlGenericControl divMain;
        protected HtmlGenericControl spanCommentCount;
        #endregion

        #region 变量定义 + ActivityInfo activityInfo 变量
        /// <summary>
        /// 商品品牌的名称
        /// </summary>
        public string brandName;
        /// <summary>
        /// Starts as an empty instance and is replaced only on a non-postback load that passes the
        /// activityID check.
        /// </summary>
        public ActivityInfo activityInfo = new ActivityInfo();
        #endregion

        #region 对象设置
        Activity activity = new Activity();
        #endregion

        int activityID;
        int productID;
        #region 对象定义
        public ProductInfo productInfo = new ProductInfo();
        public Product product = new Product();
        #endregion

     
        #region Event
        protected void Page_Load(object sender, EventArgs e)
        {
            // For any non-empty act value, Page_Load returns right after the switch, so an
            // unrecognised value also skips all page setup below.
            string sType = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(sType))
            {
                switch (sType)
                {
                    case "getSKUInfo":
                        GetSKUInfo();
                        break;
                  
                }
                return;
            }

            #region 第一次打开页面
            // A result of -1 is treated as invalid, and Response.End stops the request after the
            // message is written.
            activityID = context.GetIntFromQueryString("activityID");
            if (activityID == -1)
            {
                Response.Write("参数[activityID]的值无效！");
                Response.End();
            }
            #endregion

            if (!Page.IsPostBack)
            {
                #region 页面初始化

                // Both panels are hidden first, so each failing check below only has to reveal
                // divNote and return; divMain becomes visible only after all five checks pass.
                divNote.Visible = false;
                divMain.Visible = false;

                #region 验证数据
                activityInfo = activity.GetEntity(activityID);

                if (activityInfo == null || activityInfo.Activity_ID == 0)
                {
                    divNote.Visible = true;
                    divNote.InnerHtml = "该活动不存在或已经删除！";
                    return;
                }
                // The status is compared as the string "1", so any other value, including null, is
                // reported as not started.
                if (activityInfo.Activity_Status != "1") 
                {
                    divNote.Visible = true;
                    divNote.InnerHtml = "抢购活动未开启！";
                    return;
                }
                productID = activityInfo.Product_ID;
                productInfo = product.GetEntity(productID,true,true,true);
                if (productInfo == null || productInfo.Product_ID == 0)
                {
                    divNote.Visible = true;
                    divNote.InnerHtml = "该商品不存在或已删除！";
                    return;
                }
                if (productInfo.Status == PRINENOR.Modules.Shop.Core.Enums.Product.Status.OffShelf)
                {
                    divNote.Visible = true;
                    divNote.InnerHtml = "该商品已下架！";
                    return;
                }
                if (productInfo.Status == PRINENOR.Modules.Shop.Core.Enums.Product.Status.Unpublished)
                {
                    divNote.Visible = true;
                    divNote.InnerHtml = "该商品暂未发布！";
                    return;
                }
                #endregion

                #region 按钮设置
      
                divMain.Visible = true;
                #endregion
 
                #region 读取数据
                // 获取商品点击数+1
                try
                {
                    // Any error from the hit counter is swallowed, so it never blocks the page.
                    product.UpdateHits(productID);
                }
                catch { }

                // 获得商品品牌的名称
                Brand brand = new Brand();
                brandName = brand.GetEntity(productInfo.Brand_ID).Brand_Name;
                spanCommentCount.InnerHtml = productInfo.Comment_Count.ToString();
                #endregion
                #endregion
                #region 处理浏览历史记录的问题

                // The cookie holds entries joined by '^', each as "ID|name|price|image". For
                // example, product 45 named "Pen" at price 3.5 gives "45|Pen|3.50|img". The name
                // is URL-encoded, so a '|' or '^' inside it cannot break the separators.
                HttpCookie cookie = Request.Cookies["YINGSMEMBER_SHOP_PRODUCTVIEWHISTORY"];
                if (cookie == null)
                    cookie = new HttpCookie("YINGSMEMBER_SHOP_PRODUCTVIEWHISTORY");

                string ProductList = productInfo.Product_ID.ToString() + "|" +
                                        Server.UrlEncode(productInfo.Product_Name) + "|" +
                                        productInfo.Price.ToString("F2") + "|" +
                                        productInfo.Product_Image1;

                //浏览历史只需要保存 商品编号、商品名称、商品价格、商品图片
                //判断是否为空，直接添加编号。
                if (string.IsNullOrEmpty(cookie.Value))
                {
                    cookie.Value = ProductList;
                }
                else
                {

                    //否则转换 判断当前浏览的商品记录是否存在
                    //存在，放到最前。否则放在列表的最前面
                    //值：2^3^5^45  
                    List<string> list = new List<string>();
                    string[] History = cookie.Value.Split('^');
                    if (History != null && History.Length > 0)
                    {

                        // Contains matches the whole entry string, so the same product with a
                        // changed name, price or image counts as new. For a new entry, it goes
                        // first, followed by at most 7 old entries. With 10 old entries that gives
                        // 8 in total, and the last 3 are dropped. If the exact entry already
                        // exists, nothing is prepended and at most 8 old entries are kept in their
                        // current order.
                        int iCount = 0;
                        //判断现在的商品是否已经存在
                        if (!History.Contains(ProductList))
                        {
                            //如果不存在，则添加的商品需要添加到列表最前
                            list.Add(ProductList);

                            //如果列表控制在7个商品，这是添加8个商品信息
                            //会剔除后面的一个。
                            iCount = 7;
                        }
                        else
                        {
                            //提出现有的浏览记录
                            iCount = 8;
                        }

                        //添加需要展示的商品数目
                        for (int i = 0; i < iCount; i++)
                        {
                            //判断是否在数组的范围之内
                            if (i >= History.Length)
                                break;

                            // The break above stops the copy early when the history is shorter
                            // than iCount.
                            list.Add(History[i]);
                        }

                    }
                    else
                        list.Add(ProductList);

                    cookie.Value = string.Join("^", list.ToArray());
                }

                //cookie 保存一天
                cookie.Expires = DateTime.Now.AddDays(1);
                // Expires is reset on every visit, so the one-day window restarts from the latest
                // view.
                Response.Cookies.Add(cookie);
                #endregion

            }

            
        }
      
        #endregion

        #region 函数
        /// <summary>
        /// Reads the ProductID and SKUID form fields. int.Parse throws if ProductID is missing or
        /// not numeric. The first SKU whose ID equals SKUID is written as a flat JSON object with
        /// every value quoted, and Sale_Price uses two decimals (12.5 becomes "12.50"). If no SKU
        /// matches, the response is just "{}".
        /// </summary>
        void GetSKUInfo()
        {
            productID = int.Parse(Request.Form["ProductID"]);
            string sku_id = Request.Form["SKUID"];
            List<string> list = new List<string>();
            productInfo = product.GetEntity(productID, false, false, true);
            foreach (SKUInfo sku in productInfo.SKUList)
            {
                if (sku.SKU_ID == sku_id)
                {
                    list.Add("\"SKU_ID\":\"" + sku.SKU_ID + "\"");
                    list.Add("\"SKU\":\"" + sku.SKU + "\"");
                    list.Add("\"SKU_Content\":\"" + sku.SKU_Content + "\"");
                    list.Add("\"Stock\":\"" + sku.Stock.ToString() + "\"");
                    list.Add("\"Sale_Price\":\"" + sku.Sale_Price.ToString("F2") + "\"");
                    break;
                }
            }
            Response.Write("{" + string.Join(",", list.ToArray()) + "}");
            Response.End();
        }
        #endregion
    }
}
