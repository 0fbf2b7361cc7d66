/*
 * Provides two base classes for admin list pages that refresh their list through ASP.NET client
 * callbacks instead of full postbacks. Each registers a doCallBack script function that sends an
 * act|customArg|page string. RaiseCallbackEvent splits that string and calls the virtual Act,
 * which subclasses override; Act leaves its output in result for GetCallbackResult to return. The
 * filter, search flag, order and record count live in ViewState and are shared by Page_Load, the
 * bind methods and ShowNoRecordInfo. The first class binds all rows at once; the second adds a
 * page size, a current page and a pager string built from RdCnt.
 */
using System;
using System.Web;
using System.Web.Caching;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;

using PRINENOR.FX.Core;
using PRINENOR.Controls.Pager;
using Dalrora.UPMS.API;

namespace PRINENOR.FX.WebBase
{
    /// <summary>
    /// 后台通用编辑列表基类（不带分页）
    /// </summary>
    public class BasePage_Admin_EditList_NoFresh : BasePage_Admin, ICallbackEventHandler
    {
        #region 页面参数
        /// <summary>
        /// 查询条件
        /// </summary>
        public string SqlCondition
        {
            set
            {
                ViewState["SqlCondition"] = value;
            }
            get
            {
                // Reading a value that was never set throws, because ToString is called on a
                // missing ViewState entry; for that reason OnInit sets a default.
                return ViewState["SqlCondition"].ToString();
            }
        }

        /// <summary>
        /// 是否执行了查询
        /// </summary>
        public bool IfSearch
        {
            set
            {
                ViewState["IfSearch"] = value;
            }
            get
            {
                // The cast fails in the same way if IfSearch was never set.
                return (bool)ViewState["IfSearch"];
            }
        }

        /// <summary>
        /// 排序
        /// </summary>
        public string OrderBy
        {
            set
            {
                ViewState["OrderBy"] = value;
            }
            get
            {
                return ViewState["OrderBy"].ToString();
            }
        }

        /// <summary>
        /// 记录总数
        /// </summary>
        public int RdCnt
        {
            set
            {
                ViewState["RdCnt"] = value;
            }
            get
            {
                // Total number of rows; ShowNoRecordInfo checks it for zero.
                return (int)ViewState["RdCnt"];
            }
        }

        //当前记录总数
        public int chkNum = 0;

        /// <summary>
        /// 操作类型（如：Del、Enable、Disable）
        /// </summary>
        public string act = "";

        /// <summary>
        /// 客户端交互的Ajax请求返回的信息
        /// </summary>
        public string result = "";
        #endregion

        //页面级的提示信息
        public string keywords_ToolTip = "在此输入关键词";

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // These defaults are set on every request before the subclass's Page_Load runs: search
            // on, an always-true filter, no rows and no order.
            IfSearch = true;//默认查询
            SqlCondition = "1>0";
            RdCnt = 0;
            OrderBy = "";

            string clientCallFunctionName = "receiveServerResult";//客户端回调的JS函数名称
            // GetCallbackEventReference builds the script call that posts the argument back to
            // this page and passes the returned text to receiveServerResult, which the page's
            // script must define; the last argument makes the call asynchronous. The doCallBack
            // wrapper gives client code one function name to call.
            string serverFunctionCode = this.Page.ClientScript.GetCallbackEventReference(this, "arg_clientSendToServer", clientCallFunctionName, null, true);//将需要执行的服务器端函数转化为字符形式
            string functionCode = "function doCallBack(arg_clientSendToServer){" + serverFunctionCode + ";};";
            // The script is registered under this page type with an empty key, so it is added only
            // once per page.
            this.Page.ClientScript.RegisterStartupScript(this.GetType(), "", functionCode, true);

            //如果没有数据导出权限，则禁用导出操作
            bool hasExportPrivs = Privilege.HasDataExportPrivs(this.UserID);
            // Without the export privilege, a link with ID lbnExportToExcel, if present, runs
            // noPrivilegeAlert on click, and its return value decides whether the postback goes
            // ahead.
            if (!hasExportPrivs)
            {
                //将导出按钮对应的导出操作禁用掉
                LinkButton btnExport = this.FindControl("lbnExportToExcel") as LinkButton;
                if (btnExport != null)
                {
                    btnExport.OnClientClick = "return noPrivilegeAlert()";
                }
            }
        }

        /// <summary>
        /// 服务器数据绑定方法（不带分页）
        /// </summary>
        /// <param name="dtbMain"></param>
        protected virtual void BindData(DataTable dtbMain)
        {
            // Sets chkNum and RdCnt from the same row count, so this class keeps no separate
            // total; a null table throws here.
            int dbTotleRecord = dtbMain.Rows.Count;
            this.chkNum = dbTotleRecord;

            this.RdCnt = dbTotleRecord;

            // RpMainData is null in this class, so a subclass must override it before any binding.
            this.RpMainData.DataSource = dtbMain;
            this.RpMainData.DataBind();
        }

        //将需要执行的客服端要执行的方法名进行返回
        public virtual string GetCallbackResult()
        {
            // Whatever the last Act left in result goes back to receiveServerResult on the client.
            return result;
        }

        //具体执行方法的方法
        public virtual void RaiseCallbackEvent(string eventArgument)
        {
            // The argument needs a '|' after its first character and at least three parts. For
            // Del|63,67$RID|2, act is Del, customArg is 63,67$RID and pageIndex is 2. With fewer
            // parts, the index on the next lines throws.
            if (eventArgument.IndexOf("|") > 0)
            {
                //act: PageTo | Del | Stop
                //customArg: PageTo$2  |  Del$63,67 | Stop$67
                //page: 当前页码
                string act = eventArgument.Split('|')[0];
                string customArg = eventArgument.Split('|')[1];
                string pageIndex = eventArgument.Split('|')[2];

                //action方法中包含逻辑操作的执行过程
                Act(act, customArg, pageIndex);
            }
            else
            {
                throw new Exception("参数错误！");
            }
        }

        //某一具体操作
        protected virtual void Act(string actName, string customArg, string pageIndex)
        {
            //分页操作直接返回
            if (actName == "PageTo")
            {
                return;
            }

            // The base Act only validates. A non-PageTo action needs a '$' in customArg with the
            // ids before it, and an empty id list writes an error and ends the response. Del and
            // Enable do nothing here; subclasses override Act to do the work.
            string actValue = customArg.Split('$')[1];//具体要操作的数据记录序列
            string ids = customArg.Split('$')[0];//记录ID

            if (ids.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }
            string[] arrIds = ids.Split(',');

            //重新生成新的记录ID列表，方便直接使用
            string newIds = string.Empty;

            //删除操作
            if (actName == "Del")
            {
                return;
            }

            //更改状态操作：Stop | Enable
            if (actName == "Enable")
            {
                return;
            }
        }

        //显示无记录信息
        public virtual string ShowNoRecordInfo()
        {
            // Which empty-list text appears depends on IfSearch, so the plain no-records text
            // shows only when no search filter was applied.
            if (this.RdCnt == 0)
            {
                if (this.IfSearch == false)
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
                return string.Empty;
            }
        }

        #region 公共方法
        /// <summary>
        /// 输出正确信息
        /// </summary>
        protected virtual void ResponseOk()
        {
            // Ends the response, so nothing after the call runs in this request.
            Response.Write("ok");
            Response.End();
        }
        /// <summary>
        /// 输出错误信息，返回errorInfo内容
        /// </summary>
        protected virtual void ResponseError(string errorInfo)
        {
            Response.Write(errorInfo);
            Response.End();
        }
        #endregion

        #region 属性
        /// <summary>
        /// 列表数据绑定控件
        /// </summary>
        protected virtual Repeater RpMainData
        {
            get
            {
                return null;
            }
        }
        #endregion
    }

    /// <summary>
    /// 后台带分页的编辑列表基类
    /// </summary>
    public class BasePage_Admin_EditList_Pager_NoFresh : BasePage_Admin, ICallbackEventHandler
    {
        #region 页面参数
        /// <summary>
        /// 是否使用防刷新令牌（NoFresh 页面不使用）
        /// </summary>
        public bool UseFreshToken { get; set; }

        /// <summary>
        /// 查询条件
        /// </summary>
        public string SqlCondition
        {
            set
            {
                ViewState["SqlCondition"] = value;
            }
            get
            {
                // This class's OnInit sets no ViewState defaults, so a subclass must set
                // SqlCondition, IfSearch, OrderBy and RdCnt before any of them is read.
                return ViewState["SqlCondition"].ToString();
            }
        }

        /// <summary>
        /// 是否执行了查询
        /// </summary>
        public bool IfSearch
        {
            set
            {
                ViewState["IfSearch"] = value;
            }
            get
            {
                return (bool)ViewState["IfSearch"];
            }
        }

        /// <summary>
        /// 排序
        /// </summary>
        public string OrderBy
        {
            set
            {
                ViewState["OrderBy"] = value;
            }
            get
            {
                return ViewState["OrderBy"].ToString();
            }
        }

        /// <summary>
        /// 记录总数
        /// </summary>
        public int RdCnt
        {
            set
            {
                ViewState["RdCnt"] = value;
            }
            get
            {
                return (int)ViewState["RdCnt"];
            }
        }

        //总页数
        public int PageCnt = 0;

        //当前记录总数
        public int chkNum = 0;

        //页码信息，如：<<1 [2] 3 4>>
        public string pageInfo = null;

        //当前页码
        public int currPage = 1;

        /// <summary>
        /// 操作类型（如：Del、Enable、Disable）
        /// </summary>
        public string act = "";

        /// <summary>
        /// 客户端交互的Ajax请求返回的信息
        /// </summary>
        public string result = "";
        #endregion

        //页面级的提示信息
        public string keywords_ToolTip = "在此输入关键词";
        public string dayAccountID_ToolTip = "结账ID";


        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            string clientCallFunctionName = "receiveServerResult";//客户端回调的JS函数名称
            string serverFunctionCode = this.Page.ClientScript.GetCallbackEventReference(this, "arg_clientSendToServer", clientCallFunctionName, null, true);//将需要执行的服务器端函数转化为字符形式
            string functionCode = "function doCallBack(arg_clientSendToServer){" + serverFunctionCode + ";};";
            this.Page.ClientScript.RegisterStartupScript(this.GetType(), "", functionCode, true);

            // A pagesize query value replaces the default of 50 whenever the helper returns
            // something other than -1.
            int pageSize = context.GetIntFromQueryString("pagesize");
            if (pageSize != -1)
            {
                this._PageSize = pageSize;
            }

            //如果没有数据导出权限，则禁用导出操作
            bool hasExportPrivs = Privilege.HasDataExportPrivs(this.UserID);
            if (!hasExportPrivs)
            {
                //将导出按钮对应的导出操作禁用掉
                LinkButton btnExport = this.FindControl("lbnExportToExcel") as LinkButton;
                if (btnExport != null)
                {
                    btnExport.OnClientClick = "return noPrivilegeAlert()";
                }
            }
        }

        /// <summary>
        /// 保存当前分页索引
        /// </summary>
        /// <param name="hfCurrPage"></param>
        protected virtual void SaveCurrentPageIndex(HiddenField hfCurrPage)
        {
            // Without a usable page value the index falls back to 1, and it is stored as text in
            // the given hidden field.
            int page = context.GetIntFromQueryString("page");
            if (page == -1)
            {
                page = 1;
            }

            hfCurrPage.Value = page.ToString();
        }

        #region 服务器数据绑定方法（带分页）
        /// <summary>
        /// 服务器数据绑定方法（带分页）
        /// </summary>
        /// <param name="currPage"></param>
        /// <param name="dtbMain"></param>
        protected virtual void BindDataAndPager(int currPage, DataTable dtbMain)
        {
            this.currPage = currPage;

            BindData(currPage, dtbMain);
            // The pager is built only when there are rows; otherwise pageInfo stays null and
            // PageCnt keeps its earlier value.
            if (dtbMain != null && dtbMain.Rows.Count > 0)
            {
                BindPager(currPage);
            }
        }

        /// <summary>
        /// 服务器数据绑定方法（带分页,可以指定分页的样式）
        /// </summary>
        /// <param name="currPage"></param>
        /// <param name="pagerStyle"></param>
        /// <param name="dtbMain"></param>
        protected virtual void BindDataAndPager(int currPage, DataTable dtbMain, PRINENOR.Controls.Pager.Stlye pagerStyle)
        {
            this.currPage = currPage;

            BindData(currPage, dtbMain);
            if (dtbMain != null && dtbMain.Rows.Count > 0)
            {
                BindPager(currPage, pagerStyle);
            }
        }
        #endregion

        #region 服务器数据绑定方法（分页）
        /// <summary>
        /// 服务器数据绑定方法（分页）
        /// </summary>
        /// <param name="currPage"></param>
        /// <param name="dtbMain"></param>
        protected virtual void BindData(int currPage, DataTable dtbMain)
        {
            // Unlike the first class, this leaves RdCnt untouched, and BindPager reads RdCnt as
            // the record total, so the subclass must set it before binding.
            this.currPage = currPage;
            int dbTotleRecord = dtbMain.Rows.Count;
            this.chkNum = dbTotleRecord;

            this.RpMainData.DataSource = dtbMain;
            this.RpMainData.DataBind();
        }


        /// <summary>
        /// 列表数据控件绑定
        /// </summary>
        /// <param name="currPage"></param>
        protected virtual void BindPager(int currPage)
        {
            int pagerCount = 0;
            // The page count comes back through the out argument and is stored in PageCnt;
            // pageInfo holds the pager markup built from the current page, RdCnt and PageSize.
            this.pageInfo = new AjaxCreator().ShowPageNavigation(currPage, this.RdCnt, this.PageSize, 5, string.Empty, out pagerCount);
            //总页数属性，通过页面模板中的属性来控制是否显示该页码
            this.PageCnt = pagerCount;
        }


        /// <summary>
        /// 列表数据控件绑定
        /// </summary>
        /// <param name="currPage"></param>
        /// <param name="pagerStyle"></param>
        protected virtual void BindPager(int currPage, PRINENOR.Controls.Pager.Stlye pagerStyle)
        {
            int pagerCount = 0;
            // Same as the other overload, with the pager built in the given style.
            this.pageInfo = new AjaxCreator(pagerStyle).ShowPageNavigation(currPage, this.RdCnt, this.PageSize, 5, string.Empty, out pagerCount);
            //总页数属性，通过页面模板中的属性来控制是否显示该页码
            this.PageCnt = pagerCount;
        }
        #endregion

        //将需要执行的客服端要执行的方法名进行返回
        public virtual string GetCallbackResult()
        {
            return result;
        }

        //具体执行方法的方法
        public virtual void RaiseCallbackEvent(string eventArgument)
        {
            // Same split and checks as in the first class.
            if (eventArgument.IndexOf("|") > 0)
            {
                //act: PageTo | Del | Stop
                //customArg: PageTo$2  |  Del$63,67 | Stop$67
                //page: 当前页码
                string act = eventArgument.Split('|')[0];
                string customArg = eventArgument.Split('|')[1];
                string pageIndex = eventArgument.Split('|')[2];

                //action方法中包含逻辑操作的执行过程
                Act(act, customArg, pageIndex);

            }
            else
            {
                throw new Exception("参数错误！");
            }
        }

        //某一具体操作
        protected virtual void Act(string actName, string customArg, string pageIndex)
        {
            //分页操作直接返回
            if (actName == "PageTo")
            {
                return;
            }

            // Same id checks as in the first class's Act; Del and Enable do nothing here either.
            string actValue = customArg.Split('$')[1];//具体要操作的数据记录序列
            string ids = customArg.Split('$')[0];//记录ID

            if (ids.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }
            string[] arrIds = ids.Split(',');

            //重新生成新的记录ID列表，方便直接使用
            string newIds = string.Empty;

            //删除操作
            if (actName == "Del")
            {
                return;
            }

            //更改状态操作：Stop | Enable
            if (actName == "Enable")
            {
                return;
            }
        }

        //显示无记录信息
        public virtual string ShowNoRecordInfo()
        {
            if (this.RdCnt == 0)
            {
                if (this.IfSearch == false)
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
                return string.Empty;
            }
        }

        protected string ShowPrintBillIcon(string billType, string bizNo)
        {
            // Each value is first JavaScript-string-encoded and then attribute-encoded, because it
            // sits in a JavaScript string literal inside the onclick attribute; the reverse order
            // would encode for the wrong context.
            return "<a href=\"#\" onclick=\"javascript:printBill('" + HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(billType)) + "','" + HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(bizNo)) + "');\"><img src=\"/admin/icons/print.png\" alt=\"打票\"/></a>";
        }

        #region 公共方法
        /// <summary>
        /// 输出正确信息
        /// </summary>
        protected virtual void ResponseOk()
        {
            Response.Write("ok");
            Response.End();
        }
        /// <summary>
        /// 输出错误信息，返回errorInfo内容
        /// </summary>
        protected virtual void ResponseError(string errorInfo)
        {
            Response.Write(errorInfo);
            Response.End();
        }
        #endregion

        #region 属性
        /// <summary>
        /// 列表数据绑定控件
        /// </summary>
        protected virtual Repeater RpMainData
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Default page size, replaced in OnInit by a pagesize query value and changeable through
        /// the virtual PageSize property.
        /// </summary>
        private int _PageSize = 50;

        /// <summary>
        /// 每页尺寸
        /// </summary>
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
        #endregion
    }
}
