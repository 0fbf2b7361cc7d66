/*
 * Provides a base for list pages that bind a paged Repeater and reach the server through ASP.NET
 * client callbacks. OnInit registers a client function, doCallBack, which sends a string to
 * RaiseCallbackEvent. That method splits the string on '|' into an action name, a custom argument
 * and a page index, then hands them to Act. ASP.NET then returns the result field to the client
 * through GetCallbackResult. The filter, total count and search flag are kept only in ViewState.
 * Binding works as follows: BindDataAndPager fills the Repeater from RpMainData, then builds
 * navigation into pageInfo and PageCnt. The helpers below build row classes, action links and
 * plain-text replies.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.Caching;
using System.Web.Util;
using System.Xml.Serialization;

using PRINENOR.Modules.ObneVel.Core.Business.Sale;
using PRINENOR.Modules.ObneVel.Core.Model;
using PRINENOR.Modules.ObneVel.Core.Model.Sale;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Controls.Pager;
using PRINENOR.Modules.ObneVel.Core.Config;
using PRINENOR.Utils;

namespace PRINENOR.Modules.ObneVel.MyCenterMobile.WebBase
{
    /// <summary>
    /// 项目查询后台页面基类.使用此页面基类实现页面权限控制.采用Model2模式
    /// 这是Pager和NoFresh页面的结合页面基类，是对BasePage_EditList_NoFresh_Page页面基类的强化
    /// </summary>
    public class BasePage_EditList_Pager_NoFresh_Model2 : BasePage_Admin, ICallbackEventHandler
    {
        #region 常量，变量
        /// <summary>
        /// 常量:查询控件ToolTip
        /// </summary>
        public string keywords_ToolTip = "在此输入关键词";
        public string dayAccountID_ToolTip = "结账ID";
        #endregion

        #region "属性、变量"

        /// <summary>
        /// 变量/属性:查询 条件
        /// </summary>
        public int PageCnt;
        /// <summary>
        /// Set by BindData to the number of rows on the current page, not the total in RdCnt.
        /// </summary>
        public int chkNum;
        /// <summary>
        /// Navigation markup built by BindPager; it is left unchanged when no rows are bound.
        /// </summary>
        public string pageInfo;
        public int currPage;

        /// <summary>
        /// 变量:查询到的全部的记录数
        /// </summary>
        public int RdCnt
        {
            // Must be stored before it is read, since unboxing a missing ViewState entry fails.
            get { return (int)ViewState["RdCnt"]; }
            set { ViewState["RdCnt"] = value; }
        }

        /// <summary>
        /// 变量:查询 条件
        /// </summary>
        public string SqlCondition
        {
            get { return ViewState["SqlCondition"].ToString(); }
            // Kept only in ViewState; nothing in this class copies it to Session.
            set { ViewState["SqlCondition"] = value; }
        }

        /// <summary>
        /// 变量:标识是否进入查询状态
        /// </summary>
        public bool IfSearch
        {
            // Chooses between the two messages in ShowNoRecordInfo.
            get { return (bool)ViewState["IfSearch"]; }
            set { ViewState["IfSearch"] = value; }
        }

        /// <summary>
        /// 变量:查询 排序
        /// </summary>
        public string OrderBy
        {
            get { return ViewState["OrderBy"].ToString(); }
            set { ViewState["OrderBy"] = value; }
        }

        /// <summary>
        /// 变量:页面要触发的行为事件
        /// </summary>
        public string act;

        /// <summary>
        /// 变量/属性:异步操作响应结果
        /// </summary>
        public string result;

        /// <summary>
        /// 重载的属性：页面大小
        /// </summary>
        private int _PageSize = 50;   //默认显示50条记录
        /// <summary>
        /// Defaults to 50 unless a pagesize query value replaces it in OnInit.
        /// </summary>
        protected virtual int PageSize
        {
            set { _PageSize = value; }
            get { return _PageSize; }
        }
        #endregion

        #region 受保护的方法
        /// <summary>
        /// 重载虚方法
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            //用Callback无刷新机制
            String sendCb = Page.ClientScript.GetCallbackEventReference(this, "arg_clientSendToServer", "receiveServerResult", null, false);
            String scText = "function doCallBack(arg_clientSendToServer){" + sendCb + ";};";
            // Wraps the call in doCallBack so page script can call it by name. The true argument
            // adds the script tags. Registration is keyed on type and key, so a second
            // registration with the same empty key is ignored.
            Page.ClientScript.RegisterStartupScript(GetType(), "", scText, true);

            int queryPageSize = context.GetIntFromQueryString("pagesize");

            // -1 means no pagesize was given; any other value, e.g. ?pagesize=10, replaces the
            // default of 50.
            if (queryPageSize != -1)
            {
                _PageSize = queryPageSize;
            }
        }


        /// <summary>
        /// 将当前页面存到要保存页面状态的控件内
        /// </summary>
        /// <param name="hfCurrPage">要保存页面状态的控件</param>
        protected virtual void SaveCurrentPageIndex(HiddenField hfCurrPage)
        {
            int page = context.GetIntFromQueryString("page");
            // Pages are 1-based, so a missing page parameter falls back to page 1.
            if (page == -1)
            {
                page = 1;
            }

            hfCurrPage.Value = page.ToString();
        }

        /// <summary>
        /// 绑定数据和分页
        /// </summary>
        /// <param name="currPage"></param>
        /// <param name="dtbMain"></param>
        protected virtual void BindDataAndPager(int currPage, DataTable dtbMain)
        {
            this.currPage = currPage;
            BindData(currPage, dtbMain);
            // The pager is built only for a non-empty table, so pageInfo and PageCnt keep their
            // old values otherwise.
            if (dtbMain != null && dtbMain.Rows.Count > 0)
            {
                BindPager(currPage);
            }
        }

        /// <summary>
        /// 绑定数据和分页
        /// </summary>
        /// <param name="currPage"></param>
        /// <param name="dtbMain"></param>
        protected virtual void BindDataAndPager(int currPage, DataTable dtbMain, Stlye pagerStyle)
        {
            this.currPage = currPage;
            BindData(currPage, dtbMain);
            if (dtbMain != null && dtbMain.Rows.Count > 0)
            {
                BindPager(currPage, pagerStyle);
            }
        }

        protected virtual void BindData(int currPage, DataTable dtbMain)
        {
            this.currPage = currPage;
            // rdCnt is the row count of this page only, at most PageSize, and is separate from the
            // total RdCnt.
            int rdCnt = dtbMain.Rows.Count;
            chkNum = rdCnt; //  数据源的数据个数

            //设置数据源并绑定
            RpMainData.DataSource = dtbMain;
            // RpMainData returns null here, so a subclass must override it before binding.
            RpMainData.DataBind();
        }

        /// <summary>
        /// 重新加载分页并综合正确指示出当前页位置
        /// </summary>
        /// <param name="currPage"></param>
        protected virtual void BindPager(int currPage)
        {
            int pageCount = 0;
            // Passes the total RdCnt, PageSize and the constant 5 to AjaxCreator, which returns
            // the navigation markup and the page count through its out parameter.
            pageInfo = new AjaxCreator().ShowPageNavigation(
                currPage, RdCnt, PageSize, 5, string.Empty, out pageCount);

            PageCnt = pageCount;
        }

        protected virtual void BindPager(int currPage, Stlye pagerStyle)
        {
            int pageCount = 0;
            pageInfo = new AjaxCreator(pagerStyle).ShowPageNavigation(currPage, RdCnt, PageSize, 5, string.Empty, out pageCount);
            PageCnt = pageCount;
        }

        #region 实现DotNet的实现ICallbackEventHandler接口
        /// <summary>
        /// DotNet回调机制（2个）
        /// </summary>
        /// <returns></returns>
        public virtual string GetCallbackResult()
        {
            // ASP.NET calls RaiseCallbackEvent before this, so whatever Act or an override stored
            // in result becomes the text passed to receiveServerResult; it stays null if nothing
            // was stored.
            return result;
        }

        /// <summary>
        /// DotNet回调机制处理接口：ICallbackEventHandler
        /// </summary>
        /// <param name="eventArgument">act参数</param>
        public virtual void RaiseCallbackEvent(String eventArgument)
        {
            // The argument must contain a '|' after its first character. For example,
            // "Del|3,7$x|2" yields action "Del", custom argument "3,7$x" and page index "2". A
            // leading '|', or none at all, reaches the exception below.
            if (eventArgument.IndexOf("|") > 0)
            {
                string actName = eventArgument.Split('|')[0];
                string customArg = eventArgument.Split('|')[1];
                string pageIndex = eventArgument.Split('|')[2];

                Act(actName, customArg, pageIndex);
                return;
            }
            throw new Exception("参数错误！");
        }

        /// <summary>
        /// 响应操作
        /// </summary>
        /// <param name="actName">操作名</param>
        /// <param name="customArg">操作参数名</param>
        /// <param name="pageIndex">操作参数值</param>
        protected virtual void Act(string actName, string customArg, string pageIndex)
        {
            // PageTo is ignored here; paging must be handled by an override.
            if (actName == "PageTo") return;

            // The custom argument has the form "ids$controlArgs", so "3,7$x" gives ids "3,7" and
            // control arguments "x".
            string controlArgs = customArg.Split('$')[1];
            string idsArg = customArg.Split('$')[0];

            if (idsArg.Length == 0)
            {
                // An empty id list ends the response with an "ERROR|" prefixed message.
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }

            // A comma-separated list such as "3,7" becomes the array ["3", "7"].
            string[] ids = idsArg.Split(',');

            string tmpMsg = string.Empty;

            switch (actName)
            {
                case "Del":
                    break;
                case "Enable":
                    break;
            }
        }

        /// <summary>
        /// 用于显示查询没找到记录的信息 
        /// </summary>
        /// <returns></returns>
        public virtual string ShowNoRecordInfo()
        {
            // The message differs depending on whether a filter was applied.
            if (RdCnt == 0)
            {
                return IfSearch ? "<div class='noRecord'>没有找到符合查询条件的记录.</div>" : "<div class='noRecord'>暂无记录.</div>";
            }
            return "";
        }

        /// <summary>
        /// 销售单的状态
        /// </summary>
        /// <param name="billStatus"></param>
        /// <param name="billType"></param>
        /// <returns></returns>
        protected virtual string ShowBillStyle(string billStatus, string billType)
        {
            // The enum values are compared as decimal strings; cancellation bills are matched
            // before canceled status.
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
        /// 显示撤销销售单的快捷键
        /// </summary>
        /// <param name="billStatus"></param>
        /// <param name="billType"></param>
        /// <returns></returns>
        protected string ShowCXIcon(string key, string bizNo, string billStatus, string billType)
        {
            // The undo link is produced only for bills that are neither cancellation bills nor
            // canceled.
            if (billType == ((int)BillType.CXBill).ToString("d") || billStatus == ((int)BillStatus.Canceled).ToString("d"))
            {
                return "";
            }
            else
            {
                // Values are JavaScript-string encoded for the quoted literal, then HTML-attribute
                // encoded for the surrounding onclick attribute.
                return "<a href=\"#\" onclick=\"javascript:scx('" + HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(key)) + "','" + HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(bizNo)) + "');\"><img src=\"/app_themes/icons/undo.png\" alt=\"撤单\"/></a>";
            }
        }

        protected string ShowPrintBillIcon(string billType, string bizNo)
        {
            return "<a href=\"#\" onclick=\"javascript:printBill('" + HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(billType)) + "','" + HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(bizNo)) + "');\"><img src=\"/app_themes/icons/print.png\" alt=\"打票\"/></a>";
        }


        /// <summary>
        /// 异步操作响应
        /// </summary>
        protected virtual void ResponseOk()
        {
            // Response.End stops the request, so only "ok" is sent and nothing after the call
            // runs.
            Response.Write("ok");
            Response.End();
        }

        protected virtual void ResponseError(string errorInfo)
        {
            Response.Write(errorInfo);
            Response.End();
        }

        /// <summary>
        /// 数据列表控件（具体页面的具体控件）
        /// </summary>
        protected virtual Repeater RpMainData
        {
            // Subclasses must return their Repeater; BindData uses it directly.
            get { return null; }
        }

        #endregion
        #endregion
    }
}
