/*
 * Lists the point-card sale records of the current shop with paging, a running sales total, an
 * Excel export and a per-record cancel action. On the first GET, Page_Load fills the two
 * dropdowns, builds SqlCondition from the query string (or from today's date when there is no
 * search), and stores the record count and sales total. Later page changes arrive through
 * Act("PageTo"), which reuses SqlCondition. btnSearch_Click does not filter directly: it turns the
 * control values into a query string and redirects, so Page_Load rebuilds the condition. The Excel
 * export and the cancel action also work on the shared charge object and SqlCondition.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data;

using PRINENOR.Utils;
using PRINENOR.FX.Core.Config;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Modules.ObneVel.Core.Model.PointCard;
using PRINENOR.Modules.ObneVel.Core.Business.PointCard;
using PRINENOR.Modules.ObneVel.Core.Enums;

namespace PRINENOR.Modules.ObneVel.pointcard
{
    /// <summary>
    /// 这个界面用于编辑PointCard_Charge单据记录（只作为一个案例，尽管PointCard_Charge显然不应该提供编辑功能）。
    /// 
    /// </summary>
    public partial class pointcard_sale_editlist : BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// The one business object that does the counting, totalling, paged and unpaged reads, and
        /// cancelling for this page.
        /// </summary>
        PointCardCharge charge = new PointCardCharge();

        /// <summary>
        /// 总销售额
        /// </summary>
        protected decimal TotalCharges 
        {
            // Convert.ToDecimal returns 0 for a null object, so this reads 0 until Page_Load
            // stores the total.
            get { return Convert.ToDecimal(this.ViewState["TotalCharges"]); }
            set { this.ViewState["TotalCharges"] = value; }
        }
        
        /// <summary>
        /// All the work is inside the !IsPostBack branch, so a postback rebuilds neither the
        /// dropdowns nor the condition.
        /// </summary>
        private void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                // Types must be loaded first, because LoadPointCards reads
                // ddlPointCardType.SelectedValue. On first load that value is the empty "any type"
                // item, so every enabled card is listed.
                this.LoadPointCardTypeItems();
                this.LoadPointCards();
                this.SaveCurrentPageIndex(hfCurrPage);
                this.IfSearch = false;
                // Every later clause starts with " AND", so this shop clause must always come
                // first.
                SqlCondition = "Shop_Code='" + base.ShopCode + "'";//为避免跨门店查询数据的情况
                #region 判断是否查询，组合查询条件SqlCondition(提示模式)
                // Without the issearch key the page opens in prompt mode, showing only records
                // from today's date onward.
                if (Request.QueryString["issearch"] == null)
                {
                    //提示模式
                    txtBeginDate.Text = DateTime.Now.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    // The date text uses the invariant yyyy-MM-dd form, so the SQL literal does
                    // not depend on the server culture.
                    this.SqlCondition += " AND Charge_Date>='" + txtBeginDate.Text + "'";
                    this.IfSearch = true;
                }
                else
                {
                    //查询模式，不判断Request.QueryString["issearch"]的值，表明总是按页面传回的参数进行查询
                    int cardType = context.GetIntFromQueryString("cardtype");
                    // -1 is the value treated as "not supplied" here and for pointcardid below.
                    if (cardType != -1)
                    {
                        SqlCondition += " AND PointCard_Type='" + cardType + "'";
                        IfSearch = true;
                        try
                        {
                            ddlPointCardType.ClearSelection();
                            // FindByValue returns null for an unknown value, and the empty catch
                            // swallows the resulting exception, so the dropdown is left with
                            // nothing selected.
                            ddlPointCardType.Items.FindByValue(cardType.ToString()).Selected = true;
                        }
                        catch { }
                        //加载卡列表
                        this.LoadPointCards();
                    }
                    int pointCardID = context.GetIntFromQueryString("pointcardid");
                    if (pointCardID != -1)
                    {
                        SqlCondition += " AND PointCard_ID='" + pointCardID + "'";
                        IfSearch = true;
                        try
                        {
                            ddlPointCards.ClearSelection();
                            ddlPointCards.Items.FindByValue(pointCardID.ToString()).Selected = true;
                        }
                        catch { }
                    }
                    #region 搜索框的值
                    string keyWords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                    string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                    // A keyword filter is added only when both the keyword and the field code are
                    // present.
                    if (!String.IsNullOrEmpty(keyWords) && !String.IsNullOrEmpty(searchField))
                    {
                        SqlCondition += " AND";
                        txtKeyWords.Text = keyWords;
                        // Quotes are doubled so that the keyword stays inside the SQL string
                        // literal.
                        string keyWordsLiteral = keyWords.Replace("'", "''");
                        string searchColumn = "";
                        if (!String.IsNullOrEmpty(searchField))
                        {
                            // Field codes 1–6 map to fixed column names, and any other code
                            // throws. The column name never comes from the request itself.
                            if (searchField == "1") { searchColumn = "[Name]"; }
                            else if (searchField == "2") { searchColumn = "CardNo"; }
                            else if (searchField == "3") { searchColumn = "PointCard_Name"; }
                            else if (searchField == "4") { searchColumn = "Operator_Name"; }
                            else if (searchField == "5") { searchColumn = "BizNo"; }
                            else if (searchField == "6") { searchColumn = "PayType_Name"; }
                            
                            else
                                throw new Exception("未知的searchField:" + searchColumn);
                        }
                        // Example: searchfield=2, keywords=A1 and no search type append " AND
                        // CardNo LIKE '%A1%'".
                        SqlCondition += " " + searchColumn;
                        string searchType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                        // An empty search type falls back to a contains match. "1" gives a
                        // contains match and "2" gives an exact match.
                        if (!String.IsNullOrEmpty(searchType))
                        {
                            if (searchType == "1")
                                SqlCondition += " LIKE '%" + keyWordsLiteral + "%'";
                            else if (searchType == "2")
                                SqlCondition += " ='" + keyWordsLiteral + "'";
                        }
                        else
                            SqlCondition += " LIKE '%" + keyWordsLiteral + "%'";
                        try
                        {
                            ddlSearchField.ClearSelection();
                            ddlSearchField.Items.FindByValue(searchField).Selected = true;
                        }
                        catch { }
                        IfSearch = true;
                    }
                    #endregion
                    #region 开始日期
                    string beginDate = Request.QueryString["begindate"];
                    // Only strings that DataValidator accepts as dates are used, and they go into
                    // the SQL unchanged.
                    if (!String.IsNullOrEmpty(beginDate) && PRINENOR.Utils.DataValidator.IsDateTime(beginDate))
                    {
                        SqlCondition += " AND Charge_Date>='" + beginDate + "'";
                        txtBeginDate.Text = beginDate;
                        IfSearch = true;
                    }
                    #endregion
                    #region 截止日期
                    string endDate = Request.QueryString["enddate"];
                    if (!String.IsNullOrEmpty(endDate) && PRINENOR.Utils.DataValidator.IsDateTime(endDate))
                    {
                        // The end date is inclusive: it becomes "less than the next day", so for
                        // an end day N every time on day N matches and day N+1 does not.
                        DateTime dtEndDate = DateTime.Parse(endDate);
                        string dayAfterEndText = dtEndDate.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        SqlCondition += " AND Charge_Date<'" + dayAfterEndText + "'";
                        txtEndDate.Text = endDate;
                        IfSearch = true;
                    }
                    #endregion
                    #region 日期规则
                    // The date rule only restores the dropdown selection. It adds nothing to
                    // SqlCondition.
                    string dateRule = context.GetStringFromQueryString("daterule");
                    if (!string.IsNullOrEmpty(dateRule))
                    {
                        try
                        {
                            ddlDateRule.ClearSelection();
                            ddlDateRule.Items.FindByValue(dateRule).Selected = true;
                        }
                        catch { }
                    }
                    #endregion
                    #region 收银状态
                    string dayAccountFlag = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["dayaccountflag"]);
                    string dayAccountID = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["dayaccountid"]);
                    // The settle-account ID is added only when the flag equals SettleAccounted and
                    // the ID parses as an int. It is then put in as a number, not as a quoted
                    // string.
                    if (!string.IsNullOrEmpty(dayAccountFlag))
                    {
                        SqlCondition += " AND Settle_Account_Flag='" + dayAccountFlag.Replace("'", "''") + "'";
                        IfSearch = true;
                        if (!string.IsNullOrEmpty(dayAccountID))
                        {
                            int dayAccountIDValue;
                            if (dayAccountFlag == ((int)OperatorSettleAccountFlag.SettleAccounted).ToString("d")
                                && int.TryParse(dayAccountID, out dayAccountIDValue))
                            {
                                SqlCondition += " AND Settle_Account_ID=" + dayAccountIDValue;
                                txtDayAccountID.Text = dayAccountID;
                            }
                        }
                        try
                        {
                            ddlDayAccountFlag.ClearSelection();
                            ddlDayAccountFlag.Items.FindByValue(dayAccountFlag).Selected = true;
                        }
                        catch { }
                    }
                    #endregion
                }
                #endregion
                // Count and total are computed once, from the final condition. The total is kept
                // in ViewState so it outlives this request.
                RdCnt = charge.GetDataListCnt(SqlCondition);
                decimal totalCharges = 0.0M;
                charge.GetTotalCharges(SqlCondition, out totalCharges);
                TotalCharges = totalCharges;
            }
        }
        /// <summary>
        /// 绑定数据
        /// </summary>
        /// <param name="currPage"></param>
        private bool LoadMainData(int currPage)
        {
            try
            {
                // On SQL2000 the RID column is cast to int so that rows sort numerically rather
                // than as text.
                string sort = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) ASC" : "RID ASC";
                DataTable dt = charge.GetDataList(currPage, PageSize, SqlCondition, sort);
                BindDataAndPager(currPage, dt);
                return true;
            }
            catch (Exception ex)
            {
                // The error text goes into result and false is returned, so Act returns it to the
                // caller instead of rendering the repeater.
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }
        /// <summary>
        /// PageTo renders only the repeater's HTML into result for the requested page. Every other
        /// action expects customArg to look like "ids$remark".
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo")
            {
                if (!LoadMainData(int.Parse(pageIndex)))
                    return;
                result = new PRINENOR.Utils.Control().RenderControl(this.myRepeater);
                return;
            }
            #region 基本上，只要customArg_temp的最后一项为操作备注，那么就可以使用下面的代码块
            //这样的框架作为一个通用模板使用会比较好
            string Remark_OperateReason = customArg.Split(new char[] { '$' })[1];//取出备注
            // The part before '$' is a comma-separated id list. Example: "15$wrong card" gives the
            // id "15" and the remark "wrong card".
            string selectedID = customArg.Split(new char[] { '$' })[0];
            // An empty id list writes an ERROR| reply and Response.End stops the request, so
            // nothing below runs.
            if (selectedID.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }
            string[] cbItems = selectedID.Split(new char[] { ',' });
            #endregion
            #region 撤单
            if (actName == "CX")
            {
                // Cancelling accepts exactly one record, because selectedID is parsed as a single
                // int below.
                if (cbItems.Length > 1)
                {
                    result = CreateServerActResult("每次只能选中一项进行处理！", false);
                    return;
                }
                try
                {
                    string reason = "撤单原因：" + Remark_OperateReason;
                    string errorInfo = null;
                    // CXBill gets the operator, shop, reason and system config. When it returns
                    // false, errorInfo carries the message shown to the user.
                    if (!charge.CXBill(int.Parse(selectedID), base.EmployeeID,base.EmployeeName,base.ShopCode, reason,this.SystemConfig, out errorInfo))
                    {
                        result = CreateServerActResult("撤单失败：" + errorInfo, false);
                        return;
                    }
                    result = CreateServerActResult("撤单成功！", true);
                    return;
                }
                catch (Exception exp)
                {
                    // Exceptions such as an unparsable id are turned into a failure result rather
                    // than allowed to propagate.
                    result = CreateServerActResult("撤单失败：" + exp.Message, false);
                    return;
                }
            }
            #endregion
        }

        /// <summary>
        /// The export uses the same SqlCondition as the list, but reads all matching rows without
        /// paging.
        /// </summary>
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            string sort = "RID ASC";
            DataTable dt = charge.GetDataList(SqlCondition, sort);
            DataTable excelDt = new DataTable();
            excelDt.TableName = "计次卡销售记录";
            // This list fixes the export's column order and captions. Every ColumnName must exist
            // in dt, or the row copy below throws.
            foreach (DataColumn col in new List<DataColumn>
            { 
                new DataColumn
                { 
                    ColumnName = "BizNo", 
                    Caption = "销售单号", 
                },
                                    
                new DataColumn
                { 
                    ColumnName = "PointCard_Type", 
                    Caption = "卡类型", 
                },
                new DataColumn
                { 
                    ColumnName = "PointCard_Name", 
                    Caption = "卡名称", 
                },
                new DataColumn
                { 
                    ColumnName = "PointCard_Begin_Date", 
                    Caption = "卡生效日期", 
                },
                new DataColumn
                { 
                    ColumnName = "PointCard_End_Date", 
                    Caption = "卡过期日期", 
                },
                new DataColumn
                { 
                    ColumnName = "Pay_Amount", 
                    Caption = "销售金额", 
                },
                new DataColumn
                { 
                    ColumnName = "PayType_Name", 
                    Caption = "支付方式"
                },
                new DataColumn
                { 
                    ColumnName = "CardNo", 
                    Caption = "会员卡号"
                },
                new DataColumn
                { 
                    ColumnName = "Name", 
                    Caption = "会员姓名"
                },
                new DataColumn
                { 
                    ColumnName = "Charge_Date", 
                    Caption = "消费日期", 
                },
                new DataColumn
                { 
                    ColumnName = "Remark", 
                    Caption = "备注", 
                },
                new DataColumn
                { 
                    ColumnName = "Operator_Name", 
                    Caption = "操作员", 
                },
                new DataColumn
                { 
                    ColumnName = "Shop_Name", 
                    Caption = "门店", 
                },
            })
            {
                DataColumn newCol = new DataColumn();
                newCol.ColumnName = col.ColumnName;
                // These template columns never set DataType, so the copies keep the DataColumn
                // default, which is string.
                newCol.DataType = col.DataType;
                newCol.Caption = col.Caption;
                excelDt.Columns.Add(newCol);
            }

            foreach (DataRow row in dt.Rows)
            {
                DataRow newRow = excelDt.NewRow();
                foreach (DataColumn col in excelDt.Columns)
                {
                    newRow[col.ColumnName] = row[col.ColumnName];
                    
                    // The numeric card type is replaced with its display text, overwriting the raw
                    // value copied just above.
                    if (col.ColumnName == "PointCard_Type")
                    {
                        newRow[col.ColumnName] = PointCardTypeConverter.Convert_Value_ToText(row[col.ColumnName].ToString());
                    }
                }
                excelDt.Rows.Add(newRow);
            }
            List<DataTable> dtList = new List<DataTable>();
            dtList.Add(excelDt);
            // The table name doubles as the export title, and a single-sheet list is passed.
            ExcelHelper.ExportToExcel_AspNet(excelDt.TableName, dtList, "");
        }

        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            string cardType = ddlPointCardType.SelectedValue;
            string pointCardID = ddlPointCards.SelectedValue;
            // A textbox still showing its tooltip placeholder counts as empty, so the placeholder
            // text is never searched for.
            string keywords = txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : txtKeyWords.Text.Trim();
            string searchField = ddlSearchField.SelectedValue;
            string searchType = "1";//原是搜索框旁边的单选钮组，取消后，保留默认值
            string dateRule = ddlDateRule.SelectedValue;
            string beginDate = txtBeginDate.Text.Trim();
            string endDate = txtEndDate.Text.Trim();
            string dayAccountFlag = ddlDayAccountFlag.SelectedValue;
            string dayAccountID = txtDayAccountID.Text.Trim() == dayAccountID_ToolTip ? "" : txtDayAccountID.Text.Trim();

            // Only the keywords are URL-encoded, and the other values go in as they are.
            // issearch=1 makes Page_Load take the search branch.
            string searchPara = "cardtype=" + cardType
                + "&pointcardid=" + pointCardID
                + "&keywords=" + Server.UrlEncode(keywords)
                + "&searchfield=" + searchField
                + "&seachtype=" + searchType
                + "&begindate=" + beginDate
                + "&enddate=" + endDate
                + "&daterule=" + dateRule
                + "&dayaccountflag=" + dayAccountFlag
                + "&dayaccountid=" + dayAccountID
                + "&issearch=1";
            #region PageSize

            // An existing pagesize is carried over, so searching does not reset the page size.
            if (!String.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                searchPara += "&pagesize=" + Request.QueryString["pagesize"];
            }
            #endregion

            // The redirect with endResponse true ends this request. The new GET then runs
            // Page_Load's first-load path with these parameters.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + searchPara, true);
        }

        /// <summary>
        /// 产品大类下拉菜单索引改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void ddlPointCardType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The card list is rebuilt for the new type before searching, and LoadPointCards
            // clears the items. As a result, the card selection becomes the empty placeholder.
            this.LoadPointCards();
            btnSearch_Click(sender, e);
        }
        /// <summary>
        /// Point_Card卡下拉菜单索引改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void ddlPointCards_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnSearch_Click(sender, e);
        }

        //计次卡类型下拉框
        public void LoadPointCardTypeItems()
        {
            // The first item has an empty value, which LoadPointCards and the search treat as "any
            // type".
            ddlPointCardType.Items.Add(new ListItem("计次卡类型", ""));
            Array arrPointCardType = Enum.GetValues(typeof(PointCardType));
            // Each enum value is unboxed as int. Its number is the item value, and the converter
            // supplies the text.
            foreach (int pointCardType in arrPointCardType)
            {
                ListItem item = new ListItem(PointCardTypeConverter.Convert_Value_ToText(pointCardType.ToString()),
                    pointCardType.ToString());
                ddlPointCardType.Items.Add(item);
            }
        }
        //计次卡下拉框
        public void LoadPointCards()
        {
            // Items are cleared first, because this runs on first load and again when the type
            // changes.
            ddlPointCards.Items.Clear();
            string where = "";
            //计次卡类型
            if (!string.IsNullOrEmpty(ddlPointCardType.SelectedValue))
            {
                where += " AND PointCard_Type='" + ddlPointCardType.SelectedValue + "'";
            }
            // Only enabled cards are listed, narrowed by type when one is selected, and sorted by
            // type and then by id.
            DataTable dt = new PRINENOR.Modules.ObneVel.Core.Business.PointCard.PointCard().GetDataList(
                "Status='" + ((int)PointCardStatus.Enabled).ToString("d") + "'" + where,
                "PointCard_Type,PointCard_ID ASC");
            this.ddlPointCards.DataSource = dt;
            this.ddlPointCards.DataTextField = "PointCard_Name";
            this.ddlPointCards.DataValueField = "PointCard_ID";
            ddlPointCards.DataBind();
            // The placeholder is inserted after DataBind, because binding replaces all the items.
            this.ddlPointCards.Items.Insert(0, new ListItem("==计次卡==", ""));
        }

        #region 撤单Icon

        /// <summary>
        /// Returns the cancel link HTML, or an empty string when billType is NormalBill or
        /// billStatus is Canceled. Statuses are compared as their numeric strings.
        /// </summary>
        protected string ShowCXIcon(string key, string bizNo, string billStatus, string billType)
        {
            //已撤单、已作废的单据不显示撤单icon
            //系统单据不显示撤单icon
            if (billType == ((int)BillType.NormalBill).ToString("d")
                || (billStatus == ((int)BillStatus.Canceled).ToString("d"))
                )
            {
                return "";
            }

            // key and bizNo are written straight into the scx JavaScript call in the onclick
            // attribute.
            return "<a href=\"#\" onclick=\"javascript:scx('" + key + "','" + bizNo + "');\">"
                + "<img src=\"/admin/icons/undo.png\" alt=\"撤单\"/></a>";
        }

        /// <summary>
        /// Hands myRepeater to the base page as the repeater it binds and pages.
        /// </summary>
        protected override System.Web.UI.WebControls.Repeater RpMainData
        {
            get { return myRepeater; }
        }
        
        #endregion
    }
}
