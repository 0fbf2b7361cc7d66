/*
 * Lists one member's points ledger with Ajax paging, a date search and an Excel export, using the
 * Member API's point-book methods. Page_Load builds the filter, the sort order and the total count
 * once, on the first request, and keeps them in ViewState. PageTo callbacks reuse these values in
 * LoadMainData and return the rendered repeater as the callback result. The search button
 * redirects with the dates in the query string, so the filter is rebuilt from there.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.Modules.MyCenter.WebBase;
using PRINENOR.BizComponents.Member.API;
using PRINENOR.Utils;
using PRINENOR.FX.Core.Config;

namespace PRINENOR.Modules.MyCenter.account
{
    public partial class member_pointbook_list : BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// 获取主数据的列表控件。
        /// </summary>
        protected override System.Web.UI.WebControls.Repeater RpMainData
        {
            // Gives the base BindData the repeater to fill; the base property returns null.
            get { return this.rpMain; }
        }


        private string memberID;
        private void Page_Load(object sender, EventArgs e)
        {
            memberID = MemberID;
            // Ends the request when the base MemberID is empty, before any filter is built.
            if (string.IsNullOrEmpty(memberID))
            {
                Response.Write("参数[memberid]的值无效！");
                Response.End();
            }
            // Runs only on the first request. Later callbacks and postbacks read SqlCondition,
            // OrderBy, IfSearch and RdCnt from ViewState.
            if (!Page.IsPostBack)
            {
                this.SaveCurrentPageIndex(hfCurrPage);
                this.IfSearch = false;
                this.SqlCondition = "MemberID='" + memberID + "'";
                this.OrderBy = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) DESC" : "RID DESC"; ;
                if (Request.QueryString["issearch"] == null)//进入页面时默认显示最近六个月的数据 
                {
                    txtBeginDate.Text = DateTime.Now.AddMonths(-6).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    SqlCondition += " AND Operate_Date>='" + txtBeginDate.Text + "'";
                    IfSearch = true;
                }
                else
                {
                    string begindate = Request.QueryString["begindate"];
                    // A missing or invalid begin date clears the box and adds no lower bound.
                    if (!string.IsNullOrEmpty(begindate) && DataValidator.IsDateTime(begindate))
                    {
                        SqlCondition += " AND Operate_Date>='" + begindate + "'";
                        this.txtBeginDate.Text = begindate;
                        IfSearch = true;
                    }
                    else
                        this.txtBeginDate.Text = "";
                    string enddate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(enddate) && DataValidator.IsDateTime(enddate))
                    {
                        // The end bound is exclusive at the start of the day after the chosen one,
                        // so every entry on the end day itself is counted.
                        DateTime tempEnd = DateTime.Parse(enddate);
                        string endDateNextDay = tempEnd.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        SqlCondition += " AND Operate_Date<'" + endDateNextDay + "'";
                        this.txtEndDate.Text = enddate;
                        IfSearch = true;
                    }
                    else
                        this.txtEndDate.Text = "";

                    string daterule = context.GetStringFromQueryString("daterule");
                    if (!string.IsNullOrEmpty(daterule))
                        try
                        {
                            ddlDateRule.ClearSelection();
                            // When the value matches no item, FindByValue yields null and the
                            // assignment throws. The empty catch then leaves the list cleared.
                            ddlDateRule.Items.FindByValue(daterule).Selected = true;
                        }
                        catch { }
                }

                #region 加载数据 

                // The count is taken once and kept in ViewState. Paging callbacks build the pager
                // from it without recounting.
                this.RdCnt = Member.GetPointBookDataListCnt(this.SqlCondition,memberID);
                #endregion
            }
        }

        /// <summary>
        /// 装载数据。
        /// 使用通过repeater的数据源进行绑定的方式，实现列表。
        /// </summary>
        /// <param name="currPage"></param>
        /// <returns></returns>
        private bool LoadMainData(int currPage)
        {
            try
            {
                string orderBy=this.OrderBy;
                // Fetches only the requested page. BindDataAndPager binds the repeater and builds
                // the pager only when the table has rows.
                DataTable dtbMain = Member.GetPointBookDataList(currPage, PageSize, memberID, this.SqlCondition, orderBy);
                this.BindDataAndPager(currPage, dtbMain);
                return true;
            }
            catch (Exception ex)
            {
                // The exception text becomes the callback result, and the false return stops Act
                // from rendering the repeater.
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        protected override void Act(string actName, string customArg, string pageIndex)
        {
            switch (actName)
            {
                case "PageTo":
                    // int.Parse throws on a non-numeric page index, outside the catch in
                    // LoadMainData.
                    int currPage = int.Parse(pageIndex);
                    if (!LoadMainData(currPage))
                        return;
                    PRINENOR.Utils.Control ctlTool = new PRINENOR.Utils.Control();
                    // The repeater's rendered HTML is what GetCallbackResult sends back.
                    result = ctlTool.RenderControl(this.rpMain);
                    break;
                default:
                    // Any other action needs customArg in the form "ids$item"; a missing '$' makes
                    // args[1] throw.
                    string[] args = customArg.Split(new char[] { '$' });
                    string itemID = args[1];
                    string ids = args[0];
                    // Empty ids end the response with an ERROR text.
                    if (ids.Length == 0)
                    {
                        Response.Write("ERROR|参数[ids]的长度为0!");
                        Response.End();
                    }
                    string[] idsArray = ids.Split(',');
                    string rtn = string.Empty;

                    break;
            }
        }

        #region 导出Excel
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            string orderBy = this.OrderBy;
            // Page 1 with int.MaxValue rows exports every entry matching the stored filter and
            // order, not only the visible page.
            DataTable dtbMain = Member.GetPointBookDataList(1, int.MaxValue, memberID, this.SqlCondition, orderBy);
            DataTable dt = new DataTable();
            dt.TableName = "积分流水";
            List<DataColumn> cols = new List<DataColumn>() {
                  new DataColumn(){ ColumnName="Operate_Date", Caption="时间"}
                , new DataColumn(){ ColumnName="Pre_Quantity", Caption="上期积分"}
                , new DataColumn(){ ColumnName="This_Quantity", Caption="发生积分"}
                , new DataColumn(){ ColumnName="After_Quantity", Caption="本期积分"}
                , new DataColumn(){ ColumnName="Remark", Caption="摘要"}
            };
            // The new columns keep the string type of a parameterless DataColumn, so values are
            // copied as text.
            foreach (var item in cols)
            {
                DataColumn col = new DataColumn();
                col.ColumnName = item.ColumnName;
                col.DataType = item.DataType;
                col.Caption = item.Caption;
                dt.Columns.Add(col);
            }
            //填充值
            foreach (DataRow dr in dtbMain.Rows)
            {
                DataRow exportRow = dt.NewRow();
                foreach (DataColumn col in dt.Columns)
                {
                    exportRow[col.ColumnName] = dr[col.ColumnName];
                }
                dt.Rows.Add(exportRow);
            }
            List<DataTable> lstDT = new List<DataTable>();
            lstDT.Add(dt);
            ExcelHelper.ExportToExcel_AspNet(dt.TableName, lstDT, "");
        }
        #endregion

        #region 查询

        /// <summary>
        /// Rebuilds the search as query-string values with issearch=1 and redirects, so the next
        /// first request applies them. pagesize is passed on only if it was in the current URL.
        /// </summary>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            string daterule = ddlDateRule.SelectedValue;
            string begindate = this.txtBeginDate.Text.Trim();
            string enddate = this.txtEndDate.Text.Trim();
            string searchQuery = "begindate=" + begindate + "&enddate=" + enddate + "&daterule=" + daterule + "&issearch=1";
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                searchQuery += "&pagesize=" + Request.QueryString["pagesize"];
            }

            Response.Redirect(Request.CurrentExecutionFilePath + "?" + searchQuery, true);
        }
        #endregion
    }
}
