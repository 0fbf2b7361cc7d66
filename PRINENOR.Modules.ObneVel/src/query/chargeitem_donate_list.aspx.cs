/*
 * Lists goods-donation records for a shop with paging, search filters, a running donated-amount
 * total and an Excel export. On the first, non-postback request, Page_Load builds a SQL WHERE
 * fragment in SqlCondition from the query string, or from the session shop and today's date when
 * no search was run. It then stores the matching row count and amount total. Later paging calls
 * arrive through Act, which reuses that condition to fetch and render one page. The search button
 * and the donate-type dropdown do not filter in place: they redirect to this page with the filters
 * in the query string, so every search goes through the same Page_Load path.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using System.Globalization;
using PRINENOR.Controls;

using PRINENOR.FX.Core.Config;
using PRINENOR.Modules.ObneVel.Core;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core.Business.Goods;
using static PRINENOR.Modules.ObneVel.Core.Business.Member;
using PRINENOR.Modules.ObneVel.Core.Business.Basic;

namespace PRINENOR.Modules.ObneVel.query
{
    public partial class chargeitem_donate_list : BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// Business object shared by the count, total, paged list and export calls, so all four run
        /// against the same SqlCondition.
        /// </summary>
        Donate donate = new Donate();

        #region 属性
        /// <summary>
        /// Kept in ViewState so the total computed on the first load survives postbacks. If nothing
        /// was stored yet, Convert.ToDecimal(null) yields 0.
        /// </summary>
        protected decimal TotalDonateAmount
        {
            get
            {
                return Convert.ToDecimal(ViewState["TotalDonateAmount"]);
            }
            set
            {
                ViewState["TotalDonateAmount"] = value;
            }
        }


        #endregion 属性

        private void Page_Load(object sender, System.EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                // When SoftType is "1" the shop cannot be changed, and the query-string shop code
                // is replaced by the session shop further down.
                if (PRINENOR.FX.Core.SystemInfo.SoftInfo.SoftType == "1")
                {
                    txtShop.Enabled = false;
                    btnViewAllShop.Enabled = false;
                }

                // Must run before the query-string branch, because ddlDonateType.Items.FindByValue
                // below can only select an item that already exists.
                this.LoadDonateTypeItems();//赠送类型

                SaveCurrentPageIndex(hfCurrPage);

                this.IfSearch = false;
                // An always-true seed, so each filter below can be appended uniformly as " AND
                // ...".
                this.SqlCondition = "1>0";

                // No issearch flag means a first visit. It defaults to the session shop and to
                // records from today onward, giving for example "1>0 AND Shop_Code='S01' AND
                // Operate_Date>='<today>'".
                if (Request.QueryString["issearch"] == null)
                {
                    txtShop.Text = this.ShopName;
                    txtShop_hiddenValue.Value = this.ShopCode;
 
                    // The invariant culture keeps the yyyy-MM-dd form regardless of server locale.
                    // The same text is used in the SQL literal.
                    txtBeginDate.Text = DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
 
                    this.SqlCondition += " AND Shop_Code='" + txtShop_hiddenValue.Value + "' " + " AND Operate_Date>='" + txtBeginDate.Text + "'";
                    this.IfSearch = true;
                }
                else
                {
                    // Filtered, then quote-escaped before it is concatenated. An empty code adds
                    // no shop filter, so all shops are listed.
                    string shopCode = SecurityHelper.FiltrateSqlInjectionCharacters(this.Request.QueryString["shopCode"]);
                    if (PRINENOR.FX.Core.SystemInfo.SoftInfo.SoftType == "1")
                    {
                        shopCode = this.ShopCode;
                    }
                    if (!string.IsNullOrEmpty(shopCode))
                    {
                        this.SqlCondition += " AND Shop_Code='" + EscapeSqlString(shopCode) + "'";
                        this.IfSearch = true;

                        // Only sets the shop text box. If the lookup throws, for example for an
                        // unknown code, the exception is swallowed but the SQL filter above still
                        // applies.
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


                    // A value of -1 skips the donate-type filter. The empty placeholder item of
                    // the dropdown is submitted as an empty value.
                    int donateType = context.GetIntFromQueryString("donatetype");
                    if (donateType != -1)
                    {
                        this.SqlCondition += " AND Donate_Type='" + donateType + "'";
                        this.IfSearch = true;
                        try
                        {
                            // FindByValue returns null for an unknown value, so the resulting
                            // exception is caught and the dropdown is left with no selection.
                            ddlDonateType.ClearSelection();
                            ddlDonateType.Items.FindByValue(donateType.ToString()).Selected = true;
                        }
                        catch
                        { 
                        }
                    }


                    // A keyword filter is added only when both a keyword and a search field are
                    // present. Otherwise neither text nor field is applied.
                    string keywords = PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(this.Request.QueryString["keywords"]);
                    string searchField= PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                    if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(searchField))
                    {
                        this.SqlCondition += " AND";

                        txtKeyWords.Text = keywords;

                        string filed = "";
                        if (!string.IsNullOrEmpty(searchField))
                        {
                            // Maps 1 to [Name], 2 to CardNo and 3 to Operator_Name. Any other
                            // value throws and aborts the page load.
                            if (searchField == Convert.ToString(1))
                            {
                                filed = "[Name]";
                            }else if (searchField == Convert.ToString(2)){
                                filed = "CardNo";
                            }
                            else if (searchField == Convert.ToString(3))
                            {
                                filed = "Operator_Name";
                            }
                            else
                            {
                                throw new Exception("未知的searchField:" + filed);
                            }
                        }
                        this.SqlCondition += " " + filed;
 
                        
                        // A type of 1 gives a contains match, 2 an exact match, and a missing type
                        // a contains match. For example, keyword "ab" with field 2 and no type
                        // yields " AND CardNo LIKE '%ab%'".
                        string searchType = PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                        if (!string.IsNullOrEmpty(searchType))
                        {
                            if (searchType == Convert.ToString(1))
                            {
                                this.SqlCondition += " LIKE '%" + EscapeSqlString(keywords) + "%'";
                            }
                            else if (searchType == Convert.ToString(2))
                            {
                                this.SqlCondition += " ='" + EscapeSqlString(keywords) + "'";
                            }
                        }
                        else
                        {
                           this.SqlCondition += " LIKE '%" + EscapeSqlString(keywords) + "%'";
                        }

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


                    //查询时间段
                    string beginDate = this.Request.QueryString["begindate"];
                    if (!string.IsNullOrEmpty(beginDate))
                    {
                        if (PRINENOR.Utils.DataValidator.IsDateTime(beginDate))
                        {
                            // The value passes only DataValidator.IsDateTime before being placed
                            // in the literal. Invalid dates are silently ignored.
                            this.SqlCondition += " AND Operate_Date>='" + beginDate + "'";
                            txtBeginDate.Text = beginDate;
                            this.IfSearch = true;
                        }
                    }
                    string endDate = this.Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(endDate))
                    {
                        if (PRINENOR.Utils.DataValidator.IsDateTime(endDate))
                        {
                            // The end date is made inclusive by comparing against the start of the
                            // next day. An end date of day D becomes Operate_Date < D+1, so
                            // records with any time on D are kept.
                            DateTime d = DateTime.Parse(endDate);
                            string nextDay = d.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                            this.SqlCondition += " AND Operate_Date<'" + nextDay + "'";
                            txtEndDate.Text = endDate;
                            this.IfSearch = true;
                        }
                    }

                    //时间规则
                    string dateRule = context.GetStringFromQueryString("daterule");
                    // Only restores the dropdown selection. The date rule does not change
                    // SqlCondition.
                    if (!string.IsNullOrEmpty(dateRule))
                    {
                        try
                        {
                            ddlDateRule.ClearSelection();
                            ddlDateRule.Items.FindByValue(dateRule).Selected = true;
                        }
                        catch
                        {
                             
                        }
                     
                    }

                    
                }                

                // Counted once after the condition is complete, so the pager total and the paged
                // data use the same filter.
                this.RdCnt = donate.GetDonateItemDataListCnt(this.SqlCondition);

                decimal d_totalDonateAmount = 0.0M;
                // The total covers every matching row, not just the current page.
                donate.GetTotalDonateAmount(this.SqlCondition, out d_totalDonateAmount);
                this.TotalDonateAmount = d_totalDonateAmount;
            }
        }

        private bool LoadMainData(int currPage)
        {
            try
            {
                // On the SQL2000 configuration RID is cast to int so that the ordering is numeric.
                string sortWhere = PRINENOR.FX.Core.Config.DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) ASC" : "RID ASC";
                DataTable dataList = donate.GetDonateItemDataList(currPage, this.PageSize, this.SqlCondition, sortWhere);
                this.BindDataAndPager(currPage, dataList);

                return true;
            }
            catch (Exception ex)
            {
                // On failure, result carries the message back to the caller of Act, which then
                // skips rendering.
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        protected override void Act(string actName, string customArg, string pageIndex)
        {
            // A "PageTo" action loads the requested page with the stored SqlCondition and returns
            // the repeater's rendered HTML in result.
            if (actName == "PageTo")
            {
                if (!LoadMainData(int.Parse(pageIndex))) return;

                result = new PRINENOR.Utils.Control().RenderControl(this.myRepeater);
            }
            else
            {
                string _item = customArg.Split('$')[1];
                string ids = customArg.Split('$')[0];
                // customArg is split on '$' into ids and an item. Empty ids write an error
                // response and end the request.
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
            // Fetches page 1 with int.MaxValue as the page size, so the whole filtered set is
            // exported, newest RID first.
            string sortWhere = PRINENOR.FX.Core.Config.DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) DESC" : "RID DESC";
            DataTable dataList = donate.GetDonateItemDataList(1, int.MaxValue, this.SqlCondition, sortWhere);

            DataTable dataTable = new DataTable();
            dataTable.TableName = "商品赠送记录";

            List<DataColumn> columnList = new List<DataColumn>();
            columnList.Add(new DataColumn() { ColumnName = "BizNo", Caption = "赠送单号" });
            columnList.Add(new DataColumn() { ColumnName = "Donate_Type", Caption = "赠送类型" });
            columnList.Add(new DataColumn() { ColumnName = "Item_Type", Caption = "类型" });
            columnList.Add(new DataColumn() { ColumnName = "Item_Code", Caption = "代码" });
            columnList.Add(new DataColumn() { ColumnName = "Item_Name", Caption = "品名" });
            columnList.Add(new DataColumn() { ColumnName = "Unit", Caption = "单位" });
            columnList.Add(new DataColumn() { ColumnName = "Price", Caption = "单价" });
            columnList.Add(new DataColumn() { ColumnName = "Quantity", Caption = "数量" });
            columnList.Add(new DataColumn() { ColumnName = "Amount", Caption = "金额" });
            columnList.Add(new DataColumn() { ColumnName = "Operate_Date", Caption = "赠送日期" });
            columnList.Add(new DataColumn() { ColumnName = "CardNo", Caption = "会员卡号" });
            columnList.Add(new DataColumn() { ColumnName = "Name", Caption = "会员姓名" });
            columnList.Add(new DataColumn() { ColumnName = "Remark", Caption = "备注" });
            columnList.Add(new DataColumn() { ColumnName = "Donate_BizNo", Caption = "业务单号" });
            columnList.Add(new DataColumn() { ColumnName = "Operator_Name", Caption = "操作员" });
            columnList.Add(new DataColumn() { ColumnName = "Shop_Name", Caption = "门店" });

            foreach (DataColumn column in columnList)
            {
                // Only the name and caption matter here. The DataType is that of a fresh
                // DataColumn, which is string.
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
                    exportRow[col.ColumnName] = row[col.ColumnName];

                    // Numeric codes are replaced with display text through the converters, after
                    // the raw copy on the line above.
                    if (col.ColumnName == "Donate_Type")
                    {
                        exportRow[col.ColumnName] = PRINENOR.Modules.ObneVel.Core.Enums.ChargeItemDonateTypeConverter.Convert_Value_ToText(row[col.ColumnName].ToString());
                    }
                    else if (col.ColumnName == "Item_Type")
                    {
                        exportRow[col.ColumnName] = PRINENOR.Modules.ObneVel.Core.Enums.ChargeItemTypeConverter.Convert_Value_ToText(row[col.ColumnName].ToString());
                    }
                }
                dataTable.Rows.Add(exportRow);
            }

            List<DataTable> tables = new List<DataTable>();
            tables.Add(dataTable);

            // The table name doubles as the export title.
            PRINENOR.Utils.ExcelHelper.ExportToExcel_AspNet(dataTable.TableName, tables, "");
        }

        public void btnSearch_Click(object sender, EventArgs e)
        {
            string mShopCode = txtShop_hiddenValue.Value;

            string donateType = ddlDonateType.SelectedValue;

            // The tooltip text may sit in the box as a placeholder, so it counts as no keyword.
            string keywords = txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : txtKeyWords.Text.Trim();
            string searchField = ddlSearchField.SelectedValue;
            string searchType = "1";

            string dateRule = ddlDateRule.SelectedValue;
            string begindate = txtBeginDate.Text.Trim();
            string enddate = txtEndDate.Text.Trim();

            // Only the keyword is URL-encoded. The issearch=1 flag makes the reloaded page take
            // the query-string branch of Page_Load.
            string url = @"shopCode=" + mShopCode + "&donatetype="+donateType+"&keywords=" + Server.UrlEncode(keywords)  +"&searchfield=" + searchField + "&seachtype=" + searchType
                + "&begindate=" + begindate + "&enddate=" + enddate + "&daterule=" + dateRule + "&issearch=1";
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                url += "&pagesize=" + Request.QueryString["pagesize"];
            }
            // Passing true ends the current request immediately after the redirect.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + url, true);
        }

        protected void ddlDonateType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing the donate type runs a search right away with all current form values.
            btnSearch_Click(sender, e);

        }

        #region（1）加载赠送类型
        public void LoadDonateTypeItems()
        {
            // The empty-value first item stands for "all types".
            this.ddlDonateType.Items.Add(new ListItem("赠送类型", ""));

            Array donateTypes = Enum.GetValues(typeof(PRINENOR.Modules.ObneVel.Core.Enums.GiftDonateType));
            ListItem li;
            // Each enum value is taken as int, and its numeric text becomes the item value that
            // the query string and SQL filter use.
            foreach (int donateType in donateTypes)
            {
                li = new ListItem(PRINENOR.Modules.ObneVel.Core.Enums.GiftDonateTypeConverter.Convert_Value_ToText(donateType.ToString()), donateType.ToString());
                this.ddlDonateType.Items.Add(li);
            }
        }

        #endregion（1）

        private static string EscapeSqlString(string value)
        {
            // Doubles single quotes so the value stays inside a SQL string literal. For example,
            // O'Neil becomes O''Neil, and null is returned unchanged.
            return value == null ? null : value.Replace("'", "''");
        }

        protected override Repeater RpMainData
        {
            // Hands the base pager the repeater it binds and renders.
            get { return this.myRepeater; }
        }
    }
}
