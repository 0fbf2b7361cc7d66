/*
 * Base class for list pages that refresh only their data area through ASP.NET client callbacks,
 * not full postbacks. OnInit writes default search state into ViewState and registers a client
 * function doCallBack. doCallBack posts an argument string to RaiseCallbackEvent, which splits it
 * and hands the parts to Act. Whatever a subclass leaves in result is returned by
 * GetCallbackResult to the browser function receiveServerResult. BindData records the bound row
 * count in RdCnt, and ShowNoRecordInfo reads it with IfSearch to pick an empty-list message.
 * Subclasses must override RpMainData to supply the Repeater being bound.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.BizComponents.Member.Core.DataAccess;
using System.Data;
using PRINENOR.BizComponents.Member.Entities;
using PRINENOR.Utils;

namespace PRINENOR.BizComponents.Member.ClassLibrary
{
    /// <summary>
    /// 基页面类：普通列表页面专用（不带分页条的列表）
    /// <br/>特点：点击“某些按钮”时，不整体回发页面，仅更新“数据列表区域”
    /// </summary>
    public class BasePage_EditList_NoFresh : BasePage, ICallbackEventHandler
    {
        #region 子类通常会用到的静态工具（这些变量会被反射注入到子类中）
        /// <summary>
        /// “提示文本”用的变量，会被反射注入到前端页面中
        /// </summary>
        public string keywords_ToolTip = "在此输入关键词";
        #endregion

        #region 键"IfSearch"对应的属性
        /// <summary>
        /// Backed by ViewState. The getter unboxes directly, so reading it before a value is
        /// assigned throws.
        /// </summary>
        public bool IfSearch
        {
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
            // ToString on the ViewState entry throws if the key was never set.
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
            // The getter casts the ViewState entry directly, so it relies on OnInit having written
            // 0 first.
            get { return (int)ViewState["RdCnt"]; }
            set { ViewState["RdCnt"] = value; }
        }
        #endregion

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

            #region NoFresh特有代码

            // These defaults are written before any subclass Page_Load runs. The starting
            // condition "1>0" is always true, so the list starts unfiltered.
            IfSearch = true;
            SqlCondition = "1>0";
            RdCnt = 0;
            OrderBy = "";

            #endregion

            #region 初始化ajax的ICallBack

            // Builds the JavaScript call that sends arg_clientSendToServer to this page's
            // RaiseCallbackEvent. It passes the string from GetCallbackResult to
            // receiveServerResult, which the page markup must define. The final true makes the
            // call asynchronous.
            string wCallBackContext = Page.ClientScript.GetCallbackEventReference(this, "arg_clientSendToServer", "receiveServerResult", null, true);
            string wCallBackJS = "function doCallBack(arg_clientSendToServer){" + wCallBackContext + ";};";
            // Wraps the call in a global doCallBack function, emitted as a startup script with
            // script tags added.
            Page.ClientScript.RegisterStartupScript(GetType(), "", wCallBackJS, true);

            #endregion

            //判断是否有导出特权，若没有导出特权，则将导出按钮的点击事件修改
            if (!Dalrora.UPMS.API.Privilege.HasDataExportPrivs(this.UserID))
            {
                // Only a control with this ID found by the page's FindControl is changed. Pages
                // without an export button are left alone.
                LinkButton lbnExportToExcel = this.FindControl("lbnExportToExcel") as LinkButton;
                if (lbnExportToExcel != null)
                {
                    // The browser now runs noPrivilegeAlert first, and the button's postback
                    // continues only if that function returns true.
                    lbnExportToExcel.OnClientClick = "return noPrivilegeAlert()";
                }
            }
        }

        /// <summary>
        /// 绑定数据列表
        /// </summary>
        protected virtual void BindData(DataTable dtbMain)
        {
            int wCnt = dtbMain.Rows.Count;
            // Both counts come from the table just bound: 12 rows give chkNum = 12 and RdCnt = 12.
            // dtbMain must not be null.
            chkNum = wCnt;

            //把当前页的数据，打印出来
            this.RdCnt = wCnt;
            // RpMainData returns null unless a subclass overrides it, and in that case this line
            // throws.
            RpMainData.DataSource = dtbMain;
            RpMainData.DataBind();
        }

        #region ICallbackEventHandler 成员

        /// <summary>
        /// 代表一次回调执行后的返回值
        /// </summary>
        /// <returns></returns>
        public virtual string GetCallbackResult()
        {
            // Returns whatever Act or an override left in result, or null if nothing assigned it.
            return result;
        }

        /// <summary>
        /// 服务器端生命周期始于回调方法
        /// </summary>
        /// <param name="eventArgument"></param>
        public virtual void RaiseCallbackEvent(string eventArgument)
        {
            // The argument must have the form actName|customArg|pageIndex. For example,
            // "Del|12,15$01|3" gives "Del", "12,15$01" and "3". A string with no '|', or one that
            // starts with '|', is rejected below.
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
            // Paging needs no work in the base. Because it returns before customArg is parsed, a
            // PageTo argument may lack the '$' part.
            if (actName == "PageTo")
            {
                return;
            }

            // customArg must contain '$', or this index throws. The part before it is a
            // comma-separated RID list and the part after it is the level, e.g. "12,15$01" gives
            // RIDs 12 and 15 and level 01.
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
            // RdCnt holds the last bound row count. When it is zero, IfSearch chooses between the
            // "no records yet" and "nothing matches the search" messages; any rows give an empty
            // string.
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

        protected virtual void ResponseOk()
        {
            // Ending the response keeps any page output from following the "ok" reply.
            Response.Write("ok");
            Response.End();
        }

        protected virtual void ResponseError(string errorInfo)
        {
            Response.Write(errorInfo);
            Response.End();
        }

        /// <summary>
        /// 子类需要重写这个属性
        /// </summary>
        protected virtual Repeater RpMainData
        {
            // Returns null by default. Subclasses must return their list Repeater before BindData
            // is called.
            get
            {
                return null;
            }
        }
    }
}
