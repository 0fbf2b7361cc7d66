/*
 * Base for mobile list pages that load data on request and render it through a repeater. The
 * record count, SQL condition, search flag and ordering live in ViewState so they survive
 * postbacks, and OnInit seeds them. PageTo loads data with the current condition and returns the
 * message from LoadMainData, which derived pages override to run their query and call BindData.
 * BindData records the row count and binds RpMainData, which derived pages supply. The remaining
 * helpers build HTML fragments for empty lists and bill rows.
 */
using System;
using System.Web;
using PRINENOR.FX.WebBase;
using System.Data;
using PRINENOR.BizComponents.CommonEntities.Enums;

namespace PRINENOR.Modules.MyCenterMobile.WebBase
{
    public class BasePage_EditList_NoFresh_Model1 : BasePage_Admin
    {
        /// <summary>
        /// These getters cast, or call ToString on, the stored ViewState value, so they depend on
        /// OnInit having stored one first.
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
            IfSearch = true;
            // 1>0 is always true, so the first load applies no extra filter.
            SqlCondition = "1>0";
            RdCnt = 0;
            OrderBy = "";
            // The defaults are stored before base.OnInit, which redirects when no member is logged
            // in.
            base.OnInit(e);
        }

        #region 覆盖及虚方法

        /// <summary>
        /// Mirrors the last bound row count; BindData sets it.
        /// </summary>
        public int chkNum = 0;

        public string pageInfo;
        public int currPage;


        public virtual string PageTo()
        {
            //执行查询服务器端代码
            string sretMsg = null;
            // sretMsg stays null when LoadMainData succeeds, because it is set only from a caught
            // exception.
            LoadMainData(SqlCondition, out sretMsg);
            return sretMsg; //返回服务端结果给客户端处理        

        }

        public string act;
        public string result;

        protected virtual bool LoadMainData(string sqlCondition, out string result)
        {
            // The base version does nothing and succeeds; derived pages put their query here.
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


        /// <summary>
        /// 绑定数据和分页显示
        /// </summary>
        /// <param name="dtbMain">主数据集</param>
        protected virtual void BindData(DataTable dtbMain)
        {
            // Both chkNum and RdCnt take the row count, and RdCnt drives ShowNoRecordInfo.
            int rdCnt = dtbMain.Rows.Count;

            chkNum = rdCnt;
            this.RdCnt = rdCnt;

            this.RpMainData.DataSource = dtbMain;
            this.RpMainData.DataBind();
        }

        /// <summary>
        /// 获取无记录是展示给客户段的结果
        /// </summary>
        /// <returns></returns>
        public virtual string ShowNoRecordInfo()
        {
            // With no rows, the text depends on IfSearch: a no-matches message when it is true, a
            // plain no-records message otherwise. Any rows give an empty string.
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
        /// 判断要显示的不同样式
        /// </summary>
        /// <param name="billStatus">开票状态</param>
        /// <param name="billType">单据类型</param>
        /// <returns>样式类型</returns>
        protected virtual string ShowBillStyle(string billStatus, string billType)
        {
            // The CX bill type is checked first, so a CX bill that is also canceled still gets
            // cx_bill.
            if (billType == ((int)PRINENOR.Modules.Membershop.Core.Enums.Transaction.BillType.CXBill).ToString("d"))
            {
                return "class=\"cx_bill\"";
            }
            if (billStatus == ((int)PRINENOR.Modules.Membershop.Core.Enums.Transaction.BillStatus.Canceled).ToString("d"))
            {
                return "class=\"bcx_bill\"";
            }
            return "";
        }
        /// <summary>
        /// 判断是否显示撤销按钮
        /// </summary>
        /// <param name="key"></param>
        /// <param name="bizNo"></param>
        /// <param name="billStatus">开票状态</param>
        /// <param name="billType">单据类型</param>
        /// <returns></returns>
        protected string ShowCXIcon(string key, string bizNo, string billStatus, string billType)
        {
            // CX bills and canceled bills get no undo link.
            if (billType == ((int)PRINENOR.Modules.Membershop.Core.Enums.Transaction.BillType.CXBill).ToString("d") || billStatus == ((int)PRINENOR.Modules.Membershop.Core.Enums.Transaction.BillStatus.Canceled).ToString("d"))
            {
                return "";
            }
            else
            {
                // Values are JavaScript-string encoded for the quoted call, then attribute encoded
                // because the call sits inside the onclick attribute.
                return "<a href=\"#\" onclick=\"javascript:scx('" + HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(key)) + "','" + HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(bizNo)) + "');\"><img src=\"/app_themes/icons/undo.png\" alt=\"撤单\"/></a>";
            }
        }
        /// <summary>
        /// 判断是否打票
        /// </summary>
        /// <param name="billType"></param>
        /// <param name="bizNo"></param>
        /// <returns></returns>
        protected string ShowPrintBillIcon(string billType, string bizNo)
        {
            // Always rendered, using the same two-step encoding as ShowCXIcon.
            return "<a href=\"#\" onclick=\"javascript:printBill('" + HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(billType)) + "','" + HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(bizNo)) + "');\"><img src=\"/app_themes/icons/print.png\" alt=\"打票\"/></a>";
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
        /// The base returns null, so BindData needs a derived page to return its repeater.
        /// </summary>
        protected virtual System.Web.UI.WebControls.Repeater RpMainData
        {
            get
            {
                return null;
            }
        }

        #endregion
    }
}
