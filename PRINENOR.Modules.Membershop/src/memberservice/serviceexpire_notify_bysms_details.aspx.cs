/*
 * Lists the notify log entries sent in one SMS batch, chosen by rid. Page_Load checks rid on every
 * request. On a first load it builds SqlCondition from the batch key and an optional keyword
 * search and counts the matches into RdCnt. Act answers paging requests by loading one page under
 * that condition and returning the repeater HTML. btnSearch_Click redirects back here with rid and
 * the search terms in the query string.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.Utils;
using PRINENOR.FX.Core.Config;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Business.MemberService;

namespace PRINENOR.Modules.Membershop.memberservice
{
    public partial class serviceexpire_notify_bysms_details : BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// Starts at 0 and is replaced from the query on every request, postbacks included; -1 ends
        /// the response.
        /// </summary>
        private int RID=0;//当前短信消息的键

        private ProductServiceNotifyLog notifyLog = new ProductServiceNotifyLog();

        private void Page_Load(object sender, System.EventArgs e)
        {
            RID = context.GetIntFromQueryString("rid");
            if (RID == -1) 
            {
                Response.Write("参数rid的值无效!");
                Response.End();
            }

            if (!Page.IsPostBack)
            {
                //保存[返回数据列表]的地址
                SaveCurrentPageIndex(hfCurrPage);

                IfSearch = false;//是否进行条件搜索
                // Limits rows to entries whose SMSNotify_LogID equals this batch key; every later
                // filter is appended with AND.
                SqlCondition = "SMSNotify_LogID=" + RID.ToString();//SQL条件

                //--处理搜索--
                string keywords;
                string searchField;
                keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]); 
                // Here a keyword alone starts the search. searchField is read afterwards, and
                // codes 1 to 4 map to MemberID, CardNo, Name and MobileNo; any other non-empty
                // code throws out of Page_Load.
                if (!string.IsNullOrEmpty(keywords))
                {
                    SqlCondition += " AND";
                    txtKeyWords.Text = keywords;
                    
                    string sField = "";
                    searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                    if (!string.IsNullOrEmpty(searchField))
                    {
                        if (searchField == "1")
                        {
                            sField = "MemberID";
                        }
                        else if (searchField == "2")
                        {
                            sField = "CardNo";
                        }
                        else if (searchField == "3")
                        {
                            sField = "Name";
                        }
                        else if (searchField == "4")
                        {
                            sField = "MobileNo";
                        }
                        else {
                            throw new Exception("未知的searchField:" + sField);
                        }
                    }
                    SqlCondition += " " + sField;
                    // Fixed to "1", so the keyword is matched with LIKE after its single quotes
                    // are doubled; for example, ab'c becomes LIKE '%ab''c%'.
                    string sMatchMode = "1";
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

                    // FindByValue returns null for a value not in the list, and the empty catch
                    // absorbs the resulting exception so the page still loads with the filter
                    // applied.
                    try
                    {
                        ddlSearchField.ClearSelection();
                        ddlSearchField.Items.FindByValue(searchField).Selected = true;
                    }
                    catch { }

                    IfSearch = true;
                }
                //--处理搜索 END--

                RdCnt = notifyLog.GetDataListCnt(SqlCondition);//获取总记录数
            }
        }


        #region===private bool LoadMainData(){}加载指定页的数据===
        /// <summary>
        /// Unlike the list pages, this ignores OrderBy and sorts by ascending RID, cast to int on
        /// SQL2000. It returns false with the message in result when loading fails.
        /// </summary>
        private bool LoadMainData(int currPage)
        {
            try
            {
                //处理用于排序的字段
                string sOrderBy = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) ASC" : "RID ASC";

                DataTable dt = notifyLog.GetDataList(currPage, PageSize, SqlCondition, sOrderBy);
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
            if (actName == "PageTo")
            {
                // Only PageTo is served; there is no CompletePageTo, so RdCnt keeps the count
                // taken on the first load.
                if (!LoadMainData(int.Parse(pageIndex)))//加载制定页的数据
                {
                    return;
                }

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
            // Text equal to keywords_ToolTip is the hint shown in an empty box, so it counts as no
            // keyword.
            string keywords = (txtKeyWords.Text.Trim() == this.keywords_ToolTip) ? "" : txtKeyWords.Text.Trim();
            string searchField = ddlSearchField.SelectedValue;

            // rid is carried so the redirected request passes the check in Page_Load and stays on
            // the same batch; there is no issearch flag because the keyword alone decides.
            string queryString = "rid=" + this.RID.ToString() + "&keywords=" + Server.UrlEncode(keywords) + "&searchfield=" + searchField;

            Response.Redirect(Request.CurrentExecutionFilePath + "?" + queryString, true);

        }
    }
}
