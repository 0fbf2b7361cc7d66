/*
 * Lists gift donation records for a shop as a paged grid and can export them to Excel. On a first
 * request, Page_Load builds a SQL WHERE fragment in SqlCondition, fills the filter controls to
 * match and stores the total count in RdCnt. The fragment comes either from a default (the current
 * shop, from today on) or from the issearch query string. Later "PageTo" actions reach Act, which
 * loads one page with that same SqlCondition and returns the rendered repeater markup in result.
 * The search button and the type drop-down never filter in place: they rebuild the query string
 * and redirect, so every filter change goes through Page_Load again.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Collections.Generic;
using PRINENOR.FX.Core;
using PRINENOR.FX.Core.Config;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.ObneVel.Core;
using PRINENOR.Modules.ObneVel.Core.Business;
using PRINENOR.Modules.ObneVel.Core.Business.Basic;
using PRINENOR.Modules.ObneVel.Core.Business.Gift;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Utils;

namespace PRINENOR.Modules.ObneVel.query
{
    public class gift_donate_list : Modules.ObneVel.WebBase.BasePage_EditList_Pager_NoFresh
    {
        protected HtmlForm Form1;
        protected ScriptManager ScriptManager1;
        protected LinkButton lbnExportToExcel;
        protected PRINENOR.Controls.TextBox txtShop;
        protected HiddenField txtShop_hiddenValue;
        protected Button btnViewAllShop;
        protected UpdatePanel UpdatePanel1;
        protected DropDownList ddlDonateType;
        protected DropDownList ddlSearchField;
        protected TextBox txtKeyWords;
        protected DropDownList ddlDateRule;
        protected PRINENOR.Controls.TextBox txtBeginDate;
        protected PRINENOR.Controls.TextBox txtEndDate;
        protected Button btnSearch;
        protected Repeater myRepeater;
        protected HiddenField hfCurrPage;
        protected PRINENOR.Controls.SmartDropDownList SmartDropDownList1;

        /// <summary>
        /// One data-access object serves the count in Page_Load, the paged load and the export, and
        /// all of them pass it the same SqlCondition.
        /// </summary>
        private GiftDonate giftDonate = new GiftDonate();
        private void Page_Load(object sender, System.EventArgs e)
        {
            // Filters are read only on a non-postback request, and a new search reaches this
            // branch as a fresh GET because btnSearch_Click redirects.
            if (!this.Page.IsPostBack)
            {
                // When SoftType is "1" the shop is fixed to the session shop: the picker is
                // disabled here and the shopCode in the query string is ignored below.
                if (PRINENOR.FX.Core.SystemInfo.SoftInfo.SoftType == "1")
                {
                    this.txtShop.Enabled = false;
                    this.btnViewAllShop.Enabled = false;
                }

                // Type items must exist before the issearch branch tries to select the requested
                // donatetype in this list.
                LoadDonateTypeItems();
                SaveCurrentPageIndex(this.hfCurrPage);
                this.IfSearch = false;
                // "1>0" is an always-true seed, so every filter below can be appended as " AND
                // ...". For example, a request for shop S01 alone yields "1>0 AND
                // Shop_Code='S01'".
                this.SqlCondition = "1>0";
                //如果没有issearch要求，表示是初始化页面，按默认条件搜索。
                //如果有issearch要求，表示是查询或刷新，按指定查询条件
                if (Request.QueryString["issearch"] == null)
                {
                    //默认门店:
                    this.txtShop.Text = ShopName;
                    this.txtShop_hiddenValue.Value = ShopCode;
                    //默认日期为今天-
                    txtBeginDate.Text = System.DateTime.Now.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    // Default view: the current shop and records from the start of today onward,
                    // with no upper date bound.
                    SqlCondition += " AND Shop_Code='" + txtShop_hiddenValue.Value + "'  AND Operate_Date>='" + txtBeginDate.Text + "'";
                    this.IfSearch = true;
                }
                else //带查询条件
                {
                    #region 查询条件确认
                    // Under SoftType "1" the session shop wins; otherwise the shop code comes from
                    // the query string after FiltrateSqlInjectionCharacters.
                    string shopCode = PRINENOR.FX.Core.SystemInfo.SoftInfo.SoftType == "1" ? this.ShopCode : SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["shopCode"]);
                    if (!string.IsNullOrEmpty(shopCode))
                    {
                        this.SqlCondition += " AND Shop_Code='" + shopCode + "'";
                        this.IfSearch = true;
                        // The lookup only fills the shop box, and the filter is already appended,
                        // so any exception from the lookup is swallowed and the box keeps its
                        // previous text.
                        try
                        {
                            ShopDict sd = new ShopDict();
                            string shopName = sd.GetEntity(shopCode).Shop_Name;
                            if (!string.IsNullOrEmpty(shopName))
                            {
                                this.txtShop.Text = shopName;
                                this.txtShop_hiddenValue.Value = shopCode;
                            }
                        }
                        catch { }
                    }

                    //赠送类型
                    int donatetype = context.GetIntFromQueryString("donatetype");
                    // -1 is treated as no type filter; any other value is compared as a quoted
                    // string against Donate_Type.
                    if (donatetype != -1)
                    {
                        this.SqlCondition += " AND Donate_Type='" + donatetype + "'";
                        this.IfSearch = true;
                        // FindByValue returns null for a value not in the list, so setting
                        // Selected throws; the catch leaves the list cleared while the filter
                        // still applies.
                        try
                        {
                            ddlDonateType.ClearSelection();
                            ddlDonateType.Items.FindByValue(donatetype.ToString()).Selected = true;
                        }
                        catch { }
                    }

                    //关键字和搜索域
                    string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                    string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                    // A keyword filter needs both keywords and a field, and appends " AND <column>
                    // <operator>". For example, searchfield=2 with keywords 8800 gives " AND
                    // CardNo LIKE '%8800%'".
                    if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(searchField))
                    {
                        this.SqlCondition += " AND";

                        this.txtKeyWords.Text = keywords;

                        //添加搜索域条件
                        string searchFieldCondition = "";
                        // Field codes 1 to 4 map to Name, CardNo, Operator_Name and BizNo; any
                        // other code throws and the page load fails.
                        if (!string.IsNullOrEmpty(searchField))
                        {
                            //查询条件
                            if (searchField == "1") //搜索域:会员姓名
                            { searchFieldCondition = "[Name]"; }
                            else if (searchField == "2")//搜索域:会员卡号
                            { searchFieldCondition = "CardNo"; }
                            else if (searchField == "3")//搜索域:操作员名称
                            { searchFieldCondition = "Operator_Name"; }
                            else if (searchField == "4")//搜索域:单据号码
                            { searchFieldCondition = "BizNo"; }
                            else
                            { throw new Exception("未知的searchField:" + searchFieldCondition); };
                        }
                        this.SqlCondition += " " + searchFieldCondition;

                        //查询类型
                        string seachType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                        // Search type "2" gives an exact match, and "1" or no value gives a
                        // contains match.
                        if (!string.IsNullOrEmpty(seachType))
                        {
                            if (seachType == "1")
                            { SqlCondition += " LIKE '%" + keywords + "%'"; }
                            else if (seachType == "2")
                            { SqlCondition += " ='" + keywords + "'"; }
                        }
                        else
                        {
                            SqlCondition += " LIKE '%" + keywords + "%'";
                        }

                        try
                        {
                            ddlSearchField.ClearSelection();
                            ddlSearchField.Items.FindByValue(searchField).Selected = true;
                        }
                        catch { }
                        this.IfSearch = true;
                    }

                    //赠送日期
                    string begindate = Request.QueryString["begindate"];
                    if (!string.IsNullOrEmpty(begindate))
                    {
                        // A date that fails DataValidator.IsDateTime is dropped silently, so no
                        // bound is applied and the box stays empty.
                        if (DataValidator.IsDateTime(begindate))
                        {
                            SqlCondition += " AND Operate_Date>='" + begindate + "'";

                            this.txtBeginDate.Text = begindate;
                            this.IfSearch = true;
                        }
                    }
                    //赠送日期
                    string enddate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(enddate))
                    {
                        if (DataValidator.IsDateTime(enddate))
                        {
                            // The end date is made inclusive by comparing against the following
                            // day: end day D becomes Operate_Date < D+1, formatted yyyy-MM-dd,
                            // which keeps records timed at any hour of D.
                            System.DateTime endDay = DateTime.Parse(enddate);
                            string dayAfterEndText = endDay.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                            SqlCondition += " AND Operate_Date<'" + dayAfterEndText + "'";

                            this.txtEndDate.Text = enddate;
                            this.IfSearch = true;
                        }
                    }

                    //会员信息范围
                    string daterule = context.GetStringFromQueryString("daterule");
                    // daterule only restores the drop-down selection; it adds nothing to
                    // SqlCondition.
                    if (!string.IsNullOrEmpty(daterule))
                    {
                        try
                        {
                            ddlDateRule.ClearSelection();
                            ddlDateRule.Items.FindByValue(daterule).Selected = true;

                        }
                        catch { }
                    }
                }

                #endregion
                // RdCnt holds the total number of matching rows, while the rows themselves are
                // fetched one page at a time in LoadMainData.
                this.RdCnt = giftDonate.GetDonateItemDataListCnt(SqlCondition);
            }
        }
        #region LoadMainData
        /// <summary>
        /// Returns false with the error text in result, so Act can stop without rendering. Rows are
        /// ordered by RID, and on SQL2000 RID is cast to int so the order is numeric.
        /// </summary>
        private bool LoadMainData(int currPage)
        {
            try
            {
                string orderBy;
                if (DBConfig.DBVersion == DBVersion.SQL2000)
                { orderBy = "cast(RID as int) ASC"; }
                else
                { orderBy = "RID ASC"; }
                DataTable dt = giftDonate.GetDonateItemDataList(currPage, PageSize, SqlCondition, orderBy);
                this.BindDataAndPager(currPage, dt);
            }
            catch (Exception ex)
            {
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
            return true;
        }
        #endregion
        #region responseActionToClient
        /// <summary>
        /// "PageTo" loads the requested page and returns the repeater's rendered HTML in result; a
        /// pageIndex that is not a number makes int.Parse throw. Other actions expect customArg as
        /// "ids$tablename", and empty ids write an ERROR line and end the response.
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo") //页码跳转
            {
                //加载主表数据
                if (!LoadMainData(int.Parse(pageIndex)))
                {
                    return;
                }
                this.result = new PRINENOR.Utils.Control().RenderControl(this.myRepeater);

                return;
            }

            // customArg without a '$' has no second element, so the index [1] throws.
            string ids = customArg.Split('$')[0];
            string tablename = customArg.Split('$')[1];

            if (ids.Length == 0)
            { Response.Write("ERROR|参数[ids]的长度为0!"); Response.End(); }

        }
        #endregion

        #region 导出excel
        /// <summary>
        /// Fetches every matching row as a single page of size int.MaxValue, using the grid's
        /// condition and order. It copies 15 chosen columns, captioned in Chinese, into a new table
        /// and passes that table to ExcelHelper.
        /// </summary>
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            string orderBy;
            if (DBConfig.DBVersion == DBVersion.SQL2000)
            { orderBy = "cast(RID as int) ASC"; }
            else
            { orderBy = "RID ASC"; }
            var dt = giftDonate.GetDonateItemDataList(1, int.MaxValue, SqlCondition, orderBy);
            var exportDt = new DataTable();
            exportDt.TableName = "礼品赠送记录";

            var dcs = new List<DataColumn>{
                new DataColumn{
                    ColumnName="BizNo",
                    Caption="赠送单号"
                },
                new DataColumn{
                    ColumnName="Donate_Type",
                    Caption="赠送类型"
                },
                new DataColumn{
                    ColumnName="Item_Code",
                    Caption="代码"
                },
                new DataColumn{
                    ColumnName="Item_Name",
                    Caption="品名"
                },
                new DataColumn{
                    ColumnName="Unit",
                    Caption="单位"
                },
                new DataColumn{
                    ColumnName="Price",
                    Caption="单价"
                },
                new DataColumn{
                    ColumnName="Quantity",
                    Caption="数量"
                },
                new DataColumn{
                    ColumnName="Amount",
                    Caption="金额"
                }, new DataColumn{
                    ColumnName="Operate_Date",
                    Caption="赠送日期"
                },new DataColumn{
                    ColumnName="CardNo",
                    Caption="会员卡号"
                },new DataColumn{
                    ColumnName="Name",
                    Caption="会员姓名"
                },new DataColumn{
                    ColumnName="Remark",
                    Caption="备注"
                },new DataColumn{
                    ColumnName="Donate_BizNo",
                    Caption="业务单号"
                },
                new DataColumn{
                    ColumnName="Operator_Name",
                    Caption="操作员"
                },
                new DataColumn{
                    ColumnName="Shop_Name",
                    Caption="门店"
                }
            };

            foreach (var dc in dcs)
            {
                // The template columns never set DataType, so each copy has the DataColumn default
                // of string, and every exported value is stored as text.
                var newDc = new DataColumn();
                newDc.ColumnName = dc.ColumnName;
                newDc.DataType = dc.DataType;
                newDc.Caption = dc.Caption;

                exportDt.Columns.Add(newDc);
            }

            foreach (DataRow dr in dt.Rows)
            {
                var newDr = exportDt.NewRow();

                foreach (DataColumn dc in exportDt.Columns)
                {
                    // Every export column name must exist in the fetched table, otherwise the
                    // indexer throws and the export fails.
                    newDr[dc.ColumnName] = dr[dc.ColumnName];

                    if (dc.ColumnName == "Donate_Type")
                    {
                        // The stored Donate_Type value is replaced by its display text from
                        // GiftDonateTypeConverter.
                        newDr[dc.ColumnName] = PRINENOR.Modules.ObneVel.Core.Enums.GiftDonateTypeConverter.Convert_Value_ToText(dr[dc.ColumnName].ToString());
                    }
                }

                exportDt.Rows.Add(newDr);
            }


            List<DataTable> dts = new List<DataTable>();
            dts.Add(exportDt);
            PRINENOR.Utils.ExcelHelper.ExportToExcel_AspNet(exportDt.TableName, dts, "");
        }
        #endregion

        #region 组装查询条件
        /// <summary>
        /// Runs no query itself. It encodes the current filters in the query string with issearch=1
        /// and redirects to this page, so Page_Load applies them, and it carries pagesize over when
        /// present. A keyword box equal to keywords_ToolTip counts as empty, and only keywords are
        /// URL-encoded.
        /// </summary>
        public void btnSearch_Click(object sender, System.EventArgs e)
        {
            string donatetype = ddlDonateType.SelectedValue;

            string keywords = this.txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : this.txtKeyWords.Text.Trim();
            string searchfield = ddlSearchField.SelectedValue;
            // Always the contains search type.
            string seachtype = "1";
            string daterule = ddlDateRule.SelectedValue;
            string strBeginDate = this.txtBeginDate.Text.Trim();
            string strEndDate = this.txtEndDate.Text.Trim();

            string queryString = "shopCode=" + this.txtShop_hiddenValue.Value + "&donatetype=" + donatetype + "&keywords=" + Server.UrlEncode(keywords) + "&searchfield=" + searchfield + "&seachtype=" + seachtype + "&begindate=" + strBeginDate + "&enddate=" + strEndDate + "&daterule=" + daterule + "&issearch=1";
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                queryString = queryString + "&pagesize=" + Request.QueryString["pagesize"];
            }
            // Passing true ends the response, so nothing after the redirect runs.
            this.Response.Redirect(this.Request.CurrentExecutionFilePath + "?" + queryString, true);
        }
        #endregion

        protected void ddlDonateType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing the donation type starts a new search at once through the same redirect.
            btnSearch_Click(sender, e);
        }

        protected void ddlOperateType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Shares the redirect path of the search button.
            btnSearch_Click(sender, e);
        }

        /// <summary>
        /// The first item, with value "", stands for all types. Each GiftDonateType member then
        /// adds its int value and converter text; the loop casts each member to int, which requires
        /// an int-based enum. Items are appended, so a second call would add duplicates.
        /// </summary>
        public void LoadDonateTypeItems()
        {
            this.ddlDonateType.Items.Add(new ListItem("赠送类型", ""));
            var values = Enum.GetValues(typeof(GiftDonateType));
            foreach (int value in values)
            {
                ListItem item = new ListItem(GiftDonateTypeConverter.Convert_Value_ToText(value.ToString()), value.ToString());
                ddlDonateType.Items.Add(item);
            }
        }

        /// <summary>
        /// Gives the paging base class the repeater that holds the rows.
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return this.myRepeater; }
        }
    }
}
