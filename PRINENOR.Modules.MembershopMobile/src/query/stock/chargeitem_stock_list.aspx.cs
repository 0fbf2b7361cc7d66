/*
 * Lists the stock of service items and products held by the current shop, paged through requests
 * that carry an act parameter. On first load, Page_Load builds SqlCondition from item type, shop
 * and optional filters, counts the matching rows with Stock.GetDataListCnt, and stores the
 * condition, count, page count and page size in hidden fields. The optional filters are a keyword
 * on name or code, and a category together with its subcategories. A request with act=PageTo is
 * answered by the base PageTo result and ends there. LoadMainData supplies page content: one page
 * of stock ordered by item code, bound to rpMain and rendered to an HTML string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using System.Data;
using System.Web.Configuration;
using System.Security.Cryptography;

using PRINENOR.BizComponents.Member.Entities;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.BizComponents.Member.API;
using PRINENOR.BizComponents.SystemBasic.Entities;
using PRINENOR.BizComponents.SystemBasic.Entities.Enums;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;

using PRINENOR.FX.Core;
using PRINENOR.FX.Log;

using PRINENOR.Utils;
using PRINENOR.Controls;

using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Business.Goods;
using PRINENOR.BizComponents.SystemBasic.DataInterface;

using PRINENOR.Modules.MembershopMobile.WebBase;
using PRINENOR.Modules.Membershop.Core.Business.Query;

namespace PRINENOR.Modules.MembershopMobile.query.stock
{
    /// <summary>
    /// 计价品库存列表
    /// </summary>
    public partial class chargeitem_stock_list : MembershopMobile.WebBase.BasePage_EditList_Pager_NoFresh_Model1
    {
        /// <summary>
        /// 库存信息业务对象
        /// </summary>
        Stock stock = new Stock();



        private void Page_Load(object sender, EventArgs e)
        {
            #region ajax方法
            //PageName:act
            string act = base.Request.QueryString["act"];
            // Any non-empty act makes this an ajax request. PageTo writes its result and ends the
            // response; any other value is answered through ResponseError with the unknown act
            // text.
            if (!string.IsNullOrEmpty(act))
            {
                bool isSuccess = false;
                string errorInfo = null;
                string strResult = string.Empty;
                switch (act)
                {
                    case "PageTo":
                        strResult = base.PageTo();
                        base.Response.Write(strResult);
                        this.Response.End();
                        return;
                    default:
                        errorInfo = "未知的参数值：act=" + act;
                        break;
                }

                if (isSuccess)
                    this.ResponseOk();
                else
                    this.ResponseError(errorInfo);
                return;
            }
            #endregion

            if (!this.Page.IsPostBack)
            {
                // The current page index is saved into hfCurrPage before the counts and condition
                // are written to the other hidden fields.
                base.SaveCurrentPageIndex(this.hfCurrPage);

                IfSearch = false;

                // The base condition matches Item_Type against the numeric values of ServiceItem
                // and Product, written as quoted text, and limits rows to stock held at this shop.
                SqlCondition = "(Item_Type='" + ((int)((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.ChargeItem.ItemType.ServiceItem)).ToString("d")
                    + "' OR Item_Type='" + ((int)((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.ChargeItem.ItemType.Product)).ToString("d")
                    + "') AND Stock_Shop_Code='" + this.ShopCode + "'";

                #region 查询条件
                // A plain open without issearch lists only items with positive stock; search mode
                // has no such limit, so items with zero stock can also appear.
                if (base.Request.QueryString["issearch"] == null)
                {
                    SqlCondition += " AND Stock_Count>0";
                    IfSearch = true;
                }
                else
                {
                    var keywords = PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(base.Request.QueryString["keywords"]);
                    var searchField = PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(base.Request.QueryString["searchfield"]); //查询的字段
                    // The keyword filter applies only when both keywords and searchfield are
                    // present. searchfield 1 picks Item_Name and 2 picks Item_Code; any other
                    // value throws, which fails the request.
                    if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(searchField))
                    {
                        SqlCondition += " AND";

                        var tagField = "";
                        if (!string.IsNullOrEmpty(searchField))
                        {
                            if (searchField == "1")
                            {
                                tagField = "Item_Name";
                            }
                            else if (searchField == "2")
                            {
                                tagField = "Item_Code";
                            }
                            else
                                throw new Exception("未知的searchField:" + searchField);
                        }


                        //1，模糊查询   2，精确查询

                        SqlCondition += " " + tagField;

                        // searchtype 1, or no searchtype at all, gives a contains match LIKE
                        // '%keyword%'; searchtype 2 gives exact equality.
                        var seachType = PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(base.Request.QueryString["searchtype"]);
                        if (!string.IsNullOrEmpty(seachType))
                        {
                            if (seachType == "1")  //模糊查询
                            {
                                SqlCondition += " LIKE '%" + keywords + "%'";
                            }
                            else if (seachType == "2")//精确查询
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

                    // A leaf category, whose IsLastNode equals the numeric text of YesNo.Yes,
                    // filters on its own code. For any other category, every category whose
                    // Category_Path contains |code| is collected and matched with IN.
                    var categoryCode = PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(this.context.GetStringFromQueryString("category"));
                    if (!string.IsNullOrEmpty(categoryCode))
                    {
                        var categoryEntity = ChargeItemCategory.GetEntity(categoryCode);

                        if (categoryEntity.IsLastNode == ((int)PRINENOR.BizComponents.CommonEntities.Enums.YesNo.Yes).ToString("d"))
                        {
                            SqlCondition += " AND Category_Code='" + categoryCode + "'";
                            IfSearch = true;
                        }
                        else
                        {
                            List<string> strList = new List<string>();

                            //根据路径查询所有的子类别
                            var tmpSqlCondition = "Category_Path LIKE '%|" + categoryCode + "|%'";
                            var dtTmp = PRINENOR.BizComponents.SystemBasic.DataInterface.ChargeItemCategory.GetDataList(tmpSqlCondition,
                                "Order_Index ASC");

                            foreach (DataRow dr in dtTmp.Rows)
                            {
                                var s = dr["Category_Code"].ToString();
                                strList.Add("'" + s + "'");
                            }

                            // When no category path matches, no category filter is added, and the
                            // list is not narrowed by category.
                            if (strList.Count > 0)
                            {
                                SqlCondition += " AND Category_Code IN(" + string.Join(",", strList.ToArray()) + ")";
                                IfSearch = true;
                            }
                        }
                    }
                }
                #endregion

                // The count and the page count are computed once here; later paging requests
                // receive them, along with the condition, through the hidden fields.
                RdCnt = this.stock.GetDataListCnt(SqlCondition);
                PageCnt = this.GetPageCount(RdCnt, PageSize);

                this.hfSQLCondition.Value = SqlCondition;
                this.hfRdCnt.Value = RdCnt.ToString();
                this.hfPageCnt.Value = PageCnt.ToString();
                this.hfPageSize.Value = PageSize.ToString();
            }
        }


        /// <summary>
        /// 加载主体数据
        /// </summary>
        protected override bool LoadMainData(int currPage, int pageSize, string sqlCondition, out string result)
        {
            // The method fetches one page ordered by Item_Code, binds it with the pager, and
            // returns rpMain rendered as HTML in result. Any exception turns into false, with the
            // exception message as result.
            result = null;
            try
            {
                string orderBy = "Item_Code ASC";

                var dtTmp = this.stock.GetDataList(currPage, PageSize, SqlCondition, orderBy);

                base.BindDataAndPager(currPage, dtTmp);

                PRINENOR.Utils.Control control = new PRINENOR.Utils.Control();
                result = control.RenderControl(this.rpMain);
                return true;
            }
            catch (Exception ex)
            {
                result = ex.Message;
                return false;
            }
        }



        /// <summary>
        /// Gives the base class rpMain as the repeater that paging binds to.
        /// </summary>
        protected override System.Web.UI.WebControls.Repeater RpMainData
        {
            get { return this.rpMain; }
        }

    }
}
