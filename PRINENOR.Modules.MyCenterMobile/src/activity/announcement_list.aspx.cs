/*
 * Lists released announcements of Announcement_Type '2' in the normal row state, page by page.
 * begindate and enddate can limit the list by Release_Date. The first load counts the matching
 * rows and stores condition, count, page count and page size in hidden fields. act=PageTo AJAX
 * requests reply with the pager base's PageTo output. LoadMainData fetches one page, pinned
 * announcements first and then by descending RID, and returns rpMain's rendered HTML.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using PRINENOR.FX.Core.Config;
using PRINENOR.Utils;
using Control = PRINENOR.Utils.Control;
using System.Globalization;
using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.Modules.Membershop.Core.Business.CorporateAffairs;

namespace PRINENOR.Modules.MyCenterMobile.activity
{
    public partial class announcement_list : PRINENOR.Modules.MyCenterMobile.WebBase.BasePage_EditList_Pager_NoFresh_Model1
    {
        //公告
        Announcement announcement = new Announcement();

        private void Page_Load(object sender, EventArgs e)
        {
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))     //For AJAX POST
            {
                // Only "PageTo" is handled. Any other act value ends in ResponseError, because the
                // flag is never set to true.
                bool ifAjaxResulted = false;
                string errorInfo = null;
                string result = string.Empty;

                switch (act)
                {
                    case "PageTo":
                        result = PageTo();
                        Response.Write(result);
                        Response.End();
                        return;                        
                }
                errorInfo = "未知的参数值：act=" + act;
                if (ifAjaxResulted)
                    this.ResponseOk();
                else this.ResponseError(errorInfo);
                return;
            }   
     
            if (!Page.IsPostBack)
            {
                //保存当前页索引
                this.SaveCurrentPageIndex(hfCurrPage);

                //加载数据列表
                IfSearch = false;
                // The enum values are cast to int and embedded as quoted strings. Date conditions
                // are appended after this fixed part.
                this.SqlCondition = "Row_State='" + (int)PRINENOR.Modules.Membershop.Core.Enums.Announcement.RowState.Normal +
                     "' AND Status='" + (int)PRINENOR.Modules.Membershop.Core.Enums.Announcement.Status.Released + "' AND Announcement_Type='2'";
                
                string beginDate = Request.QueryString["begindate"];
                // A begindate is used as given once IsDateTime accepts it. Setting IfSearch
                // switches the no-record message to the search wording.
                if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                {
                    SqlCondition += " AND Release_Date>='" + beginDate + "'";
                    IfSearch = true;
                }
                //获取比较条件
                string endDate = Request.QueryString["enddate"];
                if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                {
                    DateTime endDateTime = DateTime.Parse(endDate);
                    // Adding one day and comparing with '<' keeps announcements released at any
                    // time on the end date.
                    string queryEndDate = endDateTime.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    SqlCondition += " AND Release_Date<'" + queryEndDate + "'";
                    IfSearch = true;
                }

                //数据初始化
                RdCnt = announcement.GetDataListCnt(this.SqlCondition);
                // Page count and hidden fields give the client the state it needs for the later
                // PageTo requests.
                PageCnt = this.GetPageCount(RdCnt, PageSize);
                hfSQLCondition.Value = SqlCondition;
                hfRdCnt.Value = RdCnt.ToString();
                hfPageCnt.Value = PageCnt.ToString();
                hfPageSize.Value = PageSize.ToString();
            }   
        }

        #region IPager 成员

        protected override bool LoadMainData(int currPage, int pageSize, string sqlCondition, out string result)
        {
            result = null;
            try
            {
                // Is_SetTop DESC puts pinned announcements first. Within each group, a higher RID
                // comes first.
                string order = "Is_SetTop DESC,RID DESC";
                // Uses the PageSize and SqlCondition properties rather than the method arguments.
                DataTable dt = announcement.GetDataList(currPage, PageSize, SqlCondition, order);
                this.BindDataAndPager(currPage, dt);

                // The rendered rpMain HTML is the reply. An exception returns its message together
                // with false.
                result = new Control().RenderControl(this.rpMain);
                return true;
            }
            catch (Exception ex)
            {
                result = ex.Message;
                return false;
            }
        }

        #endregion

        /// <summary>
        /// Supplies rpMain to the base class's BindData and pager code.
        /// </summary>
        protected override System.Web.UI.WebControls.Repeater RpMainData
        {
            get { return rpMain; }
        }
    }
}
