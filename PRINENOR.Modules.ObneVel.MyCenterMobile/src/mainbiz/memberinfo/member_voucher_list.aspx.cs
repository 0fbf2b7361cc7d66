/*
 * Lists a member's vouchers page by page, with optional filters for used state and expiry. The
 * first ordinary request fills the used-state drop-down from the VoucherUsingFlag enum. It then
 * builds the filter from the member id plus the usingflag and expiredflag query values and
 * reselects those values in the drop-downs. Finally it counts the rows and pages and copies them
 * to hidden fields. act=PageTo requests return PageTo's output and end. LoadMainData renders one
 * page ordered by VoucherNo, or returns the error text and false.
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
using PRINENOR.Modules.ObneVel.Core.Business;
using static PRINENOR.Modules.ObneVel.Core.Enums.VoucherConverter;
using PRINENOR.Modules.ObneVel.Core.Enums;
using static PRINENOR.Modules.ObneVel.Core.Enums.Voucher;
using PRINENOR.FX.Core;
using PRINENOR.Modules.ObneVel.Core;

namespace PRINENOR.Modules.ObneVel.MyCenterMobile.mainbiz.memberinfo
{
    public class member_voucher_list : WebBase.BasePage_EditList_Pager_NoFresh_Model1
    {
        /// <summary>
        /// Business object used for both the count and the page query under the same filter.
        /// </summary>
        private MemberVoucher voucher = new MemberVoucher();
        private String memberID;

        protected HtmlForm Form1;
        protected Repeater myRepeater;
        protected HiddenField hfRdCnt;
        protected HiddenField hfPageSize;
        protected HiddenField hfPageCnt;
        protected HiddenField hfCurrPage;
        protected HiddenField hfSQLCondition;
        protected HiddenField hfCustomArgs;
        /// <summary>
        /// Filter drop-downs whose selection is restored from the query string on the first load.
        /// </summary>
        protected DropDownList ddlUsingFlag;
        protected DropDownList ddlExpiredFlag;

        protected void Page_Load(object sender, EventArgs e)
        {
            string act = Request.QueryString["act"];
            // Only PageTo is handled; any other act value gets an unknown-parameter error naming
            // it.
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

            // An empty member id ends the response with an error message.
            memberID = MemberID;
            if (String.IsNullOrEmpty(memberID))
            {
                Response.Write("参数[memberid]的值无效！");
                Response.End();
            }

            if (!Page.IsPostBack)
            {
                // Must run before the usingflag filter below, because reselecting that value needs
                // the items to exist.
                LoadUsingFlagItems();

                SaveCurrentPageIndex(hfCurrPage);
                IfSearch = false;
                SqlCondition = "MemberID='" + memberID + "'";

                String temValue;

                //代金券是否已被使用
                temValue = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("usingflag"));
                // The usingflag value is matched against Using_Flag verbatim, and any non-empty
                // value counts as a search.
                if (!String.IsNullOrEmpty(temValue))
                {
                    SqlCondition = SqlCondition + " AND Using_Flag='" + temValue + "'";
                    IfSearch = true;
                    try
                    {
                        // FindByValue returns null when no item has the value. The resulting
                        // NullReferenceException is swallowed, which leaves nothing selected while
                        // the filter still applies.
                        ddlUsingFlag.ClearSelection();
                        ddlUsingFlag.Items.FindByValue(temValue.ToString()).Selected = true;
                    }
                    catch
                    {
                    }
                }

                //代金券是否已过期
                temValue = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("expiredflag"));
                if (!String.IsNullOrEmpty(temValue))
                {
                    // The value 0 keeps vouchers expiring now or later, and 1 keeps those already
                    // expired, with now formatted to the minute by DateHelper. Any other non-empty
                    // value adds no condition but still sets IfSearch.
                    if (temValue == "0")
                    {
                        SqlCondition = SqlCondition + " AND Voucher_Expire_Date>='" + PRINENOR.Utils.DateHelper.GetLongTimeString_PrecisionToMinute(DateTime.Now) + "'";
                    }
                    else if (temValue == "1")
                    {
                        SqlCondition = SqlCondition + " AND Voucher_Expire_Date<'" + PRINENOR.Utils.DateHelper.GetLongTimeString_PrecisionToMinute(DateTime.Now) + "'";
                    }
                    IfSearch = true;
                    try
                    {
                        // An unmatched value leaves the expiry drop-down with no selection; the
                        // exception is swallowed as above.
                        ddlExpiredFlag.ClearSelection();
                        ddlExpiredFlag.Items.FindByValue(temValue.ToString()).Selected = true;
                    }
                    catch
                    {
                    }
                }

                //存放于记录总数
                RdCnt = voucher.GetDataListCnt(SqlCondition);
                //计算页数
                PageCnt = GetPageCount(RdCnt, PageSize);

                //处理附加参数
                hfSQLCondition.Value = SqlCondition;
                // Filter and counts are copied into hidden fields so they travel with the rendered
                // page.
                hfRdCnt.Value = RdCnt.ToString();
                hfPageCnt.Value = PageCnt.ToString();
                hfPageSize.Value = PageSize.ToString();
            }
        }


        #region 加载数据
        protected override bool LoadMainData(int currPage, int pageSize, String sqlCondition,out String result)
        {
            result = null;
            try
            {
                // Vouchers are ordered by VoucherNo descending, with no database-version branch.
                String orderByCondition = "VoucherNo DESC";
                DataTable dt = voucher.GetDataList(currPage, PageSize, SqlCondition, orderByCondition);

                // Binds the page of rows to myRepeater before it is rendered to HTML.
                BindDataAndPager(currPage, dt);

                Utils.Control userControl = new Utils.Control();
                result = userControl.RenderControl(myRepeater);

                return true;
            }
            catch (Exception ex)
            {
                // The exception text replaces the HTML, and false reports the failure.
                result = ex.Message;
                return false;
            }
        }
        #endregion


        /// <summary>
        /// Adds a blank first item whose empty value means no usingflag filter. It then adds one
        /// item per VoucherUsingFlag value, each unboxed to int. That integer, as text, is both the
        /// item value and the key that Convert_Value_ToText turns into display text.
        /// </summary>
        public void LoadUsingFlagItems()
        {
            ddlUsingFlag.Items.Add(new ListItem("", ""));
            Array enumValues = System.Enum.GetValues(typeof(VoucherUsingFlag));
            foreach (int siteType in enumValues)
            {
                ListItem item = new ListItem();
                item.Text = VoucherUsingFlagConverter.Convert_Value_ToText(siteType.ToString());
                item.Value = siteType.ToString();
                ddlUsingFlag.Items.Add(item);
            }
        }
        /// <summary>
        /// Gives the base class's binding this page's repeater.
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return myRepeater; }
        }
    }
}
