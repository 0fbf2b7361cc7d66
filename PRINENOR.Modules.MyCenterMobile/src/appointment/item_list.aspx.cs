/*
 * Lists service items that support appointments for the logged-in member, optionally limited to
 * the category given in the query string. The first load fetches the category entity and builds
 * the condition: enabled status, the ServiceItem type, Is_Support_Appointment set to Yes, and item
 * codes 00000, 00001 and 00002 excluded. It then counts the rows and stores the pager state in
 * hidden fields. act=PageTo AJAX requests reply with the pager base's PageTo output, and
 * LoadMainData fetches a page in ascending RID order and renders rpMain.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using PRINENOR.FX.Core.Config;
using PRINENOR.Utils;
using Control = PRINENOR.Utils.Control;
using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.BizComponents.CommonEntities.Enums;

namespace PRINENOR.Modules.MyCenterMobile.appointment
{
    public partial class item_list : PRINENOR.Modules.MyCenterMobile.WebBase.BasePage_EditList_Pager_NoFresh_Model1
    {
         //项目分类
        public ChargeItemCategoryInfo categoryInfo;

        /// <summary>
        /// Read from the "category" query value on each non-AJAX request. It is null when that
        /// value is absent.
        /// </summary>
        private string categoryCode;

        //会员卡号
        private string memberID;

        private void Page_Load(object sender, System.EventArgs e)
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

            memberID = this.MemberID;
            // A missing member ID stops the page with an error text.
            if (string.IsNullOrEmpty(memberID))
            {
                Response.Write("参数[memberid]的值无效！");
                Response.End();
            }

            categoryCode = Request.QueryString["category"];

            if (!Page.IsPostBack)
            {
                // Loaded only on the first request, so categoryInfo stays null on postbacks.
                categoryInfo = ChargeItemCategory.GetEntity(categoryCode);

                //保存当前页索引
                this.SaveCurrentPageIndex(hfCurrPage);

                //加载数据列表
                IfSearch = false;
                // Each enum is rendered as its numeric string and quoted, matching the text
                // comparisons used for the other columns.
                this.SqlCondition = "Status='" + DictDataStatus.Enabled.ToString("D") +
                      "' AND Item_Code<>'00000' AND Item_Code<>'00001' AND Item_Code<>'00002' "
                     + "AND Item_Type='" + ((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.ChargeItem.ItemType.ServiceItem).ToString("d") + "'"
                     + " AND Is_Support_Appointment='" +((int)YesNo.Yes).ToString("d") +
                     "'";

                // Without a category, items from every category are listed. With one, single
                // quotes are doubled, so O'Neil becomes O''Neil inside the literal.
                if (!string.IsNullOrEmpty(categoryCode))
                {
                    SqlCondition += " AND Category_Code='" + categoryCode.Replace("'", "''") + "'";
                }

                //数据初始化
                RdCnt = ChargeItem.GetDataListCnt(this.SqlCondition);
                // The page count is derived from the total rows and the page size by GetPageCount.
                // The hidden fields then carry the state to the client.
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
                // On SQL2000, RID is cast to int so it sorts numerically. Items are listed in
                // ascending RID order.
                string order = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) ASC" : "RID ASC";
                DataTable dt = ChargeItem.GetDataList(currPage, this.PageSize, this.SqlCondition, order);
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

        /// <summary>
        /// Returns the upper-cased first character, so "abc" gives "A". A null or empty input gives
        /// an empty string.
        /// </summary>
        protected string ShowLetterIndex(string inputCode)
        {
            if (!string.IsNullOrEmpty(inputCode))
            {
                return inputCode.Substring(0, 1).ToUpper();
            }
            return "";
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
