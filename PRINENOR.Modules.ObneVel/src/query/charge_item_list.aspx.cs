/*
 * Lists charge item records with filters, paging, summary totals and Excel export. On the first
 * GET, Page_Load turns query-string values, or defaults of the current shop and today onwards,
 * into a SQL WHERE string in SqlCondition and a sort in OrderBy. From these it stores the row
 * count and money totals. The search button and dropdown changes do not filter directly: they
 * redirect to this page with every filter in the query string, so the next GET rebuilds the
 * condition. Paging requests go through Act to LoadMainData, and export reads every matching row
 * using the same SqlCondition and OrderBy.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core.Business;
using PRINENOR.Modules.ObneVel.Core.Business.Basic;
using PRINENOR.Modules.ObneVel.Core.Business.Consume;
using static PRINENOR.Modules.ObneVel.Core.Business.Member;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Modules.ObneVel.Core;
using PRINENOR.Modules.ObneVel.Core.Enums;
using Dalrora.UPMS.API;

using SystemInfo = PRINENOR.FX.Core.SystemInfo;
namespace PRINENOR.Modules.ObneVel.query
{
    public partial class charge_item_list : BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// Data source for the count, the totals, the page rows and the export, all driven by the
        /// same SqlCondition string.
        /// </summary>
        ChargeMaster chargeBook = new ChargeMaster();
        /// <summary>
        /// Kept in ViewState so the total computed on the first load survives postbacks.
        /// Convert.ToDecimal turns a missing entry (null) into 0.
        /// </summary>
        protected decimal TotalCharges   //消费总额
        {
            get
            {
                return Convert.ToDecimal(this.ViewState["TotalCharges"]);
            }
            set
            {
                ViewState["TotalCharges"] = value;
            }

        }
        /// <summary>
        /// Same ViewState pattern as TotalCharges, holding the discount total from the same
        /// statistics call.
        /// </summary>
        protected decimal TotalDiscountAmount  //优惠总额
        {
            get
            {
                return Convert.ToDecimal(this.ViewState["TotalDiscountAmount"]);
            }
            set
            {
                ViewState["TotalDiscountAmount"] = value;
            }

        }
        /// <summary>
        /// All the work runs only on a non-postback request. Later postbacks rely on the values
        /// stored here and on redirects from btnSearch_Click, which arrive as fresh GETs.
        /// </summary>
        private void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                #region 权限
                // When SoftType is "1", the shop picker is locked. Further down, the shop code
                // from the query string is also ignored in favour of the page's own ShopCode.
                if (SystemInfo.SoftInfo.SoftType == "1")
                {
                    this.txtShop.Enabled = false;
                    this.btnViewAllShop.Enabled = false;
                }
                #endregion

                LoadChargeBizTypeItems();
                LoadCustomerTypeItems();

                SaveCurrentPageIndex(hfCurrPage);

                IfSearch = false;
                // An always-true seed, so each filter below can simply append " AND ..." without
                // checking whether an earlier filter was added.
                SqlCondition = "1>0";
                // LoadMainData rewrites only this exact string and "RID DESC" for SQL2000, so any
                // change to the default must keep that match in step.
                OrderBy = "RID ASC";


                #region 加载查询条件
                // No issearch parameter means the page was not reached through a search redirect.
                // It then defaults to the user's own shop and records from today onwards, giving
                // "1>0 AND Shop_Code='code' AND Operate_Date>='yyyy-MM-dd'".
                if (Request.QueryString["issearch"] == null)
                {
                    txtShop.Text = this.ShopName;
                    txtShop_hiddenValue.Value = this.ShopCode;

                    // The invariant culture keeps the date in yyyy-MM-dd form whatever the
                    // server's regional settings are.
                    this.txtBeginDate.Text = DateTime.Now.ToString("yyyy-MM-dd",System.Globalization.CultureInfo.InvariantCulture);
                    SqlCondition = SqlCondition
                        + " AND Shop_Code='" + txtShop_hiddenValue.Value + "' "
                        + " AND Operate_Date>='" + txtBeginDate.Text + "'";

                    IfSearch = true;
                }
                else
                {
                    #region 门店
                    string shopCode = SystemInfo.SoftInfo.SoftType == "1" ? this.ShopCode : SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["shopCode"]);

                    if (!string.IsNullOrEmpty(shopCode))
                    {
                        // EscapeSqlText doubles any single quote, so the shop code stays inside
                        // its quoted SQL literal.
                        SqlCondition = SqlCondition + " AND Shop_Code='" + EscapeSqlText(shopCode) + "'";
                        IfSearch = true;

                        // The lookup only fills the shop textbox with a display name. If it fails,
                        // or the name is empty, the filter still applies but the textbox keeps its
                        // previous contents.
                        try
                        {
                            ShopDict shopdictObj=new ShopDict();
                            string shopName =shopdictObj.GetEntity(shopCode).Shop_Name;
                            if (!string.IsNullOrEmpty(shopName))
                            {
                                txtShop.Text = shopName;
                                txtShop_hiddenValue.Value = shopCode;
                            }
                        }
                        catch { }
                    }
                    #endregion

                    #region 收银方式
                    // -1 is the value treated as "no filter". Only an integer reaches the SQL
                    // text, and its ToString is appended.
                    int chargebiztype = context.GetIntFromQueryString("chargebiztype");
                    if (chargebiztype != -1)
                    {
                        SqlCondition = SqlCondition
                            + " AND Charge_Biz_Type='" + chargebiztype.ToString() + "'";
                        IfSearch = true;

                        try
                        {
                            this.ddlChargeBizType.ClearSelection();
                            // FindByValue returns null when no item has that value, and the
                            // resulting NullReferenceException is swallowed. The filter stays in
                            // effect even though the dropdown cannot show it.
                            this.ddlChargeBizType.Items.FindByValue(chargebiztype.ToString()).Selected = true;
                        }
                        catch { }
                    }
                    #endregion

                    #region 顾客类型
                    int customertype = context.GetIntFromQueryString("customertype");
                    if (customertype!= -1)
                    {
                        SqlCondition = SqlCondition
                            + " AND Customer_Type='" + customertype.ToString() + "'";
                        IfSearch = true;

                        try
                        {
                            this.ddlCustomerType.ClearSelection();
                            this.ddlCustomerType.Items.FindByValue(customertype.ToString()).Selected = true;
                        }
                        catch { }
                    }
                    #endregion

                    #region 查询字段和关键词
                    string keyWords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                    string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);

                    // A keyword filter is added only when both the keyword and the field code are
                    // present. Either one alone is ignored.
                    if (!string.IsNullOrEmpty(keyWords) && !string.IsNullOrEmpty(searchField))
                    {
                        SqlCondition = SqlCondition + " AND";
                        txtKeyWords.Text = keyWords;
                        string searchField_DB = "";

                        #region 填充查找字段
                        if (!string.IsNullOrEmpty(searchField))
                        {
                            // Maps the numeric field code sent by the search form to a column
                            // name. An unknown code throws, which aborts the whole page load.
                            switch (searchField)
                            {
                                case "1":
                                    searchField_DB = "Item_Code";
                                    break;
                                case "2":
                                    searchField_DB = "Item_Name";
                                    break;
                                case "3":
                                    searchField_DB = "[Name]";  //因为name是关键词，需要加上[]
                                    break;
                                case "4":
                                    searchField_DB = "CardNo";
                                    break;
                                case "5":
                                    searchField_DB = "Operator_Name";
                                    break;
                                case "6":
                                    searchField_DB = "BizNo";
                                    break;
                                case "7":
                                    searchField_DB = "Waiter_Code";
                                    break;
                                case "8":
                                    searchField_DB = "Waiter_Name";
                                    break;

                                default:
                                    throw new System.Exception("未知的searchField:" + searchField);
                            }
                        }
                        #endregion

                        // The clause is built in pieces: " AND", then the column, then the
                        // comparison. For example, searchfield 2 with keyword abc and no
                        // searchtype gives " AND Item_Name LIKE '%abc%'".
                        SqlCondition = SqlCondition + " " + searchField_DB;

                        string searchtype = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                        if (!string.IsNullOrEmpty(searchtype))
                        {
                            // "1" gives a contains match and "2" an exact match. When searchtype
                            // is absent, the contains match below is used.
                            switch (searchtype)
                            {
                                case "1":
                                    SqlCondition = SqlCondition + " LIKE '%" + EscapeSqlText(keyWords) + "%'";
                                    break;
                                case "2":
                                    SqlCondition = SqlCondition + " ='" + EscapeSqlText(keyWords) + "'";
                                    break;

                            }
                        }
                        else
                        {
                            SqlCondition = SqlCondition + " LIKE '%" + EscapeSqlText(keyWords) + "%'";
                        }


                        try
                        {
                            this.ddlSearchField.ClearSelection();
                            this.ddlSearchField.Items.FindByValue(searchField).Selected = true;
                        }
                        catch { }


                        IfSearch = true;
                    }
                    #endregion

                    #region 时间范围
                    string begindate = Request.QueryString["begindate"];
                    if (!string.IsNullOrEmpty(begindate) && DataValidator.IsDateTime(begindate))
                    {
                        // Normalised to a full invariant timestamp, so the lower bound compares at
                        // second precision from the given moment.
                        string begindateString = DateTime.Parse(begindate).ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                        SqlCondition = SqlCondition + " AND Operate_Date>='" + begindateString + "'";
                        this.txtBeginDate.Text = begindate;
                        IfSearch = true;
                    }
                    string enddate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(enddate) && DataValidator.IsDateTime(enddate))
                    {
                        DateTime enddateTemp = DateTime.Parse(enddate);
                        // The upper bound is exclusive and set to the day after the end date. For
                        // example, an end date of day N becomes Operate_Date<'N+1', so records at
                        // any time on day N are included.
                        string enddateString = enddateTemp.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        SqlCondition = SqlCondition + " AND Operate_Date<'" + enddateString + "'";
                        this.txtEndDate.Text = enddate;
                        IfSearch = true;
                    }
                    // The date rule only restores the dropdown selection and adds nothing to the
                    // condition. The actual range comes from begindate and enddate.
                    string dateRule = context.GetStringFromQueryString("daterule");
                    if (!string.IsNullOrEmpty(dateRule))
                    {
                        try
                        {
                            this.ddlDateRule.ClearSelection();
                            this.ddlDateRule.Items.FindByValue(dateRule).Selected = true;
                        }
                        catch { }
                    }
                    #endregion

                    #region 日结标记
                    string dayaccountflag = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["dayaccountflag"]);
                    string dayaccountid = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["dayaccountid"]);//日结班次编号
                    // The settle flag filters on its own. The shift ID below narrows the search
                    // further only in the settled case.
                    if (!string.IsNullOrEmpty(dayaccountflag))
                    {
                        SqlCondition = SqlCondition + " AND Settle_Account_Flag='" + EscapeSqlText(dayaccountflag) + "'";

                        IfSearch = true;

                        long dayAccountIdValue;
                        // The ID is used only if it parses as a long and the flag equals the
                        // numeric ("d" format) value of SettleAccounted. The parsed number is
                        // appended unquoted, so only digits reach the SQL text.
                        if (!string.IsNullOrEmpty(dayaccountid)
                            && long.TryParse(dayaccountid, out dayAccountIdValue)
                            && dayaccountflag == OperatorSettleAccountFlag.SettleAccounted.ToString("d")
                            )    //如果传回来的日结班次编号不为空，且日结标记为已日结(因为想加快查询效率)
                        {
                            SqlCondition = SqlCondition + " AND Settle_Account_ID=" + dayAccountIdValue.ToString();
                            this.txtDayAccountID.Text = dayaccountid;
                        }

                        try
                        {
                            this.ddlDayAccountFlag.ClearSelection();
                            ddlDayAccountFlag.Items.FindByValue(dayaccountflag).Selected = true;
                        }
                        catch
                        {}
                        
                    }
                    #endregion

                    #region 排序顺序
                    string orderby = context.GetStringFromQueryString("orderby");
                    orderby = SecurityHelper.FiltrateSqlInjectionCharacters(orderby);
                    // An order value is accepted only if it matches an item already in ddlOrderBy.
                    // Its '|' separates column and direction, so "Col|DESC" becomes "Col DESC".
                    if (!string.IsNullOrEmpty(orderby) && this.ddlOrderBy.Items.FindByValue(orderby) != null)
                    {
                        this.OrderBy = orderby.Replace("|", " ");

                        try
                        {
                            this.ddlOrderBy.ClearSelection();
                            this.ddlOrderBy.Items.FindByValue(orderby).Selected = true;
                        }
                        catch { }
                    }
                    #endregion

                }
                #endregion

                // The total row count for the pager is computed once, here, from the final
                // condition.
                this.RdCnt = chargeBook.GetChargeItemDataListCnt(SqlCondition);

                #region
                //统计查询
                decimal statTotalCharges = 0.0M;
                decimal statTotalDiscountAmount = 0.0M;
                // The totals cover every row matching the condition, not only the current page,
                // and are kept in the ViewState-backed properties.
                chargeBook.GetChargeItemTotalCharges(SqlCondition, out statTotalCharges, out statTotalDiscountAmount);
                this.TotalCharges = statTotalCharges;
                this.TotalDiscountAmount = statTotalDiscountAmount;
                #endregion
            }
        }

        /// <summary>
        /// Fetches one page with the stored condition and binds it. On any exception it puts the
        /// message in result and returns false, so the caller can stop before rendering.
        /// </summary>
        private bool LoadMainData(int currPage)
        {
            try
            {
                #region OrderBy 排序的数据库类型匹配
                string orderBy = this.OrderBy;
                if (orderBy == "RID ASC")
                {
                    // On SQL2000 the default RID ordering is wrapped in a cast to int, so rows
                    // sort by RID's integer value. Any other OrderBy string passes through
                    // unchanged.
                    orderBy = (PRINENOR.FX.Core.Config.DBConfig.DBVersion == PRINENOR.FX.Core.Config.DBVersion.SQL2000) ? "cast(RID as int) ASC" : "RID ASC";
                }
                else if (orderBy == "RID DESC")
                {
                    orderBy = (PRINENOR.FX.Core.Config.DBConfig.DBVersion == PRINENOR.FX.Core.Config.DBVersion.SQL2000) ? "cast(RID as int) DESC" : "RID DESC";
                }
                #endregion

                DataTable dt = chargeBook.GetChargeItemDataList(currPage, this.PageSize, SqlCondition, orderBy);
                BindDataAndPager(currPage, dt);
                return true;

            }
            catch (Exception ex)
            {
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// For "PageTo", pageIndex is parsed with int.Parse, so a non-numeric value throws here.
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            #region 换页
            if (actName == "PageTo")
            {
                if (LoadMainData(int.Parse(pageIndex)) == false)
                {
                    return;
                }
                // On success, result holds the repeater's rendered markup for the new page. On
                // failure it already holds the error text from LoadMainData.
                result = new Utils.Control().RenderControl(this.myRepeater);
                return;
            }
            #endregion

            #region 批量设置过期时间
            string overDueDate = customArg.Split('$')[1];
            string ids = customArg.Split('$')[0];
            if (ids.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }

            string[] arrIDs = ids.Split(',');
            #endregion
        }

        /// <summary>
        /// Exports every matching row as page 1 with int.MaxValue as the page size. It uses the
        /// stored OrderBy as is, without the SQL2000 cast rewrite that LoadMainData applies.
        /// </summary>
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            string orderBy = this.OrderBy;
            DataTable dt = chargeBook.GetChargeItemDataList(1, int.MaxValue, SqlCondition, orderBy);
            DataTable newDataTable = new DataTable();
            newDataTable.TableName = "收银项目明细记录";

            // The list sets which source columns are exported, in what order, and their header
            // captions. Each ColumnName must exist in the query result, or the DataRow indexer
            // below throws an ArgumentException.
            List<DataColumn> newColumnListFromToExport = new List<DataColumn> { 
                              new DataColumn(){ColumnName="BizNo",Caption="收银单号"}
                              , new DataColumn(){ColumnName="Charge_Biz_Type",Caption="收银方式"}
                              , new DataColumn(){ColumnName="Item_Type",Caption="项目类型"}
                              , new DataColumn(){ColumnName="Item_Code",Caption="项目代码"}
                              , new DataColumn(){ColumnName="Item_Name",Caption="项目名称"}
                              , new DataColumn(){ColumnName="Unit",Caption="单位"}
                              , new DataColumn(){ColumnName="Price",Caption="单价"}
                              , new DataColumn(){ColumnName="Quantity",Caption="数量"}
                              , new DataColumn(){ColumnName="ItemDiscounts",Caption="优惠金额"}
                              , new DataColumn(){ColumnName="ItemCharges",Caption="优惠后金额"}
                              , new DataColumn(){ColumnName="Customer_Type",Caption="顾客类型"}
                              , new DataColumn(){ColumnName="Name",Caption="会员姓名"}
                              , new DataColumn(){ColumnName="CardNo",Caption="会员卡号"}
                              , new DataColumn(){ColumnName="Operate_Date",Caption="收银日期"}
                              , new DataColumn(){ColumnName="Remark",Caption="备注"}
                              , new DataColumn(){ColumnName="Operator_Name",Caption="操作员"}                             
                              , new DataColumn(){ColumnName="Shop_Name",Caption="门店"}                              
                            };


            #region  创建DataTable结构
            foreach (DataColumn newColumn in newColumnListFromToExport)
            {
                DataColumn predColumn = new DataColumn();
                predColumn.ColumnName = newColumn.ColumnName;
                // The template columns never set DataType, so each copy gets the DataColumn
                // default of string. This lets the code-to-text conversions below store label
                // strings in place of raw values.
                predColumn.DataType = newColumn.DataType;
                predColumn.Caption = newColumn.Caption;
                newDataTable.Columns.Add(predColumn);
            }
            #endregion

            #region  将值赋于新的DataTable  
            foreach (DataRow dr in dt.Rows)
            {
                DataRow newDr = newDataTable.NewRow();

                foreach (DataColumn dc in newDataTable.Columns)
                { 
                    // The raw value is copied first. The three coded columns then have it
                    // overwritten with the converter's text label.
                    newDr[dc.ColumnName] = dr[dc.ColumnName];

                    if (dc.ColumnName == "Charge_Biz_Type")
                    {
                        newDr[dc.ColumnName] = ConsumeChargeConverter.ChargeBizTypeConverter.Convert_Value_ToText(dr[dc.ColumnName].ToString());
                    }
                    else if (dc.ColumnName == "Item_Type")
                    {
                        newDr[dc.ColumnName] = ChargeItemTypeConverter.Convert_Value_ToText(dr[dc.ColumnName].ToString());
                    }
                    else if (dc.ColumnName == "Customer_Type")
                    {
                        newDr[dc.ColumnName] = ConsumeChargeConverter.CustomerTypeConverter.Convert_Value_ToText(dr[dc.ColumnName].ToString());
                    }
                }

                newDataTable.Rows.Add(newDr);
            }
            #endregion

            #region 导出到Excel
            List<System.Data.DataTable> listFromCopy = new List<System.Data.DataTable>();
            listFromCopy.Add(newDataTable);
            // The single-table list is passed with the table's name, so the caption set above
            // becomes the export's name.
            PRINENOR.Utils.ExcelHelper.ExportToExcel_AspNet(newDataTable.TableName, listFromCopy, "");
            #endregion
        }
   

        /// <summary>
        /// Builds a query string from the current control values and redirects to this same page
        /// with issearch=1. Page_Load then rebuilds SqlCondition from that URL on a fresh GET.
        /// </summary>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            string shopCode = this.txtShop_hiddenValue.Value;
            string chargebiztype = this.ddlChargeBizType.SelectedValue;
            string customertype = this.ddlCustomerType.SelectedValue;
            // A textbox still showing its tooltip text counts as empty, so the placeholder is
            // never searched as a keyword.
            string keyWords = txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : txtKeyWords.Text.Trim();
            string searchField = this.ddlSearchField.SelectedValue;
            string searchType = "1";
            string dateRule = this.ddlDateRule.SelectedValue;
            string beginDate = this.txtBeginDate.Text.Trim();
            string endDate = this.txtEndDate.Text.Trim();
            string dayAccountFlag = this.ddlDayAccountFlag.SelectedValue;
            string dayAccountID = this.txtDayAccountID.Text.Trim() == dayAccountID_ToolTip? "": this.txtDayAccountID.Text.Trim();

            string orderBy = this.ddlOrderBy.SelectedValue;   //排序

            // Only the keywords are URL-encoded. The other values come from dropdowns, hidden
            // fields or date and ID textboxes and are placed in the URL as they are.
            string reUrl = "shopCode=" + shopCode
                               + "&chargebiztype=" + chargebiztype
                               + "&customertype=" + customertype
                               + "&keywords=" + Server.UrlEncode(keyWords)
                               + "&searchfield=" + searchField
                               + "&seachtype=" + searchType
                               + "&begindate=" + beginDate
                               + "&enddate=" + endDate
                               + "&daterule=" + dateRule
                               + "&orderby=" + orderBy
                               + "&dayaccountflag=" + dayAccountFlag
                               + "&dayaccountid=" + dayAccountID
                               + "&issearch=1";

            // Carries an explicit pagesize from the current URL into the new one, so the page size
            // survives the redirect.
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                reUrl = reUrl + "&pagesize=" + Request.QueryString["pagesize"];
            }

            // Passing true ends the current response, so no code after the redirect runs for this
            // postback.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + reUrl, true);

        }

        /// <summary>
        /// Changing this dropdown re-runs the full search, so its new value takes effect at once
        /// through the same redirect.
        /// </summary>
        protected void ddlChargeBizType_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnSearch_Click(sender, e);
        }
        protected void ddlCustomerType_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnSearch_Click(sender, e);
        }
        protected void ddlOperateType_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnSearch_Click(sender, e);
        }

        protected void ddlOrderBy_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnSearch_Click(sender, e);
        }


        #region 收银方式加载
        /// <summary>
        /// The leading item has an empty value, so choosing it sends an empty parameter instead of
        /// a type code. Each enum member is then added with its integer value and the converter's
        /// text label.
        /// </summary>
        public void LoadChargeBizTypeItems()
        {
            ddlChargeBizType.Items.Add(new ListItem("收银方式", ""));
            Array enumValues = Enum.GetValues(typeof(PRINENOR.Modules.ObneVel.Core.Enums.ConsumeCharge.ChargeBizType));
            ListItem li;
            foreach (int value in enumValues)
            {
                li = new ListItem(ConsumeChargeConverter.ChargeBizTypeConverter.Convert_Value_ToText(value.ToString()), value.ToString());
                this.ddlChargeBizType.Items.Add(li);
            }
        }
        #endregion


        #region 顾客类型加载
        /// <summary>
        /// Built the same way as LoadChargeBizTypeItems: an empty-value prompt item first, then one
        /// item per CustomerType enum value.
        /// </summary>
        public void LoadCustomerTypeItems()
        {
            ddlCustomerType.Items.Add(new ListItem("顾客类型", ""));
            Array enumValues = Enum.GetValues(typeof(PRINENOR.Modules.ObneVel.Core.Enums.ConsumeCharge.CustomerType));
            ListItem li;
            foreach (int value in enumValues)
            {
                li = new ListItem(ConsumeChargeConverter.CustomerTypeConverter.Convert_Value_ToText(value.ToString()), value.ToString());
                this.ddlCustomerType.Items.Add(li);
            }
        }
        #endregion


        /// <summary>
        /// Gives the base page the repeater it binds and renders during paging.
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return this.myRepeater; }
        }

        /// <summary>
        /// Doubles each single quote so the value stays inside a quoted SQL literal, for example
        /// ab'c becomes ab''c. Null is returned unchanged.
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
