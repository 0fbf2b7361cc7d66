/*
 * Lists one member's account ledger with Ajax paging, a date-range search and an Excel export. The
 * first request builds a SQL filter from the member ID and the query-string dates. It keeps that
 * filter, the sort order and the total count in ViewState, and later requests reuse them. A PageTo
 * callback reaches Act, which loads one page through LoadMainData and binds it with the base
 * BindDataAndPager. Act then returns the rendered repeater HTML as the callback result. Searching
 * redirects back to this page with the dates in the query string, so the filter is rebuilt on a
 * fresh first load.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.FX.Core.Config;
using PRINENOR.Modules.MyCenter.WebBase;
using PRINENOR.Utils;


namespace PRINENOR.Modules.MyCenter.account
{
    public class member_accountbook_list : BasePage_EditList_Pager_NoFresh
    {
        private string memberID;

        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected ScriptManager ScriptManager1;
        protected UpdatePanel UpdatePanel1;
        protected DropDownList ddlDateRule;
        protected PRINENOR.Controls.TextBox txtBeginDate;
        protected PRINENOR.Controls.TextBox txtEndDate;
        protected Button btnSearch;
        protected Repeater rpMain;
        protected HiddenField hfCurrPage;

        #region 页面初始化
        private void Page_Load(object sender, EventArgs e)
        {
            memberID = MemberID;
            if (string.IsNullOrEmpty(memberID))
            {
                Response.Write("参数[memberid]的值无效！");
                Response.End();
            }

            // Only the first request builds the filter and the count. Postbacks and callbacks get
            // SqlCondition, OrderBy, IfSearch and RdCnt back from ViewState, and those getters
            // depend on this block having run once.
            if (!Page.IsPostBack)
            {
                this.SaveCurrentPageIndex(hfCurrPage);

                this.IfSearch = false;
                this.SqlCondition = "MemberID='" + memberID + "'";
                // On SQL Server 2000, RID is cast to int so the descending order follows its
                // integer value.
                this.OrderBy = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) DESC" : "RID DESC";

                // Without issearch, the begin box gets today's date minus six months in yyyy-MM-dd
                // form, and the same text bounds Operate_Date. IfSearch becomes true, so an empty
                // result shows the no-match message rather than the no-record one.
                if (Request.QueryString["issearch"] == null)
                {
                    txtBeginDate.Text = System.DateTime.Now.AddMonths(-6).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    SqlCondition += " AND Operate_Date>='" + txtBeginDate.Text + "'";
                    IfSearch = true;
                }
                else
                {
                    string beginDate = Request.QueryString["begindate"];
                    // A missing value, or one that fails DataValidator.IsDateTime, clears the box
                    // and leaves that side of the range open.
                    if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                    {
                        SqlCondition += " AND Operate_Date>='" + beginDate + "'";
                        this.txtBeginDate.Text = beginDate;
                        this.IfSearch = true;
                    }
                    else
                    {
                        this.txtBeginDate.Text = "";
                    }

                    string endDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                    {
                        // The end bound is exclusive and moved one day later, so entries at any
                        // time on the chosen end day are kept: an end date of the 15th becomes
                        // Operate_Date before the 16th.
                        DateTime endDay = System.DateTime.Parse(endDate);
                        string date = endDay.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        SqlCondition += " AND Operate_Date<'" + date + "'";
                        this.txtEndDate.Text = endDate;
                        this.IfSearch = true;
                    }
                    else
                    {
                        this.txtEndDate.Text = "";
                    }
                    string dateRule = context.GetStringFromQueryString("daterule");
                    if (!string.IsNullOrEmpty(dateRule))
                    {
                        try
                        {
                            // The selection is cleared first. If FindByValue finds no item,
                            // setting Selected on null throws, the catch swallows it, and the list
                            // stays cleared.
                            ddlDateRule.ClearSelection();
                            ddlDateRule.Items.FindByValue(dateRule).Selected = true;
                        }
                        catch
                        {
                        }
                    }
                }
                
                // The total is counted once and kept in ViewState. BindPager builds the page links
                // from it on every later callback, not from the rows of one page.
                RdCnt = PRINENOR.BizComponents.Member.API.Member.GetAccountBookDataListCnt(SqlCondition, memberID);
            }
        }

        /// <summary>
        /// Fetches one page of PageSize rows with the stored filter and order, then binds the
        /// repeater and, when rows exist, the pager. On any exception the message goes into result,
        /// which the callback returns instead of list HTML, and false is returned.
        /// </summary>
        private bool LoadMainData(int currPage)
        {
            try
            {
                string orderBy = this.OrderBy;
                DataTable dt = PRINENOR.BizComponents.Member.API.Member.GetAccountBookDataList(currPage, this.PageSize, this.memberID, this.SqlCondition, orderBy);
                
                this.BindDataAndPager(currPage, dt);
               
                return true;
            }
            catch (Exception ex)
            {
                base.result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }

            
        }
        #endregion 页面初始化

        /// <summary>
        /// For PageTo, pageIndex must be an integer string or Int32.Parse throws. The loaded page
        /// is rendered from rpMain into HTML and stored in result for GetCallbackResult.
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            //本页面使用局部刷新方法进行数据获取
            if (actName == "PageTo")
            {
                bool result_LoadMainData = LoadMainData(Int32.Parse(pageIndex));
                if (!result_LoadMainData)
                {
                    return;
                }

                PRINENOR.Utils.Control contorl = new PRINENOR.Utils.Control();

                base.result = contorl.RenderControl(rpMain);
                return;
            }




            // Other actions need customArg in the form "ids$name"; without a '$' the index 1
            // lookup throws.
            string pageName = customArg.Split('$')[1];
            string ids = customArg.Split('$')[0];

            if (ids.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }
        }

        protected void lbnExportToExcel_Click(object sender, System.EventArgs e)
        {
            string orderBy = this.OrderBy;
            // Page 1 with Int32.MaxValue as the page size fetches every row matching the stored
            // filter, not just the visible page.
            DataTable dtb = PRINENOR.BizComponents.Member.API.Member.GetAccountBookDataList(1, Int32.MaxValue, this.memberID, this.SqlCondition, orderBy);

            #region
            //一、初始化列
            DataTable dtbResult = new DataTable();
            dtbResult.TableName = "账户流水";
            List<DataColumn> columns = new List<DataColumn>()
            {
                new DataColumn() { ColumnName = "Operate_Date", Caption = "时间" },
                new DataColumn() { ColumnName = "Pre_Amount", Caption = "上期余额" },
                new DataColumn() { ColumnName = "This_Amount", Caption = "发生金额" },
                new DataColumn() { ColumnName = "After_Amount", Caption = "本期余额" },
                new DataColumn() { ColumnName = "Remark", Caption = "摘要" }
            };
            // Each new column keeps the string DataType of a parameterless DataColumn, so values
            // are copied as text. A column missing from the source table makes the row copy throw.
            foreach (DataColumn column in columns)
            {
                DataColumn newColumn = new DataColumn();
                newColumn.ColumnName = column.ColumnName;
                newColumn.DataType = column.DataType;
                newColumn.Caption = column.Caption;
                dtbResult.Columns.Add(newColumn);
            }

            //二、写入记录
            foreach (DataRow row in dtb.Rows)
            {
                DataRow newRow = dtbResult.NewRow();
                foreach (DataColumn column in dtbResult.Columns)
                {
                    newRow[column.ColumnName] = row[column.ColumnName];
                }
                dtbResult.Rows.Add(newRow);
            }

            //三、导出Excel
            List<DataTable> dtbs = new List<DataTable>() { dtbResult };
            ExcelHelper.ExportToExcel_AspNet(dtbResult.TableName, dtbs,"");
            #endregion
        }

        #region 搜索及筛选

        /// <summary>
        /// Puts the current inputs into the query string with issearch=1 and redirects, so
        /// Page_Load rebuilds the filter on a fresh first request. pagesize is carried over only
        /// when present, which keeps a custom page size applied in OnInit.
        /// </summary>
        public void btnSearch_Click(object sender, System.EventArgs e)
        {
            string dateRule = ddlDateRule.SelectedValue;
            string beginDate = txtBeginDate.Text.Trim();
            string endDate = txtEndDate.Text.Trim();
            string parm = "begindate=" + beginDate + "&enddate=" + endDate + "&daterule=" + dateRule + "&issearch=1";
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                parm = parm + "&pagesize=" + Request.QueryString["pagesize"]; ;
            }

            Response.Redirect(this.Request.CurrentExecutionFilePath + "?" + parm, true);
        }
        #endregion

        #region 自定义属性
        protected override Repeater RpMainData
        {
            get { return this.rpMain; }
        }
        #endregion 自定义属性


    }
}
