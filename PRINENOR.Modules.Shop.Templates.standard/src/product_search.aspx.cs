/*
 * Searches active products (status 2) by category, brand, name keywords, price range and sort
 * order, all taken from the query string. On the first request Page_Load appends each valid filter
 * to SqlCondition and records its normalised value in queryParameterDict. BuildQueryLink turns
 * that dictionary back into a URL for the pager and the price form. btnSearch_Click updates the
 * price entries and redirects, so every search is a fresh GET that rebuilds the filter. The
 * dictionary and filter sit in ViewState, which the postback handler depends on.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Xml.Linq;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.Shop.Core;
using PRINENOR.Modules.Shop.Core.Business.Commodity;
using PRINENOR.Modules.Shop.Core.Models;
using PRINENOR.Modules.Shop.Core.Models.Commodity;
using PRINENOR.Controls.Pager;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Shop.Templates.standard
{
    public partial class product_search : PRINENOR.Modules.Shop.Templates.standard.ClassLibrary.BasePage
    {
        public ProductCategory category = new ProductCategory();
        ProductQuery product = new ProductQuery();
        /// <summary>
        /// Set only on the first request, when the category named by categoryID is looked up.
        /// </summary>
        public ProductCategoryInfo categoryInfo;
        private int categoryID;
        public int pageSize = 50;
        public int currPage = 1;

        #region encapsule data from & save into viewstate

        public int RdCnt { get { return (int)this.ViewState["RdCnt"]; } set { this.ViewState["RdCnt"] = value; } }
        public string PageInfo { get { return this.ViewState["PageInfo"].ToString(); } set { this.ViewState["PageInfo"] = value; } }
        public string PageName { get { return this.ViewState["PageName"].ToString(); } set { this.ViewState["PageName"] = value; } }
        public string SqlCondition { get { return this.ViewState["SqlCondition"].ToString(); } set { this.ViewState["SqlCondition"] = value; } }
        public string KeyWords { get { return this.ViewState["KeyWords"].ToString(); } set { this.ViewState["KeyWords"] = value; } }
        public bool IfSearch { get { return (bool)this.ViewState["IfSearch"]; } set { this.ViewState["IfSearch"] = value; } }
        public string OrderBy { get { return this.ViewState["OrderBy"].ToString(); } set { this.ViewState["OrderBy"] = value; } }
        /// <summary>
        /// Holds only keys with non-empty values, each in the form it should take in a link;
        /// AddToQueryParameterDict keeps that rule.
        /// </summary>
        public Dictionary<string, string> queryParameterDict { get { return (Dictionary<string, string>)this.ViewState["QueryParameterDict"]; } set { this.ViewState["QueryParameterDict"] = value; } }
        #endregion

        #region page event
        protected void Page_Load(object sender, EventArgs e)
        {
            categoryID = context.GetIntFromQueryString("CategoryID");
            this.currPage = context.GetIntFromQueryString("Page");
            if (this.currPage == -1)
            {
                this.currPage = 1;
            }

            if (!Page.IsPostBack)
            {
                this.IfSearch = false;
                this.SqlCondition = "Status='2'";
                this.OrderBy = "Product_ID DESC";
                queryParameterDict = new Dictionary<string, string>();

                //如果是查询某个类的
                categoryInfo = this.category.GetEntity(categoryID);
                // A missing or zero-ID category adds no filter and no categoryID parameter.
                if (categoryInfo != null && categoryInfo.Category_ID != 0)
                {
                    // A leaf category matches its own ID. Any other takes every category whose
                    // Category_Path contains |ID|. For example, ID 5 matches path '|1|5|12|' but
                    // not '|1|15|', since the bars bound the number.
                    if (categoryInfo.IsLastNode == 1)
                    {
                        SqlCondition += " AND ProductCategory_ID=" + categoryID;
                    }
                    else
                    {
                        List<ProductCategoryInfo> subCategories = category.GetList("Category_Path LIKE '%|" + categoryID.ToString() + "|%'", "Order_Index ASC");
                        List<string> categoryIDs = new List<string>() { };
                        foreach (var subCategory in subCategories)
                        {
                            categoryIDs.Add(subCategory.Category_ID.ToString());
                        }
                        var conditionC = " AND ProductCategory_ID IN(" + string.Join(",", categoryIDs.ToArray()) + ")";
                        SqlCondition += conditionC;
                    }

                    //constructe query parameters dic.
                    AddToQueryParameterDict("categoryID", categoryID.ToString());
                }

                var brandID = context.GetIntFromQueryString("brandID");
                // A given brand narrows the results and is kept in the links as brandID.
                if (brandID != -1)
                {
                    SqlCondition += " AND Brand_ID=" + brandID;

                    //constructe query parameters dic.
                    AddToQueryParameterDict("brandID", brandID.ToString());
                }

                //如果是查询关键词
                string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                if (!string.IsNullOrEmpty(keywords))
                {
                    // Single quotes left after filtering are doubled so they stay inside the SQL
                    // literal; for example, O'Neil becomes O''Neil. The link keeps the undoubled
                    // text.
                    SqlCondition += " AND Product_Name LIKE '%" + keywords.Replace("'", "''") + "%'";

                    //constructe query parameters dic.
                    AddToQueryParameterDict("keywords", keywords);
                }

                //如果是价格区间查询
                string minPriceStr = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["minPrice"]);
                if (!string.IsNullOrEmpty(minPriceStr))
                {
                    decimal minPrice = .0M;
                    // A failed parse sets -1, so an entered -1 is also dropped like invalid text.
                    try { minPrice = decimal.Parse(minPriceStr); }
                    catch { minPrice = -1; }
                    if (minPrice != -1)
                    {
                        // F2 normalises the price for SQL, the text box and the link alike; for
                        // example, '12.5' becomes 12.50.
                        SqlCondition += " AND Price>=" + minPrice.ToString("F2");
                        this.txtMinPrice.Text = minPrice.ToString("F2");

                        //constructe query parameters dic.
                        AddToQueryParameterDict("minPrice", minPrice.ToString("F2"));
                    }
                }
                string maxPriceStr = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["maxPrice"]);
                if (!string.IsNullOrEmpty(maxPriceStr))
                {
                    decimal maxPrice = .0M;
                    // Parsed the same way as minPrice. The two bounds apply independently, so
                    // either can be given alone.
                    try { maxPrice = decimal.Parse(maxPriceStr); }
                    catch { maxPrice = -1; }
                    if (maxPrice != -1)
                    {
                        SqlCondition += " AND Price<=" + maxPrice.ToString("F2");
                        this.txtMaxPrice.Text = maxPrice.ToString("F2");

                        //constructe query parameters dic.
                        AddToQueryParameterDict("maxPrice", maxPrice.ToString("F2"));
                    }
                }

                //orderby
                string orderby = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["orderby"]);
                if (!string.IsNullOrEmpty(orderby))
                {
                    // The link uses '|' for spaces, so 'Price|DESC' becomes 'Price DESC'. The
                    // pattern then admits only word characters, spaces and commas, and a value
                    // that fails it leaves the default sort.
                    orderby = orderby.Replace("|", " ");
                    if (Regex.IsMatch(orderby, @"^[\w\s,]+$"))
                    {
                        OrderBy = orderby;
                        // Stored back with '|' so the sort survives a trip through the paging and
                        // search links.
                        AddToQueryParameterDict("orderby", orderby.Replace(" ", "|"));
                    }
                }

                // For example, keywords tea and minPrice 10.00 give
                // '<path>?keywords=tea&minPrice=10.00&', with parameter order following the
                // dictionary. With no parameters the result is '<path>?&'.
                PageName = BuildQueryLink("", "") + "&";
                Creator pageNavigationCreator = new PRINENOR.Controls.Pager.Creator();
                RdCnt = pageNavigationCreator.GetRdCnt(this.product.GetProductDataListCntByCategory(SqlCondition));
                // currPage goes by ref so the pager may change it; LoadProducts reads the field.
                PageInfo = pageNavigationCreator.ShowPageNavigation(ref currPage, RdCnt, pageSize, 10, PageName, "");
                LoadCategories();
                LoadProducts(currPage);
            }
        }
        #endregion

        #region load data

        /// <summary>
        /// 加载商品
        /// </summary>
        private void LoadProducts(int currPage)
        {
            DataTable dtProduct = this.product.GetProductDataListByCategory(this.currPage,this.pageSize, SqlCondition, OrderBy);
            int resultCnt = dtProduct.Rows.Count;
            // No rows hides the repeater and shows a message chosen by IfSearch.
            if (resultCnt == 0)
            {
                this.rpProducts.Visible = false;
                if (this.IfSearch)
                {
                    this.lblHidden.Text = "<table width=100% height=200><tr><td align=center style='font-size:14px;'>没有找到符合查询条件的记录</td></tr></table>";
                }
                else
                {
                    this.lblHidden.Text = "<table width=100% height=200><tr><td align=center style='font-size:14px;'>暂无记录</td></tr></table>";
                }
            }
            else
            {
                this.rpProducts.DataSource = dtProduct;
                this.rpProducts.DataBind();
            }
        }

        private void LoadCategories()
        {
           
        }

       
        #endregion

        #region event
        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnSearch_Click(object sender, EventArgs e)
        {
            // Text box values go in unparsed; Page_Load parses and normalises them after the
            // redirect, so invalid text ends up dropped.
            string minPrice = this.txtMinPrice.Text.Trim();
            string maxPrice = this.txtMaxPrice.Text.Trim();

            //update value in querparameter dictionary.
            AddToQueryParameterDict("minPrice", minPrice);
            // An empty box removes its key, so clearing a price drops that bound. This relies on
            // queryParameterDict being restored from ViewState on the postback.
            AddToQueryParameterDict("maxPrice", maxPrice);

            string link = BuildQueryLink("", "");
            Response.Redirect(link, true);
        }
        #endregion

        #region tools
        protected string BuildQueryLink(string queryParameter_key, string queryParameter_value)
        {
            // Works on a copy, so the override below never changes queryParameterDict.
            Dictionary<string, string> Data = new Dictionary<string, string>() { };
            string value;
            foreach (var key in queryParameterDict.Keys)
            {
                value = null;
                if (queryParameterDict.TryGetValue(key, out value))
                {
                    Data.Add(key, value);
                }
            }

            // An override key replaces any existing entry. Unlike AddToQueryParameterDict, an
            // empty override value is still written, as 'key='.
            if (!string.IsNullOrEmpty(queryParameter_key))
            {
                if (Data.ContainsKey(queryParameter_key)) Data.Remove(queryParameter_key);
                Data.Add(queryParameter_key, queryParameter_value);
            }

            List<string> list = new List<string>() { };
            foreach (var oneKey in Data.Keys)
            {
                string val = null;
                Data.TryGetValue(oneKey, out val);
                // Values are URL-encoded but keys are not; for example, keywords 'red tea' becomes
                // 'keywords=red+tea'.
                list.Add(oneKey + "=" + HttpUtility.UrlEncode(val));
            }
            var query = string.Join("&", list.ToArray());
            return Request.CurrentExecutionFilePath + "?" + query;
        }

        private void AddToQueryParameterDict(string key, string value)
        {
            if (string.IsNullOrEmpty(key)) return;
            // The old entry is always removed first, so a null or empty value deletes the key
            // rather than storing a blank.
            if (queryParameterDict.Keys.Contains(key)) queryParameterDict.Remove(key);
            if (string.IsNullOrEmpty(value)) return;
            queryParameterDict.Add(key, value);
        }
        #endregion
    }
}
