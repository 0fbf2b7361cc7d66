/*
 * Lists the trade item records of one member within the current shop, with paging, several
 * filters, extend columns and an Excel export. The member is named by the memberid query value. On
 * the first request, Page_Load fills the filter dropdowns, caches the extend column definitions,
 * builds the SQL WHERE fragment in SqlCondition from the query string and stores the row count in
 * RdCnt. Act later loads and renders single pages through LoadMainData. Searches and dropdown
 * changes redirect back here with the filters in the query string, so Page_Load rebuilds the
 * condition each time. Extend columns are drawn as header cells by ShowExtendColumnHeaders and as
 * row cells by rpMain_ItemDataBound, using the same filter and order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.Utils;
using PRINENOR.BizComponents.Member.API;
using PRINENOR.Modules.Membershop.WebBase;
using System.Text;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.Membershop.Core.Business.Consume;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.FX.Core;
using PRINENOR.Modules.Membershop.Core.Enums.Transaction;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;

using static PRINENOR.Modules.Membershop.Core.Enums.ConsumeCharge;
namespace PRINENOR.Modules.Membershop.memberservice
{
    /// <summary>
    /// 交易项目流水
    /// </summary>
    public partial class get_charge_item_list : BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// consumeCharge supplies the extend column definitions; chargeBook runs the count, page
        /// and export queries.
        /// </summary>
        private PRINENOR.Modules.Membershop.Core.Business.Consume.ConsumeCharge consumeCharge = new PRINENOR.Modules.Membershop.Core.Business.Consume.ConsumeCharge();
        private ChargeMaster chargeBook = new ChargeMaster();

        /// <summary>
        /// 当前操作的会员编码
        /// </summary>
        private string memberID;

        /// <summary>
        /// 交易项目列表中包含的扩展属性
        /// </summary>
        public List<BizEntityExtendColumnInfo> extendColumns;

        /// <summary>
        /// memberid is read on every request, including postbacks, because btnSearch_Click copies
        /// this.memberID into the redirect URL.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            this.memberID = Request.QueryString["memberid"];
            this.memberID = SecurityHelper.FiltrateSqlInjectionCharacters(this.memberID);
            // A missing or empty memberid, or one the filter reduces to empty, writes a message
            // and ends the response, so nothing below runs.
            if (string.IsNullOrEmpty(this.memberID))
            {
                Response.Write("参数[memberid]的值无效！");
                Response.End();
            }

            if (!IsPostBack)
            {
                // The extendColumns field is filled only on first load and stays null on
                // postbacks. The definitions also go into the application cache under
                // CHARGE_ITEM_EXTENDCOLUMNS with a 20-minute sliding expiration. That cache is
                // shared by all requests, so rpMain_ItemDataBound can find the definitions when
                // binding later pages.
                this.extendColumns = this.consumeCharge.GetChargeItemExtendColumns();
                Page.Cache.Insert("CHARGE_ITEM_EXTENDCOLUMNS", this.extendColumns, null, System.Web.Caching.Cache.NoAbsoluteExpiration, TimeSpan.FromMinutes(20));

                //为查询提供条件选项
                LoadChargeBizTypeItems();
                LoadCustomerTypeItems();

                //记录当前页码
                SaveCurrentPageIndex(hfCurrPage);

                // IfSearch is set to true whenever a filter below is applied.
                base.IfSearch = false;
                //以下代码为默认查询条件
                base.SqlCondition = @"Shop_Code='" + base.ShopCode + "' AND MemberID='" + this.memberID.Replace("'", "''") + "' AND Bill_Status='" + PRINENOR.Modules.Membershop.Core.Enums.Transaction.BillStatus.Normal.ToString("d") +"' AND Bill_Type='"+BillType.NormalBill.ToString("d")+"'";
                // The default condition always restricts rows to this shop, this member (with
                // quotes doubled), Normal bill status and NormalBill type. ToString("d") writes
                // each enum as its integer value. "RID DESC" is one of the exact keys that
                // LoadMainData rewrites for SQL2000.
                base.OrderBy = "RID DESC";


                #region 构建查询条件
                // A first visit without issearch shows records from today: DateTime.Now is
                // formatted as yyyy-MM-dd, so the filter starts at midnight today.
                if (Request.QueryString["issearch"] == null)
                {//初始化加载，应用默认查询项
                    txtBeginDate.Text = DateTime.Now.ToString("yyyy-MM-dd");
                    this.SqlCondition += " AND Operate_Date>='" + txtBeginDate.Text + "'";
                    base.IfSearch = true;
                }
                else
                {//作为网页查询页使用
                    //项目类型
                     int chargeBizType = this.context.GetIntFromQueryString("chargebiztype");
                     // This code treats -1 as no filter; any other value adds an equality filter
                     // on Charge_Biz_Type and reselects that value in its dropdown.
                     if (chargeBizType != -1) {
                         this.SqlCondition += " AND Charge_Biz_Type='" + chargeBizType.ToString() + "'";
                         base.IfSearch = true;
                         // If the value is not in the list, FindByValue returns null, the
                         // assignment throws, and the empty catch leaves the dropdown with no
                         // selection.
                         try
                         {
                             this.ddlChargeBizType.ClearSelection();
                             this.ddlChargeBizType.Items.FindByValue(chargeBizType.ToString()).Selected = true;
                         }
                         catch { }
                     }

                     //顾客类型
                     int customerType = this.context.GetIntFromQueryString("customertype");
                     // Same pattern for customer type: -1 adds nothing, and any other value
                     // filters Customer_Type by equality.
                     if (customerType != -1) {
                         this.SqlCondition += " AND Customer_Type='" + customerType.ToString() + "'";
                         base.IfSearch = true;
                         try
                         {
                             this.ddlCustomerType.ClearSelection();
                             this.ddlCustomerType.Items.FindByValue(customerType.ToString()).Selected = true;
                         }
                         catch { }
                     }

                    //关键字检索
                    string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                    string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                    // The keyword filter needs both a keyword and a field code. Both have passed
                    // through FiltrateSqlInjectionCharacters, and the keyword's quotes are doubled
                    // below for the literal.
                    if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(searchField))
                    {
                        // " AND" is appended before the column is chosen, so every path below must
                        // complete the clause or throw.
                        this.SqlCondition += " AND";
                        txtKeyWords.Text = keywords;
                        string keywordsLiteral = keywords.Replace("'", "''");
                        string _searchField = "";
                        if (!string.IsNullOrEmpty(searchField))
                        {
                            // Codes "1" to "8" map to item code, item name, member name, card
                            // number, operator name, trade number, and the Waiter code and name
                            // columns. Any other code throws and aborts the load. Name is
                            // bracketed as [Name].
                            if (searchField == "1")
                            {//按项目编码检索
                                _searchField = "Item_Code";
                            }
                            else if (searchField == "2")
                            {//按项目名称检索
                                _searchField = "Item_Name";
                            }
                            else if (searchField == "3")
                            {//按会员姓名检索
                                _searchField = "[Name]";
                            }
                            else if (searchField == "4")
                            {//按会员卡号检索
                                _searchField = "CardNo";
                            }
                            else if (searchField == "5")
                            {//按操作员姓名检索
                                _searchField = "Operator_Name";
                            }
                            else if (searchField == "6")
                            {//按交易流水号检索
                                _searchField = "BizNo";
                            }
                            else if (searchField == "7")
                            {//按标签编码检索
                                _searchField = "Waiter_Code";
                            }
                            else if (searchField == "8")
                            {//按标签名称检索
                                _searchField = "Waiter_Name";
                            }
                            else
                            {
                                throw new Exception("未知的searchField:" + searchField);
                            }
                        }
                        // Example: field "6", keyword A1 and type "2" append " AND BizNo ='A1'"
                        // after the default condition.
                        this.SqlCondition += " " + _searchField;
                        //检索方式
                        string searchType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                        // Type "1", or a missing type, gives a contains match with % on both
                        // sides; "2" gives an exact match.
                        if (!string.IsNullOrEmpty(searchType))
                        {
                            if (searchType == "1")
                            {//全模糊匹配
                                this.SqlCondition += " LIKE '%" + keywordsLiteral + "%'";
                            }
                            else if (searchType == "2")
                            {//精确匹配
                                this.SqlCondition += " ='" + keywordsLiteral + "'";
                            }
                        }
                        else
                        {
                            this.SqlCondition += " LIKE '%" + keywordsLiteral + "%'";
                        }
                        // Reselects the chosen field; a value that is not in the list is swallowed
                        // by the empty catch.
                        try
                        {
                            ddlSearchField.ClearSelection();
                            ddlSearchField.Items.FindByValue(searchField).Selected = true;
                        }
                        catch { }
                        base.IfSearch = true;
                    }

                    //时间条件
                    string beginDate = Request.QueryString["begindate"];
                    // The start date is used as passed, but only after DataValidator.IsDateTime
                    // accepts it.
                    if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                    {
                        this.SqlCondition += " AND Operate_Date>='" + beginDate + "'";
                        txtBeginDate.Text = beginDate;
                        base.IfSearch = true;
                    }
                    string endDate = Request.QueryString["enddate"];
                    // The end date is inclusive: end date D becomes Operate_Date < D+1, formatted
                    // as a date only, so every record on D is kept.
                    if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                    {
                        DateTime dt = DateTime.Parse(endDate);
                        string _end = dt.AddDays(1).ToString("yyyy-MM-dd");
                        this.SqlCondition += " AND Operate_Date<'" + _end + "'";
                        txtEndDate.Text = endDate;
                        base.IfSearch = true;
                    }
                    // The date-rule value only restores its dropdown and adds no condition.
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
                }


                //读取绑定数据源数据总量
                base.RdCnt = chargeBook.GetChargeItemDataListCnt(SqlCondition);
            }
        }


        /// <summary>
        /// Fetches page currPage of PageSize rows with the current condition and hands it to
        /// BindDataAndPager. On any exception, the prefixed message is stored in result and false
        /// is returned, so Act skips rendering.
        /// </summary>
        private bool LoadMainData(int currPage)
        {
            try
            {
                string orderBy = this.OrderBy;
                // Only the exact strings "RID ASC" and "RID DESC" are rewritten. On SQL2000 they
                // sort through cast(RID as int) for numeric order; any other OrderBy passes
                // through unchanged.
                if (orderBy == "RID ASC") {
                    orderBy = FX.Core.Config.DBConfig.DBVersion == FX.Core.Config.DBVersion.SQL2000 ? "cast(RID as int) ASC" : "RID ASC";
                }
                else if (orderBy == "RID DESC")
                {
                    orderBy = FX.Core.Config.DBConfig.DBVersion == FX.Core.Config.DBVersion.SQL2000 ? "cast(RID as int) DESC" : "RID DESC";
                }
                DataTable dt = this.chargeBook.GetChargeItemDataList(currPage, PageSize, SqlCondition, orderBy);

                #region 绑定列表数据

                base.BindDataAndPager(currPage, dt);

                #endregion

                return true;
            }
            catch (Exception ex)
            {
                this.result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }


        /// <summary>
        /// For "PageTo", loads the given page and returns the rendered repeater HTML in result;
        /// int.Parse throws on a non-numeric pageIndex. Other actions take customArg as ids before
        /// '$' and another value after it; an empty id list writes an ERROR| reply and ends the
        /// response.
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo")
            {//翻页
                if (!this.LoadMainData(int.Parse(pageIndex)))
                {
                    return;
                }
                this.result = new PRINENOR.Utils.Control().RenderControl(this.rpMain);
            }
            else
            {
                // customArg must contain a '$', or index 1 of the split does not exist and throws.
                string prefix = customArg.Split('$')[1];
                string idSet = customArg.Split('$')[0];
                if (idSet.Length == 0)
                {
                    Response.Write("ERROR|参数[ids]的长度为0!");
                    Response.End();
                }
                string[] ids = idSet.Split(',');
            }
        }

        /// <summary>
        /// Requesting page 1 with int.MaxValue rows fetches every record matching SqlCondition.
        /// OrderBy is used as stored, without the SQL2000 rewrite done in LoadMainData.
        /// </summary>
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            string orderBy = this.OrderBy;
            DataTable dt = this.chargeBook.GetChargeItemDataList(1, int.MaxValue, base.SqlCondition, orderBy);

            DataTable exportDataSource = new DataTable();
            exportDataSource.TableName = "交易项目明细";

            // "Name" here is the member name column that the search addresses as [Name]. Each
            // listed name must exist in dt, or the row copy below throws.
            List<DataColumn> otherExportedColumnList = new List<DataColumn>()  
            {
                 new DataColumn(){ ColumnName="BizNo" , Caption="交易流水号" },
                 new DataColumn(){ ColumnName="Item_Type" , Caption="项目类型" },                
                 new DataColumn(){ ColumnName="Item_Code" , Caption="项目编码" }, 
                 new DataColumn(){ ColumnName="Item_Name" , Caption="项目名称" },
                 new DataColumn(){ ColumnName="Unit" , Caption="单位" },
                 new DataColumn(){ ColumnName="Price" , Caption="单价" },
                 new DataColumn(){ ColumnName="Quantity" , Caption="数量" },
                 new DataColumn(){ ColumnName="Charges" , Caption="实收金额" },
                 new DataColumn(){ ColumnName="Customer_Type" , Caption="顾客类型" },
                 new DataColumn(){ ColumnName="Name" , Caption="会员姓名" },
                 new DataColumn(){ ColumnName="CardNo" , Caption="会员卡号" },
                 new DataColumn(){ ColumnName="Operate_Date" , Caption="消费时间" },
                 new DataColumn(){ ColumnName="Remark" , Caption="备注" }, 
                 new DataColumn(){ ColumnName="Operator_Name" , Caption="操作员" }
            };

            // The new columns keep DataColumn's default string type, so numbers and times are
            // stored as text.
            foreach (DataColumn column in otherExportedColumnList)
            {
                DataColumn newColumn = new DataColumn();
                newColumn.ColumnName = column.ColumnName;
                newColumn.DataType = column.DataType;
                newColumn.Caption = column.Caption;
                exportDataSource.Columns.Add(newColumn);
            }
            foreach (DataRow sourceRow in dt.Rows)
            {
                DataRow newRow = exportDataSource.NewRow();
                // Each value is copied raw first; Item_Type and Customer_Type are then overwritten
                // with their display text from the matching converter.
                foreach (DataColumn column in exportDataSource.Columns)
                {
                    newRow[column.ColumnName] = sourceRow[column.ColumnName];
                    if (column.ColumnName == "Charge_Biz_Type")
                    {
                        newRow[column.ColumnName] = PRINENOR.Modules.Membershop.Core.Enums.ConsumeChargeConverter.ChargeBizTypeConverter.Convert_Value_ToText(sourceRow[column.ColumnName].ToString());
                    }
                    else if (column.ColumnName == "Item_Type")
                    {
                        newRow[column.ColumnName] = PRINENOR.BizComponents.SystemBasic.Entities.Enums.ChargeItem.ItemTypeConverter.Convert_Value_ToText(sourceRow[column.ColumnName].ToString());
                    }
                    else if (column.ColumnName == "Customer_Type")
                    {
                        newRow[column.ColumnName] = PRINENOR.Modules.Membershop.Core.Enums.ConsumeChargeConverter.CustomerTypeConverter.Convert_Value_ToText(sourceRow[column.ColumnName].ToString());
                    }
                }
                exportDataSource.Rows.Add(newRow);
            }

            List<DataTable> lst = new List<DataTable>();
            lst.Add(exportDataSource);
            ExcelHelper.ExportToExcel_AspNet(exportDataSource.TableName, lst, "");
        }

        #region 为查询提供的事件处理

        /// <summary>
        /// Builds the query string from the current form values and redirects to this page, so
        /// Page_Load rebuilds the filters in its issearch branch. Text equal to keywords_ToolTip
        /// counts as no keyword, and the search type is fixed at "1".
        /// </summary>
        public void btnSearch_Click(object sender, System.EventArgs e)
        {
            string chargeBizType = this.ddlChargeBizType.SelectedValue;
            string customerType = this.ddlCustomerType.SelectedValue;
            //关键字检索
            string keyWords = txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : txtKeyWords.Text.Trim();
            string searchField = this.ddlSearchField.SelectedValue;
            string searchType = "1";
            string dateRule = this.ddlDateRule.SelectedValue;
            string beginDate = txtBeginDate.Text.Trim();
            string endDate = txtEndDate.Text.Trim();
            // memberid is carried along so the reloaded page stays on the same member. Only the
            // keyword is URL-encoded.
            string queryString = "memberid=" + this.memberID + "&chargebiztype=" + chargeBizType + "&customertype=" + customerType + "&keywords=" + Server.UrlEncode(keyWords) + "&searchfield=" + searchField + "&seachtype=" + searchType
                                + "&begindate=" + beginDate + "&enddate=" + endDate + "&daterule=" + dateRule + "&issearch=1";
            // Keeps any pagesize from the current URL across the redirect.
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                queryString += "&pagesize=" + Request.QueryString["pagesize"];
            }

            // Passing true ends the current response, so nothing after the redirect runs.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + queryString, true);

        }

        /// <summary>
        /// A change in a filter dropdown reruns the whole search, giving the same redirect as the
        /// button with every current form value.
        /// </summary>
        protected void ddlChargeBizType_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.btnSearch_Click(sender, e);
        }

        protected void ddlCustomerType_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.btnSearch_Click(sender, e);
        }

        /// <summary>
        /// Same redirect for these two handlers.
        /// </summary>
        protected void ddlOperateType_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.btnSearch_Click(sender, e);
        }

        protected void ddlOrderBy_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.btnSearch_Click(sender, e);
        }

        /// <summary>
        /// Adds a label item with an empty value first, then one item per ChargeBizType value, with
        /// the integer as the value and the converter's text as the label.
        /// </summary>
        public void LoadChargeBizTypeItems() {
            this.ddlChargeBizType.Items.Add(new ListItem("收银方式", ""));
            Array orderByOptions = Enum.GetValues(typeof(ChargeBizType));
            ListItem li;
            // foreach over the Array unboxes each enum value to int, which requires the enum's
            // underlying type to be int.
            foreach (int value in orderByOptions)
            {
                li = new ListItem(PRINENOR.Modules.Membershop.Core.Enums.ConsumeChargeConverter.ChargeBizTypeConverter.Convert_Value_ToText(value.ToString()), value.ToString());
                this.ddlChargeBizType.Items.Add(li);
            }
        }

        /// <summary>
        /// 绑定顾客类型目录下的选项
        /// </summary>
        public void LoadCustomerTypeItems()
        {
            // Same layout as the charge type list: an empty-valued label item first, then one item
            // per CustomerType value.
            this.ddlCustomerType.Items.Add(new ListItem("顾客类型", ""));
            Array orderByOptions = Enum.GetValues(typeof(PRINENOR.Modules.Membershop.Core.Enums.ConsumeCharge.CustomerType));
            ListItem li;
            foreach (int value in orderByOptions)
            {
                li = new ListItem(PRINENOR.Modules.Membershop.Core.Enums.ConsumeChargeConverter.CustomerTypeConverter.Convert_Value_ToText(value.ToString()), value.ToString());
                this.ddlCustomerType.Items.Add(li);
            }
        }

        #endregion

        /// <summary>
        /// 呈现表格中的“扩展属性”列
        /// </summary>
        /// <returns></returns>
        public string ShowExtendColumnHeaders()
        {
            // Emits one header cell per extend column whose Col_ShowInList equals Yes's integer as
            // text, sized to Col_Width pixels. Returns an empty string when extendColumns is null,
            // as it is on postbacks.
            StringBuilder sb = new StringBuilder();
            if (extendColumns != null)
            {
                foreach (var column in this.extendColumns)
                {
                    if (column.Col_ShowInList == ((int)PRINENOR.BizComponents.CommonEntities.Enums.YesNo.Yes).ToString("d"))
                    {
                        sb.Append("<td style=\"width:" + column.Col_Width + "px;text-align:center;\">" + column.Col_Title + "</td>");
                    }
                }
            }
            return sb.ToString();
        }

        protected void rpMain_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            // Header and footer items are skipped; only data rows get extend cells.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                DataRowView drv = (DataRowView)e.Item.DataItem;
                Literal ltExtendColumns = (Literal)e.Item.FindControl("ltExtendColumns");

                // Reads the definitions from the shared cache. If the entry has expired, it
                // fetches them again from consumeCharge for this row without putting them back in
                // the cache.
                List<BizEntityExtendColumnInfo> extendColumns = (List<BizEntityExtendColumnInfo>)Page.Cache["CHARGE_ITEM_EXTENDCOLUMNS"];
                if (extendColumns == null)
                {
                    extendColumns = this.consumeCharge.GetChargeItemExtendColumns();
                }

                if (extendColumns != null)
                {
                    //呈现其他扩展列
                    StringBuilder sb = new StringBuilder();
                    foreach (var column in extendColumns)
                    {
                        if (column.Col_ShowInList == ((int)PRINENOR.BizComponents.CommonEntities.Enums.YesNo.Yes).ToString("d"))
                        {
                            // Uses the same filter and order as the header, so the cells line up
                            // under their titles. Each Col_Name must be a column of the row, or
                            // the DataRowView indexer throws. Values are HTML-encoded, and
                            // alignment comes from Col_DataTextAlign.
                            sb.Append("<td style=\"text-align:" + column.Col_DataTextAlign + ";\">" + HttpUtility.HtmlEncode(drv[column.Col_Name].ToString()) + "</td>");
                        }
                    }
                    ltExtendColumns.Text = sb.ToString();
                }
            }
        }
        #region 重写BaseList中的属性
        /// <summary>
        /// Gives the base list class the repeater that BindDataAndPager fills.
        /// </summary>
        protected override Repeater RpMainData
        {
            get
            {
                return this.rpMain;
            }
        }
        #endregion
    }
}
