/*
 * Lists charge items for the current shop and pages through them by category and keyword. On the
 * first request Page_Load reads the filters from the query string, builds a SQL WHERE fragment in
 * the base page's SqlCondition, and stores the matching row count in RdCnt. Act later serves page
 * requests through LoadMainData, which queries with that same condition and returns the repeater's
 * HTML. The search, clear and category controls never filter directly; they redirect with a new
 * query string, so Page_Load rebuilds the condition.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Configuration;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using PRINENOR.FX.WebBase;
using PRINENOR.FX.Core;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.FX.Core.Config;
using PRINENOR.Modules.Membershop.Core;
using PRINENOR.Modules.Membershop.Core.Business;
using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.BizComponents.SystemBasic.Entities;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.BizComponents.Member.Entities;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.Modules.Membershop.Core.Business.Basic;

namespace PRINENOR.Modules.Membershop.consume
{
    public class get_chargeitem_list : BasePage_EditList_Pager_NoFresh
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

        /// <summary>
        /// btnSearch_Click compares the trimmed box text with this string and treats an exact match
        /// as no keyword.
        /// </summary>
        public string keywords_ToolTip = "编码/名称/拼音码";
        /// <summary>
        /// Used for both the row count and the page query, so both see the same condition.
        /// </summary>
        private PRINENOR.Modules.Membershop.Core.Business.Basic.ChargeItem chargeItem = new PRINENOR.Modules.Membershop.Core.Business.Basic.ChargeItem();

        private void Page_Load(object sender, System.EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                LoadChargeItemCategories();
                //保存当前页码于隐藏域：为后面AJAX操作时用
                SaveCurrentPageIndex(hfCurrPage);

                // Stays false unless a keyword or category filter is appended below.
                base.IfSearch = false;
                // Base filter: normal status, the listed item type, three excluded item codes, and
                // either the current shop's code or Shop_Code '000'.
                base.SqlCondition = "Status='" + ((int)DictDataStatus.Normal).ToString("d")
                         + "' AND (Item_Type='" + ((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.ChargeItem.ItemType.ServiceItem).ToString("d") + "' OR Item_Type='" + ((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.ChargeItem.ItemType.ServiceItem).ToString("d") + "') AND Item_Code<>'00000' AND Item_Code<>'00001' AND Item_Code<>'00002'"
                         + " AND (Shop_Code='" + ShopCode + "' OR Shop_Code='000')";

                string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                if (!string.IsNullOrEmpty(keywords))
                {
                    // Doubles any single quote left after filtering before the value goes into the
                    // LIKE clauses; the unescaped value is shown back in the text box.
                    string keywordsLiteral = EscapeSqlLiteral(keywords);
                    // Substring match on code, name or input code, e.g. keyword "ab" adds
                    // Item_Code LIKE '%ab%' OR ….
                    base.SqlCondition += " AND (Item_Code LIKE '%" + keywordsLiteral + "%' OR Item_Name LIKE '%" + keywordsLiteral + "%' OR Input_Code LIKE '%" + keywordsLiteral + "%')";
                    txtKeyWords.Text = keywords;
                    base.IfSearch = true;
                }

                string categoryCode = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("category"));
                if (!string.IsNullOrEmpty(categoryCode))
                {
                    ChargeItemCategoryInfo categoryEntity = PRINENOR.BizComponents.SystemBasic.DataInterface.ChargeItemCategory.GetEntity(categoryCode);
                    // IsLastNode is compared as a string against YesNo.Yes formatted as its
                    // number.
                    if (categoryEntity.IsLastNode == ((int)YesNo.Yes).ToString("d"))//最后一层节点，直接按当前节点查询
                    {
                        base.SqlCondition += " AND Category_Code='" + EscapeSqlLiteral(categoryCode) + "'";
                        base.IfSearch = true;
                    }
                    else//如果是非最后一层节点，则按当前及所有子节点查询
                    {
                        List<string> listNodes = new List<string>();
                        // Descendants are the categories whose Category_Path contains "|code|",
                        // e.g. code 0102 matches any path holding "|0102|".
                        DataTable lastNodeTable = PRINENOR.BizComponents.SystemBasic.DataInterface.ChargeItemCategory.GetDataList("Category_Path LIKE '%|" + EscapeSqlLiteral(categoryCode) + "|%'", "Order_Index ASC");
                        foreach (DataRow row in lastNodeTable.Rows)
                        {
                            string nodeCode = row["Category_Code"].ToString();
                            listNodes.Add("'" + EscapeSqlLiteral(nodeCode) + "'");
                        }
                        // If no category matches the path, no category filter is added and
                        // IfSearch is left as it was.
                        if (listNodes.Count > 0)
                        {
                            base.SqlCondition += " AND (Category_Code='" + EscapeSqlLiteral(categoryCode) + "' OR Category_Code IN(" + string.Join(",", listNodes.ToArray()) + "))";
                            base.IfSearch = true;
                        }
                    }

                    // FindByValue returns null for a value missing from the dropdown; the
                    // resulting exception is swallowed and the selection stays cleared.
                    try
                    {
                        ddlCategory.ClearSelection();
                        ddlCategory.Items.FindByValue(categoryCode).Selected = true;
                    }
                    catch
                    { }
                }

                // Counted once here with the final condition; a "PageTo" request in Act reuses
                // this count.
                RdCnt = chargeItem.GetDataListCnt(SqlCondition);
            }
        }

        /// <summary>
        /// Returns false and leaves an error message in result when the query or binding fails, so
        /// Act sends no repeater HTML.
        /// </summary>
        private bool LoadMainData(int currPage)
        {
            try
            {
                string orderBy = "INPUT_CODE ASC";

                // Rows come sorted by input code, the value ShowLetterIndex takes a first letter
                // from.
                DataTable dt = chargeItem.GetDataList(currPage, PageSize, SqlCondition, orderBy);
                BindDataAndPager(currPage, dt, PRINENOR.Controls.Pager.Stlye.SIMPLE);
                return true;
            }
            catch (Exception Err)
            {
                this.result = "绑定数据时发生异常：" + Err.Message;
                return false;
            }
        }

        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo" || actName == "CompletePageTo")//翻页
            {
                // "CompletePageTo" recounts first so the pager reflects rows that changed since
                // the count; int.Parse throws on a non-numeric pageIndex.
                if (actName == "CompletePageTo")
                    RdCnt = chargeItem.GetDataListCnt(SqlCondition);
                if (!LoadMainData(int.Parse(pageIndex)))
                    return;
                PRINENOR.Utils.Control render = new PRINENOR.Utils.Control();
                this.result = render.RenderControl(rpMain);
                return;
            }

            // customArg is split on '$', e.g. "3,5$1" gives ids "3,5" and chkVal "1"; an argument
            // with no '$' throws here.
            string chkVal = customArg.Split('$')[1];
            string ids = customArg.Split('$')[0];
            // Empty ids writes an error line and ends the response.
            if (ids.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }

            string[] arrIds = ids.Split(',');
        }

        public void btnSearch_Click(object sender, System.EventArgs e)
        {
            string ddlCategoryVal = ddlCategory.SelectedValue;
            string txtKeywordsVal = txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : txtKeyWords.Text.Trim();


            // Only the keyword is URL-encoded; an existing pagesize parameter is carried over.
            string qryStrVal = "category=" + ddlCategoryVal + "&keywords=" + Server.UrlEncode(txtKeywordsVal);
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
                qryStrVal += "&pagesize=" + Request.QueryString["pagesize"];

            // Redirecting with true ends this response, and the new GET rebuilds the condition in
            // Page_Load.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + qryStrVal, true);
        }

        public void btnClear_Click(object sender, System.EventArgs e)
        {
            // Drops every query parameter, including pagesize.
            Response.Redirect(Request.CurrentExecutionFilePath, true);
        }

        protected void ddlCategory_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A category change runs the same redirect as a search.
            btnSearch_Click(sender, e);
        }

        /// <summary>
        /// Must run before Page_Load selects the category from the query string, or no item can be
        /// found.
        /// </summary>
        public void LoadChargeItemCategories()
        {
            //“项目分类”下拉框数据初始化
            PRINENOR.BizComponents.SystemBasic.DataInterface.ChargeItemCategory.GetDropdownList(this.ddlCategory, "项目分类", "", true, true);
        }

        #region 自定义函数
        /// <summary>
        /// Doubles single quotes for a SQL literal, e.g. a'b becomes a''b; null passes through as
        /// null.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns the first character upper-cased, e.g. "abc" gives "A"; null or empty gives "".
        /// </summary>
        protected string ShowLetterIndex(string inputCode)
        {
            if (!string.IsNullOrEmpty(inputCode))
                return inputCode.Substring(0, 1).ToUpper();
            return "";
        }
        #endregion

        /// <summary>
        /// Gives the base page the repeater it binds and renders.
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return rpMain; }
        }
    }
}
