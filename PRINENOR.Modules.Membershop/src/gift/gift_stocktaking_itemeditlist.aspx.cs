/*
 * Lists the items of one stocktaking bill, chosen by the rid query value, with keyword search,
 * paging and deletion. On a first load, Page_Load builds SqlCondition from rid and the optional
 * keywords and searchfield query values, and stores the row count in RdCnt. Later paging and
 * delete requests go to Act, which reuses SqlCondition, fetches one page through LoadMainData and
 * returns rpMain's rendered HTML in result. The search button does not filter by itself: it
 * redirects to this page with the search in the query string, so Page_Load rebuilds the condition.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Models.Gift;
using PRINENOR.Modules.Membershop.Core.Enums.StockManage;

namespace PRINENOR.Modules.Membershop.gift
{
    public partial class gift_stocktaking_itemeditlist : BasePage_EditList_Pager_NoFresh
    {
        #region 变量定义

        /// <summary>
        /// Business object used for every item query, count and delete on this page.
        /// </summary>
        private PRINENOR.Modules.Membershop.Core.Business.Gift.Stocktaking stocktaking = new PRINENOR.Modules.Membershop.Core.Business.Gift.Stocktaking();

        /// <summary>
        /// Bill id from the query string; -1 marks a missing or invalid value.
        /// </summary>
        int RID;

        #endregion

        #region 页面加载

        private void Page_Load(object sender, EventArgs e)
        {
            //===处理参数'act'=============================================================
            string act = Request.QueryString["act"];
            // A request carrying act is treated as a command: it is answered through ResponseOk or
            // ResponseError and returns before any list setup.
            if (!string.IsNullOrEmpty(act))
            {
                act = act.ToLower();
                #region 分支参数value

                bool actRet = false;
                string actResultDesc = null;
                switch (act)
                {
                }
                #endregion

                if (actRet)
                {
                    ResponseOk();
                }
                else
                {
                    if (string.IsNullOrEmpty(act))
                    {
                        actResultDesc = "未知的参数值：act=" + act;
                    }
                    ResponseError(actResultDesc);
                }
                // Returning here keeps command requests from reading rid or building the list.
                return;
            }
            //===========================================================================

            RID = context.GetIntFromQueryString("rid");
            // Response.End stops the page, so nothing below runs with an invalid id.
            if (RID == -1)
            {
                //信息展示 - 请求参数有误
                Response.Write("参数rid的值无效！");
                Response.End();
            }

            //如果不是回送
            if (!this.Page.IsPostBack)
            {
                //页码-开始
                SaveCurrentPageIndex(this.hfCurrPage);

                // Stays false unless both keywords and searchfield are present.
                IfSearch = false;

                // Every query on this page is limited to items whose MasterID is this bill's id; a
                // search only adds an AND clause to it.
                SqlCondition = "MasterID=" + RID;

                string keywords = SecurityHelper.FiltrateSqlInjectionCharacters ( Request.QueryString["keywords"] );
                string searchField = SecurityHelper.FiltrateSqlInjectionCharacters ( Request.QueryString["searchfield"] );
                // Both values are needed; with either one missing the condition stays "MasterID="
                // plus the id.
                if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(searchField))
                {
                    SqlCondition += " AND";

                    this.txtKeyWords.Text = keywords;
                    string sf = "";
                    if (!string.IsNullOrEmpty(searchField))
                    {
                        // Only "1" and "2" map to a column, so the column name is never taken from
                        // the request itself; any other value throws.
                        if (searchField == "1")
                        {
                            sf = "Item_Code";
                        }
                        else if (searchField == "2")
                        {
                            sf = "Item_Name";
                        }
                        else
                        {
                            throw new Exception("未知的searchField:" + sf);
                        }
                    }
                    // Example: rid=5, searchfield=2 and keywords=abc give "MasterID=5 AND
                    // Item_Name LIKE '%abc%'".
                    SqlCondition += " " + sf;

                    // Single quotes are doubled so the keyword stays inside the quoted literal,
                    // e.g. O'Neil becomes O''Neil.
                    string keywordsLiteral = EscapeSqlLiteral(keywords);
                    // matchType is fixed to "1", so searches are always contains-matches with LIKE
                    // '%...%'.
                    string matchType = "1";
                    if (!string.IsNullOrEmpty(matchType))
                    {
                        if (matchType == "1")
                        {
                            SqlCondition += " LIKE '%" + keywordsLiteral + "%'";
                        }
                        else if (matchType == "2")
                        {
                            SqlCondition += " ='" + keywordsLiteral + "'";
                        }
                    }
                    else
                    {
                        SqlCondition += " LIKE '%" + keywordsLiteral + "%'";
                    }

                    // FindByValue returns null when no item has that value, and the empty catch
                    // absorbs the resulting exception, so the list simply keeps no selection.
                    try
                    {
                        this.ddlSearchField.ClearSelection();
                        this.ddlSearchField.Items.FindByValue(searchField).Selected = true;
                    }
                    catch
                    {
                    }

                    IfSearch = true;
                }

                // The total count for the pager, taken with the final condition, search clause
                // included.
                RdCnt = stocktaking.GetStocktakingBillItemDataListCnt(SqlCondition);

                // Puts the bill id into the rendered page.
                this.hfStockBillID.Value = RID.ToString();
            }
        }

        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? string.Empty : value.Replace("'", "''");
        }
        #endregion

        #region 加载主栏目数据
        /// <summary>
        /// Fetches one page sorted by RID ascending and binds it with the pager. On an exception it
        /// puts the message in result and returns false, and Act then returns that message.
        /// </summary>
        private bool LoadMainData(int currPage)
        {
            try
            {
                string sortColumn = "RID ASC";
                DataTable table = stocktaking.GetStocktakingBillItemDataList(currPage, PageSize, SqlCondition, sortColumn);
                BindDataAndPager(currPage, table);
                return true;
            }
            catch (Exception ex)
            {
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion

        #region 执行动作
        /// <summary>
        /// PageTo and CompletePageTo render a page of rows. Any other action expects customArg in
        /// the form "ids$id".
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                // CompletePageTo first recounts the rows, so the pager uses the current count
                // rather than the one from the first load.
                if (actName == "CompletePageTo")
                {
                    //页码-末页
                    RdCnt = stocktaking.GetStocktakingBillItemDataListCnt(SqlCondition);
                }
                // pageIndex must be numeric, or int.Parse throws.
                if (!LoadMainData(int.Parse(pageIndex)))
                {
                    return;
                }
                // The repeater's HTML goes back through result.
                result = new Utils.Control().RenderControl(rpMain);
                return;
            }

            // Example: "3,7,9$12" gives ids "3,7,9" and id "12". Without a '$', index 1 throws
            // before ids is read.
            string id = customArg.Split(new char[] { '$' })[1];
            string ids = customArg.Split(new char[] { '$' })[0];
            // Empty ids are answered with an "ERROR|" text and the response ends.
            if (ids.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }
            string[] idArray = ids.Split(new char[] { ',' });
            string keyName = string.Empty;


            switch (actName)
            {
                case "Del":
                    string opResult = null;
                    int successCnt=0;
                    int failCnt=0;
                    // Each id is deleted on its own. A false return or an exception, including an
                    // id that does not parse, counts as a failure, and the loop goes on.
                    foreach (string itemId in idArray)
                    {
                        try
                        {
                            if (stocktaking.DeleteStocktakingBillItem(int.Parse(itemId), out opResult))
                            {
                                successCnt++;
                            }
                            else
                            {
                                failCnt++;
                            }
                        }
                        catch (Exception ex)
                        {
                            failCnt++;
                        }
                    }
                    // Example: 3 ids selected, 2 deleted and 1 failed gives "共选中 3 条记录，成功删除 2 条，失败
                    // 1 条！".
                    result = "操作完毕！"
                        + "共选中 " + idArray.Length.ToString() + " 条记录，"
                        + "成功删除 " + successCnt.ToString() + " 条，"
                        + "失败 " + failCnt.ToString() + " 条！";
                    break;
            }
        }
        #endregion

        #region btnSearch_Click


        /// <summary>
        /// btnSearch_Click
        /// </summary>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            //KeyWords,SearchField
            string keywords = txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : txtKeyWords.Text.Trim();
            string searchField = ddlSearchField.SelectedValue;

            // Example: rid 5, keywords "a b", field 1 gives "rid=5&keywords=a+b&searchfield=1". A
            // pagesize already in the query is carried over.
            string url = "rid=" + RID.ToString() + "&keywords=" + Server.UrlEncode(keywords) + "&searchfield=" + searchField;
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                url = url + "&pagesize=" + Request.QueryString["pagesize"];
            }
            // Ending the response here means the filter is applied only by the next request's
            // Page_Load.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + url, true);
        }

        #endregion

        /// <summary>
        /// rpMain
        /// </summary>
        protected override System.Web.UI.WebControls.Repeater RpMainData
        {
            // Hands the base page the repeater it binds and renders.
            get
            {
                return rpMain;
            }
        }
    }
}
