/*
 * Lists gift-exchange order statistics filtered by order status and creation date, and exports
 * them to Excel. On first load, Page_Load fills the status list and builds the SqlCondition filter
 * string. That filter is either a default seven-day window or is rebuilt from the query string.
 * The search button and the status list put the inputs into that query string and redirect to the
 * same page, so every filter change goes back through the first-load path. Paging actions in Act
 * and the export handler both read rows through statObj with that same SqlCondition.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using PRINENOR.Utils;
using PRINENOR.FX.Core.Config;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Enums.GiftShop;
using PRINENOR.Modules.Membershop.Core.Business.GiftShop;


namespace PRINENOR.Modules.Membershop.giftshop
{
    /// <summary>
    /// 【礼品自助兑换平台】-礼品兑换订单统计-列表
    /// </summary>
    public class gift_orderstat_list : PRINENOR.Modules.Membershop.WebBase.BasePage_EditList_NoFresh
    {
        #region 页面控件

        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected System.Web.UI.WebControls.LinkButton lbnExportToExcel;
        protected System.Web.UI.UpdatePanel UpdatePanel1;
        protected System.Web.UI.WebControls.DropDownList ddlOrderStatus;
        protected System.Web.UI.WebControls.DropDownList ddlDateRule;
        protected PRINENOR.Controls.TextBox txtBeginDate;
        protected PRINENOR.Controls.TextBox txtEndDate;
        protected System.Web.UI.WebControls.Button btnSearch;
        protected System.Web.UI.WebControls.Repeater rpMain;
        #endregion

        #region Events

        /// <summary>
        /// Shared by LoadMainData and the export handler, so both query through one Stat instance.
        /// </summary>
        private Stat statObj = new Stat();
        private void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                // Runs only on the first request, so the status items are added once and not
                // duplicated on postbacks.
                LoadOrderStatusItems();

                IfSearch = true;
                // Starting from an always-true condition lets every later filter be appended with
                // a leading " AND".
                SqlCondition = "1>0";//构造初始查询条件

                // Without issearch, the request did not come from the search redirect, so the last
                // seven days up to today are applied by default.
                if (Request.QueryString["issearch"] == null)
                {
                    txtBeginDate.Text = System.DateTime.Today.AddDays(-7).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    SqlCondition += " AND Create_Date>='" + txtBeginDate.Text + "'";
                    IfSearch = true;
                }
                else
                {
                    string begindate = Request.QueryString["begindate"];
                    // Filters are added only for values that pass DataValidator.IsDateTime, so a
                    // missing or invalid date leaves that bound open and its text box empty.
                    if (!string.IsNullOrEmpty(begindate) && DataValidator.IsDateTime(begindate))
                    {
                        System.DateTime begin = System.DateTime.Parse(begindate);

                        string trueBeginDate = begin.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);

                        this.IfSearch = true;
                        this.SqlCondition += " AND Create_Date>'" + trueBeginDate + "'";
                        txtBeginDate.Text = begindate;
                    }

                    string enddate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(enddate) && DataValidator.IsDateTime(enddate))
                    {
                        System.DateTime end = System.DateTime.Parse(enddate);

                        // The end bound is the day after enddate, compared with a strict
                        // less-than, so orders at any time on the end day itself are still
                        // included.
                        string trueEndDate = end.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);

                        this.IfSearch = true;
                        this.SqlCondition += " AND Create_Date<'" + trueEndDate + "'";
                        txtEndDate.Text = enddate;
                    }

                    string dateRule = context.GetStringFromQueryString("daterule");
                    if (!string.IsNullOrEmpty(dateRule))
                    {
                        try
                        {
                            ddlDateRule.ClearSelection();
                            // FindByValue returns null for an unknown value, and the catch then
                            // leaves the list with no selected item.
                            ddlDateRule.Items.FindByValue(dateRule).Selected = true;
                        }
                        catch { }
                    }

                    // An empty status, which the "订单状态" placeholder item sends, adds no status
                    // filter.
                    string status = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("status"));
                    if (!string.IsNullOrEmpty(status))
                    {
                        // Single quotes are doubled before the value is placed inside the quoted
                        // SQL literal.
                        this.SqlCondition += " AND Order_Status='" + status.Replace("'", "''") + "'";
                        this.IfSearch = true;
                        try
                        {
                            ddlOrderStatus.ClearSelection();
                            ddlOrderStatus.Items.FindByValue(status).Selected = true;
                        }
                        catch { }
                    }
                }


            }

        }

        /// <summary>
        /// 加载主表数据
        /// </summary>
        private bool LoadMainData()
        {
            try
            {
                // Any exception from the query or binding is turned into a message in result, and
                // false is returned so Act skips rendering.
                DataTable dataSource = statObj.GetGiftOrderStatDataList(SqlCondition);

                BindData(dataSource);

                return true;
            }
            catch (Exception ex)
            {
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 执行的操作
        /// </summary>
        /// <param name="actName"></param>
        protected override void Act(string actName, string customArg, string pageIndex)
        {



            #region 页面切换
            if (actName == "PageTo" || actName == "CompletePageTo")
            {

                // Only the paging actions reload and re-render the repeater, and the rendered
                // markup is returned through result.
                if (!LoadMainData())//绑定主表数据
                    return;

                result = new PRINENOR.Utils.Control().RenderControl(RpMainData);

                return;
            }
            #endregion

            //自定义参数不为空时-开始处理--------------------------------------------------------

            //自定义参数：带额外数据（格式：ExtraData$Args）
            string eData = customArg.Split('$')[1];//eData-额外数据
            // The text before the first '$' is taken as args and the text after it as eData, so
            // customArg must contain a '$' or the index [1] above throws.
            string args = customArg.Split('$')[0];//ags-命令参数          

            //自定义参数：不带额外数据
            if (args.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                // Response.End stops the request after the error text, so nothing else is written.
                Response.End();
            }
        }



        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            // Re-queries with the current SqlCondition instead of using the repeater contents, so
            // the export holds all matching rows and not just one page.
            DataTable dtbl = statObj.GetGiftOrderStatDataList(SqlCondition);

            System.Data.DataTable dataTable = new DataTable();
            dataTable.TableName = "礼品兑换汇总";

            List<DataColumn> columns = new List<DataColumn>
            {
                new DataColumn{ ColumnName = "Item_Code", Caption = "礼品编码"},
                new DataColumn{ ColumnName = "Item_Name", Caption = "礼品名称"},
                new DataColumn{ ColumnName = "Unit", Caption = "单位"},
                new DataColumn{ ColumnName = "TotalQuantity", Caption = "兑换数量"}
            };


            foreach (DataColumn col in columns)
            {
                // Each column is built fresh, and col.DataType is the DataColumn default of
                // string, so every exported value is stored as text.
                DataColumn column = new DataColumn();
                column.ColumnName = col.ColumnName;
                column.DataType = col.DataType;
                column.Caption = col.Caption;
                dataTable.Columns.Add(column);
            }



            foreach (DataRow row in dtbl.Rows)
            {
                //创建一个行
                DataRow rowN = dataTable.NewRow();

                foreach (DataColumn column in dataTable.Columns)
                {
                    // Copies by column name, so the source table must contain all four of these
                    // columns or the lookup throws.
                    rowN[column.ColumnName] = row[column.ColumnName];

                    

                }
                //加入到表中
                dataTable.Rows.Add(rowN);
            }


            List<DataTable> tables = new List<DataTable>();
            tables.Add(dataTable);
            // The single table is passed as a list, and its name is used as the first argument.
            ExcelHelper.ExportToExcel_AspNet(dataTable.TableName, tables, "");
        }

        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            string status = ddlOrderStatus.SelectedValue;
            string dateRule = ddlDateRule.SelectedValue;
            string beginDate = txtBeginDate.Text.Trim();
            string endDate = txtEndDate.Text.Trim();

            // issearch=1 sends the redirected request into the query-string branch of Page_Load,
            // which rebuilds the filter from these values.
            string qString = ("status=" + status + "&begindate=" + beginDate + "&enddate=" + endDate + "&daterule=" + dateRule + "&issearch=1");
            // Passing true ends the current response right after the redirect.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + qString, true);
        }
        protected void ddlOrderStatus_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A status change runs the same redirect as pressing search, so the other inputs are
            // kept.
            btnSearch_Click(sender, e);
        }
        #endregion

        #region 下拉列表
        /// <summary>
        /// 绑定订单状态下拉列表
        /// </summary>
        public void LoadOrderStatusItems()
        {
            // The empty value of this first item means no status filter is applied.
            ddlOrderStatus.Items.Add(new ListItem("订单状态", ""));

            List<string> itemValues = OrderStatus.GetItemsForGiftOrderStat();
            foreach (string itemValue in itemValues)
            {
                // Each value returned by OrderStatus is shown with its converted text, and the raw
                // value is kept as the item value used in the query.
                string statusText = OrderStatusConverter.Convert_Value_ToText(itemValue);
                ListItem lItem = new ListItem(statusText, itemValue);
                ddlOrderStatus.Items.Add(lItem);
            }



        }


        #endregion

        #region BasePage_EditList 抽象成员

        protected override Repeater RpMainData
        {
            get { return this.rpMain; }
        }
        #endregion



    }
}
