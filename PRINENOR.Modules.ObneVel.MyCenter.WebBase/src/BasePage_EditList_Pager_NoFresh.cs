/*
 * Paged version of the callback list page. `OnInit` registers the same `doCallBack` client
 * function and takes an optional `pagesize` from the query string, with a default of 50.
 * `BindDataAndPager` binds a table to `RpMainData` and, when it has rows, builds pager markup into
 * `pageInfo`. That markup uses `RdCnt` and `PageSize`, and the page count goes to `PageCnt`.
 * Nothing here seeds `RdCnt`, `SqlCondition`, `IfSearch` or `OrderBy`, so derived pages must
 * assign them before the pager or `ShowNoRecordInfo` reads them. Bill helpers emit row class
 * attributes and action icon links.
 */
using System;
using System.Web;
using System.Data;
using System.Web.UI.WebControls;
using PRINENOR.Modules.ObneVel.Core.Enums;

namespace PRINENOR.Modules.ObneVel.MyCenter.WebBase
{
    public class BasePage_EditList_Pager_NoFresh : BasePage, System.Web.UI.ICallbackEventHandler
    {
        public int RdCnt
        {
            // The cast throws if ViewState holds no value, and this class never assigns one
            // itself.
            get { return (int)ViewState["RdCnt"]; }
            set { ViewState["RdCnt"] = value; }
        }
        public string SqlCondition
        {
            get { return ViewState["SqlCondition"].ToString(); }
            set { ViewState["SqlCondition"] = value; }
        }

        public bool IfSearch
        {
            get { return (bool)ViewState["IfSearch"]; }
            set { ViewState["IfSearch"] = value; }
        }
        public string OrderBy
        {
            get { return ViewState["OrderBy"].ToString(); }
            set { ViewState["OrderBy"] = value; }
        }
        public int PageCnt;
        public string keywords_ToolTip = "在此输入关键词";
        public string dayAccountID_ToolTip = "结账ID";
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            String cbReference = Page.ClientScript.GetCallbackEventReference(
                         this, "arg_clientSendToServer", "receiveServerResult", null, true);
            String callbackScript = "function doCallBack(arg_clientSendToServer){" +
                                    cbReference +
                                    ";};";
            Page.ClientScript.RegisterStartupScript(this.GetType(), "", callbackScript, true);//添加到客户端  
            // A result of -1 leaves `_PageSize` at 50; for example, a `pagesize` value of 20 in
            // the query string sets 20.
            int pageSize = context.GetIntFromQueryString("pagesize");
            if (pageSize != -1)
            {
                _PageSize = pageSize;
            }
        }
        /// <summary>
        /// 保存当前页码
        /// </summary>
        protected virtual void SaveCurrentPageIndex(HiddenField hfCurrPage)
        {
            // A result of -1 falls back to page 1; for example, `page` set to 3 stores "3" in the
            // hidden field.
            int _currPage = context.GetIntFromQueryString("page");
            if (_currPage == -1)
            {
                _currPage = 1;
            }
            hfCurrPage.Value = _currPage.ToString();
        }
        protected virtual void BindDataAndPager(int currPage, DataTable dtbMain)
        {
            this.currPage = currPage;
            this.BindData(currPage, dtbMain);
            // The pager is built only for a non-empty table; otherwise `pageInfo` stays null and
            // `PageCnt` stays 0 for this request.
            if (dtbMain != null && dtbMain.Rows.Count > 0)
            {
                this.BindPager(currPage);
            }
        }

        /// <summary>
        /// Same as the overload above, except the style is passed to the `AjaxCreator` constructor.
        /// </summary>
        protected virtual void BindDataAndPager(int currPage, DataTable dtbMain, PRINENOR.Controls.Pager.Stlye pagerStyle)
        {
            this.currPage = currPage;
            this.BindData(currPage, dtbMain);
            if (dtbMain != null && dtbMain.Rows.Count > 0)
            {
                this.BindPager(currPage, pagerStyle);
            }
        }
        /// <summary>
        /// 绑定列表
        /// </summary>
        /// <param name="dtbMain"></param>
        protected virtual void BindData(int currPage, DataTable dtbMain)
        {
            // Sets `currPage` again so `BindData` gives the same state when called directly.
            this.currPage = currPage;
            int recordCount = dtbMain.Rows.Count;
            // `RdCnt` is not changed here; `chkNum` counts only this table's rows, while the pager
            // reads `RdCnt` separately.
            chkNum = recordCount;
            //绑定数据
            RpMainData.DataSource = dtbMain;
            RpMainData.DataBind();
        }
        /// <summary>
        /// 绑定分页
        /// </summary>
        protected virtual void BindPager(int currPage)
        {
            int pageCount = 0;
            // `ShowPageNavigation` returns the navigation markup and reports the page count
            // through its `out` argument.
            pageInfo = new PRINENOR.Controls.Pager.AjaxCreator().ShowPageNavigation(currPage, RdCnt, PageSize, 5, string.Empty, out pageCount);
            PageCnt = pageCount;
        }
        protected virtual void BindPager(int currPage, PRINENOR.Controls.Pager.Stlye pagerStyle)
        {
            int pageCount = 0;
            pageInfo = new PRINENOR.Controls.Pager.AjaxCreator(pagerStyle).ShowPageNavigation(currPage, RdCnt, PageSize, 5, string.Empty, out pageCount);
            PageCnt = pageCount;
        }
        //处理回发
        public int chkNum;
        public string pageInfo;
        public int currPage;
        public string act;

        public string result;
        public virtual string GetCallbackResult()
        {
            return result;
        }
        /// <summary>
        /// Same rule as the non-paged page: the argument needs three pipe-separated parts, or the
        /// `[2]` index throws.
        /// </summary>
        public virtual void RaiseCallbackEvent(string eventArgument)
        {
            //1.解析参数，并调用act()
            if (eventArgument.IndexOf("|") > 0)
            {
                string actName = eventArgument.Split(new char[] { '|' })[0];
                string customArg = eventArgument.Split(new char[] { '|' })[1];
                string pageIndex = eventArgument.Split(new char[] { '|' })[2];
                this.Act(actName, customArg, pageIndex);
            }
            else
            {
                throw new Exception("参数错误！");
            }
        }
        protected virtual void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo")
            {
                return;
            }
            // `customArg` must be "ids$series"; with no '$' this index throws.
            string bizNoSeries = customArg.Split(new char[] { '$' })[1];
            string ids = customArg.Split(new char[] { '$' })[0];  //组合的机构代码Institution1,Institution2,Institution3
            if (ids.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }
            ids.Split(new char[] { ',' });
            string resultDesc = string.Empty;
            if (actName == "Del")
            {
                return;
            }
            else if (actName == "Enable")
            {
                return;
            }
            else
            {
                return;
            }
        }
        public virtual string ShowNoRecordInfo()
        {
            if (RdCnt == 0)
            {
                if (!IfSearch)
                {
                    return "<div class='noRecord'>" + "暂无记录." + "</div>";
                }
                else
                {
                    return "<div class='noRecord'>" + "没有找到符合查询条件的记录." + "</div>";
                }
            }
            return "";
        }
        protected virtual string ShowBillStyle(string billStatus,string billType)
        {
            // The enum value is cast to int and formatted as decimal digits, so `billType` must be
            // that number text. The CX check comes first, so a cancelled CX bill still gets
            // `cx_bill`.
            if (billType == ((int)BillType.CXBill).ToString("d"))
            {
                return "class=\"cx_bill\"";
            }
            if (billStatus == ((int)BillStatus.Canceled).ToString("d"))
            {
                return "class=\"bcx_bill\"";
            }
            return "";
        }
        /// <summary>
        /// No undo link is shown for CX bills or cancelled bills.
        /// </summary>
        protected string ShowCXIcon(string key,string bizNo,string billStatus,string billType)
        {
            if (billType == ((int)BillType.CXBill).ToString("d"))
            {
                return "";
            }
            if (billStatus == ((int)BillStatus.Canceled).ToString("d"))
            {
                return "";
            }
            // `key` and `bizNo` are encoded as JavaScript strings and then as HTML attributes,
            // because they sit inside quoted JS arguments within an `onclick` attribute.
            return "<a href=\"#\" onclick=\"javascript:scx('" + HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(key)) + "','" + HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(bizNo)) + "');\"><img src=\"/app_themes/icons/undo.png\" alt=\"撤单\"/></a>";
        }
        protected string ShowPrintBillIcon(string billType, string bizNo)
        {
            // `billType` and `bizNo` are encoded the same two ways for the `printBill` call.
            return "<a href=\"#\" onclick=\"javascript:printBill('" + HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(billType)) + "','" + HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(bizNo)) + "');\"><img src=\"/app_themes/icons/print.png\" alt=\"打票\"/></a>";
        }
        #region 响应处理
        /// <summary>
        /// 响应为Ok
        /// </summary>
        protected virtual void ResponseOk()
        {
            Response.Write("ok");
            Response.End();
        }
        /// <summary>
        /// 响应为异常
        /// </summary>
        /// <param name="errorInfo"></param>
        protected virtual void ResponseError(string errorInfo)
        {
            Response.Write(errorInfo);
            Response.End();
        }
        #endregion
        protected virtual Repeater RpMainData
        {
            // Returns null here; derived pages must override it before binding.
            get { return null; }
        }
        private int _PageSize = 50;
        /// <summary>
        /// An override replaces both the default 50 and the `pagesize` query value.
        /// </summary>
        protected virtual int PageSize
        {
            get { return _PageSize; }
            set { _PageSize = value; }
        }
    }
}
