/*
 * Base page for list pages that bind one page of rows into a repeater, build page navigation text
 * and answer client script callbacks. OnInit registers a doCallBack script function and lets a
 * pagesize query value replace the default page size of 50. Derived pages call BindDataAndPager,
 * which binds rows through BindData and builds navigation through BindPager only when rows exist.
 * The pager reads RdCnt, which lives in view state like SqlCondition, IfSearch and OrderBy, so
 * each must be assigned before it is first read. Callbacks pass through RaiseCallbackEvent to the
 * overridable Act, and GetCallbackResult returns whatever Act left in result.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using PRINENOR.Controls.Pager;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Business;
using PRINENOR.Modules.Membershop.Core.Enums.Transaction;

namespace PRINENOR.Modules.MembershopMobile.WebBase
{
    /// <summary>
    /// 页面基类，列表添加编辑页面可继承此类。
    /// </summary>
    public class BasePage_EditList_Pager_NoFresh_Model2 : BasePage_Admin,ICallbackEventHandler
    {
        /// <summary>
        /// Total page count, filled by BindPager from the navigation builder; it is not updated
        /// when no rows were bound, because BindPager is then skipped.
        /// </summary>
        public int PageCnt;
        /// <summary>
        /// Number of rows bound on the current page (not the total record count), set by BindData.
        /// </summary>
        public int chkNum;
        public string keywords_ToolTip = "在此输入关键词";
        public string dayAccountID_ToolTip = "结账ID";
        public string pageInfo;
        public int currPage;
        public string act;
        /// <summary>
        /// GetCallbackResult returns whatever is left here after Act runs.
        /// </summary>
        public string result;

        /// <summary>
        /// 记录数量
        /// </summary>
        public int RdCnt
        {
            // Unboxes the view state entry directly, so reading before any assignment fails on the
            // missing value; the pager uses this total, not the bound row count.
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
                // Calling ToString on a missing view state entry throws, so SqlCondition must be
                // set before it is read.
                return ViewState["SqlCondition"].ToString();
            }
            set { ViewState["SqlCondition"] = value; }
        }

        /// <summary>
        /// 是否搜索，或者是否设置了搜索条件
        /// </summary>
        public bool IfSearch
        {
            get
            {
                // Same rule as RdCnt: the cast fails if IfSearch was never assigned, and
                // ShowNoRecordInfo reads it.
                return (bool)ViewState["IfSearch"];
            }
            set { ViewState["IfSearch"] = value; }
        }

        public string OrderBy
        {
            get
            {
                return ViewState["OrderBy"].ToString();
            }
            set { ViewState["OrderBy"] = value; }
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            ///-----------------异步CallBack-----------------
            string cbReference = Page.ClientScript.GetCallbackEventReference(this, "arg_clientSendToServer", "receiveServerResult", null,false);
            string callbackScript = "function doCallBack(arg_clientSendToServer){" + cbReference + ";};";
            // Emits a global doCallBack function once per page type, so client script can call,
            // for example, doCallBack('Del|3,7$1|2').
            Page.ClientScript.RegisterStartupScript(GetType(), "", callbackScript, true);
            //-------------------------------
            //重新设定PageSize
            int reSetPageSize = context.GetIntFromQueryString("pagesize");
            // A value of -1 is treated as no usable pagesize, so ?pagesize=20 makes PageSize 20,
            // while no parameter keeps 50.
            if (reSetPageSize != -1)
            {
                this._PageSize = reSetPageSize;
            }
        }
        /// <summary>
        /// 保存当前页码
        /// </summary>
        /// <param name="hfCurrPage"></param>
        protected virtual void SaveCurrentPageIndex(HiddenField hfCurrPage)
        {
            // A missing page value (-1) falls back to page 1, so the hidden field always holds a
            // page number.
            int currPage = context.GetIntFromQueryString("page");
            if (currPage == -1)
            {
                currPage = 1;
            }
            hfCurrPage.Value = currPage.ToString();
        }
        /// <summary>
        /// 绑定记录和翻页
        /// </summary>
        protected virtual void BindDataAndPager(int currPage, DataTable dtbMain)
        {
            this.currPage = currPage;
            BindData(currPage, dtbMain);
            // Navigation is built only when the page has rows; for an empty table, PageCnt and
            // pageInfo keep their earlier values.
            if (dtbMain != null && dtbMain.Rows.Count > 0)
            {
                BindPager(currPage);
            }
        }
        /// <summary>
        /// 绑定记录和翻页并自定义页样式
        /// </summary>
        protected virtual void BindDataAndPager(int currPage, DataTable dtbMain, PRINENOR.Controls.Pager.Stlye pagerStyle)
        {
            this.currPage = currPage;
            BindData(currPage, dtbMain);
            if (dtbMain != null && dtbMain.Rows.Count > 0)
            {
                BindPager(currPage, pagerStyle);
            }
        }
        /// <summary>
        /// 绑定记录
        /// </summary>
        protected virtual void BindData(int currPage, DataTable dtbMain)
        {
            this.currPage = currPage;
            int rdcnt = dtbMain.Rows.Count;
            chkNum = rdcnt;
            // RpMainData returns null unless a derived page overrides it, so every page that uses
            // BindData must supply its repeater.
            RpMainData.DataSource = dtbMain;
            RpMainData.DataBind();
        }
        /// <summary>
        /// 绑定翻页控件
        /// </summary>
        protected virtual void BindPager(int currPage)
        {
            int pageCnt = 0;
            // The page count is computed from RdCnt and PageSize, so RdCnt must hold the total
            // number of matching records before this runs.
            pageInfo = new AjaxCreator().ShowPageNavigation(currPage, RdCnt, PageSize, 5, string.Empty, out pageCnt);
            PageCnt = pageCnt;
        }

        /// <summary>
        /// 绑定记录和翻页并自定义页样式
        /// </summary>
        protected virtual void BindPager(int currPage, PRINENOR.Controls.Pager.Stlye pagerStyle)
        {
            int pageCnt = 0;
            // Same as the other overload, except that the navigation builder is created with the
            // caller's style.
            AjaxCreator ajc = new AjaxCreator(pagerStyle);
            pageInfo = ajc.ShowPageNavigation(currPage, RdCnt, PageSize, 5, string.Empty, out pageCnt);
            PageCnt = pageCnt;
        }

        #region 回调函数，用于异步通知处理相关事务。
        /// <summary>
        /// 回调函数
        /// </summary>
        /// <returns></returns>
        public virtual string GetCallbackResult()
        {
            // ASP.NET calls this after RaiseCallbackEvent in the same callback, so it returns what
            // Act stored in result.
            return result;
        }
        /// <summary>
        /// 回调函数
        /// </summary>
        public virtual void RaiseCallbackEvent(string eventArgument)
        {
            // Expects action|customArg|pageIndex with at least three parts; an argument with no
            // '|', or with '|' at position 0, is rejected. For example, 'Del|3,7$1|2' gives act
            // Del, customArg '3,7$1' and pageIndex '2'.
            if (eventArgument.IndexOf("|") > 0)
            {
                string act = eventArgument.Split('|')[0];
                string customArg = eventArgument.Split('|')[1];
                string pageIndex = eventArgument.Split('|')[2];
                Act(act, customArg, pageIndex);
            }
            else
            {
                throw new Exception("参数错误！");
            }
        }
        /// <summary>
        /// 响应回调入口
        /// </summary>
        protected virtual void Act(string actName, string customArg, string pageIndex)
        {
            #region "翻页"
            // Paging needs no server work here, so it returns before customArg is parsed; a PageTo
            // argument therefore need not contain '$'.
            if (actName == "PageTo")
            {
                return;
            }
            #endregion
            // customArg must hold the ids and a value separated by '$'; for example, '3,7$1' gives
            // ids '3,7' and chkVal '1'.
            string chkVal = customArg.Split('$')[1];
            string strArrId = customArg.Split('$')[0];
            string customValue = string.Empty; //响应自定义事件

            if (strArrId.Length == 0)
            {
                // Response.End stops the request here, so empty ids never reach the batch code
                // below.
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }

            #region "批量操作"
            string[] arrId = strArrId.Split(',');
            #endregion

            #region "删除记录"
            if (actName == "Del")
            {
                return;
            }
            #endregion
        }
        #endregion


        public virtual string ShowNoRecordInfo()
        {
            // Markup is returned only when the total is 0, with the text chosen by whether a
            // search condition was applied; otherwise the result is an empty string.
            if (this.RdCnt == 0)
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
            return "";
        }
        /// <summary>
        /// 单据撤销、打票效果样式
        /// </summary>
        /// <returns></returns>
        protected virtual string ShowBillStyle(string billStatus, string billType)
        {
            //打票的单子绿色
            if (billType == ((int)BillType.CXBill).ToString("d"))
            {
                // Codes are compared as the text of each enum's integer value. A CXBill type takes
                // precedence, getting cx_bill even when canceled, while canceled bills of other
                // types get bcx_bill.
                return "class=\"cx_bill\"";
            }
            else
            {
                //撤销的单子直接显示红色
                if (billStatus == ((int)BillStatus.Canceled).ToString("d"))
                {
                    return "class=\"bcx_bill\"";
                }
                else
                {
                    return "";
                }
            }
        }
        /// <summary>
        /// 撤销单子
        /// </summary>
        /// <returns></returns>
        protected string ShowCXIcon(string key, string bizNo,string billStatus,string billType)
        {
            //打票单子不允许撤销
            if (billType == ((int)BillType.CXBill).ToString("d") || billStatus == ((int)BillStatus.Canceled).ToString("d"))
            {
                // No undo icon is shown for CXBill rows or for rows already canceled.
                return "";
            }
            // Values are JavaScript-escaped first and then attribute-encoded, because the browser
            // decodes the attribute before running the script; reversing the order would let
            // quotes end the script string early.
            return "<a href=\"#\" onclick=\"javascript:scx('" + HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(key)) + "','" + HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(bizNo)) + "');\"><img src=\"/app_themes/icons/undo.png\" alt=\"撤单\"/></a>";
        }
        /// <summary>
        /// 打票
        /// </summary>
        /// <param name="billType"></param>
        /// <returns></returns>
        protected string ShowPrintBillIcon(string billType,string bizNo)
        {
            // Uses the same two-step encoding as the undo link.
            return "<a href=\"#\" onclick=\"javascript:printBill('" + HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(billType)) + "','" + HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(bizNo)) + "');\"><img src=\"/app_themes/icons/print.png\" alt=\"打票\"/></a>";
        }
        /// <summary>
        /// 响应“操作成功”
        /// </summary>
        protected virtual void ResponseOk()
        {
            // Writes only 'ok' and ends the response, so no page markup follows and code after the
            // call doesn't run.
            Response.Write("ok");
            Response.End();
        }

        /// <summary>
        /// 响应“错误”
        /// </summary>
        protected virtual void ResponseError(string errorInfo)
        {
            // Like ResponseOk, ends the response after writing errorInfo as the entire body.
            Response.Write(errorInfo);
            Response.End();
        }

        protected virtual Repeater RpMainData { get { return null; } }

        /// <summary>
        /// 页面大小，默认50
        /// </summary>
        private int _PageSize = 50;

        protected virtual int PageSize
        {
            get { return _PageSize; }
            set { _PageSize = value; }
        }
    }
}
