/*
 * Lists the gift stock of the current shop page by page, with keyword, category and in-stock
 * filters and an Excel export. The filters travel only in the query string: the search button and
 * the category and checkbox handlers redirect with them, and Page_Load rebuilds SqlCondition from
 * them on the first request and stores the matching record count in RdCnt. Later page changes
 * arrive through Act, which passes the same SqlCondition, OrderBy and PageSize to
 * Stock.GetDataList and returns the rendered repeater as HTML. The export reads every matching row
 * under that condition.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.Modules.Membershop.Core.Business.Gift;
using System.Data;
using PRINENOR.Utils;
using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.Modules.Membershop.WebBase;

using PRINENOR.BizComponents.SystemBasic.Entities;

namespace PRINENOR.Modules.Membershop.gift
{
    /// <summary>
    /// 说明：礼品库存查询-列表页
    /// 创建时间：2013-4-8
    /// </summary>
    public partial class gift_stocklist : BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// One Stock instance serves counting, paging and export within the request.
        /// </summary>
        Stock stock = new Stock();

        #region Page_Load
        private void Page_Load(object sender, EventArgs e)
        {
            // The filter condition and the record count are built only on the first request, not
            // on postbacks.
            if (!Page.IsPostBack)
            {
                //载入礼品分类
                LoadGiftCategories();
                SaveCurrentPageIndex(hfCurrPage);

                IfSearch = false;
                // Every query is limited to product-type items stocked in the current shop; the
                // filters below only append AND clauses to this base.
                SqlCondition = "Item_Type='" + (int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.Gift.GiftType.Product + "' AND Stock_Shop_Code='" + ShopCode + "'";
                OrderBy = "Item_Code ASC";

                
                // Without issearch the page opens in its default view, which shows only rows with
                // stock above zero and has the checkbox ticked.
                if (Request.QueryString["issearch"] == null)
                {
                    ckbViewExistsOnly.Checked = true;//默认选中，仅仅显示库存大于0的记录
                    SqlCondition += " AND Stock_Count>0";

                    IfSearch = true;
                }
                else
                {
                    string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                    string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                    // The keyword clause is added only when both a keyword and a field are given.
                    if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(searchField))
                    {
                        SqlCondition +=" AND";
                        txtKeyWords.Text = keywords;
                        // Single quotes are doubled so the keyword stays inside the SQL string
                        // literal; for example, keyword ab'c with field "1" and no search type
                        // adds " AND Item_Name LIKE '%ab''c%'".
                        string sqlKeywords = keywords.Replace("'", "''");
                        string searchfieldTemp = "";
                        if (!string.IsNullOrEmpty(searchField))
                        {
                            // Field "1" searches names and "2" searches codes; any other value
                            // throws, so no condition is built on an unknown column.
                            if (searchField == "1")//名称
                            {
                                searchfieldTemp = "Item_Name";
                            }
                            else if (searchField == "2")//编码
                            {
                                searchfieldTemp = "Item_Code";
                            }
                            else
                            {
                                throw new Exception("未知的searchField:" + searchField);
                            }
                        }
                        SqlCondition += " " + searchfieldTemp;
                        
                        string searchType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                        // A missing search type falls back to a LIKE match, the same as type "1",
                        // while type "2" requires an exact match.
                        if (!string.IsNullOrEmpty(searchType))
                        {
                            if (searchType == "1")
                            {
                                SqlCondition += " LIKE '%" + sqlKeywords + "%'";//like查询
                            }
                            else if (searchType == "2")//完整匹配
                            {
                                SqlCondition += " ='" + sqlKeywords + "'";
                            }
                        }
                        else
                        {
                            SqlCondition += " LIKE '%" + sqlKeywords + "%'";//like查询
                        }

                        //绑定检索条件的按钮
                        try
                        {
                            ddlSearchField.ClearSelection();
                            ddlSearchField.Items.FindByValue(searchField).Selected = true;
                        }
                        catch
                        {
                            //此种情况：出现在访问者本地不存在其在查询字符串中指定的searchfield值，那么为了能显示页面，直接捕获异常，而不进行任何操作
                        }

                        IfSearch = true;
                    }

                    // The category adds an exact match on Category_Code; an empty value, which the
                    // list's first entry sends, adds no category clause.
                    string category = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("category"));
                    if (!string.IsNullOrEmpty(category))
                    {
                        SqlCondition += " AND Category_Code='" + category.Replace("'", "''") + "'";
                        IfSearch = true;

                        //绑定检索条件的按钮
                        try
                        {
                            ddlCategory.ClearSelection();
                            ddlCategory.Items.FindByValue(category.ToString()).Selected = true;
                        }
                        catch
                        {
                            //此种情况：出现在访问者本地不存在其在查询字符串中指定的category值，那么为了能显示页面，直接捕获异常，而不进行任何操作
                        }
                    }

                    string viewExistsOnly = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["view_exists_only"]);
                    // Only the value "1" restricts the list to stock above zero; any other value
                    // shows all stock levels, including zero.
                    if (!string.IsNullOrEmpty(viewExistsOnly) && viewExistsOnly == "1")
                    {
                        SqlCondition += " AND Stock_Count>0";
                        ckbViewExistsOnly.Checked = true;
                    }
                }
                
                // RdCnt receives the total number of rows matching the final condition.
                RdCnt = stock.GetDataListCnt(SqlCondition);
            }
        }
        #endregion

        #region LoadMainData
        /// <summary>
        /// Loads one page of rows with the current condition and order and binds it together with
        /// the pager; on an exception it puts the message into result and returns false so the
        /// caller does not render.
        /// </summary>
        private bool LoadMainData(int currPage)
        {
            try
            {
                string orderBy = OrderBy;
                DataTable dt = stock.GetDataList(currPage, PageSize, SqlCondition, orderBy);
                BindDataAndPager(currPage, dt);
                return true;
            }
            catch (Exception ex)
            {
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion

        #region Act
        /// <summary>
        /// "PageTo" requests carry the page number in pageIndex; the repeater is reloaded for that
        /// page and its rendered HTML is placed in result. Int32.Parse throws on a non-numeric
        /// index.
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo")
            {
                int curr = Int32.Parse(pageIndex);
                if (!LoadMainData(currPage: curr))
                {
                    return;
                }

                result = new PRINENOR.Utils.Control().RenderControl(rpMain);
            }
            else
            {
                // Any other action expects customArg shaped as "record$id1,id2": the part before
                // '$' is the record id and the part after is split into ids. An empty record id
                // writes an error line and ends the response.
                string[] ids = customArg.Split(new Char[] { '$' })[1].Split(new Char[] { ',' });
                string recrd_id = customArg.Split(new Char[] { '$' })[0];

                if (recrd_id.Length == 0)
                {
                    Response.Write("ERROR|参数[ids]的长度为0!");
                    Response.End();
                }
            }
        }
        #endregion

        #region lbnExportToExcel_Click()
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {

            string orderBy = OrderBy;
            // Reading page 1 with a page size of int.MaxValue returns every row under the current
            // condition and order, so the export covers all matches, not only the visible page.
            DataTable dtStock = stock.GetDataList(1, int.MaxValue, SqlCondition, orderBy);

            //生成最终的DataTable
            DataTable dtExcel = new DataTable();
            dtExcel.TableName = "礼品库存";

            List<DataColumn> columns = new List<DataColumn>()
            {
                new DataColumn()
                {
                    ColumnName="Item_Code",
	                Caption="礼品编码"
                },
                new DataColumn()
                {
                    ColumnName="Item_Name",
	                Caption="礼品名称"
                },
                new DataColumn()
                {
                    ColumnName="Stock_Count",
	                Caption="库存数量"
                },
                new DataColumn()
                {
                    ColumnName="Unit",
	                Caption="库存单位"
                }
            };

            //生成DataColumn
            foreach (DataColumn dc in columns)
            {
                // Each column is created fresh with the name and caption from the list; the
                // templates set no DataType, so the copied type is the default string type and
                // exported values are stored as strings.
                DataColumn newDC = new DataColumn();
                newDC.ColumnName = dc.ColumnName;
                newDC.DataType = dc.DataType;
                newDC.Caption = dc.Caption;

                dtExcel.Columns.Add(newDC);
            }

            //生成DataRow
            foreach (DataRow dr in dtStock.Rows)
            {
                DataRow newDr = dtExcel.NewRow();
                foreach (DataColumn dc in dtExcel.Columns)
                {
                    // Only the four listed columns are copied, by name, so the source table must
                    // contain each of them or the indexer throws.
                    newDr[dc.ColumnName] = dr[dc.ColumnName];
                }

                dtExcel.Rows.Add(newDr);
            }

            List<DataTable> dtList = new List<DataTable>();
            dtList.Add(dtExcel);

            //导出Excel报表
            ExcelHelper.ExportToExcel_AspNet(dtExcel.TableName, dtList, "");
        }
        #endregion

        #region btnSearch_Click
        /// <summary>
        /// Turns the current filter controls into a query string and redirects to this page, so the
        /// filters are applied by Page_Load's issearch branch on the new request. A keyword equal
        /// to the tooltip text counts as no keyword, and because issearch=1 is always sent, the
        /// in-stock filter applies only when the checkbox is ticked.
        /// </summary>
        public void btnSearch_Click(Object sender, EventArgs e)
        {
            //处理搜索条件值
            string keywords = txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : txtKeyWords.Text.Trim();
            string searchfield = ddlSearchField.SelectedValue;
            string searchtype = "1";
            string category = ddlCategory.SelectedValue;
            // A ticked box sends view_exists_only=1, and an unticked one sends an empty value,
            // which shows all stock levels.
            string viewExistsOnly = ckbViewExistsOnly.Checked ? "1" : "";

            //拼查询字符串
            string queryStr = "category=" + category + "&keywords=" + Server.UrlEncode(keywords) + "&searchfield=" + searchfield + "&seachtype=" + searchtype + "&view_exists_only=" + viewExistsOnly + "&issearch=1";
            //保留pagesize=xx之类的参数
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                // Keeps an explicit page size across the redirect.
                queryStr += "&pagesize=" + Request.QueryString["pagesize"];
            }

            //redirect
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + queryStr, true);
        }
        #endregion

        #region ddlCategory_SelectedIndexChanged
        protected void ddlCategory_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing the category runs a new search with all current filter values, not only the
            // category.
            btnSearch_Click(sender, e);
        }
        #endregion

        #region LoadGiftCategories
        /// <summary>
        /// 载入礼品分类
        /// </summary>
        public void LoadGiftCategories()
        {
            // The first entry has an empty value, which Page_Load reads as no category filter.
            ddlCategory.Items.Add(new ListItem("礼品分类", ""));

            //载入分类信息
            DataTable dtCategories = GiftCategory.GetDataList("", "Category_Code ASC");

            foreach (DataRow dr in dtCategories.Rows)
            {
                string _categoryCode = dr["Category_Code"].ToString();
                string _categoryName = dr["Category_Name"].ToString();

                ddlCategory.Items.Add(new ListItem(_categoryName, _categoryCode));
            }
        }
        #endregion

        #region ckbViewExistsOnly_CheckedChanged
        protected void ckbViewExistsOnly_CheckedChanged(object sender, EventArgs e)
        {
            // Ticking or clearing the box also runs a full search with all current filters.
            btnSearch_Click(sender, e);
        }
        #endregion

        #region RpMainData
        /// <summary>
        /// Gives the base page the repeater it binds and renders.
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return rpMain; }
        }
        #endregion
    }
}
