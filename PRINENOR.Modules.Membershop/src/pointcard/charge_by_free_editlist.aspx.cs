/*
 * Lists free-consume point card charges of the current shop with paging, search, a charge total
 * and Excel export. On the first request Page_Load fills the card and operator filters. It builds
 * base.SqlCondition either from the query string or, without issearch, as today's charges by the
 * logged-in operator. It then stores the record count in RdCnt and the sum in TotalCharges.
 * Searching redirects through btnSearch_Click with all filters in the query string, so the next
 * load rebuilds the condition. Paging arrives as the "PageTo" action and calls LoadMainData, and
 * the export reuses the same condition without paging.
 */
using System;
using System.Data;
using System.Collections.Generic;

using PRINENOR.Utils;
using PRINENOR.FX.WebBase;
using PRINENOR.FX.Core.Config;
using PRINENOR.BizComponents.Member.API;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.Modules.Shop.Core;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core;
using PRINENOR.Modules.Membershop.Core.Business;
using PRINENOR.Modules.Membershop.Core.Models;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Modules.Membershop.Core.Business.PointCard;

using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Membershop.Core.Enums.Transaction;
using File = System.IO.File;


namespace PRINENOR.Modules.Membershop.pointcard
{
    public partial class charge_by_free_editlist : BasePage_EditList_Pager_NoFresh
    {
        #region 私有变量

        /// <summary>
        /// One business object serves the count, the total, the paged list and the export, all
        /// driven by base.SqlCondition.
        /// </summary>
        PointCardCharge charge = new PointCardCharge();

        #endregion

        #region 属性

        /// <summary>
        /// The total is kept in ViewState so it survives postbacks without being recalculated.
        /// Convert.ToDecimal turns a missing entry into 0.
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

        #endregion

        /// <summary>
        /// 主数据Repeater
        /// </summary>
        protected override System.Web.UI.WebControls.Repeater RpMainData
        {
            // Gives the base page the repeater that it binds with data and renders for paging.
            get { return rpMain; }
        }

        #region 页面载入

        private void Page_Load(object sender, EventArgs e)
        {
            // The condition, count and total are built only on the first request. Later postbacks
            // rely on what the base page already holds.
            if (!this.Page.IsPostBack)
            {
                LoadPointCards();
                LoadOperators();
                base.SaveCurrentPageIndex(this.hfCurrPage);
                base.IfSearch = false;

                // Every query is limited to this shop and to the FreeConsume card type, whose enum
                // value is written as a digit string. Later filters are appended to this with "
                // AND".
                base.SqlCondition = string.Format("Shop_Code='{0}' AND PointCard_Type='{1}'", ShopCode,Convert.ToInt32(PRINENOR.Modules.Membershop.Core.Enums.PointCard.PointCardType.FreeConsume).ToString("d"));        //默认无查询
                base.OrderBy = "RID DESC";

                // Without issearch the page opens filtered to charges from today, taken as
                // yyyy-MM-dd in the invariant culture, made by the current operator.
                if (Request.QueryString["issearch"] == null)
                {
                    //根据当前登录的操作员查询当日交易
                    txtBeginDate.Text = DateTime.Now.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    base.SqlCondition += " AND Charge_Date>='" + txtBeginDate.Text + "' AND Operator_Code='" + EmployeeID + "'";
                    IfSearch = true;
                    try
                    {
                        // Setting SelectedValue to a code that is not in the list can throw. The
                        // empty catch then leaves the drop-down unselected instead of failing the
                        // page.
                        ddlOperators.ClearSelection();
                        ddlOperators.SelectedValue = EmployeeID;
                    }
                    catch { }
                }
                else
                {
                    #region 查询传值的商户，卡号或手机号、时间范围
                    //如果传值过来的操作员
                    string OperatorCode = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["operator"]);
                    if (!string.IsNullOrEmpty(OperatorCode))
                    {
                        // The operator code passes both the filter helper and EscapeSqlLiteral,
                        // which doubles any quote left in it.
                        base.SqlCondition += " AND Operator_Code='" + EscapeSqlLiteral(OperatorCode) + "'";
                        IfSearch = true;
                        try
                        {
                            ddlOperators.ClearSelection();
                            ddlOperators.SelectedValue = OperatorCode;
                        }
                        catch { }
                    }
                    //如果传值过来的计次卡ID
                    int PointCardID = context.GetIntFromQueryString("pointcardid");
                    // The code treats -1 as no card ID given. A number is inserted as digits, so
                    // no quote escaping is needed here.
                    if (PointCardID != -1)
                    {
                        base.SqlCondition += " AND PointCard_ID='" + PointCardID.ToString() + "'";
                        IfSearch = true;
                        try
                        {
                            ddlPointCards.ClearSelection();
                            // FindByValue returns null for an unknown ID, and setting Selected on
                            // it throws. The empty catch absorbs that.
                            ddlPointCards.Items.FindByValue(PointCardID.ToString()).Selected = true;
                        }
                        catch { }
                    }
                    //如果传值过来的关键字和搜索字段
                    string KeyWords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                    string SearchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                    // The keyword filter applies only when both a keyword and a search field are
                    // given. Field codes 1 to 6 pick the column, and any other code throws.
                    if (!string.IsNullOrEmpty(KeyWords) && !string.IsNullOrEmpty(SearchField))
                    {
                        // The condition is built in pieces: " AND", then the column, then the
                        // comparison. For example, field 2, keyword "123" and no search type give
                        // " AND CardNo LIKE '%123%'".
                        base.SqlCondition += " AND";
                        txtKeyWords.Text = KeyWords;
                        string strFieldName = "";
                        if (!string.IsNullOrEmpty(SearchField))
                        {
                            if (SearchField == "1")        //会员姓名
                            {
                                strFieldName = "[Name]";
                            }
                            else if (SearchField == "2")       //会员卡号
                            {
                                strFieldName = "CardNo";
                            }
                            else if (SearchField == "3")       //计次卡名称
                            {
                                strFieldName = "PointCard_Name";
                            }
                            else if (SearchField == "4")   //操作员
                            {
                                strFieldName = "Operator_Name";
                            }
                            else if (SearchField == "5")   //交易流水号
                            {
                                strFieldName = "BizNo";
                            }
                            else if (SearchField == "6")   //支付方式
                            {
                                strFieldName = "PayType_Name";
                            }
                            else
                            {
                                throw new Exception("未知的searchField:" + SearchField);
                            }
                        }
                        base.SqlCondition += " " + strFieldName;
                        // Search type "1" or a missing type gives a substring LIKE, and "2" gives
                        // an exact match. The keyword is quote-escaped in both.
                        string SearchType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                        if (!string.IsNullOrEmpty(SearchType))
                        {
                            if (SearchType == "1")     //模糊查询
                            {
                                base.SqlCondition += " LIKE '%" + EscapeSqlLiteral(KeyWords) + "%'";
                            }
                            else if (SearchType == "2") //精密查询
                            {
                                base.SqlCondition += " ='" + EscapeSqlLiteral(KeyWords) + "'";
                            }
                        }
                        else
                        {
                            base.SqlCondition += " LIKE '%" + EscapeSqlLiteral(KeyWords) + "%'";
                        }
                        try
                        {
                            ddlSearchField.ClearSelection();
                            ddlSearchField.Items.FindByValue(SearchField).Selected = true;
                        }
                        catch { }
                        IfSearch = true;
                    }

                    //如果传值过来的交易日期范围
                    string BeginDate = Request.QueryString["begindate"];
                    // The begin date is parsed and rewritten as yyyy-MM-dd HH:mm:ss before it
                    // enters the SQL. The textbox shows the value as received.
                    if (!string.IsNullOrEmpty(BeginDate) && DataValidator.IsDateTime(BeginDate))
                    {
                        DateTime varBeginDate = DateTime.Parse(BeginDate);
                        string strBeginDate = varBeginDate.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                        base.SqlCondition += " AND Charge_Date>='" + strBeginDate + "'";
                        txtBeginDate.Text = BeginDate;
                        IfSearch = true;
                    }
                    string EndDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(EndDate) && DataValidator.IsDateTime(EndDate))
                    {
                        DateTime varDate = DateTime.Parse(EndDate);
                        // One day is added and a strict less-than is used, so an end date of day D
                        // includes all of day D up to midnight of D+1.
                        string strEndDate = varDate.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        base.SqlCondition += " AND Charge_Date<'" + strEndDate + "'";
                        txtEndDate.Text = EndDate;
                        IfSearch = true;
                    }
                    //日期范围中的下拉选项值
                    string strDateRule = context.GetStringFromQueryString("daterule");
                    if (!string.IsNullOrEmpty(strDateRule))
                    {
                        try
                        {
                            ddlDateRule.ClearSelection();
                            ddlDateRule.Items.FindByValue(strDateRule).Selected = true;
                        }
                        catch { }
                    }
                    //如果传值过来的日结范围
                    string DayAccountFlag = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["dayaccountflag"]);
                    string DayAccountID = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["dayaccountid"]);
                    // The settle flag is matched as a quoted string. A batch ID is added only when
                    // the flag equals SettleAccounted and the ID parses as a long. The parsed
                    // number is inserted unquoted, so non-numeric text adds no condition.
                    if (!string.IsNullOrEmpty(DayAccountFlag))
                    {
                        base.SqlCondition += " AND Settle_Account_Flag='" + EscapeSqlLiteral(DayAccountFlag) + "'";
                        IfSearch = true;
                        if (!string.IsNullOrEmpty(DayAccountID))
                        {
                            //如果日结批次号需要指定
                            if (DayAccountFlag == Convert.ToInt32(OperatorSettleAccountFlag.SettleAccounted).ToString("d"))
                            {
                                long dayAccountNo;
                                if (long.TryParse(DayAccountID, out dayAccountNo))
                                {
                                    base.SqlCondition += " AND Settle_Account_ID=" + dayAccountNo.ToString();
                                }
                                txtDayAccountID.Text = DayAccountID;
                            }
                        }
                        try
                        {
                            ddlDayAccountFlag.ClearSelection();
                            ddlDayAccountFlag.Items.FindByValue(DayAccountFlag).Selected = true;
                        }
                        catch { }
                    }
                    #endregion
                }

                // Count and total come once from the final condition. RdCnt sizes the pager and
                // TotalCharges keeps the sum.
                base.RdCnt = charge.GetDataListCnt(base.SqlCondition);
                decimal totalCharges = 0.0M;
                charge.GetTotalCharges(base.SqlCondition, out totalCharges);
                this.TotalCharges = totalCharges;
            }
        }

        /// <summary>
        /// Doubles single quotes for SQL string literals, so O'Neil becomes O''Neil. null is
        /// returned as null.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 绑定数据
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <returns>绑定是否成功(true:成功,false:失败)</returns>
        private bool LoadMainData(int currPage)
        {
            try
            {
                //修正排序（解决在SQLServer2000中没法按字符串格式的数字排序的问题）
                string orderBy = base.OrderBy;
                // Only the exact strings "RID ASC" and "RID DESC" are rewritten. On SQL Server
                // 2000, RID is cast to int so that 9 sorts before 10, and other order strings pass
                // through unchanged.
                if (orderBy == "RID ASC")
                {
                    orderBy = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) ASC" : "RID ASC";
                }
                else if (orderBy == "RID DESC")
                {
                    orderBy = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) DESC" : "RID DESC";
                }

                // Fetches only the rows of currPage, PageSize rows at a time, using the condition
                // built at first load.
                DataTable mainDt = charge.GetDataList(currPage, this.PageSize, base.SqlCondition, orderBy);
                //绑定数据
                base.BindDataAndPager(currPage, mainDt);
                return true;
            }
            catch (Exception ex)
            {
                // On failure the message goes into result and false is returned, so Act skips
                // rendering the repeater.
                this.result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion

        #region Action
        /// <summary>
        /// Action
        /// </summary>
        /// <param name="actName">动作名称</param>
        /// <param name="customArg">自定义参数As键或键集，如果有多个键，则以逗号间隔</param>
        /// <param name="pageIndex">当前页</param>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            //分页
            if (actName == "PageTo") //翻页
            {
                //绑定Main数据
                if (!LoadMainData(int.Parse(pageIndex)))
                {
                    // Binding failed, and result already holds the error text from LoadMainData.
                    return;
                }
                //设置输出值
                this.result = new PRINENOR.Utils.Control().RenderControl(this.rpMain);
                return;
            }
            // Every other action expects customArg as "ids$name". Without a '$', index 1 does not
            // exist and the split throws.
            string strCusKey_Name = customArg.Split('$')[1];
            string PointCardStatus = customArg.Split('$')[0];
            if (PointCardStatus.Length == 0)
            {
                // An empty id list is answered with an ERROR text, and Response.End stops the
                // request.
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }
            string[] PointCardStatusArr = PointCardStatus.Split(',');
            // The CX action accepts exactly one selected id. More than one sets a failure result.
            if (actName == "CX" && PointCardStatusArr.Length > 1)
            {
                this.result = CreateServerActResult("每次只能选中一项进行处理！", false);
                return;
            }
        }

        #endregion


        #region DataExport


        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            string orderBy = base.OrderBy;
            // The export uses the current condition and OrderBy without paging, so it covers every
            // matching row rather than one page.
            DataTable dt = charge.GetDataList(base.SqlCondition, orderBy);
            DataTable dtNew = new DataTable();
            dtNew.TableName = "自由充次记录";
            //set fieldates
            foreach (DataColumn dc in new List<DataColumn>(){
                new DataColumn(){ColumnName="Charge_Date", Caption="充次时间"},
                new DataColumn(){ColumnName="BizNo", Caption="交易流水号"},
                new DataColumn(){ColumnName="PointCard_Type", Caption="计次卡类型"},
                new DataColumn(){ColumnName="PointCard_ID", Caption="计次卡编号"},
                new DataColumn(){ColumnName="PointCard_Name", Caption="计次卡名称"},
                new DataColumn(){ColumnName="PointCard_Begin_Date", Caption="计次卡生效日期"},
                new DataColumn(){ColumnName="PointCard_End_Date", Caption="计次卡过期日期"},
                new DataColumn(){ColumnName="Pay_Amount", Caption="金额"},
                new DataColumn(){ColumnName="PayType_Name", Caption="支付方式"},
                new DataColumn(){ColumnName="CardNo", Caption="会员卡号"},
                new DataColumn(){ColumnName="Name", Caption="会员姓名"},
                new DataColumn(){ColumnName="Remark", Caption="备注"},
                new DataColumn(){ColumnName="Operator_Name", Caption="操作员"},
            })
            {
                // The template columns set no DataType, so every exported column keeps the
                // DataColumn default of string. Only the name and caption are carried over.
                DataColumn tempDataColumn = new DataColumn();
                tempDataColumn.ColumnName = dc.ColumnName;
                tempDataColumn.DataType = dc.DataType;
                tempDataColumn.Caption = dc.Caption;
                dtNew.Columns.Add(tempDataColumn);
            }
            foreach (DataRow dr in dt.Rows)
            {
                DataRow tempDr = dtNew.NewRow();
                foreach (DataColumn dc in dtNew.Columns)
                {
                    // Each source row must contain all thirteen column names. The card type code
                    // is then overwritten with its display text.
                    tempDr[dc.ColumnName] = dr[dc.ColumnName];
                    if (dc.ColumnName == "PointCard_Type")
                    {
                        tempDr[dc.ColumnName] = PRINENOR.Modules.Membershop.Core.Enums.PointCard.PointCardTypeConverter.Convert_Value_ToText(dr[dc.ColumnName].ToString());
                    }
                }
                dtNew.Rows.Add(tempDr);
            }

            List<DataTable> lstDatatable = new List<DataTable>();
            lstDatatable.Add(dtNew);

            // The single table is handed to ExcelHelper under its table name, which also serves as
            // the export title.
            PRINENOR.Utils.ExcelHelper.ExportToExcel_AspNet(dtNew.TableName, lstDatatable, "");
        }
        #endregion

        #region 搜索条件处理

        public void btnSearch_Click(object sender, EventArgs e)
        {
            string Operator = ddlOperators.SelectedValue;
            string PointCard = ddlPointCards.SelectedValue;
            // Textboxes still showing their tooltip placeholder count as empty, so the placeholder
            // text is never searched for.
            string KeyWords = this.txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : this.txtKeyWords.Text.Trim();
            string SearchField = this.ddlSearchField.SelectedValue;
            string SearchType = "1";
            string DateRule = ddlDateRule.SelectedValue;
            string BeginDate = this.txtBeginDate.Text.Trim();
            string EndDate = this.txtEndDate.Text.Trim();
            string DayAccountFlag = this.ddlDayAccountFlag.SelectedValue;
            string DayAccountID = this.txtDayAccountID.Text.Trim() == dayAccountID_ToolTip ? "" : txtDayAccountID.Text.Trim();
            // Every filter goes into the query string with issearch=1, so Page_Load's query branch
            // rebuilds the condition after the redirect. SearchType is always "1", a substring
            // match.
            string url = "operator=" + Operator + "&pointcardid=" + PointCard
                + "&keywords=" + Server.UrlEncode(KeyWords) + "&searchfield=" + SearchField + "&seachtype=" + SearchType
                + "&begindate=" + BeginDate + "&enddate=" + EndDate + "&daterule=" + DateRule
                + "&dayaccountflag=" + DayAccountFlag + "&dayaccountid=" + DayAccountID + "&issearch=1";
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                url += "&pagesize=" + Request.QueryString["pagesize"];
            }
            // Redirecting to the same page path with endResponse true stops this request. The
            // search only takes effect on the following GET.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + url, true);
        }

        protected void ddlPointCards_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing the card filter runs the same redirect as the search button.
            btnSearch_Click(sender, e);
        }

        protected void ddlOperators_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing the operator filter also triggers an immediate search redirect.
            btnSearch_Click(sender, e);
        }

        #endregion

        #region 相关加载数据

        public void LoadPointCards()
        {
            ddlPointCards.Items.Clear();

            string Add_SQL_Condition = " AND PointCard_Type='" + Convert.ToInt32(PRINENOR.Modules.Membershop.Core.Enums.PointCard.PointCardType.FreeConsume).ToString("d") + "'";
            DataTable dt = (new PointCard()).GetDataList("Status='" + Convert.ToInt32(DictDataStatus.Normal).ToString("d") + "'" + Add_SQL_Condition, "PointCard_Type,PointCard_ID ASC");
            ddlPointCards.DataSource = dt;
            ddlPointCards.DataTextField = "PointCard_Name";
            ddlPointCards.DataValueField = "PointCard_ID";
            ddlPointCards.DataBind();
            // Normal free-consume cards are listed by type and ID. The first item's empty value
            // means no card is chosen.
            ddlPointCards.Items.Insert(0, new System.Web.UI.WebControls.ListItem("==计次卡==", ""));
        }

        private void LoadOperators()
        {
            DataTable dt = (new Operator()).GetOperators("Shop_Code='" + ShopCode + "'", "Employee_Code ASC");
            ddlOperators.DataSource = dt;
            ddlOperators.DataTextField = "Employee_Name";
            ddlOperators.DataValueField = "Employee_Code";
            ddlOperators.DataBind();
            // Operators of the current shop are listed by employee code. The empty first item
            // means no operator filter.
            ddlOperators.Items.Insert(0, new System.Web.UI.WebControls.ListItem("操作员", ""));
        }

        #endregion

        #region UI

        protected string ShowCXIcon(string key,string bizNo, string billStatus, string billType)
        {
            // No undo link is shown for CX bills or for canceled bills. Any other row gets a link
            // calling scx with its key and business number.
            if (billType == Convert.ToInt32(BillType.CXBill).ToString("d") || billStatus == Convert.ToInt32(BillStatus.Canceled).ToString("d"))
            {
                return "";
            }
            else
            {
                return "<a href=\"#\" onclick=\"javascript:scx('" + key + "','" + bizNo + "');\"><img src=\"/admin/icons/undo.png\" alt=\"撤单\"/></a>";
            }
        }

        #endregion
    }
}
