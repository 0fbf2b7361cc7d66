/*
 * Lists a member's charge items on a paged mobile page. On the first GET, Page_Load builds a
 * filter from the member ID and an optional available-only flag. It stores that filter in session
 * and in hidden fields, then counts matching records to get the page count. Later requests with
 * act=PageTo write their result straight back to the client. LoadMainData overrides the base
 * page's loader: it reads the session filter, fetches one page, binds the repeater and returns the
 * rendered HTML. FormatItemUI flags rows whose item is used up or expired.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using PRINENOR.BizComponents.SystemBasic.Entities.Enums;

namespace PRINENOR.Modules.MyCenterMobile.account
{
    public partial class chargeitem_list : PRINENOR.Modules.MyCenterMobile.WebBase.BasePage_EditList_Pager_NoFresh_Model1
    {
        string memberID = null;

        private PRINENOR.Modules.Membershop.Core.Business.MemberChargeItem memberChargeItem = new PRINENOR.Modules.Membershop.Core.Business.MemberChargeItem();

        private void Page_Load(object sender, EventArgs e)
        {
            #region AJAX
            //参数处理
            var act = Request.QueryString["act"];
            // Any act value makes this an AJAX request. PageTo writes its result and ends the
            // response, while an unknown act gets an error response naming the value.
            if (!string.IsNullOrEmpty(act))
            {
                string result = null;
                Boolean success = false;
                result = string.Empty;
                switch (act)
                {
                    case "PageTo":
                        result = PageTo();
                        Response.Write(result);
                        Response.End();
                        return;

                    default:
                        result = "未知的参数值：act=" + act;
                        break;
                }
                
                if (success)
                {
                    ResponseOk();
                }
                else
                {
                    ResponseError(result);
                }
            }
            #endregion

            // If the member ID is empty, an error message is written and the response ends before
            // any list is built.
            memberID = MemberID;
            if (string.IsNullOrEmpty(memberID))
            {
                Response.Write("参数[memberid]的值无效！");
                Response.End(); 
            }
           
            // The filter, counts and page size are set up only on the first GET, not on postbacks.
            if (!Page.IsPostBack)
            {
                SaveCurrentPageIndex(hfCurrPage);
                IfSearch = false;
                SqlCondition = "MemberID='" + memberID + "'";

                //判断有没检索参数“view_only_available”，如果有，则只查询有效的充值项记录
                var view_only_available = Request.QueryString["view_only_available"];
                view_only_available = PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(view_only_available);
                // Only the exact value "1" turns on the available-only filter.
                if (!string.IsNullOrEmpty(view_only_available) && view_only_available == "1")
                {
                    // An available item has units left, has the service-item type (written as its
                    // numeric value by "d"), and expires after the current minute. The date is
                    // formatted with the invariant culture so the text does not depend on server
                    // settings.
                    SqlCondition += " AND Quantity>Consumed_Quantity AND "
                                    + "Item_Type='" + PRINENOR.BizComponents.SystemBasic.Entities.Enums.ChargeItem.ItemType.ServiceItem.ToString("d") + "' AND "
                                    + "Expire_Date>'" + DateTime.Now.ToString("yyyy-MM-dd HH:mm", System.Globalization.CultureInfo.InvariantCulture) + "'";
                    IfSearch = true;
                }
                // The condition is stored in session so LoadMainData builds its query from this
                // server-side condition rather than from its sqlCondition argument.
                Session["CHARGEITEM_SQLCONDITION"] = SqlCondition;

                RdCnt = memberChargeItem.GetDataListCnt(SqlCondition);
                PageCnt = GetPageCount(RdCnt, PageSize);

                //分页赋值
                hfSQLCondition.Value = SqlCondition;
                hfRdCnt.Value = RdCnt.ToString();
                hfPageCnt.Value = PageCnt.ToString();
                hfPageSize.Value = PageSize.ToString();
            }
        }

        protected override bool LoadMainData(int currPage, int pageSize, string sqlCondition, out string result)
        {
            result = null;
            try
            {
                String orderBy = "Item_Code ASC,RID DESC";
                // If the session has lost the saved condition, the query falls back to all items
                // of the current member.
                var safeCondition = Session["CHARGEITEM_SQLCONDITION"] as string;
                if (string.IsNullOrEmpty(safeCondition))
                {
                    safeCondition = "MemberID='" + MemberID + "'";
                }
                // The page size comes from the PageSize property, not from the pageSize argument.
                var dtbMemberChargeItem = memberChargeItem.GetDataList(currPage, PageSize, safeCondition, orderBy);
                BindDataAndPager(currPage, dtbMemberChargeItem);

                // The rendered repeater HTML becomes result for the caller to send to the client.
                result = new PRINENOR.Utils.Control().RenderControl(rpMain);
                return true;
            }
            catch (Exception ex)
            {
                // On any failure, the exception message is returned as result along with false.
                result = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Returns " disabled", with a leading space so it can be appended to other text, when no
        /// quantity remains or the expiry time has passed. For example, 0.5 remaining with expiry
        /// tomorrow gives "".
        /// </summary>
        protected string FormatItemUI(DateTime expireDate, decimal remainingCount)
        {
            if (remainingCount <= 0.00M
                || expireDate <= DateTime.Now)
            {
                return " disabled";
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Exposes the repeater for the base page to bind.
        /// </summary>
        protected override Repeater RpMainData
        {
            get
            {
                return rpMain;
            }
        }
    }
}
