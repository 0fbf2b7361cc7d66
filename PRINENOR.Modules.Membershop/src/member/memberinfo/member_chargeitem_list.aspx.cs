/*
 * Lists one member's charge items page by page, and can limit the list to items that are still
 * usable. Page_Load rejects a request without memberid. On the first GET it builds SqlCondition
 * and OrderBy and stores the total row count in RdCnt. Act with "PageTo" then calls LoadMainData,
 * which queries one page with that same condition and order and renders the repeater. The checkbox
 * does not filter in place: it redirects to this page with view_only_avaiable set, and the next
 * non-postback load rebuilds the filter from the query string.
 */
using System;
using System.Data;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Business;

namespace PRINENOR.Modules.Membershop.member.memberinfo
{
    /// <summary>
    /// 会员收费项目列表
    /// </summary>
    public partial class member_chargeitem_list : BasePage_EditList_Pager_NoFresh
    {
        private PRINENOR.Modules.Membershop.Core.Business.MemberChargeItem memberChargeItem = new PRINENOR.Modules.Membershop.Core.Business.MemberChargeItem();
        private string memberID;
        /// <summary>
        /// 页面加载
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            this.memberID = context.GetStringFromQueryString("memberid");

            // Response.End stops the request here, so nothing below runs without a member ID.
            if (string.IsNullOrEmpty(this.memberID))
            {
                Response.Write("参数[memberid]的值无效！");
                Response.End();
            }

            if (!Page.IsPostBack)
            {
                SaveCurrentPageIndex(hfCurrPage);
                //根据请求进行数据加载和页面展示
                IfSearch = false;
                // Single quotes in the ID are doubled so the value stays inside the SQL string
                // literal; for example a'b becomes 'a''b'.
                SqlCondition = "MemberID='" + memberID.Replace("'", "''") + "'";
                // Rows are grouped by item code, and within one code the highest RID comes first.
                OrderBy = "Item_Code ASC,RID DESC";//指定数据排序

                string viewOnlyAvaiable = Request.QueryString["view_only_avaiable"];
                viewOnlyAvaiable = SecurityHelper.FiltrateSqlInjectionCharacters(viewOnlyAvaiable);
                // Only the exact value "1" turns the filter on; "0", a missing value or any other
                // value leave just the member condition.
                if (!string.IsNullOrEmpty(viewOnlyAvaiable) && viewOnlyAvaiable == "1")
                {
                    // A row is kept only when some quantity is left (Quantity 5 with
                    // Consumed_Quantity 5 is dropped), its type equals the numeric value of
                    // ServiceItem, and its expiry is later than the current minute, formatted with
                    // the invariant culture.
                    SqlCondition += " AND Quantity>Consumed_Quantity AND Item_Type='"
                        + ((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.ChargeItem.ItemType.ServiceItem).ToString("d")
                        + "' AND Expire_Date>'" + DateTime.Now.ToString("yyyy-MM-dd HH:mm", System.Globalization.CultureInfo.InvariantCulture) + "'";
                    // Ticks the box so the page shows the filter that produced the list.
                    ckbViewAvaiable.Checked = true;
                    IfSearch = true;
                }

                //记录总数
                RdCnt = memberChargeItem.GetDataListCnt(SqlCondition);
            }
        }

        /// <summary>
        /// 加载表格数据
        /// </summary>
        private bool LoadMainData(int currPage)
        {
            try
            {
                string orderBy = OrderBy;

                // SqlCondition and OrderBy are the values set in Page_Load; on failure the
                // exception text goes into result and false tells Act to stop.
                DataTable dtMain = memberChargeItem.GetDataList(currPage, PageSize, SqlCondition,orderBy);
                BindDataAndPager(currPage, dtMain);
                return true;
            }
            catch (Exception ex)
            {
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo")//分页
            {
                // int.Parse throws on a non-numeric page index; if loading fails, result already
                // holds the error text and is left as is.
                if (!LoadMainData(int.Parse(pageIndex)/*当前页的pageIndex*/)) { return; }
                // On success the rendered repeater markup replaces result.
                result = new Control().RenderControl(this.rpMain);
                return;
            }

            ///单条数据删除
            string cmd = customArg.Split('$')[1];
            // customArg has the form "ids$command"; Split('$') gives the ids at index 0 and the
            // command at index 1, and the line above throws when no '$' is present.
            string ids = customArg.Split('$')[0];
            // An empty ID list ends the response with an ERROR|-prefixed message.
            if (ids.Length == 0)
            {
                this.Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }
            string[] idArray = ids.Split(',');
            string idInSql = string.Empty;//用于in条件的ID

            switch (cmd)
            {
                default: return;
            }
        }

        /// <summary>
        /// 高级搜索，使用搜索功能后，页面会刷新并进行搜索
        /// </summary>
        public void btnSearch_Click(object sender, System.EventArgs e)
        {
            string viewOnlyAvaiable = "0";
            if (ckbViewAvaiable.Checked)
            {
                viewOnlyAvaiable = "1";
            }
            // The redirect sends a fresh GET, so Page_Load's first-load branch rebuilds the
            // condition from these parameters; pagesize is carried over only when the current URL
            // has one.
            string url = "memberid=" + this.memberID + "&view_only_avaiable=" + viewOnlyAvaiable;
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                url += "&pagesize=" + Request.QueryString["pagesize"];
            }
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + url, true);
        }

        /// <summary>
        /// Toggling the box performs the same redirect as the search button.
        /// </summary>
        protected void ckbViewAvaiable_CheckedChanged(object sender, EventArgs e)
        {
            //这里的触发，其实意味着页面将发生刷新，这样可以自动地根据查询条件重新获取数据并绑定显示
            btnSearch_Click(sender, e);
        }
        /// <summary>
        /// 要显示数据的Repeater
        /// </summary>
        protected override System.Web.UI.WebControls.Repeater RpMainData
        {
            get { return this.rpMain; }
        }
    }//cls_end
}
