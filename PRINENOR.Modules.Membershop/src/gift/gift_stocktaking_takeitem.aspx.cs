/*
 * Lets a user pick gift stock rows for the current shop and add them as detail lines to the
 * stocktaking bill named by the rid query value. A normal GET builds a SQL filter from
 * query-string values. It stores the filter and the bill ID in hidden fields and counts the
 * matching rows for the pager. Paging calls arrive through Act, which renders the repeater. A
 * search only redirects with the filter in the URL, so Page_Load always rebuilds the filter from
 * the query string. A request carrying act=add skips page setup and runs Add, which adds either
 * the checked item codes or every listed stock row.
 */
using System;
using System.Data;
using PRINENOR.FX.WebBase;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Business.Gift;
using PRINENOR.Modules.Membershop.Core.Models.Gift;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Modules.Membershop.Core.Enums;

namespace PRINENOR.Modules.Membershop.gift
{
    /// <summary>
    /// 选择礼品用于新建盘点单
    /// </summary>
    public class gift_stocktaking_takeitem : BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// Stock business object shared by the row count in Page_Load and Act, the paged list in
        /// LoadMainData and the stock lookup in Add.
        /// </summary>
        Stock stock = new Stock();
        /// <summary>
        /// 盘点单ID
        /// </summary>
        private int RID = 0;

        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected System.Web.UI.UpdatePanel UpdatePanel1;
        protected System.Web.UI.WebControls.DropDownList ddlCategory;
        protected System.Web.UI.WebControls.DropDownList ddlSearchField;
        protected System.Web.UI.WebControls.TextBox txtKeyWords;
        protected System.Web.UI.WebControls.Button btnSearch;
        protected System.Web.UI.WebControls.Repeater rpMain;
        protected System.Web.UI.WebControls.RadioButtonList rbnTakeOption;
        protected System.Web.UI.WebControls.HiddenField hfCurrPage;
        protected System.Web.UI.WebControls.HiddenField hfShopCode;
        /// <summary>
        /// Page_Load writes the bill ID here on the first GET. Add parses it back from
        /// Request.Form, because the add request carries no rid.
        /// </summary>
        protected System.Web.UI.WebControls.HiddenField hfStockBillID;
        /// <summary>
        /// Holds the filter string built in Page_Load so that it travels with later form posts.
        /// </summary>
        protected System.Web.UI.WebControls.HiddenField hfSQLCondition;
        /// <summary>
        /// Add reads this from Request.Form as a comma-separated list of Item_Code values for the
        /// checked gifts.
        /// </summary>
        protected System.Web.UI.WebControls.HiddenField hfKeyIDStorage;

        /// <summary>
        /// 页面初始化事件
        /// </summary>
        private void Page_Load(object sender, EventArgs e)
        {
            #region AJAX请求处理部分
            // A non-empty act marks an AJAX call. It is answered with ResponseOk or ResponseError,
            // and the return below skips the page setup.
            String act = Request.QueryString["act"];
            if (!String.IsNullOrEmpty(act))
            {
                // Lower-casing makes the match case-insensitive, so "Add" and "ADD" both reach the
                // add case; any other value leaves succeeded false.
                act = act.ToLower();
                bool succeeded = false;
                String errorInfo = null;
                switch (act)
                {
                    case "add":
                        succeeded = Add(out errorInfo);
                        break;
                }
                if (succeeded)
                {
                    ResponseOk();
                }
                else
                {
                    if (String.IsNullOrEmpty(act)) errorInfo = "未知的参数值：act=" + act;
                    ResponseError(errorInfo);
                }
                return;
            }
            #endregion

            //盘点单ID
            RID = context.GetIntFromQueryString("rid");
            // A missing or invalid rid arrives here as -1. Response.End stops the request, so no
            // list is built without a bill.
            if (RID == -1)
            {
                Response.Write("参数rid的值无效！");
                Response.End();
            }
            if (!Page.IsPostBack)
            {
                hfStockBillID.Value = RID.ToString();

                LoadGiftCategories();

                SaveCurrentPageIndex(hfCurrPage);
                IfSearch = false;
                // Every filter starts restricted to the current shop, and later clauses are
                // appended with AND. Example: keywords=pen, searchfield=1, no searchtype and
                // category=C1 give Stock_Shop_Code='X' AND Item_Name LIKE '%pen%' AND
                // Category_Code='C1'.
                SqlCondition = "Stock_Shop_Code='" + ShopCode + "'";

                String keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                String searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                // The keyword clause is added only when both keywords and searchfield are present;
                // either one alone leaves the shop-only filter.
                if (!String.IsNullOrEmpty(keywords) && !String.IsNullOrEmpty(searchField))
                {
                    SqlCondition += " AND";

                    txtKeyWords.Text = keywords;

                    String rowFieldName = "";
                    if (!String.IsNullOrEmpty(searchField))
                    {
                        // searchfield 1 searches Item_Name and 2 searches Item_Code. Any other
                        // value throws, which fails the page request.
                        if (searchField == "1")
                        {
                            rowFieldName = "Item_Name";
                        }
                        else if (searchField == "2")
                        {
                            rowFieldName = "Item_Code";
                        }
                        else
                        {
                            throw new Exception("未知的searchField:" + rowFieldName);
                        }
                    }
                    SqlCondition += " " + rowFieldName;
                    String searchtype = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                    // searchtype 1, or no searchtype, gives a substring LIKE match; 2 gives an
                    // exact match. Single quotes in the keywords are doubled so they stay inside
                    // the SQL literal.
                    if (!String.IsNullOrEmpty(searchtype))
                    {
                        if (searchtype == "1")
                        {
                            SqlCondition += " LIKE '%" + keywords.Replace("'", "''") + "%'";
                        }
                        else if (searchtype == "2")
                        {
                            SqlCondition += " ='" + keywords.Replace("'", "''") + "'";
                        }
                    }
                    else
                    {
                        SqlCondition += " LIKE '%" + keywords.Replace("'", "''") + "%'";
                    }
                    // FindByValue returns null when no list item has that value, so setting
                    // Selected would throw. The empty catch then leaves the list unselected.
                    try
                    {
                        ddlSearchField.ClearSelection();
                        ddlSearchField.Items.FindByValue(searchField).Selected = true;
                    }
                    catch { }
                    IfSearch = true;
                }
                String category = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("category"));
                // An empty category adds no category clause; the first "礼品分类" item submits exactly
                // that.
                if (!String.IsNullOrEmpty(category))
                {
                    SqlCondition += " AND Category_Code='" + category.Replace("'", "''") + "'";
                    IfSearch = true;

                    try
                    {
                        ddlCategory.ClearSelection();
                        ddlCategory.Items.FindByValue(category.ToString()).Selected = true;
                    }
                    catch { }
                }
                hfSQLCondition.Value = SqlCondition;

                // RdCnt is the total number of matching rows, used by the pager; the rows
                // themselves are loaded later through Act.
                RdCnt = stock.GetDataListCnt(SqlCondition);
            }
        }

        /// <summary>
        /// 加载主详表数据
        /// </summary>
        /// <param name="currPage">要加载的页码</param>
        /// <returns>返回一个表示成功与否的布尔值</returns>
        private bool LoadMainData(int currPage)
        {
            try
            {
                // On a SQL Server 2000 configuration, Stock_ID is cast to int before sorting;
                // other versions sort the column as it is.
                String sqlOrderBy = (FX.Core.Config.DBConfig.DBVersion== FX.Core.Config.DBVersion.SQL2000)? "cast(Stock_ID as int) ASC" : "Stock_ID ASC";
                DataTable dtMain = stock.GetDataList(currPage, PageSize, SqlCondition, sqlOrderBy);
                // On failure it returns false with the message in result instead of throwing, so
                // Act can stop before rendering.
                BindDataAndPager(currPage, dtMain);
                return true;
            }
            catch (Exception e)
            {
                result = "绑定数据时发生异常：" + e.Message;
                return false;
            }
        }

        protected override void Act(string actName, string customArg, string pageIndex)
        {
            // PageTo loads the requested page with the existing RdCnt. CompletePageTo recounts
            // first, so the pager reflects rows changed since the last count.
            if (actName == "PageTo" || actName == "CompletePageTo")//分页处理
            {
                if (actName == "CompletePageTo")
                {
                    RdCnt = stock.GetDataListCnt(SqlCondition);
                }
                if (!LoadMainData(int.Parse(pageIndex))) return;
                // result receives the repeater's rendered HTML, which becomes the reply to the
                // paging call.
                result = new PRINENOR.Utils.Control().RenderControl(rpMain);
            }
            else
            {
                // customArg is expected as type$ids. Without a '$', the [1] index throws
                // IndexOutOfRangeException.
                String ids = customArg.Split('$')[1];
                String type = customArg.Split('$')[0];
                if (type.Length == 0)
                {
                    Response.Write("ERROR|参数[ids]的长度为0!");
                    Response.End();
                }
            }
        }

        public void btnSearch_Click(object sender, EventArgs e)
        {
            string Category = ddlCategory.SelectedValue;
            // Text equal to keywords_ToolTip is the placeholder and is sent as an empty keyword.
            String keywords = txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : txtKeyWords.Text.Trim();
            string searchfield = ddlSearchField.SelectedValue;
            string searchtype = "1";

            // The filter goes into the URL, and the redirect turns the search into a fresh GET
            // where Page_Load rebuilds SqlCondition. rid is carried along so the same bill stays
            // in use.
            String urlParams = "rid=" + RID.ToString() + "&category=" + Category + "&keywords=" + Server.UrlEncode(keywords) + "&searchfield=" + searchfield + "&seachtype=" + searchtype;
            // An existing pagesize query value is passed on, so the page size survives the search.
            if(!String.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                urlParams += "&pagesize=" + Request.QueryString["pagesize"];
            }
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + urlParams, true);
        }

        /// <summary>
        /// Changing either drop-down reruns the search redirect with the current selections.
        /// </summary>
        protected void ddlGiftType_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnSearch_Click(sender, e);
        }

        protected void ddlCategory_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnSearch_Click(sender, e);
        }

        /// <summary>
        /// 绑定礼品分类
        /// </summary>
        public void LoadGiftCategories()
        {
            // The leading item has an empty value and stands for all categories, because Page_Load
            // adds no clause for an empty category.
            ddlCategory.Items.Add(new System.Web.UI.WebControls.ListItem("礼品分类", ""));
            GiftCategory category = new GiftCategory();
            DataTable dtCategory = category.GetDataList("", "Category_Code ASC");
            foreach (DataRow dr in dtCategory.Rows)
            {
                String id = dr["Category_Code"].ToString();
                String name = dr["Category_Name"].ToString();
                ddlCategory.Items.Add(new System.Web.UI.WebControls.ListItem(name, id));
            }
        }

        /// <summary>
        /// 将选中的礼品添加到盘点单明细
        /// </summary>
        /// <param name="errorInfo">发生异常时，用于返回详细异常信息的out参数</param>
        /// <returns>返回一个描述添加是否成功的布尔值</returns>
        private bool Add(out String errorInfo)
        {
            errorInfo = string.Empty;

            string keyIDStorage = "";
            String takeOption = "";

            int stockBillID = 0;
            try
            {
                // All values come from the posted form, not from the query string or view state. A
                // missing or non-numeric hfStockBillID makes int.Parse throw, which is reported as
                // a validation failure.
                keyIDStorage = Request.Form["hfKeyIDStorage"];
                takeOption = Request.Form["rbnTakeOption"];
                stockBillID = int.Parse(Request.Form["hfStockBillID"]);
                String sqlString = Request.Form["hfSQLCondition"];
                // Option 1 adds only the checked gifts, so an empty selection is rejected before
                // any lookup.
                if (takeOption == "1" && String.IsNullOrEmpty(keyIDStorage))
                {
                    errorInfo = "01|请选择要添加的礼品!";
                    return false;
                }
            }
            catch (Exception exp)
            {
                errorInfo = "数据赋值及校验失败：" + exp.Message;
                return false;
            }

            #region 逐条添加或直接进货

            try
            {
                //所有可用库存的数据信息
                DataTable dtStock = stock.GetDataList(SqlCondition, "Stock_ID ASC");

                // dtStock, loaded just above with SqlCondition and ordered by Stock_ID, supplies
                // the name, unit, status and count for each code. addedCount counts only lines
                // actually inserted.
                int addedCount = 0;
                Stocktaking bill = new Stocktaking();
                StocktakingBillItemInfo billItem = null;
                String itemError = null;
                String StockStatus = "";
                if (takeOption == "1")
                {
                    // Each comma-separated code becomes one bill line with Real_Quantity 0.
                    // Account_Quantity comes from Stock_Count, or is 0 when that column is DBNull.
                    string[] gifts = keyIDStorage.Split(',');
                    foreach (string item in gifts)
                    {
                        billItem = new StocktakingBillItemInfo();
                        billItem.MasterID = stockBillID;
                        billItem.Item_Code = item;

                        // When several stock rows share a code, only the first one is used.
                        DataRow[] rows = dtStock.Select("Item_Code='" + item + "'");
                        if (rows != null && rows.Length >= 1)
                        {
                            DataRow dr = rows[0];
                            billItem.Item_Name = dr["Item_Name"].ToString();
                            billItem.Unit = dr["Unit"].ToString();

                            StockStatus = dr["Stock_Status"].ToString();
                            if (dr["Stock_Count"] != null && dr["Stock_Count"] != DBNull.Value)
                            {
                                billItem.Account_Quantity = Convert.ToInt32(dr["Stock_Count"]);
                            }
                            else
                            {
                                billItem.Account_Quantity = 0;
                            }
                        }

                        billItem.Real_Quantity = 0;
                        try
                        {
                            // A line is added only when Stock_Status equals the decimal string of
                            // StockStatus.Normal or is empty; other statuses are skipped silently.
                            // An exception on one line is recorded, and the loop continues with
                            // the next code.
                            if (StockStatus == ((int)PRINENOR.Modules.Membershop.Core.Enums.StockManage.StockStatus.Normal).ToString("d") || String.IsNullOrEmpty(StockStatus))
                            {
                                if (bill.AddStocktakingBillItem(billItem, out itemError))
                                {
                                    addedCount++;
                                }
                            }
                        }
                        catch (Exception exp)
                        {
                            itemError = exp.Message;
                            errorInfo = exp.Message;
                        }
                    }
                }
                else if (takeOption == "2")
                {

                    // Option 2 ignores the checked selection and adds a line for every row in
                    // dtStock. An empty list is rejected.
                    DataTable sData = dtStock;
                    if (sData != null && sData.Rows.Count > 0)
                    {
                        

                        foreach (DataRow dr in sData.Rows)
                        {
                            String Item_Code = dr["Item_Code"].ToString();
                            billItem = new StocktakingBillItemInfo();
                            billItem.MasterID = stockBillID;
                            billItem.Item_Code = Item_Code;
                            // The lookup returns the first row with the same code, so rows with
                            // duplicate codes all take that first row's values.
                            DataRow[] sdrs = dtStock.Select("Item_Code='" + Item_Code + "'");
                            if (sdrs != null && sdrs.Length >= 1)
                            {
                                DataRow sdr = sdrs[0];
                                billItem.Item_Name = sdr["Item_Name"].ToString();
                                billItem.Unit = sdr["Unit"].ToString();

                                StockStatus = sdr["Stock_Status"].ToString();
                                if (sdr["Stock_Count"] != null && sdr["Stock_Count"] != DBNull.Value)
                                {
                                    billItem.Account_Quantity = Convert.ToInt32(sdr["Stock_Count"]);
                                }
                                else
                                {
                                    billItem.Account_Quantity = 0;

                                }
                            }

                            billItem.Real_Quantity = 0;
                            try
                            {
                                if (StockStatus == ((int)PRINENOR.Modules.Membershop.Core.Enums.StockManage.StockStatus.Normal).ToString("d") || String.IsNullOrEmpty(StockStatus))
                                {
                                    if (bill.AddStocktakingBillItem(billItem, out itemError))
                                    {
                                        addedCount++;
                                    }
                                }
                            }
                            catch (Exception exp)
                            {
                                itemError = exp.Message;
                                errorInfo = exp.Message;
                            }
                        }
                    }
                    else
                    {
                        errorInfo = "01|请先查询出礼品!";
                        return false;
                    }
                }
                else
                {
                    errorInfo = "01|未知的“操作选项”值：" + takeOption;
                    return false;
                }


                // Success needs at least one inserted line. When none is added, the last item
                // error or a default message is returned. Partial success returns true and drops
                // the item errors.
                if (addedCount == 0)
                {
                    if (String.IsNullOrEmpty(itemError)) itemError = "选中的礼品在发送清单中已经存在或礼品库存已锁定，因而被忽略！";
                    errorInfo = itemError;
                    return false;
                }
                return true;
            }
            catch (Exception exp)
            {
                errorInfo = "执行添加时发生异常：" + exp.Message;
                return false;
            }

            #endregion
        }

        /// <summary>
        /// Hands rpMain to the base page through this override.
        /// </summary>
        protected override System.Web.UI.WebControls.Repeater RpMainData
        {
            get { return rpMain; }
        }
    }
}
