/*
 * Paged gift stock list for the current shop. On the first request it fills the category dropdown
 * and builds a SQL condition from the query values: keywords, a category (a parent category covers
 * all its descendants) and the positive-stock filter. It then stores the condition, row count,
 * page count and page size in hidden fields. A request with act=PageTo writes out what PageTo
 * returns. LoadMainData, the base pager's hook, fetches one page in Item_Code order and returns
 * the rendered repeater HTML.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.Modules.MembershopMobile.WebBase;

namespace PRINENOR.Modules.MembershopMobile.gift
{
    using PRINENOR.Utils;
    using PRINENOR.BizComponents.CommonEntities.Enums;
    using System.Data;
    using PRINENOR.BizComponents.SystemBasic.Entities.Models;
    using PRINENOR.BizComponents.SystemBasic.DataInterface;
    using PRINENOR.Modules.Membershop.Core.Business.Gift;

    public partial class gift_stock_list : BasePage_EditList_Pager_NoFresh_Model1
    {
        #region Page_Load

        /// <summary>
        /// One Stock instance per request, shared by the count in Page_Load and the page query in
        /// LoadMainData.
        /// </summary>
        private Stock stock = new Stock();

        private void Page_Load(object sender, EventArgs e)
        {
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                bool isOk = false;
                string errorInfo = null;
                string result = string.Empty;
                switch (act)
                {
                    case "PageTo":
                        result = PageTo();
                        Response.Write(result);
                        Response.End();
                        return;
                }

                // Any act other than PageTo lands here; isOk stays false, so the reply is always
                // ResponseError.
                errorInfo = "未知的参数值：act=" + act;
                if (isOk)
                {
                    ResponseOk();
                }
                else
                {
                    ResponseError(errorInfo);
                }
            }
            else
            {
                if (!this.Page.IsPostBack)
                {
                    // Categories are added only on the first request, so the dropdown is filled
                    // once per page instance.
                    LoadGiftCategories();

                    SaveCurrentPageIndex(hfCurrPage);

                    IfSearch = false;
                    // Every condition starts with the current shop, so no later filter can reach
                    // another shop's stock.
                    SqlCondition = "Stock_Shop_Code='" + ShopCode + "'";
                    // Without issearch the default view shows only items with stock above zero and
                    // ticks the checkbox, while IfSearch stays false.
                    if (Request.QueryString["issearch"] == null)
                    {
                        ckbViewExistsOnly.Checked = true;
                        SqlCondition += " AND Stock_Count>0";
                        IfSearch = false;
                    }
                    else
                    {
                        string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                        string keywordType = "1";
                        // keywordType is fixed to "1", so only the keywords value decides whether
                        // this filter is added.
                        if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(keywordType))
                        {
                            // The keyword is matched as a substring of item name, input code or
                            // item code.
                            SqlCondition += " AND (Item_Name LIKE '%" + keywords + "%' OR Input_Code LIKE '%" + keywords + "%' OR Item_Code LIKE '%" + keywords + "%')";

                            txtKeywords.Text = keywords;
                            IfSearch = true;

                            txtKeywords.Text = keywords;
                            txtKeywords2.Text = keywords;
                        }

                        string category = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("category"));
                        if (!string.IsNullOrEmpty(category))
                        {
                            var entity = GiftCategory.GetEntity(category);
                            // IsLastNode is compared as text with the Yes value; a leaf category
                            // filters on its own code only.
                            if (entity.IsLastNode == ((int)YesNo.Yes).ToString())
                            {
                                SqlCondition += " AND Category_Code='" + category + "'";
                                IfSearch = true;
                            }
                            else
                            {
                                var categoryCodes = new List<string>();
                                // A parent category takes in every category whose Category_Path
                                // holds "|code|". Two such rows, 0101 and 0102, give Category_Code
                                // IN('0101','0102').
                                var temp = GiftCategory.GetDataList("Category_Path LIKE '%|" + category + "|%'", "Order_Index ASC");
                                foreach (System.Data.DataRow dr in temp.Rows)
                                {
                                    string categoryCode = dr["Category_Code"].ToString();
                                    categoryCodes.Add("'" + categoryCode + "'");
                                }

                                // When no path matches, no category filter is added and IfSearch
                                // is left as it was.
                                if (categoryCodes.Count > 0)
                                {
                                    SqlCondition += " AND Category_Code IN(" + string.Join(",", categoryCodes.ToArray()) + ")";
                                    IfSearch = true;
                                }
                            }

                            try
                            {
                                ddlCategory.ClearSelection();
                                // FindByValue returns null for a code that is not in the list; the
                                // exception this causes is swallowed, so the dropdown is simply
                                // left with no selection.
                                ddlCategory.Items.FindByValue(category).Selected = true;
                            }
                            catch
                            {
                            }
                        }

                        string viewExistsOnly = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["view_exists_only"]);
                        // In search mode the positive-stock filter applies only when
                        // view_exists_only is exactly "1".
                        if (!string.IsNullOrEmpty(viewExistsOnly) && viewExistsOnly == "1")
                        {
                            SqlCondition += " AND Stock_Count>0";
                            ckbViewExistsOnly.Checked = true;
                        }
                    }

                    // The count uses the finished condition, so the page count matches what
                    // LoadMainData will return.
                    RdCnt = stock.GetDataListCnt(SqlCondition);
                    PageCnt = GetPageCount(RdCnt, PageSize);
                    hfSQLCondition.Value = SqlCondition;
                    hfRdCnt.Value = RdCnt.ToString();

                    hfPageCnt.Value = PageCnt.ToString();
                    hfPageSize.Value = PageSize.ToString();
                }
            }
        }

        #endregion

        /// <summary>
        /// Reads one page of stock rows with the page's SqlCondition and PageSize, binds it through
        /// BindDataAndPager and renders rpMain to HTML. On an exception it returns the exception
        /// message and false.
        /// </summary>
        protected override bool LoadMainData(int currPage, int pageSize, string sqlCondition, out string result)
        {
            result = null;

            try
            {
                // The sort is fixed here and cannot be changed by the client.
                string orderby = "Item_Code ASC";
                DataTable temp = stock.GetDataList(currPage, PageSize, SqlCondition, orderby);
                BindDataAndPager(currPage, temp);

                result = new PRINENOR.Utils.Control().RenderControl(rpMain);
                return true;
            }
            catch (Exception ex)
            {
                result = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Fills ddlCategory with every category, leaves and parents alike, in Category_Code order,
        /// using the code as the value and the name as the text.
        /// </summary>
        public void LoadGiftCategories()
        {
            // The empty first item is the "no category" choice and is selected by default.
            ddlCategory.Items.Add(new ListItem("", ""));

            DataTable temp = GiftCategory.GetDataList("", "Category_Code ASC");
            foreach (System.Data.DataRow dr in temp.Rows)
            {
                string value = dr["Category_Code"].ToString();
                string text = dr["Category_Name"].ToString();

                ddlCategory.Items.Add(new ListItem(text, value));
            }
        }

        /// <summary>
        /// Gives the base pager the repeater that it binds and renders.
        /// </summary>
        protected override Repeater RpMainData
        {
            get
            {
                return rpMain;
            }
        }
    }
}
