/*
 * Base class for list pages that talk to the browser through ASP.NET client callbacks instead of
 * full postbacks. OnInit puts the default search state into ViewState and emits a doCallBack
 * function. That function sends a "action|args|page" string to RaiseCallbackEvent, which splits it
 * and passes the parts to Act. The client function receiveServerResult gets whatever
 * GetCallbackResult returns from the result field. Subclasses supply the repeater through
 * RpMainData and bind rows with BindData, which also records the row count used by
 * ShowNoRecordInfo.
 */
using System;
using System.Web.UI.WebControls;

namespace PRINENOR.Modules.ObneVel.WebBase
{
    public class BasePage_EditList_NoFresh : BasePage, System.Web.UI.ICallbackEventHandler
    {
        #region Public Property
        /// <summary>
        /// These state values are kept in ViewState so they survive callbacks. Reading RdCnt or
        /// IfSearch before they are set fails when the null entry is unboxed, and reading the
        /// string properties fails when ToString is called on null. OnInit assigns all four for
        /// that reason.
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

        public int chkNum;
        public string keywords_ToolTip = "在此输入关键词";
        public string act;
        public string result;

        /// <summary>
        /// 加载初始化
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            IfSearch = true;
            // "1>0" is a condition that is always true, so further clauses can be appended to it.
            SqlCondition = "1>0";
            RdCnt = 0;

            OrderBy = "";

            // The final true makes the callback asynchronous. The client-side variable
            // arg_clientSendToServer becomes eventArgument on the server.
            string callbackReference = Page.ClientScript.GetCallbackEventReference(this, "arg_clientSendToServer", "receiveServerResult", null,true);
            string callScript = "function doCallBack(arg_clientSendToServer){" + callbackReference + ";};";
            // An empty key is used, so only one doCallBack registration per page type takes
            // effect.
            Page.ClientScript.RegisterStartupScript(this.GetType(), "", callScript, true);
        }

        #region Protected Function
        protected virtual void BindData(System.Data.DataTable dtbMain)
        {
            // The row count goes into both chkNum and RdCnt, so an empty table makes
            // ShowNoRecordInfo return a message.
            int RC = dtbMain.Rows.Count;
            chkNum = RC;
            RdCnt = RC;
            RpMainData.DataSource = dtbMain;
            RpMainData.DataBind();
        }
        #endregion

        #region Call Back Method
        public virtual string GetCallbackResult()
        {
            return result;
        }
        public virtual void RaiseCallbackEvent(string eventArgument)
        {
            // The separator must appear after at least one character. An argument with fewer than
            // two '|' separators throws IndexOutOfRangeException when index 2 is read.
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
        /// customArg has the form "ids$id", so "3,5$7" gives ids "3,5" and id "7". "PageTo" returns
        /// before any parsing. In this base class, "Del" and "Enable" return without acting, so
        /// subclasses override Act to do the real work.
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
            // IfSearch picks between "no records" and "nothing matched the search". OnInit sets it
            // to true, so the second message is the default.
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
        /// This returns null here, and BindData dereferences it, so any subclass that binds data
        /// must override this property.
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
