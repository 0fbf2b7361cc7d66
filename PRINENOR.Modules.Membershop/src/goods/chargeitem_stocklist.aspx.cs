/*
 * Lists stock records for the current shop, limited to material and product items, and also
 * answers two script requests that recompute stock amounts. On the first GET, Page_Load turns
 * query-string options into the SQL filter kept in SqlCondition, stores an encoded copy in
 * hfSQLCondition and sets RdCnt. Later page requests arrive through Act, which loads one page
 * under that filter and renders rpMain. A request that carries act skips the list entirely: it
 * refreshes amounts and ends the response. The search controls never filter in place; they
 * redirect back here with a new query string, so Page_Load rebuilds the filter each time.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.BizComponents.Member.API;
using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.BizComponents.SystemBasic.Entities.Enums;
using PRINENOR.Controls;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.Membershop.Core.Business.Goods;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Membershop.goods
{
    public class chargeitem_stocklist : BasePage_EditList_Pager_NoFresh
    {
        #region 控件声明
        protected HtmlForm Form1;
        protected ScriptManager ScriptManager1;
        protected LinkButton lbnExportToExcel;
        protected UpdatePanel UpdatePanel1;
        protected DropDownList ddlCategory;
        protected DropDownList ddlSearchField;
        protected System.Web.UI.WebControls.TextBox txtKeyWords;
        protected CheckBox ckbViewExistsOnly;
        protected Button btnSearch;
        protected Repeater rpMain;
        protected HiddenField hfCurrPage;
        protected HiddenField hfSQLCondition;
        #endregion

        /// <summary>
        /// Data-access object used for every read, count, refresh and export on this page.
        /// </summary>
        private Stock stock = new Stock();
        /// <summary>
        /// 执行业务页面加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Page_Load(object sender, EventArgs e)
        {
            // A non-empty act marks a script call, not a page view. Every act value, known or not,
            // reaches Response.End below, so an unknown value returns an empty body.
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                int stockID = 0;
                decimal totalStockAmount = 0.0M;
                switch (act)
                {
                    // Recomputes each stock row that matches the page's filter and replies "ok|"
                    // plus the sum with two decimals. For example, rows refreshed to 10.5 and 4.25
                    // reply "ok|14.75".
                    case "refreshAllStockAmount":
                        //稍作停顿，方便模拟等待更新
                        Thread.Sleep(1000);
                        try
                        {
                            string orderBy = "RID ASC";
                            // The filter comes back as the MachineKey-protected string written to
                            // hfSQLCondition on the first load. MachineKeyProtection.All both
                            // encrypts and validates it, so a value this application did not
                            // produce fails to decode and ends in the catch below.
                            string sqlCondition = Encoding.UTF8.GetString(MachineKey.Decode(Request.Form["sqlCondition"], MachineKeyProtection.All));

                            // Page 1 with size int.MaxValue reads all matching rows in one call,
                            // ordered by RID.
                            DataTable dtStock = stock.GetDataList(1, int.MaxValue, sqlCondition, orderBy);
                            foreach (DataRow drStock in dtStock.Rows)
                            {   
                                // Rows are refreshed one at a time, each by its Stock_ID, and each
                                // call is passed the current employee's ID and name.
                                stockID = Convert.ToInt32(drStock["Stock_ID"]);
                                decimal stockAmount = 0.0M;
                                //刷新当前记录的库存总额
                                stock.RefreshStockAmount(stockID, EmployeeID, EmployeeName, out stockAmount);

                                //将刷新后的库存总额临时累加
                                totalStockAmount += stockAmount;

                            }
                            Response.Write("ok|" + totalStockAmount.ToString("F2"));
                        }
                        catch (ThreadAbortException) { }
                        catch (Exception ex)
                        {
                            // ThreadAbortException, which ASP.NET raises when a response is ended,
                            // is swallowed above so it is not sent as an error. Any other failure
                            // goes to ResponseError with its message.
                            ResponseError(ex.Message);
                        }
                        break;
                    // Refreshes one record and writes only the two-decimal amount, with no "ok|"
                    // prefix. int.Parse throws if stockID is missing or not an integer.
                    case "refreshStockAmount":
                        stockID = int.Parse(Request.Form["stockID"]);
                        //刷新库存总额
                        stock.RefreshStockAmount(stockID, EmployeeID, EmployeeName, out totalStockAmount);
                        Response.Write(totalStockAmount.ToString("F2"));

                        break;
                }
                // Stops here, so none of the list setup below runs for a script call.
                Response.End();
            }


            // Runs on the first GET only. The filter built here stays in SqlCondition and is read
            // by Act and by the export on later requests.
            if (!Page.IsPostBack)
            {

                //绑定商品类别
                LoadChargeItemCategories();

                SaveCurrentPageIndex(hfCurrPage);
                IfSearch = false;
                // The base filter keeps only material and product items of the current shop.
                // ToString("d") writes each enum member as its underlying number, so Item_Type is
                // compared with numeric strings.
                SqlCondition = "(Item_Type='" + PRINENOR.BizComponents.SystemBasic.Entities.Enums.ChargeItem.ItemType.Meterials.ToString("d") + "'" +
                    " OR Item_Type='" + PRINENOR.BizComponents.SystemBasic.Entities.Enums.ChargeItem.ItemType.Product.ToString("d") + "')" +
                    " AND Stock_Shop_Code='" + ShopCode + "'";
                OrderBy = "Item_Code ASC";

                #region 处理传递用于直接执行搜索的参数
                //判断是否直接执行搜索
                if (Request.QueryString["issearch"] == null)
                {
                    // With no issearch, as on a first visit, only items with stock above zero are
                    // shown, and the checkbox is ticked to match.
                    ckbViewExistsOnly.Checked = true;
                    SqlCondition += " AND Stock_Count>0";

                    IfSearch = true;
                }
                else
                {
                    #region 读取查询字符串
                    string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                    string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                    #endregion

                    #region 根据读取到的查询，处理SqlCondition

                    //不为空表示通过Action直接搜索
                    if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(searchField))
                    {
                        #region 处理SqlCondition
                        // A keyword clause needs both keywords and searchfield, and it is built in
                        // pieces: " AND", then the column, then the comparison. For example,
                        // keywords abc with searchfield 1 and no searchtype give " AND Item_Name
                        // LIKE '%abc%'".
                        SqlCondition += " AND";

                        txtKeyWords.Text = keywords;

                        string searchFieldColName = "";

                        if (!string.IsNullOrEmpty(searchField))
                        {
                            switch (searchField)
                            {
                                case "1":
                                    searchFieldColName = "Item_Name";
                                    break;
                                case "2":
                                    searchFieldColName = "Item_Code";
                                    break;
                                // A searchfield other than 1 or 2 throws, which fails the page
                                // load.
                                default:
                                    throw new Exception("未知的searchField:" + searchField);
                            }
                        }

                        //追加到SqlCondition
                        SqlCondition += " " + searchFieldColName;

                        //读取搜索模式
                        string searchType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                        // When searchtype is absent, the clause falls back to the same LIKE match
                        // as type 1.
                        if (!string.IsNullOrEmpty(searchType))
                        {
                            switch (searchType)
                            {
                                case "1": //模糊查询
                                    SqlCondition += " LIKE '%" + keywords + "%'";
                                    break;
                                case "2": //精确查询
                                    SqlCondition += " ='" + keywords + "'";
                                    break;
                            }
                        }
                        else
                        {
                            SqlCondition += " LIKE '%" + keywords + "%'";
                        }


                        // FindByValue returns null when the value is not in the list, so setting
                        // Selected throws. The empty catch leaves the dropdown unselected, while
                        // the filter stays applied.
                        try
                        {
                            ddlSearchField.ClearSelection();
                            ddlSearchField.Items.FindByValue(searchField).Selected = true;
                        }
                        catch { };
                        IfSearch = true;
                        #endregion
                    }

                    //绑定商品类别
                    string category = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("category"));
                    if (!string.IsNullOrEmpty(category))
                    {
                        ChargeItemCategoryInfo categoryInfo = ChargeItemCategory.GetEntity(category);
                        // A leaf category matches its own code exactly. A category with children
                        // matches itself plus every category whose Category_Path contains
                        // "|code|".
                        if (categoryInfo.IsLastNode == YesNo.Yes.ToString("d"))
                        {
                            SqlCondition += " AND Category_Code='" + category + "'";
                            IfSearch = true;
                        }
                        else
                        {
                            // For example, category 01 whose path query returns 0101 and 0102
                            // yields " AND (Category_Code='01' OR Category_Code
                            // IN('0101','0102'))". If the query returns no rows, no category
                            // clause is added.
                            List<string> categoryCodes = new List<string>();
                            DataTable dtCategary = ChargeItemCategory.GetDataList("Category_Path LIKE '%|" + category + "|%'", "Order_Index ASC");
                            foreach (DataRow dr in dtCategary.Rows)
                            {
                                string categoryCode = dr["Category_Code"].ToString();
                                categoryCodes.Add("'" + categoryCode + "'");
                            }
                            if (categoryCodes.Count > 0)
                            {
                                SqlCondition += " AND (Category_Code='" + category + "' OR Category_Code IN(" + string.Join(",", categoryCodes.ToArray()) + "))";
                                IfSearch = true;
                            }
                        }

                        try
                        {
                            ddlCategory.ClearSelection();
                            ddlCategory.Items.FindByValue(category).Selected = true;
                        }
                        catch { };
                    }

                    //绑定其它参数
                    string viewExistsOnly = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["view_exists_only"]);
                    // Only the value 1 adds the in-stock clause. So when issearch is present and
                    // this flag is absent, zero-stock items are listed too.
                    if (!string.IsNullOrEmpty(viewExistsOnly) && viewExistsOnly == "1")
                    {
                        SqlCondition += " AND Stock_Count>0";
                        ckbViewExistsOnly.Checked = true;
                    }

                    #endregion

                }
                #endregion

                // This encoded copy is what the refreshAllStockAmount call posts back, so that
                // call recomputes the same rows this list shows across all its pages.
                hfSQLCondition.Value = MachineKey.Encode(Encoding.UTF8.GetBytes(SqlCondition), MachineKeyProtection.All);
                // RdCnt holds the total count of matching records, taken before any page is
                // loaded.
                RdCnt = stock.GetDataListCnt(SqlCondition);
            }
        }
        #region 绑定数据并显示
        /// <summary>
        /// 绑定数据
        /// </summary>
        /// <param name="currPage"></param>
        /// <returns></returns>
        private bool LoadMainData(int currPage)
        {
            try
            {

                string orderBy = OrderBy;
                //声明并实例化一个存放查询数据的对象
                DataTable dtSource = stock.GetDataList(currPage, PageSize, SqlCondition, orderBy);
                // Loads only the requested page of PageSize rows under the saved filter and order,
                // then binds it with the pager. Any exception becomes a message in result and a
                // false return, and Act then skips rendering.
                BindDataAndPager(currPage, dtSource);
                return true;
            }
            catch (Exception ex)
            {
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 执行具体的操作
        /// </summary>
        /// <param name="actName">要执行的动作</param>
        /// <param name="customArg">自定义参数</param>
        /// <param name="pageIndex">页码</param>
        protected override void Act(string actName, string customArg, string pageIndex)
        {

            // PageTo reloads the requested page and returns the rendered HTML of rpMain through
            // result. int.Parse throws if pageIndex is not a number.
            if (actName == "PageTo")
            {
                //根据传递进来的参数，重新绑定数据

                int cPageIndex = int.Parse(pageIndex);
                if (!LoadMainData(cPageIndex))
                {
                    return;
                }

                result = new PRINENOR.Utils.Control().RenderControl(rpMain);
                return;
            }
            // Any other action expects customArg in the form ids$pageIndex. An empty ids part
            // writes an ERROR| message and ends the response.
            string[] arr = customArg.Split('$');
            string pIndex = arr[1];
            string ids = arr[0];
            if (ids.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }
            string[] idS = ids.Split(',');
        }
        #endregion

        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {

            string orderBy = OrderBy;
            // The export reads all rows under the current filter and order, not just the visible
            // page. It uses the stored Stock_Amount values without refreshing them.
            DataTable dt = stock.GetDataList(1, int.MaxValue, SqlCondition, orderBy);


            DataTable dtResult = new DataTable();
            dtResult.TableName = "商品库存";

            //首先建立结果表的表结构。
            List<DataColumn> columns = new List<DataColumn>() {
                new DataColumn(){ColumnName="Item_Code",Caption="商品编码"},
                new DataColumn(){ColumnName="Item_Name",Caption="商品名称"},
                new DataColumn(){ColumnName="Unit",Caption="库存单位"},
                new DataColumn(){ColumnName="Stock_Count",Caption="库存数量"},
                new DataColumn(){ColumnName="Stock_Amount",Caption="库存金额"}
            };
            foreach (DataColumn dc in columns)
            {
                // Only name, type and caption are copied. The template columns set no DataType, so
                // each one defaults to string and values are stored as text.
                DataColumn newColumn = new DataColumn();
                newColumn.ColumnName = dc.ColumnName;
                newColumn.DataType = dc.DataType;
                newColumn.Caption = dc.Caption;
                dtResult.Columns.Add(newColumn);
            }



            //从各个数据表里复制数据至结果表中。
            foreach (DataRow dr in dt.Rows)
            {
                DataRow newRow = dtResult.NewRow();
                foreach (DataColumn dc in dtResult.Columns)
                {
                    // Each value is copied by column name, so the source rows must contain all
                    // five columns.
                    newRow[dc.ColumnName] = dr[dc.ColumnName];
                }
                dtResult.Rows.Add(newRow);
            }
            List<DataTable> dataTables = new List<DataTable>();
            dataTables.Add(dtResult);
            ExcelHelper.ExportToExcel_AspNet(dtResult.TableName, dataTables, "");
        }

        /// <summary>
        /// 搜索商品
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            // Text equal to keywords_ToolTip counts as no keyword, so the placeholder text never
            // becomes a filter.
            string keywords = txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : txtKeyWords.Text.Trim();

            string searchField = ddlSearchField.SelectedValue;
            string searchType = "1";
            string category = ddlCategory.SelectedValue;
            string viewExistsOnly = ckbViewExistsOnly.Checked ? "1" : "";

            // Only keywords is URL-encoded; the other values come from the dropdowns and the
            // checkbox. issearch=1 makes Page_Load take the query-string branch, where an empty
            // view_exists_only lists zero-stock items.
            string redirectTo = "category=" + category + "&keywords=" + Server.UrlEncode(keywords) + "&searchfield=" + searchField + "&seachtype=" + searchType + "&view_exists_only=" + viewExistsOnly + "&issearch=1";
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                redirectTo += "&pagesize=" + Request.QueryString["pagesize"];
            }

            // Redirect with endResponse true stops this postback, and the next GET rebuilds the
            // filter from the new query string. pagesize is carried over when present.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + redirectTo, true);
        }




        /// <summary>
        /// Changing the category reruns the same redirect as the search button.
        /// </summary>
        protected void ddlCategory_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnSearch_Click(sender, e);
        }
        public void LoadChargeItemCategories()
        {
            ChargeItemCategory.GetDropdownList(ddlCategory, "项目分类", "", true, true);
        }

        /// <summary>
        /// Ticking or clearing the in-stock checkbox also reruns the search redirect.
        /// </summary>
        protected void ckbViewExistsOnly_CheckedChanged(object sender, EventArgs e)
        {
            btnSearch_Click(sender, e);
        }
        /// <summary>
        /// An amount refreshed more than five minutes ago is shown as a link instead of a number;
        /// the link calls the page script refreshStockAmount with the stock ID. For example, a
        /// record refreshed six minutes ago shows the link, while one refreshed four minutes ago
        /// shows its amount, such as "123.40".
        /// </summary>
        protected string FormatStockAmount(string stockID, decimal stockAmount, DateTime lastRefrehDate)
        {
            //5分钟仍未更新
            if ((DateTime.Now - lastRefrehDate).TotalMinutes > 5)
            {
                return "<a href=\"javascript:refreshStockAmount(" + stockID + ");\">点此查看</a>";
            }
            else
            {
                return stockAmount.ToString("F2");
            }
        }

        /// <summary>
        /// 绑定數據的控件對像
        /// </summary>
        protected override Repeater RpMainData
        {
            // Hands rpMain to the base page as its main data repeater.
            get
            {
                return rpMain;
            }
        }
    }
}
