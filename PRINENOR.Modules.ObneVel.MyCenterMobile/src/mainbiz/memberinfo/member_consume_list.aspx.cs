/*
 * Shows a member's consumption transactions as a paged list with totals. On the first load it
 * builds a SQL filter from the member ID and optional charge-type and date-range query values. It
 * then stores the filter and paging numbers in hidden fields, and the four amount totals in
 * ViewState. Later requests with act=PageTo go to the inherited PageTo, which restores the filter
 * from Session and calls LoadMainData here. LoadMainData fetches one page through ChargeMaster,
 * binds myRepeater and returns the repeater's rendered HTML as the reply.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using PRINENOR.Modules.ObneVel.MyCenterMobile.WebBase;
using PRINENOR.Utils;
using System.Data;
using static PRINENOR.Modules.ObneVel.Core.Enums.ConsumeCharge;
using PRINENOR.Modules.ObneVel.Core.Business.Consume;

namespace PRINENOR.Modules.ObneVel.MyCenterMobile.mainbiz.memberinfo
{
    /// <summary>
    /// 显示会员消费交易流水列表
    /// </summary>
    public partial class member_consume_list : BasePage_EditList_Pager_NoFresh_Model1
    { 
        private string memberID;
        /// <summary>
        /// Used for the total count, the page of rows and the amount totals, always with the same
        /// SqlCondition.
        /// </summary>
        private ChargeMaster chargeBook = new ChargeMaster();

        #region 列表页用到的页面级变量 ：
        /// <summary>
        /// 消费金额累计
        /// </summary>
        protected decimal TotalCosts
        {
            // Convert.ToDecimal turns a missing entry into 0, so the totals read as zero until
            // they are set.
            get { return Convert.ToDecimal(ViewState["TotalCosts"]); }
            set { ViewState["TotalCosts"] = value; }
        }

        /// <summary>
        /// 消费折扣金额累计
        /// </summary>
        protected decimal TotalDiscounts
        {
            get { return Convert.ToDecimal(ViewState["TotalDiscounts"]); }
            set { ViewState["TotalDiscounts"] = value; }
        }

        /// <summary>
        /// 消费支付金（扣除折扣实际支付）累计
        /// </summary>
        protected decimal TotalCharges
        {
            get { return Convert.ToDecimal(ViewState["TotalCharges"]); }
            set { ViewState["TotalCharges"] = value; }
        }

        /// <summary>
        /// 消费支付金（扣除折扣实际支付）累计
        /// </summary>
        protected decimal TotalPayAmount
        {
            get { return Convert.ToDecimal(ViewState["TotalPayAmount"]); }
            set { ViewState["TotalPayAmount"] = value; }
        }
        #endregion

        private void Page_Load(object sender, System.EventArgs e)
        {
            
            string act = Request.QueryString["act"];
            // Ajax requests are handled and ended here, before the member ID check and the
            // first-load setup, so they depend only on the filter PageTo reads back from Session.
            if (!string.IsNullOrEmpty(act))
            {//Ajax异步数据调用
                bool succeeded = false;
                string strErrInfo = null;
                string responseData = string.Empty;

                switch (act)
                {
                    case "PageTo":
                        responseData = this.PageTo();
                        Response.Write(responseData);
                        Response.End();
                        return;
                }

                // Any act other than PageTo arrives here with succeeded still false, so the reply
                // is this unknown-parameter message.
                strErrInfo = "未知的参数值：act=" + act;
                if (succeeded)
                {
                    ResponseOk();
                }
                else
                {
                    ResponseError(strErrInfo);
                }
                return;
            }


            memberID = this.MemberID;
            // A missing member ID ends the response with this message.
            if (string.IsNullOrEmpty(memberID))
            {
                Response.Write("参数[memberid]的值无效！");
                Response.End();
            }

            //一般页面数据加载
            if (!Page.IsPostBack)
            {
                // The dropdown is filled first because the charge-type preselection below looks up
                // its items.
                this.LoadChargeBizTypeItems();

                this.SaveCurrentPageIndex(this.hfCurrPage) ;
                // Stays false unless one of the optional filters below is applied.
                IfSearch = false;

                // Each assignment and += goes through the setter, so the Session copy used by
                // later PageTo requests always holds the full filter.
                this.SqlCondition = "MemberID='" + memberID + "'";

                int chargeBizType= context.GetIntFromQueryString("chargebiztype");
                if (chargeBizType != -1)
                {
                    // For example, chargebiztype=2 appends " AND Charge_Biz_Type='2'".
                    this.SqlCondition += ("" + " AND Charge_Biz_Type='" + chargeBizType+"'");
                    IfSearch = true;
                    try
                    {
                        this.ddlChargeBizType.ClearSelection();
                        // FindByValue returns null when no item has this value; the resulting
                        // exception is swallowed, leaving nothing selected while the filter still
                        // applies.
                        this.ddlChargeBizType.Items.FindByValue(chargeBizType.ToString()).Selected = true;
                    }
                    catch { }
                  
                }

                string begindate = Request.QueryString["begindate"];
                // Only values that DataValidator accepts as dates are added to the filter.
                if (!string.IsNullOrEmpty(begindate) && PRINENOR.Utils.DataValidator.IsDateTime(begindate))
                {
                    this.SqlCondition += ("" + " AND Operate_Date>='" + begindate + "'");
                    IfSearch = true;
                }
                string enddate = Request.QueryString["enddate"];
                if (!string.IsNullOrEmpty(enddate) && PRINENOR.Utils.DataValidator.IsDateTime(enddate))
                {
                    DateTime tmpEndate = DateTime.Parse(enddate);                  
                    // Using the following day with "<" keeps every record from the whole end day,
                    // whatever its time. The invariant culture fixes the yyyy-MM-dd format
                    // regardless of the server's culture.
                    string nextds = tmpEndate.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    this.SqlCondition += ("" + " AND Operate_Date<'" + nextds + "'");
                    IfSearch = true;
                }

                // The count is taken once, with the complete filter, and GetPageCount rounds it up
                // to whole pages.
                this.RdCnt = this.chargeBook.GetDataListCnt(SqlCondition);
                this.PageCnt = GetPageCount(this.RdCnt, this.PageSize);

                hfSQLCondition.Value = this.SqlCondition;
                hfRdCnt.Value = this.RdCnt.ToString();
                hfPageCnt.Value = this.PageCnt.ToString();
                hfPageSize.Value = this.PageSize.ToString();

                decimal tmpTotalCosts = 0.0M, tmpTotalDiscounts = 0.0M , tmpTotalCharges = 0.0M , tmpTotalPayAmount = 0.0M ;
                // These totals cover every record matching the filter, not just the page shown.
                this.chargeBook.GetTotalCharges(SqlCondition, out tmpTotalCosts, out tmpTotalDiscounts, out tmpTotalCharges, out tmpTotalPayAmount);
                this.TotalCosts = tmpTotalCosts;
                this.TotalDiscounts = tmpTotalDiscounts;
                this.TotalCharges = tmpTotalCharges;
                this.TotalPayAmount = tmpTotalPayAmount;
            }

        }

        #region Impliment the Abstract methords of the parent class 'BasePage_EditList_Pager_NoFresh_Model1'

        /// <summary>
        /// 加载列表信息
        /// </summary>
        /// <param name="currPage"></param>
        /// <param name="pageSize"></param>
        /// <param name="sqlCondition"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        protected override bool LoadMainData(int currPage, int pageSize, string sqlCondition, out string result)
        {
            result = null;
            try
            {
                // Newest transactions come first.
                string strChargeIDOrder = "Charge_ID DESC";

                //如果是在SQL2000，那么加 cast(Charge_ID as int)
                if (PRINENOR.FX.Core.Config.DBConfig.DBVersion == PRINENOR.FX.Core.Config.DBVersion.SQL2000)
                    strChargeIDOrder = "cast(Charge_ID as int) DESC";

                // This uses this.PageSize and this.SqlCondition rather than the parameters; PageTo
                // assigns both before calling, so they match.
                DataTable dataList = this.chargeBook.GetDataList(currPage, this.PageSize, this.SqlCondition, strChargeIDOrder);
                this.BindDataAndPager(currPage, dataList);

                // The bound repeater is rendered to a string, which becomes the Ajax reply.
                result = new Utils.Control().RenderControl(this.myRepeater);
                return true;
            }
            catch (Exception exp)
            {
                result = exp.Message;
                return false;
            }
        }

       
        public void LoadChargeBizTypeItems()
        {
            // The empty first item stands for "all types".
            ddlChargeBizType.Items.Add(new ListItem("", ""));
            Array chargeBizTypeItems = System.Enum.GetValues(typeof(ChargeBizType));
            ListItem itm = null;
            foreach (int item in chargeBizTypeItems)
            {
                // Each item's value is the enum's number, matching the chargebiztype query value
                // used for preselection; the text comes from the converter.
                itm = new ListItem(Core.Enums.ConsumeChargeConverter.ChargeBizTypeConverter.Convert_Value_ToText(item.ToString()), item.ToString());
                ddlChargeBizType.Items.Add(itm);
            }
        }

          protected override Repeater RpMainData
        {
            get
            {
                // Points the base class's binding at this page's repeater.
                return myRepeater;
            }
        }
        #endregion
    }
}
