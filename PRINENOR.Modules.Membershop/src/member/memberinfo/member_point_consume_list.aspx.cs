/*
 * Shows one member's normal point-consumption charge records as a paged list with cost, discount,
 * charge and payment totals. On the first GET, Page_Load requires a memberid value and builds
 * SqlCondition from the member, the charge business type and a date range taken from the query
 * string. Without an issearch parameter, the date range defaults to one month back. It then stores
 * the row count and the four totals. Act answers PageTo requests by loading one page through
 * LoadMainData and rendering the repeater into result. The search button never filters in place:
 * it redirects to this page with query parameters, so every search passes through Page_Load again.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Globalization;

using PRINENOR.FX.Core;
using PRINENOR.FX.Core.Config;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core;

namespace PRINENOR.Modules.Membershop.member.memberinfo
{
    public class member_point_consume_list : BasePage_EditList_Pager_NoFresh
    {
         #region 定义参数

         /// <summary>
         /// 获取或设置当前的会员ID
         /// </summary>
         private string memberID;

         #endregion

        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected ScriptManager ScriptManager1;
        protected UpdatePanel UpdatePanel1;
        protected DropDownList ddlDateRule;
        protected PRINENOR.Controls.TextBox txtBeginDate;
        protected PRINENOR.Controls.TextBox txtEndDate;
        protected Button btnSearch;
        protected Repeater rpMain;
        protected HiddenField hfCurrPage;

         #region 构造函数

        /// <summary>
        /// Supplies the row count, the totals and each page of rows, all from the same
        /// SqlCondition.
        /// </summary>
        Core.Business.Consume.ChargeMaster chargeBook = new Core.Business.Consume.ChargeMaster();
        
         #endregion

         #region 属性

        /// <summary>
        /// 总费用
        /// </summary>
        protected decimal TotalCosts
        {
            // Convert.ToDecimal(null) returns 0, so each total reads as 0 until Page_Load sets it.
            // Keeping the totals in ViewState means they survive later postbacks without another
            // query.
            get { return Convert.ToDecimal(ViewState["TotalCosts"]); }
            set { ViewState["TotalCosts"] = value; }
        }

        /// <summary>
        /// 总优惠
        /// </summary>
        protected decimal TotalDiscounts
        {
            get { return Convert.ToDecimal(ViewState["TotalDiscounts"]); }
            set { ViewState["TotalDiscounts"] = value; }
        }

        /// <summary>
        /// 总收费
        /// </summary>
        protected decimal TotalCharges
        {
            get { return Convert.ToDecimal(ViewState["TotalCharges"]); }
            set { ViewState["TotalCharges"] = value; }
        }

        /// <summary>
        /// 总支付金额
        /// </summary>
        protected decimal TotalPayAmount
        {
            get { return Convert.ToDecimal(ViewState["TotalPayAmount"]); }
            set { ViewState["TotalPayAmount"] = value; }
        }

         #endregion

         #region 重写基类BasePage的事件

         /// <summary>
         /// Page_Load
         /// </summary>
         /// <param name="sender">sender</param>
         /// <param name="e">e</param>
         private void Page_Load(object sender, EventArgs e)
         {
             // A missing or empty memberid ends the response with an error text, so the code below
             // always has a member to filter on.
             memberID = context.GetStringFromQueryString("memberid");
             if (string.IsNullOrEmpty(memberID))
             {
                 Response.Write("参数[memberid]的值无效！");
                 Response.End();
             }

             if (!this.Page.IsPostBack)
             {
                 // 保存当前页索引
                 this.SaveCurrentPageIndex(hfCurrPage);
                 // 构造查询条件
                 this.IfSearch = false;
                 // Single quotes in the member ID are doubled before it goes into the SQL literal.
                 // The business type is the enum's integer value, formatted as plain digits and
                 // compared as a quoted string.
                 this.SqlCondition = "MemberID='" + (memberID ?? string.Empty).Replace("'", "''") + "' AND  Charge_Biz_Type='" + ((int)Core.Enums.ConsumeCharge.ChargeBizType.NormalPointConsumeCharge).ToString("d") + "'";
                 this.OrderBy = "Charge_ID DESC";

                 // With no issearch parameter, only a begin date one month before today is
                 // applied, and the end-date box stays empty.
                 if (Request.QueryString["issearch"] == null)  // 未搜索
                 {
                     txtBeginDate.Text = DateTime.Now.AddMonths(-1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                     this.SqlCondition = this.SqlCondition
                         + " AND Operate_Date>='" + txtBeginDate.Text + "'";

                     this.IfSearch = true;
                 }
                 else
                 {
                     // 起始日期
                     string searchBeginDate = Request.QueryString["begindate"];
                     if (!string.IsNullOrEmpty(searchBeginDate)
                         && DataValidator.IsDateTime(searchBeginDate))
                     {
                         // Only strings that DataValidator.IsDateTime accepts are parsed. The
                         // begin bound keeps its time to the second, in invariant format.
                         DateTime beginDt = DateTime.Parse(searchBeginDate);
                         string searchBeginDateValue = beginDt.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                         this.SqlCondition = this.SqlCondition
                             + " AND Operate_Date>='" + searchBeginDateValue + "'";

                         // The box shows the raw query value, not the normalised string used in
                         // the SQL.
                         txtBeginDate.Text = searchBeginDate;
                         this.IfSearch = true;
                     }
                     // 截止日期
                     string searchEndDate = Request.QueryString["enddate"];
                     if (!string.IsNullOrEmpty(searchEndDate)
                         && DataValidator.IsDateTime(searchEndDate))
                     {
                         DateTime dt = DateTime.Parse(searchEndDate);
                         // The end date becomes an exclusive bound one day later. An enddate of
                         // day D yields Operate_Date < D+1, so records from any time on day D are
                         // still listed.
                         string searchEndDateAdd = dt.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                         this.SqlCondition = this.SqlCondition
                             + " AND Operate_Date<'" + searchEndDateAdd + "'";

                         txtEndDate.Text = searchEndDate;
                         this.IfSearch = true;
                     }

                     // 日期限制
                     string dateRule = context.GetStringFromQueryString("daterule");
                     // daterule only restores the dropdown's selection and adds nothing to
                     // SqlCondition. FindByValue returns null for an unknown value, and the
                     // resulting exception is caught, which leaves nothing selected.
                     if (!string.IsNullOrEmpty(dateRule))
                     {
                         try
                         {
                             ddlDateRule.ClearSelection();
                             ddlDateRule.Items.FindByValue(dateRule).Selected = true;
                         }
                         catch
                         {
                         }
                     }
                 }

                 // 进行总记录数统计
                 this.RdCnt = chargeBook.GetDataListCnt(this.SqlCondition);

                 #region 数据统计

                 // 总费用
                 decimal totalCosts = 0.0m;
                 // 总优惠
                 decimal totalDiscounts = 0.0m;
                 // 总收费
                 decimal totalCharges = 0.0m;
                 // 总支付金额
                 decimal totalPayAmount = 0.0m;
                 // One call fills all four totals for the same filter; the property setters below
                 // then copy them into ViewState.
                 chargeBook.GetTotalCharges(this.SqlCondition, out totalCosts, out totalDiscounts, out totalCharges, out totalPayAmount);

                 TotalCosts = totalCosts;
                 TotalDiscounts = totalDiscounts;
                 TotalCharges = totalCharges;
                 TotalPayAmount = totalPayAmount;
                 #endregion
             }
         }

         /// <summary>
         /// LoadMainData
         /// </summary>
         /// <param name="currPage">当前页</param>
         /// <returns></returns>
         private bool LoadMainData(int currPage)
         {
             try
             {
                 string orderBy = this.OrderBy;
                 // Only the exact strings "Charge_ID ASC" and "Charge_ID DESC" are rewritten; any
                 // other order passes through unchanged. Under SQL2000 the ID is cast to int so
                 // that it sorts numerically, putting 9 before 10, where text order would put "10"
                 // first.
                 if (orderBy == "Charge_ID ASC")
                 {
                     if (DBConfig.DBVersion == PRINENOR.FX.Core.Config.DBVersion.SQL2000)
                         orderBy = "cast(Charge_ID as int) ASC";
                     else
                         orderBy = "Charge_ID ASC";
                 }
                 else if (orderBy == "Charge_ID DESC")
                 {
                     if (DBConfig.DBVersion == PRINENOR.FX.Core.Config.DBVersion.SQL2000)
                         orderBy = "cast(Charge_ID as int) DESC";
                     else
                         orderBy = "Charge_ID DESC";
                 }
                

                 // Fetches only the requested page, PageSize rows at most, and hands it to the
                 // base pager binding.
                 DataTable resultData = chargeBook.GetDataList(currPage, this.PageSize, this.SqlCondition, orderBy);
                 this.BindDataAndPager(currPage, resultData);

                 return true;
             }
             catch (Exception ex)
             {
                 // On failure the message goes into result and false stops Act from rendering the
                 // repeater.
                 this.result = "绑定数据时发生异常：" + ex.Message;
                 return false;
             }
         }

         /// <summary>
         /// 执行相关的操作
         /// </summary>
         /// <param name="actName">动作名称</param>
         /// <param name="customArg">ID列表</param>
         /// <param name="pageIndex">当前页码</param>
         protected override void Act(string actName, string customArg, string pageIndex)
         {
             if (actName == "PageTo")
             {
                 // int.Parse throws on a non-numeric pageIndex. After a successful load, result
                 // receives the repeater's rendered HTML.
                 if (!LoadMainData(int.Parse(pageIndex)))
                 {
                     return;
                 }

                 this.result = new PRINENOR.Utils.Control().RenderControl(rpMain);
                 return;
             }

             // Other actions split customArg on '$'. An empty first segment, including an empty
             // customArg, ends the response with an ERROR-prefixed message.
             string[] customArgs = customArg.Split('$');

             //介质号
             string cardNo = customArgs[0];
             if (cardNo.Length == 0)
             {
                 Response.Write("ERROR|参数[ids]的长度为0!");
                 Response.End();
             }
         }

         #endregion

        #region 页面控件事件

        /// <summary>
        /// btnSearch_Click
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        public void btnSearch_Click(object sender, EventArgs e)
        {             
            string seachType = "1";

            string dateRule = ddlDateRule.SelectedValue;
            string beginDate = txtBeginDate.Text.Trim();
            string endDate = txtEndDate.Text.Trim();

            // issearch=1 sends the next Page_Load into the branch that reads begindate, enddate
            // and daterule. Any pagesize already in the URL is carried over.
            string strParams = "memberid=" + this.memberID + "&seachtype=" + seachType
               + "&begindate=" + beginDate + "&enddate=" + endDate
               + "&daterule=" + dateRule + "&issearch=1";
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                strParams = strParams + "&pagesize=" + Request.QueryString["pagesize"];
            }
            // Passing true ends the current request, so nothing after the redirect runs.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + strParams, true);
        }

        #endregion

        #region 加载列表数据

        /// <summary>
        /// 获取真正的数据显示控件
        /// </summary>
        protected override Repeater RpMainData
        {
            get
            {
                return rpMain;
            }
        }

        #endregion
    }
}
