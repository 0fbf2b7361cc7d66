/*
 * Pages a shop's gift donation records, with filters taken from the query string, paged rendering,
 * a one-record reversal and an Excel export. On first load Page_Load fills the donate-type and
 * operator dropdowns, builds SqlCondition and OrderBy, and stores the matching row count in RdCnt.
 * Act then serves PageTo requests through LoadMainData and renders the repeater, and it handles
 * the "CX" reversal. The search button and the dropdown change handlers do not query: they
 * redirect back to this page with the filters and issearch=1, so each search runs through
 * Page_Load again. The export reuses the same SqlCondition and OrderBy.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using PRINENOR.FX.Core.Config;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Business;
using PRINENOR.Modules.Membershop.Core.Business.Sale;
using PRINENOR.Modules.Membershop.Core.Enums;

namespace PRINENOR.Modules.Membershop.gift
{
    public partial class giftdonate_editlist : BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// Business object shared by the count, paging, reversal and export calls.
        /// </summary>
        GiftDonate giftDonate = new GiftDonate();
        private void Page_Load(object sender, EventArgs e)
        {
            // Filters are built only on the first GET; later paging, action and export requests
            // use SqlCondition and OrderBy without rebuilding them here.
            if (!this.Page.IsPostBack)
            {
                //加载数据项
                this.LoadDonateTypeItems();//赠送类型
                // Both dropdowns are filled before any filter is read, because the code below
                // selects their items by value.
                this.LoadOperators();//操作员

                //绑定主数据列表
                ///0.保存当前页码
                this.SaveCurrentPageIndex(this.hfCurrPage);
                ///1.获取查询条件
                this.IfSearch = false;
                // Every query is limited to the current shop, and each filter below adds " AND
                // ..." to this base.
                this.SqlCondition = "Shop_Code='" + ShopCode + "'";
                this.OrderBy = "RID DESC";
                ////查询参数
                if (this.Request.QueryString["issearch"] == null)//非查询
                {
                    ////查询操作员=当前登陆人
                    this.txtBeginDate.Text = DateTime.Now.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    // Without issearch, the list opens on the current day's donations by the
                    // logged-in employee: on any day D it adds Operate_Date>='D' AND
                    // Operator_Code=<EmployeeID>.
                    this.SqlCondition += " AND Operate_Date>='" + this.txtBeginDate.Text + "' AND Operator_Code='" + this.EmployeeID + "'";
                    this.IfSearch = true;
                    // Setting SelectedValue to a code not in the list throws
                    // ArgumentOutOfRangeException; the empty catch swallows it and keeps the
                    // filter already added.
                    try { this.ddlOperators.ClearSelection(); this.ddlOperators.SelectedValue = this.EmployeeID; }
                    catch { }
                }
                else//查询
                {
                    //操作员
                    string operatorId = SecurityHelper.FiltrateSqlInjectionCharacters(this.Request.QueryString["operator"]);
                    // An empty or missing operator value adds no filter.
                    if (!string.IsNullOrEmpty(operatorId))
                    {
                        // Single quotes are doubled so the value stays inside the SQL string
                        // literal.
                        this.SqlCondition += " AND Operator_Code='" + operatorId.Replace("'", "''") + "'";
                        this.IfSearch = true;
                        try { this.ddlOperators.ClearSelection(); this.ddlOperators.SelectedValue = operatorId; }
                        catch { }
                    }


                    //赠送类型
                    int donateType = this.context.GetIntFromQueryString("donatetype");
                    // GetIntFromQueryString returning -1 is treated as no donate-type filter.
                    if (donateType != -1)
                    {
                        this.SqlCondition += " AND Donate_Type='" + donateType + "'";
                        this.IfSearch = true;
                        // FindByValue returns null for an unknown value, so setting .Selected
                        // throws NullReferenceException, and the empty catch swallows it.
                        try { this.ddlDonateType.ClearSelection(); this.ddlDonateType.Items.FindByValue(donateType.ToString()).Selected = true; }
                        catch { }
                    }


                    //关键词
                    string keyWords = SecurityHelper.FiltrateSqlInjectionCharacters(this.Request.QueryString["keywords"]);
                    string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(this.Request.QueryString["searchfield"]);
                    // The keyword filter needs both a keyword and a searchfield code; if either is
                    // empty the filter is skipped.
                    if (!string.IsNullOrEmpty(keyWords) && !string.IsNullOrEmpty(searchField))
                    {
                        // " AND" is added before the column is known, so an unknown searchfield
                        // throws after SqlCondition has changed, and the exception leaves
                        // Page_Load.
                        this.SqlCondition += " AND";

                        this.txtKeyWords.Text = keyWords;

                        /////获取查询字段名
                        string searchField_Fact = "";
                        if (!string.IsNullOrEmpty(searchField))
                        {
                            // Maps the numeric code to a column. For example, searchfield=2 with
                            // keywords=abc and no search type gives " AND Item_Name LIKE '%abc%'".
                            if (searchField == "1") { searchField_Fact = "Item_Code"; }
                            else if (searchField == "2") { searchField_Fact = "Item_Name"; }
                            else if (searchField == "3") { searchField_Fact = "[Name]"; }
                            else if (searchField == "4") { searchField_Fact = "MemberID"; }
                            else if (searchField == "5") { searchField_Fact = "Operator_Name"; }
                            else if (searchField == "6") { searchField_Fact = "BizNo"; }
                            else { throw new Exception("未知的searchField:" + searchField); }
                        }
                        this.SqlCondition += " " + searchField_Fact;
                        /////获取查询类型（"1":模糊查询  "2":精确查询）
                        string searchType = SecurityHelper.FiltrateSqlInjectionCharacters(this.Request.QueryString["searchtype"]);
                        // btnSearch_Click sends the type as "seachtype", so "searchtype" is
                        // normally absent and the LIKE branch below is used.
                        if (!string.IsNullOrEmpty(searchType))
                        {
                            // Type 1 matches the keyword anywhere in the column; type 2 requires
                            // the whole value to equal it.
                            if (searchType == "1") { this.SqlCondition += " LIKE '%" + keyWords.Replace("'", "''") + "%'"; }
                            else if (searchType == "2") { this.SqlCondition += " ='" + keyWords.Replace("'", "''") + "'"; }
                        }
                        else
                        {
                            this.SqlCondition += " LIKE '%" + keyWords.Replace("'", "''") + "%'";
                        }

                        try { this.ddlSearchField.ClearSelection(); this.ddlSearchField.Items.FindByValue(searchField).Selected = true; }
                        catch { }

                        this.IfSearch = true;
                    }



                    //赠送日期范围
                    string beginDate = this.Request.QueryString["begindate"];
                    // Only a non-empty value that DataValidator accepts as a date is applied.
                    // Anything else is ignored and the textbox stays empty.
                    if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                    {
                        this.SqlCondition += " AND Operate_Date>='" + beginDate + "'";
                        this.txtBeginDate.Text = beginDate;
                        this.IfSearch = true;
                    }

                    string endDate = this.Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                    {
                        DateTime dtEnd = DateTime.Parse(endDate);
                        // The end date becomes inclusive by comparing with the start of the next
                        // day, so rows at any time on the end date still match.
                        string dayAfterEnd = dtEnd.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        this.SqlCondition += " AND Operate_Date<'" + dayAfterEnd + "'";
                        this.txtEndDate.Text = endDate;
                        this.IfSearch = true;
                    }

                    //时间规则
                    string dateRule = this.context.GetStringFromQueryString("daterule");
                    // daterule only restores the dropdown selection and adds nothing to
                    // SqlCondition.
                    if (!string.IsNullOrEmpty(dateRule))
                    {
                        try { this.ddlDateRule.ClearSelection(); this.ddlDateRule.Items.FindByValue(dateRule).Selected = true; }
                        catch { }
                    }
                }
                // The count is taken once, from the finished condition; PageTo requests in Act
                // reuse RdCnt and do not recount.
                this.RdCnt = this.giftDonate.GetDonateItemDataListCnt(this.SqlCondition);//recordCounts
            }
        }

        /// <summary>
        /// 为主数据DataList控件载入数据内容
        /// </summary>
        /// <param name="currPage">当前页码</param>
        private bool LoadMainData(int currPage)
        {
            //build OrderBy string
            string _orderBy = this.OrderBy;
            // On SQL2000, RID is cast to int so the order follows its integer value. Any other
            // OrderBy text passes through unchanged.
            if (_orderBy == "RID ASC")
            {
                _orderBy = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) ASC" : "RID ASC";
            }
            else if (_orderBy == "RID DESC")
            {
                _orderBy = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) DESC" : "RID DESC";
            }


            //qurey data-set
            DataTable dtData = null;
            try
            {
                // Returns false instead of throwing and leaves the error text in result, which Act
                // then returns.
                dtData = this.giftDonate.GetDonateItemDataList(currPage, this.PageSize, this.SqlCondition, _orderBy);
                this.BindDataAndPager(currPage, dtData);
                return true;
            }
            catch (Exception ex)
            {
                this.result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }

        }

        #region Act操作及其辅助方法
        /// <summary>
        /// Dispatches on actName. PageTo rebinds one page and returns the repeater's HTML in
        /// result. Other actions read customArg as "ids$text", so "25$lost" gives ids "25" and
        /// reason text "lost".
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo")
            {
                // When loading fails, result already holds the error message, so nothing is
                // rendered.
                bool isSuccess = this.LoadMainData(int.Parse(pageIndex));
                if (!isSuccess)
                {
                    return;
                }
                //应用界面 
                this.result = new Control().RenderControl(this.rpMain);
            }
            else
            {
                // A customArg with no '$' makes index [1] throw IndexOutOfRangeException.
                string tempIDValue = customArg.Split('$')[1];
                string ids = customArg.Split('$')[0];
                if (ids.Length == 0)
                {
                    // Response.End stops the request here, so an empty id list never reaches the
                    // action code.
                    this.Response.Write("ERROR|参数[ids]的长度为0!");
                    this.Response.End();
                }
                string[] rids = ids.Split(',');

                //如果操作是撤单
                if (actName == "CX")
                {
                    // CX reverses exactly one record; more than one selected id is refused before
                    // any change is made.
                    if (rids.Length > 1)
                    {
                        this.result = this.CreateServerActResult("每次只能选中一项进行处理！", false);
                        return;
                    }

                    //执行CX操作
                    try
                    {
                        string reason = "撤单原因：" + tempIDValue;
                        string empId = EmployeeID;
                        string empName = EmployeeName;

                        // The reversal type is the Manual enum member written as its integer text
                        // through the "d" format.
                        string cxType=PRINENOR.Modules.Membershop.Core.Enums.Transaction.ChongXiaoType.Manual.ToString("d");

                        string bizNo_CX = null;
                        string stockBillNo_CX = null;
                        // int.Parse needs the single id to be numeric; a parse failure lands in
                        // the catch below. The outcome comes back as the bool and the two out
                        // values.
                        bool isSuccess = giftDonate.CXBill(int.Parse(ids), base.EmployeeID, base.EmployeeName, empId, empName, base.ShopCode, reason, cxType, base.SystemConfig, out bizNo_CX, out stockBillNo_CX);
                        if (!isSuccess)
                        {
                            // On failure the message text is taken from stockBillNo_CX.
                            this.result = this.CreateServerActResult("撤单失败：" + stockBillNo_CX, false);
                        }
                        else
                        {
                            // On success the new business number is returned with the result.
                            this.result = this.CreateServerActResult("撤单成功！", true, bizNo_CX);
                        }
                    }
                    catch (Exception ex)
                    {
                        this.result = this.CreateServerActResult("撤单失败：" + ex.Message, false);

                    }
                }
                
            }
        }

        /// <summary>
        /// Exports every matching row as one page of int.MaxValue rows, using the raw OrderBy
        /// without the SQL2000 cast.
        /// </summary>
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            string orderBy = this.OrderBy;

            DataTable originalTable = this.giftDonate.GetDonateItemDataList(
                1, int.MaxValue, this.SqlCondition, orderBy);  //现有数据


            //数据格式初始化
            DataTable newTable = new DataTable();
            newTable.TableName = "礼品赠送记录";
            // This list sets which source columns are copied and in what order, each with its
            // caption.
            List<DataColumn> ColumnsList = new List<DataColumn>() { //要导出的列数据
                new DataColumn(){ColumnName="Operate_Date",Caption="赠送时间"},
                new DataColumn(){ColumnName="BizNo",Caption="交易流水号"},
                 new DataColumn(){ColumnName="Item_Code",Caption="礼品编码"},
                new DataColumn(){ColumnName="Item_Name",Caption="礼品名称"},
                new DataColumn(){ColumnName="Unit",Caption="单位"},
                new DataColumn(){ColumnName="Price",Caption="单价"},
                new DataColumn(){ColumnName="Quantity",Caption="数量"},
                new DataColumn(){ColumnName="Amount",Caption="金额"},
               
                new DataColumn(){ColumnName="CardNo",Caption="会员卡号"},
                new DataColumn(){ColumnName="Name",Caption="会员姓名"},
                new DataColumn(){ColumnName="Remark",Caption="备注"},
                new DataColumn(){ColumnName="Operator_Name",Caption="操作员"}
            };

            //创建新表的列
            foreach (DataColumn dataColumn in ColumnsList)
            {
                DataColumn dCol = new DataColumn();
                dCol.ColumnName = dataColumn.ColumnName;
                dCol.DataType = dataColumn.DataType;
                dCol.Caption = dataColumn.Caption;
                newTable.Columns.Add(dCol);
            }

            //创建新表的行并赋值
            DataRow drNew;
            foreach (DataRow dr in originalTable.Rows)
            {
                drNew = newTable.NewRow();
                foreach (DataColumn dc in newTable.Columns)
                {
                    // Each listed column must exist in the source rows, or the name indexer throws
                    // ArgumentException.
                    drNew[dc.ColumnName] = dr[dc.ColumnName];

                    //转换 Donate_Type
                    if (dc.ColumnName == "Donate_Type")
                    {
                        drNew[dc.ColumnName] = GiftDonateTypeConverter.Convert_Value_ToText(dr[dc.ColumnName].ToString());
                    }
                }
                newTable.Rows.Add(drNew);
            }

            List<DataTable> list = new List<DataTable>();
            list.Add(newTable);
            // The single table is wrapped in a list because the helper takes a list of tables.
            Utils.ExcelHelper.ExportToExcel_AspNet(newTable.TableName, list, "");

        }

        #endregion


        #region 数据编辑 键盘消息处理
        //控件的的查询键盘消息处理
        public void btnSearch_Click(object sender, EventArgs e)
        {
            //操作员
            string operatorId = ddlOperators.SelectedValue;
            //赠送类型
            string donateType = ddlDonateType.SelectedValue;
            //关键词
            string keyWords = txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : txtKeyWords.Text.Trim();
            //查询字段
            string searchField = ddlSearchField.SelectedValue;
            //查询类型
            string searchType = "1";
            //日期规则
            string dateRule = ddlDateRule.SelectedValue;
            //时间范围
            string beginDate = txtBeginDate.Text.Trim();
            string endDate = txtEndDate.Text.Trim();
            
            // Filters are sent as query values on a redirect, so Page_Load rebuilds the listing
            // with issearch=1. Only the keyword is URL-encoded.
            string urlParams = "operator=" + operatorId + "&donatetype=" + donateType + "&keywords=" + Server.UrlEncode(keyWords) + "&searchfield=" + searchField + "&seachtype=" + searchType + "&begindate=" + beginDate + "&enddate=" + endDate + "&daterule=" + dateRule + "&issearch=1";
            // pagesize is carried over so the chosen page size survives the search.
            if (!string.IsNullOrEmpty(this.Request.QueryString["pagesize"]))
            {
                urlParams += "&pagesize=" + Request.QueryString["pagesize"];
            }
            // Redirect with true ends the current request.
            this.Response.Redirect(this.Request.CurrentExecutionFilePath + "?" + urlParams, true);
        }


        //类型 下拉框键盘击发事件
        protected void ddlDonateType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Every dropdown change runs the same search redirect with all current filter values.
            this.btnSearch_Click(sender, e);
        }

        /// <summary>
        /// 操作类型 下拉框键盘击发事件
        /// </summary>
        protected void ddlOperateType_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.btnSearch_Click(sender, e);
        }

        /// <summary>
        /// 操作员 下拉框键盘击发事件
        /// </summary>
        protected void ddlOperators_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.btnSearch_Click(sender, e);
        }
                

        /// <summary>
        /// 载入赠送类型项
        /// </summary>
        public void LoadDonateTypeItems()
        {
            // The first item has an empty value and means no donate-type filter.
            this.ddlDonateType.Items.Add(new ListItem("赠送类型", ""));
            Array arr = Enum.GetValues(typeof(GiftDonateType));
            ListItem item;
            // Each GiftDonateType member becomes an item with its converted text as the label and
            // its integer as the value.
            foreach (int val in arr)
            {
                item = new ListItem(GiftDonateTypeConverter.Convert_Value_ToText(val.ToString()), val.ToString());
                this.ddlDonateType.Items.Add(item);
            }
        }

        /// <summary>
        /// 载入操作员
        /// </summary>
        private void LoadOperators()
        {
            Operator operator_Business = new Operator();

            // Only operators of the current shop are listed, sorted by employee code, showing
            // Employee_Name with Employee_Code as the value.
            DataTable dtOperators = operator_Business.GetOperators("Shop_Code='" + this.ShopCode + "'", "Employee_Code ASC");
            this.ddlOperators.DataSource = dtOperators;
            this.ddlOperators.DataTextField = "Employee_Name";
            this.ddlOperators.DataValueField = "Employee_Code";
            this.ddlOperators.DataBind();
            // The placeholder is inserted after DataBind, because binding replaces the existing
            // items.
            this.ddlOperators.Items.Insert(0, new ListItem("操作员", ""));
        }
        #endregion


        /// <summary>
        /// 为主数据DataList控件Repeater控件载入数据内容
        /// </summary>
        protected override Repeater RpMainData
        {
            // Gives the base class the page's repeater through the overridden property.
            get { return this.rpMain; }
        }
    }
}
