/*
 * Base for mobile list pages that use ASP.NET client callbacks instead of postbacks. OnInit sets
 * defaults for the view-state-backed query properties and registers a doCallBack script whose
 * result goes to the client function receiveServerResult. Each callback arrives in
 * RaiseCallbackEvent as "act|customArg|pageIndex" and is passed to the overridable Act, which
 * leaves its reply in result; GetCallbackResult then returns it. Derived pages must override
 * RpMainData, because BindData binds through it. ShowNoRecordInfo picks its message from RdCnt and
 * IfSearch.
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
using PRINENOR.Modules.ObneVel.Core.Model;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Controls.Pager;

namespace PRINENOR.Modules.ObneVel.MyCenterMobile.WebBase
{
    /// <summary>
    /// 项目查询后台页面基类.使用此页面基类实现页面权限控制.没有fresh和pager效果
    /// </summary>
    public class BasePage_EditList_NoFresh : BasePage_Admin, ICallbackEventHandler
    {
        #region 常量，变量
        /// <summary>
        /// 常量:查询控件ToolTip
        /// </summary>
        public string keywords_ToolTip = "在此输入关键词";
        #endregion

        #region "属性、变量"

        /// <summary>
        /// 变量:当前列表页面数据记录数
        /// </summary>
        public int chkNum;

        /// <summary>
        /// 变量:查询到的全部的记录数
        /// </summary>
        public int RdCnt
        {
            // The cast needs a stored value; OnInit stores 0, so reading before OnInit throws.
            get { return (int)ViewState["RdCnt"]; }
            set { ViewState["RdCnt"] = value; }
        }

        /// <summary>
        /// 变量:查询 条件
        /// </summary>
        public string SqlCondition
        {
            // ToString on the view state entry throws if nothing was stored; OnInit stores "1>0".
            get { return ViewState["SqlCondition"].ToString(); }
            set { ViewState["SqlCondition"] = value; }
        }

        /// <summary>
        /// 变量:标识是否进入查询状态
        /// </summary>
        public bool IfSearch
        {
            // The unboxing cast needs a stored bool, which OnInit provides.
            get { return (bool)ViewState["IfSearch"]; }
            set { ViewState["IfSearch"] = value; }
        }

        /// <summary>
        /// 变量:查询 排序
        /// </summary>
        public string OrderBy
        {
            // Starts as an empty string, set in OnInit.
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
        #endregion

        #region 受保护的方法
        /// <summary>
        /// 重载虚方法
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            // These defaults are set during Init, before saved view state is loaded, so they hold
            // on a first request and give way to the saved values on a postback.
            base.OnInit(e);
            IfSearch = true;
            // "1>0" is a condition that is always true, so pages can append " AND ..." clauses to
            // it.
            SqlCondition = "1>0";
            RdCnt = 0;
            OrderBy = "";

            //用Callback无刷新机制
            String sendCb = ClientScript.GetCallbackEventReference(this, "arg_clientSendToServer", "receiveServerResult", null, true);
            String scText = "function doCallBack(arg_clientSendToServer){" + sendCb + ";};";
            // The empty key means a second registration of this script by the same type is
            // ignored.
            Page.ClientScript.RegisterStartupScript(GetType(), "", scText, true);
        }

        protected virtual void BindData(DataTable dtbMain)
        {
            // RdCnt becomes the row count of the table passed in, which may be one page, not the
            // total; it decides whether the no-record message shows.
            int rdCnt = dtbMain.Rows.Count;
            chkNum = rdCnt; //  数据源的数据个数
            RdCnt = rdCnt;    // 当前页显示数据的个数，主要用于来决定无记录的提示

            //设置数据源并绑定
            RpMainData.DataSource = dtbMain;
            // Binding goes through RpMainData, so a page that keeps the base null getter fails
            // here.
            RpMainData.DataBind();
        }


        #region 实现DotNet的实现ICallbackEventHandler接口
        /// <summary>
        /// DotNet回调机制（2个）
        /// </summary>
        /// <returns></returns>
        public virtual string GetCallbackResult()
        {
            // Returns whatever Act left in result during this callback.
            return result;
        }

        /// <summary>
        /// DotNet回调机制处理接口：ICallbackEventHandler
        /// </summary>
        /// <param name="eventArgument">act参数</param>
        public virtual void RaiseCallbackEvent(String eventArgument)
        {
            // Requires a '|' after the first character and at least three fields, else index [2]
            // throws; e.g. "PageTo||3" gives act "PageTo", an empty customArg and page "3".
            if (eventArgument.IndexOf("|") > 0)
            {
                string actName = eventArgument.Split('|')[0];
                string customArg = eventArgument.Split('|')[1];
                string pageIndex = eventArgument.Split('|')[2];

                Act(actName, customArg, pageIndex);
                return;
            }
            // An argument with no '|', or one that starts with it, is rejected with an exception.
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
            // In the base class, "PageTo" does nothing, leaving paging to derived pages.
            if (actName == "PageTo") return;

            // Same ids$args layout as in the derived pages; a customArg without '$' throws.
            string controlArgs = customArg.Split('$')[1];
            string idsArg = customArg.Split('$')[0];

            // An empty id list writes an ERROR| text and ends the response.
            if (idsArg.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }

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
            // Only shown when RdCnt is 0; IfSearch chooses between "no records match the query"
            // and "no records yet".
            if (RdCnt == 0)
            {
                return IfSearch ? "<div class='noRecord'>没有找到符合查询条件的记录.</div>" : "<div class='noRecord'>暂无记录.</div>";
            }
            return "";
        }


        /// <summary>
        /// 异步操作响应
        /// </summary>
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
        /// 数据列表控件（具体页面的具体控件）
        /// </summary>
        protected virtual Repeater RpMainData
        {
            // Derived pages return their own repeater here.
            get { return null; }
        }

        #endregion
        #endregion
    }
}
