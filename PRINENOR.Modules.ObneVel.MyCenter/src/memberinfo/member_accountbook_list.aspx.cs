/*
 * Shows one member's account ledger as a paged list and exports it to Excel. On the first load,
 * Page_Load builds SqlCondition from the member ID plus either a default one-month window or the
 * dates in the query string, and stores the matching row count in RdCnt. PageTo requests reach
 * Act, which loads that page through LoadMainData and renders the repeater into result. The search
 * button only redirects back with the filter in the query string, so every filter change runs
 * through the first-load branch again. The export reuses SqlCondition without paging.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Collections.Generic;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.ObneVel.MyCenter.WebBase;
using System.Data.SqlClient;
using System.Globalization;
using PRINENOR.FX.Core.Config;
using PRINENOR.Utils;

namespace PRINENOR.Modules.ObneVel.mycenter.memberinfo
{
    /// <summary>
    /// 会员账户流水列表
    /// </summary>
    public partial class member_accountbook_list : BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// Shared by Page_Load, LoadMainData and the export, so the count, the pages and the export
        /// all query through the same business object.
        /// </summary>
        PRINENOR.Modules.ObneVel.Core.Business.Member member = new PRINENOR.Modules.ObneVel.Core.Business.Member();
        /// <summary>
        /// Set at the start of every request from the base page's MemberID, before the click
        /// handlers that read it run.
        /// </summary>
        string memberID;

        #region 页面加载事件
        /// <summary>
        /// 页面加载事件
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            memberID = this.MemberID;
            // With no member ID the request stops here, because Response.End ends processing and
            // nothing below runs with an empty ID.
            if (string.IsNullOrEmpty(memberID))
            {
                Response.Write("参数[memberid]的值无效！");
                Response.End();            
            }

            // The filter, the restored text boxes and the count are built only on the first load.
            // Later postbacks, including the export, depend on SqlCondition and RdCnt still
            // holding those values.
            if (!Page.IsPostBack)
            {
                SaveCurrentPageIndex(hfCurrPage);

                this.IfSearch = false;//不允许查询
                // Quotes in the ID are doubled so the value stays inside the SQL literal, e.g. a'b
                // becomes 'a''b'. Every later clause is appended with AND.
                this.SqlCondition = "MemberID='" + memberID.Replace("'", "''") + "'";

                // A missing issearch flag means the page was not reached through the search
                // redirect, so only a lower bound one month back is applied. Opened on the 20th of
                // a month, it keeps rows from the 20th of the previous month onwards.
                if (Request.QueryString["issearch"] == null)
                {
                    //如果不是查询进入，则显示查询出最近一个月的
                    this.txtBeginDate.Text = DateTime.Now.AddMonths(-1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    this.SqlCondition += " AND Operate_Date>='" + txtBeginDate.Text + "'";
                    // IfSearch turns true whenever a date clause is added; with issearch present
                    // but neither date valid, it stays false.
                    this.IfSearch = true;
                }
                else
                {
                    //开始日期
                    string begindate = Request.QueryString["begindate"];
                    // A start date is added only when present and accepted by
                    // DataValidator.IsDateTime; otherwise the box is cleared and no lower bound
                    // applies.
                    if (!string.IsNullOrEmpty(begindate) && DataValidator.IsDateTime(begindate))
                    {
                        this.SqlCondition += " AND Operate_Date>='" + begindate + "'";
                        this.txtBeginDate.Text = begindate;
                        this.IfSearch = true;
                    }
                    else
                    {
                        this.txtBeginDate.Text = "";
                    }

                    //结束日期
                    string enddate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(enddate) && DataValidator.IsDateTime(enddate))
                    {
                        // The end bound is exclusive on the following day so the whole end date is
                        // kept: an end date on the 15th becomes Operate_Date < the 16th, which
                        // includes any time on the 15th.
                        DateTime dt = DateTime.Parse(enddate);
                        string next_day = dt.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        this.SqlCondition += " AND Operate_Date<'" + next_day + "'";
                        this.txtEndDate.Text = enddate;
                        this.IfSearch = true;
                    }
                    else
                    {
                        this.txtEndDate.Text = "";
                    }

                    //日期范围条件
                    string dateRule = context.GetStringFromQueryString("daterule");
                    // The date rule only restores the drop-down selection and adds nothing to
                    // SqlCondition. FindByValue returns null for an unknown value, so the Selected
                    // assignment throws and the catch leaves the list as ClearSelection left it.
                    if (!string.IsNullOrEmpty(dateRule))
                    {
                        try
                        {
                            ddlDateRule.ClearSelection();
                            ddlDateRule.Items.FindByValue(dateRule).Selected = true;
                        }
                        catch
                        {
                            /*当查询失败时，使DateRule保持默认值 “不限制” */
                        }
                    }
                }

                // Counted once with the finished condition; the member ID is also passed
                // separately.
                RdCnt = member.GetAccountBookDataListCnt(SqlCondition,memberID);
            }
        }
        #endregion

        #region 加载主表单数据
        /// <summary>
        /// 加载主表单数据
        /// </summary>
        bool LoadMainData(int currPage)
        {

            try
            {
                // On SQL2000, RID is cast to int before the descending sort, while other versions
                // sort RID as stored. The export uses the same rule.
                string orderby = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) DESC" : "RID DESC";

                // Fetches page currPage of PageSize rows under the condition built in Page_Load.
                DataTable dt = member.GetAccountBookDataList(currPage, 
                                                        this.PageSize, 
                                                        memberID,
                                                        this.SqlCondition, 
                                                        orderby);

                /*绑定数据*/
                base.BindDataAndPager(currPage, dt);

                return true;

            }
            catch (Exception ex)
            {
                // Any failure is reported as text in result and false is returned, so Act stops
                // without rendering the repeater.
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion

        #region 处理各个子类型
        /// <summary>
        /// 处理列表项的事件（列表的翻页处理）
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {

            #region 翻页请求
            // PageTo reloads the requested page, and the repeater's rendered HTML becomes result.
            if (actName == "PageTo")
            {
                #region 读取指定页的数据

                // int.Parse throws on a non-numeric pageIndex before LoadMainData runs.
                if (!LoadMainData(int.Parse(pageIndex)))
                {
                    return;
                }

                result = new Utils.Control().RenderControl(myRepeater);
                return;
                #endregion
            }
            #endregion

            #region 从customArg中得到ids及控制参数
            /*
            从customArg中得到ids及控制参数
            customArg的格式：操作参数$接到的rids值
            其中中操作参数的格式为：参数1=值参数2=值
            */
            string allArgs = customArg;
            // Any action other than PageTo comes here. A customArg without a '$' makes argParts[1]
            // throw IndexOutOfRangeException.
            string[] argParts = allArgs.Split('$');

            string controlArgs = argParts[1];
            string[] customArgParts = customArg.Split('$');
            string idsStr = customArgParts[0];

            // An empty first part writes an ERROR| message and ends the response.
            if (idsStr.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }
            string[] ids = idsStr.Split(',');

            String having_submited_argsArray = string.Empty;

            #endregion


        }
        #endregion

        #region 数据导出到EXCEL
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            //查询导出的数据
            string orderby = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) DESC" : "RID DESC";
            // Page 1 with a page size of int.MaxValue asks for every row matching SqlCondition in
            // one call.
            DataTable rdt = member.GetAccountBookDataList(1, int.MaxValue, memberID,
                                                        SqlCondition, orderby);


            //从数据库中查询出需要导出的数据
            DataTable dt = new DataTable();
            dt.TableName = "账户流水";

            #region 设置将生成的DataTable的列信息

            // Templates for the export columns: each ColumnName must exist in the fetched table,
            // and each Caption holds the header text.
            List<System.Data.DataColumn> dcs = new List<System.Data.DataColumn>();
            dcs.Add(new System.Data.DataColumn() { ColumnName = "Operate_Date", Caption = "时间" });
            dcs.Add(new System.Data.DataColumn() { ColumnName = "Pre_Amount", Caption = "上期余额" });
            dcs.Add(new System.Data.DataColumn() { ColumnName = "This_Amount", Caption = "发生金额" });
            dcs.Add(new System.Data.DataColumn() { ColumnName = "After_Amount", Caption = "本期余额" });
            dcs.Add(new System.Data.DataColumn() { ColumnName = "Remark", Caption = "摘要" });
            dcs.Add(new System.Data.DataColumn() { ColumnName = "Operator_Code", Caption = "操作员" });
            dcs.Add(new System.Data.DataColumn() { ColumnName = "Shop_Name", Caption = "门店" });

            // Each template is copied into a fresh column. DataType is never set on the templates,
            // so every export column keeps the default string type.
            foreach (System.Data.DataColumn dc in dcs)
            {
                System.Data.DataColumn c = new System.Data.DataColumn();
                c.ColumnName = dc.ColumnName;
                c.DataType = dc.DataType;
                c.Caption = dc.Caption;
                dt.Columns.Add(c);
            }

            #endregion

            #region 将账户流水数据拷贝到需要导出的数据表中
            // Copies by column name, so only the seven listed columns are exported, in template
            // order. A name missing from the fetched table makes the DataRow indexer throw.
            foreach (DataRow memberRow in rdt.Rows)
            {
                DataRow newRow = dt.NewRow();
                foreach (System.Data.DataColumn c in dt.Columns)
                {
                    //将源数据表中c.ColumnName列的数据拷贝到目标数据表中的c.ColumnName列
                    newRow[c.ColumnName] = memberRow[c.ColumnName];
                }
                dt.Rows.Add(newRow);

            }
            #endregion

            List<DataTable> dataTables = new List<DataTable>();
            dataTables.Add(dt);
            // The single table goes to the Excel helper, with its TableName as the first argument.
            ExcelHelper.ExportToExcel_AspNet(dt.TableName, dataTables, "");
        }
        #endregion

        public void btnSearch_Click(object sender, EventArgs e)
        {
            // The search values go into the query string rather than SqlCondition; Page_Load on
            // the redirected request validates the dates and rebuilds the condition.
            string daterule = this.ddlDateRule.SelectedValue;

            string begindate = this.txtBeginDate.Text.Trim();
            string enddate = this.txtEndDate.Text.Trim();

            //拼接查询参数
            string search_condition = "memberid=" + memberID + "&begindate=" + begindate + "&enddate=" + enddate + "&daterule=" + daterule + "&issearch=1";

            //处理pagesize参数
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                // A page size already in the URL is carried over so the redirect keeps it.
                search_condition = search_condition + "&pagesize=" + Request.QueryString["pagesize"];
            }
            //跳转
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + search_condition, true);
        }

        /// <summary>
        /// Points the base page's paging at this page's repeater.
        /// </summary>
        protected override Repeater RpMainData { get { return myRepeater; } }
    }
}
