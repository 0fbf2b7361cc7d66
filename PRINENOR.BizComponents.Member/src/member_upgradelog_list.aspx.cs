/*
 * Lists member level-change log rows with paging, keyword and date search, and Excel export. On a
 * first, non-postback request Page_Load builds a SQL WHERE clause in SqlCondition from
 * query-string filters, or defaults to the last month when issearch is absent, and stores the
 * matching row count in RdCnt. Paging calls arrive through the overridden Act, which loads one
 * page with LoadMainData and puts the rendered repeater HTML in result. btnSearch_Click filters
 * nothing itself: it redirects back with the filters in the query string, so each search is built
 * by Page_Load. The export reads SqlCondition and OrderBy to fetch all matching rows.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.BizComponents.Member.Core.Business;
using PRINENOR.FX.Core.Config;
using PRINENOR.Utils;
using System.Collections.Generic;
using System.Globalization;
using PRINENOR.BizComponents.CommonEntities.Enums.BasicData;

namespace PRINENOR.BizComponents.Member
{
    /// <summary>
    /// 会员升级日志
    /// </summary>
    public partial class member_upgradelog_list : PRINENOR.BizComponents.Member.ClassLibrary.BasePage_EditList_Pager_NoFresh
    {
        private void Page_Load(object sender, EventArgs e)
        {
            // Filters and the row count are built only when the page is not posting back.
            if (!Page.IsPostBack)
            {
                base.SaveCurrentPageIndex(this.hfCurrPage);
                this.IfSearch = false;

                // "1>0" is always true, so each later clause can simply begin with " AND".
                this.SqlCondition = "1>0";
                // Newest entries first, by RID.
                this.OrderBy = "RID DESC";

                // A missing issearch means the page was opened directly rather than through the
                // search redirect. The default begins one month back; AddMonths clamps to the
                // month's length, so opening on the 31st of March starts from the 28th or 29th of
                // February.
                if (Request.QueryString["issearch"] == null)
                {
                    //默認顯示一定時間范圍內的
                    this.txtBeginDate.Text = DateTime.Now.AddMonths(-1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    this.SqlCondition += " AND Change_Date>='" + this.txtBeginDate.Text + "'";

                    this.IfSearch = true;
                }
                else
                {
                    //關鍵字
                    string keywords = this.Request.QueryString["keywords"];
                    //查詢的字段
                    string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(this.Request.QueryString["searchfield"]);
                    //關鍵字
                    if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(searchField))
                    {
                        // The keyword clause is added only when both keywords and searchfield are
                        // present.
                        this.SqlCondition += " AND";
                        this.txtKeyWords.Text = keywords;
                        // Doubling single quotes keeps the keyword inside the SQL string literal;
                        // for example O'Neil becomes O''Neil.
                        string keywordsLiteral = keywords.Replace("'", "''");

                        string field = "";
                        if (!string.IsNullOrEmpty(searchField))
                        {
                            // "1" searches MemberID and "2" searches Operator_Name; any other
                            // value throws, and nothing in Page_Load catches it.
                            if (searchField == "1")
                                field = "MemberID"; // 会员ID，默认为会员编码
                            else if (searchField == "2")
                                field = "Operator_Name"; //操作员姓名 
                            else
                                throw new Exception("未知的searchField:" + field);
                        }
                        this.SqlCondition += " " + field;

                        // matchType is fixed at "1", so the keyword is always a substring match;
                        // keyword 12 with searchfield 1 appends " AND MemberID LIKE '%12%'".
                        string matchType = "1"; //匹配方式  1-模糊匹配  2-完全匹配
                        if (!string.IsNullOrEmpty(matchType))
                        {
                            if (matchType == "1")
                                this.SqlCondition += " LIKE '%" + keywordsLiteral + "%'";
                            else if (matchType == "2")
                                this.SqlCondition += " ='" + keywordsLiteral + "'";
                        }
                        else
                        {
                            this.SqlCondition += " LIKE '%" + keywordsLiteral + "%'";
                        }
                        //选择下拉项
                        try
                        {
                            this.ddlSearchField.ClearSelection();
                            // FindByValue returns null for a value not in the list; the resulting
                            // exception is swallowed, which leaves nothing selected.
                            this.ddlSearchField.Items.FindByValue(searchField).Selected = true;
                        }
                        catch { }

                        this.IfSearch = true;
                    }

                    //開始日期
                    string beginDate = Request.QueryString["begindate"];
                    // A begin date that fails DataValidator.IsDateTime is ignored without any
                    // message.
                    if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                    {
                        this.SqlCondition += " AND Change_Date>='" + beginDate + "'";
                        this.txtBeginDate.Text = beginDate;
                        this.IfSearch = true;
                    }
                    //結束日期
                    string endDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                    {
                        // The end date counts as a whole day: an end date of the 10th becomes
                        // Change_Date < the 11th, so rows at any time on the 10th are kept.
                        DateTime endDateTime = DateTime.Parse(endDate);
                        string endDateTimeNext = endDateTime.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                        this.SqlCondition += " AND Change_Date<'" + endDateTimeNext + "'";
                        this.txtEndDate.Text = endDate;
                        this.IfSearch = true;
                    }

                    //日期范围
                    string dateRule = context.GetStringFromQueryString("daterule");
                    // daterule only restores the dropdown selection; it adds nothing to
                    // SqlCondition.
                    if (!string.IsNullOrEmpty(dateRule))
                    {//选择下拉项

                        try
                        {
                            this.ddlDateRule.ClearSelection();
                            this.ddlDateRule.Items.FindByValue(dateRule).Selected = true;
                        }
                        catch { }
                    }
                }
                // Counted once, with the finished condition, for the pager to use.
                this.RdCnt = this.log.GetDataListCnt(this.SqlCondition);

            }

        }

        /// <summary>
        /// Loads one page of rows into the repeater and pager; returns false with the message in
        /// result if anything throws.
        /// </summary>
        private bool LoadMainData(int currPage)
        {
            try
            {
                string orderBy = this.OrderBy;
                // Only the exact strings "RID ASC" and "RID DESC" are rewritten, to cast(RID as
                // int) on SQL Server 2000; any other ordering passes through unchanged.
                if (orderBy == "RID ASC")
                    orderBy = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) ASC" : "RID ASC";
                else if (orderBy == "RID DESC")
                    orderBy = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) DESC" : "RID DESC";

                DataTable dtMainData = this.log.GetDataList(currPage, PageSize, this.SqlCondition, orderBy);
                base.BindDataAndPager(currPage, dtMainData);
                return true;
            }
            catch (Exception ex)
            {
                this.result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        protected override void Act(string actName, string customArg, string pageIndex)
        {
            // PageTo only loads the requested page, while CompletePageTo recounts rows first so
            // the pager reflects current data.
            if (actName == "PageTo" || actName == "CompletePageTo")
            {//跳頁||傳個別頁數
                if (actName == "CompletePageTo")
                {
                    this.RdCnt = this.log.GetDataListCnt(this.SqlCondition);
                }
                // int.Parse throws on a non-numeric pageIndex, and that exception is not caught
                // here.
                bool bResult = LoadMainData(int.Parse(pageIndex));
                if (!bResult)
                    return;

                // The repeater is rendered to HTML and handed back through result.
                this.result = new PRINENOR.Utils.Control().RenderControl(this.myRepeater);
                return;
            }

            // Other actions expect customArg in the form "ids$newvalue"; without a '$' the split
            // yields one element and reading index 1 throws.
            string ids = customArg.Split('$')[0];
            string newvalue = customArg.Split('$')[1];

            // An empty ids part gets an "ERROR|" reply and the response ends.
            if (ids.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }

        }

        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            //取出数据
            string orderBy = this.OrderBy;
            // Uses the unpaged overload, so all rows matching the current condition are exported.
            DataTable dtSource = this.log.GetDataList(this.SqlCondition, orderBy);

            System.Data.DataTable dtReturn = new System.Data.DataTable();
            dtReturn.TableName = "会员升级日志";

            // This list sets which source columns are exported, in what order, and their captions;
            // each DataColumn keeps the default string DataType.
            foreach (DataColumn dcTmp in new List<DataColumn>()
            {
                new DataColumn(){ColumnName="Change_Date",Caption="升级时间"},       
                new DataColumn(){ColumnName="MemberID",Caption="会员ID"},       
                new DataColumn(){ColumnName="Member_Name",Caption="会员姓名"},     
                new DataColumn(){ColumnName="Old_Level_Name",Caption="老级别"},                     
                new DataColumn(){ColumnName="New_Level_Name",Caption="新级别"},  
                new DataColumn(){ColumnName="Operator_Type", Caption="操作员类型"},
                new DataColumn(){ColumnName="Operator_Code",Caption="操作员ID"},   
                new DataColumn(){ColumnName="Operator_Name",Caption="操作员姓名"},       
                new DataColumn(){ColumnName="Shop_Name",Caption="门店"}     
            })
            {
                System.Data.DataColumn dcDest = new System.Data.DataColumn();
                dcDest.ColumnName = dcTmp.ColumnName;
                dcDest.DataType = dcTmp.DataType;
                dcDest.Caption = dcTmp.Caption;
                dtReturn.Columns.Add(dcDest);
            }

            //填充源到返回
            foreach (System.Data.DataRow drSource in dtSource.Rows)
            {
                System.Data.DataRow drReturn_New = dtReturn.NewRow();
                foreach (System.Data.DataColumn dcDest in dtReturn.Columns)
                {
                    // Each listed column must exist in the source table; a missing name throws.
                    drReturn_New[dcDest.ColumnName] = drSource[dcDest.ColumnName];
                    if (dcDest.ColumnName == "Operator_Type")
                        drReturn_New[dcDest.ColumnName] = OperatorTypeConverter.Convert_Value_ToText(drSource[dcDest.ColumnName].ToString());
                }
                dtReturn.Rows.Add(drReturn_New);
            }

            System.Collections.Generic.List<DataTable> dts = new System.Collections.Generic.List<DataTable>();
            dts.Add(dtReturn);

            // The single table is passed to the export helper, with TableName giving the export
            // name.
            ExcelHelper.ExportToExcel_AspNet(dtReturn.TableName, dts, "");
        }

        public void btnSearch_Click(object sender, System.EventArgs e)
        {
            string keywords = this.txtKeyWords.Text.Trim();
            // Text equal to the tooltip placeholder counts as no keyword.
            keywords = keywords == keywords_ToolTip ? "" : keywords;

            string searchField = this.ddlSearchField.SelectedValue;
            string dateRule = this.ddlDateRule.SelectedValue;
            string beginDate = this.txtBeginDate.Text.Trim();
            string endDate = this.txtEndDate.Text.Trim();

            // Only keywords is URL-encoded; the other values go into the query string as they are.
            string queryString = "keywords=" + Server.UrlEncode(keywords) + "&searchfield=" + searchField
                + "&begindate=" + beginDate + "&enddate=" + endDate + "&daterule=" + dateRule;
            queryString += "&issearch=1";
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
                queryString += "&pagesize=" + Request.QueryString["pagesize"];

            // Passing true ends this response, and the redirected request rebuilds the filter in
            // Page_Load.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + queryString, true);

        }

        /// <summary>
        /// 具体操作列表的Repeater对象（列表行），由实现具体的Act方法操作该列表相关内容
        /// </summary>
        protected override System.Web.UI.WebControls.Repeater RpMainData
        {
            get { return this.myRepeater; }
        }

        /// <summary>
        /// Data access for the level-change log, shared by counting, paging and export.
        /// </summary>
        private MemberLevelChangeLog log = new MemberLevelChangeLog();

    }
}
