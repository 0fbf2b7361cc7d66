/*
 * Lists product types with paging and an optional name keyword, and deletes one type at a time.
 * The first load builds SqlCondition from the keywords query value and stores the row count in
 * RdCnt. Later Act calls page through that condition and recount only for CompletePageTo. The
 * search button does not filter directly but redirects to this page with the keyword in the query
 * string, so filtering always passes through Page_Load.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.Modules.Shop.Core.Business.Commodity;
using PRINENOR.Modules.Shop.WebBase;
using PRINENOR.Utils;


namespace PRINENOR.Modules.Shop.Admin.commodity
{
    /// <summary>
    /// producttype_editlist 的摘要说明。
    /// </summary>
    public partial class producttype_editlist : BasePage_EditList_Pager_NoFresh
    {
        ProductType productType = new ProductType();

        private void Page_Load(object sender, System.EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                SaveCurrentPageIndex(hfCurrPage);
                IfSearch = false;
                // An always-true start lets each filter be appended as " AND ..." whether or not
                // another filter came first.
                SqlCondition = "1>0";

                string sKeyWords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                if (!string.IsNullOrEmpty(sKeyWords))
                {
                    // Quotes left by the filter are doubled, e.g. o'k becomes LIKE '%o''k%', so
                    // the keyword stays inside the SQL string literal.
                    SqlCondition += " AND Type_Name LIKE '%" + sKeyWords.Replace("'", "''") + "%'";
                    
                    txtKeyWords.Text = sKeyWords;
                    IfSearch = true;
                }

                // Counted once here; PageTo reuses this count, and only CompletePageTo recomputes
                // it.
                RdCnt = productType.GetDataListCnt(SqlCondition);
            }
        }

        private bool LoadMainData(int currPage)
        {
            try
            {
                // Under the SQL2000 setting the ID is cast to int in the ORDER BY; otherwise the
                // column is sorted directly.
                string order = PRINENOR.FX.Core.Config.DBConfig.DBVersion == PRINENOR.FX.Core.Config.DBVersion.SQL2000 ? "cast(Type_ID as int) ASC" : "Type_ID ASC";
                System.Data.DataTable dt = productType.GetDataList(currPage, PageSize, SqlCondition, order);

                BindDataAndPager(currPage, dt);
                return true;
            }
            catch (Exception ex)
            {
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        protected override void Act(string actName, string customArg, string pageIndex)
        {
            //==>>分页
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                if (actName == "CompletePageTo")
                    RdCnt = productType.GetDataListCnt(SqlCondition);

                // pageIndex is parsed without a guard, so a non-numeric value throws out of Act.
                if (!LoadMainData(int.Parse(pageIndex)))
                    return;

                PRINENOR.Utils.Control ctlHelper = new PRINENOR.Utils.Control();
                result = ctlHelper.RenderControl(rpMain);
                return;
            }

            // Same "ids$extra" layout as the other list pages; a customArg with no '$' throws
            // here.
            string multiArg = customArg.Split('$')[1];
            string selectedIDS = customArg.Split('$')[0];
            if (selectedIDS.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }

            string[] arrID = selectedIDS.Split(',');

            //==>>删除
            if (actName == "Del")
            {
                // Several selected IDs are refused with a message, so Delete only ever receives
                // one parsed ID.
                if (arrID.Length > 1)
                {
                    result = "每次只能选中一项进行删除！";
                    return;
                }

                try
                {
                    string error = null;
                    bool forDelete = productType.Delete(int.Parse(selectedIDS), ref error);
                    if (forDelete)
                        result = "删除成功！";
                    else
                        result = "删除失败：" + error;
                }
                catch (Exception ex)
                {
                    result = "删除失败：" + ex.Message;
                }
            }
        }

        public void btnSearch_Click(object sender, EventArgs e)
        {
            // Text equal to the tooltip placeholder counts as no keyword.
            string keyWords = ((txtKeyWords.Text.Trim() == keywords_ToolTip) ? "" : txtKeyWords.Text.Trim());
            string arg = "keywords=" + Server.UrlEncode(keyWords) + "&issearch=1";

            // Carries the page size chosen before the search into the new request.
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
                arg += "&pagesize=" + Request.QueryString["pagesize"];

            // Passing true ends the current response after the redirect, so nothing after this
            // runs.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + arg, true);
        }

        protected override Repeater RpMainData
        {
            get { return rpMain; }
        }
    }
}
