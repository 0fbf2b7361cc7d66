/*
 * Base class for paged list pages that use ASP.NET client callbacks. OnInit emits the doCallBack
 * script and takes an optional page size from the query string. The page index comes from the
 * "page" query value into a hidden field. BindDataAndPager binds the rows and builds pager HTML
 * into pageInfo from RdCnt and PageSize. The callback path and Act follow the same
 * "action|args|page" protocol as the non-paged list page. Helpers render per-row styles and icons
 * for reversal and cancelled bills. Unlike that page, OnInit here does not seed the ViewState
 * properties, so callers must set RdCnt before paging and IfSearch before calling
 * ShowNoRecordInfo.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using PRINENOR.Modules.ObneVel.Core.Enums;

namespace PRINENOR.Modules.ObneVel.WebBase
{
    public class BasePage_EditList_Pager_NoFresh : BasePage, System.Web.UI.ICallbackEventHandler
    {
        #region Public Property
        /// <summary>
        /// The unboxing cast throws when nothing has been stored yet, because this class never
        /// assigns a default value.
        /// </summary>
        public int RdCnt
        {
            get
            {
                return (int)ViewState["RdCnt"];
            }
            set
            {
                ViewState["RdCnt"] = value;
            }
        }

        public string SqlCondition
        {
            get
            {
                return ViewState["SqlCondition"].ToString();
            }
            set
            {
                ViewState["SqlCondition"] = value;
            }
        }

        public bool IfSearch
        {
            get
            {
                return (bool)ViewState["IfSearch"];
            }
            set
            {
                ViewState["IfSearch"] = value;
            }
        }

        public string OrderBy
        {
            get
            {
                return ViewState["OrderBy"].ToString();
            }
            set
            {
                ViewState["OrderBy"] = value;
            }
        }
        #endregion

        public int PageCnt;
        public int chkNum;
        /// <summary>
        /// Holds the pager markup that BindPager builds, ready for the page to output.
        /// </summary>
        public string pageInfo;
        public int currPage;



        /// <summary>
        /// Defaults to 50 rows, and OnInit may replace it with the "pagesize" query value.
        /// </summary>
        private int _PageSize = 50;
        protected virtual int PageSize
        {
            get
            {
                return _PageSize;
            }
            set
            {
                _PageSize = value;
            }
        }

        public string keywords_ToolTip = "在此输入关键词";
        public string dayAccountID_ToolTip = "结账ID";

        public string act;
        public string result;

        #region Init
        /// <summary>
        /// 加载初始化
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            string callbackReference = Page.ClientScript.GetCallbackEventReference(this, "arg_clientSendToServer", "receiveServerResult", null, true);
            string callScript = "function doCallBack(arg_clientSendToServer){" + callbackReference + ";};";
            Page.ClientScript.RegisterStartupScript(this.GetType(), "", callScript, true);

            int pagesize_sessionValue = context.GetIntFromQueryString("pagesize");
            // -1 from the query helper leaves the default page size in place. Any other value is
            // used as given.
            if (pagesize_sessionValue != -1)
            {
                this._PageSize = pagesize_sessionValue;
            }
        }
        #endregion




        /// <summary>
        /// 保存页码
        /// </summary>
        /// <param name="hfCurrPage"></param>
        protected virtual void SaveCurrentPageIndex(System.Web.UI.WebControls.HiddenField hfCurrPage)
        {
            int page = context.GetIntFromQueryString("page");

            // When the helper returns -1 for "page", the first page is used.
            if (page == -1)
            {
                page = 1;
            }
            hfCurrPage.Value = page.ToString();
        }
        /// <summary>
        /// The pager is built only when the table has rows, so pageInfo and PageCnt keep their
        /// previous values for an empty or null table. BindData reads Rows.Count first, so a null
        /// table throws there before this check is reached.
        /// </summary>
        protected virtual void BindDataAndPager(int currPage,System.Data.DataTable dtbMain)
        {
            this.currPage = currPage;
            BindData(currPage,dtbMain);
            if (dtbMain != null && dtbMain.Rows.Count > 0)
            {
                BindPager(currPage);
            }
        }
        protected virtual void BindDataAndPager(int currPage, System.Data.DataTable dtbMain,PRINENOR.Controls.Pager.Stlye pagerStyle)
        {
            this.currPage = currPage;
            BindData(currPage, dtbMain);
            if (dtbMain != null && dtbMain.Rows.Count > 0)
            {
                BindPager(currPage,pagerStyle);
            }
        }
        /// <summary>
        /// This does not set RdCnt, so the caller must set RdCnt to the total record count before
        /// BindPager uses it.
        /// </summary>
        protected virtual void BindData(int currPage, System.Data.DataTable dtbMain)
        {
            this.currPage = currPage;
            int RC = dtbMain.Rows.Count;
            chkNum = RC;
            RpMainData.DataSource = dtbMain;
            RpMainData.DataBind();


        }
        /// <summary>
        /// Shows 5 page links around currPage; the out value pageCount becomes PageCnt, the page count
        /// derived from RdCnt and PageSize.
        /// </summary>
        protected virtual void BindPager(int currPage)
        {
            int pageCount;
            pageInfo = new PRINENOR.Controls.Pager.AjaxCreator().ShowPageNavigation(currPage, RdCnt, this.PageSize, 5, string.Empty, out pageCount);
            this.PageCnt = pageCount;
        }
        protected virtual void BindPager(int currPage,PRINENOR.Controls.Pager.Stlye pagerStyle)
        {
            int pageCount;
            pageInfo = new PRINENOR.Controls.Pager.AjaxCreator(pagerStyle).ShowPageNavigation(currPage, RdCnt, this.PageSize, 5, string.Empty, out pageCount);
            this.PageCnt = pageCount;
        }


        #region Call Back Method
        public virtual string GetCallbackResult()
        {
            return result;
        }
        /// <summary>
        /// The argument needs at least three '|'-separated fields, otherwise the read at index 2
        /// throws.
        /// </summary>
        public virtual void RaiseCallbackEvent(string eventArgument)
        {
            if (eventArgument.IndexOf("|") > 0)
            {
                string actName = eventArgument.Split('|')[0];
                string customArg = eventArgument.Split('|')[1];
                string pageIndex = eventArgument.Split('|')[2];

                Act(actName, customArg, pageIndex);
            }
            else
            {
                throw new Exception("参数错误！");
            }
        }
        #endregion

        #region Override Method
        /// <summary>
        /// Parses customArg as "ids$id". For example, "4,9$2" gives idArray {"4","9"}. An empty ids
        /// part writes an ERROR line and ends the response. Subclasses override this method to
        /// handle "Del" and "Enable".
        /// </summary>
        protected virtual void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo") { return; }

            string id = customArg.Split('$')[1];
            string ids = customArg.Split('$')[0];

            if (ids.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }

            string[] idArray = ids.Split(',');
            string mcode = string.Empty;

            if (actName == "Del")
            { return; }
            else if (actName == "Enable")
            { return; }
        }
        #endregion
        /// <summary>
        /// 显示没有记录信息
        /// </summary>
        /// <returns></returns>
        public virtual string ShowNoRecordInfo()
        {
            // RdCnt must already be set, otherwise the unboxing cast throws.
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

        /// <summary>
        /// 获取撤单所要的样式
        /// </summary>
        /// <param name="billStatus"></param>
        /// <param name="billType"></param>
        /// <returns></returns>
        protected virtual string ShowBillStyle(string billStatus, string billType)
        {
            // The type check comes first, so a reversal bill is styled cx_bill even if its status
            // is also Canceled.
            if (billType == ((int)BillType.CXBill).ToString("d"))
            {
                return "class=\"cx_bill\"";
            }
            else if (billStatus == ((int)BillStatus.Canceled).ToString("d"))
            {
                return "class=\"bcx_bill\"";
            }
            return "";
        }
        /// <summary>
        /// 生成撤单图标
        /// </summary>
        /// <param name="key"></param>
        /// <param name="bizNo"></param>
        /// <param name="billStatus"></param>
        /// <param name="billType"></param>
        /// <returns></returns>
        protected string ShowCXIcon(string key, string bizNo, string billStatus, string billType)
        {
            // Reversal bills and already-cancelled bills get no cancel icon, so only the remaining
            // bills can be reversed from the list.
            if (billType == ((int)BillType.CXBill).ToString("d")
                ||
                billStatus == ((int)BillStatus.Canceled).ToString("d"))
            {
                return "";
            }
            // key and bizNo go into a single-quoted JavaScript call, so they are encoded for the
            // script string and the attribute.
            return "<a href=\"#\" onclick=\"javascript:scx('" + HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(key)) + "','" + HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(bizNo)) + "');\"><img src=\"/admin/icons/undo.png\" alt=\"撤单\"/></a>";
        }
        /// <summary>
        /// 生成打票标签
        /// </summary>
        /// <param name="billType"></param>
        /// <param name="bizNo"></param>
        /// <returns></returns>
        protected string ShowPrintBillIcon(string billType, string bizNo)
        {
            // Both values are JavaScript-string encoded and then attribute encoded, the same way
            // as in ShowCXIcon.
            return "<a href=\"#\" onclick=\"javascript:printBill('" + HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(billType)) + "','" + HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(bizNo)) + "');\"><img src=\"/admin/icons/print.png\" alt=\"打票\"/></a>";
        }
        protected virtual void ResponseOk()
        {
            Response.Write("ok");
            Response.End();
        }
        protected virtual void ResponseError(string errorInfo)
        {
            Response.Write(errorInfo);
            Response.End();
        }

        /// <summary>
        /// Returns null here. Subclasses must override it before BindData is called.
        /// </summary>
        protected virtual Repeater RpMainData
        {
            get
            {
                return null;
            }
        }


    }

}
