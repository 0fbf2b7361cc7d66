/*
 * Lists the current shop's charge groups one page at a time and deletes them in batches. On the
 * first GET, Page_Load builds a SQL WHERE filter in SqlCondition from the shop code plus the
 * optional keywords and status query-string values, and stores the matching row count in RdCnt.
 * The base page then calls Act. Act either binds one page of rows using that same filter and puts
 * the rendered repeater HTML into result, or runs a batch action on a list of ids. The search
 * button and the status dropdown don't filter in place: they redirect back to this page, so the
 * first-load path rebuilds the filter from the query string.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using PRINENOR.Modules.Membershop.Core.Business.Consume;
using PRINENOR.Modules.Membershop.Core.Models.Consume;
using PRINENOR.FX.Core.Config;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Membershop.consume
{
    /// <summary>
    /// charge_group_editlist 的摘要说明
    /// </summary>
    public partial class charge_group_editlist : PRINENOR.Modules.Membershop.WebBase.BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// One business object serves the count, paging and delete calls for the lifetime of this
        /// page instance.
        /// </summary>
        ChargeGroup group = new ChargeGroup();
   
        private void Page_Load(object sender, System.EventArgs e)
        {
            // The filter and count are built only on a non-postback request; Act later reads
            // SqlCondition and RdCnt as they were set here.
            if (!Page.IsPostBack)
            {
                SaveCurrentPageIndex(hfCurrPage);

                this.IfSearch = false;
                // The shop clause always comes first, so every optional clause below can simply
                // append " AND ...".
                SqlCondition = "Shop_Code='" + this.ShopCode + "'";
                // Keywords pass through SecurityHelper before going into the LIKE pattern; for
                // example, keywords=vip appends " AND Group_Name LIKE '%vip%'".
                string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                if (!string.IsNullOrEmpty(keywords))
                {
                    SqlCondition += " AND Group_Name LIKE '%" + keywords + "%'";
                    txtKeyWords.Text = keywords;
                    this.IfSearch = true;
                }

                // A result of -1 is treated as "no status filter"; status=1 appends " AND
                // Status=1", unquoted because the value is an int.
                int status = context.GetIntFromQueryString("status");
                if (status != -1)
                {
                    SqlCondition += " AND Status=" + status;
                    this.IfSearch = true;
                }

                // The total is counted once with the complete filter, so the pager covers every
                // matching group and not just the first page.
                this.RdCnt = group.GetDataListCnt(SqlCondition);
            }
        }

        /// <summary>
        /// Loads one page with the shared filter and binds it together with the pager; on any
        /// exception it writes the message into result and returns false, so Act skips rendering.
        /// </summary>
        private bool LoadMainData(int currPage)
        {
            try
            {
                // On SQL2000 the sort casts Sort_Index to int, which gives numeric ordering (2
                // before 10); other versions sort the column directly.
                string sortExpression = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(Sort_Index as int) ASC" : "Sort_Index ASC";
                DataTable dtData = group.GetDataList(currPage, PageSize, SqlCondition, sortExpression);
                BindDataAndPager(currPage, dtData);

                return true;
            }
            catch (Exception ex)
            {
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Dispatches on actName: the two page actions render rows, and every other action is
        /// treated as a batch action on ids packed into customArg.
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                if (actName == "CompletePageTo")
                {
                    // CompletePageTo recounts first, so the pager reflects rows added or deleted
                    // since the first load; plain PageTo keeps the old RdCnt.
                    this.RdCnt = group.GetDataListCnt(SqlCondition);
                }

                if (!LoadMainData(int.Parse(pageIndex)))
                {
                    return;
                }

                // result receives the repeater's rendered HTML rather than a full page.
                PRINENOR.Utils.Control ctl = new PRINENOR.Utils.Control();
                result = ctl.RenderControl(this.rpMain);
            }
            else
            {
                // customArg has the form "ids$rid"; for example, "3,7,9$12" gives ids "3,7,9" and
                // rid "12".
                string[] customArgs = customArg.Split('$');
                string rid = customArgs[1];
                string ids = customArgs[0];
                // An empty id list ends the response immediately with an ERROR-prefixed message,
                // so the code below it never runs.
                if (ids.Length == 0)
                {
                    Response.Write("ERROR|参数[ids]的长度为0!");
                    Response.End();
                }

                string[] idArr = ids.Split(',');
                string errorInfo = string.Empty;

                //执行删除
                if (actName == "Del")
                {
                    int successCount = 0;
                    int failCount = 0;
             
                    // Each id is deleted on its own. A false return or any exception, including
                    // int.Parse on a non-numeric entry, counts as one failure and the loop
                    // continues; "3,x,9" with both real deletes succeeding reports 3 selected, 2
                    // deleted, 1 failed.
                    foreach (string id in idArr)
                    {
                        try
                        {
                            if (group.Delete(int.Parse(id)))
                            {
                                successCount = successCount + 1;
                            }
                            else
                            {
                                failCount = failCount + 1;
                            }
                        }
                        catch (Exception)
                        {
                            failCount = failCount + 1;
                        }
                    }

                    // The selected count is idArr.Length, so it includes every comma-separated
                    // entry, even ones that failed to parse.
                    result = "操作完毕！共选中 " + idArr.Length.ToString() + " 条记录，成功删除 " + successCount.ToString() + " 条，失败 " + failCount.ToString() + " 条！";
                }
                //执行启用
                else if (actName == "Enable")
                {
                    int successCount = 0;
                    int failCount = 0;
                    foreach (string id in idArr)
                    {
                      
                    }
                    result = "操作完毕！共选中 " + idArr.Length.ToString() + " 条记录，更新成功 " + successCount.ToString() + " 条，失败 " + failCount.ToString() + " 条！";
                }
                //执行禁用
                else if (actName == "Disable")
                {
                    int successCount = 0;
                    int failCount = 0;
                    foreach (string id in idArr)
                    {
                       
                    }
                    result = "操作完毕！共选中 " + idArr.Length.ToString() + " 条记录，更新成功 " + successCount.ToString() + " 条，失败 " + failCount.ToString() + " 条！";
                }
        
            }
        }

        /// <summary>
        /// Turns the text box into a keywords query string, treating the tooltip placeholder text
        /// as empty. It carries pagesize over and redirects to this same page, so the non-postback
        /// path in Page_Load applies the filter.
        /// </summary>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            //Redirect
            string tmpKeywords = txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : txtKeyWords.Text.Trim();
            string query = "keywords=" + Server.UrlEncode(tmpKeywords);
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                query += "&pagesize=" + Request.QueryString["pagesize"];
            }
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + query);
        }

        /// <summary>
        /// Changing the status runs exactly the same redirect as the search button.
        /// </summary>
        protected void ddlStatus_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnSearch_Click(sender, e);
        }

        /// <summary>
        /// 加载状态值
        /// </summary>
        public void LoadStatusItems()
        {
        }

        /// <summary>
        /// Gives the base page the repeater it binds data into.
        /// </summary>
        protected override Repeater RpMainData
        {
            get
            {
                return rpMain;
            }
        }
    }
}
