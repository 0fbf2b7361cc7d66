/*
 * Lists the current shop's scheduled SMS sends with paging and with keyword, send-reason and
 * date-range filters. Filters travel in the query string: btnSearch_Click builds the URL and
 * redirects. On the first request, Page_Load turns those parameters into the base page's
 * SqlCondition and counts the matching rows. Act serves paging requests by fetching one page with
 * that condition and rendering the repeater into result. Without issearch, the list defaults to
 * sends planned from today onward.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Utils;
using System.Globalization;
using PRINENOR.FX.Core.Config;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Modules.Membershop.Core.Business.SMS;

namespace PRINENOR.Modules.Membershop.sms
{
    public partial class sms_send_editlist : BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// Shared by the row count in Page_Load and Act and by the page fetch in LoadMainData.
        /// </summary>
        private SMSSend smsSend = new SMSSend();

        private void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                //根据发送目的加载下拉选项
                LoadSMSSendReasonItems();//此行代码必须放在SearchField初始化前面

                base.SaveCurrentPageIndex(hfCurrPage);//保存当前访问的页码

                IfSearch = false;

                // Every condition starts from the current shop; each filter below is appended with
                // AND.
                base.SqlCondition = "Shop_Code='" + this.ShopCode + "'";
                this.OrderBy = "RID DESC";//默认值

                if (Request.QueryString["issearch"] == null)//如果未使用查询工具进行关键词查询
                {
                    //加载短消息发送计划查询开始日期
                    this.txtBeginDate.Text = DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    base.SqlCondition += " AND Planning_Send_Date>='" + this.txtBeginDate.Text + "'";//默认加载当日短消息
                    IfSearch = true;
                }
                else
                {
                    // A keyword filter is applied only when both the keyword and the search field
                    // are present.
                    string keywords = PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                    string searchField = PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                    if (!String.IsNullOrEmpty(keywords) && !String.IsNullOrEmpty(searchField))
                    {
                        base.SqlCondition += " AND";
                        this.txtKeyWords.Text = keywords;
                        ////查询字段
                        string searchFieldName = "";
                        if (!String.IsNullOrEmpty(searchField))
                        {
                            if (searchField == "1")//短信内容
                            {
                                searchFieldName = "SMS_Content";
                            }
                            else if (searchField == "2")//操作员姓名
                            {
                                searchFieldName = "Operator_Name";
                            }
                            else if (searchField == "3")//短信接口名称
                            {
                                searchFieldName = "SMS_Interface_Name";
                            }
                            else
                            {
                                // Any search field other than 1, 2 or 3 throws, which aborts the
                                // page load.
                                throw new Exception("未知的searchField:" + searchFieldName);
                            }
                        }
                        base.SqlCondition += " " + searchFieldName;
                        string sqlKeywords = keywords.Replace("'", "''");
                        // fuzzyQueryMode is fixed to "1", so the LIKE branch is always taken;
                        // keyword "abc" with field "1" appends " SMS_Content LIKE '%abc%'".
                        string fuzzyQueryMode = "1";
                        ////查询条件
                        if (!String.IsNullOrEmpty(fuzzyQueryMode))
                        {
                            if (fuzzyQueryMode == "1")//模糊查询
                            {
                                base.SqlCondition += " LIKE '%" + sqlKeywords + "%'";
                            }
                            else if (fuzzyQueryMode == "2")//精确查询
                            {
                                base.SqlCondition += " ='" + sqlKeywords + "'";
                            }
                        }
                        else
                        {
                            //默认为模糊查询
                            base.SqlCondition += " LIKE '%" + sqlKeywords + "%'";
                        }

                        try
                        {
                            this.ddlSearchField.ClearSelection();
                            // FindByValue returns null for an unknown value, and the resulting
                            // exception is swallowed, leaving the list with no selection.
                            this.ddlSearchField.Items.FindByValue(searchField).Selected = true;
                        }
                        catch
                        {
                            //do nothing
                        }

                        IfSearch = true;
                    }

                    string sendReason = PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["sendreason"]);
                    if (!String.IsNullOrEmpty(sendReason))
                    {
                        // An empty send reason, the dropdown's first item, adds no condition.
                        base.SqlCondition += " AND Send_Reason='" + sendReason.Replace("'", "''") + "'";
                        IfSearch = true;
                        try
                        {
                            this.ddlSMSSendReason.ClearSelection();
                            this.ddlSMSSendReason.Items.FindByValue(sendReason).Selected = true;
                        }
                        catch
                        {
                            //do nothing
                        }
                    }

                    string beginDate = Request.QueryString["begindate"];
                    // Dates are only appended after DataValidator accepts them; invalid values are
                    // ignored rather than reported.
                    if (!String.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                    {
                        base.SqlCondition += " AND Planning_Send_Date>='" + beginDate + "'";
                        this.txtBeginDate.Text = beginDate;
                        IfSearch = true;
                    }
                    string endDate = Request.QueryString["enddate"];
                    if (!String.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                    {
                        DateTime endDt = DateTime.Parse(endDate);
                        //因页面展示的截止日期只到"日"，故需要加1天，且范围条件为"<"
                        string strEndDate = endDt.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                        base.SqlCondition += " AND Planning_Send_Date<'" + strEndDate + "'";
                        this.txtEndDate.Text = endDate;
                        IfSearch = true;
                    }

                    //加载"按日期"查询的模式
                    string strDateRule = this.context.GetStringFromQueryString("daterule");
                    if (!String.IsNullOrEmpty(strDateRule))
                    {
                        try
                        {
                            this.ddlDateRule.ClearSelection();
                            this.ddlDateRule.Items.FindByValue(strDateRule).Selected = true;
                        }
                        catch
                        {
                            //do nothing
                        }
                    }
                }

                // The total is counted once here; later paging reuses it unless Act receives
                // CompletePageTo.
                base.RdCnt = smsSend.GetDataListCnt(base.SqlCondition);
            }
        }

        /// <summary>
        /// 加载数据
        /// </summary>
        /// <param name="currPage">当前页</param>
        private bool LoadMainData(int currPage)
        {
            try
            {
                //在SQL2000下将"RID"的类型定义为nvarchar，顾需要进行特殊类型转换
                string strOrderBy = base.OrderBy;
                if (strOrderBy == "RID ASC")
                {
                    // Only the two RID orderings are rewritten for SQL2000; any other OrderBy is
                    // passed through unchanged.
                    strOrderBy = DBConfig.DBVersion == PRINENOR.FX.Core.Config.DBVersion.SQL2000 ? "cast(RID as int) ASC" : "RID ASC";
                }
                else if (strOrderBy == "RID DESC")
                {
                    strOrderBy = DBConfig.DBVersion == PRINENOR.FX.Core.Config.DBVersion.SQL2000 ? "cast(RID as int) DESC" : "RID DESC";
                }
                DataTable dt = smsSend.GetDataList(currPage, base.PageSize, base.SqlCondition, strOrderBy);
                base.BindDataAndPager(currPage, dt);
                return true;
            }
            catch (Exception ex)
            {
                // On failure the message goes into result and false is returned, so Act skips
                // rendering and the error text is what gets returned.
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                if (actName == "CompletePageTo")//跳页后查询数据
                {
                    // CompletePageTo recounts the rows before loading, while PageTo keeps the
                    // count from the first load.
                    base.RdCnt = smsSend.GetDataListCnt(base.SqlCondition);
                }

                // pageIndex is parsed with int.Parse, so a non-numeric value throws here.
                if (!LoadMainData(int.Parse(pageIndex)))
                {
                    return;
                }
                // The rendered repeater HTML becomes the response content for the paging request.
                this.result = new PRINENOR.Utils.Control().RenderControl(this.rpMain);
            }
            else
            {
                // customArg is read as ids and data keys separated by "$"; for example, "3,7$k"
                // gives ids "3,7" and dataKeys "k".
                string dataKeys = customArg.Split('$')[1];
                string ids = customArg.Split('$')[0];
                if (ids.Length == 0)
                {
                    // An empty id list writes an "ERROR|" message and ends the response.
                    Response.Write("ERROR|参数[ids]的长度为0!");
                    Response.End();
                }
                string[] splitedIDs = ids.Split(',');
            }
        }

        protected void ddlSMSSendReason_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing the send reason runs the same search, which redirects with the new filters.
            this.btnSearch_Click(sender, e);
        }

        /// <summary>
        /// 按关键词进行搜索
        /// </summary>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            // The placeholder tooltip text in the box counts as no keyword.
            string keywords = txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : txtKeyWords.Text.Trim();
            string searchField = ddlSearchField.SelectedValue;
            ////发送目的
            string strSendReason = this.ddlSMSSendReason.SelectedValue;
            string strDateRule = this.ddlDateRule.SelectedValue;
            //截止/开始日期
            string beginDate = this.txtBeginDate.Text.Trim();
            string endDate = this.txtEndDate.Text.Trim();
            // Only the keyword is URL-encoded; the other values go into the URL as they are, and
            // issearch=1 makes Page_Load apply them.
            string urlParams = "keywords=" + Server.UrlEncode(keywords) + "&searchfield=" + searchField + "&begindate=" + beginDate +
                "&enddate=" + endDate + "&daterule=" + strDateRule + "&sendreason=" + strSendReason + "&issearch=1";
            if (!String.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                // A page size from the current URL is carried over so the new search keeps it.
                urlParams += "&pagesize=" + Request.QueryString["pagesize"];
            }
            // Redirect with endResponse true stops this request once the URL is sent.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + urlParams, true);
        }


        /// <summary>
        /// 加载短信发送目的选项下拉框
        /// </summary>
        public void LoadSMSSendReasonItems()
        {
            // The first item has an empty value, which Page_Load treats as no send-reason filter.
            ddlSMSSendReason.Items.Add(new ListItem("发送目的", ""));
            Array Values = System.Enum.GetValues(typeof(PRINENOR.Modules.Membershop.Core.Enums.SMS.SMSSendReason));
            foreach (int Value in Values)
            {
                // Each enum value becomes an item whose value is its number as a string and whose
                // text comes from the converter; Page_Load matches these values against the
                // sendreason parameter.
                ListItem li = new ListItem(PRINENOR.Modules.Membershop.Core.Enums.SMS.SMSSendReasonConverter.Convert_Value_ToText(((int)Value).ToString()), ((int)Value).ToString());
                ddlSMSSendReason.Items.Add(li);
            }
        }

        protected override Repeater RpMainData
        {
            // Hands the repeater to the base page for its binding and paging.
            get { return this.rpMain; }
        }
    }
}
