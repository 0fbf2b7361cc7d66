/*
 * Lists SMS notification batches for expiring services, one page at a time, from
 * ProductServiceSMSNotifyMaster. On a first load, Page_Load turns the query string into
 * SqlCondition and OrderBy and counts the matches into RdCnt. Act reads those values to load and
 * render one page of rpMain per paging request. btnSearch_Click redirects back here with the form
 * fields in the query string, so every filter passes through Page_Load.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Globalization;
using PRINENOR.Utils;
using PRINENOR.FX.Core.Config;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Business.MemberService;

namespace PRINENOR.Modules.Membershop.memberservice
{
    public partial class serviceexpire_notify_bysms_logs : BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// Batch-level business object used for both the total count and the paged fetch.
        /// </summary>
        private ProductServiceSMSNotifyMaster smsNotifyMaster = new ProductServiceSMSNotifyMaster();

        private void Page_Load(object sender, System.EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                //保存[返回数据列表]的地址
                SaveCurrentPageIndex(hfCurrPage);
                
                IfSearch = false;//是否进行条件搜索
                // "1>0" always holds, giving a base condition that every filter below can extend
                // with " AND ...".
                SqlCondition = "1>0";//SQL条件
                OrderBy = "RID DESC";//排序条件
               
                //--处理搜索--
                string keywords;
                string searchField;
                string beginDate;
                string endDate;
                string daterule;
                // Without issearch, only batches from the last seven days are listed; for example,
                // run on the 10th it starts at the 3rd. The start box shows that date so a later
                // search carries it forward.
                if (Request.QueryString["issearch"] == null)//默认只统计最近7天的记录
                {
                    txtBeginDate.Text = DateTime.Now.AddDays(-7).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    SqlCondition += " AND Notify_Date>='" + txtBeginDate.Text + "'";
                    IfSearch = true;
                }
                else
                {
                    keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]); ;
                    searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                    // The keyword filter needs both values; if either is empty it is skipped,
                    // while the date filters still apply.
                    if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(searchField))
                    {
                        SqlCondition += " AND";
                        txtKeyWords.Text = keywords;
                        string sField = "";
                        if (!string.IsNullOrEmpty(searchField))
                        {
                            // Codes 1 to 3 map to SMS_Content, Operator_Name and
                            // SMS_Interface_Name; any other non-empty code throws out of
                            // Page_Load.
                            if (searchField == "1")
                            {
                                sField = "SMS_Content";
                            }
                            else if (searchField == "2")
                            {
                                sField = "Operator_Name";
                            }
                            else if (searchField == "3")
                            {
                                sField = "SMS_Interface_Name";
                            }
                            else
                            {
                                throw new Exception("未知的searchField:" + sField);
                            }
                        }
                        SqlCondition += " " + sField;
                        // Fixed to "1", so the keyword is matched as a substring with LIKE.
                        string sMatchMode = "1";
                        // Single quotes are doubled to keep the keyword inside the SQL literal;
                        // for example, ab'c gives SMS_Content LIKE '%ab''c%'.
                        string sKeywordLiteral = keywords.Replace("'", "''");
                        if (!string.IsNullOrEmpty(sMatchMode))
                        {
                            if (sMatchMode == "1")//模糊匹配
                            {
                                SqlCondition += " LIKE '%" + sKeywordLiteral + "%'";
                            }
                            else if (sMatchMode == "2")//精确匹配
                            {
                                SqlCondition += " ='" + sKeywordLiteral + "'";
                            }
                        }
                        else//默认[模糊匹配]
                        {
                            SqlCondition += " LIKE '%" + sKeywordLiteral + "%'";
                        }

                        // FindByValue gives null for a value not in the list, and the empty catch
                        // keeps the page loading; the filter is already applied.
                        try
                        {
                            ddlSearchField.ClearSelection();
                            ddlSearchField.Items.FindByValue(searchField).Selected = true;
                        }
                        catch { }

                        IfSearch = true;
                    }

                    beginDate = Request.QueryString["begindate"];
                    // Only text accepted by DataValidator.IsDateTime is used, and >= includes the
                    // whole start day.
                    if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                    {
                        SqlCondition += " AND Notify_Date>='" + beginDate + "'";
                        txtBeginDate.Text = beginDate;
                        IfSearch = true;
                    }

                    endDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                    {
                        // The bound is one day after endDate with <, so the end day is fully
                        // included; an end date of the 5th becomes Notify_Date < the 6th.
                        DateTime endDay = DateTime.Parse(endDate);
                        //增加1天
                        string dayAfterEnd = endDay.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                        SqlCondition += " AND Notify_Date<'" + dayAfterEnd + "'";
                        txtEndDate.Text = endDate;
                        IfSearch = true;
                    }

                    // daterule only reselects the dropdown; it does not change SqlCondition.
                    daterule = context.GetStringFromQueryString("daterule");
                    if (!string.IsNullOrEmpty(daterule))
                    {
                        try
                        {
                            ddlDateRule.ClearSelection();
                            ddlDateRule.Items.FindByValue(daterule).Selected = true;
                        }
                        catch { }
                    }
                }

                //--处理搜索 END--

                RdCnt = smsNotifyMaster.GetDataListCnt(SqlCondition);//获取总记录数
            }
        }


        #region===private bool LoadMainData(){}加载指定页的数据===
        /// <summary>
        /// Loads PageSize rows of the requested page under SqlCondition and binds them with the
        /// pager. It returns false with the message in result instead of throwing.
        /// </summary>
        private bool LoadMainData(int currPage)
        {
            try
            {
                string sOrderBy = OrderBy;
                //处理用于排序的字段
                if (sOrderBy == "RID ASC")
                {
                    // On SQL2000 the RID sort goes through cast(RID as int); any other OrderBy
                    // text passes through unchanged.
                    sOrderBy = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) ASC" : "RID ASC";
                }
                else if (sOrderBy == "RID DESC")
                {
                    sOrderBy = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) DESC" : "RID DESC";
                }

                DataTable dt = smsNotifyMaster.GetDataList(currPage, PageSize, SqlCondition, sOrderBy);
                BindDataAndPager(currPage, dt);//初始化云数据绑定控件及pup用

                return true;
            }
            catch (Exception ex)
            {
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion

        /// <summary>
        /// 云数据绑定控件使用
        /// </summary>
        protected override Repeater RpMainData
        {
            get
            {
                return rpMain;
            }
        }

        /// <summary>
        /// 页面功能处理方法
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            //响应分页到制定页方法
            if (actName == "PageTo" || actName == "CompletePageTo")//刷新方案和完全刷新方案
            {
                // CompletePageTo recounts RdCnt before loading so the pager total matches the
                // current data; PageTo keeps the earlier count.
                if (actName == "CompletePageTo")//完全刷新方案
                {
                    RdCnt = smsNotifyMaster.GetDataListCnt(SqlCondition);//获取总记录数
                }

                // int.Parse on pageIndex runs outside the try in LoadMainData, so a non-numeric
                // value throws here.
                if (!LoadMainData(int.Parse(pageIndex)))//加载制定页的数据
                {
                    return;
                }

                // Returns the rendered repeater HTML through result instead of a full page.
                PRINENOR.Utils.Control vaControl = new PRINENOR.Utils.Control();
                result = vaControl.RenderControl(rpMain);
                return;//直接返回
            }

            // Other actions read customArg as ids$htmlId; without a '$', the [1] index throws. An
            // empty id list writes an ERROR| reply and ends the response.
            string htmlId = customArg.Split(new char[] { '$' })[1];
            string ids = customArg.Split(new char[] { '$' })[0];

            if (ids.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }

            string[] idsArr = ids.Split(new char[] { ',' });
        }

        /// <summary>
        /// 搜索
        /// </summary>
        public void btnSearch_Click(object sender, System.EventArgs e)
        {
            // The tooltip hint text in the box counts as no keyword.
            string keywords = (txtKeyWords.Text.Trim() == this.keywords_ToolTip) ? "" : txtKeyWords.Text.Trim();
            string searchField = ddlSearchField.SelectedValue;

            string daterule = ddlDateRule.SelectedValue;
            string beginDate = txtBeginDate.Text.Trim();
            string endDate = txtEndDate.Text.Trim();

            // Only the keyword is URL-encoded; issearch=1 stops the seven-day default from
            // replacing the chosen dates.
            string queryString = "keywords=" + Server.UrlEncode(keywords) + "&searchfield=" + searchField +
                "&begindate=" + beginDate + "&enddate=" + endDate + "&daterule=" + daterule +
                "&issearch=1";

            // Keeps the current page size across the redirect.
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                queryString += "&pagesize=" + Request.QueryString["pagesize"];
            }

            Response.Redirect(Request.CurrentExecutionFilePath + "?" + queryString, true);

        }
    }
}
