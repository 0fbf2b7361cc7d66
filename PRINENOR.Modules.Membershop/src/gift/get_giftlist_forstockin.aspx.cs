/*
 * Lists enabled gifts belonging to the current shop or to Shop_Code '000', filtered by keyword and
 * category taken from the query string. Search, clear and category changes only redirect with a
 * new query string, so the filter is always rebuilt in Page_Load on a fresh non-postback request.
 * Page_Load stores the WHERE clause in SqlCondition and the total row count in RdCnt. The Act
 * override then reads these for AJAX paging: it loads one page through LoadMainData and renders
 * the repeater's HTML into result.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.BizComponents.Member.API;
using PRINENOR.BizComponents.Member.Entities;
using PRINENOR.Controls.Pager;
using PRINENOR.FX.Core;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Modules.Membershop.Core.Models.Voucher;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Membershop.gift
{
    /// <summary>
    /// 礼品
    /// </summary>
    public class get_giftlist_forstockin : BasePage_EditList_Pager_NoFresh
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected System.Web.UI.UpdatePanel UpdatePanel1;
        protected System.Web.UI.WebControls.DropDownList ddlCategory;
        protected System.Web.UI.WebControls.TextBox txtKeyWords;
        protected System.Web.UI.WebControls.Button btnSearch;
        protected System.Web.UI.WebControls.Button btnClear;
        protected System.Web.UI.WebControls.Repeater rpMain;
        protected System.Web.UI.WebControls.HiddenField hfCurrPage;

        public string keywords_ToolTip = "编码/名称/拼音码";

        #region 业务对象
        /// <summary>
        /// One Gift business object serves the count in Page_Load, the page query in LoadMainData
        /// and the recount in Act.
        /// </summary>
        Gift gift = new Gift();
        #endregion 业务对象

        /// <summary>
        /// The base class gets the repeater through this property, for binding and for rendering in
        /// Act.
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return rpMain; }
        }

        /// <summary>
        /// 加载页面
        /// </summary>
        private void Page_Load(object sender, EventArgs e)
        {
            // SqlCondition and RdCnt are only built on the first request, so later paging
            // postbacks rely on these values carrying over from that load.
            if (!Page.IsPostBack)
            {
                LoadGiftCategories();
                base.SaveCurrentPageIndex(hfCurrPage);
                IfSearch = false;
                // ToString("d") writes the enum's numeric value rather than its name, to match the
                // stored Status column.
                SqlCondition = "(Shop_Code='" + ShopCode + "' OR Shop_Code='000') AND Status='" + DictDataStatus.Enabled.ToString("d") + "'";
                #region
                string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);

                if (!string.IsNullOrEmpty(keywords))
                {
                    // Single quotes are doubled so the keyword stays inside the SQL string
                    // literal, e.g. O'Neil becomes O''Neil. The same text is matched with LIKE
                    // against code, name and input code.
                    string keywordsSql = keywords.Replace("'", "''");
                    SqlCondition = SqlCondition +
                           " AND (Item_Code LIKE '%" + keywordsSql + "%' OR Item_Name LIKE '%" + keywordsSql + "%' OR Input_Code LIKE '%" + keywordsSql + "%')";
                    // The raw keyword is echoed back into the search box so it shows after the
                    // redirect.
                    this.txtKeyWords.Text = keywords;
                    IfSearch = true;
                }
                string category_Code = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("category"));
                if (!string.IsNullOrEmpty(category_Code))
                {
                    SqlCondition = SqlCondition + " AND Category_Code='" + category_Code.Replace("'", "''") + "'";
                    IfSearch = true;
                    // FindByValue returns null for a category not in the list, and the empty catch
                    // swallows the resulting exception. The filter still applies; only the
                    // dropdown selection is left blank.
                    try
                    {
                        ddlCategory.ClearSelection();
                        this.ddlCategory.Items.FindByValue(category_Code.ToString()).Selected = true;
                    }
                    catch { }
                }
                #endregion

                // The total is counted once for the pager; only CompletePageTo in Act recounts it.
                RdCnt = gift.GetDataListCnt(base.SqlCondition);
            }
        }


        #region 生成数据
        /// <summary>
        /// 加载主页面所需数据
        /// </summary>
        /// <returns></returns>
        private bool LoadMainData(int currPage)
        {
            try
            {               
                string orderby = "INPUT_CODE ASC";
                // Fetches only the requested page of PageSize rows, sorted ascending by
                // INPUT_CODE.
                DataTable dt = gift.GetDataList(currPage, this.PageSize, base.SqlCondition, orderby);
                base.BindDataAndPager(currPage, dt, Stlye.SIMPLE);
                return true;
            }
            catch (Exception exp)
            {
                // On failure the error text goes into result and false makes Act return without
                // rendering, so the message is what the caller receives.
                this.result = "绑定数据时发生异常：" + exp.Message;
                return false;
            }
        }
        #endregion

        #region Ajax实现

        /// <summary>
        /// PageTo and CompletePageTo render one page of rows as HTML. Any other action expects
        /// customArg shaped as "ids$selectedId", e.g. "3,7$7".
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            //翻页操作/重新刷新页面操作
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                //先更新RdCnt（这样在 首页跳转到上一页的这种情况时才不会报错）
                if (actName == "CompletePageTo")
                {
                    RdCnt = this.gift.GetDataListCnt(SqlCondition);
                }

                // int.Parse throws if pageIndex is not numeric.
                if (!LoadMainData(int.Parse(pageIndex))) { return; }

                this.result = new PRINENOR.Utils.Control().RenderControl(this.RpMainData);
                return;
            }

            // A customArg without '$' makes index [1] throw before the ids check runs.
            string selectedIdStr = customArg.Split(new char[] { '$' })[1];
            string ids = customArg.Split(new char[] { '$' })[0];
            if (ids.Length == 0)
            {
                // An empty ids part writes an "ERROR|" prefixed message and ends the request.
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }
            string[] arrIds = ids.Split(new char[] { ',' });

          
        }
               
        /// <summary>
        /// 搜索
        /// </summary>
        public void btnSearch_Click(object sender, EventArgs e)
        {
           
            string category_Code = this.ddlCategory.SelectedValue;
            // The box can hold the tooltip text as a placeholder, which counts as no keyword.
            string keywords = (txtKeyWords.Text.Trim() == keywords_ToolTip) ? "" : txtKeyWords.Text.Trim();
            
            // Keywords are URL-encoded so spaces and '&' survive the round trip. Any pagesize in
            // the current URL is carried forward.
            string queryString = "category=" + category_Code + "&keywords=" + Server.UrlEncode(keywords);
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                queryString = queryString + "&pagesize=" + Request.QueryString["pagesize"];
            }
            // Passing true ends this request, so the new GET rebuilds the filter in the
            // !IsPostBack branch.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + queryString, true);
        }

        /// <summary>
        /// 清除条件
        /// </summary>
        public void btnClear_Click(object sender, EventArgs e)
        {
            // Redirecting to the bare path drops every filter and also the pagesize parameter.
            Response.Redirect(Request.CurrentExecutionFilePath, true);
        }

        protected void ddlCategory_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing the category triggers the same redirect as pressing Search.
            this.btnSearch_Click(sender, e);
        }
        #endregion

        #region 下拉列表

        /// <summary>
        /// 加载礼品分类
        /// </summary>
        public void LoadGiftCategories()
        {
            // The first item has an empty value, and Page_Load skips an empty category, so it
            // means no category filter.
            ddlCategory.Items.Add(new ListItem("礼品分类", ""));
            GiftCategory bll = new GiftCategory();
            // Only enabled categories are offered, ordered by Category_Code.
            DataTable dt = bll.GetDataList("Status='" + DictDataStatus.Enabled.ToString("d") + "'", "Category_Code ASC");
            foreach (DataRow dr in dt.Rows)
            {
                string dictValue = dr["Category_Code"].ToString();
                string dictText = dr["Category_Name"].ToString();
                ddlCategory.Items.Add(new ListItem(dictText, dictValue));
            }
        }

        #endregion 下拉列表
        protected string ShowLetterIndex(string inputCode)
        {
            if (!string.IsNullOrEmpty(inputCode))
            {
                // Returns the upper-cased first character, e.g. "lp01" gives "L"; null or empty
                // input gives "".
                return inputCode.Substring(0, 1).ToUpper();
            }
            else
            {
                return "";
            }
        }
    }
}
