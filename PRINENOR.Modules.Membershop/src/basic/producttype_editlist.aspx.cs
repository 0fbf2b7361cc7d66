/*
 * Paged, searchable list of product types with single-record delete. On first load it stores the
 * page index and builds SqlCondition, adding a keyword match when keywords is in the query string.
 * It then counts the matching records. Rows are bound later through Act, where PageTo or
 * CompletePageTo loads one page and returns the repeater's HTML in result. The search button
 * redirects with the keywords in the query string, so that first-load path rebuilds the filter.
 */
using System;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.FX.Core;
using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.BizComponents.SystemBasic.Entities.Enums;
using PRINENOR.BizComponents.CommonEntities;
using System.Web.UI.WebControls;

namespace PRINENOR.Modules.Membershop.basic
{
    /// <summary>
    /// producttype_editlist 的摘要说明
    /// </summary>
    public partial class producttype_editlist : BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// Business object used for counting, paging and deleting product types.
        /// </summary>
        PRINENOR.Modules.Membershop.Core.Business.Basic.ProductType productType = new PRINENOR.Modules.Membershop.Core.Business.Basic.ProductType();

        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected System.Web.UI.UpdatePanel UpdatePanel1;
        protected System.Web.UI.WebControls.TextBox txtKeyWords;
        protected System.Web.UI.WebControls.Button btnSearch;
        protected System.Web.UI.WebControls.Repeater rpMain;
        protected System.Web.UI.WebControls.HiddenField hfCurrPage;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                SaveCurrentPageIndex(hfCurrPage);
                
                //必须先设置查询条件
                IfSearch = false;
                SqlCondition = "1>0";
                // The keyword is passed through the helper and, below, has its single quotes
                // doubled before it is placed inside a SQL string literal. For example, ab gives
                // "1>0 AND Type_Name LIKE '%ab%'".
                string keywords = PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                if (!string.IsNullOrEmpty(keywords))
                {
                    SqlCondition += " AND Type_Name LIKE '%" + keywords.Replace("'", "''") + "%'";
                    txtKeyWords.Text = keywords;
                    // Marks the list as filtered whenever a keyword is present.
                    IfSearch = true;
                }

                // Only the total count is set here. No rows are bound on first load.
                RdCnt = productType.GetDataListCnt(SqlCondition);

            }
        }

        /// <summary>
        /// 绑定数据到表格控件
        /// </summary>
        /// <returns></returns>
        private bool LoadMainData(int currPage)
        {
            try
            {
                string strOrder = "Type_ID ASC";
                // On SQL Server 2000 the ordering casts Type_ID to int. Other versions order by
                // the column directly.
                if (PRINENOR.FX.Core.Config.DBConfig.DBVersion == PRINENOR.FX.Core.Config.DBVersion.SQL2000)//根据数据库版本区分 
                {
                    strOrder = "cast(Type_ID as int) ASC";
                }

                // Fetches one page of PageSize rows for currPage, filtered by SqlCondition.
                System.Data.DataTable dt = productType.GetDataList(currPage, PageSize, SqlCondition, strOrder);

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
            //刷新列表
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                if (actName == "CompletePageTo")
                {
                    RdCnt = productType.GetDataListCnt(this.SqlCondition);
                }

                // pageIndex must be numeric, because int.Parse throws otherwise.
                if (!LoadMainData(int.Parse(pageIndex)))
                {
                    return;
                }

                PRINENOR.Utils.Control ctl = new PRINENOR.Utils.Control();
                result = ctl.RenderControl(this.rpMain);
                return;
            }

            // customArg must contain a '$', or indexing [1] throws.
            string actValue = customArg.Split('$')[1];
            string actKey = customArg.Split('$')[0];

            if (actKey.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }

            string[] ids = actKey.Split(',');

            //删除
            if (actName == "Del")
            {
                if (ids.Length > 1)
                {
                    result = "每次只能选中一项进行删除！";
                    return;
                }

                try
                {
                    string errorInfo = null;
                    // Here the key must parse as an int. A parse failure is caught and reported as
                    // a failed delete.
                    if (!productType.Delete(int.Parse(actKey), out errorInfo))
                    {
                        result = "删除失败：" + errorInfo;
                    }
                    else
                    {
                        result = "删除成功！";
                    }
                }
                catch (Exception ex)
                {
                    result = "删除失败：" + ex.Message;
                }

            }

        }

       
        public void btnSearch_Click(object sender, EventArgs e)
        {
            // The box's tooltip text counts as no keyword, so an untouched box runs an unfiltered
            // search.
            string keywords = (txtKeyWords.Text.Trim() == this.keywords_ToolTip) ? "" : txtKeyWords.Text.Trim();
            // issearch=1 and any pagesize value are carried into the redirect so the reloaded page
            // keeps them.
            string url = "keywords=" + Server.UrlEncode(keywords) + "&issearch=1";
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                url += "&pagesize=" + Request.QueryString["pagesize"];

            }

            // Redirecting with endResponse true stops this request. The new GET rebuilds the
            // filter in Page_Load.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + url, true);
        }


        /// <summary>
        /// 主数据表格
        /// </summary>
        protected override Repeater RpMainData
        {
            // Gives the base class the repeater that paging renders.
            get { return this.rpMain; }
        }
        
    }
}
