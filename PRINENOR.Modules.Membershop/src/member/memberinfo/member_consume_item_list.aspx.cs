/*
 * Lists the charge-item records of one member, given by the required "memberid" query parameter,
 * with paging, totals, optional extend columns and an Excel export. On the first load, Page_Load
 * builds the base page's SqlCondition from the query string, or defaults to the last six months.
 * It sets RdCnt from the matching-row count and stores totals for the whole filter in ViewState.
 * Later page changes arrive through Act("PageTo"): LoadMainData fetches that page, binds it and
 * renders only rpMain into result. The extend-column definitions are loaded on the first load and
 * put into the application cache. rpMain_ItemDataBound reads them back per row so the extra cells
 * line up with ShowExtendColumnHeaders. Search controls never filter in place; they redirect to
 * this page with new query parameters.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Globalization;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using PRINENOR.FX.Core;
using PRINENOR.FX.Core.Config;
using PRINENOR.Utils;
using PRINENOR.Controls;
using PRINENOR.Modules.Membershop.Core;
using PRINENOR.Modules.Membershop.Core.Business;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.Modules.Membershop.Core.Business.Consume;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.BizComponents.SystemBasic.Entities.Enums.ChargeItem;
using PRINENOR.BizComponents.CommonEntities.Enums;

using static PRINENOR.Modules.Membershop.Core.Enums.ConsumeChargeConverter;
using static PRINENOR.Modules.Membershop.Core.Enums.ConsumeCharge;
namespace PRINENOR.Modules.Membershop.member.memberinfo
{
    public partial class member_consume_item_list : BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// Assigned only in the first-load branch of Page_Load, so it is null during postbacks and
        /// Ajax calls in this instance.
        /// </summary>
        public List<BizEntityExtendColumnInfo> extendColumns;

        /// <summary>
        /// Supplies the extend-column definitions for charge items.
        /// </summary>
        private ConsumeCharge consumeCharge = new ConsumeCharge();
        /// <summary>
        /// Runs the count, total, page and export queries, all with the same SqlCondition.
        /// </summary>
        private ChargeMaster chargeBook = new ChargeMaster();
        /// <summary>
        /// Set on every request from the query string; the search redirect puts it back into the
        /// URL.
        /// </summary>
        private string memberID;

        /// <summary>
        /// 商品交易总额
        /// </summary>
        protected decimal TotalCharges
        {
            // A missing ViewState entry gives Convert.ToDecimal(null), which is 0, so the total
            // reads as zero before it is set.
            get { return Convert.ToDecimal(this.ViewState["TotalCharges"]); }
            set { this.ViewState["TotalCharges"] = value; }
        }

        /// <summary>
        /// 商品优惠总额
        /// </summary>
        protected decimal TotalDiscountAmount
        {
            // Same ViewState pattern as TotalCharges, so it also reads 0 when unset.
            get { return Convert.ToDecimal(this.ViewState["TotalDiscountAmount"]); }
            set { this.ViewState["TotalDiscountAmount"] = value; }
        }
        
        private void Page_Load(object sender, System.EventArgs e)
        {
            #region 参数检查
            this.memberID = context.GetStringFromQueryString("memberid");
            // The member ID is required for every request type, including postbacks, and the
            // response ends when it is empty.
            if (string.IsNullOrEmpty(this.memberID))
            {
                Response.Write("参数[memberid]的值无效！");
                Response.End();
            }
            #endregion

            if (!Page.IsPostBack)
            {
                this.extendColumns = consumeCharge.GetChargeItemExtendColumns();
                // The definitions go into the shared application cache with a 20-minute sliding
                // expiration, so any access within 20 minutes keeps them. Other requests,
                // including rpMain_ItemDataBound, read them by this key.
                Page.Cache.Insert("CHARGE_ITEM_EXTENDCOLUMNS", extendColumns,
                    null, System.Web.Caching.Cache.NoAbsoluteExpiration, TimeSpan.FromMinutes(20));

                #region 绑定下拉列表

                // The dropdown is filled only on the first load and relies on ViewState to keep
                // its items on postbacks.
                LoadChargeBizTypeItems();

                #endregion

                SaveCurrentPageIndex(hfCurrPage);

                IfSearch = false;
                // The base filter always limits rows to this member, with single quotes doubled.
                SqlCondition = "MemberID='" + memberID.Replace("'", "''") + "'";
                OrderBy = "RID DESC";
                #region 默认只查询最近半年的记录
                // Without "issearch", only the last six months are queried, and no end bound is
                // added.
                if (Request.QueryString["issearch"] == null)//如果有传递查询值则不使用默认值，而是使用传递的查询值
                {
                    txtBeginDate.Text = DateTime.Today.AddMonths(-6).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    // The textbox already holds an invariant "yyyy-MM-dd" string, so it is
                    // embedded as is.
                    SqlCondition += " AND Operate_Date>='" + txtBeginDate.Text + "'";
                    IfSearch = true;
                }
                else
                {
                    #region 解析查询条件（重要）
                    {
                        #region 收银方式
                        int intChargeBizType = context.GetIntFromQueryString("chargebiztype");
                        // A value of -1 is treated as "no charge-type filter".
                        if (intChargeBizType != -1)
                        {
                            SqlCondition += " AND Charge_Biz_Type='" + intChargeBizType.ToString() + "'";
                            IfSearch = true;

                            //初始化下拉框
                            try
                            {
                                ddlChargeBizType.ClearSelection();
                                // An unknown value makes FindByValue return null; the exception is
                                // swallowed and the list keeps no selection.
                                ddlChargeBizType.Items.FindByValue(intChargeBizType.ToString()).Selected = true;//请确认ddl中存在需要查询的option项目，否则会出错
                            }
                            catch { }
                        }
                        #endregion

                        string keyword = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);//关键字
                        string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]); // 需要查询的字段
                        // A keyword clause is added only when both the keyword and the search
                        // field are present; otherwise neither is used.
                        if (!(string.IsNullOrEmpty(keyword) || string.IsNullOrEmpty(searchField)))
                        {
                            SqlCondition += " AND";
                            string whereExpression = "";
                            if (!string.IsNullOrEmpty(searchField))
                            {
                                // Numeric codes map to fixed column names; for example, "2" with
                                // keyword "tea" becomes " AND Item_Name LIKE '%tea%'". Names
                                // starting with "ex_" must match a loaded extend column, ignoring
                                // case, and any other value throws. That exception is not caught
                                // in Page_Load.
                                if (searchField == "1")
                                    whereExpression = "Item_Code";
                                else if (searchField == "2")
                                    whereExpression = "Item_Name";
                                else if (searchField == "3")
                                    whereExpression = "[Name]";
                                else if (searchField == "4")
                                    whereExpression = "CardNo";
                                else if (searchField == "5")
                                    whereExpression = "Operator_Name";
                                else if (searchField == "6")
                                    whereExpression = "BizNo";
                                else if (searchField == "7")
                                    whereExpression = "Waiter_Code";
                                else if (searchField == "8")
                                    whereExpression = "Waiter_Name";
                                else if (searchField.ToLower().StartsWith("ex_") && extendColumns != null && extendColumns.Exists(p => p.Col_Name.ToLower() == searchField.ToLower()))
                                    whereExpression = searchField; //如果是扩展列，则直接把字段名赋值给whereExpression
                                else
                                    throw new Exception("未知的searchField:" + searchField);
                            }
                            // The column name is appended without quoting; the comparison added
                            // next completes the clause.
                            SqlCondition += " " + whereExpression;
                            // For extend columns, the comparison depends on the column's stored
                            // data type, which is compared as the numeric text of the enum value.
                            if (searchField.ToLower().StartsWith("ex_"))//如果查询的是扩展列，需要进一步判断查询方式
                            {
                                string column_Type = "";
                                // Here extendColumns is non-null, because the "ex_" mapping above
                                // would have thrown otherwise.
                                var column = extendColumns.Find(p => p.Col_Name.ToLower() == searchField.ToLower());
                                if (column != null)
                                    column_Type = column.Col_DataType;
                                // String and Enum columns use a substring match, so "ex_color"
                                // with "red" gives " AND ex_color LIKE '%red%'".
                                if (column_Type == ((int)Core.Enums.DictBizEntityExtendColumnDataType.String).ToString() || column_Type == ((int)Core.Enums.DictBizEntityExtendColumnDataType.Enum).ToString())
                                {
                                    SqlCondition += " LIKE '%" + keyword.Replace("'", "''") + "%'";
                                }
                                else if (column_Type == ((int)Core.Enums.DictBizEntityExtendColumnDataType.DateTime).ToString())
                                {
                                    // A date keyword that does not parse ends the response with a
                                    // message instead of producing an invalid filter.
                                    if (!DataValidator.IsDateTime(keyword))
                                    {
                                        Response.Write("查询条件不是有效的日期格式！");
                                        Response.End();
                                    }
                                    else
                                    {
                                        // Dates and numbers are compared for equality as quoted
                                        // literals.
                                        SqlCondition += "='" + keyword.Replace("'", "''") + "'";
                                    }
                                }
                                else if (column_Type == ((int)Core.Enums.DictBizEntityExtendColumnDataType.Integer).ToString() || column_Type == ((int)Core.Enums.DictBizEntityExtendColumnDataType.Decimal).ToString())
                                {
                                    SqlCondition += "='" + keyword.Replace("'", "''") + "'";
                                }
                                else
                                {
                                    // An unrecognised or empty data type falls back to a substring
                                    // match.
                                    SqlCondition += " LIKE '%" + keyword.Replace("'", "''") + "%'";//默认使用模糊查询
                                }
                            }
                            else
                            {
                                // The fixed columns 1 to 8 always use a substring match.
                                SqlCondition += " LIKE '%" + keyword.Replace("'", "''") + "%'";
                            }
                            IfSearch = true;
                        }
                    }
                    #endregion

                    #region 日期
                    string beginDate = Request.QueryString["begindate"];//起始日期
                    // The begin date is embedded exactly as the user entered it, once it validates
                    // as a date.
                    if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                    {
                        SqlCondition += " AND Operate_Date>='" + beginDate + "'";
                        txtBeginDate.Text = beginDate;
                        IfSearch = true;
                    }

                    string endDate = Request.QueryString["enddate"];//结束日期
                    if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                    {
                        // Adding one day and using "<" includes the whole end day; an end date on
                        // the 5th gives "Operate_Date<" the 6th.
                        string queryEndDate = DateTime.Parse(endDate).AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);//使日期包含最后一天的数据
                        SqlCondition += " AND Operate_Date<'" + queryEndDate + "'";
                        txtEndDate.Text = endDate;
                        IfSearch = true;
                    }

                    // 日期范围查询规则 
                    string dateRule = context.GetStringFromQueryString("daterule");
                    // The date rule only restores the dropdown selection and adds no condition.
                    if (!string.IsNullOrEmpty(dateRule))
                    {
                        try
                        {
                            //初始化下拉框
                            ddlDateRule.ClearSelection();
                            ddlDateRule.Items.FindByValue(dateRule).Selected = true;//请确认ddl中存在需要查询的option项目，否则会出错
                        }
                        catch { }
                    }
                    #endregion
                }
                #endregion

                // The count covers every matching row, not just one page, and the pager uses it.
                RdCnt = chargeBook.GetChargeItemDataListCnt(SqlCondition);

                #region 计算总值

                //交易总额
                decimal totalCharges = 0;
                //总优惠额
                decimal totalDiscountAmount = 0;
                // Both totals are computed over the whole filter, not the visible page. They are
                // kept in ViewState so they survive later postbacks.
                chargeBook.GetChargeItemTotalCharges(SqlCondition, out totalCharges, out totalDiscountAmount);
                TotalCharges = totalCharges;
                TotalDiscountAmount = totalDiscountAmount;
                #endregion
            }
        }

        /// <summary>
        /// 绑定数据源
        /// </summary>
        /// <returns></returns>
        private bool LoadMainData(int currPage)
        {
            try
            {
                // Only the two exact RID orderings are rewritten, and any other OrderBy passes
                // through unchanged.
                string updatedOrderBy = OrderBy;
                if (updatedOrderBy == "RID ASC")
                {
                    // On SQL Server 2000, RID is cast to int so it sorts numerically; other
                    // versions sort the column directly.
                    updatedOrderBy = DBConfig.DBVersion == PRINENOR.FX.Core.Config.DBVersion.SQL2000 ? "cast(RID as int) ASC" : "RID ASC";
                }
                else if (updatedOrderBy == "RID DESC")
                {
                    updatedOrderBy = DBConfig.DBVersion == PRINENOR.FX.Core.Config.DBVersion.SQL2000 ? "cast(RID as int) DESC" : "RID DESC";
                }
                // Fetches one page of PageSize rows for the stored filter; BindDataAndPager then
                // binds it to rpMain and updates the pager.
                DataTable dt = chargeBook.GetChargeItemDataList(currPage, PageSize, SqlCondition, updatedOrderBy);
                BindDataAndPager(currPage, dt);
                return true;
            }
            catch (Exception ex)
            {
                // The exception message goes into result, and false tells Act to return that
                // message instead of rendered rows.
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        #region 自定义的Ajax调用方法

        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo")//处理分页导航
            {
                // pageIndex comes straight from the Ajax call, and non-numeric text makes
                // int.Parse throw.
                bool ifSuccess = LoadMainData(int.Parse(pageIndex));
                if (ifSuccess == false)
                {
                    return;
                }
                // Only the repeater's HTML is returned, so the client replaces the list without
                // reloading the page.
                result = new PRINENOR.Utils.Control().RenderControl(rpMain);
            }
            else//执行增删改等动作
            {
                // The expected format is "ids$operation", for example "12,15$del"; without a '$',
                // reading argsArr[1] throws.
                string[] argsArr = customArg.Split('$');//包含两个元素：第1个元素是要执行操作的ID集合，第2各元素是要执行的操作
                #region 参数检查
                string operation = argsArr[1];
                string operatedIdCollection = argsArr[0];
                // An empty ID list is answered with an "ERROR|" text, and the response ends.
                if (operatedIdCollection.Length == 0)
                {
                    Response.Write("ERROR|参数[ids]的长度为0!");
                    Response.End();
                }
                string[] arrOperatedIdCollection = operatedIdCollection.Split(',');
                #endregion
            }
        }

        #endregion

        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            string updatedOrderBy = OrderBy;
            // Asking for page 1 with int.MaxValue rows returns every matching row. The raw OrderBy
            // is used here, without the SQL Server 2000 cast applied in LoadMainData.
            DataTable dtNeedExport = chargeBook.GetChargeItemDataList(1, int.MaxValue, SqlCondition, updatedOrderBy);
            DataTable dtExport = new DataTable();
            dtExport.TableName = "收银项目明细记录";
            List<DataColumn> needExportColumns = new List<DataColumn>();
            needExportColumns.Add(new DataColumn() { ColumnName = "BizNo", Caption = "交易流水号" });
            needExportColumns.Add(new DataColumn() { ColumnName = "Charge_Biz_Type", Caption = "收银方式" });
            needExportColumns.Add(new DataColumn() { ColumnName = "Item_Type", Caption = "项目类型" });
            needExportColumns.Add(new DataColumn() { ColumnName = "Item_Code", Caption = "项目编码" });
            needExportColumns.Add(new DataColumn() { ColumnName = "Item_Name", Caption = "项目名称" });
            needExportColumns.Add(new DataColumn() { ColumnName = "Unit", Caption = "单位" });
            needExportColumns.Add(new DataColumn() { ColumnName = "Price", Caption = "单价" });
            needExportColumns.Add(new DataColumn() { ColumnName = "Quantity", Caption = "数量" });
            needExportColumns.Add(new DataColumn() { ColumnName = "ItemDiscounts", Caption = "优惠金额" });
            needExportColumns.Add(new DataColumn() { ColumnName = "ItemCharges", Caption = "优惠后金额" });
            needExportColumns.Add(new DataColumn() { ColumnName = "Customer_Type", Caption = "顾客类型" });
            needExportColumns.Add(new DataColumn() { ColumnName = "Name", Caption = "会员姓名" });
            needExportColumns.Add(new DataColumn() { ColumnName = "CardNo", Caption = "会员卡号" });
            needExportColumns.Add(new DataColumn() { ColumnName = "Operate_Date", Caption = "收银日期" });
            needExportColumns.Add(new DataColumn() { ColumnName = "Remark", Caption = "备注" });

            needExportColumns.Add(new DataColumn() { ColumnName = "Operator_Name", Caption = "操作员" });

            // Fresh columns are created in list order, so the sheet holds exactly these 16 columns
            // in this order. New DataColumn objects default to the string type.
            foreach (DataColumn column in needExportColumns)
            {
                DataColumn tempColumn = new DataColumn();
                tempColumn.ColumnName = column.ColumnName;
                tempColumn.DataType = column.DataType;
                tempColumn.Caption = column.Caption;
                dtExport.Columns.Add(tempColumn);
            }
            foreach (DataRow dr in dtNeedExport.Rows)
            {
                DataRow drTemp = dtExport.NewRow();
                foreach (DataColumn col in dtExport.Columns)
                {
                    // Each export column is copied by name, so the query result must contain all
                    // 16 names, or the indexer throws.
                    drTemp[col.ColumnName] = dr[col.ColumnName];
                    if (col.ColumnName == "Charge_Biz_Type")
                    {
                        // Three coded columns are replaced by their display text through
                        // converters, so the sheet shows names instead of stored codes.
                        drTemp[col.ColumnName] = ChargeBizTypeConverter.Convert_Value_ToText(dr[col.ColumnName].ToString());
                    }
                    else if (col.ColumnName == "Item_Type")
                    {
                        drTemp[col.ColumnName] = ItemTypeConverter.Convert_Value_ToText(dr[col.ColumnName].ToString());
                    }
                    else if (col.ColumnName == "Customer_Type")
                    {
                        drTemp[col.ColumnName] = CustomerTypeConverter.Convert_Value_ToText(dr[col.ColumnName].ToString());
                    }
                }
                dtExport.Rows.Add(drTemp);
            }
            List<DataTable> excelDataModel = new List<DataTable>();
            excelDataModel.Add(dtExport);
            // The table name is used as the export name, with the single table as the only sheet.
            ExcelHelper.ExportToExcel_AspNet(dtExport.TableName, excelDataModel, "");
        }

        /// <summary>
        /// 搜索按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            string chargeBizType = ddlChargeBizType.SelectedValue;
            // The search type is fixed to "1". Keyword and search field are not put into the URL,
            // so a search from this button clears any keyword filter.
            string seachType = "1";
            string dateRule = ddlDateRule.SelectedValue;
            string beginDate = txtBeginDate.Text.Trim();
            string endDate = txtEndDate.Text.Trim();
            // The parameter names match those read in Page_Load, and "issearch=1" selects the
            // non-default branch.
            string essayParameters = "memberid=" + memberID + "&chargebiztype=" + chargeBizType +
                "&seachtype=" + seachType + "&begindate=" + beginDate + "&enddate=" + endDate + "&daterule=" + dateRule +
                "&issearch=1";

            //把pagesize附加到url中
            if (!(string.IsNullOrEmpty(Request.QueryString["pagesize"])))
            {
                essayParameters += "&pagesize=" + Request.QueryString["pagesize"];
            }

            // Passing true ends this postback, and the redirected GET rebuilds the list and
            // totals.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + essayParameters, true);
        }

        protected void ddlChargeBizType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing the dropdown runs the same redirect, so the filter applies at once.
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

        public void LoadChargeBizTypeItems()
        {
            // The empty-valued first option means "all charge types" and keeps a known item at the
            // top of the list.
            ddlChargeBizType.Items.Add(new ListItem("消费方式", ""));//请确认型号""的option项，否则后面设置选中值的时候会报错
            Array typeNameQueryItems = Enum.GetValues(typeof(ChargeBizType));
            // Enum.GetValues is iterated as int, so each option's value is the numeric code and
            // its text comes from the converter.
            foreach (int typeItem in typeNameQueryItems)
            {
                ListItem li = new ListItem(ConsumeBizTypeConverter.Convert_Value_ToText(typeItem.ToString()), typeItem.ToString());
                ddlChargeBizType.Items.Add(li);
            }
        }

        public string ShowExtendColumnHeaders()
        {
            StringBuilder strHeaders = new StringBuilder();

            // Without loaded definitions, no extra header cells are emitted.
            if (extendColumns != null)
            {
                foreach (BizEntityExtendColumnInfo column in extendColumns)
                {
                    // Col_ShowInList holds the numeric text of YesNo.Yes, because the "d" format
                    // gives the enum's number.
                    if (column.Col_ShowInList == YesNo.Yes.ToString("d"))
                    {
                        // Width and title come from the column definition; this filter must match
                        // the one in rpMain_ItemDataBound so cells line up with headers.
                        strHeaders.Append("<td style=\"width:" + column.Col_Width + "px;text-align:center;\">" + column.Col_Title + "</td>");
                    }
                }
            }
            return strHeaders.ToString();
        }

        /// <summary>
        /// 绑定扩展列的内容
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void rpMain_ItemDataBound(object sender, System.Web.UI.WebControls.RepeaterItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                DataRowView drv = (DataRowView)e.Item.DataItem;
                Literal ltExtendColumns = (Literal)e.Item.FindControl("ltExtendColumns");
                // The cache entry can be missing after the 20-minute sliding expiry, and
                // extendColumns is null outside the first load. The cache is therefore the shared
                // source here.
                List<BizEntityExtendColumnInfo> chargeItemExtendColumns = (List<BizEntityExtendColumnInfo>)Cache["CHARGE_ITEM_EXTENDCOLUMNS"];
                if (chargeItemExtendColumns == null)
                {
                    // On a cache miss, the definitions are reloaded for this item but not put back
                    // into the cache.
                    chargeItemExtendColumns = consumeCharge.GetChargeItemExtendColumns();
                }
                if (chargeItemExtendColumns != null)
                {
                    StringBuilder strHtmlColumns = new StringBuilder();

                    foreach (BizEntityExtendColumnInfo originalColumn in chargeItemExtendColumns)
                    {
                        if (originalColumn.Col_ShowInList == YesNo.Yes.ToString("d"))
                        {
                            // Each visible extend column adds one cell, HTML-encoded and aligned
                            // as the definition says. A DBNull value prints as an empty string.
                            strHtmlColumns.Append("<td style=\"text-align:" + originalColumn.Col_DataTextAlign + ";\">" + HttpUtility.HtmlEncode(drv[originalColumn.Col_Name].ToString()) + "</td>");
                        }
                    }
                    ltExtendColumns.Text = strHtmlColumns.ToString();
                }
            }
        }

        protected override Repeater RpMainData
        {
            // Gives the paging base page access to this page's repeater.
            get { return this.rpMain; }
        }
    }
}
