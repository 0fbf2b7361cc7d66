/*
 * Lists point-card sale records with a grand total, paging, Excel export and single-bill
 * cancellation. The first request builds a SQL WHERE clause in SqlCondition, either from the query
 * string or, by default, the current shop from today on. It then stores the row count in RdCnt and
 * the amount total in TotalCharges. The search button and the dropdown changes never filter
 * directly: they encode the controls into a query string with issearch=1 and redirect, so every
 * filter passes through Page_Load. Page changes and cancellations arrive through Act: "PageTo"
 * binds one page and renders the repeater into result, and "CX" cancels one bill through CXBill.
 * Export reads every matching row with the same SqlCondition.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Web;
using System.Web.UI.WebControls;
using System.Data;
using PRINENOR.Modules.ObneVel.Core.Business.Basic;
using PRINENOR.Modules.ObneVel.Core.Business.PointCard;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Utils;
using PRINENOR.FX.Core.Config;
using PRINENOR.Modules.ObneVel.pointcard;

namespace PRINENOR.Modules.ObneVel.query
{
    /// <summary>
    /// 查询界面：计次卡销售查询
    /// </summary>
    public partial class pointcard_sale_list : BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// The total is kept in ViewState so it survives later postbacks and ajax calls. Before it
        /// is set, Convert.ToDecimal(null) yields 0.
        /// </summary>
        protected decimal TotalCharges
        {
            get
            {
                return Convert.ToDecimal(ViewState["TotalCharges"]);

            }
            set
            {
                ViewState["TotalCharges"] = value;

            }
        }

        PointCardCharge charge = new PointCardCharge();
        private void Page_Load(object sender, EventArgs e)
        {
            // The filter is built only on a non-postback request, and the redirect from
            // btnSearch_Click always produces one.
            if (!Page.IsPostBack)
            {

                #region 门店权限控制

                // Single-shop installations cannot change or clear the shop filter.
                if (PRINENOR.FX.Core.SystemInfo.SoftInfo.SoftType == PRINENOR.BizComponents.CommonEntities.Enums.SoftType.SingleShop)
                {
                    txtShop.Enabled = false;
                    btnViewAllShop.Enabled = false;
                }
                #endregion

                // The card type list must exist before LoadPointCards runs, because LoadPointCards
                // filters on its selection. At this point the placeholder is selected, so every
                // enabled card is loaded.
                LoadPointCardTypeItems();

                LoadPointCards();
                SaveCurrentPageIndex(hfCurrPage);

                #region 组装sql条件并绑定数据

                IfSearch = false;
                // "1>0" is always true, so every later filter can be appended uniformly as " AND
                // ...".
                SqlCondition = "1>0";

                // Without issearch the page shows the current shop from today on. For example,
                // shop S1 gives "1>0 AND Shop_Code='S1' AND Charge_Date>='<today as yyyy-MM-dd>'".
                if (Request.QueryString["issearch"] == null)
                {                   
                    //当前门店
                    txtShop.Text = ShopName;
                    this.txtShop_hiddenValue.Value = ShopCode;

                    //当前日期
                    txtBeginDate.Text = DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

                    SqlCondition += " AND " + " Shop_Code='" + txtShop_hiddenValue.Value + "'"
                        + " AND " + " Charge_Date>='" + txtBeginDate.Text + "'";

                    IfSearch = true;
                }
                else
                {
                    #region shopCode

                    string shopCode = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["shopCode"]);
                    if (!string.IsNullOrEmpty(shopCode))
                    {
                 
                        SqlCondition += " AND " + " Shop_Code='" + shopCode + "'";
                        IfSearch = true;

                        try
                        {
                            // A failed shop lookup is swallowed: the Shop_Code filter still
                            // applies, but the text box is not updated.
                            string shopName = (new ShopDict()).GetEntity(shopCode).Shop_Name;
                            if (!string.IsNullOrEmpty(shopName))
                            {
                                txtShop.Text = shopName;
                                txtShop_hiddenValue.Value = shopCode;
                            }
                        }
                        catch
                        { }
                    }

                    #endregion                    

                    #region cardtype


                    // A result of -1 is treated as "no card type given".
                    int cardType = context.GetIntFromQueryString("cardtype");
                    if (cardType != -1)
                    {

                        SqlCondition += " AND " + " PointCard_Type='" + cardType + "'";
                        IfSearch = true;
                        try
                        {
                            ddlPointCardType.ClearSelection();
                            ddlPointCardType.Items.FindByValue(cardType.ToString()).Selected = true;
                        }
                        catch
                        { }
                        // The card list is reloaded for the chosen type before the pointcardid
                        // block tries to select a card in it.
                        LoadPointCards();
                    }

                    #endregion

                    #region pointcardid

                    int pointCardId = context.GetIntFromQueryString("pointcardid");
                    if (pointCardId != -1)
                    {

                        SqlCondition += " AND " + " PointCard_ID='" + pointCardId + "'";
                        IfSearch = true;
                        try
                        {
                            ddlPointCards.ClearSelection();
                            ddlPointCards.Items.FindByValue(pointCardId.ToString()).Selected = true;
                        }
                        catch
                        { }
                    }


                    #endregion

                    #region keywords && searchfield && searchtype

                    string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                    string searchfield = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                    //根据关键词 的 检索类型 构建SQL条件
                    if (!string.IsNullOrEmpty(keywords)
                        && !string.IsNullOrEmpty(searchfield)
                        )
                    {
                        // With keywords=abc, searchfield=1 and no searchtype, the clause appended
                        // here and below reads " AND [Name] LIKE '%abc%'".
                        SqlCondition += " AND";

                        //赋值关键词
                        txtKeyWords.Text = keywords;

                        //取得对应的查询字段
                        string searchField = "";
                        // This is always true here because the outer condition already requires
                        // searchfield.
                        if (!string.IsNullOrEmpty(searchfield))//对象类型的i编号，各种小类取决于软件版本
                        {
                            if (searchfield == "1")
                            {
                                searchField = "[Name]";
                            }
                            else if (searchfield == "2")
                            {
                                searchField = "CardNo";
                            }
                            else if (searchfield == "3")
                            {
                                searchField = "PointCard_Name";
                            }
                            else if (searchfield == "4")
                            {
                                searchField = "Operator_Name";
                            }
                            else if (searchfield == "5")
                            {
                                searchField = "BizNo";
                            }
                            else if (searchfield == "6")
                            {
                                searchField = "PayType_Name";
                            }
                            else
                            {
                                // Any searchfield code other than 1 to 6 throws and stops the page
                                // load.
                                throw new Exception("未知的searchField:" + searchField);
                            }
                        }


                        SqlCondition += " " + searchField;

                        //检索类型
                        string searchType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                        // Search type "1" means contains and "2" means exact match. When no type
                        // is given, contains is used.
                        if (!string.IsNullOrEmpty(searchType))
                        {

                            if (searchType == "1")
                            {
                                SqlCondition += " LIKE '%" + keywords + "%'";

                            }
                            else if (searchType == "2")
                            {
                                SqlCondition += " ='" + keywords + "'";
                            }

                        }
                        else
                        {
                            SqlCondition += " LIKE '%" + keywords + "%'";
                        }                    

                        try
                        {
                            ddlSearchField.ClearSelection();
                            ddlSearchField.Items.FindByValue(searchfield).Selected = true;

                        }
                        catch
                        {

                        }
                        #endregion

                        IfSearch = true;
                    }
           
                    //对开始日期和截至日期做处理
                    string beginDate = Request.QueryString["begindate"];
                    // The begin date is inclusive and is compared as the text that was passed in.
                    if (!string.IsNullOrEmpty(beginDate)
                        && DataValidator.IsDateTime(beginDate)
                        )
                    {
                        SqlCondition += " AND " + " Charge_Date>='" + beginDate + "'";

                        //绑定界面开始日期控件
                        txtBeginDate.Text = beginDate;

                        IfSearch = true;
                    }

                    string endDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(endDate)
                        && DataValidator.IsDateTime(endDate)
                        )
                    {
                        DateTime dtEndDate = DateTime.Parse(endDate);

                        // The end date is made exclusive of the following day. An end date of day
                        // D becomes Charge_Date < D+1, which includes records at any time on D.
                        string strEndDate = dtEndDate.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                        SqlCondition += " AND " + " Charge_Date<'" + strEndDate + "'";

                        //绑定界面截至日期控件
                        txtEndDate.Text = endDate;

                        IfSearch = true;
                    }

                    // The date rule only restores the dropdown and adds no condition.
                    string dateRule = context.GetStringFromQueryString("daterule");
                    if (!string.IsNullOrEmpty(dateRule)
                        )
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

                    //日结标识
                    string dayAccountFlag = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["dayaccountflag"]);
                    string dayAccountID = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["dayaccountid"]);
                    if (!string.IsNullOrEmpty(dayAccountFlag)
                        )
                    {
                        SqlCondition += " AND " + " Settle_Account_Flag='" + dayAccountFlag + "'";
                        IfSearch = true;

                        long dayAccountIdValue;
                        // The settlement ID is applied only when the flag is SettleAccounted and
                        // the ID parses as a long. It is then written unquoted in invariant
                        // digits.
                        if (!string.IsNullOrEmpty(dayAccountID) && dayAccountFlag == ((int)(OperatorSettleAccountFlag.SettleAccounted)).ToString("d")
                            && long.TryParse(dayAccountID, NumberStyles.Integer, CultureInfo.InvariantCulture, out dayAccountIdValue))
                        {
                            SqlCondition += " AND " + " Settle_Account_ID=" + dayAccountIdValue.ToString(CultureInfo.InvariantCulture);
                            txtDayAccountID.Text = dayAccountID;
                        }

                        try
                        {
                            ddlDayAccountFlag.ClearSelection();
                            ddlDayAccountFlag.Items.FindByValue(dayAccountFlag).Selected = true;

                        }
                        catch
                        {

                        }
                    }
                }


                //先求出数据总数           
                RdCnt = charge.GetDataListCnt(SqlCondition);

                //根据筛选条件得到流水合计
                decimal totalAmount = 0.0M;
                // The total covers every row matching SqlCondition, not just the current page.
                charge.GetTotalCharges(SqlCondition, out totalAmount);
                TotalCharges = totalAmount;

                #endregion
            }

        }

        #region 界面控件事件

        /// <summary>
        /// 构造装载数据的方法
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <returns>成功返回true,失败返回false且会在result属性中返回错误信息</returns>
        private bool LoadMainData(int currPage)
        {
            try
            {
                // On SQL2000 the cast makes RID sort numerically, for example 9 before 10 instead
                // of "10" before "9".
                string orderby = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) ASC" : "RID ASC";

                //绑定会员充值记录
                DataTable dtFee = charge.GetDataList(currPage, PageSize, SqlCondition, orderby);
                BindDataAndPager(currPage, dtFee);
                return true;
            }
            catch (Exception ex)
            {
                // The error goes into result, and Act returns without rendering the repeater.
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 执行ajax请求操作（装载数据、撤单）
        /// </summary>
        /// <param name="actName">操作名称</param>
        protected override void Act(string actName, string customArg, string pageIndex)
        {

            switch (actName)
            {
                //装载数据
                case "PageTo":
                    // If loading fails, result already holds the error text. On success, result
                    // becomes the rendered repeater HTML.
                    if (!LoadMainData(int.Parse(pageIndex))) return;
                    result = new PRINENOR.Utils.Control().RenderControl(myRepeater);
                    break;
                // customArg has the form "ids$reason", so "15$wrong card" gives argument "15" and
                // strParam "wrong card". Without a '$', indexing [1] throws
                // IndexOutOfRangeException.
                default:
                    //取得附加参数（撤单原因）
                    string strParam = customArg.Split('$')[1];
                    //取得主键
                    string argument = customArg.Split('$')[0];
                    // An empty ID list writes an error and ends the response immediately.
                    if (argument.Length == 0)
                    {
                        Response.Write("ERROR|参数[ids]的长度为0!");
                        Response.End();
                    }
                    string[] arrId = argument.Split(',');
 
                    #region 撤单

                    if (actName == "CX")
                    {
                        // Only one bill can be cancelled per request.
                        if (arrId.Length > 1)
                        {
                            result = CreateServerActResult("每次只能选中一项进行处理！", false);
                            return;
                        }

                        try
                        {
                            string _strMemo = "撤单原因：" + strParam;
                            string errorInfo = null;
                            // The single ID must parse as an int. Otherwise int.Parse throws and
                            // the catch reports the failure.
                            bool iResult = charge.CXBill(int.Parse(argument), EmployeeID, EmployeeName, ShopCode, _strMemo, SystemConfig, out errorInfo);
                           
                            if (!iResult)
                            {
                                result = CreateServerActResult(("撤单失败：" + errorInfo), false);

                            }
                            else
                            {
                                result = CreateServerActResult("撤单成功！", true);
                            }
                        }
                        catch (Exception ex)
                        {
                            result = CreateServerActResult("撤单失败：" + ex.Message, false);
                        }
                    }
                    #endregion
                    break;

            }
        }

        /// <summary>
        /// 事件服务器端处理动作，导出全部
        /// </summary>
        /// <param name="sender">源对象</param>
        /// <param name="e">事件参数</param>
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            #region 取得数据

            // The export is not paged: it covers every row matching the current filter.
            string orderby = "RID ASC";
            DataTable dt = charge.GetDataList(SqlCondition, orderby);

            #endregion

            #region 数据列处理（导出指定列并指定列首；导出数据的数据表的名称无效。）

            DataTable newDt = new DataTable();
            newDt.TableName = "计次卡销售记录";

            #region 数据初始化及其他准备

            // This list fixes the export's column order and captions. A new DataColumn defaults to
            // string type, so dates and amounts are exported as text.
            List<DataColumn> cols = new List<DataColumn>()
           {
               new DataColumn(){ ColumnName ="BizNo" ,Caption="销售单号" },
                new DataColumn(){ ColumnName ="PointCard_Type" ,Caption="卡类型" },
                 new DataColumn(){ ColumnName ="PointCard_Name" ,Caption="卡名称" },
                 new DataColumn(){ ColumnName ="PointCard_Begin_Date" ,Caption="卡生效日期" },
                 new DataColumn(){ ColumnName ="PointCard_End_Date" ,Caption="卡过期日期" },
               new DataColumn(){ ColumnName ="Pay_Amount" ,Caption="销售金额" },
               new DataColumn(){ ColumnName ="PayType_Name" ,Caption="支付方式" },
               new DataColumn(){ ColumnName ="CardNo" ,Caption="会员卡号" },
               new DataColumn(){ ColumnName ="Name" ,Caption="会员姓名" },
               new DataColumn(){ ColumnName ="Charge_Date" ,Caption="消费日期" },         
               new DataColumn(){ ColumnName ="Remark" ,Caption="备注" },                            
               new DataColumn(){ ColumnName ="Operator_Name" ,Caption="操作员" },              
               new DataColumn(){ ColumnName ="Shop_Name" ,Caption="门店" }  
           };

            #endregion

            #region 创建其数据结构

            foreach (DataColumn f in cols)
            {
                DataColumn newColumn = new DataColumn();
                newColumn.ColumnName = f.ColumnName;
                newColumn.DataType = f.DataType;
                newColumn.Caption = f.Caption;
                newDt.Columns.Add(newColumn);
            }
            #endregion

            #region 对数据列值进行处理

            foreach (DataRow dr in dt.Rows)
            {
                DataRow newdr = newDt.NewRow();
                foreach (DataColumn f in newDt.Columns)
                {
                    // Values are copied by column name. A column missing from the source table
                    // makes the indexer throw ArgumentException.
                    newdr[f.ColumnName] = dr[f.ColumnName];


                    if (f.ColumnName == "PointCard_Type")
                    {
                        // The card type code is replaced with its display text.
                        newdr[f.ColumnName] = PointCardTypeConverter.Convert_Value_ToText(dr[f.ColumnName].ToString());
                    }

                }

                newDt.Rows.Add(newdr);
            }
            #endregion          
            #endregion

            #region 数据导出（导出到指定表名的工作簿）

            List<DataTable> listDt = new List<DataTable>();
            listDt.Add(newDt);

            //导出数据
            ExcelHelper.ExportToExcel_AspNet(newDt.TableName, listDt, "");

            #endregion
        }

        /// <summary>
        /// 事件服务器端处理动作，执行查询
        /// </summary>
        /// <param name="sender">触发事件的对象</param>
        /// <param name="e">事件参数</param>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            #region 取得关键词及其检索类型 和门店

            string shopCode = this.txtShop_hiddenValue.Value;
            string cardType = ddlPointCardType.SelectedValue;
            string pointCardId = this.ddlPointCards.SelectedValue; 

            // When the box still shows its tooltip text, it counts as empty.
            string keywords = this.txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : this.txtKeyWords.Text.Trim();
            string searchfield = this.ddlSearchField.SelectedValue;
            string searchtype = "1";


            #endregion


            #region 取得日期范围和相关类型


            string dateRule = ddlDateRule.SelectedValue;
            string beginDate = txtBeginDate.Text.Trim();
            string endDate = txtEndDate.Text.Trim();

            //对日结标识和相关日结id进行处理
            string dayAccountFlag = ddlDayAccountFlag.SelectedValue;
            // The same tooltip check applies to the settlement ID box.
            string dayAccountID = this.txtDayAccountID.Text.Trim() == dayAccountID_ToolTip ? "" : this.txtDayAccountID.Text.Trim();
            #endregion

            //查询参数           
            var qs = "shopCode=" + shopCode + "&cardtype=" + cardType + "&pointcardid=" + pointCardId;          
            //关键词
            qs += "&keywords=" + Server.UrlEncode(keywords) + "&searchfield=" + searchfield + "&seachtype=" + searchtype;

            //对时间日期进行处理
            qs += "&begindate=" + beginDate + "&enddate=" + endDate + "&daterule=" + dateRule + "&dayaccountflag=" + dayAccountFlag + "&dayaccountid=" + dayAccountID;

            // issearch=1 forces Page_Load into the query-string branch even when every other value
            // is empty. An existing pagesize is carried over.
            qs += "&issearch=1";
            if (!String.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                qs += "&pagesize=" + Request.QueryString["pagesize"];
            }
            // Redirecting with endResponse true stops this request, and the new GET rebuilds the
            // filter.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + qs, true);
        }

        /// <summary>
        /// 计次卡类型 改变
        /// </summary>
        /// <param name="sender">源对象</param>
        /// <param name="e">事件参数</param>
        protected void ddlPointCardType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Rebinding clears the card selection back to the placeholder, so the following search
            // drops any earlier card filter.
            this.LoadPointCards();
            btnSearch_Click(sender, e);
        }
        /// <summary>
        /// 计次卡 选择改变
        /// </summary>
        /// <param name="sender">源对象</param>
        /// <param name="e">事件参数</param>
        protected void ddlPointCards_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing the card only triggers the same redirect search.
            btnSearch_Click(sender, e);
        }
        #endregion

        #region 自定义的方法

        /// <summary>
        /// 装在计次卡类型
        /// </summary>
        public void LoadPointCardTypeItems()
        {
            // The placeholder's empty value tells LoadPointCards not to filter by type.
            ddlPointCardType.Items.Add(new ListItem("计次卡类型", ""));

            var values = Enum.GetValues(typeof(PointCardType));
            // Each PointCardType value's number becomes both the item value and the converter's
            // lookup key.
            foreach (int v in values)
            {
                ListItem item = new ListItem(PointCardTypeConverter.Convert_Value_ToText(v.ToString()), v.ToString());
                ddlPointCardType.Items.Add(item);
            }

        }
        /// <summary>
        /// 绑定计次卡（根据条件的变动绑定）
        /// </summary>
        public void LoadPointCards()
        {
            // The list is rebuilt from scratch, which also discards any previous selection.
            ddlPointCards.Items.Clear();
            string strCondition = "";

            if (!string.IsNullOrEmpty(ddlPointCardType.SelectedValue))
            {
                strCondition += " AND PointCard_Type='" + ddlPointCardType.SelectedValue + "'";
            }
            // Only enabled cards are listed, grouped by type and then by ID.
            DataTable dt = new PointCard().GetDataList("Status='" + ((int)(PointCardStatus.Enabled)).ToString("d") + "'" + strCondition, "PointCard_Type,PointCard_ID ASC");
            ddlPointCards.DataSource = dt;
            ddlPointCards.DataTextField = "PointCard_Name";
            ddlPointCards.DataValueField = "PointCard_ID";
            ddlPointCards.DataBind();

            // The placeholder is inserted after binding so it is always first and carries the
            // empty "no card" value.
            ddlPointCards.Items.Insert(0, new ListItem("==计次卡==",""));

        }

        /// <summary>
        /// 显示撤单图标（退货单或已删除的单据不显示）
        /// </summary>
        /// <param name="key">单据主键</param>
        /// <param name="bizNo">单号</param>
        /// <param name="billStatus">单据状态</param>
        /// <param name="billType">单据类型</param>
        /// <returns>撤单图标的html</returns>
        protected string ShowCXIcon(string key, string bizNo, string billStatus, string billType)
        {
            // Cancellation bills and bills already cancelled get no undo icon.
            if(billType == ((int)(BillType.CXBill)).ToString("d") || billStatus==((int)(BillStatus.Canceled)).ToString("d"))
            {
                return "";
            }

            // The key and bizNo are placed inside the scx JavaScript call, which supplies the ID
            // part of the "ids$reason" argument that Act receives.
            return "<a href=\"#\" onclick=\"javascript:scx('" + key + "','" + bizNo + "');\"><img src=\"/admin/icons/undo.png\" alt=\"撤单\"/></a>";
        }

        #endregion       

        /// <summary>
        /// 得到主数据集的控件
        /// </summary>
        protected override Repeater RpMainData
        {
            // The repeater is exposed to the base class, and "PageTo" renders it.
            get { return this.myRepeater; }
        }
    }
}
