/*
 * Lists and exports gift order statistics filtered by creation date and order status. Filters
 * always arrive through the query string: the search button and the status dropdown redirect to
 * this same page with the values encoded, and Page_Load turns them into the inherited SqlCondition
 * text. Paging requests reach Act, which runs the query with that condition and renders the
 * repeater to HTML. The Excel export reuses the same condition, so it always covers the rows the
 * current filter selects.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Modules.ObneVel.Core.Business.GiftShop;
using PRINENOR.Modules.ObneVel.Core.Model.GiftShop;
using PRINENOR.FX.WebBase;
using PRINENOR.Utils;

namespace PRINENOR.Modules.ObneVel.giftshop 
{
    /// <summary>
    /// 礼品订单状态统计
    /// </summary>
    public partial class gift_orderstat_list : BasePage_EditList_NoFresh
    {
        /// <summary>
        /// Shared by the list binding and the Excel export, which both pass it the same
        /// SqlCondition.
        /// </summary>
        private Stat statObj = new Stat();

        #region 页面加载函数 Page_Load(object sender, EventArgs e)
        /// <summary>
        /// 页面加载函数
        /// </summary>
        private void Page_Load(object sender, EventArgs e)
        {
            // Filters are built only on the initial request or the redirect, never on a postback,
            // so a postback keeps the condition already set.
            if (!this.Page.IsPostBack)
            {
                // Must run before the status parameter is read below, because that check only
                // accepts values already present in ddlOrderStatus.
                LoadOrderStatusItems();

                IfSearch = true;
                // An always-true seed lets every later clause start with " AND " whether or not an
                // earlier filter was added.
                SqlCondition = "1>0";
                // Without issearch this is a first visit, so the list defaults to orders created
                // from seven days before today onward.
                if (Request.QueryString["issearch"] == null) 
                {
                    txtBeginDate.Text = DateTime.Today.AddDays(-7).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    SqlCondition += " AND Create_Date>='" + txtBeginDate.Text + "'";
                    IfSearch = true;
                }
                else 
                {
                    //控制开始时间（根据传过来的参数）
                    string beginDate = Request.QueryString["begindate"];
                    // A begin date that is missing or not a valid date is ignored, and no lower
                    // bound is applied.
                    if (!string.IsNullOrEmpty(beginDate) && PRINENOR.Utils.DataValidator.IsDateTime(beginDate))
                    {
                        IfSearch = true;
                        SqlCondition += " AND Create_Date>'" + beginDate + "'";

                        txtBeginDate.Text = beginDate;
                    }

                    //控制结束时间（根据传过来的参数）
                    string endDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(endDate) && PRINENOR.Utils.DataValidator.IsDateTime(endDate))
                    {
                        // The end date is treated as inclusive: a date D becomes Create_Date < D
                        // plus one day, so orders at any time on D still match.
                        DateTime dt = System.DateTime.Parse(endDate);
                        string newEndDate = dt.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        IfSearch = true;
                        SqlCondition += " AND Create_Date<'" + newEndDate + "'";

                        txtEndDate.Text = endDate;
                    }


                    //控制审批时间搜索区间
                    string dateRule = base.context.GetStringFromQueryString("daterule");
                    if (!string.IsNullOrEmpty(dateRule))
                    {
                        try
                        {
                            this.ddlDateRule.ClearSelection();
                            // FindByValue returns null for an unknown value, and the empty catch
                            // swallows the resulting exception, so the list is left with no
                            // explicit selection.
                            this.ddlDateRule.Items.FindByValue(dateRule).Selected = true;
                        }
                        catch
                        { }
                    }

                    //订单状态
                    string status = PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(base.context.GetStringFromQueryString("status"));
                    // Besides the character filter, the value must equal an item added by
                    // LoadOrderStatusItems, so only those status codes reach the condition; an
                    // empty value means any status.
                    if (!string.IsNullOrEmpty(status) && this.ddlOrderStatus.Items.FindByValue(status) != null)
                    {
                        SqlCondition += " AND Order_Status='" + status + "'";
                        IfSearch = true;
                        try
                        {
                            this.ddlOrderStatus.ClearSelection();
                            this.ddlOrderStatus.Items.FindByValue(status).Selected = true;
                        }
                        catch
                        { }
                    }
                }
            }
        } 
        #endregion

        #region 数据绑定方法 LoadMainData()
        /// <summary>
        /// 功能：绑定数据 
        /// </summary>
        private bool LoadMainData() 
        {
            try
            {
                DataTable dt = statObj.GetGiftOrderStatDataList(SqlCondition);
                
                base.BindData(dt);
                return true;
            }
            catch (Exception ex)
            {
                // The message is stored in result and false is returned, so Act stops before
                // rendering the repeater.
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion


        #region 动作事件 Act(string actName, string customArg, string pageIndex)
        /// <summary>
        /// 动作事件：
        /// 翻页动作【PageTo，CompletePageTo】
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            // Both paging actions rebind the repeater and send its rendered HTML back through
            // result.
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                if (!LoadMainData())
                {
                    return;
                }

                result = new PRINENOR.Utils.Control().RenderControl(myRepeater);
                return;
            }


            //解析出自定义参数
            string actValue = customArg.Split('$')[1];
            string ids = customArg.Split('$')[0];
            if (ids.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }
            string[] entity_ids = ids.Split(',');
        } 
        #endregion

        #region 导出Excel -> lbnExportToExcel_Click(object sender, EventArgs e)
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            // The export runs the same query as the list and is not limited to the page currently
            // shown.
            DataTable dt = statObj.GetGiftOrderStatDataList(this.SqlCondition);


            DataTable dt_out = new DataTable();
            dt_out.TableName = "礼品兑换汇总";
            // These four columns define both the order and the captions of the sheet; every source
            // row must contain these column names, or the copy below throws.
            List<DataColumn> columns = new List<DataColumn>
                {
                    new DataColumn(){ ColumnName="Item_Code",Caption="项目代码"},
                    new DataColumn(){ ColumnName="Item_Name",Caption="项目名称"},
                    new DataColumn(){ ColumnName="Unit",Caption="单位"},
                    new DataColumn(){ ColumnName="TotalQuantity",Caption="兑换数量"}
                };
            foreach (DataColumn item in columns)
            {
                DataColumn col = new DataColumn();
                col.ColumnName = item.ColumnName;
                // DataType is never set on these template columns, so it stays at the DataColumn
                // default of string, and copied values are stored as strings.
                col.DataType = item.DataType;
                col.Caption = item.Caption;
                dt_out.Columns.Add(col);
            }


            foreach (DataRow dr in dt.Rows)
            {
                DataRow row = dt_out.NewRow();
                foreach (DataColumn col in dt_out.Columns)
                {
                    row[col.ColumnName] = dr[col.ColumnName];
                }
                dt_out.Rows.Add(row);
            }

            List<DataTable> dts = new List<DataTable>();
            dts.Add(dt_out);

            ExcelHelper.ExportToExcel_AspNet(dt_out.TableName, dts, "");
        } 
        #endregion

        #region 搜索区
        #region 绑定查询条件 下拉框项
        /// <summary>
        /// 绑定查询条件 下拉框项
        /// </summary>
        public void LoadOrderStatusItems()
        {
            // This empty-valued first item stands for all statuses; selecting it sends an empty
            // status, which adds no condition.
            this.ddlOrderStatus.Items.Add(new ListItem("订单状态", ""));

            List<string> orderStatusByDate = Core.Enums.GiftShop.OrderStatus.GetItemsForGiftOrderStat();
            foreach (string os in orderStatusByDate)
            {
                string os_text = Core.Enums.GiftShop.OrderStatusConverter.Convert_Value_ToText(os);
                this.ddlOrderStatus.Items.Add(new ListItem(os_text, os));
            }
        }
        #endregion

        #region 搜索按钮 -> btnSearch_Click(object sender, EventArgs e)
        /// <summary>
        /// 搜索按钮
        /// </summary>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            string status = this.ddlOrderStatus.SelectedValue;
            string date_rule = this.ddlDateRule.SelectedValue;
            string beginDate = txtBeginDate.Text.Trim();
            string endDate = txtEndDate.Text.Trim();


            // issearch=1 sends Page_Load into its parameter branch instead of applying the
            // seven-day default.
            string queryString = "status=" + status + "&begindate=" + beginDate + "&enddate=" + endDate + "&daterule=" + date_rule + "&issearch=1";

            // Passing true ends the current response right after the redirect, so no further page
            // processing runs.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + queryString, true);
        } 
        #endregion

        protected void ddlOrderStatus_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing the status acts like a search, so the other filters are resubmitted
            // together with it.
            btnSearch_Click(sender, e);
        }
        #endregion

        /// <summary>
        /// Supplies the base page with the repeater that LoadMainData fills through BindData and
        /// that Act renders.
        /// </summary>
        protected override Repeater RpMainData
        {
            get
            {
                return myRepeater;
            }
        }
    }
}
