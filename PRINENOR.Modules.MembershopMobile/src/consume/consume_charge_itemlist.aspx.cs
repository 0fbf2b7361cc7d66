/*
 * Lists chargeable items in pages for selection. Only items with normal status and of service or
 * product type are shown, three item codes are excluded, and the list is limited to the current
 * shop plus shop code "000". The first GET builds SqlCondition from the keyword, search field,
 * match type and category query parameters. It counts the rows, derives the page count and keeps
 * both, with the condition, in hidden fields. act=PageTo callbacks then reach LoadMainData, which
 * fetches one page ordered by input code. ShowLetterIndex lets the markup show each row's initial
 * letter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.BizComponents.SystemBasic.Entities;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.Modules.Membershop.Core.Business.Consume;
using PRINENOR.Modules.MembershopMobile.WebBase;
using PRINENOR.Utils;
using PRINENOR.FX.Core;
using PRINENOR.FX.WebBase;
using System.Data;


namespace PRINENOR.Modules.MembershopMobile.consume
{
    public class consume_charge_itemlist : BasePage_EditList_Pager_NoFresh_Model1
    {
        protected HtmlForm Form1;
        protected Repeater rpMain;
        protected HiddenField hfRdCnt;
        protected HiddenField hfPageSize;
        protected HiddenField hfPageCnt;
        protected HiddenField hfCurrPage;
        protected HiddenField hfSQLCondition;
        protected HiddenField hfCustomArgs;

        protected override Repeater RpMainData
        {
            get { return rpMain; }
        }

        private void Page_Load(object sender, EventArgs e)
        {
            #region 执行切换

            // Callbacks end here: PageTo output is written and the request stops; unknown act
            // values go to ResponseError.
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                bool actResult = false;
                string resultStr = null;
                string extResult = string.Empty;
                switch (act)
                {
                    case "PageTo":
                        extResult = PageTo();
                        Response.Write(extResult);
                        Response.End();
                        break;
                    default:
                        resultStr = "未知的参数值：act=" + act;
                        break;
                }
                if (actResult)
                {
                    ResponseOk();
                }
                else
                {
                    ResponseError(resultStr);
                }
                return;
            }

            #endregion

            if (!this.Page.IsPostBack)
            {
                SaveCurrentPageIndex(hfCurrPage);

                IfSearch = false;

                //因为收银前台也要用这个类，所以不管是前台还是后台先统一按 经销店 进行筛选
                SqlCondition = "Status='"
                 + DictDataStatus.Normal.ToString("d")
                 + "' AND (Item_Type='"
                 + PRINENOR.BizComponents.SystemBasic.Entities.Enums.ChargeItem.ItemType.ServiceItem.ToString("d")
                 + "' OR Item_Type='"
                 + PRINENOR.BizComponents.SystemBasic.Entities.Enums.ChargeItem.ItemType.Product.ToString("d")
                 + "') AND Item_Code<>'00000' AND Item_Code<>'00001' AND Item_Code<>'00002'"
                 + " AND (Shop_Code='"
                 + ShopCode + "' OR Shop_Code='000')";

                string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                // Keyword search needs both keywords and searchfield: "1" searches Item_Name, "2"
                // searches Item_Code, and any other value throws, which is not caught in
                // Page_Load.
                if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(searchField))
                {
                    SqlCondition += " AND";
                    string _searchField = "";
                    if (!string.IsNullOrEmpty(searchField))
                    {
                        if (searchField == "1")
                        {
                            _searchField = "Item_Name";
                        }
                        else if (searchField == "2")
                        {
                            _searchField = "Item_Code";
                        }
                        else
                        {
                            throw (new Exception("未知的searchField:" + searchField));
                        }
                    }
                    SqlCondition += " " + _searchField;
                    // searchtype "1" or empty gives a substring LIKE match, and "2" gives an exact
                    // match.
                    string _searchtype = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                    if (!string.IsNullOrEmpty(_searchtype))
                    {
                        if (_searchtype == "1")
                        {
                            SqlCondition += " LIKE '%" + keywords + "%'";
                        }
                        else if (_searchtype == "2")
                        {
                            SqlCondition += " ='" + keywords + "'";
                        }
                    }
                    else
                    {
                        //默认为模糊查找
                        SqlCondition += " LIKE '%" + keywords + "%'";
                    }
                    IfSearch = true;
                }


                string _category = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("category"));
                
                // A leaf category filters by its own code. Any other category expands to all
                // categories under it in the category tree.
                if (!string.IsNullOrEmpty(_category))
                {
                    ChargeItemCategoryInfo entity = ChargeItemCategory.GetEntity(_category);

                    if (entity.IsLastNode == YesNo.Yes.ToString("d"))
                    {
                        SqlCondition += " AND Category_Code='" + _category + "'";
                        IfSearch = true;
                    }
                    else
                    {
                        //先传类型代码，把表项查出来，加入列表_categoryCodes
                        List<string> _categoryCodes = new List<string>();
                        // Category paths are '|'-delimited, so only whole segments match: code 01
                        // matches "|01|0102|" but not "|0102|".
                        DataTable dtSearched = ChargeItemCategory.GetDataList("Category_Path LIKE '%|"
                            + _category + "|%'", "Order_Index ASC");
                        foreach (DataRow dr in dtSearched.Rows)
                        {
                            string catCode = dr["Category_Code"].ToString();
                                _categoryCodes.Add("'" + catCode + "'");
                        }
                        // If no category path matches, no category clause is added at all.
                        if (_categoryCodes.Count > 0)
                        {
                            SqlCondition += " AND Category_Code IN("
                                + string.Join(",", _categoryCodes.ToArray()) + ")";
                            IfSearch = true;
                        }
                    }
                }             

                // RdCnt and PageCnt are computed once on first load and carried to the client
                // through the hidden fields below.
                RdCnt = ChargeItem.GetDataListCnt(SqlCondition);

                PageCnt = GetPageCount(RdCnt, PageSize);

                hfSQLCondition.Value = SqlCondition;
                hfRdCnt.Value = RdCnt.ToString();
                hfPageCnt.Value = PageCnt.ToString();
                hfPageSize.Value = PageSize.ToString();
            }
        }

        protected override bool LoadMainData(int currPage, int pageSize,
            string sqlCondition, out string result)
        {
            result = null;
            try
            {
                // Rows are ordered by input code, which also drives the letter index that
                // ShowLetterIndex builds for the page.
                string orderBy = "INPUT_CODE ASC";
                DataTable dtbMain = ChargeItem.GetDataList
                    (currPage, PageSize, SqlCondition, orderBy);
                base.BindDataAndPager(currPage, dtbMain);
                result = new PRINENOR.Utils.Control().RenderControl(rpMain);
                return true;
            }
            catch (Exception ex)
            {
                result = ex.Message;
                return false;
            }
        }

        

        #region 页控件

        /// <summary>
        /// Returns the upper-cased first character of inputCode, for example "abc" gives "A". A
        /// null or empty code gives an empty string.
        /// </summary>
        protected string ShowLetterIndex(string inputCode)
        {
            if (!string.IsNullOrEmpty(inputCode))
            {
                return inputCode.Substring(0,1).ToUpper();
            }
            else
            {
                return "";
            }
        }

        #endregion
    }
}
