/*
 * Serves as a base page for list screens that keep their query state in ViewState and exchange
 * strings with client script through ASP.NET callbacks instead of full postbacks. OnInit seeds the
 * ViewState values and registers a client function, doCallBack, that sends its argument to
 * RaiseCallbackEvent. That method splits the argument on '|' and passes the action, custom
 * argument and page index to Act, and GetCallbackResult returns whatever is in result to the
 * client function receiveServerResult. BindData fills the repeater from a DataTable and records
 * the row count, which ShowNoRecordInfo reads to pick an empty-list message.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using PRINENOR.Controls.Pager;
using PRINENOR.Utils;
using PRINENOR.FX.WebBase;
using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.Modules.Membershop.Core.Business;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
namespace PRINENOR.Modules.MembershopMobile.WebBase
{
    /// <summary>
    /// 页面基类，列表添加编辑页面可继承此类。
    /// </summary>
    public class BasePage_EditList_NoFresh : BasePage_Admin, ICallbackEventHandler
    {
        /// <summary>
        /// Set to the bound row count in BindData.
        /// </summary>
        public int chkNum;
        public string keywords_ToolTip = "在此输入关键词";
        public string act;
        /// <summary>
        /// Text returned to the client by GetCallbackResult, so derived Act methods set it during
        /// the callback.
        /// </summary>
        public string result;
        /// <summary>
        /// 记录数量
        /// </summary>
        public int RdCnt
        {
            get
            {
                // Unboxed without a null check, so it can only be read after OnInit has stored a
                // value.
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
            set { ViewState["SqlCondition"] = value; }
        }

        public bool IfSearch
        {
            get
            {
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
            IfSearch = true;
            // "1>0" is always true, so the default condition filters nothing.
            SqlCondition = "1>0";
            RdCnt = 0;
            OrderBy = "";
            ///-----------------异步CallBack-----------------
            string cbReference = Page.ClientScript.GetCallbackEventReference(this, "arg_clientSendToServer", "receiveServerResult", null, true);
            string callbackScript = "function doCallBack(arg_clientSendToServer){" + cbReference + ";};";
            Page.ClientScript.RegisterStartupScript(GetType(), "", callbackScript, true);
        }
        /// <summary>
        /// 绑定记录
        /// </summary>
        protected virtual void BindData(DataTable dtbMain)
        {
            int rdcnt = dtbMain.Rows.Count;
            chkNum = rdcnt;
            this.RdCnt = rdcnt;
            RpMainData.DataSource = dtbMain;
            RpMainData.DataBind();
        }
        #region 回调函数，用于异步通知处理相关事务。
        /// <summary>
        /// 回调函数
        /// </summary>
        /// <returns></returns>
        public virtual string GetCallbackResult()
        {
            return result;
        }
        /// <summary>
        /// 回调函数
        /// </summary>
        public virtual void RaiseCallbackEvent(string eventArgument)
        {
            // The argument needs a '|' after at least one character: "Del|3,5$1|2" gives act
            // "Del", customArg "3,5$1" and pageIndex "2".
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
            // Paging returns before customArg is parsed, so it needs no '$' part.
            if (actName == "PageTo")
            {
                return;
            }
            #endregion
            // customArg has the form ids$value: "3,5$1" gives strArrId "3,5" and chkVal "1".
            string chkVal = customArg.Split('$')[1];
            string strArrId = customArg.Split('$')[0];
            string customValue = string.Empty; //响应自定义事件

            if (strArrId.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                // Response.End stops the request here, so no action runs without ids.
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
            if (this.RdCnt == 0)
            {
                // Chooses between two messages: IfSearch true means a search matched nothing, and
                // false means the list is simply empty.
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
        /// 响应“操作成功”
        /// </summary>
        protected virtual void ResponseOk()
        {
            Response.Write("ok");
            // Ending the response keeps the rest of the page from being written after the plain
            // "ok".
            Response.End();
        }

        /// <summary>
        /// 响应“错误”
        /// </summary>
        protected virtual void ResponseError(string errorInfo)
        {
            Response.Write(errorInfo);
            Response.End();
        }

        /// <summary>
        /// BindData binds to whatever this returns, so a page that calls BindData overrides it with
        /// its repeater.
        /// </summary>
        protected virtual Repeater RpMainData { get { return null; } }
    }
}
