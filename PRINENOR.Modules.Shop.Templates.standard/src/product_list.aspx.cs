/*
 * Renders a category product listing with filters by brand, keywords, price range and attribute
 * values, plus sorting and paging. On first load Page_Load validates the category and builds a
 * breadcrumb. It then turns each recognised query-string parameter into both an AND clause of
 * SqlCondition and an entry in queryParameterDict. BuildQueryLink turns that dictionary back into
 * URLs, so every filter link and the pager keep the other active filters. This state lives in
 * ViewState for the price-search postback, which rewrites the price entries and redirects to a
 * fresh GET.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using PRINENOR.FX.WebBase;
using PRINENOR.Utils;
using PRINENOR.Controls;

using PRINENOR.Modules.Shop.Core;
using PRINENOR.Modules.Shop.Core.Business.Commodity;
using PRINENOR.Modules.Shop.Core.Models.Commodity;


namespace PRINENOR.Modules.Shop.Templates.standard
{
    public class product_list : PRINENOR.Modules.Shop.Templates.standard.ClassLibrary.BasePage
    {
        /// <summary>
        /// Public so the page markup can reach it; LoadSubCategories creates its own instance
        /// instead.
        /// </summary>
        public ProductCategory category = new ProductCategory();

        ProductType productType = new ProductType();

        ProductQuery product = new ProductQuery();

        /// <summary>
        /// Assigned only on the first load; after a postback it stays null.
        /// </summary>
        public ProductCategoryInfo categoryInfo;

        /// <summary>
        /// 分类路径
        /// </summary>
        public string categoryPath;

        /// <summary>
        /// 分类所属的类型
        /// </summary>
        private ProductTypeInfo productTypeInfo;

        /// <summary>
        /// 所有属性值
        /// </summary>
        private DataTable dtbAllAttributeValues;

        /// <summary>
        /// 分类ID
        /// </summary>
        private int categoryID;

        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected Literal literalLocation;
        protected PRINENOR.Modules.Shop.Templates.standard.usercontrols.library.ControlBase.ProductCategory_TopX_List productCategory_topx_list1;
        protected PRINENOR.Modules.Shop.Templates.standard.usercontrols.library.ControlBase.Product_TopX_List product_topx_list1;
        protected Repeater rpSubCategories;
        protected Repeater rpBrands;
        protected Repeater rpAttributes;
        protected System.Web.UI.WebControls.TextBox txtMinPrice;
        protected System.Web.UI.WebControls.TextBox txtMaxPrice;
        protected Button btnSearch;
        protected Repeater rpProducts;
        protected Label lblHidden;

        /// <summary>
        /// 总记录数
        /// </summary>
        public int RdCnt
        {
            // Unboxing a missing ViewState entry throws, so this must be assigned before it is
            // read, which Page_Load does on the first load.
            get { return (int)ViewState["RdCnt"]; }

            set { ViewState["RdCnt"] = value; }
        }

        /// <summary>
        /// 导航数
        /// </summary>
        public string PageInfo
        {
            // Calling ToString on a missing ViewState entry throws, so these string properties are
            // usable only after Page_Load has set them on the first load.
            get { return ViewState["PageInfo"].ToString(); }

            set { ViewState["PageInfo"] = value; }
        }

        /// <summary>
        /// 前缀页名称
        /// </summary>
        public string PageName
        {
            get { return ViewState["PageName"].ToString(); }

            set { ViewState["PageName"] = value; }
        }

        public string SqlCondition
        {
            get { return ViewState["SqlCondition"].ToString(); }

            set { ViewState["SqlCondition"] = value; }
        }

        public string KeyWords
        {
            get { return ViewState["KeyWords"].ToString(); }

            set { ViewState["KeyWords"] = value; }
        }

        public bool IfSearch
        {
            // Chooses which empty-result message LoadProducts shows.
            get { return (bool)ViewState["IfSearch"]; }

            set { ViewState["IfSearch"] = value; }
        }

        public string OrderBy
        {
            get { return ViewState["OrderBy"].ToString(); }

            set { ViewState["OrderBy"] = value; }
        }

        /// <summary>
        /// 查询参数字典
        /// </summary>
        public Dictionary<string, string> queryParameterDict
        {
            // Kept in ViewState so btnSearch_Click can still rebuild the filter URL on postback;
            // ViewState can hold it because Dictionary<string,string> is serializable.
            get { return (Dictionary<string, string>)ViewState["QueryParameterDict"]; }
            set { ViewState["QueryParameterDict"] = value; }
        }

        /// <summary>
        /// Rows per page, given to both the pager and the product query.
        /// </summary>
        public int pageSize = 50;

        /// <summary>
        /// Page number starting at 1; the pager receives it by ref.
        /// </summary>
        public int currPage = 1;

        protected void Page_Load(object sender, EventArgs e)
        {           
            // A value of -1 is treated here as a missing or invalid CategoryID and ends the
            // request with an error text.
            categoryID = context.GetIntFromQueryString("CategoryID");
            if (categoryID == -1)
            {
                #region 错误类型
                Response.Write("参数[CategoryID]的值无效！");
                Response.End();
                #endregion

                return;
            }

            currPage = context.GetIntFromQueryString("Page");
            // A missing or invalid Page parameter falls back to the first page.
            if (currPage == -1) { currPage = 1; }

            // All query building happens on the first GET only; postbacks reuse what is in
            // ViewState.
            if (!Page.IsPostBack)
            {
                categoryInfo = category.GetEntity(categoryID);
                if (categoryInfo == null || categoryInfo.Category_ID == 0)
                {
                    #region 错误类型
                    Response.Write("该分类不存在或已经删除！");
                    Response.End();
                    #endregion

                    return;
                }

                // 路径, 面包屑
                List<string> categoryPathList = new List<string>();
                // Category_Path lists ancestor IDs between '|' separators, e.g. "|1|5|" gives 1
                // and 5 after empty pieces are skipped, and the current ID is appended, so
                // category 12 yields links for 1, 5 and 12.
                string[] pathitems = categoryInfo.Category_Path.Split('|');
                List<string> pathitem_list = new List<string>();
                foreach (string item in pathitems)
                {
                    if (!string.IsNullOrEmpty(item))
                        pathitem_list.Add(item);
                }
                pathitem_list.Add(categoryInfo.Category_ID.ToString());
                if (pathitem_list.Count > 0)
                {
                    string categoryPathItem;
                    // Ordering by Category_Level makes the breadcrumb read from root to the
                    // current category.
                    List<ProductCategoryInfo> readCategoryList = category.GetList("Category_ID IN(" + string.Join(",", pathitem_list.ToArray()) + ")", "Category_Level ASC");
                    foreach (ProductCategoryInfo c in readCategoryList)
                    {
                        categoryPathItem = "<a href='product_list.aspx?categoryID=" + c.Category_ID.ToString() + "'>" + c.Category_Name + "</a>";
                        categoryPathList.Add(categoryPathItem);
                    }
                    categoryPath = string.Join(" / ", categoryPathList.ToArray());
                    literalLocation.Text = categoryPath;
                }
                
                IfSearch = false;
                // Base condition; every filter below appends an AND clause to it.
                SqlCondition = "Status='2'";
                OrderBy = "Product_ID DESC";

                queryParameterDict = new Dictionary<string, string>();

                // Putting the category in the dictionary makes every generated link keep it.
                AddToQueryParameterDict("categoryID", categoryID.ToString());

                productTypeInfo = productType.GetEntity(categoryInfo.ProductType_ID, true);
                // A leaf category matches its own products directly; otherwise descendants are
                // matched by their path containing |ID|, e.g. for ID 5 a child with path "|1|5|"
                // is included.
                if (categoryInfo.IsLastNode == 1)
                {
                    SqlCondition += " AND ProductCategory_ID=" + categoryID.ToString();
                }
                else
                {
                    List<ProductCategoryInfo> readCategoryList = category.GetList("Category_Path LIKE '%|" + categoryID.ToString() + "|%'", "Order_Index ASC");
                    List<string> subcategoryIDList = new List<string>();
                    foreach (ProductCategoryInfo c in readCategoryList)
                    {
                        subcategoryIDList.Add(c.Category_ID.ToString());
                    }
                    string categoryConditionSql = " AND ProductCategory_ID IN(" + string.Join(",", subcategoryIDList.ToArray()) + ")";
                    SqlCondition += categoryConditionSql;
                }

                // 品牌ID
                int brandID = context.GetIntFromQueryString("brandID");
                // -1 means the parameter is absent; 0 stays in the links to mark all brands but
                // adds no condition.
                if (brandID != -1)
                {
                    // 0代表全部
                    if (brandID != 0)
                    {
                        SqlCondition += " AND Brand_ID=" + brandID.ToString();
                    }

                    AddToQueryParameterDict("brandID", brandID.ToString());
                }
                
                // 关键词
                string keyWords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                if (!string.IsNullOrEmpty(keyWords))
                {
                    // Single quotes are doubled inside the LIKE literal, while the unescaped
                    // keyword goes into the link so the URL carries the same input back.
                    SqlCondition += " AND Product_Name LIKE '%" + EscapeSqlLiteral(keyWords) + "%'";

                    AddToQueryParameterDict("keywords", keyWords);
                }

                #region 价格区间
                string minPriceKey = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["minPrice"]);
                decimal minPrice;
                // Unparseable text becomes the -1 marker and is dropped; an entered value of
                // exactly -1 is dropped the same way.
                if (!string.IsNullOrEmpty(minPriceKey))
                {
                    minPrice = (decimal)0.0;
                    try
                    {
                        minPrice = decimal.Parse(minPriceKey);
                    }
                    catch
                    {
                        minPrice = (decimal)(-1);
                    }
                    if (minPrice != (decimal)(-1))
                    {
                        // The bound is written with F2, e.g. 12.5 becomes 12.50 in the condition,
                        // the text box and the link.
                        SqlCondition += " AND Price>=" + minPrice.ToString("F2");
                        txtMinPrice.Text = minPrice.ToString("F2");
                        AddToQueryParameterDict("minPrice", minPrice.ToString("F2"));
                    }
                }

                // Same rules as the minimum; the two bounds are independent, so a minimum above
                // the maximum simply returns no rows.
                string maxPriceKey = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["maxPrice"]);
                decimal maxPrice;
                if (!string.IsNullOrEmpty(maxPriceKey))
                {
                    maxPrice = (decimal)0.0;
                    try
                    {
                        maxPrice = decimal.Parse(maxPriceKey);
                    }
                    catch
                    {
                        maxPrice = (decimal)(-1);
                    }
                    if (maxPrice != (decimal)(-1))
                    {
                        SqlCondition += " AND Price<=" + maxPrice.ToString("F2");
                        txtMaxPrice.Text = maxPrice.ToString("F2");
                        AddToQueryParameterDict("maxPrice", maxPrice.ToString("F2"));
                    }
                }
                #endregion

                #region 属性
                string[] totalQueryStringKeyArray = Request.QueryString.AllKeys;
                foreach (string keyitem in totalQueryStringKeyArray)
                {
                    // Each attr_<attributeID> parameter requires |value| inside Attributes, where
                    // value is attributeID_valueID as built by BuildAttrQueryLink, e.g.
                    // attr_3=3_17 needs |3_17|; "all" keeps the key for highlighting without
                    // filtering.
                    if (keyitem.StartsWith("attr_"))
                    {
                        string attrValueID = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString[keyitem]);
                        if (attrValueID != "all")
                        {
                            SqlCondition += " AND Attributes LIKE '%|" + EscapeSqlLiteral(attrValueID) + "|%'";
                        }
                        AddToQueryParameterDict(keyitem, attrValueID);
                    }
                }
                #endregion

                #region 排序
                string orderby = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["orderby"]);
                if (!string.IsNullOrEmpty(orderby))
                {
                    // Links carry spaces as '|', e.g. orderby=Price|ASC becomes "Price ASC"; only
                    // text passing IsOrderByClause replaces the default Product_ID DESC, and it is
                    // stored back in the '|' form.
                    orderby = orderby.Replace("|", " ");
                    if (IsOrderByClause(orderby))
                    {
                        OrderBy = orderby;
                        AddToQueryParameterDict("orderby", orderby.Replace(" ", "|"));
                    }
                }
                #endregion

                #region 构建 pager
                // PageName ends with '&' so further parameters can be appended after the filters.
                PageName = BuildQueryLink("", "") + "&";

                PRINENOR.Controls.Pager.Creator pageCreator = new PRINENOR.Controls.Pager.Creator();
                // The record count uses the same SqlCondition as the page query, so paging and
                // results agree.
                RdCnt = pageCreator.GetRdCnt(product.GetProductDataListCntByCategory(SqlCondition));
                // currPage is passed by ref and LoadProducts reads the field afterwards, so
                // whatever value the pager leaves there is the page that gets loaded.
                PageInfo = pageCreator.ShowPageNavigation(ref currPage, RdCnt, pageSize, 10, PageName, "");

                // These run after SqlCondition and productTypeInfo are set; LoadBrands and
                // LoadAttributes depend on productTypeInfo.
                LoadSubCategories();
                LoadBrands();
                LoadAttributes();
                LoadProducts(currPage);

                product_topx_list1.CategoryID = categoryID;
                // The side list is limited to products flagged both hot and recommended.
                product_topx_list1.SQLCondition = "Is_Hot='1' AND Is_Commend='1'";
                #endregion
            }
        }

        private void LoadProducts(int currPage)
        {
            // Reads the field this.currPage, not the parameter, so the value left by the pager is
            // the one used.
            DataTable dt = product.GetProductDataListByCategory(this.currPage, pageSize, SqlCondition, OrderBy);
            int cnt = dt.Rows.Count;
            // With no rows the repeater is hidden and an HTML message is put into lblHidden
            // instead.
            if (cnt == 0)
            {
                rpProducts.Visible = false;

                if (IfSearch)
                {
                    lblHidden.Text = "<table width=100% height=200><tr><td align=center style='font-size:14px;'>" + "没有找到符合查询条件的记录" + "</td></tr></table>";
                }
                else
                {
                    lblHidden.Text = "<table width=100% height=200><tr><td align=center style='font-size:14px;'>" + "暂无记录" + "</td></tr></table>";
                }
            }
            else
            {
                rpProducts.DataSource = dt;
                rpProducts.DataBind();
            }
        }

        /// <summary>
        /// 加载子分类
        /// </summary>
        private void LoadSubCategories()
        {
            // Page_Load has already returned when categoryID is -1, so here parentID is the
            // current category and its direct children are listed.
            int parentID = (categoryID == -1 ? 0 : categoryID);
            ProductCategory category = new ProductCategory();
            DataTable dtbSubCategories = category.GetDataList("Parent_ID=" + parentID.ToString(), "Order_Index ASC");
            rpSubCategories.DataSource = dtbSubCategories;
            rpSubCategories.DataBind();
        }

        /// <summary>
        /// 加载品牌
        /// </summary>
        private void LoadBrands()
        {
            // Without a product type there are no brand or attribute filters.
            if (productTypeInfo != null && productTypeInfo.Type_ID != 0)
            {
                DataTable dtbBrands = null;

                List<string> brandIDList = new List<string>();
                foreach (int brandid in productTypeInfo.BrandIDs)
                { 
                    brandIDList.Add(brandid.ToString());
                }

                // When the type lists no brands, the condition stays empty and every brand with
                // Status '1' is shown.
                string sqlcondition = "";
                if (brandIDList.Count > 0)
                {
                    sqlcondition = " AND Brand_ID IN(" + string.Join(",", brandIDList.ToArray()) + ")";
                }

                Brand brand = new Brand();
                dtbBrands = brand.GetDataList("Status='1' " + sqlcondition, "Order_Index ASC");

                // The repeater is bound only when brands exist.
                if (dtbBrands != null && dtbBrands.Rows.Count > 0)
                {
                    rpBrands.DataSource = dtbBrands;
                    rpBrands.DataBind();
                }
            }
        }

        /// <summary>
        /// 加载属性
        /// </summary>
        private void LoadAttributes()
        {
            if (productTypeInfo != null && productTypeInfo.Type_ID != 0)
            {
                DataTable dtbAttributes = productType.GetAttributeList(productTypeInfo.Type_ID, "UsageMode='1'", "Order_Index ASC");
                // All attribute values are loaded once and filtered in memory by
                // rpAttributes_ItemDataBound, which fires during the DataBind below, so this
                // assignment must come first.
                dtbAllAttributeValues = productType.GetAttributeValueDataList("", "Value_ID ASC");

                if (dtbAttributes != null && dtbAttributes.Rows.Count > 0)
                {
                    rpAttributes.DataSource = dtbAttributes;
                    rpAttributes.DataBind();                       
                }
            }          
        }

        protected void rpAttributes_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            // Header, footer and separator rows carry no data item, so only item rows are handled.
            if (e.Item.ItemType == ListItemType.AlternatingItem || e.Item.ItemType == ListItemType.Item)
            {
                Repeater rpAttributeOptions = (Repeater)e.Item.FindControl("rpAttributeOptions");
                DataRowView drvDataItem = (DataRowView)e.Item.DataItem;
                string attributeID = drvDataItem["Attribute_ID"].ToString();

                DataTable dtbAttributeValues = null;

                // CopyToDataTable throws on an empty sequence, hence the length check; with no
                // values the source stays null and no options are bound.
                DataRow[] attributeValueRows = dtbAllAttributeValues.Select("Attribute_ID=" + attributeID.ToString());
                if (attributeValueRows != null && attributeValueRows.Length > 0)
                {
                    dtbAttributeValues = attributeValueRows.CopyToDataTable<DataRow>();
                }

                rpAttributeOptions.DataSource = dtbAttributeValues;
                rpAttributeOptions.DataBind();
            }
        }

        protected void btnSearch_Click(object sender, EventArgs e)
        {           
            // The typed prices are not parsed here; the redirect carries them as query parameters
            // and Page_Load parses and checks them on the next GET.
            string minPrice = txtMinPrice.Text.Trim();
            string maxPrice = txtMaxPrice.Text.Trim();
            
            // Old bounds are removed first so that emptying a box drops its filter, since
            // AddToQueryParameterDict ignores empty values.
            queryParameterDict.Remove("minPrice");
            queryParameterDict.Remove("maxPrice");
            AddToQueryParameterDict("minPrice", minPrice);
            AddToQueryParameterDict("maxPrice", maxPrice);

            string queryLink = BuildQueryLink("", "");
            // Redirecting with endResponse true stops the postback here, so the listing is always
            // rebuilt from the URL.
            Response.Redirect(queryLink, true);
        } 

        #region 辅助方法

        /// <summary>
        /// 构建查询字符串
        /// </summary>
        /// <param name="queryParameter_key">新的查询字符串参数键</param>
        /// <param name="queryParameter_value">新的查询字符串参数值</param>
        /// <returns>url</returns>
        protected string BuildQueryLink(string queryParameter_key, string queryParameter_value)
        {
            // Works on a copy so that adding the key for one link never changes the page's
            // dictionary, which other links still use.
            Dictionary<string, string> dictTempQueryParameters = new Dictionary<string, string>();

            // 复制一份
            foreach (string keyitem in queryParameterDict.Keys)
            {
                string valueItem = null;
                if (queryParameterDict.TryGetValue(keyitem, out valueItem))
                {
                    dictTempQueryParameters.Add(keyitem, valueItem);
                }
            }

            // 处理新的
            if (!string.IsNullOrEmpty(queryParameter_key))
            {
                // The new key replaces any existing value, e.g. switching brandID=2 to brandID=5
                // keeps every other filter.
                if (dictTempQueryParameters.ContainsKey(queryParameter_key))
                {
                    dictTempQueryParameters.Remove(queryParameter_key);
                }
                dictTempQueryParameters.Add(queryParameter_key, queryParameter_value);
            }

            // 生成完整Url
            List<string> parameterSet = new List<string>();
            string valueStr;
            foreach (string keyItem in dictTempQueryParameters.Keys)
            {
                valueStr = null;
                dictTempQueryParameters.TryGetValue(keyItem, out valueStr);
                // Keys and values are URL-encoded, so keywords with spaces or '&' keep their
                // meaning.
                parameterSet.Add(HttpUtility.UrlEncode(keyItem) + "=" + HttpUtility.UrlEncode(valueStr));
            }
            string queryParameters = string.Join("&", parameterSet.ToArray());

            // The path of the executing page is reused, so links stay on this listing.
            return Request.CurrentExecutionFilePath + "?" + queryParameters;
        }

        /// <summary>
        /// 构建属性参数查询连接
        /// </summary>
        /// <param name="attributeID"></param>
        /// <param name="valueID"></param>
        /// <returns></returns>
        protected string BuildAttrQueryLink(string attributeID, string valueID)
        {
            string attrValueID = null;

            // Values are prefixed with the attribute ID, e.g. attribute 3 with value 17 gives
            // attr_3=3_17; "all" is sent bare.
            if (valueID != "all")
            {
                attrValueID = attributeID + "_" + valueID;
            }
            else
            {
                attrValueID = valueID;
            }

            string attrQueryStringKey = "attr_" + attributeID;
            string attrQueryStringValue = attrValueID;

            return BuildQueryLink(attrQueryStringKey, attrQueryStringValue);
        }

        /// <summary>
        /// 当前查询标记
        /// </summary>
        /// <param name="queryParameter_key"></param>
        /// <param name="queryParameter_value"></param>
        /// <returns></returns>
        protected string SetHighlight(string queryParameter_key, string queryParameter_value)
        {
            // Compares against the raw request value; an absent parameter matches only a null
            // argument.
            string queryParameter_current = Request.QueryString[queryParameter_key];
            if (queryParameter_value == queryParameter_current)
            {
                return " class=\"current\"";
            }

            return "";
        }

        /// <summary>
        /// 当前属性查询标记
        /// </summary>
        /// <param name="attributeID"></param>
        /// <param name="valueID"></param>
        /// <returns></returns>
        protected string SetAttrHighlight(string attributeID, string valueID)
        {
            // Builds the value exactly as BuildAttrQueryLink does, so the option whose link is
            // active gets class="current".
            string attrQueryStringKey = "attr_" + attributeID;
            string attrQueryStringValue = null;

            string attrOldValue = Request.QueryString[attrQueryStringKey];

            if (valueID != "all")
            {
                attrQueryStringValue = attributeID + "_" + valueID;
            }
            else
            {
                attrQueryStringValue = valueID;
            }

            if (attrQueryStringValue == attrOldValue)
            {
                return " class=\"current\"";
            }

            return "";
        }

        /// <summary>
        /// 转义SQL字符串常量中的单引号
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            // Doubles each single quote, e.g. O'Neil becomes O''Neil; null is returned unchanged.
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// 排序表达式: 列名 [ASC|DESC], 可用逗号分隔多个
        /// </summary>
        private static bool IsOrderByClause(string value)
        {
            // Accepts comma-separated column names (letters, digits, '_' and '.'), each with an
            // optional ASC or DESC, e.g. "Price ASC, Product_ID DESC"; text with quotes,
            // parentheses or semicolons fails.
            return Regex.IsMatch(value,
                @"^\s*[A-Za-z_][A-Za-z0-9_\.]*(\s+(ASC|DESC))?(\s*,\s*[A-Za-z_][A-Za-z0-9_\.]*(\s+(ASC|DESC))?)*\s*$",
                RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// 添加到字典
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        private void AddToQueryParameterDict(string key, string value)
        {
            // Empty keys or values are skipped, so they never appear in generated links.
            if (string.IsNullOrEmpty(key) || string.IsNullOrEmpty(value)) { return; }

            // Replaces instead of adding twice, since Dictionary.Add throws on an existing key.
            if (queryParameterDict.Keys.Contains(key))
            {
                queryParameterDict.Remove(key);
            }
            queryParameterDict.Add(key, value);
        }

        #endregion
    }
}
