/*
 * Mobile list pages built on this class handle actions through ASP.NET client callbacks. OnInit
 * registers a doCallBack script function, RaiseCallbackEvent splits the pipe-separated argument
 * and passes it to Act, and GetCallbackResult returns the result field. The framework calls
 * RaiseCallbackEvent before GetCallbackResult on the same request, so an override of Act must set
 * result for the client to receive anything. The filter, total count, search flag and sort order
 * are kept only in view state. BindDataAndPager binds RpMainData, and the AjaxCreator pager fills
 * pageInfo and PageCnt.
 */
using System;
using System.Web;
using System.Data;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.Controls.Pager;
using PRINENOR.FX.WebBase;

namespace PRINENOR.Modules.MyCenterMobile.WebBase
{
    public class BasePage_EditList_Pager_NoFresh_Model2 : BasePage_Admin, System.Web.UI.ICallbackEventHandler
    {
        public int RdCnt
        {
            get
            {
                // Unboxing a missing view state entry throws, so the first load must set RdCnt
                // before ShowNoRecordInfo or BindPager reads it.
                return (int)this.ViewState["RdCnt"];
            }
            set
            {
                this.ViewState["RdCnt"] = value;
            }
        }

        #region sql条件
        public string SqlCondition
        {
            get
            {
                // Throws NullReferenceException if read before any value has been assigned.
                return this.ViewState["SqlCondition"].ToString();
            }
            set
            {
                this.ViewState["SqlCondition"] = value;
            }
        }
        #endregion

        #region 是否是Search功能操作
        public bool IfSearch
        {
            get
            {
                // An unset flag throws on read, because null cannot be unboxed to bool.
                return (bool)this.ViewState["IfSearch"];
            }
            set
            {
                this.ViewState["IfSearch"] = value;
            }
        }
        #endregion

        #region 排序条件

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
        #endregion

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // The generated call sends arg_clientSendToServer to this page and passes the server's
            // reply to a client function named receiveServerResult.
            String cbReference = Page.ClientScript.GetCallbackEventReference(this, "arg_clientSendToServer", "receiveServerResult", null, false);
            String callbackScript = "function doCallBack(arg_clientSendToServer){" + cbReference + ";};";
            // The script is registered under an empty key for this type, so a second registration
            // of the same type is ignored rather than duplicated.
            Page.ClientScript.RegisterStartupScript(this.GetType(), "", callbackScript, true);

            // The code treats -1 as no pagesize in the query string, so the default of 50 is kept.
            int pagesize = this.context.GetIntFromQueryString("pagesize");
            if (pagesize != -1)
            {
                this.PageSize = pagesize;
            }
        }


        #region 覆盖及虚方法


        /// <summary>
        /// Filled by BindPager from the pager's out value.
        /// </summary>
        public int PageCnt = 0;
        /// <summary>
        /// Row count of the page that BindData bound last.
        /// </summary>
        public int chkNum = 0;


        /// <summary>
        /// 保存当前页的页码,如果用户点击查询后应该重置当前页的页码为1
        /// </summary>
        protected virtual void SaveCurrentPageIndex(System.Web.UI.WebControls.HiddenField hfCurrPage)
        {
            int currPage = context.GetIntFromQueryString("page");
            // A missing page number falls back to page 1.
            if (currPage == -1)
            {
                currPage = 1;
            }

            hfCurrPage.Value = currPage.ToString();
        }

        /// <summary>
        /// 绑定数据和分页显示
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="dtbMain">主数据集</param>
        protected virtual void BindDataAndPager(int currPage, DataTable dtbMain)
        {
            this.currPage = currPage;

            this.BindData(currPage, dtbMain);
            // Pager markup is built only when the bound table has rows.
            if (dtbMain != null && dtbMain.Rows.Count > 0)
            {
                this.BindPager(currPage);
            }
        }

        /// <summary>
        /// 绑定数据和分页显示
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="dtbMain">主数据集</param>
        /// <param name="pagerStyle">样式类型</param>
        protected virtual void BindDataAndPager(int currPage, DataTable dtbMain, Stlye pagerStyle)
        {
            this.currPage = currPage;

            this.BindData(currPage, dtbMain);
            if (dtbMain != null && dtbMain.Rows.Count > 0)
            {
                this.BindPager(currPage, pagerStyle);
            }
        }


        /// <summary>
        /// 绑定数据和分页显示
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="dtbMain">主数据集</param>
        protected virtual void BindData(int currPage, DataTable dtbMain)
        {
            this.currPage = currPage;

            // A null table throws here. RpMainData must be overridden, because the base getter
            // returns null.
            int rdCnt = dtbMain.Rows.Count;

            chkNum = rdCnt;

            this.RpMainData.DataSource = dtbMain;
            this.RpMainData.DataBind();
        }

        /// <summary>
        /// 显示分页控件
        /// </summary>
        /// <param name="currPage"></param>
        protected virtual void BindPager(int currPage)
        {
            int pageCnt;
            // The pager takes the current page, the total from view state and the page size, and
            // outputs the page count.
            this.pageInfo = new AjaxCreator().ShowPageNavigation(currPage, RdCnt, PageSize, 5, string.Empty, out pageCnt);

            this.PageCnt = pageCnt;
        }

        /// <summary>
        /// 显示分页控件
        /// </summary>
        /// <param name="currPage"></param>
        /// <param name="pagerStyle"></param>
        protected virtual void BindPager(int currPage, Stlye pagerStyle)
        {
            int pageCnt;
            this.pageInfo = new AjaxCreator(pagerStyle).ShowPageNavigation(currPage, RdCnt, PageSize, 5, string.Empty, out pageCnt);

            this.PageCnt = pageCnt;
        }
        public string pageInfo;
        public int currPage;

        public string act;
        /// <summary>
        /// GetCallbackResult sends this text back to the client. It stays null unless Act or a
        /// derived page sets it.
        /// </summary>
        public string result;
        /// <summary>
        /// 获取回调返回给客户端的字符串结果
        /// </summary>
        /// <returns></returns>
        public virtual string GetCallbackResult()
        {
            return result;
        }

        /// <summary>
        /// 接收客户端回调后执行的操作
        /// </summary>
        /// <param name="eventArgument"></param>
        public virtual void RaiseCallbackEvent(string eventArgument)
        {
            string[] info;
            // IndexOf must be greater than 0, so an argument that starts with '|' or has no '|' is
            // rejected. For example, "Del|12,15$x|3" becomes action "Del", custom argument
            // "12,15$x" and page index "3". With only two parts, info[2] throws
            // IndexOutOfRangeException.
            if (eventArgument.IndexOf("|") > 0)
            {
                info = eventArgument.Split('|');
                string actName = info[0];
                string customArg = info[1];
                string pageIndex = info[2];
                this.Act(actName, customArg, pageIndex);
            }
            else
            {
                throw new Exception("参数错误！");
            }
        }

        /// <summary>
        /// 出来回调操作
        /// </summary>
        /// <param name="actName">操作名称</param>
        /// <param name="customArg"></param>
        /// <param name="pageIndex">当前pageIndex</param>
        protected virtual void Act(string actName, string customArg, string pageIndex)
        {
            // PageTo does nothing in the base. Any other action needs a non-empty id list before
            // the first '$' of customArg.
            if (actName == "PageTo")
            {
                return;
            }

            //ids
            string ids = customArg.Split('$')[0];

            if (ids.Length == 0)
            {
                // Writes an ERROR| reply and ends the response for an empty id list. A non-empty
                // list has no further effect in the base.
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }
        }



        /// <summary>
        /// 获取无记录是展示给客户段的结果
        /// </summary>
        /// <returns></returns>
        public virtual string ShowNoRecordInfo()
        {
            // A count of 0 picks a message that depends on whether a search filter was applied;
            // any other count returns an empty string.
            if (RdCnt == 0)
            {
                if (this.IfSearch)
                {
                    return "<div class='noRecord'>没有找到符合查询条件的记录.</div>";
                }
                else
                {
                    return "<div class='noRecord'>暂无记录.</div>";
                }
            }
            else
            {
                return "";
            }
        }
        /// <summary>
        /// 判断要显示的不同样式
        /// </summary>
        /// <param name="billStatus">开票状态</param>
        /// <param name="billType">单据类型</param>
        /// <returns>样式类型</returns>
        protected virtual string ShowBillStyle(string billStatus, string billType)
        {
            // Casting to int before ToString("d") gives the numeric code, so the comparison is
            // between strings. A CX bill wins over a canceled status.
            if (billType == ((int)PRINENOR.Modules.Membershop.Core.Enums.Transaction.BillType.CXBill).ToString("d"))
            {
                return "class=\"cx_bill\"";
            }
            if (billStatus == ((int)PRINENOR.Modules.Membershop.Core.Enums.Transaction.BillStatus.Canceled).ToString("d"))
            {
                return "class=\"bcx_bill\"";
            }
            return "";
        }
        /// <summary>
        /// 判断是否显示撤销按钮
        /// </summary>
        /// <param name="key"></param>
        /// <param name="bizNo"></param>
        /// <param name="billStatus">开票状态</param>
        /// <param name="billType">单据类型</param>
        /// <returns></returns>
        protected string ShowCXIcon(string key, string bizNo, string billStatus, string billType)
        {
            // CX bills and canceled bills get no undo link.
            if (billType == ((int)PRINENOR.Modules.Membershop.Core.Enums.Transaction.BillType.CXBill).ToString("d") || billStatus == ((int)PRINENOR.Modules.Membershop.Core.Enums.Transaction.BillStatus.Canceled).ToString("d"))
            {
                return "";
            }
            else
            {
                // Values are escaped as JavaScript strings and then as HTML attributes, matching
                // their place inside onclick.
                return "<a href=\"#\" onclick=\"javascript:scx('" + HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(key)) + "','" + HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(bizNo)) + "');\"><img src=\"/app_themes/icons/undo.png\" alt=\"撤单\"/></a>";
            }
        }
        /// <summary>
        /// 判断是否打票
        /// </summary>
        /// <param name="billType"></param>
        /// <param name="bizNo"></param>
        /// <returns></returns>
        protected string ShowPrintBillIcon(string billType, string bizNo)
        {
            return "<a href=\"#\" onclick=\"javascript:printBill('" + HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(billType)) + "','" + HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(bizNo)) + "');\"><img src=\"/app_themes/icons/print.png\" alt=\"打票\"/></a>";
        }

        public string dayAccountID_ToolTip = "结账ID";

        protected virtual void ResponseOk()
        {
            // Writes a bare ok, and Response.End then stops the rest of the request.
            Response.Write("ok");
            Response.End();
        }

        protected virtual void ResponseError(string errorInfo)
        {
            Response.Write(errorInfo);
            Response.End();
        }

        protected virtual System.Web.UI.WebControls.Repeater RpMainData
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Default of 50 rows per page, replaced in OnInit when the query string has pagesize.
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
        #endregion
    }
}
