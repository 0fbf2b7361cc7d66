/*
 * Lists gift exchange detail records as a paged grid and lets one exchange bill be cancelled at a
 * time. Page_Load turns either a default (current shop, from today on) or the issearch query
 * string into SqlCondition and stores the matching count in RdCnt; btnSearch_Click redirects with
 * the filters so that this runs again. Act serves "PageTo" by loading one page through
 * LoadMainData with the same condition, and serves "CX" by passing one bill id to
 * GiftExchange.CXBill. ShowCXIcon decides per row whether the cancel link is drawn.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using PRINENOR.FX.Core;
using PRINENOR.FX.Core.Config;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.ObneVel.Core;
using PRINENOR.Modules.ObneVel.Core.Business;
using PRINENOR.Modules.ObneVel.Core.Business.Basic;
using PRINENOR.Modules.ObneVel.Core.Business.Sale;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Utils;

namespace PRINENOR.Modules.ObneVel.query
{
    public class gift_exchange_list : Modules.ObneVel.WebBase.BasePage_EditList_Pager_NoFresh
    {
        protected HtmlHead Head1;
        protected HtmlForm Form1;
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected PRINENOR.Controls.TextBox txtShop;
        protected HiddenField txtShop_hiddenValue;
        protected Button btnViewAllShop;
        protected UpdatePanel UpdatePanel1;
        protected DropDownList ddlSearchField;
        protected TextBox txtKeyWords;
        protected DropDownList ddlDateRule;
        protected PRINENOR.Controls.TextBox txtBeginDate;
        protected PRINENOR.Controls.TextBox txtEndDate;
        protected Button btnSearch;
        protected Repeater myRepeater;
        protected HiddenField hfCurrPage;
        protected PRINENOR.Controls.SmartDropDownList SmartDropDownList1;

        private void Page_Load(object sender, System.EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                // SoftType "1" locks the page to the session shop, both here and when the shop
                // code is read below.
                if (PRINENOR.FX.Core.SystemInfo.SoftInfo.SoftType == "1")
                {
                    this.txtShop.Enabled = false;
                    this.btnViewAllShop.Enabled = false;
                }

                SaveCurrentPageIndex(this.hfCurrPage);
                this.IfSearch = false;
                // Always-true seed, so each filter below can be appended as " AND ...".
                this.SqlCondition = "1>0";
                //如果没有issearch要求，表示是初始化页面，按默认条件搜索。
                //如果有issearch要求，表示是查询或刷新，按指定查询条件
                if (Request.QueryString["issearch"] == null)
                {
                    //默认门店:
                    this.txtShop.Text = ShopName;
                    this.txtShop_hiddenValue.Value = ShopCode;
                    //默认日期为今天-
                    txtBeginDate.Text = System.DateTime.Now.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    // Default view: the current shop and records from the start of today onward,
                    // with no upper bound.
                    SqlCondition += " AND Shop_Code='" + txtShop_hiddenValue.Value + "' AND Operate_Date>='" + txtBeginDate.Text + "'";
                    this.IfSearch = true;
                }
                else //带查询条件
                {
                    #region 查询条件确认
                    string shopCode = PRINENOR.FX.Core.SystemInfo.SoftInfo.SoftType == "1" ? this.ShopCode : SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["shopCode"]);
                    if (!string.IsNullOrEmpty(shopCode))
                    {
                        this.SqlCondition += " AND Shop_Code='" + shopCode + "'";
                        this.IfSearch = true;
                        // A failed shop-name lookup is swallowed, because the filter has already
                        // been appended and only the display is affected.
                        try
                        {
                            ShopDict sd = new ShopDict();
                            string shopName = sd.GetEntity(shopCode).Shop_Name;
                            if (!string.IsNullOrEmpty(shopName))
                            {
                                this.txtShop.Text = shopName;
                                this.txtShop_hiddenValue.Value = shopCode;
                            }
                        }
                        catch { }
                    }

                    //关键字和搜索域
                    string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                    string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                    // Applied only when both a keyword and a field are given. For example,
                    // searchfield=6 with keywords B01 gives " AND BizNo LIKE '%B01%'".
                    if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(searchField))
                    {
                        this.SqlCondition += " AND";

                        this.txtKeyWords.Text = keywords;

                        //添加搜索域条件
                        string searchFieldCondition = "";
                        // Field codes 1 to 6 map to Item_Code, Item_Name, Name, CardNo,
                        // Operator_Name and BizNo; any other code throws.
                        if (!string.IsNullOrEmpty(searchField))
                        {
                            //查询条件
                            if (searchField == "1") //搜索域:1
                            { searchFieldCondition = "Item_Code"; }
                            else if (searchField == "2")
                            { searchFieldCondition = "Item_Name"; }
                            else if (searchField == "3")//搜索域:会员姓名
                            { searchFieldCondition = "[Name]"; }
                            else if (searchField == "4")//搜索域:会员卡号
                            { searchFieldCondition = "CardNo"; }
                            else if (searchField == "5")//搜索域:操作员名称
                            { searchFieldCondition = "Operator_Name"; }
                            else if (searchField == "6")//搜索域:单据号码
                            { searchFieldCondition = "BizNo"; }
                            else
                            { throw new Exception("未知的searchField:" + searchFieldCondition); };
                        }
                        this.SqlCondition += " " + searchFieldCondition;

                        //查询类型
                        string seachType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                        // "2" gives an exact match, and "1" or no value gives a contains match.
                        if (!string.IsNullOrEmpty(seachType))
                        {
                            if (seachType == "1")
                            { SqlCondition += " LIKE '%" + keywords + "%'"; }
                            else if (seachType == "2")
                            { SqlCondition += " ='" + keywords + "'"; }
                        }
                        else
                        {
                            SqlCondition += " LIKE '%" + keywords + "%'";
                        }

                        try
                        {
                            ddlSearchField.ClearSelection();
                            // FindByValue returns null for an unknown value, so the catch keeps an
                            // unlisted field from stopping the page.
                            ddlSearchField.Items.FindByValue(searchField).Selected = true;
                        }
                        catch { }
                        this.IfSearch = true;
                    }

                    //赠送日期
                    string begindate = Request.QueryString["begindate"];
                    if (!string.IsNullOrEmpty(begindate))
                    {
                        if (DataValidator.IsDateTime(begindate))
                        {
                            SqlCondition += " AND Operate_Date>='" + begindate + "'";

                            this.txtBeginDate.Text = begindate;
                            this.IfSearch = true;
                        }
                    }
                    //赠送日期
                    string enddate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(enddate))
                    {
                        if (DataValidator.IsDateTime(enddate))
                        {
                            // End day D becomes Operate_Date < D+1, which makes the end date
                            // inclusive for records timed at any hour of D.
                            System.DateTime endDay = DateTime.Parse(enddate);
                            string dayAfterEndText = endDay.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                            SqlCondition += " AND Operate_Date<'" + dayAfterEndText + "'";

                            this.txtEndDate.Text = enddate;
                            this.IfSearch = true;
                        }
                    }

                    //会员信息范围
                    string daterule = context.GetStringFromQueryString("daterule");
                    // Restores the drop-down only, with no effect on SqlCondition.
                    if (!string.IsNullOrEmpty(daterule))
                    {
                        try
                        {
                            ddlDateRule.ClearSelection();
                            ddlDateRule.Items.FindByValue(daterule).Selected = true;

                        }
                        catch { }
                    }
                }

                #endregion
                // giftExchange is declared below, but field initializers run before Page_Load, so
                // the object already exists here.
                this.RdCnt = giftExchange.GetExchangeDetailDataListCnt(SqlCondition);
            }
        }

        private GiftExchange giftExchange = new GiftExchange();
        #region LoadMainData
        /// <summary>
        /// On failure the message goes to result and false is returned, so Act stops. On SQL2000,
        /// RID is cast to int so pages come out in numeric order.
        /// </summary>
        private bool LoadMainData(int currPage)
        {
            try
            {
                string orderBy;
                if (DBConfig.DBVersion == DBVersion.SQL2000)
                { orderBy = "cast(RID as int) ASC"; }
                else
                { orderBy = "RID ASC"; }
                DataTable dt = giftExchange.GetExchangeDetailDataList(currPage, PageSize, SqlCondition, orderBy);
                this.BindDataAndPager(currPage, dt);
            }
            catch (Exception ex)
            {
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
            return true;
        }
        #endregion
        #region responseActionToClient
        /// <summary>
        /// "PageTo" renders one page of the repeater into result. Any other action needs customArg
        /// as "ids$tablename" with comma-separated ids, and "CX" cancels exactly one bill.
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo") //页码跳转
            {
                //加载主表数据
                if (!LoadMainData(int.Parse(pageIndex)))
                {
                    return;
                }
                this.result = new PRINENOR.Utils.Control().RenderControl(this.myRepeater);

                return;
            }

            string ids = customArg.Split('$')[0];
            string tablename = customArg.Split('$')[1];

            if (ids.Length == 0)
            { Response.Write("ERROR|参数[ids]的长度为0!"); Response.End(); }

            string[] arrId = ids.Split(',');

            #region 撤单
            if (actName == "CX")
            {
                // Cancelling works on a single bill, so a selection of two or more ids is refused
                // with a failure result.
                if (arrId.Length > 1)
                {
                    result = CreateServerActResult("每次只能选中一项进行处理！", false);
                    return;
                }

                try
                {
                    // The cancel reason comes from the posted field ddlCXReason and is prefixed
                    // with a fixed label.
                    string reason = "撤单原因：" + Request.Form["ddlCXReason"];//请求原因，比如取消订单
                    string orderNo,message;
                   
                    // int.Parse throws for ids that are not a number, and the catch below turns
                    // that into a failure result. On success, the orderNo from CXBill is returned
                    // with the result; on failure, its message is shown.
                    if (!giftExchange.CXBill(int.Parse(ids), base.EmployeeID, base.EmployeeName, base.ShopCode, reason, base.SystemConfig,out orderNo, out message))
                    {
                        result = CreateServerActResult("撤单失败：" + message, false);
                    }
                    else
                    {
                        result = CreateServerActResult("撤单成功！", true, orderNo);
                    }
                }
                catch (Exception ex)
                {
                    result = CreateServerActResult("撤单失败：" + ex.Message, false);
                }
            }
            #endregion
        }
        #endregion

        #region 组装查询条件
        /// <summary>
        /// Redirects with the current filters and issearch=1 so Page_Load rebuilds the condition.
        /// Unlike the donation list, there is no type filter, and the keyword box counts as empty
        /// when it equals keywords_ToolTip.
        /// </summary>
        public void btnSearch_Click(object sender, System.EventArgs e)
        {

            string shopCode = this.txtShop_hiddenValue.Value;

            string keywords = this.txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : this.txtKeyWords.Text.Trim();
            string searchfield = ddlSearchField.SelectedValue;
            string seachtype = "1";
            string daterule = ddlDateRule.SelectedValue;
            string strBeginDate = this.txtBeginDate.Text.Trim();
            string strEndDate = this.txtEndDate.Text.Trim();

            string queryString = "shopCode=" + shopCode + "&keywords=" + Server.UrlEncode(keywords) + "&searchfield=" + searchfield + "&seachtype=" + seachtype + "&begindate=" + strBeginDate + "&enddate=" + strEndDate + "&daterule=" + daterule + "&issearch=1";
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                queryString = queryString + "&pagesize=" + Request.QueryString["pagesize"];
            }
            // The redirect ends the response here.
            this.Response.Redirect(this.Request.CurrentExecutionFilePath + "?" + queryString, true);
        }
        #endregion

        /// <summary>
        /// Draws no link for a cancellation bill or for a bill already Canceled; otherwise it draws
        /// an undo link that calls scx with the key and bill number. The statuses are compared as
        /// unpadded decimal strings, so billStatus and billType must arrive in that form to match.
        /// </summary>
        protected string ShowCXIcon(string key,string bizNo,string billStatus,string billType)
        {
            if (billType == ((int)BillType.CXBill).ToString("d") || billStatus == ((int)BillStatus.Canceled).ToString("d"))
            {
                return "";
            }
            return "<a href=\"#\" onclick=\"javascript:scx('" + key + "','" + bizNo + "');\"><img src=\"/admin/icons/undo.png\" alt=\"撤单\"/></a>";
        }

        /// <summary>
        /// Gives the paging base class the repeater that holds the rows.
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return this.myRepeater; }
        }
    }
}
