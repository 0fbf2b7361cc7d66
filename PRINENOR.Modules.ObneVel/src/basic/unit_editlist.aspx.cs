/*
 * Lists unit-dictionary records with paging, keyword search and single-record delete on top of the
 * pager base class. The first load builds SqlCondition from the keywords query value and counts
 * the matching rows into RdCnt. The base class then calls Act for paging and delete actions.
 * Paging loads one page through UnitDict and returns the repeater's rendered HTML in result. The
 * search button does not filter in place; it redirects with the keywords in the query string so
 * that Page_Load rebuilds the condition.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core;

namespace PRINENOR.Modules.ObneVel.basic
{
    public partial class unit_editlist : WebBase.BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// Business object that supplies counts, pages of rows and deletes.
        /// </summary>
        private Core.Business.Basic.UnitDict unit = new Core.Business.Basic.UnitDict();

        #region Event

        private void Page_Load(object sender, System.EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                this.SaveCurrentPageIndex(this.hfCurrPage);
                this.IfSearch = false;

                // An always-true start lets every filter be appended with " AND ".
                this.SqlCondition = "1>0";

                string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(this.Request.QueryString["keywords"]);

                if (!string.IsNullOrEmpty(keywords))
                {
                    this.txtKeyWords.Text = keywords;
                    // For keywords "kg" the condition becomes 1>0 AND (Unit_Name LIKE '%kg%' OR
                    // Input_Code LIKE '%kg%').
                    this.SqlCondition += " AND (Unit_Name LIKE '%" + keywords + "%' OR Input_Code LIKE '%" + keywords + "%')";
                    this.IfSearch = true;
                }

                // The count is taken once here, and later requests reuse it unless CompletePageTo
                // asks for a recount.
                this.RdCnt = unit.GetDataListCnt(SqlCondition);
            }
        }

        /// <summary>
        /// 加载主要数据
        /// </summary>
        /// <returns></returns>
        private bool LoadMainData( int currPage)
        {
            try
            {
                string sortField = string.Empty;
                sortField = "Unit_Name ASC";
                // Fetches page currPage of PageSize rows sorted by name. On an exception it leaves
                // the message in result and returns false, so Act sends that text instead of HTML.
                DataTable dt = unit.GetDataList(currPage, PageSize, SqlCondition, sortField);

                BindDataAndPager(currPage, dt);
                return true;
            }
            catch (Exception ex)
            {
                const string tip = "绑定数据时发生异常：";
                this.result = tip + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 执行相关动作：翻页[含搜索]/删除等对数据要作的变动
        /// </summary>
        /// <param name="actName">动作指令：PageTo/CompletePageTo/Del等</param>
        /// <param name="customArg">自定义参数</param>
        /// <param name="pageIndex">点击翻页条的页码值</param>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            // CompletePageTo recounts first so the pager matches rows added or deleted since the
            // count was taken, while PageTo keeps the old count.
            if (actName.Equals("PageTo") || actName.Equals("CompletePageTo"))
            {
                if (actName.Equals("CompletePageTo"))
                {
                    this.RdCnt = unit.GetDataListCnt(SqlCondition);
                }

                bool rslt = LoadMainData(int.Parse(pageIndex));

                if (!rslt)
                {
                    return;
                }
                else
                {
                    // The repeater is rendered to an HTML string that becomes the response text.
                    this.result = new PRINENOR.Utils.Control().RenderControl(this.myRepeater);
                }
                return;
            }

            // customArg has the form "ids$extra", so "7$x" gives the ids "7".
            string[] arrCustomArg = customArg.Split('$');

            string idsStr = arrCustomArg[0];
            string extraValue = arrCustomArg[1];

            // An empty id list writes an error line and ends the response at once.
            if (idsStr.Length == 0)
            {
                this.Response.Write("ERROR|参数[ids]的长度为0!");
                this.Response.End();
            }

            string[] ids = idsStr.Split(',');

            string tip = string.Empty;
            if (actName.Equals("Del"))
            {
                // A list such as "3,5" is refused, so the whole idsStr can be parsed as a single
                // id below.
                if (ids.Length > 1)
                {
                    this.result = "每次只能选中一项进行删除！";
                    return;
                }
                else
                {
                    try
                    {
                        string errInfo = null;
                        // The delete result, success or failure, is reported only as text in
                        // result.
                        if (!this.unit.Delete(int.Parse(idsStr), out errInfo))
                        {
                            this.result = "删除失败：" + errInfo;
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
            }
        }

        #endregion

        #region Event

        public void btnSearch_Click(object sender, EventArgs e)
        {
            // Text equal to the box's tooltip placeholder counts as no keyword.
            string keywords = this.txtKeyWords.Text.Trim() == this.keywords_ToolTip ? "" : this.txtKeyWords.Text.Trim();
            
            string qryStr = "keywords=" + this.Server.UrlEncode(keywords) ;
            if (!string.IsNullOrEmpty(this.Request.QueryString["pagesize"]))
            {
                qryStr += "&pagesize=" + this.Request.QueryString["pagesize"];
            }
            // Redirecting ends the request and makes Page_Load run as a fresh GET with the new
            // keywords, and any pagesize value is carried over.
            Response.Redirect(this.Request.CurrentExecutionFilePath + "?" + qryStr, true);
        }

        #endregion

        /// <summary>
        /// Hands the repeater to the base class for binding and paging.
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return this.myRepeater; }
        }
    }
}
