/*
 * Base for paged admin list pages. OnInit takes an optional page size from the query string, and
 * SaveCurrentPageIndex puts the requested page into a hidden field. Subclasses bind through
 * BindDataAndPager, which fills RpMainData and then builds the navigation HTML in pageInfo from
 * RdCnt and PageSize. Setting SqlCondition writes it to ViewState and to Session under a key for
 * each page class, so PageTo can recover the filter from Session using the pageIndex, rdCnt and
 * pageSize carried by the request. RdCnt, SqlCondition, IfSearch and OrderBy are not seeded here,
 * so each must be set before it is read.
 */
namespace PRINENOR.Modules.MembershopMobile.WebBase
{
    using System;
    using System.Web;
    using System.Data;
    using System.Globalization;
    using System.Runtime.CompilerServices;
    using System.Text;
    using System.Web.UI.WebControls;
    using PRINENOR.Controls.Pager;
    using PRINENOR.FX.WebBase;
    using PRINENOR.Modules.Membershop.Core.Enums.Transaction;
    using PRINENOR.Utils;

    public class BasePage_EditList_Pager_NoFresh_Model1 : BasePage_Admin
    {
        public string act;
        /// <summary>
        /// Default page size, replaced in OnInit when the query string supplies one.
        /// </summary>
        private int _PageSize = 20;
        public int chkNum;
        public int currPage;
        public string dayAccountID_ToolTip = "结账ID";
        public string keywords_ToolTip = "在此输入关键词";
        public int PageCnt;
        public string pageInfo;
        public string result;

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // -1 is treated as no pagesize given; for example, ?pagesize=50 sets 50 rows per page.
            int pageSize = base.context.GetIntFromQueryString("pagesize");
            if (pageSize != -1)
            {
                this._PageSize = pageSize;
            }
        }

        protected virtual void SaveCurrentPageIndex(HiddenField hfCurrPage)
        {
            // A missing page falls back to page 1, so the hidden field always holds a number.
            int page = base.context.GetIntFromQueryString("page");
            if (page == -1)
            {
                page = 1;
            }
            hfCurrPage.Value = page.ToString();
        }

        public virtual string PageTo()
        {
            // All three request values must be numeric, because int.Parse throws when one is
            // missing or invalid.
            int pageIndex = int.Parse(base.Request["pageIndex"]);
            this.currPage = pageIndex;
            this.RdCnt = int.Parse(base.Request["rdCnt"]);
            this.PageSize = int.Parse(base.Request["pageSize"]);
            // Without a stored filter for this page class, nothing is loaded and null is returned.
            string sqlCondition = this.Session[this.SqlConditionSessionKey] as string;
            if (sqlCondition == null)
                return null;
            // Assigning stores the filter in ViewState as well and rewrites the same Session
            // entry.
            this.SqlCondition = sqlCondition;
            string result = null;
            this.LoadMainData(pageIndex, this.PageSize, this.SqlCondition, out result);
            return result;
        }

        protected virtual bool LoadMainData(int currPage, int pageSize, string sqlCondition, out string result)
        {
            result = null;
            try
            {
                // Does no loading and reports success; subclasses override it.
                return true;
            }
            catch (Exception exception)
            {
                result = exception.Message;
                return false;
            }
        }

        protected virtual void BindDataAndPager(int currPage, DataTable dtbMain)
        {
            this.currPage = currPage;
            this.BindData(currPage, dtbMain);
            // Navigation is built only when rows came back; otherwise pageInfo keeps whatever it
            // held before.
            if ((dtbMain != null) && (dtbMain.Rows.Count > 0))
            {
                this.BindPager(currPage);
            }
        }

        protected virtual void BindDataAndPager(int currPage, DataTable dtbMain, Stlye pagerStyle)
        {
            this.currPage = currPage;
            this.BindData(currPage, dtbMain);
            if ((dtbMain != null) && (dtbMain.Rows.Count > 0))
            {
                this.BindPager(currPage, pagerStyle);
            }
        }

        protected virtual void BindData(int currPage, DataTable dtbMain)
        {
            this.currPage = currPage;
            int count = dtbMain.Rows.Count;
            this.chkNum = count;
            // RpMainData is null in this class, so binding needs an override.
            this.RpMainData.DataSource = dtbMain;
            this.RpMainData.DataBind();
        }

        protected virtual void BindPager(int currPage)
        {
            int pageCount = 0;
            // Navigation is built from the current page, the record count and the page size, and
            // the page count it works out is kept in PageCnt.
            this.pageInfo = new AjaxCreator().ShowPageNavigation(currPage, this.RdCnt, this.PageSize, 5, string.Empty, out pageCount);
            this.PageCnt = pageCount;
        }

        protected virtual void BindPager(int currPage, Stlye pagerStyle)
        {
            int pageCount = 0;
            this.pageInfo = new AjaxCreator(pagerStyle).ShowPageNavigation(currPage, this.RdCnt, this.PageSize, 5, string.Empty, out pageCount);
            this.PageCnt = pageCount;
        }

        protected virtual int GetPageCount(int rdCnt, int pageSize)
        {
            // Rounds up: 45 rows at 20 per page leaves a remainder of 5, so the result is 2+1=3
            // pages, while 40 rows gives exactly 2. A pageSize of 0 throws DivideByZeroException.
            if ((rdCnt % pageSize) != 0)
            {
                return ((rdCnt / pageSize) + 1);
            }
            return (rdCnt / pageSize);
        }

        public virtual string ShowNoRecordInfo()
        {
            // A message appears only for a zero count, and IfSearch chooses between "no records
            // yet" and "nothing matched".
            if (this.RdCnt == 0)
            {
                if (!this.IfSearch)
                {
                    return "<div class='noRecord'>暂无记录.</div>";
                }
                return "<div class='noRecord'>没有找到符合查询条件的记录.</div>";
            }
            return "";
        }

        protected virtual string ShowBillStyle(string billStatus, string billType)
        {
            // A CX bill wins over a canceled one, because its check comes first.
            if (billType == BillType.CXBill.ToString("d"))
            {
                return "class=\"cx_bill\"";
            }
            if (billStatus == BillStatus.Canceled.ToString("d"))
            {
                return "class=\"bcx_bill\"";
            }
            return "";
        }

        protected string ShowCXIcon(string key, string bizNo, string billStatus, string billType)
        {
            // No cancel action is offered for a CX bill or for one already canceled; otherwise
            // transCX gets the encoded bizNo.
            if ((billType == BillType.CXBill.ToString("d")) || (billStatus == BillStatus.Canceled.ToString("d")))
            {
                return "";
            }
            StringBuilder builder = new StringBuilder();
            builder.AppendLine("<div class=\"actBar\">");
            builder.AppendLine("    <a href=\"javascript:transCX('" + HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(bizNo)) + "')\" class=\"btn\">撤销</a>");
            builder.AppendLine("</div>");
            return builder.ToString();
        }

        protected string FormatDate(DateTime date)
        {
            DateTime today = DateTime.Today;
            // Only calendar days are compared, so the time of day does not matter: today gives 今天
            // HH:mm, yesterday gives 昨天 HH:mm, and older or future dates get the full yyyy-MM-dd
            // HH:mm.
            TimeSpan span = today - date.Date;
            if (span.TotalDays == 0.0)
            {
                return "今天 " + date.ToString("HH:mm", CultureInfo.InvariantCulture);
            }
            if (span.TotalDays == 1.0)
            {
                return "昨天 " + date.ToString("HH:mm", CultureInfo.InvariantCulture);
            }
            return date.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
        }

        protected string ShowPrintBillIcon(string billType, string bizNo)
        {
            return "<a href=\"#\" onclick=\"javascript:printBill('" + HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(billType)) + "','" + HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(bizNo)) + "');\"><img src=\"/app_themes/icons/print.png\" alt=\"打票\"/></a>";
        }

        protected virtual void ResponseOk()
        {
            base.Response.Write("ok");
            base.Response.End();
        }

        protected virtual void ResponseError(string errorInfo)
        {
            base.Response.Write(errorInfo);
            base.Response.End();
        }

        protected virtual Repeater RpMainData
        {
            get
            {
                return null;
            }
        }

        protected virtual int PageSize
        {
            get
            {
                return this._PageSize;
            }
            set
            {
                this._PageSize = value;
            }
        }

        public int RdCnt
        {
            get
            {
                // The cast throws if RdCnt was never set, because nothing in this class seeds it.
                return (int) this.ViewState["RdCnt"];
            }
            set
            {
                this.ViewState["RdCnt"] = value;
            }
        }

        public string SqlCondition
        {
            get
            {
                return this.ViewState["SqlCondition"].ToString();
            }
            set
            {
                this.ViewState["SqlCondition"] = value;
                // Mirrored into Session so that PageTo can read the filter from there.
                this.Session[this.SqlConditionSessionKey] = value;
            }
        }

        private string SqlConditionSessionKey
        {
            get
            {
                // GetType returns the runtime class, so each concrete page gets its own key. Two
                // open copies of the same page in one session share that key, and the latest
                // assignment wins.
                return "SqlCondition_" + base.GetType().FullName;
            }
        }

        public bool IfSearch
        {
            get
            {
                return (bool) this.ViewState["IfSearch"];
            }
            set
            {
                this.ViewState["IfSearch"] = value;
            }
        }

        public string OrderBy
        {
            get
            {
                return this.ViewState["OrderBy"].ToString();
            }
            set
            {
                this.ViewState["OrderBy"] = value;
            }
        }

    }
}
