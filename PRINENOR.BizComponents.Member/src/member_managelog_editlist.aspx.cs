/*
 * Builds a paged, searchable list of member key-information change records and exports the
 * filtered rows to Excel. On the first request Page_Load turns the query string into a SQL WHERE
 * fragment in SqlCondition, fills the search controls and stores the total count in RdCnt. Paging
 * calls then come through Act, which loads one page with LoadMainData and returns the rendered
 * repeater HTML. The search button does not filter directly: it redirects to this page with the
 * criteria in the query string, and Page_Load rebuilds the condition from there. The Excel export
 * reuses SqlCondition and OrderBy without paging.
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
using PRINENOR.FX.WebBase;
using PRINENOR.BizComponents.Member.Entities.Enums;
using PRINENOR.BizComponents.Member.ClassLibrary;
using PRINENOR.BizComponents.Member.Core.Business;
using PRINENOR.Utils;

namespace PRINENOR.BizComponents.Member
{
    /// <summary>
    /// 会员管理日志列表
    /// </summary>
    public partial class member_managelog_editlist : BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// 会员基本信息变更历史
        /// </summary>
        MemberKeyInfoHistory log = new MemberKeyInfoHistory();

        /// <summary>
        /// Page_Load
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">EventArgs</param>
        private void Page_Load(object sender, EventArgs e)
        {
            // Condition, order and count are set only on the first request; Act and the export
            // handler later read SqlCondition, OrderBy and RdCnt as left here.
            if (!Page.IsPostBack)
            {
                this.SaveCurrentPageIndex(this.hfCurrPage);
                //初始化变量
                IfSearch = false;
                // "1>0" is an always-true seed, so each filter below can be appended uniformly as
                // " AND ...".
                this.SqlCondition = "1>0";
                this.OrderBy = "RID DESC";

                //判断是首次加载页面还是执行搜索
                var issearch = this.Request.QueryString["issearch"];
                // Without issearch the page is a plain first visit and shows only the last month
                // of records; any search redirect includes issearch=1 and takes the else branch.
                if (issearch == null)
                {
                    //加载搜索默认值
                    this.txtBeginDate.Text = DateTime.Now.AddMonths(-1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    this.SqlCondition += " AND Operate_Date>='" + txtBeginDate.Text + "'";

                    IfSearch = true;
                }
                else//搜索
                {
                    //如果包括关键字
                    string keywords = Request.QueryString["keywords"];
                    string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                    // The keyword filter applies only when both the keyword and the search field
                    // are present; otherwise the keyword is ignored.
                    if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(searchField))
                    {
                        this.SqlCondition += " AND";
                        this.txtKeyWords.Text = keywords;
                        // Doubling single quotes keeps the keyword inside its SQL string literal;
                        // for example keyword O'Neil with searchfield 2 yields "1>0 AND
                        // Operator_Name LIKE '%O''Neil%'".
                        string keywordsLiteral = keywords.Replace("'", "''");
                        string strField = "";
                        if (!string.IsNullOrEmpty(searchField))
                        {
                            if (searchField == "1")
                            {
                                strField = "MemberID";
                            }
                            else if (searchField == "2")
                            {
                                strField = "Operator_Name";
                            }
                            else if (searchField == "3")
                            {
                                strField = "Remark";
                            }
                            else
                            {
                                // Any searchfield other than 1, 2 or 3 throws, and the exception
                                // leaves Page_Load uncaught.
                                throw new Exception("未知的searchField:"+searchField);
                            }
                        }
                        this.SqlCondition += " " + strField;

                        // The mode is fixed at "1", so the keyword is matched as a substring with
                        // LIKE '%...%'.
                        string strVagueOrAccurate = "1";
                        if (!string.IsNullOrEmpty(strVagueOrAccurate))
                        {
                            if (strVagueOrAccurate == "1")
                            {
                                this.SqlCondition += " LIKE '%" + keywordsLiteral + "%'";
                            }
                            else if (strVagueOrAccurate == "2")
                            {
                                this.SqlCondition += " ='" + keywordsLiteral + "'";
                            }
                        }
                        else//默认为模糊查询
                        {
                            this.SqlCondition += " LIKE '%" + keywordsLiteral + "%'";
                        }

                        try
                        {
                            this.ddlSearchField.ClearSelection();
                            // FindByValue returns null for an unknown value, and the resulting
                            // exception is swallowed, leaving the dropdown with no selection.
                            this.ddlSearchField.Items.FindByValue(searchField).Selected = true;
                        }
                        catch
                        { }

                        IfSearch = true;
                    }

                    //如果包括开始时间
                    string strStartDate = Request.QueryString["begindate"];
                    if (!string.IsNullOrEmpty(strStartDate))
                    {
                        // A begin date that does not validate is dropped silently, with no filter
                        // and no error.
                        if (DataValidator.IsDateTime(strStartDate))
                        {
                            this.SqlCondition += " AND Operate_Date>='" + strStartDate + "'";
                            this.txtBeginDate.Text = strStartDate;

                            IfSearch = true;
                        }
                    }

                    //如果包括结束时间
                    string strEndDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(strEndDate))
                    {
                        if (DataValidator.IsDateTime(strEndDate))
                        {
                            // The end date is turned into a strict "less than the next day" bound,
                            // so records at any time on the end date itself are included, which a
                            // plain <= on a midnight value would miss.
                            DateTime endDate = DateTime.Parse(strEndDate);
                            string dayAfterEndDate = endDate.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                            this.SqlCondition += " AND Operate_Date<'" + dayAfterEndDate + "'";
                            this.txtEndDate.Text = strEndDate;

                            IfSearch = true;
                        }
                    }

                    //包括从列表转过来的日期规则
                    string strFrom = context.GetStringFromQueryString("daterule");
                    // The date rule only restores the dropdown selection; it adds nothing to
                    // SqlCondition.
                    if (!string.IsNullOrEmpty(strFrom))
                    {
                        try
                        {
                            this.ddlDateRule.ClearSelection();
                            this.ddlDateRule.Items.FindByValue(strFrom).Selected = true;
                        }
                        catch
                        { }
                    }
                }

                // The total row count drives the pager and is computed once from the finished
                // condition.
                this.RdCnt = this.log.GetDataListCnt(this.SqlCondition);
            }
        }

        /// <summary>
        /// 加载主数据【参数currPage表示从第几页开始加载数据】
        /// </summary>
        /// <param name="currPage">页码</param>
        /// <returns></returns>
        private bool LoadMainData(int currPage)
        {
            try
            {
                //设置排序字段
                string strOrderBy = this.OrderBy;
                // Only the two RID orders are rewritten; any other OrderBy value passes through
                // unchanged.
                if (strOrderBy == "RID ASC")
                {
                    // When the configured database version is SQL2000, RID is cast to int so rows
                    // sort numerically; other versions sort on RID as is.
                    strOrderBy = (PRINENOR.FX.Core.Config.DBConfig.DBVersion == PRINENOR.FX.Core.Config.DBVersion.SQL2000) ? "cast(RID as int) ASC" : "RID ASC";
                }
                else if (strOrderBy == "RID DESC")
                {
                    strOrderBy = (PRINENOR.FX.Core.Config.DBConfig.DBVersion == PRINENOR.FX.Core.Config.DBVersion.SQL2000) ? "cast(RID as int) DESC" : "RID DESC";
                }

                DataTable dt = log.GetDataList(currPage, this.PageSize, this.SqlCondition, strOrderBy);
                this.BindDataAndPager(currPage, dt);
                return true;
            }
            catch (Exception ex)
            {
                // On failure the message goes into result and false is returned, so Act stops
                // before rendering the repeater.
                this.result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 自定义方法
        /// </summary>
        /// <param name="actName">方法名</param>
        /// <param name="customArg">自定义参数</param>
        /// <param name="pageIndex">页码</param>
        override protected void Act(string actName, string customArg, string pageIndex)
        {
            //页码跳转时的响应方法
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                //重新计算记录数
                if (actName == "CompletePageTo")
                {
                    // CompletePageTo recounts the rows before loading so the pager reflects
                    // current data; plain PageTo reuses the RdCnt already held.
                    this.RdCnt = this.log.GetDataListCnt(this.SqlCondition);
                }

                //加载数据
                if (!this.LoadMainData(int.Parse(pageIndex)))
                    return;
                // The rendered repeater HTML becomes the response result for the paging request.
                this.result = new PRINENOR.Utils.Control().RenderControl(this.myRepeater);

                return;
            }

            // customArg is read as "ids$defaultValue", with ids before the first '$'.
            string defaultValue = customArg.Split('$')[1];
            string ids = customArg.Split('$')[0];
            if (ids.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }
        }

        /// <summary>
        /// Excel导出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            //查询全部数据
            string strOrderBy = this.OrderBy;
            // This overload returns all matching rows without paging, and OrderBy is used without
            // the SQL2000 cast applied in LoadMainData.
            var dtExport = this.log.GetDataList(this.SqlCondition, strOrderBy);

            //创建一个新的Table来导出
            var exportTable = new System.Data.DataTable();
            exportTable.TableName = "会员管理日志";

            //列
            System.Data.DataColumn[] dcs = new System.Data.DataColumn[]
            {
                 new System.Data.DataColumn(){ColumnName="Operate_Date",Caption="操作时间"},
                 new System.Data.DataColumn(){ColumnName="MemberID",Caption="会员ID"},
                 new System.Data.DataColumn(){ColumnName="Member_Name",Caption="会员姓名"},
                 new System.Data.DataColumn(){ColumnName="Info_Type",Caption="修改内容"},
                 new System.Data.DataColumn(){ColumnName="Old_Value",Caption="原值"},
                 new System.Data.DataColumn(){ColumnName="New_Value",Caption="新值"},
                 new System.Data.DataColumn(){ColumnName="Operator_Type",Caption="操作员类型"},
                 new System.Data.DataColumn(){ColumnName="Operator_Name",Caption="操作员"},
                 new System.Data.DataColumn(){ColumnName="Remark",Caption="操作描述"},
                 new System.Data.DataColumn(){ColumnName="Shop_Name",Caption="门店"},
            };
            foreach (var item in dcs)
            {
                var tempColumn = new System.Data.DataColumn();
                tempColumn.ColumnName = item.ColumnName;
                // The template columns never set DataType, so this copies the DataColumn default,
                // string, and every export column holds text.
                tempColumn.DataType = item.DataType; //数据类型
                tempColumn.Caption = item.Caption; //显示的列名
                exportTable.Columns.Add(tempColumn);
            }

            //数据
            foreach (DataRow dr in dtExport.Rows)
            {
                DataRow tempRow = exportTable.NewRow();
                foreach (System.Data.DataColumn col in exportTable.Columns)
                {
                    // Each value is copied by column name; the Info_Type and Operator_Type values
                    // are then overwritten with their display text.
                    tempRow[col.ColumnName] = dr[col.ColumnName];

                    //将值存为明文
                    if (col.ColumnName == "Info_Type")
                    {
                        tempRow[col.ColumnName] = MemberKeyInfoTypeConverter.Convert_Value_ToText(dr[col.ColumnName].ToString());
                    }
                    else if (col.ColumnName == "Operator_Type")
                    {
                        tempRow[col.ColumnName] = PRINENOR.BizComponents.CommonEntities.Enums.BasicData.OperatorTypeConverter.Convert_Value_ToText(dr[col.ColumnName].ToString());
                    }
                }

                exportTable.Rows.Add(tempRow);
            }

            //导出数据表【导出文件名的前缀】
            List<DataTable> dts = new List<DataTable>();
            dts.Add(exportTable);
            PRINENOR.Utils.ExcelHelper.ExportToExcel_AspNet(exportTable.TableName, dts, "");
        }

        /// <summary>
        /// 点击搜索按钮后转到该方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            //关键字
            string strSearchKeyWords = (txtKeyWords.Text.Trim() == keywords_ToolTip) ? "" : txtKeyWords.Text.Trim();
            //搜索字段
            string strSearchField = ddlSearchField.SelectedValue;
            //日期规则
            string strDateRule = ddlDateRule.SelectedValue;
            //起始时间
            string strBeginDate = this.txtBeginDate.Text.Trim();
            //结束时间
            string strEndDate = this.txtEndDate.Text.Trim();

            //搜索参数
            string args = "keywords=" + Server.UrlEncode(strSearchKeyWords)
                + "&searchfield=" + strSearchField
                + "&begindate=" + strBeginDate
                + "&enddate=" + strEndDate
                + "&daterule=" + strDateRule
                + "&issearch=1";
            // An explicit pagesize in the current URL is carried over so the chosen page size
            // survives the search redirect.
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                args += "&pagesize=" + Request.QueryString["pagesize"];
            }

            //浏览器跳转
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + args, true);
        }

        /// <summary>
        /// 数据Repeater
        /// </summary>
        protected override System.Web.UI.WebControls.Repeater RpMainData
        {
            // Gives the base pager class the repeater that it binds and renders.
            get { return this.myRepeater; }
        }
    }
}
