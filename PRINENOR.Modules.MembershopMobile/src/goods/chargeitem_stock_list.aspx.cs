/*
 * Lists the current shop's stock items with paging over AJAX. On the first request, Page_Load
 * builds SqlCondition from the query string (keywords, a category with its subcategories, and
 * whether to show only items in stock). It then counts the matching rows and keeps the condition,
 * the counts and the page size in hidden fields. Later act=PageTo requests are answered by the
 * base class's PageTo, while the LoadMainData override supplies one rendered page of rpMain.
 */
using System;
using System.Collections.Generic;
using System.Data;
using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.Modules.Membershop.Core.Business.Goods;
using PRINENOR.Modules.MembershopMobile.WebBase;
using PRINENOR.Utils;

namespace PRINENOR.Modules.MembershopMobile.goods
{
    public partial class chargeitem_stock_list : BasePage_EditList_Pager_NoFresh_Model1
    {
        #region ==界面控件==

        #region 主列表
        /// <summary>
        /// Hands the repeater to the paging base class.
        /// </summary>
        protected override System.Web.UI.WebControls.Repeater RpMainData { get { return rpMain; } }
        #endregion

        #endregion

        #region 页面请求处理
        protected void Page_Load(object sender, EventArgs e)
        {
            string act = Request.QueryString["act"];

            #region 将请求转发给AJAX处理方法
            // A non-empty act marks an AJAX call; only PageTo is handled, and its script text is
            // written back before the request ends.
            if (!string.IsNullOrEmpty(act))
            {
                bool success = false;
                string result = null;
                string strJs = string.Empty;

                switch (act)
                {
                    case "PageTo":
                        strJs = PageTo();
                        Response.Write(strJs);
                        Response.End();
                        return;
                    default:
                        result = "未知的参数值：act=" + act;
                        break;
                }

                // Only the default case gets here and it never sets success, so every unknown act
                // is answered with an error.
                if (success)
                {
                    ResponseOk();
                }
                else
                {
                    ResponseError(result);
                }
                return;
            }
            #endregion

            if (!Page.IsPostBack)
            {
                #region 绑定项目分类
                LoadChargeItemCategories();
                #endregion

                #region 构造查询条件
                base.SaveCurrentPageIndex(hfCurrPage);

                IfSearch = false;
                // Every query starts restricted to the current shop; the filters below are
                // appended with AND.
                SqlCondition = "Stock_Shop_Code='" + ShopCode + "'";

                #region 若querystring为空则使用默认条件，即查询条件设置为只读取存量大于0的项目
                // With no issearch parameter, the page opens showing only items in stock and
                // ignores the other query values.
                if (Request.QueryString["issearch"] == null)
                {
                    ckbViewExistsOnly.Checked = true;
                    SqlCondition = SqlCondition + " AND Stock_Count>0";

                    IfSearch = false;
                }
                #endregion

                #region 根据QueryString构造查询条件
                else
                {
                    #region 关键词查询
                    string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);

                    // wordTypeL is fixed at 1, so the keyword condition depends only on keywords
                    // being non-empty.
                    string wordTypeL = "1";

                    if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(wordTypeL))
                    {
                        // A keyword matches name, input code or item code anywhere, e.g. ab gives
                        // Item_Name LIKE '%ab%' OR Input_Code LIKE '%ab%' OR Item_Code LIKE
                        // '%ab%'.
                        SqlCondition += " AND (Item_Name LIKE '%" + keywords + "%'"
                            + " OR Input_Code LIKE '%" + keywords + "%'"
                            + " OR Item_Code LIKE '%" + keywords + "%')";

                        txtKeywords.Text = keywords;
                        IfSearch = true;
                    }
                    // Both keyword boxes are refilled even when keywords is empty, which clears
                    // them.
                    txtKeywords.Text = keywords;
                    txtKeywords2.Text = keywords;
                    #endregion

                    #region 库存分类查询
                    string category = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("category"));
                    if (!string.IsNullOrEmpty(category))
                    {
                        ChargeItemCategoryInfo itemCatEntity = ChargeItemCategory.GetEntity(category);
                        // A leaf category filters by its own code; a parent category also includes
                        // every category whose Category_Path contains |code|.
                        if (itemCatEntity.IsLastNode == ((int)BizComponents.CommonEntities.Enums.YesNo.Yes).ToString("d"))
                        {
                            SqlCondition += " AND Category_Code='" + category + "'";
                            IfSearch = true;
                        }
                        else
                        {
                            List<string> categories = new List<string>();
                            // Example: for category C01 with rows C0101 and C0102 matching the
                            // path, the condition becomes Category_Code='C01' OR Category_Code
                            // IN('C0101','C0102'); if no path matches, no category filter is added
                            // at all.
                            DataTable subCategories = ChargeItemCategory.GetDataList("Category_Path LIKE '%|" + category + "|%'", "Order_Index ASC");
                            foreach (DataRow dr in subCategories.Rows)
                            {
                                string categoryCode = dr["Category_Code"].ToString();
                                categories.Add("'" + categoryCode + "'");
                            }

                            if (categories.Count > 0)
                            {
                                SqlCondition += " AND (Category_Code='" + category + "' OR Category_Code IN(" + string.Join(",", categories.ToArray()) + "))";
                                IfSearch = true;
                            }
                        }

                        // FindByValue returns null when the category is not in the dropdown; the
                        // resulting exception is swallowed and the selection stays cleared.
                        try
                        {
                            ddlCategory.ClearSelection();
                            ddlCategory.Items.FindByValue(category).Selected = true;
                        }
                        catch { }
                    }
                    #endregion

                    #region 库存查看模式
                    string viewExistsOnly = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["view_exists_only"]);
                    // view_exists_only=1 adds the in-stock filter; on a search without it, items
                    // with zero stock are listed too.
                    if (!string.IsNullOrEmpty(viewExistsOnly) && viewExistsOnly == "1")
                    {
                        SqlCondition = SqlCondition + " AND Stock_Count>0";
                        ckbViewExistsOnly.Checked = true;
                    }
                    #endregion
                }
                #endregion

                // The total count and the page count are computed once here and kept, with the
                // final condition, in hidden fields for later page requests.
                RdCnt = stock.GetDataListCnt(SqlCondition);

                PageCnt = GetPageCount(RdCnt, PageSize);
                hfSQLCondition.Value = SqlCondition;
                hfRdCnt.Value = RdCnt.ToString();
                hfPageCnt.Value = PageCnt.ToString();
                hfPageSize.Value = PageSize.ToString();
                #endregion
            }
        }
        #endregion

        #region 分页列表绑定
        private Stock stock = new Stock();

        /// <summary>
        /// Loads one page sorted by Item_Code, binds it with the pager, and returns the repeater's
        /// rendered HTML in result; any exception returns false with its message in result instead.
        /// </summary>
        protected override bool LoadMainData(int currPage, int pageSize, string sqlCondition, out string result)
        {
            result = null;

            try
            {
                string sort = "Item_Code ASC";
                DataTable dtData = stock.GetDataList(currPage, PageSize, SqlCondition, sort);

                BindDataAndPager(currPage, dtData);

                Control ctl = new Control();
                result = ctl.RenderControl(rpMain);

                return true;
            }
            catch (Exception exp)
            {
                result = exp.Message;
                return false;
            }
        }
        #endregion

        #region 绑定项目分类
        public void LoadChargeItemCategories()
        {
            ChargeItemCategory.GetDropdownList(ddlCategory, string.Empty, string.Empty, true, true);
        }
        #endregion
    }
}
