/*
 * Lists database backup records with paging, a keyword search on the operator, a backup date range
 * and single-record delete. Page_Load builds the SQL filter in SqlCondition from the query string
 * and counts the matches into RdCnt on first load. Act then serves two kinds of request: paging,
 * which loads and renders the requested page of rows, and Del, which removes one backup and
 * reports the outcome through result. Searching always goes through a redirect from
 * btnSearch_Click, so the filter is only ever built from query values in Page_Load.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.FX.Core.Model;
using PRINENOR.FX.Core.Business;
using PRINENOR.FX.WebBase;
using PRINENOR.FX.Core.Config;
using PRINENOR.Utils;

namespace PRINENOR.FX.Web.admin.tools
{
    /// <summary>
    /// 数据库备份记录列表
    /// </summary>
    public partial class database_backup_editlist : PRINENOR.FX.WebBase.BasePage_Admin_EditList_Pager_NoFresh
    {
        #region 页面控件

        protected System.Web.UI.HtmlControls.HtmlForm Form1;

        protected System.Web.UI.ScriptManager ScriptManager1;
        protected System.Web.UI.UpdatePanel UpdatePanel1;

        protected System.Web.UI.WebControls.DropDownList ddlSearchField;
        protected System.Web.UI.WebControls.TextBox txtKeyWords;
        protected System.Web.UI.WebControls.DropDownList ddlDateRule;
        protected PRINENOR.Controls.TextBox txtBeginDate;
        protected PRINENOR.Controls.TextBox txtEndDate;
        protected System.Web.UI.WebControls.Button btnSearch;

        protected System.Web.UI.WebControls.Repeater myRepeater;
        protected System.Web.UI.WebControls.HiddenField hfCurrPage;

        #endregion
        

        #region 页面初始化、参数传递、权限验证
        
        /// <summary>
        /// 页面初始加载
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            // Set on every request, before the postback check, so it applies to paging and delete
            // calls as well.
            this.UseFreshToken = false;

            if (!this.Page.IsPostBack)
            {
                // The current page index is saved into the hidden field only on first load.
                this.SaveCurrentPageIndex(hfCurrPage);
                this.IfSearch = false;

                /*
                   数据列表默认查询过滤条件设置在此
                */
                this.SqlCondition = "1>0";

                //-- 验证查询标志--
                if (Request.QueryString["issearch"] == null)
                {
                    // 1.默认查询
                    // 1.2.默认日期起始为一个月前
                    txtBeginDate.Text = DateTime.Today.AddMonths(-1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    // The condition starts as the always-true 1>0 so that every filter can simply
                    // append AND; with no issearch flag, it shows backups made on or after one
                    // month before today.
                    SqlCondition += " AND Backup_Date>='" + txtBeginDate.Text + "'";
                    this.IfSearch = true;
                }
                else
                {
                    // Both values go through the injection filter, and a keyword clause needs both
                    // of them.
                    string keyWords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                    string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                    if (!string.IsNullOrEmpty(keyWords) && !string.IsNullOrEmpty(searchField))
                    {
                        SqlCondition += " AND";

                        txtKeyWords.Text = keyWords;

                        string searchFieldStr = "";
                        if (!string.IsNullOrEmpty(searchField))
                        {
                            // searchfield 1 maps to Operator_Code and 2 to Operator_Name; anything
                            // else throws and ends the page with an error.
                            if (searchField == "1")
                            {
                                searchFieldStr = "Operator_Code";
                            }
                            else if (searchField == "2")
                            {
                                searchFieldStr = "Operator_Name";
                            }
                            else
                            {
                                throw new Exception("未知的searchField:" + searchFieldStr);
                            }
                        }
                        SqlCondition += " " + searchFieldStr;

                        // Single quotes are doubled to stay inside the literal, so a'b becomes
                        // a''b.
                        string keyWordsLiteral = keyWords.Replace("'", "''");
                        string searchType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                        // A missing searchtype behaves like 1, a contains match; 2 compares for
                        // equality.
                        if (!string.IsNullOrEmpty(searchType))
                        {
                            if (searchType == "1")
                            {
                                SqlCondition += " LIKE '%" + keyWordsLiteral + "%'";
                            }
                            else if (searchType == "2")
                            {
                                SqlCondition += " ='" + keyWordsLiteral + "'";
                            }
                        }
                        else
                        {
                            SqlCondition += " LIKE '%" + keyWordsLiteral + "%'";
                        }

                        try
                        {
                            ddlSearchField.ClearSelection();
                            // If the value is not in the list, FindByValue yields null and the
                            // empty catch leaves nothing selected.
                            ddlSearchField.Items.FindByValue(searchField).Selected = true;
                        }
                        catch { }

                        this.IfSearch = true;
                    }

                    string beginDate = Request.QueryString["begindate"];
                    if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                    {
                        // The begin date is written in invariant form with a time part,
                        // independent of the server culture.
                        SqlCondition += " AND Backup_Date>='" + DateTime.Parse(beginDate).ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture) + "'";
                        txtBeginDate.Text = beginDate;
                        this.IfSearch = true;
                    }
                    string endDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                    {
                        DateTime dtEndDate = DateTime.Parse(endDate);
                        // Adding one day and comparing with < includes the whole end day: an end
                        // date of day D becomes Backup_Date < D+1 at midnight.
                        string endDateStr = dtEndDate.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        SqlCondition += " AND Backup_Date<'" + endDateStr + "'";
                        txtEndDate.Text = endDate;
                        this.IfSearch = true;
                    }

                    // Only the dropdown is restored; the date rule never changes the condition.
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
                }

                // The first count uses the finished condition; later counts happen only in Act for
                // CompletePageTo.
                this.RdCnt = backup.GetDataListCnt(this.SqlCondition);
            }
        }

        #endregion


        #region 数据列表翻页操作

        
        /// <summary>
        /// 加载主数据
        /// </summary>
        /// <param name="currPage"></param>
        private bool LoadMainData(int currPage)
        {
            try
            {
                // Newest first by RID in both forms; SQL2000 casts RID to int for the ordering.
                string sort = (DBConfig.DBVersion == DBVersion.SQL2000) ? "cast(RID as int) DESC" : "RID DESC";

                DataTable dt = backup.GetDataList(currPage, this.PageSize, SqlCondition, sort);

                this.BindDataAndPager(currPage, dt);

                return true;
            }
            catch (Exception ex)
            {
                // The exception text becomes the result, and false makes Act return without
                // rendering.
                result = "绑定数据时发生异常：" + ex.Message;

                return false;
            }
        }

        /// <summary>
        /// 执行操作
        /// </summary>
        /// <param name="actName"></param>
        /// <param name="customArg"></param>
        /// <param name="pageIndex"></param>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                //统计记录数
                if (actName == "CompletePageTo")
                {
                    // Only CompletePageTo recounts the rows; PageTo keeps the RdCnt already held.
                    this.RdCnt = backup.GetDataListCnt(this.SqlCondition);
                }
                //翻页
                if (!LoadMainData(int.Parse(pageIndex)))
                    return;

                // The HTML of the bound repeater is returned as the result.
                this.result = new PRINENOR.Utils.Control().RenderControl(this.myRepeater);

                return;
            }
            else
            {
                //组织参数
                string reqMainKey = customArg.Split('$')[1];

                // customArg is split as ids$key, which needs at least one '$'; an empty id part
                // writes ERROR| and ends the response.
                string keyIDs = customArg.Split('$')[0];
                if (keyIDs.Length == 0)
                {
                    Response.Write("ERROR|参数[ids]的长度为0!");
                    Response.End();
                }
                string[] arrIDs = keyIDs.Split(',');

                string errorInfo = string.Empty;

                #region 删除
                if (actName == "Del")
                {
                    // Only one backup can be deleted per request; a comma-separated list of more
                    // than one id is refused with a message.
                    if (arrIDs.Length > 1)
                    {
                        this.result = "每次只能选中一项进行删除！";
                        return;
                    }

                    try
                    {
                        string error = null;
                        // A non-numeric id makes int.Parse throw, which the catch reports as a
                        // failed delete. Delete also takes the current employee's code and name
                        // and returns its reason in error when it fails.
                        if (!backup.Delete(int.Parse(keyIDs), this.EmployeeID, this.EmployeeName, out error))
                        {
                            this.result = "删除失败：" + error;
                        }
                        else
                        {
                            this.result = "删除成功！";
                        }
                    }
                    catch (Exception ex)
                    {
                        this.result = "删除失败：" + ex.Message;
                    }
                }
                #endregion
            }
        }

        #endregion

        /// <summary>
        /// 搜索
        /// </summary>
        public void btnSearch_Click(object sender, System.EventArgs e)
        {
            // Text equal to the keyword tooltip counts as no keyword.
            string keyWords = txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : txtKeyWords.Text.Trim();
            string searchField = this.ddlSearchField.SelectedValue;
            string searchType = "1";
            string dateRule = ddlDateRule.SelectedValue;
            string beginDate = txtBeginDate.Text.Trim();
            string endDate = txtEndDate.Text.Trim();

            // The search is replayed through the query string with issearch=1, and searchtype is
            // always 1, a contains match. Only the keyword is URL-encoded.
            string parastr = "begindate=" + beginDate + "&enddate=" + endDate + "&daterule=" + dateRule + "&keywords=" + Server.UrlEncode(keyWords) + "&searchfield=" + searchField + "&searchtype=" + searchType + "&issearch=1";
            // An existing pagesize is carried over to the redirected request.
            if (!string.IsNullOrEmpty(this.Request.QueryString["pagesize"]))
            {
                parastr += "&pagesize=" + this.Request.QueryString["pagesize"];
            }
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + parastr, true);
        }

        #region 其它

        /// <summary>
        /// Gives the base paging code the repeater it binds rows into.
        /// </summary>
        protected override Repeater RpMainData { get { return myRepeater; } }
        /// <summary>
        /// Business object for backups, used by Page_Load and Act to count, list and delete
        /// records.
        /// </summary>
        private PRINENOR.FX.Core.Business.DatabaseBackup backup = new PRINENOR.FX.Core.Business.DatabaseBackup();

        #endregion
    }
}
