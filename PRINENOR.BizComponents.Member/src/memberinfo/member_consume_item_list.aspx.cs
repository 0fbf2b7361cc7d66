/*
 * Lists one member's POS consumption line items with paging, a running total and Excel export. On
 * the first GET, Page_Load checks memberid and builds a SQL condition from the query string. With
 * no search it uses the last six months. It then counts the matching rows and sums their charges
 * and discounts into ViewState. Page requests arrive through Act, which loads one page via
 * LoadMainData and returns the rendered repeater. Searches redirect back with the filters in the
 * query string, so every search is a fresh first request. The export reuses the same condition.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections.Generic;
using System.Globalization;

using PRINENOR.FX.WebBase;
using PRINENOR.Controls;
using PRINENOR.FX.Core;
using PRINENOR.FX.Core.Config;
using PRINENOR.Utils;

using PRINENOR.BizComponents.Member.ClassLibrary;
using PRINENOR.BizComponents.Member.Core.Business;
using PRINENOR.BizComponents.Member.Entities.Enums;
using PRINENOR.BizComponents.SystemBasic.Entities.Enums;

namespace PRINENOR.BizComponents.Member.memberinfo
{
    /// <summary>
    /// 会员消费项目明细[POS消费]
    /// </summary>
    public partial class member_consume_item_list : BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// Sum of Charges over every row matching the current condition, kept in ViewState so it
        /// survives postbacks. Convert.ToDecimal turns a missing entry (null) into 0.
        /// </summary>
        protected decimal TotalCharges
        {
            get
            {
                return Convert.ToDecimal(this.ViewState["TotalCharges"]);
            }
            set
            {
                this.ViewState["TotalCharges"] = value;
            }
        }

        /// <summary>
        /// Sum of discounts for the same rows, stored and read the same way as TotalCharges.
        /// </summary>
        protected decimal TotalDiscountAmount
        {
            get
            {
                return Convert.ToDecimal(this.ViewState["TotalDiscountAmount"]);
            }
            set
            {
                this.ViewState["TotalDiscountAmount"] = value;
            }
        }

        /// <summary>
        /// Set from the system configuration on the first request. The getter calls ToString on the
        /// ViewState entry, so it must not be read before Page_Load has stored it.
        /// </summary>
        protected string SystemApplyMode
        {
            get
            {
                return this.ViewState["SystemApplyMode"].ToString();
            }
            set
            {
                this.ViewState["SystemApplyMode"] = value;
            }
        }

        /// <summary>
        /// One business object per page instance serves the count, totals, paging and export
        /// queries.
        /// </summary>
        PRINENOR.BizComponents.Member.Core.Business.Member member = new PRINENOR.BizComponents.Member.Core.Business.Member();
        private string memberID;

        private void Page_Load(object sender, System.EventArgs e)
        {
            // Needed on every request, postback or not, because every query is scoped to this
            // member.
            this.memberID = base.context.GetStringFromQueryString("memberid");
            if (string.IsNullOrEmpty(this.memberID))
            {
                this.Response.Write("参数[memberid]的值无效！");
                // Response.End stops the page here, so nothing below runs without a member id.
                this.Response.End();
            }
            // Condition, count and totals are built only on a first GET. A search redirects back
            // here with new query values, so this block runs again for each search.
            if (!Page.IsPostBack)
            {
                this.SystemApplyMode = base.SystemConfig.BizConfigInfo.System_Apply_Mode;
                // Must fill the list before the consume type from the query string is reselected
                // below, or FindByValue would find no item.
                this.LoadConsumeTypeItems();
                //将当前页码保存到Hidden控件
                this.SaveCurrentPageIndex(this.hfCurrPage);

                this.IfSearch = false;
                // Base of every condition. Single quotes in the id are doubled so the value stays
                // inside its SQL string literal.
                this.SqlCondition = "MemberID='" + this.memberID.Replace("'", "''") + "'";
                this.OrderBy = "RID DESC";

                //没有查询时,默认查询近6个月数据
                if (this.Request.QueryString["issearch"] == null)
                {
                    // Without issearch the page shows the last six months. The begin box gets
                    // today minus six months, and the same text becomes the lower bound on
                    // Consume_Date.
                    this.txtBeginDate.Text = DateTime.Today.AddMonths(-6).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    this.SqlCondition += " AND Consume_Date>='" + this.txtBeginDate.Text + "'";
                    this.IfSearch = true;
                }
                else
                {
                    //消费类型
                    int itemType = base.context.GetIntFromQueryString("consumetype");
                    // -1 from GetIntFromQueryString is treated as no consume type filter.
                    if (itemType != -1)
                    {
                        this.SqlCondition += " AND Consume_Type='" + itemType.ToString() + "'";
                        this.IfSearch = true;

                        try
                        {
                            ddlConsumeTypes.ClearSelection();
                            // If no item has this value, FindByValue returns null and the empty
                            // catch swallows the exception. The list is then left with nothing
                            // selected while the filter still applies.
                            ddlConsumeTypes.Items.FindByValue(itemType.ToString()).Selected = true;
                        }
                        catch
                        { }
                    }

                    string searchKeywords = SecurityHelper.FiltrateSqlInjectionCharacters(this.Request.QueryString["keywords"]);
                    string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(this.Request.QueryString["searchfield"]);
                    // A keyword filter needs both keywords and a field code; either one alone adds
                    // nothing to the condition.
                    if (!string.IsNullOrEmpty(searchKeywords) && !string.IsNullOrEmpty(searchField))
                    {
                        // Quotes are doubled after filtering so the keywords stay inside the
                        // quoted literal built below.
                        searchKeywords = searchKeywords.Replace("'", "''");
                        this.SqlCondition += " AND";

                        string SearchField = "";
                        if (!string.IsNullOrEmpty(searchField))
                        {
                            // Field codes 1 to 8 map to fixed column names. Apart from these, only
                            // names starting with ex_ (any case) made only of letters, digits and
                            // underscores pass through. Anything else throws, which ends the page.
                            if (searchField == "1")
                            {
                                SearchField = "Item_Code";
                            }
                            else if (searchField == "2")
                            {
                                SearchField = "Item_Name";
                            }
                            else if (searchField == "3")
                            {
                                SearchField = "[Name]";
                            }
                            else if (searchField == "4")
                            {
                                SearchField = "CardNo";
                            }
                            else if (searchField == "5")
                            {
                                SearchField = "Operator_Name";
                            }
                            else if (searchField == "6")
                            {
                                SearchField = "BizNo";
                            }
                            else if (searchField == "7")
                            {
                                SearchField = "Waiter_Code";
                            }
                            else if (searchField == "8")
                            {
                                SearchField = "Waiter_Name";
                            }
                            else if (searchField.ToLower().StartsWith("ex_") && System.Text.RegularExpressions.Regex.IsMatch(searchField, "^[A-Za-z0-9_]+$"))
                            {
                                SearchField = searchField;
                            }
                            else
                            {
                                throw new Exception("未知的searchField:" + searchField);
                            }
                        }

                        this.SqlCondition += " " + SearchField;

                        string searchType = SecurityHelper.FiltrateSqlInjectionCharacters(this.Request.QueryString["searchtype"]);
                        // Search type 2 gives an exact match, while type 1 or a missing type gives
                        // a contains match. For example, field 2, type 1 and keywords ab add " AND
                        // Item_Name LIKE '%ab%'".
                        if (!string.IsNullOrEmpty(searchType))
                        {
                            if (searchType == "1")
                            {
                                this.SqlCondition += " LIKE '%" + searchKeywords + "%'";
                            }
                            else if (searchType == "2")
                            {
                                this.SqlCondition += " ='" + searchKeywords + "'";
                            }
                        }
                        else
                        {
                            this.SqlCondition += " LIKE '%" + searchKeywords + "%'";
                        }

                        this.IfSearch = true;
                    }

                    //关闭日期范围
                    string closeBeginDate = this.Request.QueryString["begindate"];
                    if (!string.IsNullOrEmpty(closeBeginDate) && DataValidator.IsDateTime(closeBeginDate))
                    {
                        // The begin bound keeps any time of day given, written with invariant
                        // culture as yyyy-MM-dd HH:mm:ss.
                        DateTime beginDate = DateTime.Parse(closeBeginDate);
                        string condition_begindate = beginDate.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                        this.SqlCondition += " AND Consume_Date>='" + condition_begindate + "'";
                        this.txtBeginDate.Text = closeBeginDate;
                        this.IfSearch = true;
                    }
                    
                    string closeEndDate = this.Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(closeEndDate) && DataValidator.IsDateTime(closeEndDate))
                    {
                        DateTime endDate = DateTime.Parse(closeEndDate);
                        // The end date becomes an exclusive bound on the following day. An end day
                        // D gives Consume_Date < D+1 at midnight, so every entry during day D
                        // itself is included.
                        string condition_enddate = endDate.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        this.SqlCondition += " AND Consume_Date<'" + condition_enddate + "'";
    
                        this.txtEndDate.Text = closeEndDate;
                        this.IfSearch = true;
                    }

                    //日期范围显示规则
                    string dateRule = base.context.GetStringFromQueryString("daterule");
                    // Only restores the date-rule selection for display and does not touch the
                    // condition. An unknown value leaves nothing selected.
                    if (!string.IsNullOrEmpty(dateRule))
                    {
                        try
                        {
                            ddlDateRule.ClearSelection();
                            ddlDateRule.Items.FindByValue(dateRule).Selected = true;
                        }
                        catch
                        { }
                    }
                }
                // Count and totals use the finished condition, so they cover all matching rows,
                // not one page.
                this.RdCnt = this.member.GetConsumeItemDataListCnt(this.SqlCondition, this.memberID);
                //获取总金额和总优惠
                decimal _TotalCharges = 0.0M,_TotalDiscountAmount = 0.0M;
                // Totals come back through out parameters and are kept in ViewState for the page
                // to show.
                this.member.GetConsumeItemTotalCharges(this.SqlCondition, this.memberID,out _TotalCharges,out _TotalDiscountAmount);
                this.TotalCharges = _TotalCharges;
                this.TotalDiscountAmount = _TotalDiscountAmount;
            }
        }

        /// <summary>
        /// Loads the rows of page currPage under the stored condition and binds them with the
        /// pager. On an exception it puts the message in result and returns false, so the caller
        /// skips rendering.
        /// </summary>
        private bool LoadMainData(int currPage)
        {
            try
            {
                string _orderBy = this.OrderBy;
                // On SQL Server 2000, RID is cast to int for sorting. Other versions and any other
                // OrderBy text are passed through unchanged.
                if (_orderBy == "RID ASC")
                {
                    _orderBy = (DBConfig.DBVersion == DBVersion.SQL2000) ? "cast(RID as int) ASC" : "RID ASC";
                }
                else if (_orderBy == "RID DESC")
                {
                    _orderBy = (DBConfig.DBVersion == DBVersion.SQL2000) ? "cast(RID as int) DESC" : "RID DESC";
                }
                
                DataTable dt = this.member.GetConsumeItemDataList(currPage, this.PageSize, this.memberID, this.SqlCondition, _orderBy);
                this.BindDataAndPager(currPage, dt);

                return true;
            }
            catch (Exception ex)
            {
                this.result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        protected override void Act(string actName, string customArg, string pageIndex)
        {
            // PageTo loads the requested page and returns the repeater's rendered markup in
            // result. A load failure returns with the error message already in result.
            if (actName == "PageTo")
            {
                if (!LoadMainData(int.Parse(pageIndex)))
                {
                    return;
                }
                this.result = new PRINENOR.Utils.Control().RenderControl(this.myRepeater);
                return;
            }

            //customArg格式：ids$orderby
            string orderBy = customArg.Split(new char[] { '$' })[1];
            string ids = customArg.Split(new char[] { '$' })[0];

            if (ids.Length == 0)
            {
                this.Response.Write("ERROR|参数[ids]的长度为0!");
                this.Response.End();
            }

            string[] idNames = ids.Split(',');
        }

        /// <summary>
        /// 按当前查询条件导出到Excel
        /// </summary>
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            // Exports every row matching the current condition. Page 1 with int.MaxValue as page
            // size fetches them all in one call, in the OrderBy text as stored.
            string _orderBy = this.OrderBy;

            DataTable dt = this.member.GetConsumeItemDataList(1, int.MaxValue, this.memberID, this.SqlCondition, _orderBy);

            DataTable dtExport = new DataTable();
            dtExport.TableName = "会员消费项目明细";
            foreach (DataColumn dc in new List<DataColumn>()
            {
                new DataColumn(){ ColumnName ="Consume_Date",Caption="消费日期" },
                new DataColumn(){ ColumnName ="BizNo",Caption="交易流水号" },
                new DataColumn(){ ColumnName ="Consume_Type",Caption="消费类型" },
                new DataColumn(){ ColumnName ="Item_Type",Caption="项目类型" },
                new DataColumn(){ ColumnName ="Item_Code",Caption="项目代码" },
                new DataColumn(){ ColumnName ="Item_Name",Caption="项目名称" },
                new DataColumn(){ ColumnName ="Item_Spec",Caption="规格" },
                new DataColumn(){ ColumnName ="Unit",Caption="单位" },
                new DataColumn(){ ColumnName ="Price",Caption="单价" },
                new DataColumn(){ ColumnName ="Quantity",Caption="数量" },
                new DataColumn(){ ColumnName ="Charges",Caption="消费金额" },
                new DataColumn(){ ColumnName ="PayType_Desc",Caption="支付方式" },
                new DataColumn(){ ColumnName ="Operator_Name",Caption="操作员" }
            })
            {
                // The template columns never set DataType, so each copy keeps the default string
                // type and every exported cell is text.
                DataColumn _dc = new DataColumn();
                _dc.ColumnName = dc.ColumnName;
                _dc.DataType = dc.DataType;
                _dc.Caption = dc.Caption;
                dtExport.Columns.Add(_dc);
            }
            foreach (DataRow dr in dt.Rows)
            {
                DataRow newDr = dtExport.NewRow();
                foreach (DataColumn dc in dtExport.Columns)
                {
                    // Values are copied by column name, so each name in the list must exist in the
                    // query result.
                    newDr[dc.ColumnName] = dr[dc.ColumnName];
                    //替换枚举值
                    if (dc.ColumnName == "Consume_Type")
                    {
                        // Consume type and item type codes are replaced by their display text so
                        // the sheet shows readable values.
                        newDr[dc.ColumnName] = PRINENOR.BizComponents.Member.Entities.Enums.MemberConsumeTransaction.Converter.ConsumeTypeConverter.Convert_Value_ToText(dr[dc.ColumnName].ToString(), false);
                    }
                    else if (dc.ColumnName == "Item_Type")
                    {
                        newDr[dc.ColumnName] = PRINENOR.BizComponents.SystemBasic.Entities.Enums.ChargeItem.ItemTypeConverter.Convert_Value_ToText(dr[dc.ColumnName].ToString());
                    }
                }
                dtExport.Rows.Add(newDr);
            }

            List<DataTable> tableList = new List<DataTable>();
            tableList.Add(dtExport);
            // The table name doubles as the name passed for the exported workbook.
            ExcelHelper.ExportToExcel_AspNet(dtExport.TableName, tableList, "");
        }

        /// <summary>
        /// Puts the current filters in the query string with issearch=1 and redirects to this page,
        /// so Page_Load rebuilds the condition from them on a fresh first request.
        /// </summary>
        public void btnSearch_Click(object sender, System.EventArgs e)
        {
            //消费类型
            string consumetype = this.ddlConsumeTypes.SelectedValue;
            //搜索方式
            string seachtype = "1";
            //日期范围显示规则
            string dateRule = this.ddlDateRule.SelectedValue;
            //开始日期
            string begindate = this.txtBeginDate.Text.Trim();
            //结束日期
            string enddate = this.txtEndDate.Text.Trim();
            //加载数据
            string url = "memberid=" + this.memberID + "&consumetype=" + consumetype + "&seachtype=" + seachtype + "&begindate=" + begindate + "&enddate=" + enddate + "&daterule=" + dateRule + "&issearch=1";
            // pagesize is passed along only when the current URL has one, so the chosen page size
            // survives the search.
            if (!string.IsNullOrEmpty(this.Request.QueryString["pagesize"]))
            {
                url += "&pagesize=" + this.Request.QueryString["pagesize"];
            }
            // The true argument ends the current response once the redirect is issued.
            this.Response.Redirect(this.Request.CurrentExecutionFilePath + "?" + url, true);
        }

        /// <summary>
        /// Changing the consume type reruns the search at once with the new selection.
        /// </summary>
        protected void ddlConsumeTypes_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnSearch_Click(sender, e);
        }

        protected void ddlOrderBy_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnSearch_Click(sender, e);
        }

        /// <summary>
        /// Gives the base page the repeater that holds the bound rows.
        /// </summary>
        protected override Repeater RpMainData
        {
            get
            {
                return this.myRepeater;
            }
        }

        /// <summary>
        /// 加载消费类型项
        /// </summary>
        public void LoadConsumeTypeItems()
        {
            // The first item is a caption with an empty value. After it comes one item per enum
            // value, with the number as value and the converted text as label.
            this.ddlConsumeTypes.Items.Add(new ListItem("消费类型", ""));
            var enumValues = Enum.GetValues(typeof(PRINENOR.BizComponents.Member.Entities.Enums.MemberConsumeTransaction.ConsumeType));
            ListItem item;
            foreach (int enumValue in enumValues)
            {
                item = new ListItem(PRINENOR.BizComponents.Member.Entities.Enums.MemberConsumeTransaction.Converter.ConsumeTypeConverter.Convert_Value_ToText(enumValue.ToString(), false), enumValue.ToString());
                this.ddlConsumeTypes.Items.Add(item);
            }
        }
    }
}
