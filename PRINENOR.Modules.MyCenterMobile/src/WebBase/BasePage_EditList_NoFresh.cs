/*
 * Provides a base class for list pages. It keeps their list state (record count, filter text,
 * search flag and sort order) in ViewState and wires an ASP.NET client callback. OnInit seeds the
 * defaults and registers a client function doCallBack that sends its argument to
 * RaiseCallbackEvent. RaiseCallbackEvent splits "action|customArg|pageIndex" and hands the parts
 * to Act. The reply to the client function receiveServerResult is whatever GetCallbackResult
 * returns from the result field. Derived pages supply their Repeater through RpMainData, which
 * BindData fills and counts.
 */
using System;
using PRINENOR.FX.WebBase;
using System.Data;
using PRINENOR.BizComponents.CommonEntities.Enums;

namespace PRINENOR.Modules.MyCenterMobile.WebBase
{
    public class BasePage_EditList_NoFresh : BasePage_Admin, System.Web.UI.ICallbackEventHandler
    {
        /// <summary>
        /// The value is unboxed from ViewState, so reading it before a value is stored fails on the
        /// cast.
        /// </summary>
        public int RdCnt
        {
            get
            {
                return (int)this.ViewState["RdCnt"];
            }
            set
            {
                this.ViewState["RdCnt"] = value;
            }
        }

        /// <summary>
        /// The default "1&gt;0" holds for every row, so an unchanged condition selects everything.
        /// Derived pages append " AND ..." pieces to it.
        /// </summary>
        public string SqlCondition
        {
            get
            {
                return this.ViewState["SqlCondition"].ToString();
            }
            set
            {
                this.ViewState["SqlCondition"] = value;
            }
        }

        /// <summary>
        /// Selects which of the two no-record messages ShowNoRecordInfo returns.
        /// </summary>
        public bool IfSearch
        {
            get
            {
                return (bool)this.ViewState["IfSearch"];
            }
            set
            {
                this.ViewState["IfSearch"] = value;
            }
        }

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

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // Seeds every ViewState entry so the getters above have a value to cast. Derived pages
            // overwrite these defaults on their first load.
            IfSearch = true;
            SqlCondition = "1>0";
            RdCnt = 0;
            OrderBy = "";

            // Builds the client-side call that posts arg_clientSendToServer to this page and
            // passes the reply to receiveServerResult. The final true makes the call asynchronous.
            String cbReference = Page.ClientScript.GetCallbackEventReference(this, "arg_clientSendToServer", "receiveServerResult", null, true);
            String callbackScript = "function doCallBack(arg_clientSendToServer){" + cbReference + ";};";
            // Registered under an empty key. A second registration with the same type and key
            // would be ignored.
            Page.ClientScript.RegisterStartupScript(this.GetType(), "", callbackScript, true);
        }

        #region 覆盖及虚方法

        /// <summary>
        /// Holds the row count of the last table passed to BindData.
        /// </summary>
        public int chkNum = 0;

        /// <summary>
        /// 绑定数据和分页显示
        /// </summary>
        /// <param name="dtbMain">主数据集</param>
        protected virtual void BindData(DataTable dtbMain)
        {
            // The row count of the bound table becomes both chkNum and RdCnt, so ShowNoRecordInfo
            // reflects exactly what was just bound. RpMainData must be overridden to return a real
            // Repeater.
            int rdCnt = dtbMain.Rows.Count;

            chkNum = rdCnt;
            this.RdCnt = rdCnt;

            this.RpMainData.DataSource = dtbMain;
            this.RpMainData.DataBind();
        }
        public string keywords_ToolTip = "在此输入关键词";

        #endregion

        /// <summary>
        /// 动态客户端执行时的服务端返回值
        /// </summary>
        public string result = null;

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
            // Requires a '|' after the first character, otherwise an exception is thrown. For
            // example, "Delete|12$x|3" gives actName "Delete", customArg "12$x" and pageIndex "3".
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

        public string act;

        /// <summary>
        /// 出来回调操作
        /// </summary>
        /// <param name="actName">操作名称</param>
        /// <param name="customArg"></param>
        /// <param name="pageIndex">当前pageIndex</param>
        protected virtual void Act(string actName, string customArg, string pageIndex)
        {
            // "PageTo" needs no work in this base implementation.
            if (actName == "PageTo")
            {
                return;
            }

            //ids
            string ids = customArg.Split('$')[0];

            // ids is the text before the first '$' in customArg, so "12,15$extra" gives "12,15".
            // An empty ids writes an ERROR reply and ends the response.
            if (ids.Length == 0)
            {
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
            // A zero count returns the search wording when IfSearch is set and the plain wording
            // otherwise. Any other count returns an empty string.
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
        /// Virtual so derived list pages can change the reply. It writes "ok" and ends the
        /// response.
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
        /// The base returns null. Pages that bind data override it to return their Repeater.
        /// </summary>
        protected virtual System.Web.UI.WebControls.Repeater RpMainData
        {
            get
            {
                return null;
            }
        }
    }
}
