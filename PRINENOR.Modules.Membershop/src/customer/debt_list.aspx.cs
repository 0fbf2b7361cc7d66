/*
 * Lists a shop's customer debts with paging, keyword and date search, and Excel export. On first
 * load, Page_Load turns query-string values into the SqlCondition filter, sets the controls to
 * match, and stores the row count and total debt amount. The search button and the repaid dropdown
 * rebuild that query string and redirect back, so every filter change is a fresh first load.
 * Paging requests arrive through Act, which loads one page with the stored condition and order and
 * renders the repeater. The export handler reuses the same condition without paging.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.Controls;
using PRINENOR.FX.Core;
using PRINENOR.FX.Core.Config;
using PRINENOR.FX.WebBase;
using PRINENOR.Utils;
using PRINENOR.BizComponents.CommonEntities;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.BizComponents.Member.Entities;
using PRINENOR.BizComponents.Member.Entities.Enums;
using PRINENOR.Modules.Membershop.Core.Business;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Modules.Membershop.Core.Business.Consume;
using PRINENOR.Modules.Membershop.Core.Business.Customer;
using PRINENOR.Modules.Membershop.Core.Models;
using PRINENOR.Modules.Membershop.Core.Models.Basic;
using PRINENOR.Modules.Membershop.Core.Models.Customer;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Enums;

namespace PRINENOR.Modules.Membershop.customer
{
    public partial class debt_list : BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// One business object serves the count, total, paging and export queries.
        /// </summary>
        CustomerDebt debt = new CustomerDebt();

        #region 属性
        /// <summary>
        /// 消费总金额
        /// </summary>
        protected decimal TotalConsumeAmount
        {
            // Kept in ViewState so the total from first load survives postbacks; Convert.ToDecimal
            // gives 0 while nothing is stored.
            get { return Convert.ToDecimal(ViewState["TotalConsumeAmount"]); }
            set { ViewState["TotalConsumeAmount"] = value; }
        }
        #endregion

        #region 页面初始化
        private void Page_Load(object sender, System.EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                // The repaid options must exist before the filter code below tries to select one
                // of them.
                LoadIsRepaiedItems();

                SaveCurrentPageIndex(hfCurrPage);

                IfSearch = false;
                // Every filter starts with the shop restriction, and each later clause begins with
                // " AND"; newest RID first is the default order.
                SqlCondition = "Shop_Code='" + ShopCode + "'";
                OrderBy = "RID DESC";

                #region 设置查询条件
                // Without issearch, the default view shows unrepaid debts with Consume_Date on or
                // after the date one year before today.
                if (Request.QueryString["issearch"] == null)
                {
                    string isRepaied = CustomerDebtIsRepaied.No.ToString("d");
                    txtBeginDate.Text = DateTime.Now.AddYears(-1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    SqlCondition += " AND Consume_Date>='" + txtBeginDate.Text + "' AND Is_Repaied='" + isRepaied + "'";
                    IfSearch = true;

                    try
                    {
                        ddlIsRepaied.ClearSelection();
                        // FindByValue returns null when no option matches, so the empty catch
                        // stops a missing option from failing the page.
                        ddlIsRepaied.Items.FindByValue(isRepaied).Selected = true;
                    }
                    catch { }
                }
                else
                {
                    string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                    string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                    // Keyword search applies only when both the keyword and the field are given.
                    // Field 1, 2 or 3 picks Customer_Name, MobileNo or Consume_BizNo, and any
                    // other value throws.
                    if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(searchField))
                    {
                        SqlCondition += " AND";

                        txtKeyWords.Text = keywords;
                        string fieldName = "";
                        if (!string.IsNullOrEmpty(searchField))
                        {
                            if (searchField == "1")
                            {
                                fieldName = "Customer_Name";
                            }
                            else if (searchField == "2")
                            {
                                fieldName = "MobileNo";
                            }
                            else if (searchField == "3")
                            {
                                fieldName = "Consume_BizNo";
                            }
                            else
                            {
                                throw new Exception("未知的searchField:" + fieldName);
                            }
                        }
                        SqlCondition += " " + fieldName;

                        // Single quotes in the keyword are doubled. searchtype 2 means an exact
                        // match, and 1 or an absent value means a contains match.
                        string keywordsLiteral = keywords.Replace("'", "''");
                        string searchType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                        if (!string.IsNullOrEmpty(searchType))
                        {
                            if (searchType == "1")//包含
                            {
                                SqlCondition += " LIKE '%" + keywordsLiteral + "%'";
                            }
                            else if (searchType == "2")//等于
                            {
                                SqlCondition += " ='" + keywordsLiteral + "'";
                            }
                        }
                        else
                        {
                            SqlCondition += " LIKE '%" + keywordsLiteral + "%'";
                        }

                        try
                        {
                            ddlSearchField.ClearSelection();
                            ddlSearchField.Items.FindByValue(searchField).Selected = true;
                        }
                        catch { }

                        IfSearch = true;
                    }

                    string beginDate = Request.QueryString["begindate"];
                    if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                    {
                        // The begin date goes into the condition as an invariant "yyyy-MM-dd
                        // HH:mm:ss" string, while the text box keeps the value as typed.
                        string beginTime = DateTime.Parse(beginDate).ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                        SqlCondition += " AND Consume_Date>='" + beginTime + "'";
                        txtBeginDate.Text = beginDate;

                        IfSearch = true;
                    }

                    string endDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                    {
                        DateTime dt = DateTime.Parse(endDate);
                        // The end date is made inclusive by comparing with the start of the next
                        // day. An end date of day D becomes Consume_Date < D+1, which keeps
                        // entries timed late on day D.
                        string endTime = dt.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        SqlCondition += " AND Consume_Date<'" + endTime + "'";
                        txtEndDate.Text = endDate;

                        IfSearch = true;
                    }

                    // The date rule only restores the dropdown selection and adds nothing to
                    // SqlCondition.
                    string dateRule = context.GetStringFromQueryString("daterule");
                    if (!string.IsNullOrEmpty(dateRule))
                    {
                        try
                        {
                            ddlDateRule.ClearSelection();
                            ddlDateRule.Items.FindByValue(dateRule).Selected = true;
                        }
                        catch { }
                    }

                    //按是否已结账过滤
                    string isRepaied = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("isrepaied"));
                    // An empty isrepaied value (the all option) adds no clause, so both repaid and
                    // unrepaid debts show.
                    if (!string.IsNullOrEmpty(isRepaied))
                    {
                        SqlCondition += " AND Is_Repaied='" + isRepaied.Replace("'", "''") + "'";
                        IfSearch = true;

                        try
                        {
                            ddlIsRepaied.ClearSelection();
                            ddlIsRepaied.Items.FindByValue(isRepaied).Selected = true;
                        }
                        catch { }
                    }
                }
                #endregion
                // The count and total are computed once from the final condition, and later paging
                // reuses SqlCondition without recounting.
                RdCnt = debt.GetDataListCnt(SqlCondition);
                decimal totalConsumeAmount;
                debt.GetTotalConsumeAmount(SqlCondition, out totalConsumeAmount);
                this.TotalConsumeAmount = totalConsumeAmount;
            }
        }

        #endregion

        #region 数据绑定
        private bool LoadMainData(int currPage)
        {
            try
            {
                // For SQL Server 2000 the RID sort is cast to int so pages are ordered
                // numerically; other versions sort on RID directly, and any other order string is
                // used unchanged.
                string paginageOrderBy = OrderBy;
                if (paginageOrderBy == "RID ASC")
                {
                    paginageOrderBy = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) ASC" : "RID ASC";
                }
                else if (paginageOrderBy == "RID DESC")
                {
                    paginageOrderBy = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) DESC" : "RID DESC";
                }
                DataTable dt = debt.GetDataList(currPage, PageSize, SqlCondition, paginageOrderBy);
                BindDataAndPager(currPage, dt);
                return true;
            }
            catch (Exception ex)
            {
                // A failure is reported through result instead of thrown, and Act then returns
                // without rendering.
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion

        #region 页面活动事件
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            switch (actName)
            {
                case "PageTo":
                    if (!LoadMainData(int.Parse(pageIndex)))
                    {
                        return;
                    }
                    // The rendered repeater markup becomes the result returned for the page
                    // request.
                    result = new PRINENOR.Utils.Control().RenderControl(rpMain);
                    break;
                default:
                    // Any other action expects customArg in the form "ids$idsType"; an empty ids
                    // part writes an error and ends the response.
                    string ids = customArg.Split('$')[0];//行项目主键。
                    string idsType = customArg.Split('$')[1];//行项目主键类别（10位数字为会员ID，其余为临时账号）
                    if (ids.Length == 0)
                    {
                        Response.Write("ERROR|参数[ids]的长度为0!");
                        Response.End();
                    }
                    break;
            }

        }

        /// <summary>
        /// 处理客户端EXCEL导出的请求
        /// </summary>
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            //数据源
            string paginageOrderBy = OrderBy;
            // The export reads every matching row with the stored condition and order, not just
            // the current page.
            DataTable originalDataTable = debt.GetDataList(SqlCondition, paginageOrderBy);
            //构造导出表
            DataTable dt = new DataTable();
            dt.TableName = "应收账款";
            // These columns give both the source field names and the captions; DataType stays at
            // DataColumn's default, string.
            List<DataColumn> columns = new List<DataColumn>
            {
                new DataColumn{ColumnName="Customer_Name",Caption="欠账人姓名"},
                new DataColumn{ColumnName="MobileNo",Caption="手机号"},
                new DataColumn{ColumnName="Consume_Amount",Caption="欠账金额"},
                new DataColumn{ColumnName="Consume_Date",Caption="记账时间"},
                new DataColumn{ColumnName="Consume_Operator_Name",Caption="记账人"},
                new DataColumn{ColumnName="Consume_BizNo",Caption="消费交易流水号"},
                new DataColumn{ColumnName="Is_Repaied",Caption="是否已结账"},
                new DataColumn{ColumnName="Repay_Date",Caption="结账时间"},
                new DataColumn{ColumnName="Repay_Operator_Name",Caption="结账操作员"}
            };
            foreach (DataColumn column in columns)
            {
                DataColumn newColumn = new DataColumn();
                newColumn.ColumnName = column.ColumnName;
                newColumn.DataType = column.DataType;
                newColumn.Caption = column.Caption;
                dt.Columns.Add(newColumn);
            }
            foreach (DataRow dr in originalDataTable.Rows)
            {
                DataRow newRow = dt.NewRow();
                foreach (DataColumn dc in dt.Columns)
                {
                    // Values are copied by column name, so the source table must contain every
                    // listed column. Is_Repaied is then replaced by its display text.
                    newRow[dc.ColumnName] = dr[dc.ColumnName];
                    if(dc.ColumnName== "Is_Repaied")
                    {
                        newRow[dc.ColumnName] = CustomerDebtIsRepaiedConverter.Convert_Value_ToText(dr[dc.ColumnName].ToString());
                    }
                }
                dt.Rows.Add(newRow);
            }

            List<DataTable> tables = new List<DataTable>();
            tables.Add(dt);
            ExcelHelper.ExportToExcel_AspNet(dt.TableName, tables, "");
        }

        /// <summary>
        /// 搜索
        /// </summary>
        public void btnSearch_Click(Object sender, EventArgs e)
        {
            // The tooltip text shown in an empty keyword box counts as no keyword.
            string keywords = txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : txtKeyWords.Text.Trim();
            string searchField = ddlSearchField.SelectedValue;
            string searchType = "1";
            string dateRule = ddlDateRule.SelectedValue;
            string beginDate = txtBeginDate.Text.Trim();
            string endDate = txtEndDate.Text.Trim();
            string isRepaied = ddlIsRepaied.SelectedValue;

            //储存查询条件
            string queryString = "keywords=" + Server.UrlEncode(keywords) +
                "&searchfield=" + searchField + "&seachtype=" + searchType + "&begindate=" + beginDate + "&enddate=" + endDate + "&daterule=" + dateRule
                + "&isrepaied=" + isRepaied + "&issearch=1";
            //从页面请求中取得每页显示条数
            if(!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                // A page size already in the URL is kept, so the redirect does not reset it.
                queryString += "&pagesize=" + Request.QueryString["pagesize"];
            }

            // Filters travel in the query string and the page redirects to itself, so Page_Load's
            // first-load branch rebuilds SqlCondition and recounts.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + queryString, true);
        }

        protected void ddlIsRepaied_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing the repaid filter reruns the search with all the current filter values.
            btnSearch_Click(sender, e);
        }
        #endregion

        #region 辅助方法
        /// <summary>
        /// 加载是否已还款选项
        /// </summary>
        public void LoadIsRepaiedItems()
        {
            // The empty-valued first option stands for all debts, and each enum member follows
            // with its numeric value and converter text.
            this.ddlIsRepaied.Items.Add(new System.Web.UI.WebControls.ListItem("是否已结账",""));
            System.Array enumValues = System.Enum.GetValues(typeof(PRINENOR.Modules.Membershop.Core.Enums.CustomerDebtIsRepaied));
            // Iterating Enum.GetValues as int unboxes each member, which needs the enum's
            // underlying type to be int.
            foreach (int e in enumValues)
            {
                System.Web.UI.WebControls.ListItem item = new System.Web.UI.WebControls.ListItem(PRINENOR.Modules.Membershop.Core.Enums.CustomerDebtIsRepaiedConverter.Convert_Value_ToText(e.ToString()), e.ToString());
                this.ddlIsRepaied.Items.Add(item);
            }
        }
        #endregion

        #region 重写属性
        protected override Repeater RpMainData
        {
            get
            {
                // Gives the base pager this page's repeater to bind and render.
                return this.rpMain;
            }
        }
        #endregion
    }
}
