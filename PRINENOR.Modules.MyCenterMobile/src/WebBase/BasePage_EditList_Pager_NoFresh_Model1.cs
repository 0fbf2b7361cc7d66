/*
 * Mobile list pages built on this class fetch their rows a page at a time through AJAX requests
 * instead of full postbacks. On a normal load, a page sets SqlCondition, RdCnt and IfSearch in
 * view state, and the SqlCondition setter also copies the filter into session. A later AJAX
 * request calls PageTo, which rebuilds paging state from the request and that session value and
 * then calls LoadMainData. An override of LoadMainData queries a DataTable and calls
 * BindDataAndPager, which binds RpMainData and fills pageInfo and PageCnt. The other helpers
 * return HTML fragments for the touch-screen templates, or write a plain reply and end the
 * response.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.Controls.Pager;

namespace PRINENOR.Modules.MyCenterMobile.WebBase
{
    /// <summary>
    /// 带编辑，分页，不刷新，模版一
    /// </summary>
    public class BasePage_EditList_Pager_NoFresh_Model1 : BasePage_Admin
    {
        #region 页面加载事件处理
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            //每页显示记录数
            var pagesize = this.context.GetIntFromQueryString("pagesize");
            // The code treats -1 as no usable pagesize in the query string, so the default of 20
            // in _PageSize is kept.
            if (pagesize != -1)
            {
                this.PageSize = pagesize;
            }
        }

        /// <summary>
        /// 添加隐藏域[页码]并赋值
        /// </summary>
        protected virtual void SaveCurrentPageIndex(HiddenField hfCurrPage)
        {
            var page = this.context.GetIntFromQueryString("page");
            // A missing page number falls back to page 1, and the value is stored in the hidden
            // field so it travels with the page.
            if (page == -1)
            {
                page = 1;
            }
            hfCurrPage.Value = page.ToString();
        }
        #endregion

        #region 分页处理
        #region PageTo()5个变量
        /// <summary>
        /// 相关总数
        /// </summary>
        public int RdCnt
        {
            // This unboxes the view state entry, so a read before any set throws
            // NullReferenceException. The first load or PageTo must assign it before
            // ShowNoRecordInfo or BindPager runs.
            get { return (int)ViewState["RdCnt"]; }
            set { ViewState["RdCnt"] = value; }
        }
        /// <summary>
        /// 相关的查询条件
        /// </summary>
        public string SqlCondition
        {
            get { return ViewState["SqlCondition"].ToString(); }
            set
            {
                // The session copy lets PageTo recover the filter on a separate AJAX request that
                // carries none of this page's view state.
                ViewState["SqlCondition"] = value;
                Session[SqlConditionSessionKey] = value;
            }
        }

        private string SqlConditionSessionKey
        {
            // The key is the runtime type's full name, so each derived page class keeps its own
            // condition within one session. Two open copies of the same page therefore overwrite
            // each other's value.
            get { return "SqlCondition_" + GetType().FullName; }
        }
        /// <summary>
        /// 是否搜索
        /// </summary>
        public bool IfSearch
        {
            // As with RdCnt, reading this before it has been set throws, because null cannot be
            // unboxed to bool.
            get { return (bool)ViewState["IfSearch"]; }
            set { ViewState["IfSearch"] = value; }
        }
        /// <summary>
        /// BindPager fills this from the pager's out value, or a derived page sets it itself.
        /// </summary>
        public int PageCnt;
        public string OrderBy
        {
            get { return ViewState["OrderBy"].ToString(); }
            set { ViewState["OrderBy"] = value; }
        }
        /// <summary>
        /// Row count of the page that BindData bound last.
        /// </summary>
        public int chkNum;

        #endregion

        /// <summary>
        /// AJAX分页事件
        /// </summary>
        /// <returns></returns>
        public virtual string PageTo()
        {
            // int.Parse throws when pageIndex, rdCnt or pageSize is missing or not numeric, so the
            // caller gets an exception rather than a null result.
            int currPage = int.Parse(Request["pageIndex"]);
            this.currPage = currPage;
            RdCnt = int.Parse(Request["rdCnt"]);
            PageSize = int.Parse(Request["pageSize"]);

            string sqlCondition = Session[SqlConditionSessionKey] as string;
            // Null means the session holds no condition for this page type, for example after the
            // session expired or when the list was never loaded normally. In that case nothing is
            // queried and null is returned.
            if (sqlCondition == null)
                return null;
            // Reassigning the condition puts it back into view state, so overrides that read
            // SqlCondition inside LoadMainData see the same filter.
            SqlCondition = sqlCondition;
            string result = null;
            // The boolean return value is ignored. Whatever text the override puts in result is
            // returned, including an exception message on failure.
            LoadMainData(currPage, PageSize, SqlCondition, out result);

            return result;
        }

        /// <summary>
        /// 加载主数据
        /// </summary>
        protected virtual bool LoadMainData(int currPage, int pageSize, string sqlCondition, out string result)
        {
            result = null;
            try
            {
                // The base version loads nothing and reports success with a null result. Derived
                // pages override it to query, bind and render their rows, and to put an error
                // message in result when they catch an exception.
                return true;
            }
            catch (Exception ex)
            {
                result = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 绑定数据及分页
        /// </summary>
        /// <param name="currPage"></param>
        /// <param name="dtbMain"></param>
        protected virtual void BindDataAndPager(int currPage, DataTable dtbMain)
        {
            this.currPage = currPage;
            //绑定数据
            BindData(currPage, dtbMain);
            //绑定页码、按钮（行数大于0时）
            if (dtbMain != null && dtbMain.Rows.Count > 0)
            {
                // Pager markup is built only when the bound page has rows; otherwise pageInfo
                // keeps its previous value.
                BindPager(currPage);
            }
        }

        /// <summary>
        /// 绑定数据及分页(指定每页显示记录数)
        /// </summary>
        /// <param name="currPage"></param>
        /// <param name="dtbMain"></param>
        protected virtual void BindDataAndPager(int currPage, DataTable dtbMain, Stlye pagerStyle)
        {
            this.currPage = currPage;
            //绑定数据
            BindData(currPage, dtbMain);
            //绑定页码、按钮（行数大于0时）
            if (dtbMain != null && dtbMain.Rows.Count > 0)
            {
                BindPager(currPage, pagerStyle);
            }
        }

        /// <summary>
        /// 绑定数据
        /// </summary>
        /// <param name="currPage"></param>
        /// <param name="dtbMain"></param>
        protected virtual void BindData(int currPage, DataTable dtbMain)
        {
            this.currPage = currPage;
            // A null table throws here. RpMainData must be overridden, because the base getter
            // returns null and the binding calls would fail on it.
            int rows = dtbMain.Rows.Count;
            chkNum = rows;
            RpMainData.DataSource = dtbMain;
            RpMainData.DataBind();
        }

        /// <summary>
        /// 绑定页码
        /// </summary>
        /// <param name="currPage"></param>
        protected virtual void BindPager(int currPage)
        {
            var pageCnt = 0;
            // The pager receives the current page, the total from view state and the page size,
            // and reports the page count through its out parameter.
            pageInfo = new AjaxCreator().ShowPageNavigation(currPage, RdCnt, PageSize, 5, string.Empty, out pageCnt);
            PageCnt = pageCnt;
        }

        /// <summary>
        /// 绑定页码(指定每页显示记录数)
        /// </summary>
        /// <param name="currPage"></param>
        protected virtual void BindPager(int currPage, Stlye pagerStyle)
        {
            var pageCnt = 0;
            pageInfo = new AjaxCreator(pagerStyle).ShowPageNavigation(currPage, RdCnt, PageSize, 5, string.Empty, out pageCnt);
            PageCnt = pageCnt;
        }

        protected virtual int GetPageCount(int rdCnt, int pageSize)
        {
            // This is ceiling division. For 45 rows at 20 per page, 45 % 20 = 5, so the result is
            // 45 / 20 + 1 = 3 pages; 40 rows gives exactly 2 and 0 rows gives 0. A pageSize of 0
            // throws DivideByZeroException.
            if (rdCnt % pageSize != 0)
            {
                return rdCnt / pageSize + 1;
            }
            else
            {
                return rdCnt / pageSize;
            }
        }

        public virtual string ShowNoRecordInfo()
        {
            if (RdCnt == 0)
            {
                if (!IfSearch)
                {
                    return "<div class='noRecord'>暂无记录.</div>";
                }
                else
                {
                    return "<div class='noRecord'>没有找到符合查询条件的记录.</div>";
                }
            }
            else
            {
                return "";
            }
        }
        #endregion

        #region 以下
        //以下为触屏版中静态输出功能函数

        protected virtual string ShowBillStyle(string billStatus, string billType)
        {
            // ToString("d") renders an enum as its numeric code, so codes are compared as strings.
            // A CX bill is checked first and wins over a canceled status.
            if (billType == PRINENOR.Modules.Membershop.Core.Enums.Transaction.BillType.CXBill.ToString("d"))
            {
                return "class=\"cx_bill\"";
            }
            if (billStatus == PRINENOR.Modules.Membershop.Core.Enums.Transaction.BillStatus.Canceled.ToString("d"))
            {
                return "class=\"bcx_bill\"";
            }
            else return "";
        }

        protected string ShowCXIcon(string key, string bizNo, string billStatus, string billType)
        {
            if (billType == PRINENOR.Modules.Membershop.Core.Enums.Transaction.BillType.CXBill.ToString("d") || billStatus == PRINENOR.Modules.Membershop.Core.Enums.Transaction.BillStatus.Canceled.ToString("d"))
            {
                return "";
            }
            else
            {
                // Each value is escaped first as a JavaScript string and then as an HTML
                // attribute, matching the two layers it sits inside onclick.
                return "<a href=\"#\" onclick=\"javascript:scx('" + HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(key)) + "','" + HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(bizNo)) + "');\"><img src=\"/app_themes/icons/undo.png\" alt=\"撤单\"/></a>";
            }
        }

        protected string FormatDate(DateTime date)
        {
            DateTime now = System.DateTime.Today;

            // Both sides are dates at midnight, so this is a calendar-day difference: yesterday
            // 23:50 counts as exactly 1 day. A future date gives a negative span and falls through
            // to the full yyyy-MM-dd HH:mm format.
            TimeSpan d1 = now - date.Date;

            // 今天
            if (d1.TotalDays == 0)
            {
                return "今天 " + date.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture);
            }

            // 昨天
            if (d1.TotalDays == 1)
            {
                return "昨天" + date.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture);
            }


            // 其他
            return date.ToString("yyyy-MM-dd HH:mm", System.Globalization.CultureInfo.InvariantCulture);
        }

        protected string ShowPrintBillIcon(string billType, string bizNo)
        {
            // Same two-layer escaping as ShowCXIcon; the print link is returned for every bill.
            return "<a href=\"#\" onclick=\"javascript:printBill('" + HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(billType)) + "','" + HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(bizNo)) + "');\"><img src=\"/app_themes/icons/print.png\" alt=\"打票\"/></a>";
        }

        /// <summary>
        /// 通知客户端或跳转处理的页面：操作成功
        /// </summary>
        protected virtual void ResponseOk()
        {
            // Response.End stops the rest of the request, so no code after a call to this method
            // runs.
            Response.Write("ok");
            Response.End();
        }

        /// <summary>
        /// 通知客户端或跳转处理的页面：操作失败，并传递错误信息
        /// </summary>
        protected virtual void ResponseError(string errorInfo)
        {
            Response.Write(errorInfo);
            Response.End();
        }
        #endregion

        #region 属性
        public string keywords_ToolTip = "在此输入关键词";
        public string dayAccountID_ToolTip = "结账ID";

        /// <summary>
        /// Default of 20 rows per page. OnInit replaces it when the query string has pagesize, and
        /// PageTo replaces it from the request.
        /// </summary>
        private int _PageSize = 20;
        /// <summary>
        /// 每页显示记录数
        /// </summary>
        protected virtual int PageSize
        {
            get { return _PageSize; }
            set { _PageSize = value; }
        }

        protected virtual Repeater RpMainData
        {
            // Returns null here; derived pages must return their repeater before BindData runs.
            get { return null; }
        }
        #endregion

        #region 用于列表页
        public string result;
        public int currPage;
        public string pageInfo;
        public string act;
        #endregion
    }
}
