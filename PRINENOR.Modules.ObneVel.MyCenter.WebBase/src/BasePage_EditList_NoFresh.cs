/*
 * Base for list pages that act on rows through ASP.NET client callbacks rather than full
 * postbacks. `OnInit` seeds list state in ViewState and registers a client `doCallBack` function.
 * That function sends its argument to `RaiseCallbackEvent` and passes `GetCallbackResult`'s string
 * to the client's `receiveServerResult`. `RaiseCallbackEvent` splits the argument and hands it to
 * the overridable `Act`. `BindData` binds a table to `RpMainData` and stores the row count that
 * `ShowNoRecordInfo` reads.
 */
using System;
using System.Data;
using System.Web.UI.WebControls;
namespace PRINENOR.Modules.ObneVel.MyCenter.WebBase
{
    public class BasePage_EditList_NoFresh : BasePage, System.Web.UI.ICallbackEventHandler
    {
        public int RdCnt
        {
            // These getters cast ViewState directly, so reading one before it has been assigned
            // throws.
            get { return (int)ViewState["RdCnt"]; }
            set { ViewState["RdCnt"] = value; }
        }
        public string SqlCondition
        {
            get { return ViewState["SqlCondition"].ToString(); }
            set { ViewState["SqlCondition"] = value; }
        }

        public bool IfSearch
        {
            get { return (bool)ViewState["IfSearch"]; }
            set { ViewState["IfSearch"] = value; }
        }
        public string OrderBy
        {
            get { return ViewState["OrderBy"].ToString(); }
            set { ViewState["OrderBy"] = value; }
        }
        public string keywords_ToolTip = "在此输入关键词";
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // `IfSearch` starts true, so an empty list shows the "no matching records" text until
            // a page sets it false.
            IfSearch = true;
            SqlCondition = "1>0";
            RdCnt = 0;
            this.OrderBy = "";
            String cbReference = Page.ClientScript.GetCallbackEventReference(
                         this, "arg_clientSendToServer", "receiveServerResult", null, true);
            String callbackScript = "function doCallBack(arg_clientSendToServer){" +
                                    cbReference +
                                    ";};";
            // With an empty key, only the first script registered under this page type and key is
            // emitted.
            Page.ClientScript.RegisterStartupScript(this.GetType(), "", callbackScript, true);//添加到客户端  
        }
        /// <summary>
        /// 绑定列表
        /// </summary>
        /// <param name="dtbMain"></param>
        protected virtual void BindData(DataTable dtbMain)
        {
            int recordCount = dtbMain.Rows.Count;
            // `chkNum` holds the count for the current request, while `RdCnt` persists across
            // requests in ViewState.
            chkNum = recordCount;
            RdCnt = recordCount;
            //绑定数据
            RpMainData.DataSource = dtbMain;
            RpMainData.DataBind();

        }
        //处理回发
        public int chkNum;
        public string act;

        public string result;
        public virtual string GetCallbackResult()
        {
            // Returns whatever `result` was set to during the callback, or null when nothing set
            // it.
            return result;
        }
        public virtual void RaiseCallbackEvent(string eventArgument)
        {
            //1.解析参数，并调用act()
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
        protected virtual void Act(string actName, string customArg, string pageIndex)
        {
            // "PageTo" returns before `customArg` is parsed, so paging calls need no '$' in it.
            if (actName == "PageTo")
            {
                return;
            }
            // `customArg` must contain '$'. For example, "5,7$B01" gives ids "5,7" and
            // `bizNoSeries` "B01"; with no '$' the `[1]` index throws.
            string bizNoSeries = customArg.Split(new char[] { '$' })[1];
            string ids = customArg.Split(new char[] { '$' })[0];  //组合的机构代码Institution1,Institution2,Institution3
            if (ids.Length == 0)
            {
                // An empty id list answers "ERROR|…" and ends the response.
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }
            ids.Split(new char[] { ',' });
            string resultDesc = string.Empty;
            if (actName == "Del")
            {
                return;
            }
            else if (actName == "Enable")
            {
                return;
            }
            else
            {
                return;
            }
        }
        public virtual string ShowNoRecordInfo()
        {
            // Uses `RdCnt` rather than `chkNum` because only `RdCnt` survives into the later
            // render.
            if (RdCnt == 0)
            {
                if (!IfSearch)
                {
                    return "<div class='noRecord'>" + "暂无记录." + "</div>";
                }
                else
                {
                    return "<div class='noRecord'>" + "没有找到符合查询条件的记录." + "</div>";
                }
            }
            return "";
        }
        #region 响应处理
        /// <summary>
        /// 响应为Ok
        /// </summary>
        protected virtual void ResponseOk()
        {
            Response.Write("ok");
            Response.End();
        }
        /// <summary>
        /// 响应为异常
        /// </summary>
        /// <param name="errorInfo"></param>
        protected virtual void ResponseError(string errorInfo)
        {
            Response.Write(errorInfo);
            Response.End();
        }
        #endregion
        protected virtual Repeater RpMainData
        {
            // Returns null here; derived pages override it with their repeater.
            get { return null; }
        }
    }
}
