/*
 * Lists stock-in bill item rows for the current shop, with search, paging, totals and Excel
 * export. Search criteria travel only in the query string: the search button redirects with them,
 * and each non-postback load rebuilds SqlCondition from them or, without issearch, limits the list
 * to rows checked from today on. That one condition feeds the row count, the amount and quantity
 * totals kept in ViewState, the paged repeater data and the full export. Paging arrives through
 * the overridden Act as "PageTo" and is answered with the rendered repeater markup.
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
using PRINENOR.Utils;
using PRINENOR.FX.Core.Config;
using PRINENOR.Controls;

using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Modules.ObneVel.Core.Business.Sale;
using PRINENOR.Modules.ObneVel.Core.Business.Goods;
using PRINENOR.Modules.ObneVel.WebBase;

namespace PRINENOR.Modules.ObneVel.goods
{
    public class chargeitem_in_editlist : PRINENOR.Modules.ObneVel.WebBase.BasePage_EditList_Pager_NoFresh
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected System.Web.UI.WebControls.LinkButton lbnExportToExcel;
        protected System.Web.UI.UpdatePanel UpdatePanel1;
        protected System.Web.UI.WebControls.DropDownList ddlInClass;
        protected System.Web.UI.WebControls.DropDownList ddlSearchField;
        protected System.Web.UI.WebControls.TextBox txtKeyWords;
        protected System.Web.UI.WebControls.DropDownList ddlDateRule;
        protected PRINENOR.Controls.TextBox txtBeginDate;
        protected PRINENOR.Controls.TextBox txtEndDate;
        protected System.Web.UI.WebControls.Button btnSearch;
        protected System.Web.UI.WebControls.Repeater myRepeater;
        protected System.Web.UI.WebControls.HiddenField hfCurrPage;

        #region 变量

        /// <summary>
        /// One InBill instance serves the count, totals, paging and export queries of a request.
        /// </summary>
        PRINENOR.Modules.ObneVel.Core.Business.Goods.InBill inBill = new PRINENOR.Modules.ObneVel.Core.Business.Goods.InBill();

        #endregion

        #region 属性

        /// <summary>
        /// Gives the base pager the repeater it binds pages into.
        /// </summary>
        protected override System.Web.UI.WebControls.Repeater RpMainData { get { return myRepeater; } }
        /// <summary>
        /// 合计金额
        /// </summary>
        protected decimal TotalAmount
        {
            // Kept in ViewState so the figure survives postbacks; before it is set,
            // Convert.ToDecimal(null) yields 0.
            get { return Convert.ToDecimal(this.ViewState["TotalAmount"]); }
            set { this.ViewState["TotalAmount"] = value; }
        }
        /// <summary>
        /// 合计数量
        /// </summary>
        protected decimal TotalQuantity
        {
            get { return Convert.ToDecimal(this.ViewState["TotalQuantity"]); }
            set { this.ViewState["TotalQuantity"] = value; }
        }

        #endregion

        #region 页面事件

        private void Page_Load(object sender, System.EventArgs e)
        {

            if (!Page.IsPostBack)
            {
                // Classes are bound before the query string is read, so the selection from
                // classcode can be restored below.
                LoadChargeInClass();

                SaveCurrentPageIndex(hfCurrPage);

                IfSearch = false;

                // Every condition starts by limiting rows to the current shop; later clauses are
                // appended with AND.
                SqlCondition = "Shop_Code='" + ShopCode + "'";               

                // Without issearch the page shows rows checked from today onward, with the date
                // written as yyyy-MM-dd in the invariant culture for the SQL literal.
                if (Request.QueryString["issearch"] == null)//搜索当天的数据
                {
                    this.txtBeginDate.Text = DateTime.Now.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);

                    SqlCondition += " AND Check_Date>='" + this.txtBeginDate.Text + "'";
                    IfSearch = true;
                }
                else
                {
                    #region 关键字查询

                    // Both values go through FiltrateSqlInjectionCharacters before they are
                    // concatenated into SqlCondition, and the keyword clause is added only when
                    // both are non-empty.
                    string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                    string searchFieldValue = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                    if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(searchFieldValue))
                    {
                        SqlCondition += " AND";
                        txtKeyWords.Text = keywords;

                        

                        string searchField = "";
                        if (!string.IsNullOrEmpty(searchFieldValue))
                        {
                            // Field codes 1 to 5 map to Item_Code, Item_Name, Bill_No,
                            // Checker_Name and Supplier_Name; any other value throws and the page
                            // load fails.
                            if (searchFieldValue == "1")
                                searchField = "Item_Code";
                            else if (searchFieldValue == "2")
                                searchField = "Item_Name";
                            else if (searchFieldValue == "3")
                                searchField = "Bill_No";
                            else if (searchFieldValue == "4")
                                searchField = "Checker_Name";
                            else if (searchFieldValue == "5")
                                searchField = "Supplier_Name";
                            else
                                throw new Exception("未知的searchField:" + searchField);
                        }

                        SqlCondition += " " + searchField;
                        // filterMethod is set to "1" here, so the keyword is matched with LIKE
                        // '%keyword%'.
                        string filterMethod = "1";
                        if (!string.IsNullOrEmpty(filterMethod))
                        {
                            if (filterMethod == "1")
                                SqlCondition += " LIKE '%" + keywords + "%'";
                            else if (filterMethod == "2")
                                SqlCondition += " ='" + keywords + "'";
                        }
                        else
                        {
                            SqlCondition += " LIKE '%" + keywords + "%'";
                        }
                        // Restoring the dropdown selection is best effort: FindByValue returns
                        // null for an unknown value, and the resulting exception is swallowed.
                        try
                        {
                            this.ddlSearchField.ClearSelection();
                            this.ddlSearchField.Items.FindByValue(searchFieldValue).Selected = true;
                        }
                        catch
                        {
                        }
                        
                        IfSearch = true;
                    }

                    #endregion

                    #region 入库类型

                    // An empty classcode, as sent by the prompt item, adds no class filter.
                    string inClassCode = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("classcode"));
                    if (!string.IsNullOrEmpty(inClassCode))
                    {
                        SqlCondition += " AND IN_Class_Code='" + inClassCode + "'";
                        IfSearch = true;

                        try
                        {
                            this.ddlInClass.ClearSelection();
                            this.ddlInClass.Items.FindByValue(inClassCode).Selected = true;
                        }
                        catch
                        {
                        }
                    }
                    #endregion

                    #region 入库日期
                    string beginDate = Request.QueryString["begindate"];
                    // Dates are applied only when DataValidator accepts them; other values are
                    // dropped without a message.
                    if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                    {
                        SqlCondition += " AND Check_Date>='" + beginDate + "'";
                        this.txtBeginDate.Text = beginDate;
                        IfSearch = true;
                    }
                    string endDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                    {
                        // The end bound is the start of the next day and is exclusive, so rows
                        // checked at any time on the end date are included: an end date D becomes
                        // Check_Date < D+1.
                        DateTime dt = DateTime.Parse(endDate);
                        string endDateEx = dt.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        SqlCondition += " AND Check_Date<'" + endDateEx + "'";
                        this.txtEndDate.Text = endDate;
                        IfSearch = true;
                    }
                    // daterule only restores the dropdown and adds nothing to SqlCondition.
                    string dateRule = context.GetStringFromQueryString("daterule");
                    if (!string.IsNullOrEmpty(dateRule))
                    {
                        try
                        {
                            this.ddlDateRule.ClearSelection();
                            this.ddlDateRule.Items.FindByValue(dateRule).Selected = true;
                        }
                        catch
                        {
                        }
                    }
                    #endregion

                }

               


                // The count and totals are computed once, on first load, over the whole condition
                // rather than one page.
                RdCnt = inBill.GetBillItemDataListCnt(SqlCondition);


                decimal totalAmount = 0;
                int totalQuantity = 0;
                // Quantity comes back as an int and is widened into the decimal TotalQuantity.
                inBill.GetBillItemTotalAmount(SqlCondition, out totalAmount, out totalQuantity);
                this.TotalAmount = totalAmount;
                this.TotalQuantity = totalQuantity;
          
            }

        }
       

        #endregion


        #region 方法函数

        #region 数据源绑定方法

        private bool LoadMainData(int currPage)
        {
            try
            {
                // Rows are sorted by RID; on SQL Server 2000 the order expression casts RID to
                // int, while other versions sort on RID directly.
                string order = (DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) ASC" : "RID ASC");
                DataTable dt = inBill.GetBillItemDataList(currPage, PageSize, SqlCondition, order);
                // BindDataAndPager binds the table and pager for currPage; an exception stores its
                // message in result and returns false, so Act returns without rendering.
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

        /// <summary>
        /// 执行动作
        /// </summary>
        /// <param name="actName">动作名称</param>
        /// <param name="customArg">自定义参数</param>
        /// <param name="pageIndex">页码</param>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            // PageTo loads the requested page and puts the repeater's rendered HTML into result;
            // pageIndex must be an integer string or int.Parse throws.
            if (actName == "PageTo")
            {
                if (!LoadMainData(int.Parse(pageIndex))) return;
                result = new PRINENOR.Utils.Control().RenderControl(myRepeater);
                return;
            }
            #region 检查参数
            // Other actions expect customArg as "ids$actions"; without a '$', index 1 throws
            // IndexOutOfRangeException, and empty ids end the response with an ERROR| message.
            string checkActions = customArg.Split('$')[1];
            string ids = customArg.Split('$')[0];
            if (ids.Length == 0)
            {
                Response.Write("ERROR|" + "参数[ids]的长度为0!");
                Response.End();
            }
            string[] arrIds = ids.Split(',');

            #endregion
            
        }

        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            string order = (DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) ASC" : "RID ASC");
            // Page 1 with int.MaxValue as the page size fetches every row that matches the current
            // SqlCondition.
            DataTable dataList = inBill.GetBillItemDataList(1, int.MaxValue, SqlCondition,order);

            #region 组织Excel

            DataTable excelTable = new DataTable();
            excelTable.TableName = "商品入库记录";
            //◆组织Excel列
            DataColumn dc;
            // The template list fixes the export's column names and captions; each copy takes
            // DataType from its template, which stays string because none is set.
            foreach (DataColumn _dc in new System.Collections.Generic.List<DataColumn>
            {
                new DataColumn{ColumnName="Bill_No",Caption="入库单号"},
                new DataColumn{ColumnName="In_Class_Name",Caption="入库类型"},
                new DataColumn{ColumnName="Item_Code",Caption="商品代码"},
                new DataColumn{ColumnName="Item_Name",Caption="商品名称"},
                new DataColumn{ColumnName="Unit",Caption="单位"},
                new DataColumn{ColumnName="Price",Caption="入库单价"},
                new DataColumn{ColumnName="Quantity",Caption="入库数量"},
                new DataColumn{ColumnName="Amount",Caption="入库金额"},
                new DataColumn{ColumnName="Check_Date",Caption="入库日期"},
                new DataColumn{ColumnName="Remark",Caption="备注"},
                new DataColumn{ColumnName="Checker_Name",Caption="操作员"},
                new DataColumn{ColumnName="Shop_Name",Caption="门店"}

            })
            {
                dc = new DataColumn();
                dc.ColumnName = _dc.ColumnName;
                dc.DataType = _dc.DataType;
                dc.Caption = _dc.Caption;
                excelTable.Columns.Add(dc);
            }
            //◆组织Excel行
            DataRow drExcel;
            foreach (DataRow dr in dataList.Rows)
            {
                drExcel = excelTable.NewRow();
                // Each export column is copied by name, so the source table must contain every
                // listed column or the indexer throws.
                foreach (DataColumn _dc in excelTable.Columns)
                {
                    drExcel[_dc.ColumnName] = dr[_dc.ColumnName];
                }
                excelTable.Rows.Add(drExcel);
            }

            List<DataTable> dts = new List<DataTable>();
            dts.Add(excelTable);

            #endregion

            // The one-table list is handed to ExcelHelper under the table name.
            ExcelHelper.ExportToExcel_AspNet(excelTable.TableName, dts, "");
        }

        #region 点击查询按钮事件

        public void btnSearch_Click(object sender, EventArgs e)
        {
            // Keyword text equal to the tooltip placeholder is treated as empty.
            string str_keyWords = this.txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : this.txtKeyWords.Text.Trim();
            string str_searchField =ddlSearchField.SelectedValue;
            string str_dateRule = this.ddlDateRule.SelectedValue;
            string inClassCode = this.ddlInClass.SelectedValue;
            string beginDate = this.txtBeginDate.Text.Trim();
            string endDate = this.txtEndDate.Text.Trim();

            // Only the keyword is URL-encoded; the other values are appended as they are, and
            // issearch=1 makes Page_Load read the criteria instead of defaulting to today.
            string urlQuery = "keywords=" + Server.UrlEncode(str_keyWords) + "&searchfield=" + str_searchField + "&classcode=" + inClassCode + "&begindate=" + beginDate + "&enddate=" + endDate + "&daterule=" + str_dateRule + "&issearch=1";
            // A pagesize value already on the URL is carried over.
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
                urlQuery += "&pagesize=" + Request.QueryString["pagesize"];

            // The redirect ends this postback; the new GET rebuilds the condition, count and
            // totals from the query string.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + urlQuery, true);
        }

        protected void ddlInClass_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing the class runs a search with all current criteria.
            btnSearch_Click(sender, e);
        }

        public void LoadChargeInClass()
        {
            // Classes are loaded with an empty filter and sorted by Class_Code.
            DataTable dt = new PRINENOR.Modules.ObneVel.Core.Business.Goods.InClass().GetDataList("", "Class_Code ASC");
            this.ddlInClass.DataSource = dt;
            this.ddlInClass.DataTextField = "Class_Name";
            this.ddlInClass.DataValueField = "Class_Code";
            this.ddlInClass.DataBind();
            // The prompt item has an empty value, so selecting it searches with no class filter.
            this.ddlInClass.Items.Insert(0, new ListItem("入库类型", ""));
        }
        #endregion

        #endregion
    }
}
