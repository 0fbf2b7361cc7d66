/*
 * Lists gift-shop exchange orders in a paged repeater, highest RID first, with query-string
 * filters and an Excel export. Page_Load builds SqlCondition from the query string, defaulting to
 * orders created in the last seven days, and counts the matching rows into RdCnt. btnSearch_Click
 * and the status drop-down write the form back into a query string and redirect. Act serves paging
 * requests by loading one page through LoadMainData and returning the rendered repeater in result;
 * on "CompletePageTo" it recounts first. The export reads every row for the same condition and
 * writes order status as text.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Globalization; //for DateTime functions
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core.Business.Gift;
using PRINENOR.Modules.ObneVel.Core.Business.GiftShop;
using PRINENOR.Controls;

namespace PRINENOR.Modules.ObneVel.giftshop
{
    public partial class order_editlist : BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// One business object per request, used for counting, paging and export.
        /// </summary>
        Order order = new Order();

        /// <summary>
        /// 绑定数据
        /// </summary>
        /// <param name="currPage"></param>
        /// <returns></returns>
        private bool LoadMainData(int currPage)
        {
            // Any exception is turned into a message in result and a false return. Act then
            // returns without rendering, so the client gets the message.
            try
            {
                // Sorting by RID descending puts the highest RID first, on both the page list and
                // the export.
                string sortExpression = (PRINENOR.FX.Core.Config.DBConfig.DBVersion == PRINENOR.FX.Core.Config.DBVersion.SQL2000) ? "cast(RID as int) DESC" : "RID DESC";
                DataTable dtRes = order.GetDataList(currPage, this.PageSize, this.SqlCondition, sortExpression);

                BindDataAndPager(currPage, dtRes);

                return true;
            }
            catch (Exception e)
            {
                result = "绑定数据时发生异常：" + e.Message;
                return false;
            }
        }

        /// <summary>
        /// 供Ajax调用的自定义方法
        /// </summary>
        /// <param name="actName">方法名</param>
        /// <param name="customArg">参数</param>
        /// <param name="pageIndex">参数</param>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            #region 加载数据
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                if (actName == "CompletePageTo")
                {
                    // Only "CompletePageTo" recounts, so the pager's total reflects the current
                    // table. "PageTo" keeps the RdCnt set earlier.
                    this.RdCnt = order.GetDataListCnt(this.SqlCondition);
                }

                // A non-numeric pageIndex makes int.Parse throw here.
                if (!LoadMainData(int.Parse(pageIndex)))
                {
                    return;
                }

                PRINENOR.Utils.Control c = new PRINENOR.Utils.Control();
                result = c.RenderControl(this.myRepeater);
                return;
            }
            #endregion

            // customArg has the form "ids$rest". Without a '$', the [1] index in the next
            // statement throws.
            string primaryKeyValues = customArg.Split('$')[0];
            string restArgs = customArg.Split('$')[1];
            if (primaryKeyValues.Length == 0)
            {
                // Response.End stops the request, so an empty id list goes no further.
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }
            string[] ids = primaryKeyValues.Split(',');
            string errMsg = string.Empty;


            // A "CX" request with "3,8" splits into two ids and gets this refusal.
            if (actName == "CX" && ids.Length > 1)
            {
                result = base.CreateServerActResult("每次只能选中一项进行处理！", false);
                return;
            }
        }

        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            // Page 1 with a page size of int.MaxValue returns every row matching SqlCondition, in
            // the same order as the list.
            string sortExpression = (PRINENOR.FX.Core.Config.DBConfig.DBVersion == PRINENOR.FX.Core.Config.DBVersion.SQL2000) ? "cast(RID as int) DESC" : "RID DESC";
            DataTable dtRes = order.GetDataList(1, int.MaxValue, this.SqlCondition, sortExpression);

            DataTable dsToExport = new DataTable();
            dsToExport.TableName = "礼品兑换订单";

            //为虚拟DataTable创建字段
            foreach (DataColumn dc in new List<DataColumn>()
            {
                new DataColumn()
                {
                    ColumnName = "Order_No",
                    Caption=  "订单号"
                },
                new DataColumn() {
                    ColumnName = "Order_Status",
                    Caption=  "订单状态"
                },
                new DataColumn() {
                    ColumnName = "Order_Costs",
                    Caption=  "订单金额"
                    
                },
                new DataColumn() {
                    ColumnName = "MemberID",
                    Caption=  "会员ID"
                },
                new DataColumn() {
                    ColumnName = "Member_Name",
                    Caption=  "会员姓名"
                },
                new DataColumn() {
                    ColumnName = "Customer_Name",
                    Caption=  "收货人"
                },
                new DataColumn() {
                    ColumnName = "Customer_Mobile",
                    Caption=  "收货人手机"
                },
                new DataColumn() {
                    ColumnName = "Customer_Phone",
                    Caption=  "收货人电话"
                },
                new DataColumn() {
                    ColumnName = "Create_Date",
                    Caption=  "下单时间"
                },

            })
            {
                // A new DataColumn's DataType defaults to string, so every export column holds
                // text.
                DataColumn cloned = new DataColumn();
                cloned.ColumnName = dc.ColumnName;
                cloned.DataType = dc.DataType;
                cloned.Caption = dc.Caption;

                dsToExport.Columns.Add(cloned);
            }


            //从dtRes里获取数据复制到dsToExport中
            foreach (DataRow dr in dtRes.Rows)
            {
                DataRow newDataRow = dsToExport.NewRow();

                foreach (DataColumn dataColumn in dsToExport.Columns)
                {
                    // Every export column must exist in the query result, or the indexer throws.
                    // Order_Status is then overwritten with its display text.
                    newDataRow[dataColumn.ColumnName] = dr[dataColumn.ColumnName];

                    if (dataColumn.ColumnName == "Order_Status")
                    {
                        newDataRow[dataColumn.ColumnName] = PRINENOR.Modules.ObneVel.Core.Enums.GiftShop.OrderStatusConverter.Convert_Value_ToText(dr[dataColumn.ColumnName].ToString());
                    }
                }

                dsToExport.Rows.Add(newDataRow);
            }

            List<DataTable> dtList = new List<DataTable>();
            dtList.Add(dsToExport);

            //然后导出Excel
            PRINENOR.Utils.ExcelHelper.ExportToExcel_AspNet(dsToExport.TableName, dtList, "");
        }

        /// <summary>
        /// 搜索数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            string orderStatus = this.ddlOrderStatus.SelectedValue;
            string keyWords = (this.txtKeyWords.Text.Trim() == keywords_ToolTip) ? "" : this.txtKeyWords.Text.Trim();
            string searchField = this.ddlSearchField.SelectedValue;
            string searchType = "1";//模糊查询：1；精确查询：2，这里暂时不开放给前台，默认采取模糊查询
            string dateRule = this.ddlDateRule.SelectedValue;
            string begingDate = this.txtBeginDate.Text.Trim();
            string endDate = this.txtEndDate.Text.Trim();

            string url = "status=" + orderStatus
                + "&keywords=" + Server.UrlEncode(keyWords)
                + "&searchfield=" + searchField
                + "&seachtype=" + searchType
                + "&begindate=" + begingDate
                + "&enddate=" + endDate
                + "&daterule=" + dateRule
                + "&issearch=1";

            //保留当前的可修改的pageSizeValue到下一次页面
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                url += "&pagesize=" + Request.QueryString["pagesize"];
            }

            // Redirect with endResponse true ends this request, so the search state lives only in
            // the new URL that Page_Load reads.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + url, true);
        }

        protected void ddlOrderStatus_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A status change re-runs the full search with the rest of the form.
            this.btnSearch_Click(sender, e);
        }

        private void Page_Load(object sender, EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                // The status list is filled before the query string is read, so the later
                // FindByValue can select the matching item.
                this.LoadOrderStatusItems();

                this.SaveCurrentPageIndex(hfCurrPage);
                this.IfSearch = false;

                // "1>0" is always true and gives every later filter a base to append to with "
                // AND".
                this.SqlCondition = "1>0";

                //如果不是从该网页发起的订单检索请求，则加上默认查询条件：最近7天的订单
                if (this.Request.QueryString["issearch"] == null)
                {
                    // The default start is midnight seven days before today, written back to the
                    // text box so the form shows it.
                    this.txtBeginDate.Text = DateTime.Now.AddDays(-7).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    this.SqlCondition += " AND Create_Date>='" + this.txtBeginDate.Text + "'";
                    this.IfSearch = true;
                }
                //从QueryString初始化搜索条件，为了方便从外部的链接跳转进来的，也稍微做了下SQL注入攻击的过滤
                else
                {
                    string orderStatus = PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("status"));
                    if (!string.IsNullOrEmpty(orderStatus))
                    {
                        // The status passes the filter and is quote-doubled, then compared as
                        // text.
                        this.SqlCondition += " AND Order_Status='" + orderStatus.Replace("'", "''") + "'";
                        this.IfSearch = true;
                        try
                        {
                            this.ddlOrderStatus.ClearSelection();
                            // An unknown status makes FindByValue return null; the empty catch
                            // swallows the resulting exception and leaves nothing selected.
                            this.ddlOrderStatus.Items.FindByValue(orderStatus).Selected = true;
                        }
                        catch
                        {
                        }
                    }

                    string keywords = PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(this.Request.QueryString["keywords"]);
                    string searchField = PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(this.Request.QueryString["searchfield"]);
                    if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(searchField))
                    {
                        // The condition grows in three pieces: " AND", the column, then LIKE or =.
                        // For searchfield=5 and keywords=138 it gains " AND Customer_Mobile LIKE
                        // '%138%'".
                        this.SqlCondition += " AND";

                        this.txtKeyWords.Text = keywords;

                        string sqlFieldName = "";
                        if (!string.IsNullOrEmpty(searchField))
                        {
                            // Field codes 1 to 5 map to columns. Any other code throws and fails
                            // the page load.
                            if (searchField == "1")
                            {
                                sqlFieldName = "Order_No";
                            }
                            else if (searchField == "2")
                            {
                                sqlFieldName = "MemberID";
                            }
                            else if (searchField == "3")
                            {
                                sqlFieldName = "Member_Name";
                            }
                            else if (searchField == "4")
                            {
                                sqlFieldName = "Customer_Name";
                            }
                            else if (searchField == "5")
                            {
                                sqlFieldName = "Customer_Mobile";
                            }
                            else
                            {
                                throw new System.Exception("未知的searchField:" + searchField);
                            }
                        }

                        this.SqlCondition += " " + sqlFieldName;

                        // Doubling single quotes keeps the keyword inside its literal: a'b becomes
                        // a''b.
                        string sqlKeywords = keywords.Replace("'", "''");
                        string searchType = PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(this.Request.QueryString["searchtype"]);
                        if (!string.IsNullOrEmpty(searchType))
                        {
                            if (searchType == "1")
                            {
                                this.SqlCondition += " LIKE '%" + sqlKeywords + "%'";
                            }
                            else if (searchType == "2")
                            {
                                this.SqlCondition += " ='" + sqlKeywords + "'";
                            }
                        }
                        else
                        {
                            this.SqlCondition += " LIKE '%" + sqlKeywords + "%'";
                        }

                        try
                        {
                            this.ddlSearchField.ClearSelection();
                            this.ddlSearchField.Items.FindByValue(searchField).Selected = true;
                        }
                        catch
                        {
                        }

                        this.IfSearch = true;
                    }

                    string begindate = this.Request.QueryString["begindate"];
                    if (!string.IsNullOrEmpty(begindate) && DataValidator.IsDateTime(begindate))
                    {
                        DateTime dtmBeginDate = DateTime.Parse(begindate);
                        // The begin date is rewritten as yyyy-MM-dd HH:mm:ss with the invariant
                        // culture, so a time the user typed is kept and a bare date starts at
                        // 00:00:00.
                        string sqlBeginDate = dtmBeginDate.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                        this.SqlCondition += " AND Create_Date>='" + sqlBeginDate + "'";
                        this.txtBeginDate.Text = begindate;//注意这是为了在前台页面上显示，而不是为了加条件
                        this.IfSearch = true;
                    }

                    string endDate = this.Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                    {
                        DateTime dtmEndDate = DateTime.Parse(endDate);
                        //为了实现截止当天24点的条件，必须把查询日期自动向上+1天
                        string newEndDate = dtmEndDate.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                        this.SqlCondition += " AND Create_Date<'" + newEndDate + "'";//注意这里跟begindate不同
                        this.txtEndDate.Text = endDate;//但是这里不能用newEndDate，因为这是为了显示给前台看的，而不是为了加条件
                        this.IfSearch = true;
                    }

                    // The date rule only restores the drop-down; it adds nothing to the condition.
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
                }

                // The count runs once the condition is complete, so RdCnt matches the rows
                // LoadMainData will page through.
                this.RdCnt = order.GetDataListCnt(this.SqlCondition);

            }
        }

        /// <summary>
        /// 装载订单状态列表框
        /// </summary>
        public void LoadOrderStatusItems()
        {
            // The blank leading item has an empty value, which adds no status filter and so means
            // all statuses.
            this.ddlOrderStatus.Items.Add(new ListItem("订单状态", ""));

            // Each status value from OrderStatus.GetItems becomes an item whose text comes from
            // OrderStatusConverter.
            List<string> values = PRINENOR.Modules.ObneVel.Core.Enums.GiftShop.OrderStatus.GetItems();
            foreach (string i in values)
            {
                string statusText = PRINENOR.Modules.ObneVel.Core.Enums.GiftShop.OrderStatusConverter.Convert_Value_ToText(i);
                this.ddlOrderStatus.Items.Add(new ListItem(statusText, i));
            }

        }

        protected override Repeater RpMainData
        {
            // Hands myRepeater to the base pager class, which binds and renders it.
            get { return this.myRepeater; }
        }

    }
}
