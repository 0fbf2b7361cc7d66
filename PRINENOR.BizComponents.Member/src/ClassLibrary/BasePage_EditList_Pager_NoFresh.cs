/*
 * Base class for paged list pages that refresh the list and its pager through ASP.NET client
 * callbacks, not full postbacks. OnInit registers the client function doCallBack, lets a pagesize
 * query value replace the default page size of 50, and changes the export button for users without
 * export rights. A subclass loads one page of rows, stores the total count in RdCnt and calls
 * BindDataAndPager. That binds the rows to RpMainData and, when there are rows, puts the pager
 * HTML in pageInfo and the page count in PageCnt. RaiseCallbackEvent splits the callback argument
 * for Act, and GetCallbackResult returns result.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.BizComponents.Member.Core.DataAccess;
using System.Data;
using PRINENOR.Utils;

namespace PRINENOR.BizComponents.Member.ClassLibrary
{
    /// <summary>
    /// 基页面类：带分页条的列表的页面专用
    /// <br/>特点：点击“分页条的按钮”时，不整体回发页面，仅更新“数据列表区域”
    /// </summary>
    public class BasePage_EditList_Pager_NoFresh : BasePage, ICallbackEventHandler
    {
        #region 子类通常会用到的静态工具（这些变量会被反射注入到子类中）
        /// <summary>
        /// “提示文本”用的变量，会被反射注入到前端页面中
        /// </summary>
        public string keywords_ToolTip = "在此输入关键词";
        public string dayAccountID_ToolTip = "结账ID";
        #endregion

        #region 键"IfSearch"对应的属性
        public bool IfSearch
        {
            // Unlike the non-paged base, OnInit here assigns no default. A subclass must set
            // IfSearch before ShowNoRecordInfo reads it, or the unboxing throws.
            get { return (bool)ViewState["IfSearch"]; }
            set { ViewState["IfSearch"] = value; }
        }
        #endregion

        #region 键"SqlCondition"对应的属性：对应“数据查询SQL语句”中的“Where条件”
        /// <summary>
        /// 列表数据的查询条件
        /// </summary>
        public string SqlCondition
        {
            // Nothing in this class writes SqlCondition, so ToString throws unless a subclass
            // assigns it first.
            get { return ViewState["SqlCondition"].ToString(); }
            set { ViewState["SqlCondition"] = value; }
        }
        #endregion

        #region 键"OrderBy"对应的属性
        public string OrderBy
        {
            get { return ViewState["OrderBy"].ToString(); }
            set { ViewState["OrderBy"] = value; }
        }
        #endregion

        #region  用于“列表数据区域中某个需要保持时不时刷新的控件”
        /// <summary>
        /// 检索到的记录数（记录数只要不改变就不会刷新）
        /// </summary>
        public int RdCnt
        {
            // BindData here never sets RdCnt. A subclass must store the total record count before
            // BindPager passes it, with PageSize, to the pager builder.
            get { return (int)ViewState["RdCnt"]; }
            set { ViewState["RdCnt"] = value; }
        }
        /// <summary>
        /// 页码导航
        /// </summary>
        public string pageInfo;

        /// <summary>
        /// 当前页（当前页不改变就不会刷新）
        /// </summary>
        public int currPage;
        #endregion

        /// <summary>
        /// 每页的数据量（一般会固定，需要固定时这样赋值~: PageSize = 10;）
        /// </summary>
        private int _PageSize = 50;
        /// <summary>
        /// 50 unless a subclass assigns it or OnInit takes a value from the pagesize query string.
        /// </summary>
        protected virtual int PageSize
        {
            get { return _PageSize; }
            set { _PageSize = value; }
        }

        /// <summary>
        /// 总页数
        /// </summary>
        public int PageCnt;

        /// <summary>
        /// 一页上下条数（可能是总记录数，也可能是某状态的记录数，一般是绑定数据的第一个数字）
        /// </summary>
        public int chkNum;

        public string act;

        /// <summary>
        /// 执行操作后，传回的结果
        /// </summary>
        public string result;

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            #region 初始化ajax的ICallBack

            string wCallBackContext = Page.ClientScript.GetCallbackEventReference(this, "arg_clientSendToServer", "receiveServerResult", null, true);
            string wCallBackJS = "function doCallBack(arg_clientSendToServer){" + wCallBackContext + ";};";
            Page.ClientScript.RegisterStartupScript(GetType(), "", wCallBackJS, true);

            #endregion

            #region 判断是否有导出特权，若没有导出特权，则将导出按钮的点击事件修改


            // -1 is treated as "not supplied". Any other value, including 0 or a negative number,
            // replaces the page size.
            int pageSizeParam = context.GetIntFromQueryString("pagesize");
            if (pageSizeParam != -1)
            {
                this.PageSize = pageSizeParam;
            }

            // Without export rights, the export button's client click goes to noPrivilegeAlert,
            // whose return value decides whether the postback goes ahead.
            if (!Dalrora.UPMS.API.Privilege.HasDataExportPrivs(this.UserID))
            {
                LinkButton lbnExportToExcel = this.FindControl("lbnExportToExcel") as LinkButton;
                if (lbnExportToExcel != null)
                {
                    lbnExportToExcel.OnClientClick = "return noPrivilegeAlert()";
                }
            }

            #endregion
        }

        /// <summary>
        /// 保存当前页码
        /// </summary>
        /// <param name="hfCurrPage"></param>
        protected virtual void SaveCurrentPageIndex(HiddenField hfCurrPage)
        {
            // A missing page value (read as -1) becomes page 1. For example, ?page=3 stores "3" in
            // the hidden field.
            int currPage = context.GetIntFromQueryString("page");
            if (currPage == -1)
            {
                currPage = 1;
            }
            hfCurrPage.Value = currPage.ToString();
        }

        /// <summary>
        /// 绑定数据列表
        /// </summary>
        /// <param name="currPage">如果他=-1，说明绑定数据不成功</param>
        protected virtual void BindDataAndPager(int currPage, DataTable dtbMain)
        {
            // BindData sets currPage again, so the field matches the argument even if an override
            // of BindData skips that.
            this.currPage = currPage;
            BindData(currPage, dtbMain);
            // The pager is built only when rows came back. With zero rows, pageInfo and PageCnt
            // keep their earlier values (null and 0 on a new page object).
            if (dtbMain != null && dtbMain.Rows.Count > 0)
            {
                BindPager(currPage);
            }
        }
        /// <summary>
        /// 绑定数据列表
        /// </summary>
        /// <param name="currPage">如果他=-1，说明绑定数据不成功</param>
        protected virtual void BindDataAndPager(int currPage, DataTable dtbMain, PRINENOR.Controls.Pager.Stlye pagerStyle)
        {
            // Same flow as the overload above, but the pager builder is created with the given
            // style.
            this.currPage = currPage;
            BindData(currPage, dtbMain);
            if (dtbMain != null && dtbMain.Rows.Count > 0)
            {
                BindPager(currPage, pagerStyle);
            }
        }

        /// <summary>
        /// 子类都要重写此方法：给Repeater(id=myRepeater)绑定数据
        /// </summary>
        /// <param name="currPage">如果他=-1，说明绑定数据不成功</param>
        protected virtual void BindData(int currPage, DataTable dtbMain)
        {
            this.currPage = currPage;

            // chkNum counts only the rows in dtbMain. If dtbMain holds the last page of 120
            // records at 50 per page, chkNum is 20.
            int wCnt = dtbMain.Rows.Count;
            chkNum = wCnt;

            //把当前页的数据，打印出来
            RpMainData.DataSource = dtbMain;
            // Throws unless a subclass overrides RpMainData.
            RpMainData.DataBind();
        }

        /// <summary>
        /// 绑定分页导航条
        /// </summary>
        protected virtual void BindPager(int currPage)
        {
            int pageCnt = 0;
            // The builder gets the current page, the total RdCnt, PageSize and the unit and entity
            // words. It returns the navigation HTML and reports the page count through pageCnt.
            pageInfo = new PRINENOR.Controls.Pager.AjaxCreator()
                .ShowPageNavigation(currPage, this.RdCnt, this.PageSize, 5, string.Empty, this.DataUnitName, this.DataEntityName, out pageCnt);
            // PageCnt keeps the builder's page count in a public field once binding is done.
            this.PageCnt = pageCnt;
        }

        /// <summary>
        /// 绑定分页导航条
        /// </summary>
        protected virtual void BindPager(int currPage, PRINENOR.Controls.Pager.Stlye pagerStyle)
        {
            int pageCnt = 0;
            pageInfo = new PRINENOR.Controls.Pager.AjaxCreator(pagerStyle)
                .ShowPageNavigation(currPage, this.RdCnt, this.PageSize, 5, string.Empty, this.DataUnitName, this.DataEntityName, out pageCnt);
            this.PageCnt = pageCnt;
        }

        #region ICallbackEventHandler 成员

        /// <summary>
        /// 代表一次回调执行后的返回值
        /// </summary>
        /// <returns></returns>
        public virtual string GetCallbackResult()
        {
            // Returns result as Act or an override left it, or null when nothing assigned it.
            return result;
        }

        /// <summary>
        /// 服务器端生命周期始于回调方法
        /// </summary>
        /// <param name="eventArgument"></param>
        public virtual void RaiseCallbackEvent(string eventArgument)
        {
            // Expects actName|customArg|pageIndex, e.g. "PageTo|$|2". An argument with no '|', or
            // one that starts with '|', is rejected.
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

        /// <summary>
        /// 动作执行
        /// <remarks>一定要有“PageTo”的Act方法</remarks>
        /// </summary>
        /// <param name="actName">动作名</param>
        /// <param name="customArg">所要操作的RID(多个RID用“,”相连)$所要操作的Level_Code</param>
        protected virtual void Act(string actName, string customArg, string pageIndex)
        {
            // The base does no paging work for PageTo and returns before customArg is parsed.
            if (actName == "PageTo")
            {
                return;
            }

            // customArg must contain '$', or this index throws. For example, "12,15$01" gives the
            // RID list "12,15" and the level "01".
            string _level = customArg.Split(new char[] { '$' })[1];
            string _ridStr = customArg.Split(new char[] { '$' })[0];

            if (_ridStr.Length == 0)
            {
                // An empty RID list gets a reply prefixed with ERROR|, and the response ends.
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }
            string[] _aryRid = _ridStr.Split(new char[] { ',' });
            string _level_Code = string.Empty;

            if (actName == "Del")
            {
            }
            else if (actName == "Enable")
            {
            }
        }

        /// <summary>
        /// 当查询没有得到记录时，显示相应的提示信息
        /// </summary>
        /// <returns></returns>
        public virtual string ShowNoRecordInfo()
        {
            // A zero RdCnt gives a no-records message chosen by IfSearch; any other count gives an
            // empty string.
            if (this.RdCnt == 0)
            {
                if (this.IfSearch == false)
                {
                    //没进行查询
                    return "<div class='noRecord'>暂无记录.</div>";
                }
                else
                {
                    //进行了查询
                    return "<div class='noRecord'>没有找到符合查询条件的记录.</div>";
                }
            }
            else
            {
                return "";
            }
        }
        #endregion

        /// <summary>
        /// 显示打印图标
        /// </summary>
        /// <param name="billType">票据类型</param>
        /// <param name="bizNo">票据单号</param>
        /// <returns></returns>
        protected string ShowPrintBillIcon(string billType, string bizNo)
        {
            // Both values go into single-quoted JavaScript arguments as given. For example, ("A",
            // "1001") renders printBill('A','1001') behind the print icon.
            return "<a href=\"#\" onclick=\"javascript:printBill('" + billType + "','" + bizNo + "');\">"
                  + "<img src=\"/admin/icons/print.png\" alt=\"打票\"/></a>";
        }

        protected virtual void ResponseOk()
        {
            Response.Write("ok");
            // Ending the response keeps the rest of the page from being written after "ok".
            Response.End();
        }

        protected virtual void ResponseError(string errorInfo)
        {
            // Writes errorInfo unchanged as the whole reply, then ends the response.
            Response.Write(errorInfo);
            Response.End();
        }

        /// <summary>
        /// 子类需要重写这个属性
        /// </summary>
        protected virtual Repeater RpMainData
        {
            get
            {
                // Null by default, so BindData fails until a subclass returns its Repeater.
                return null;
            }
        }

        /// <summary>
        /// “条”,通常用这个就够了
        /// <br />子类一般不重写这个方法
        /// </summary>
        protected virtual string DataUnitName
        {
            // Passed to the pager builder as the unit word for counts. DataEntityName below is
            // passed the same way as the entity word.
            get { return "条"; }
        }

        /// <summary>
        /// “记录”,通常用这个就够了
        /// <br />子类一般不重写这个方法
        /// </summary>
        protected virtual string DataEntityName
        {
            get { return "记录"; }
        }
    }
}
