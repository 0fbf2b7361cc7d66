/*
 * Shows a paged list of product-type stock items for one shop, with optional keyword search and an
 * Excel export of every matching row. On the first request, Page_Load builds a SQL WHERE text in
 * the base SqlCondition, either from the current shop or from query-string parameters. It then
 * stores the matching row count in RdCnt for the pager. Act's PageTo action and the export both
 * reuse that same condition. The search button only redirects with the filters in the query
 * string, so every filter change passes through Page_Load again.
 */
using Enums = PRINENOR.Modules.ObneVel.Core.Enums;
namespace PRINENOR.Modules.ObneVel.query
{
    using System;
    using PRINENOR.Controls;
    using PRINENOR.FX.Core.Config;
    using PRINENOR.Modules.ObneVel.Core;
    using PRINENOR.Modules.ObneVel.Core.Business.Gift;
    using static PRINENOR.FX.Core.SystemInfo;
    using PRINENOR.Modules.ObneVel.WebBase;
    using System.Collections.Generic;
    using PRINENOR.Utils;
    using System.Data;
    using PRINENOR.Modules.ObneVel.Core.Business.Basic;

    public class gift_stocklist : BasePage_EditList_Pager_NoFresh
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected System.Web.UI.WebControls.LinkButton lbnExportToExcel;
        protected TextBox txtShop;
        protected System.Web.UI.WebControls.HiddenField txtShop_hiddenValue;
        protected System.Web.UI.UpdatePanel UpdatePanel1;
        protected System.Web.UI.WebControls.DropDownList ddlSearchField;
        protected System.Web.UI.WebControls.TextBox txtKeyWords;
        protected System.Web.UI.WebControls.Button btnSearch;
        protected System.Web.UI.WebControls.Repeater myRepeater;
        protected System.Web.UI.WebControls.HiddenField hfCurrPage;
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected SmartDropDownList SmartDropDownList1;

        /// <summary>
        /// One Stock instance per page object. The count, the paged query and the export all go
        /// through it.
        /// </summary>
        private Stock stock = new Stock();

        private void Page_Load(object sender, EventArgs e)
        {
            if (!base.Page.IsPostBack)
            {
                // When SoftType is "1", the shop box is locked. The query-string branch below then
                // also ignores any shopCode parameter and uses the page's own ShopCode.
                if (SoftInfo.SoftType == "1")
                {
                    this.txtShop.Enabled = false;
                }
                base.SaveCurrentPageIndex(hfCurrPage);

                base.IfSearch = false;
                // The condition always starts with the item type equal to the integer value of
                // ChargeItemType.Product. Later clauses are appended with AND.
                base.SqlCondition = "Item_Type='" + ((int)Enums.ChargeItemType.Product).ToString("d") + "'";

                if (Request.QueryString["issearch"] == null)
                { 
                    this.txtShop.Text = this.ShopName;
                    this.txtShop_hiddenValue.Value = this.ShopCode;
                    // Without issearch, the list is limited to the page's current shop.
                    base.SqlCondition += " AND Stock_Shop_Code='" + this.txtShop_hiddenValue.Value + "'";
                    base.IfSearch = true;
                }
                else
                { 
                    // When SoftType is not "1", the shop comes from the query string. If it is
                    // empty, no shop clause is added and IfSearch stays false unless a keyword
                    // clause sets it.
                    string shopCode = SoftInfo.SoftType == "1" ? this.ShopCode : SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["shopCode"]);
                    if (!string.IsNullOrEmpty(shopCode))
                    {
                        base.SqlCondition += " AND Stock_Shop_Code='" + shopCode + "'";
                        base.IfSearch = true;
                        try
                        { 
                            // A failed name lookup is ignored. The shop clause has already been
                            // added, so filtering still applies even if the text box keeps its old
                            // text.
                            string shopName = new ShopDict().GetEntity(shopCode).Shop_Name;
                            if (!string.IsNullOrEmpty(shopName))
                            {
                                this.txtShop.Text = shopName;
                                this.txtShop_hiddenValue.Value = shopCode;
                            }
                        }
                        catch { }
                    }

                    string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                    string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                    // A keyword clause is added only when both keywords and searchfield are
                    // present.
                    if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(searchField))
                    {
                        base.SqlCondition += " AND";
                        this.txtKeyWords.Text = keywords;
                        string field = "";
                        if (!string.IsNullOrEmpty(searchField))
                        {
                            // Field "1" maps to Item_Name and "2" to Item_Code. Any other value
                            // throws, which stops the page load.
                            if (searchField == "1") field = "Item_Name";
                            else if (searchField == "2") field = "Item_Code";
                            else throw new Exception("未知的searchField:" + field);
                        }
                        // For example, keywords abc with searchfield 1 and no searchtype appends "
                        // AND Item_Name LIKE '%abc%'".
                        base.SqlCondition += " " + field;

                        string searchType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                        if (!string.IsNullOrEmpty(searchType))
                        {
                            // A searchtype of "1" gives a contains match and "2" gives an exact
                            // match. A missing searchtype also gives the contains match.
                            if (searchType == "1") base.SqlCondition += " LIKE '%" + keywords + "%'";
                            else if (searchType == "2")
                                base.SqlCondition += " ='" + keywords + "'";
                        }
                        else
                            base.SqlCondition += " LIKE '%" + keywords + "%'";
                        try
                        {
                            this.ddlSearchField.ClearSelection();
                            // An unknown field value makes FindByValue return null. The resulting
                            // exception is caught, leaving the list cleared.
                            this.ddlSearchField.Items.FindByValue(searchField).Selected = true;
                        }
                        catch { }

                        base.IfSearch = true;
                    }

                }
                // The total is counted once, on the final condition. Paging requests reuse RdCnt
                // and do not count again.
                base.RdCnt = stock.GetDataListCnt(base.SqlCondition);
            }
        }

        private bool LoadMainData(int currPage)
        {
            try
            {
                //获取数据列表
                string orderBy = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) ASC" : "RID ASC";
                // Fetches only the requested page, PageSize rows long, under the condition saved
                // at first load.
                DataTable dt = stock.GetDataList(currPage, base.PageSize, base.SqlCondition, orderBy);
                //分页器数据绑定
                base.BindDataAndPager(currPage, dt);
                return true;
            }
            catch (Exception ex)
            {
                this.result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        protected override void Act(string actName, string customArg, string pageIndex)
        {
            switch (actName)
            {
                case "PageTo":
                    // The page index is parsed outside LoadMainData's try, so a non-numeric index
                    // throws here instead of becoming a result message.
                    if (!LoadMainData(Int32.Parse(pageIndex))) { return; }
                    result = new PRINENOR.Utils.Control().RenderControl(this.myRepeater);
                    break;
                default:
                    //参数
                    string actArg = "";
                    // Other actions expect customArg as "ids$arg". A missing '$' throws on the [1]
                    // index.
                    actArg = customArg.Split('$')[1];

                    string ids = customArg.Split('$')[0];

                    if (ids.Length == 0)
                    {
                        this.Response.Write("ERROR|参数[ids]的长度为0!");
                        this.Response.End();
                    }
                    break;
            }
        }
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {

            //获取数据列表
            string orderBy = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) ASC" : "RID ASC";
            // Page 1 with int.MaxValue as the page size returns every matching row for the export,
            // in the same order as the list.
            DataTable dt = stock.GetDataList(1, int.MaxValue, base.SqlCondition, orderBy);
            DataTable exportTable = new DataTable();
            exportTable.TableName = "礼品库存";
            // Each name must exist in the query result, or copying a row throws. The new columns
            // keep the default string type.
            List<DataColumn> exportColumns = new List<DataColumn>()
            {
                new DataColumn{ColumnName="Item_Code",Caption="礼品代码"}
               ,new DataColumn{ColumnName="Item_Name",Caption="礼品名称"}
               ,new DataColumn{ColumnName="Stock_Count",Caption="库存数量"}
            };

            foreach (DataColumn dc in exportColumns)
            {
                DataColumn dataColumn = new DataColumn();
                dataColumn.ColumnName = dc.ColumnName;
                dataColumn.DataType = dc.DataType;
                dataColumn.Caption = dc.Caption;
                exportTable.Columns.Add(dataColumn);
            }

            foreach (DataRow dr in dt.Rows)
            {
                DataRow drow = exportTable.NewRow();

                foreach (DataColumn exportColumn in exportTable.Columns)
                {

                    drow[exportColumn.ColumnName] = dr[exportColumn.ColumnName];
                }

                exportTable.Rows.Add(drow);
            }


            List<DataTable> dataTableList = new List<DataTable>();
            dataTableList.Add(exportTable);
            ExcelHelper.ExportToExcel_AspNet(exportTable.TableName, dataTableList, "");
        }

        public void btnSearch_Click(object sender, EventArgs e)
        {
            string shopCode=this.txtShop_hiddenValue.Value;
            // If the box still holds the tooltip text, it counts as an empty search, so no keyword
            // clause is built.
            string keywords = txtKeyWords.Text.Trim() == this.keywords_ToolTip ? "" : this.txtKeyWords.Text.Trim();
            string searchField = this.ddlSearchField.SelectedValue;
          
            // Searches from this button always ask for a contains match.
            string searchType = "1";
          
            string url =
                "shopCode=" + shopCode
                + "&keywords=" + this.Server.UrlEncode(keywords)
                + "&searchfield=" + searchField              
                + "&seachtype=" + searchType
                + "&issearch=1"
            ;
            // A pagesize already in the URL is passed on, so the chosen page size survives a new
            // search.
            if (!string.IsNullOrEmpty(this.Request.QueryString["pagesize"]))
            {
                url += "&pagesize=" + this.Request.QueryString["pagesize"];
            }
            this.Response.Redirect(this.Request.CurrentExecutionFilePath + "?" + url, true);
        }

        /// <summary>
        /// Gives the base class the repeater that BindDataAndPager fills.
        /// </summary>
        protected override System.Web.UI.WebControls.Repeater RpMainData
        {
            get { return this.myRepeater; }
        }
    }
}
