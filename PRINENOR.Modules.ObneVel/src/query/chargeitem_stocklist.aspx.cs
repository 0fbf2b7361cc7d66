/*
 * Lists product stock for a shop with paging, a name or code search and an Excel export. On the
 * first, non-postback request, Page_Load builds SqlCondition, restricted to product-type items,
 * from the query string, or from the session shop when no search was run. It then stores the row
 * count for the pager. Act serves the paging calls by fetching one page with that condition and
 * rendering the repeater. The search button redirects back with the filters in the query string,
 * so filtering always happens in Page_Load.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI.WebControls;
using PRINENOR.Controls;
using PRINENOR.FX.Core.Config;
using PRINENOR.Modules.ObneVel.Core.Business.Goods;
using static PRINENOR.Modules.ObneVel.Core.Business.Member;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Utils;

#endregion

namespace PRINENOR.Modules.ObneVel.query
{
    public partial class chargeitem_stocklist : BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// Shared by the count, paged list and export calls, so all three use the same
        /// SqlCondition.
        /// </summary>
        Stock stock = new Stock();

     

        private void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                // When SoftType is "1" the shop box is locked, and the query-string shop code is
                // overridden by the session shop below.
                if (PRINENOR.FX.Core.SystemInfo.SoftInfo.SoftType == "1")
                {
                    txtShop.Enabled = false;
                }

                SaveCurrentPageIndex(hfCurrPage);

                this.IfSearch = false;
                // "d" formats the enum as its underlying number, so only product rows are ever
                // included. Each later filter appends " AND ...".
                this.SqlCondition = "Item_Type='" + ChargeItemType.Product.ToString("d") + "'";

                // On a first visit without issearch, the stock of the session shop is shown.
                if (Request.QueryString["issearch"] == null)
                {
                    txtShop.Text = this.ShopName;
                    txtShop_hiddenValue.Value = this.ShopCode;
                    this.SqlCondition += " AND Stock_Shop_Code='" + txtShop_hiddenValue.Value + "'";
                    this.IfSearch = true;
                }
                else
                {
                    // Filtered, then quote-escaped before concatenation. An empty code leaves the
                    // shop unfiltered.
                    string shopCode = PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(this.Request.QueryString["shopCode"]);
                    if (PRINENOR.FX.Core.SystemInfo.SoftInfo.SoftType == "1")
                    {
                        shopCode = this.ShopCode;
                    }
                    if (!string.IsNullOrEmpty(shopCode))
                    {
                        this.SqlCondition += " AND Stock_Shop_Code='" + EscapeSqlString(shopCode) + "'";
                        this.IfSearch = true;

                        // Only fills the shop text box. Lookup failures are swallowed while the
                        // SQL filter stays in place.
                        try
                        {
                            PRINENOR.Modules.ObneVel.Core.Business.Basic.ShopDict shopDict = new PRINENOR.Modules.ObneVel.Core.Business.Basic.ShopDict();
                            string shopName = shopDict.GetEntity(shopCode).Shop_Name;
                            if (!string.IsNullOrEmpty(shopName))
                            {
                                txtShop.Text = shopName;
                                txtShop_hiddenValue.Value = shopCode;
                            }
                        }
                        catch
                        {
 
                        }
 
                    }

                    // Both a keyword and a field are needed before any keyword clause is added.
                    string keywords = PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(this.Request.QueryString["keywords"]);
                    string searchField = PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                    if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(searchField))
                    {
                        this.SqlCondition += " AND";

                        txtKeyWords.Text = keywords;

                        string filed = "";
                        if (!string.IsNullOrEmpty(searchField))
                        {
                            // Field 1 searches Item_Name and 2 searches Item_Code. Any other value
                            // throws and aborts the load.
                            if (searchField == Convert.ToString(1))
                            {
                                filed = "Item_Name";
                            }
                            else
                                if (searchField == Convert.ToString(2))
                                {
                                    filed = "Item_Code";
                                }
                                else
                                {
                                    throw new Exception("未知的searchField:" + filed);
                                }
                        }
                        this.SqlCondition += " " + filed;

                        // A type of 2 is an exact match. Type 1 or a missing type is a contains
                        // match, for example " AND Item_Code LIKE '%ab%'".
                        string searchType = PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                        if (!string.IsNullOrEmpty(searchType))
                        {
                            if (searchType == Convert.ToString(1))
                            {
                                this.SqlCondition += " LIKE '%" + EscapeSqlString(keywords) + "%'";
                            }
                            else
                                if (searchType == Convert.ToString(2))
                                {
                                    this.SqlCondition += " ='" + EscapeSqlString(keywords) + "'";
                                }
                        }
                        else
                        {
                            this.SqlCondition += " LIKE '%" + EscapeSqlString(keywords) + "%'";
                        }

                        // FindByValue returns null for an unknown value. The exception is ignored,
                        // leaving the dropdown cleared.
                        try
                        {
                            ddlSearchField.ClearSelection();
                            ddlSearchField.Items.FindByValue(searchField).Selected = true;
                        }
                        catch
                        {

                        }

                        this.IfSearch = true;
                    }

                }         

                // Counted after the condition is final, so the pager total matches the paged rows.
                this.RdCnt = stock.GetDataListCnt(this.SqlCondition);

            }
        }

        private bool LoadMainData(int currPage)
        {
            try
            {
                // RID is cast to int on the SQL2000 configuration for numeric ordering.
                string sortWhere = PRINENOR.FX.Core.Config.DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) ASC" : "RID ASC";
                DataTable dataList = stock.GetDataList(currPage, this.PageSize, this.SqlCondition, sortWhere);
                this.BindDataAndPager(currPage, dataList);

                return true;
            }
            catch (Exception ex)
            {
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo")
            {
                // Returns early when loading failed, and result then holds the error text from
                // LoadMainData.
                if (!LoadMainData(int.Parse(pageIndex))) return;

                result = new PRINENOR.Utils.Control().RenderControl(this.myRepeater);
            }
            else
            {
                string _item = customArg.Split('$')[1];
                string ids = customArg.Split('$')[0];
                // customArg is split on '$'. Empty ids produce an error response and end the
                // request.
                if (ids.Length == 0)
                {
                    Response.Write("ERROR|参数[ids]的长度为0!");
                    Response.End();
                }
                string[] id = ids.Split(',');
            }
        }

        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            string sortWhere = PRINENOR.FX.Core.Config.DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) ASC" : "RID ASC";
            // Page 1 with int.MaxValue rows exports the entire filtered set in ascending RID
            // order.
            DataTable dataList = stock.GetDataList(1, int.MaxValue, this.SqlCondition, sortWhere);

            DataTable dataTable = new DataTable();
            dataTable.TableName = "商品库存";


            List<DataColumn> columnList = new List<DataColumn>();
            columnList.Add(new DataColumn() { ColumnName = "Item_Code", Caption = "商品代码" });
            columnList.Add(new DataColumn() { ColumnName = "Item_Name", Caption = "商品名称" });
            columnList.Add(new DataColumn() { ColumnName = "Stock_Count", Caption = "库存数量" });

            foreach (DataColumn column in columnList)
            {
                // Copies the name and caption. The DataType is a fresh column's default, string.
                DataColumn dataColumn = new DataColumn();
                dataColumn.ColumnName = column.ColumnName;
                dataColumn.DataType = column.DataType;
                dataColumn.Caption = column.Caption;
                dataTable.Columns.Add(dataColumn);
            }

            foreach (DataRow row in dataList.Rows)
            {
                DataRow exportRow = dataTable.NewRow();
                foreach (DataColumn col in dataTable.Columns)
                {
                    // Each export column must exist in the query result under the same name, or
                    // the indexer throws.
                    exportRow[col.ColumnName] = row[col.ColumnName];
                }
                dataTable.Rows.Add(exportRow);
            }

            List<DataTable> tables = new List<DataTable>();
            tables.Add(dataTable);

            PRINENOR.Utils.ExcelHelper.ExportToExcel_AspNet(dataTable.TableName, tables, "");
        }

        public void btnSearch_Click(object sender, EventArgs e)
        {
            string mShopCode = txtShop_hiddenValue.Value;

            // Placeholder tooltip text counts as no keyword.
            string keywords = txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : txtKeyWords.Text.Trim();
            string searchField = ddlSearchField.SelectedValue;
            string searchType = "1";

            // issearch=1 sends the reloaded page through the query-string branch. Only the keyword
            // is URL-encoded, and pagesize is carried over when present.
            string url = @"shopCode=" + mShopCode + "&keywords=" + Server.UrlEncode(keywords) + "&searchfield=" + searchField + "&seachtype=" + searchType + "&issearch=1";
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                url += "&pagesize=" + Request.QueryString["pagesize"];
            }
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + url, true);
        }
        private static string EscapeSqlString(string value)
        {
            // Doubles single quotes to keep the value inside a SQL string literal. Null passes
            // through.
            return value == null ? null : value.Replace("'", "''");
        }

        protected override Repeater RpMainData
        {
            // Supplies the repeater that the base pager binds and renders.
            get { return this.myRepeater; }
        }
    }
}
