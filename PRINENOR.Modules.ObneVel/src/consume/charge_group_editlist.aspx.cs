/*
 * Lists the charge groups of the current shop. On the first GET, Page_Load turns the query string
 * into the shared SqlCondition and counts the matching rows into RdCnt. Later Act calls reuse that
 * condition to page the repeater or to delete the selected groups. The search handlers never
 * filter anything themselves: they redirect to this page with the keywords in the URL, so
 * Page_Load rebuilds the condition. The one ChargeGroup object serves the count, list and delete
 * calls alike.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using PRINENOR.Utils;
using PRINENOR.FX.Core.Config;

namespace PRINENOR.Modules.ObneVel.consume
{
    public partial class charge_group_editlist : WebBase.BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// One business object for the page, used by the row count, the paged list and the deletes.
        /// </summary>
        Core.Business.Consume.ChargeGroup group = new Core.Business.Consume.ChargeGroup();

        private void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                SaveCurrentPageIndex(hfCurrPage);

                IfSearch = false;
                // Every condition starts with the shop filter, so each optional clause below is
                // appended with a leading AND.
                SqlCondition = "Shop_Code='" + ShopCode + "'";
                string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                if (!string.IsNullOrEmpty(keywords))
                {
                    SqlCondition += " AND Group_Name LIKE '%" + keywords + "%'";
                    txtKeyWords.Text = keywords;
                    this.IfSearch = true;
                }
                // A value of -1 is treated as no status filter; status=0 adds " AND Status=0" to
                // the condition.
                int intStatus = context.GetIntFromQueryString("status");
                if (intStatus != -1)
                {
                    SqlCondition += " AND Status=" + intStatus;
                    this.IfSearch = true;
                }

                // Counted only on the first load; the pager keeps this total until a
                // CompletePageTo recounts it.
                RdCnt = group.GetDataListCnt(SqlCondition);
            }
        }

        /// <summary>
        /// 载入主表格数据
        /// </summary>
        /// <param name="currPage">当前页码,如果为0 不启用分页功能</param>
        /// <returns></returns>
        private bool LoadMainData(int currPage)
        {
            try
            {
                // On SQL2000 the sort key is cast to int so that "10" sorts after "9" instead of
                // before it.
                string sortExpression = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(Sort_Index as int) ASC" : "Sort_Index ASC";
                DataTable dt = group.GetDataList(currPage, this.PageSize, SqlCondition, sortExpression);
                BindDataAndPager(currPage, dt);
                return true;
            }
            catch (Exception ex)
            {
                // The error text becomes the reply, and false tells Act to skip rendering the
                // repeater.
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        protected override void Act(string actName, string customArg, string pageIndex)
        {
            // CompletePageTo recounts first, so the pager total reflects rows added or removed
            // since the page loaded.
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                if (actName == "CompletePageTo")
                {
                    RdCnt = group.GetDataListCnt(SqlCondition);
                }
                if (!this.LoadMainData(int.Parse(pageIndex)))
                {//数据加载失败
                    return;
                }
                // The freshly bound repeater is rendered to markup and returned as the reply.
                result = new PRINENOR.Utils.Control().RenderControl(myRepeater);
            }
            else
            {
                // customArg has the form "ids$arg": for "3,7$x", ids is "3,7" and arg is "x". An
                // argument without '$' makes the [1] index throw.
                string arg = customArg.Split('$')[1];
                string ids = customArg.Split('$')[0];
                if (ids.Length == 0)
                {
                    // An empty id list sends an ERROR reply, and Response.End stops the request
                    // before any action runs.
                    Response.Write("ERROR|参数[ids]的长度为0!");
                    Response.End();
                }
                string[] arrId = ids.Split(',');
                string msg = string.Empty;
                if (actName == "Del")
                {
                    int successCount = 0, failCount = 0;
                    // Each id is deleted on its own, so one failure does not stop the rest. A
                    // false return, a non-numeric id or any exception counts as a failure; for
                    // example, "3,x" gives at least one failure for "x".
                    foreach (string id in arrId)
                    {
                        try
                        {
                            if (!group.Delete(int.Parse(id)))
                            {
                                failCount++;
                                continue;
                            }
                            successCount++;
                        }
                        catch (Exception)
                        {
                            failCount++;
                        }
                    }
                    // Both counts are reported next to the number of selected ids, so the user
                    // sees partial success.
                    result = "操作完毕！共选中 " + arrId.Length + " 条记录，成功删除 " + successCount + " 条，失败 " + failCount + " 条！";
                }
                else if (actName == "Enable")
                {
                    int successCount = 0, failCount = 0;
                    foreach (string id in arrId)
                    {
                    }
                    result = "操作完毕！共选中 " + arrId.Length + " 条记录，更新成功 " + successCount + " 条，失败 " + failCount + " 条！";
                }
                else if (actName == "Disable")
                {
                    int successCount = 0, failCount = 0;
                    foreach (string id in arrId)
                    {
                    }
                    result = "操作完毕！共选中 " + arrId.Length + " 条记录，更新成功 " + successCount + " 条，失败 " + failCount + " 条！";
                }
            }//actName不是PageTo或CompletePageTo
        }

        #region 搜索
        public void btnSearch_Click(object sender, EventArgs e)
        {
            // The tooltip placeholder left in the box counts as no keyword.
            string keywords = txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : txtKeyWords.Text.Trim();
            string query = "keywords=" + Server.UrlEncode(keywords);
            // The page size is carried over, so the redirected page keeps the same paging.
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"])) query += "&pagesize=" + Request.QueryString["pagesize"];
            // Redirecting as a fresh GET makes Page_Load rebuild SqlCondition and RdCnt from the
            // new query string.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + query, true);
        }

        protected void ddlStatus_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A status change runs the same redirect as the search button.
            btnSearch_Click(sender, e);
        }
        #endregion

        #region 绑定查询条件的下拉选项
        public void LoadStatusItems()
        {
        }
        #endregion

        /// <summary>
        /// Hands the base page myRepeater, the same control that Act renders for paging replies.
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return myRepeater; }
        }
    }
}
