/*
 * Lists charge items (products and service items) that can be picked for stock-in, paging through
 * Act calls handled by the base page. On the first request Page_Load builds SqlCondition from
 * fixed status, type, item-code and shop rules, adds optional keywords and category query values,
 * and stores the total row count in RdCnt. Act then loads one page with that condition and returns
 * the rendered repeater HTML in result. Searching, clearing and changing the category all redirect
 * with a new query string, so every new filter goes through the first-request path again.
 */
#region NameSpace
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Data;
using System.Collections.Generic;

using PRINENOR.Utils;
using PRINENOR.Controls;
using PRINENOR.FX.Core;
using PRINENOR.BizComponents.CommonEntities;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.BizComponents.SystemBasic.Entities;
using PRINENOR.BizComponents.SystemBasic.Entities.Enums;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.BizComponents.Member.Entities;
using PRINENOR.BizComponents.Member.Entities.Enums;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.BizComponents.Member.API;
using PRINENOR.Modules.Membershop.Core;
using PRINENOR.Modules.Membershop.Core.Business;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Modules.Membershop.Core.Business.Query;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Payonline.Core.Business;
#endregion

#region NameSpace
namespace PRINENOR.Modules.Membershop.goods {
    public class get_chargeitemlist_forstockin : BasePage_EditList_Pager_NoFresh {
        /// <summary>
        /// Placeholder text of the keyword box; btnSearch_Click treats a box that still holds
        /// exactly this text as empty.
        /// </summary>
        public string keywords_ToolTip = "编码/名称/拼音码";
        protected HtmlForm Form1;
        protected ScriptManager ScriptManager1;
        protected UpdatePanel UpdatePanel1;
        protected DropDownList ddlCategory;
        protected System.Web.UI.WebControls.TextBox txtKeyWords;
        protected Button btnSearch;
        protected Button btnClear;
        protected Repeater rpMain;
        protected HiddenField hfCurrPage;

        /// <summary>
        /// Shared by Page_Load and Act for counting and paging the rows that match SqlCondition.
        /// </summary>
        private PRINENOR.Modules.Membershop.Core.Business.Basic.ChargeItem chargeItem = new PRINENOR.Modules.Membershop.Core.Business.Basic.ChargeItem();

        #region 主列表
        /// <summary>
        /// 页面初始事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Page_Load(object sender, EventArgs e) {
            // The filter is built only here; Act later reads the SqlCondition set on this request.
            // The default keeps normal-status products and service items, excludes three fixed
            // item codes, and allows the current shop or shop code '000'.
            if (!Page.IsPostBack) {
                this.LoadChargeItemCategories();
                this.SaveCurrentPageIndex(hfCurrPage);
                this.IfSearch = false;

                //默认操作条件
                this.SqlCondition = " Status='" + (int)DictDataStatus.Normal + "' AND (Item_Type='" + (int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.ChargeItem.ItemType.Product + "' OR Item_Type='" + (int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.ChargeItem.ItemType.ServiceItem + "')AND Item_Code<>'00000' AND Item_Code<>'00001' AND Item_Code<>'00002' AND (Shop_Code='" + this.ShopCode + "' OR Shop_Code='000') ";

                //关键词
                string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                // Keywords match item code, name or input code as substrings, with quotes doubled;
                // a match also echoes the words back into the box and sets IfSearch.
                if (!string.IsNullOrEmpty(keywords)) {
                    string sqlKeywords = keywords.Replace("'", "''");
                    string sqlCondition = this.SqlCondition;
                    this.SqlCondition = sqlCondition + " AND (Item_Code LIKE '%" + sqlKeywords + "%' OR Item_Name LIKE '%" + sqlKeywords + "%' OR Input_Code LIKE '%" + sqlKeywords + "%') ";
                    txtKeyWords.Text = keywords;
                    this.IfSearch = true;
                }

                //分类
                string category = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("category"));
                // A leaf category filters by exact code, while a parent category also takes in
                // every category whose path contains it.
                if (!string.IsNullOrEmpty(category)) {
                    string sqlCategory = category.Replace("'", "''");
                    ChargeItemCategoryInfo cat = PRINENOR.BizComponents.SystemBasic.DataInterface.ChargeItemCategory.GetEntity(category);
                    // IsLastNode holds the YesNo.Yes value as a string, so it is compared with
                    // that number's text.
                    if (cat.IsLastNode == ((int)YesNo.Yes).ToString()) {
                        this.SqlCondition += " AND Category_Code='" + sqlCategory + "'";
                        this.IfSearch = true;
                    }
                    else {
                        // Example: parent "01" queries Category_Path LIKE '%|01|%', finds "0101"
                        // and "0102", and yields Category_Code='01' OR Category_Code
                        // IN('0101','0102').
                        List<string> catSqlList = new List<string>();
                        DataTable dtbCatList4SC = PRINENOR.BizComponents.SystemBasic.DataInterface.ChargeItemCategory.GetDataList("Category_Path LIKE '%|" + sqlCategory + "|%'", "Order_Index ASC");
                        foreach (DataRow rowCat in dtbCatList4SC.Rows) {
                            string catCode = rowCat["Category_Code"].ToString();
                            catSqlList.Add("'" + catCode.Replace("'", "''") + "'");
                        }
                        // If the path search finds nothing, no category condition is added, so the
                        // list is not narrowed by category at all.
                        if (catSqlList.Count > 0) {
                            string sqlCondition = this.SqlCondition;
                            this.SqlCondition = sqlCondition + " AND (Category_Code='" + sqlCategory + "' OR Category_Code IN(" + string.Join(",", catSqlList.ToArray()) + "))";
                            this.IfSearch = true;
                        }
                    }

                    // FindByValue returns null for a value missing from the list; the empty catch
                    // swallows the resulting exception and leaves the dropdown cleared.
                    try {
                        ddlCategory.ClearSelection();
                        ddlCategory.Items.FindByValue(category).Selected = true;
                    }
                    catch { }
                }

                // The count uses the final condition, so the pager's total matches the keyword and
                // category filters.
                RdCnt = chargeItem.GetDataListCnt(this.SqlCondition);
            }
        }

        /// <summary>
        /// 绑定主数据
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <returns></returns>
        private bool LoadMainData(int currPage) {
            // A failure is reported as text in result and returns false, so Act skips rendering.
            try {
                //排序条件
                string sort = "INPUT_CODE ASC";
                //获取数据列表
                DataTable dtbAll = chargeItem.GetDataList(currPage, this.PageSize, this.SqlCondition, sort);
                BindDataAndPager(currPage, dtbAll, PRINENOR.Controls.Pager.Stlye.SIMPLE);
                return true;
            }
            catch (Exception ex) {
                this.result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 主列表数据源数据操作
        /// </summary>
        /// <param name="actName"></param>
        /// <param name="customArg"></param>
        protected override void Act(string actName, string customArg, string pageIndex) {
            // PageTo only loads the requested page; CompletePageTo first recounts RdCnt, so the
            // page count reflects rows added or removed since the first load.
            switch (actName) {
                case "PageTo":
                case "CompletePageTo":
                    if (actName == "CompletePageTo") {
                        RdCnt = chargeItem.GetDataListCnt(this.SqlCondition);
                    }
                    if (!LoadMainData(int.Parse(pageIndex))) {
                        return;
                    }

                    //呈现
                    PRINENOR.Utils.Control objCtrl = new PRINENOR.Utils.Control();
                    // The repeater is rendered to an HTML string and handed back through result,
                    // not through a normal page render.
                    this.result = objCtrl.RenderControl(rpMain);
                    break;
                default:
                    // customArg is expected as "ids$hid", e.g. "5,7$x" gives ids "5,7"; empty ids
                    // writes an ERROR reply and ends the response.
                    string hid = customArg.Split('$')[1];
                    string ids = customArg.Split('$')[0];
                    if (ids.Length == 0) {
                        Response.Write("ERROR|参数[ids]的长度为0!");
                        Response.End();
                    }
                    break;
            }
        }
        #endregion

        #region btnClear_Click		搜索
        /// <summary>
        /// btnSearch(搜索)鼠标单击触发的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void btnSearch_Click(object sender, EventArgs e) {
            string category = ddlCategory.SelectedValue;
            // Example: a box still showing the placeholder sends keywords as "", so no keyword
            // filter is applied.
            string keywords = txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : txtKeyWords.Text.Trim();

            // Example: category "01" and keywords "a b" give "category=01&keywords=a+b", because
            // UrlEncode turns a space into "+".
            string SSC = "category=" + category + "&keywords=" + Server.UrlEncode(keywords);
            // Keeps any pagesize from the current URL, so the page size survives a new search.
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"])) {
                SSC += "&pagesize=" + Request.QueryString["pagesize"];
            }
            // Passing true ends this response; the redirected GET runs Page_Load's first-request
            // path with the new query string.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + SSC, true);
        }
        public void btnClear_Click(object sender, EventArgs e) {
            // Dropping the query string resets both the category and keyword filters on the
            // first-request path.
            Response.Redirect(Request.CurrentExecutionFilePath, true);
        }

        protected void ddlCategory_SelectedIndexChanged(object sender, EventArgs e) {
            // Changing the category runs the same redirect as the search button, keeping the typed
            // keywords.
            btnSearch_Click(sender, e);
        }
        #endregion

        #region 其他
        public void LoadChargeItemCategories() {
            PRINENOR.BizComponents.SystemBasic.DataInterface.ChargeItemCategory.GetDropdownList(ddlCategory, "项目分类", "", true, true);
        }

        /// <summary>
        /// 显示字母索引
        /// </summary>
        /// <param name="inputCode"></param>
        /// <returns></returns>
        protected string ShowLetterIndex(string inputCode) {
            if (!string.IsNullOrEmpty(inputCode)) {
                // Example: "shampoo" gives "S"; an empty or null code gives "".
                return inputCode.Substring(0, 1).ToUpper();
            }
            return "";
        }

        /// <summary>
        /// main列表控件的Repeater控件
        /// </summary>
        protected override Repeater RpMainData {
            // Gives the base page the repeater it binds and pages.
            get { return rpMain; }
        }
        #endregion
    }
}
#endregion
