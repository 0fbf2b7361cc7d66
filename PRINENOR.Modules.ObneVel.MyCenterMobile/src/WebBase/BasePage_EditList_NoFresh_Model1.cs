/*
 * Gives list pages query state kept in ViewState, a hook for loading and binding rows, and helpers
 * that render bill styling, cancel and print links, and plain-text replies for asynchronous calls.
 * Subclasses supply the repeater through RpMainData and the real loading through LoadMainData.
 * PageTo runs that load with the current SqlCondition, BindData binds a table and records its row
 * count, and ShowNoRecordInfo uses that count to pick a message.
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
    /// 项目查询后台页面基类.使用此页面基类实现页面权限控制.没有fresh和pager效果
    /// </summary>
    public class BasePage_EditList_NoFresh_Model1 : BasePage_Admin
    {
        #region "属性、变量"

        /// <summary>
        /// 变量:当前列表页面数据记录数
        /// </summary>
        public int chkNum;

        /// <summary>
        /// 变量:分页信息和当前页码
        /// </summary>
        public string pageInfo;
        public int currPage;

        /// <summary>
        /// 变量:查询到的全部的记录数
        /// </summary>
        public int RdCnt
        {
            // The cast throws if the key is missing, so OnInit writes a value before anything
            // reads it.
            get { return (int)ViewState["RdCnt"]; }
            set { ViewState["RdCnt"] = value; }
        }

        /// <summary>
        /// 变量:查询 条件
        /// </summary>
        public string SqlCondition
        {
            get { return ViewState["SqlCondition"].ToString(); }
            set { ViewState["SqlCondition"] = value; }
        }

        /// <summary>
        /// 变量:标识是否进入查询状态
        /// </summary>
        public bool IfSearch
        {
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
        #endregion

        #region 受保护的方法
        /// <summary>
        /// 重载虚方法
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            // Defaults for every ViewState-backed property: searching on, the always-true
            // condition 1>0 so all rows match, no rows and no ordering. On a postback, the
            // ViewState loaded after Init replaces these values, and they are written before
            // base.OnInit runs its session check.
            IfSearch = true;
            SqlCondition = "1>0";
            RdCnt = 0;
            OrderBy = "";
            base.OnInit(e);
        }

        /// <summary>
        /// 跳转方法：执行某一页的数据显示
        /// </summary>
        /// <returns></returns>
        public virtual string PageTo()
        {
            string tmpMsg = null;

            // Returns the load's error message, or null when it succeeded.
            LoadMainData(SqlCondition, out tmpMsg);

            return tmpMsg;
        }

        /// <summary>
        /// 加载列表数据
        /// </summary>
        /// <returns></returns>
        protected virtual bool LoadMainData(string sqlCondition, out string result)
        {
            // The base version loads nothing and reports success; subclasses override it to fetch
            // and bind their rows.
            result = null;
            try
            {
                return true;
            }
            catch (Exception ex)
            {
                result = ex.Message;
                return false;
            }
        }

        protected virtual void BindData(DataTable dtbMain)
        {
            // Both chkNum and RdCnt become the row count of this table, not a total across pages.
            // RpMainData must be overridden, or the base's null makes the data-source assignment
            // throw.
            int rdCnt = dtbMain.Rows.Count;
            chkNum = rdCnt; //  数据源的数据个数
            RdCnt = rdCnt;    // 当前页显示数据的个数，主要用于来决定无记录的提示

            //设置数据源并绑定
            RpMainData.DataSource = dtbMain;
            RpMainData.DataBind();
        }


        /// <summary>
        /// 用于显示查询没找到记录的信息 
        /// </summary>
        /// <returns></returns>
        public virtual string ShowNoRecordInfo()
        {
            // With no rows, IfSearch picks between the no-match text and the plain empty text; any
            // rows give an empty string.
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
            // The CXBill type is checked first, so a CX bill that is also canceled still gets
            // cx_bill.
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
            // CX bills and canceled bills get no cancel link.
            if (billType == ((int)BillType.CXBill).ToString("d") || billStatus == ((int)BillStatus.Canceled).ToString("d"))
            {
                return "";
            }
            else
            {
                // Values are JavaScript-string encoded and then HTML-attribute encoded, because
                // they sit in a JS string inside an onclick attribute; the browser undoes the
                // attribute encoding first.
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
            // Response.End stops the page after the reply, so callers receive just ok or the error
            // text.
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
            // Null here; BindData needs a subclass override.
            get { return null; }
        }

        #endregion
    }
}
