/*
 * Lists a member's charge items one page at a time. An ordinary request reads the member id and
 * builds a SqlCondition filter that always starts with that member. It then counts the matching
 * rows, derives the page count and copies the filter, count, page count and page size into hidden
 * fields. A request carrying act=PageTo is answered with PageTo's output instead and ends there.
 * LoadMainData fetches one page with the stored filter, binds it and hands back the repeater's
 * rendered HTML.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.Utils;
using PRINENOR.FX.Core;
using PRINENOR.FX.Core.Config;
using PRINENOR.Modules.ObneVel.Core.Model;
using PRINENOR.Modules.ObneVel.Core.Business;

namespace PRINENOR.Modules.ObneVel.MyCenterMobile.mainbiz.memberinfo
{
    public class member_chargeitem_list : WebBase.BasePage_EditList_Pager_NoFresh_Model1
    {
        /// <summary>
        /// Business object used for both the row count and the page query, so both see the same
        /// filter.
        /// </summary>
        MemberChargeItem memberChargeItem = new MemberChargeItem();
        private String memberID;

        protected HtmlForm Form1;
        protected Repeater myRepeater;
        protected HiddenField hfRdCnt;
        protected HiddenField hfPageSize;
        protected HiddenField hfPageCnt;
        protected HiddenField hfCurrPage;
        protected HiddenField hfSQLCondition;
        protected HiddenField hfCustomArgs;

        #region 接收客户端请求
        protected void Page_Load(object sender, EventArgs e)
        {
            string act = Request.QueryString["act"];
            // Only PageTo is handled; any other act value is answered with an unknown-parameter
            // message that names it, and the page is not built.
            if (!String.IsNullOrEmpty(act))
            {
                bool ifOk = false;
                string result = null;
                string responseData = String.Empty;
                switch (act)
                {
                    case ("PageTo"):
                        responseData = PageTo();
                        Response.Write(responseData);
                        Response.End();
                        return;
                    default:
                        result = "未知的参数值：act=" + act;
                        break;
                }
                //输出
                if (ifOk)
                {
                    ResponseOk();
                }
                else
                {
                    ResponseError(result);
                }
                return;
            }

            // Response.End stops the request when the member id is empty, so no list is built
            // without a MemberID term.
            memberID = MemberID;
            if (String.IsNullOrEmpty(memberID))
            {
                Response.Write("参数[memberid]的值无效！");
                Response.End();
            }

            // The filter and counts are built on the first request only, not on postbacks.
            if (!Page.IsPostBack)
            {
                SaveCurrentPageIndex(hfCurrPage);
                IfSearch = false;
                SqlCondition = "MemberID='" + memberID + "'";

                String temValue;
                temValue = Request.QueryString["view_only_avaiable"];
                temValue = SecurityHelper.FiltrateSqlInjectionCharacters(temValue);
                if (!String.IsNullOrEmpty(temValue))
                {
                    // Only the value 1 narrows the list, to product-type items that still have
                    // quantity left. For example, Quantity 5 with Consumed_Quantity 3 stays, while
                    // 5 with 5 drops out. IfSearch records that a filter was applied.
                    if (temValue == "1")
                    {
                        SqlCondition = SqlCondition + " AND Quantity>Consumed_Quantity AND Item_Type='"+((int)PRINENOR.Modules.ObneVel.Core.Enums.ChargeItemType.Product).ToString("d")+"'";
                        IfSearch = true;
                    }
                }

                //存放于记录总数
                RdCnt = memberChargeItem.GetDataListCnt(SqlCondition);
                //计算页数
                PageCnt = GetPageCount(RdCnt, PageSize);

                //处理附加参数
                hfSQLCondition.Value = SqlCondition;
                hfRdCnt.Value = RdCnt.ToString();
                hfPageCnt.Value = PageCnt.ToString();
                hfPageSize.Value = PageSize.ToString();
            }
        }
        #endregion

        #region 加载数据
        protected override bool LoadMainData(int currPage, int pageSize, String sqlCondition, out String result)
        {
            result = null;
            try
            {
                String orderByCondition = "RID DESC";
                // On SQL2000, RID is cast to int so the sort is numeric when RID is held as text:
                // 10 then ranks above 9, where a text sort would reverse them.
                if (DBConfig.DBVersion == DBVersion.SQL2000)
                {
                    orderByCondition = "cast(RID as int) DESC";
                }
                DataTable dt = memberChargeItem.GetDataList(currPage, PageSize, SqlCondition, orderByCondition);
                
                // Binding fills myRepeater, which is then rendered to an HTML string and returned
                // through result.
                BindDataAndPager(currPage, dt);
                Utils.Control userControl = new Utils.Control();
                result = userControl.RenderControl(myRepeater);

                return true;
            }
            catch (Exception ex)
            {
                // On failure the exception message takes the place of the HTML, and false tells
                // the caller that no page was rendered.
                result = ex.Message;
                return false;
            }
        }
        #endregion

        /// <summary>
        /// Points the base class's binding at this page's repeater.
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return myRepeater; }
        }
    }
}
