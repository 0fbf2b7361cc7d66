/*
 * Lists one shop's stock book rows, optionally narrowed to one charge item and an operate-date
 * range. On first load, Page_Load builds SqlCondition from the query string and counts the
 * matching records. LoadMainData later reads one page with that same condition. Act serves AJAX
 * paging by rendering the repeater into result. btnSearch_Click turns the form fields into a query
 * string and redirects, so Page_Load always rebuilds the filter from the URL.
 */
using System;
using System.Data;
using System.Globalization;
using PRINENOR.FX.Core.Config;

namespace PRINENOR.Modules.ObneVel.goods
{
    /// <summary>
    /// chargeitem_stockbook
    /// </summary>
    public class chargeitem_stockbook : WebBase.BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// Public so the page can read it; it is filled only when an item code is given, and
        /// otherwise keeps its default new instance.
        /// </summary>
        public Core.Model.Goods.ChargeItemDictInfo chargeItemInfo = new Core.Model.Goods.ChargeItemDictInfo();
        private Core.Business.Goods.ChargeItemDict chargeItem = new Core.Business.Goods.ChargeItemDict();
        private Core.Business.Goods.StockBook stockBook = new Core.Business.Goods.StockBook();

        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected System.Web.UI.UpdatePanel UpdatePanel1;
        protected PRINENOR.Controls.TextBox txtItemName;
        protected System.Web.UI.WebControls.HiddenField txtItemName_hiddenValue;
        protected PRINENOR.Controls.TextBox txtBeginDate;
        protected PRINENOR.Controls.TextBox txtEndDate;
        protected System.Web.UI.WebControls.Button btnSearch;
        protected System.Web.UI.WebControls.Repeater myRepeater;
        protected System.Web.UI.WebControls.HiddenField hfCurrPage;
        protected PRINENOR.Controls.SmartDropDownList SmartDropDownList1;

        //列表
        private void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                // Stores the current page index in hfCurrPage before the filter is built.
                this.SaveCurrentPageIndex(hfCurrPage);
                //如果IfSearch=ture，则会按条件搜索静态表
                this.IfSearch = false;
                // Starts the filter with the shop scope; every later clause is appended with AND,
                // so this must come first.
                this.SqlCondition = "Shop_Code='"+this.ShopCode+"'";

                string itemCode = Utils.SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["itemcode"]);
                if (!string.IsNullOrEmpty(itemCode))
                {
                    chargeItemInfo = chargeItem.GetEntityByItemCode(itemCode);
                    // A missing item comes back as an entity with RID 0, not null; the message is
                    // written and the response ends, so no filter is applied for it.
                    if (chargeItemInfo.RID == 0)
                    {
                        Response.Write("该记录不存在或已经删除!");
                        Response.End();
                    }
                    // Single quotes in the item code are doubled inside the SQL literal; the shop
                    // clause is repeated inside the parentheses.
                    this.SqlCondition += " AND (Item_Code='" + itemCode.Replace("'", "''") + "' AND Shop_Code='" + this.ShopCode + "')";

                    txtItemName_hiddenValue.Value = itemCode;
                    txtItemName.Text = chargeItemInfo.Item_Name;
                    
                    this.IfSearch = true;
                }

                // No issearch key means the page was not reached through the search button, so the
                // begin date defaults to today and there is no end bound.
                if (Request.QueryString["issearch"] == null)
                {
                    txtBeginDate.Text = DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    this.SqlCondition += " AND Operate_Date>='" + txtBeginDate.Text + "'";
                    this.IfSearch = true;
                }
                else
                {
                    string beginDate = Request.QueryString["begindate"];
                    // Each date clause is added only when the value passes IsDateTime; an invalid
                    // date is dropped silently rather than reported.
                    if (!string.IsNullOrEmpty(beginDate) && Utils.DataValidator.IsDateTime(beginDate))
                    {
                        this.SqlCondition += " AND Operate_Date>='" + beginDate + "'";
                        txtBeginDate.Text = beginDate;
                        this.IfSearch = true;
                    }
                    string endDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(endDate) && Utils.DataValidator.IsDateTime(endDate))
                    {
                        DateTime dtEndDate = DateTime.Parse(endDate);
                        // The end day is moved forward one day and compared with a strict
                        // less-than, so the whole end day is included; end day D gives
                        // Operate_Date < D+1.
                        dtEndDate = dtEndDate.AddDays(1);
                        string endDateAddOne = dtEndDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

                        this.SqlCondition += " AND Operate_Date<'" + endDateAddOne + "'";
                        txtEndDate.Text = endDate;
                        this.IfSearch = true;
                    }
                }

                // The count is taken once, after every clause is added, so it matches the rows
                // that LoadMainData returns.
                this.RdCnt = stockBook.GetDataListCnt(this.SqlCondition);
            }
        }
        #region LoadMainData:加载主列表数据方法===============================
        /// <summary>
        /// LoadMainData:加载主列表数据方法
        /// </summary>
        private bool LoadMainData(int currPage)
        {
            try
            {
                // On SQL2000, RID is cast to int before ordering; otherwise it is ordered as
                // stored.
                string strOrderby = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) ASC" : "RID ASC";
                DataTable dt = stockBook.GetDataList(currPage, this.PageSize, this.SqlCondition, strOrderby);
                
                BindDataAndPager(currPage, dt);
                return true;
            }
            catch (Exception ex)
            {
                // The error text goes into result and false is returned, so Act stops before it
                // renders the repeater.
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion

        #region Act:AJAX-提交刷新页面操作======================================
        /// <summary>
        /// Act:AJAX-提交刷新页面操作
        /// </summary>
        /// <param name="actName">动作类型</param>
        /// <param name="customArg">CSV格式的IdList与翻页尺寸，以$分隔</param>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo")
            {
                // PageTo uses only pageIndex; result receives the rendered repeater HTML for the
                // AJAX reply.
                if (!LoadMainData(int.Parse(pageIndex))) { return; }
                result = new Utils.Control().RenderControl(myRepeater);
                return;
            }

            // customArg is expected as "idList$pageSize"; with no $ in it, index 1 throws.
            string pageSize = customArg.Split('$')[1];
            string idList = customArg.Split('$')[0];

            // An empty id list ends the response with an ERROR-prefixed message.
            if (idList.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }

            //对CSV的Ids进行处理，此处是ID字符串
            string[] Ids = idList.Split(',');
        }
        #endregion

        #region btnSearch_Click事件

        public void btnSearch_Click(Object sender, EventArgs e)
        {
            string itemCode = txtItemName_hiddenValue.Value;
            string beginDate = txtBeginDate.Text.Trim();
            string endDate = txtEndDate.Text.Trim();
            string canEdit = Request.QueryString["canedit"];
            // issearch=1 sends Page_Load into its else branch, so empty date fields give an
            // unbounded range instead of today.
            string action = "itemcode=" + itemCode + "&" 
                +"begindate=" + beginDate + "&" 
                +"enddate=" + endDate + "&" 
                + "canedit=" + canEdit + "&" 
                + "issearch=1";
            //翻页尺寸
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                action += "&pagesize=" + Request.QueryString["pagesize"];
            }

            // Passing true ends the current response after the redirect.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + action, true);
        }

        #endregion

        protected override System.Web.UI.WebControls.Repeater RpMainData
        {
            // Hands the repeater to the base page, which binds data and the pager to it.
            get { return this.myRepeater; }
        }
    }
}
