/*
 * Lists a member's vouchers on a mobile page, paged by the shared list base class. On first load,
 * Page_Load starts a SQL condition with the member ID. It then appends optional filters from the
 * query string: only currently usable vouchers, a given Using_Flag, and expired or not-expired.
 * The row count and page count for that condition are stored in hidden fields. LoadMainData
 * fetches one page, newest voucher number first, and renders the repeater. FormatItemUI marks each
 * row that cannot be used right now.
 */
using System;
using System.Globalization;
using PRINENOR.BizComponents.Member.API;
using PRINENOR.FX.Core;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.Membershop.Core.Business;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Utils;

namespace PRINENOR.Modules.MyCenterMobile.account
{
    public partial class voucher_list : PRINENOR.Modules.MyCenterMobile.WebBase.BasePage_EditList_Pager_NoFresh_Model1
    {
        private string memberID;

        /// <summary>
        /// One MemberVoucher instance serves both the count on first load and the page queries in
        /// LoadMainData.
        /// </summary>
        private MemberVoucher voucher = new MemberVoucher();

        private void Page_Load(object sender, EventArgs e)
        {
            #region Ajax请求处理

            // A non-empty act is an AJAX call: PageTo returns a rendered page and ends the
            // response, while any other value gets ResponseError naming that act.
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                bool success = false;
                string errorInfo = null;
                string rmsg = string.Empty;
                switch (act)
                {
                    case "PageTo":
                        rmsg = PageTo();
                        Response.Write(rmsg);
                        Response.End();
                        return;
                    default:
                        errorInfo = "未知的参数值：act=" + act;
                        break;
                }

                if (success)
                {
                    ResponseOk();
                }
                else
                {
                    ResponseError(errorInfo);
                }
                return;
            }

            #endregion


            // Without a member ID the response is ended, so no voucher query runs unscoped.
            memberID = MemberID;
            if (string.IsNullOrEmpty(memberID))
            {
                Response.Write("参数[memberid]的值无效！");
                Response.End();
            }

            if (!Page.IsPostBack)
            {
                LoadUsingFlagItems();

                this.SaveCurrentPageIndex(hfCurrPage);
                this.IfSearch = false;

                this.SqlCondition = "MemberID='" + memberID + "'";


                //加载优惠券状态筛选
                var view_only_available = Request.QueryString["view_only_available"];
                // The flag is passed through FiltrateSqlInjectionCharacters first, and only the
                // exact value "1" turns the filter on.
                view_only_available = SecurityHelper.FiltrateSqlInjectionCharacters(view_only_available);
                if (!string.IsNullOrEmpty(view_only_available) && view_only_available == "1")
                {
                    // The current time is cut to minutes in invariant format, so a voucher counts
                    // as usable while TakeEffect <= now < Expire, and it must also be unused.
                    string dtNow = DateTime.Now.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
                    SqlCondition += " AND Using_Flag='" + ((int)PRINENOR.Modules.Membershop.Core.Enums.Voucher.VoucherUsingFlag.NoUse).ToString("d") + "' AND (Voucher_TakeEffect_Date<='" + dtNow + "' AND Voucher_Expire_Date>'" + dtNow + "')";

                    IfSearch = true;
                }

                //加载优惠券使用状态筛选
                string usingflag = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("usingflag"));
                int usingFlagValue;
                // Using_Flag is filtered only when the value parses as an int; a non-numeric value
                // adds nothing, and the filter appends the string as received.
                if (!string.IsNullOrEmpty(usingflag) && int.TryParse(usingflag, out usingFlagValue))
                {
                    SqlCondition += " AND Using_Flag='" + usingflag + "'";

                    IfSearch = true;
                }

                //加载优惠券过期状态筛选
                string expiredflag = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("expiredflag"));
                // "0" keeps vouchers expiring now or later, and "1" keeps those already expired.
                // Any other non-empty value adds no condition but still sets IfSearch.
                if (!string.IsNullOrEmpty(expiredflag))
                {
                    if (expiredflag == "0")
                    {
                        SqlCondition += " AND Voucher_Expire_Date>='" + DateHelper.GetLongTimeString_PrecisionToMinute(DateTime.Now) + "'";
                    }
                    else if (expiredflag == "1")
                    {
                        SqlCondition += " AND Voucher_Expire_Date<'" + DateHelper.GetLongTimeString_PrecisionToMinute(DateTime.Now) + "'";
                    }

                    IfSearch = true;
                }


                // The count is taken once here from the complete condition, and the paging figures
                // derive from it.
                RdCnt = voucher.GetDataListCnt(SqlCondition);
                PageCnt = this.GetPageCount(RdCnt, PageSize);
                hfSQLCondition.Value = SqlCondition;
                hfRdCnt.Value = RdCnt.ToString();
                hfPageCnt.Value = PageCnt.ToString();
                hfPageSize.Value = PageSize.ToString();
            }
        }

        protected override bool LoadMainData(int currPage, int pageSize, String sqlCondition, out string result)
        {
            result = null;
            try
            {
                // Sorting on VoucherNo descending lists the highest voucher numbers first.
                var sortField = "VoucherNo DESC";
                var rd = voucher.GetDataList(currPage, PageSize, SqlCondition, sortField);
                BindDataAndPager(currPage, rd);
                result = new PRINENOR.Utils.Control().RenderControl(rpMain);
                return true;
            }
            catch (Exception err)
            {
                result = err.Message;
                return false;
            }
        }

        public void LoadUsingFlagItems()
        {
        }

        protected string FormatItemUI(DateTime takeEffectDate, DateTime expireDate, string usingFlag)
        {
            // A row is disabled when it is not yet effective, already past its expiry, or flagged
            // Used. Because this compares against DateTime.Now, a voucher expiring exactly now is
            // still enabled.
            if (takeEffectDate > DateTime.Now || expireDate < DateTime.Now || usingFlag == ((int)PRINENOR.Modules.Membershop.Core.Enums.Voucher.VoucherUsingFlag.Used).ToString("d"))
            {
                // The leading space keeps the word separate from whatever text this is appended
                // to.
                return " disabled";
            }

            return "";
        }

        protected override System.Web.UI.WebControls.Repeater RpMainData
        {
            get { return rpMain; }
        }
    }
}
