/*
 * Lists normal-status product and material charge items belonging to the current shop or to shop
 * code 000, with optional keyword and category filters, paged and ordered by input code. On first
 * load, Page_Load builds SqlCondition from fixed clauses plus the requested filters. It then
 * counts the matching ChargeItem rows and writes the condition and paging totals into hidden
 * fields. Requests carrying act=PageTo go to the base PageTo, while LoadMainData fetches one page
 * and returns the rendered repeater. ShowLetterIndex reduces an input code to its upper-case first
 * letter.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.FX.Core;
using PRINENOR.FX.Core.Config;
using PRINENOR.FX.Log;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.Membershop.Core;
using PRINENOR.Modules.MembershopMobile.WebBase;
using PRINENOR.Modules.Shop.Core;
using PRINENOR.Utils;

namespace PRINENOR.Modules.MembershopMobile.goods
{
    /// <summary>
    /// 获取项目列表
    /// </summary>
    public class get_chargeitemlist_forstockin : BasePage_EditList_Pager_NoFresh_Model1
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Repeater rpMain;
        protected System.Web.UI.WebControls.HiddenField hfRdCnt;
        protected System.Web.UI.WebControls.HiddenField hfPageSize;
        protected System.Web.UI.WebControls.HiddenField hfPageCnt;
        protected System.Web.UI.WebControls.HiddenField hfCurrPage;

        protected System.Web.UI.WebControls.HiddenField hfSQLCondition;
        protected System.Web.UI.WebControls.HiddenField hfCustomArgs;

        #region 绑定数据=================================

        private void Page_Load(object sender, System.EventArgs e)
        {
            #region 页面请求类型判断（比如执行删除等操作）

            // Act requests are answered here and return before the first-load setup. PageTo ends
            // the request itself, so only an unknown act reaches ResponseError.
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                bool ok = false;
                string error = null;
                string result = string.Empty;
                switch (act)
                {
                    case "PageTo":
                        result = PageTo();
                        Response.Write(result);
                        Response.End();
                        break;

                    default:
                        error = "未知的参数值：act=" + act;
                        break;
                }//~switch

                if (ok)
                {
                    ResponseOk();
                }
                else
                {
                    ResponseError(error);
                }
                return;
            }//~if
            #endregion

            if (!Page.IsPostBack)
            {
                //--保存当前页的页标到客户端的
                SaveCurrentPageIndex(hfCurrPage);

                IfSearch = false;
                // Keeps items whose Status is the Normal enum value and whose Item_Type is Product
                // or Meterials. Item codes 00000, 00001 and 00002 are excluded, and items of the
                // current shop or of shop code 000 are accepted. Enum values are written as their
                // integer text.
                SqlCondition = "Status='" + ((int)DictDataStatus.Normal).ToString("d") + "' " +
                        "AND (Item_Type='" + ((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.ChargeItem.ItemType.Product).ToString("d") + "' OR Item_Type='" + ((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.ChargeItem.ItemType.Meterials).ToString("d") + "') " +
                        "AND Item_Code<>'00000' AND Item_Code<>'00001' AND Item_Code<>'00002' " +
                        "AND (Shop_Code='" + ShopCode + "' OR Shop_Code='000')";

                string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                // A keyword clause needs both keywords and searchfield. If either is missing, no
                // clause is added and IfSearch stays false unless the category step sets it.
                // Searchfield 1 searches Item_Name and 2 searches Item_Code.
                if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(searchField))
                {
                    SqlCondition += " AND";
                    string field = "";
                    if (!string.IsNullOrEmpty(searchField))
                    {
                        if (searchField == "1")
                        {
                            field += "Item_Name";
                        }
                        else if (searchField == "2")
                        {
                            field += "Item_Code";
                        }
                        else
                        {
                            // An unrecognised searchfield throws, and nothing in Page_Load catches
                            // it.
                            throw new Exception("未知的searchField:" + searchField);
                        }
                    }
                    SqlCondition += " " + field;

                    // Searchtype 2 requires an exact match, while 1, or no searchtype at all,
                    // matches the keyword anywhere in the field. For example, searchfield 2 with
                    // searchtype 2 and keyword abc appends AND Item_Code ='abc'.
                    string searchType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                    if (!string.IsNullOrEmpty(searchType))
                    {
                        if (searchType == "1")
                        {
                            SqlCondition += " LIKE '%" + keywords + "%'";
                        }
                        else if (searchType == "2")
                        {
                            SqlCondition += " ='" + keywords + "'";
                        }
                    }
                    else
                    {
                        SqlCondition += " LIKE '%" + keywords + "%'";
                    }

                    IfSearch = true;
                }

                // The category clause is added after any keyword clause; how it is built depends
                // on whether the category is a last node.
                string category = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("category"));
                if (!string.IsNullOrEmpty(category))
                {
                    ChargeItemCategoryInfo categoryInfo = ChargeItemCategory.GetEntity(category);
                    // For a last-node category, items must carry exactly that code.
                    if (categoryInfo.IsLastNode == ((int)YesNo.Yes).ToString("d"))
                    {
                        SqlCondition = SqlCondition + " AND Category_Code='" + category + "'";
                        IfSearch = true;
                    }
                    else
                    {
                        var queryResult = new List<string>();
                        // Otherwise, every category whose Category_Path contains the code between
                        // pipe characters is collected, so code 01 does not match a path segment
                        // 010. The codes are quoted and joined into an IN list such as
                        // IN('0101','0102').
                        DataTable subCategories = ChargeItemCategory.GetDataList("Category_Path LIKE '%|" + category + "|%'", "Order_Index ASC");
                        foreach (DataRow dr in subCategories.Rows)
                        {
                            var ca = dr["Category_Code"].ToString();
                            queryResult.Add("'" + ca + "'");
                        }
                        // If no path matches, no category clause is added and items of all
                        // categories remain.
                        if (queryResult.Count > 0)
                        {
                            SqlCondition = SqlCondition + " AND Category_Code IN(" + string.Join(",", queryResult.ToArray()) + ")";
                            IfSearch = true;
                        }
                    }
                }//~if(!string.IsNullOrEmpty(category))

                #region 计算总记录数
                // The total is counted through ChargeItem with the completed condition and feeds
                // GetPageCount.
                this.RdCnt = ChargeItem.GetDataListCnt(SqlCondition);
                #endregion

                #region 计算总页数
                PageCnt = base.GetPageCount(this.RdCnt, this.PageSize);
                #endregion

                // These fields keep the condition and paging totals in the rendered page, because
                // act requests skip this setup.
                hfSQLCondition.Value = SqlCondition;
                hfRdCnt.Value = this.RdCnt.ToString();
                hfPageCnt.Value = PageCnt.ToString();
                hfPageSize.Value = this.PageSize.ToString();
            }//~if
        }//~method

        /// <summary>
        /// 加载列表数据
        /// </summary>
        /// <param name="currPage">将要加载的页码</param>
        /// <param name="pageSize">每页显示的记录数</param>
        /// <param name="sqlCondition">SQL查询条件</param>
        /// <param name="result">返回的HTML字符串</param>
        /// <returns></returns>
        protected override bool LoadMainData(int currPage, int pageSize, string sqlCondition, out string result)
        {
            result = null;

            try
            {
                // Sorting by input code keeps items with the same ShowLetterIndex letter next to
                // each other.
                string orderBy = "INPUT_CODE ASC";

                //--从数据库获取数据表
                DataTable dt = ChargeItem.GetDataList(currPage, PageSize, SqlCondition, orderBy);

                //--把数据绑定到列表
                base.BindDataAndPager(currPage, dt);

                PRINENOR.Utils.Control c = new PRINENOR.Utils.Control();

                result = c.RenderControl(rpMain);
                return true;
            }
            catch (Exception ex)
            {
                // On any exception, the message replaces the HTML and false is returned.
                result = ex.Message;
                return false;
            }
        }//~func

        /// <summary>
        /// Returns the first character of the input code in upper case, so 'abc12' gives 'A'. Null
        /// or empty input gives an empty string.
        /// </summary>
        protected string ShowLetterIndex(string inputCode) 
        {
            if (!string.IsNullOrEmpty(inputCode))
            {
                return inputCode.Substring(0, 1).ToUpper();
            }
            return "";
        }
        #endregion

        #region  各页必须实现的代码=====================

        protected override Repeater RpMainData
        {
            get { return this.rpMain; }
        }


        #endregion

    }
}
