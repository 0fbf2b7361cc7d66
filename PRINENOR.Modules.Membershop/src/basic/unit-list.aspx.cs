/*
 * Lists units with paging, keyword search and single-record delete. The first GET builds
 * SqlCondition from the keywords query value and stores the matching row count. Later paging and
 * delete requests arrive through the Act override, which reuses that condition to fetch a page
 * ordered by name and renders the repeater into result. The search button does not filter in
 * place: it redirects to the same page with the keywords in the query string, so filtering always
 * starts in Page_Load.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Membershop.basic
{
    /// <summary>
    /// unit_editlist
    /// </summary>
    public class unit_editlist : BasePage_EditList_Pager_NoFresh
    {
        protected HtmlForm Form1;
        protected ScriptManager ScriptManager1;
        protected UpdatePanel UpdatePanel1;
        protected System.Web.UI.WebControls.TextBox txtKeyWords;
        protected Button btnSearch;
        protected Repeater rpMain;
        protected HiddenField hfCurrPage;

        private PRINENOR.Modules.Membershop.Core.Business.Basic.Unit unit = new PRINENOR.Modules.Membershop.Core.Business.Basic.Unit();


        private void Page_Load(object sender, System.EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                this.SaveCurrentPageIndex(hfCurrPage);
                this.IfSearch = false;
                // An always-true base clause lets each filter be appended with a plain AND.
                this.SqlCondition = "1>0";
                //*------------------------------------------------
                //* 绑定列表数据
                //*------------------------------------------------
                string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                if (!string.IsNullOrEmpty(keywords))
                {
                    this.txtKeyWords.Text = keywords;
                    // Single quotes are doubled for the SQL literal: "a'b" becomes "a''b".
                    string safeKeywords = keywords.Replace("'", "''");
                    // For example, keywords "kg" give 1>0 AND (Unit_Name LIKE '%kg%' OR Input_Code
                    // LIKE '%kg%').
                    this.SqlCondition += " AND (" + "Unit_Name LIKE '%" + safeKeywords + "%' OR " + "Input_Code LIKE '%" + safeKeywords + "%')";
                    this.IfSearch = true;
                }
                // The total count is taken once here for the pager, and plain paging reuses it.
                this.RdCnt = this.unit.GetDataListCnt(SqlCondition);
            }
        }

        /// <summary>
        /// 加载主数据
        /// </summary> 
        private bool LoadMainData(int currPage)
        {
            try
            {
                string orderByStr = "Unit_Name ASC";
                DataTable dtbMainData = this.unit.GetDataList(currPage, base.PageSize, SqlCondition, orderByStr);
                this.BindDataAndPager(currPage, dtbMainData);
                return true;
            }
            catch (Exception ex)
            {
                this.result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 执行操作
        /// </summary> 
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            #region 分页
            if (actName == "PageTo"
                || actName == "CompletePageTo")
            {
                if (actName == "CompletePageTo")
                {
                    // CompletePageTo recounts first, so the pager reflects rows added or removed
                    // since the first load.
                    this.RdCnt = this.unit.GetDataListCnt(SqlCondition);
                }
                if (!LoadMainData(int.Parse(pageIndex)))
                {
                    return;
                }
                PRINENOR.Utils.Control ch = new PRINENOR.Utils.Control();
                // The repeater's rendered markup becomes the response text for the paging request.
                this.result = ch.RenderControl(RpMainData);
                return;
            }
            #endregion

            // customArg has the form "ids$custom": "12$" gives ids "12". It must contain a '$', or
            // args[1] does not exist.
            string[] args = customArg.Split(new char[] { '$' });
            string ids = args[0];
            string customStr = args[1];

            if (ids.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
                return;
            }
            string[] rids = ids.Split(new char[] { ',' });
            //*------------------------------------------------
            //* 删除记录
            //*------------------------------------------------
            if (actName == "Del")
            {
                // Only one id is accepted per delete: "3,7" is refused before anything is deleted.
                if (rids.Length > 1)
                {
                    this.result = "每次只能选中一项进行删除！";
                    return;
                }
                try
                {
                    string msg = null;
                    if (!this.unit.Delete(int.Parse(ids), out msg))
                    {
                        this.result = "删除失败：" + msg;
                        return;
                    }
                    else
                    {
                        this.result = "删除成功！";
                        return;
                    }
                }
                catch (Exception ex)
                {
                    this.result = "删除失败：" + ex.Message;
                    return;
                }
            }
        }

        public void btnSearch_Click(object sender, System.EventArgs e)
        {
            // Text equal to the box's tooltip counts as no keywords.
            string keywords = (txtKeyWords.Text.Trim() == this.keywords_ToolTip) ? "" : txtKeyWords.Text.Trim();
            string urlParams = "keywords=" + Server.UrlEncode(keywords);
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                urlParams = urlParams + "&pagesize=" + Request.QueryString["pagesize"];
            }
            // Redirecting with endResponse true stops this request. The new GET runs Page_Load,
            // which builds the filter and count from the query string and keeps pagesize if one
            // was given.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + urlParams, true);
        }

        /// <summary>
        /// Gives the base class the repeater it binds and renders.
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return this.rpMain; }
        }
    }
}
