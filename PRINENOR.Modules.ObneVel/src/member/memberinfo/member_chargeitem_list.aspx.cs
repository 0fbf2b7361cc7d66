/*
 * Lists a member's charge items one page at a time, with an option to show only items that still
 * have quantity left. The first request checks memberid, builds the SQL filter kept in
 * SqlCondition and stores the total row count in RdCnt. Later page requests arrive through
 * Act("PageTo"), which loads that page with LoadMainData and returns the rendered repeater HTML as
 * result. Changing the checkbox or searching redirects back to this page with new query values, so
 * the filter is rebuilt from the query string on a fresh load.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using PRINENOR.Modules.ObneVel.WebBase;

using PRINENOR.Utils;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.ObneVel.Core;
using PRINENOR.Modules.ObneVel.Core.Business;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Modules.ObneVel.Core.Model;
using PRINENOR.Modules.ObneVel.Core.Business.Sale;

namespace PRINENOR.Modules.ObneVel.member.memberinfo
{
    public class member_chargeitem_list : BasePage_EditList_Pager_NoFresh
    {
        private string memberID;
        /// <summary>
        /// Business object used for both the row count and the page queries.
        /// </summary>
        MemberChargeItem memberChargeItem = new MemberChargeItem();

        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected System.Web.UI.UpdatePanel UpdatePanel1;
        protected System.Web.UI.WebControls.CheckBox ckbViewAvaiable;
        protected System.Web.UI.WebControls.Repeater myRepeater;
        /// <summary>
        /// Passed to SaveCurrentPageIndex on first load to hold the current page number.
        /// </summary>
        protected System.Web.UI.WebControls.HiddenField hfCurrPage;
        
        /// <summary>
        /// 页面装载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Page_Load(object sender, System.EventArgs e)
        {
            //处理主键ID
            memberID = context.GetStringFromQueryString("memberid");
            // A missing or empty memberid ends the response with a plain message before any query
            // is built.
            if (string.IsNullOrEmpty(memberID))
            {
                Response.Write("参数[memberid]的值无效！");
                Response.End();
            }

            if (!Page.IsPostBack)
            {
                // 保存当前页码到ViewState
                this.SaveCurrentPageIndex(this.hfCurrPage);

                //查询条件
                this.IfSearch = false;
                // Single quotes are doubled before the ID goes into the SQL text, e.g. memberid
                // O'1 becomes MemberID='O''1'.
                this.SqlCondition = "MemberID='" + (memberID ?? string.Empty).Replace("'", "''") + "'";
                string viewOnlyAvaiable = Request.QueryString["view_only_avaiable"];
                // Only the exact value "1" turns the filter on; any other value, or none, lists
                // all of the member's items.
                viewOnlyAvaiable = PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(viewOnlyAvaiable);
                if (!string.IsNullOrEmpty(viewOnlyAvaiable) && viewOnlyAvaiable == "1")
                {
                    // Keeps only product items whose quantity is not fully consumed: Quantity 5
                    // with Consumed_Quantity 5 is left out, while 5 with 3 is shown. The checkbox
                    // is ticked to match the query string.
                    this.SqlCondition += " AND Quantity>Consumed_Quantity AND Item_Type='"+((int)ChargeItemType.Product).ToString("d")+"'";                    
                    this.ckbViewAvaiable.Checked = true;
                    this.IfSearch = true;
                }

                //记录总数
                RdCnt = memberChargeItem.GetDataListCnt(this.SqlCondition);
            }
        }

        /// <summary>
        /// 加载主数据
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <returns></returns>
        private bool LoadMainData(int currPage)
        {
            try
            {
                // For the SQL Server 2000 configuration RID is cast to int before sorting; other
                // versions sort by RID as stored.
                string orderCondition = PRINENOR.FX.Core.Config.DBConfig.DBVersion==PRINENOR.FX.Core.Config.DBVersion.SQL2000?"cast(RID as int) DESC":"RID DESC";
                DataTable dt
                    = memberChargeItem.GetDataList(currPage, this.PageSize, this.SqlCondition, orderCondition);
                // Binds the rows and the pager for the requested page.
                BindDataAndPager(currPage, dt);
                return true;
            }
            catch (Exception ex)
            {
                // On failure the message goes into result, and false tells Act not to render the
                // repeater.
                this.result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 操作
        /// </summary>
        /// <param name="actName">操作名</param>
        /// <param name="customArg">自定义参数</param>
        /// <param name="pageIndex">页索引，PageTo以外的操作都为0</param>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            
            if (actName == "PageTo")
            {
                // Int32.Parse throws on a non-numeric pageIndex.
                if (!LoadMainData(Int32.Parse(pageIndex)))
                {
                    return;
                }
                // The repeater's rendered HTML becomes the response text for the page request.
                this.result = new PRINENOR.Utils.Control().RenderControl(this.myRepeater);
            }
            else
            {
                //参数分解
                string paramIds = customArg.Split('$')[1];
                // customArg has the form ids$params; without a '$' the [1] read above throws
                // IndexOutOfRangeException, and "$x" gives an empty id part.
                string idsArg = customArg.Split('$')[0];

                //主键ID
                if (idsArg.Length == 0)
                {
                    // An empty id part ends the response with an ERROR| reply.
                    Response.Write("ERROR|参数[ids]的长度为0!");
                    Response.End();
                }
            }
        }

        /// <summary>
        /// 搜索
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void btnSearch_Click(object sender, System.EventArgs e)
        {
            
            string viewOnlyAvaiable = "0";
            if (this.ckbViewAvaiable.Checked)
            {
                viewOnlyAvaiable = "1";
            }

            // memberid is carried over, and view_only_avaiable is 1 only when the box is ticked;
            // pagesize is kept when present.
            string redirectUrl = "memberid=" + this.memberID + "&view_only_avaiable=" + viewOnlyAvaiable;
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                redirectUrl = redirectUrl + "&pagesize=" + Request.QueryString["pagesize"];
            }

            // Passing true ends the current response, so the redirected GET runs Page_Load as a
            // first load and rebuilds SqlCondition.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + redirectUrl, true);
        }
        protected void ckbViewAvaiable_CheckedChanged(object sender, EventArgs e)
        {
            // Ticking or unticking the box behaves exactly like pressing search.
            btnSearch_Click(sender,e);
        }

        /// <summary>
        /// 主表记录列表
        /// </summary>
        protected override Repeater RpMainData
        {
            // Gives the base class the repeater it binds rows to.
            get { return this.myRepeater; }
        }
    }
}
