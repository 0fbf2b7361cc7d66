/*
 * Base for admin list pages without paging. It keeps the filter, sort order, search flag and
 * record count in ViewState and supplies HTML helpers for bill rows. OnInit seeds every ViewState
 * property before base.OnInit, so the casting getters always find an entry. A subclass supplies
 * RpMainData and overrides LoadMainData; PageTo passes it SqlCondition and returns its error text,
 * and BindData binds the rows and sets the count that ShowNoRecordInfo reads.
 */
using System;
using System.Web;
using System.Data;
using System.Web.UI.WebControls;
using PRINENOR.Modules.Membershop.Core.Enums;

namespace PRINENOR.Modules.MembershopMobile.WebBase
{
    public class BasePage_EditList_NoFresh_Model1 : BasePage_Admin
    {
        public int chkNum;
        public string pageInfo;
        public int currPage;
        public string act;
        public string result;

        public int RdCnt
        {
            // The cast needs a stored int, which the OnInit seed provides.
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

        protected override void OnInit(EventArgs e)
        {
            // Defaults to true, so an empty result shows the no-match message unless a subclass
            // sets IfSearch to false.
            IfSearch = true;
            SqlCondition = "1>0";
            RdCnt = 0;
            OrderBy = "";
            base.OnInit(e);
        }

        public virtual string PageTo()
        {
            string resultStr = null;
            LoadMainData(SqlCondition, out resultStr);
            return resultStr;
        }

        protected virtual bool LoadMainData(string sqlCondition, out string result)
        {
            result = null;
            try
            {
                // The base does no loading and reports success, so PageTo returns null unless a
                // subclass overrides this method.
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
            int rowCount = dtbMain.Rows.Count;
            chkNum = rowCount;
            // With no paging, the record count is just the number of rows bound.
            RdCnt = rowCount;
            // RpMainData is null in this class, so BindData needs a subclass that overrides it.
            RpMainData.DataSource = dtbMain;
            RpMainData.DataBind();
        }

        public virtual string ShowNoRecordInfo()
        {
            if (RdCnt == 0)
            {
                if (!IfSearch)
                {
                    return "<div class='noRecord'>暂无记录.</div>";
                }
                return "<div class='noRecord'>没有找到符合查询条件的记录.</div>";
            }
            return "";
        }

        protected virtual string ShowBillStyle(string billStatus, string billType)
        {
            // Enum values are compared as their numeric strings (format "d"). A CX bill gets
            // cx_bill even when it is also canceled, because that check comes first.
            if (billType == PRINENOR.Modules.Membershop.Core.Enums.Transaction.BillType.CXBill.ToString("d"))
            {
                return "class=\"cx_bill\"";
            }
            if (billStatus == PRINENOR.Modules.Membershop.Core.Enums.Transaction.BillStatus.Canceled.ToString("d"))
            {
                return "class=\"bcx_bill\"";
            }
            return "";
        }

        protected string ShowCXIcon(string key, string bizNo, string billStatus, string billType)
        {
            if (billType == PRINENOR.Modules.Membershop.Core.Enums.Transaction.BillType.CXBill.ToString("d")
                || billStatus == PRINENOR.Modules.Membershop.Core.Enums.Transaction.BillStatus.Canceled.ToString("d"))
            {
                return "";
            }
            // Each value is JavaScript-string encoded for the quoted scx argument and then
            // attribute-encoded, because the script sits inside an onclick attribute.
            return "<a href=\"#\" onclick=\"javascript:scx('" + HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(key)) + "','" + HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(bizNo))
                + "');\"><img src=\"/app_themes/icons/undo.png\" alt=\"撤单\"/></a>";
        }

        protected string ShowPrintBillIcon(string billType, string bizNo)
        {
            return "<a href=\"#\" onclick=\"javascript:printBill('" + HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(billType)) + "','" + HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(bizNo))
                + "');\"><img src=\"/app_themes/icons/print.png\" alt=\"打票\"/></a>";
        }

        protected virtual void ResponseOk()
        {
            // Response.End ends the request after the body is written, so code after a call to
            // this method does not run.
            Response.Write("ok");
            Response.End();
        }

        protected virtual void ResponseError(string errorInfo)
        {
            Response.Write(errorInfo);
            Response.End();
        }

        protected virtual Repeater RpMainData
        {
            get { return null; }
        }
    }
}
