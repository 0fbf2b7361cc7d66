/*
 * Lists goods donation records for the current shop, with paging, a total amount, cancellation of
 * a single record and Excel export. On the first request Page_Load builds SqlCondition from the
 * query string, or from today's date when there is no issearch flag. It then uses that one
 * condition for both the row count in RdCnt and TotalDonateAmount. Page changes come through Act
 * as PageTo and call LoadMainData, and the CX action cancels one record through Donate.CXBill.
 * btnSearch_Click and the donate type drop-down only redirect with issearch=1, so all filters are
 * rebuilt by Page_Load.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using PRINENOR.FX.Core.Config;
using PRINENOR.Utils;

using PRINENOR.Modules.ObneVel.Core.Business.Goods;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Modules.ObneVel.Core.Enums;

namespace PRINENOR.Modules.ObneVel.goods
{
    /// <summary>
    /// 商品赠送记录列表
    /// </summary>
    public class chargeitem_donate_editlist : BasePage_EditList_Pager_NoFresh
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected ScriptManager ScriptManager1;
        protected LinkButton lbnExportToExcel;
        protected UpdatePanel UpdatePanel1;
        protected DropDownList ddlDonateType;
        protected DropDownList ddlSearchField;
        protected System.Web.UI.WebControls.TextBox txtKeyWords;
        protected DropDownList ddlDateRule;
        protected PRINENOR.Controls.TextBox txtBeginDate;
        protected PRINENOR.Controls.TextBox txtEndDate;
        protected Button btnSearch;
        protected Repeater myRepeater;
        protected HiddenField hfCurrPage;
        protected DropDownList ddlCXReason;
        protected CheckBox ckbNotify;

        /// <summary>
        /// One Donate instance serves counting, totals, paging, cancellation and export for the
        /// request.
        /// </summary>
        private Donate donate = new Donate();

        private void Page_Load(object sender, EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                // The type items are filled first so the donatetype filter below can select the
                // matching entry.
                LoadDonateTypeItems();

                //保存当前的页码号
                base.SaveCurrentPageIndex(hfCurrPage);

                // Every condition starts with the current ShopCode. Counts, totals, pages and
                // exports therefore cover only this shop's records.
                base.IfSearch = false;

                #region 以下全部是取查询条件

                //基础的SQL条件
                base.SqlCondition = "Shop_Code='" + base.ShopCode + "'";

                //第一次访问页面时，查询条件是空的，显示当天的赠送记录
                if (Request.QueryString["issearch"] == null)
                {
                    // With no issearch flag, the list defaults to records from the start of today.
                    // The date is formatted invariantly as yyyy-MM-dd and shown in txtBeginDate,
                    // so a later search sends it back unless the user changes it.
                    txtBeginDate.Text = DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

                    base.SqlCondition += " AND Operate_Date>='" + this.txtBeginDate.Text + "'";
                    base.IfSearch = true;
                }
                else
                {
                    #region 处理捐赠类型

                    // The code treats -1 as no type filter. The type number is added as a quoted
                    // string, so donatetype=1 adds " AND Donate_Type='1'".
                    int donateType = context.GetIntFromQueryString("donatetype");
                    if (donateType != -1)
                    {
                        base.SqlCondition += " AND Donate_Type='" + donateType.ToString() + "'";
                        base.IfSearch = true;

                        try
                        {
                            ddlDonateType.ClearSelection();
                            ddlDonateType.Items.FindByValue(donateType.ToString()).Selected = true;
                        }
                        catch { }
                    }

                    #endregion 处理捐赠类型

                    #region 处理关键字

                    string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);

                    string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                    // A keyword filter needs both a keyword and a search field. If either is
                    // missing, this block is skipped entirely.
                    if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(searchField))
                    {
                        base.SqlCondition += " AND";

                        this.txtKeyWords.Text = keywords;

                        string searchFieldSql = "";

                        #region 检查searchFieldSql

                        if (!string.IsNullOrEmpty(searchField))
                        {
                            // Field codes map to columns: 1 Item_Code, 2 Item_Name, 3 [Name], 4
                            // CardNo, 5 Operator_Name and 6 BizNo. Any other code throws.
                            if (searchField == "1")
                            {
                                searchFieldSql = "Item_Code";
                            }
                            else if (searchField == "2")
                            {
                                searchFieldSql = "Item_Name";
                            }
                            else if (searchField == "3")
                            {
                                searchFieldSql = "[Name]";
                            }
                            else if (searchField == "4")
                            {
                                searchFieldSql = "CardNo";
                            }
                            else if (searchField == "5")
                            {
                                searchFieldSql = "Operator_Name";
                            }
                            else if (searchField == "6")
                            {
                                searchFieldSql = "BizNo";
                            }
                            else
                            {
                                throw new Exception("未知的searchField:" + searchFieldSql);
                            }
                        }

                        #endregion 检查searchFieldSql

                        // Example: searchfield=4 and keywords=8800 with no searchtype append " AND
                        // CardNo LIKE '%8800%'".
                        base.SqlCondition += " " + searchFieldSql;

                        #region 检查searchTypeSql

                        string searchType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                        // searchtype 1 is a LIKE match anywhere in the field and 2 is exact
                        // equality. A missing searchtype falls back to LIKE.
                        if (!string.IsNullOrEmpty(searchType))
                        {
                            if (searchType == "1")
                            {
                                base.SqlCondition += " LIKE '%" + keywords + "%'";
                            }
                            else if (searchType == "2")
                            {
                                base.SqlCondition += " ='" + keywords + "'";
                            }
                        }
                        else
                        {
                            base.SqlCondition += " LIKE '%" + keywords + "%'";
                        }

                        #endregion 检查searchTypeSql

                        // A value that is not in the list makes FindByValue return null. The empty
                        // catch swallows the resulting exception and leaves nothing selected.
                        try
                        {
                            ddlSearchField.ClearSelection();
                            ddlSearchField.Items.FindByValue(searchField).Selected = true;
                        }
                        catch { }

                        base.IfSearch = true;
                    }

                    #endregion 处理关键字

                    #region 处理开始日期

                    string beginDate = Request.QueryString["begindate"];
                    // The begin date is used only if DataValidator.IsDateTime accepts it. It
                    // becomes an inclusive lower bound on Operate_Date.
                    if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                    {
                        base.SqlCondition += " AND Operate_Date>='" + beginDate + "'";

                        this.txtBeginDate.Text = beginDate;

                        base.IfSearch = true;
                    }

                    #endregion 处理开始日期

                    #region 处理结束日期

                    string endDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                    {
                        // The upper bound is the day after the end date, compared with '<'.
                        // Records at any time on the end date itself still match. The text box
                        // shows the date as entered.
                        DateTime dt = DateTime.Parse(endDate);
                        string nextDate = dt.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

                        base.SqlCondition += " AND Operate_Date<'" + nextDate + "'";

                        this.txtEndDate.Text = endDate;

                        base.IfSearch = true;
                    }

                    #endregion 处理结束日期

                    #region 处理时间规则

                    // The date rule only restores the drop-down's selection; it adds nothing to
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

                    #endregion 处理时间规则
                }

                #endregion 以上全部是取查询条件

                // RdCnt gets the number of rows matching the whole condition, counted once on the
                // first request.
                base.RdCnt = donate.GetDonateItemDataListCnt(base.SqlCondition);

                decimal totalDonateAmount = 0.0m;
                // The total is taken over every matching row, not just the rows shown on one page.
                donate.GetTotalDonateAmount(base.SqlCondition, out totalDonateAmount);
                this.TotalDonateAmount = totalDonateAmount;
            }
        }

        /// <summary>
        /// 总的赠送金额
        /// </summary>
        protected decimal TotalDonateAmount
        {
            // Kept in ViewState so the value set on the first request is still there on postbacks.
            // Before it is set, Convert.ToDecimal of null yields 0.
            get { return Convert.ToDecimal(this.ViewState["TotalDonateAmount"]); }
            set { this.ViewState["TotalDonateAmount"] = value; }
        }


        #region 数据绑定相关

        private bool LoadMainData(int currPage)
        {
            try
            {
                string orderBy;

                #region MyRegion

                // On SQL2000 the sort casts RID to int so the ordering is numeric. Other versions
                // sort on RID directly.
                if (DBConfig.DBVersion == DBVersion.SQL2000)
                {
                    orderBy = "cast(RID as int) ASC";
                }
                else
                {
                    orderBy = "RID ASC";
                }

                #endregion MyRegion

                // Reads one page of PageSize rows under the condition set by Page_Load. Any
                // exception becomes a message in result and a false return, which Act passes back
                // to the caller.
                DataTable dt = donate.GetDonateItemDataList(currPage, this.PageSize, base.SqlCondition, orderBy);

                base.BindDataAndPager(currPage, dt);
                return true;
            }
            catch (Exception ex)
            {
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 一定要覆盖Repeater，以便在业务层基页面可以找到控件
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return myRepeater; }
        }

        #endregion 数据绑定相关

        /// <summary>
        /// 处理自定义行为
        /// </summary>
        /// <param name="actName"></param>
        /// <param name="customArg"></param>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            //处理翻页
            if (actName == "PageTo")
            {
                // int.Parse throws on a non-numeric pageIndex. After a successful load, the
                // rendered repeater markup becomes result.
                if (!LoadMainData(int.Parse(pageIndex)))
                {
                    return;
                }
                this.result = new PRINENOR.Utils.Control().RenderControl(myRepeater);
                return;
            }

            // customArg is "ids$extra". For a cancellation like "37$damaged", ids is "37" and
            // extraArg, the reason text, is "damaged". A missing '$' makes index 1 throw.
            string extraArg = customArg.Split('$')[1];//对应该行的备注

            string ids = customArg.Split('$')[0]; //获取所有选中行的billCode.用逗号分隔

            if (ids.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }

            string[] idsArray = ids.Split(',');

            if (actName == "CX")
            {
                // Cancellation handles exactly one record. More than one selected id returns a
                // failure result without calling CXBill.
                if (idsArray.Length > 1)
                {
                    result = base.CreateServerActResult("每次只能选中一项进行处理！", false);
                    return;
                }

                try
                {
                    // The reason entered by the user is prefixed with a fixed label before it is
                    // stored.
                    string cxReason = "撤单原因：" + extraArg;

                    string serialNo = null;
                    string spID = null;

                    // CXBill receives the single id parsed with int.Parse, the operator's
                    // EmployeeID and EmployeeName, the shop code and SystemConfig. On false, the
                    // spID out value is appended to the failure message. On success, serialNo is
                    // passed back as the extra argument of CreateServerActResult.
                    if (!donate.CXBill(int.Parse(ids), EmployeeID, EmployeeName, base.ShopCode, cxReason, base.SystemConfig, out serialNo, out spID))
                    {
                        result = CreateServerActResult("撤单失败：" + spID, false);
                    }
                    else
                    {
                        result = CreateServerActResult("撤单成功！", true, serialNo);
                    }


                }
                catch (Exception ex)
                {
                    // Any exception, including int.Parse on a non-numeric id, is turned into a
                    // failure result rather than escaping the page.
                    result = CreateServerActResult("撤单失败：" + ex.Message, false);
                }

            }

        }


        /// <summary>
        /// 导出Excel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            #region MyRegion

            string orderBy = string.Empty;
            if (DBConfig.DBVersion == DBVersion.SQL2000)
            {
                orderBy = "cast(RID as int) ASC";
            }
            else
            {
                orderBy = "RID ASC";
            }

            #endregion MyRegion

            // Page 1 with int.MaxValue as the page size fetches every matching row in one call,
            // under the same SqlCondition and order as the list.
            DataTable dt = donate.GetDonateItemDataList(1, int.MaxValue, base.SqlCondition, orderBy);

            DataTable exportTable = new DataTable();
            exportTable.TableName = "商品赠送记录";

            #region 定义表头

            // The template columns carry only a name and caption. Their order sets the column
            // order of the export.
            foreach (DataColumn column in new List<DataColumn>
            {
                new DataColumn(){ ColumnName = "BizNo",Caption="赠送单号"},
                new DataColumn(){ ColumnName = "Donate_Type",Caption="赠送类型"},
                new DataColumn(){ ColumnName = "Item_Type",Caption="类型"},
                new DataColumn(){ ColumnName = "Item_Code",Caption="代码"},
                new DataColumn(){ ColumnName = "Item_Name",Caption="品名"},
                new DataColumn(){ ColumnName = "Unit",Caption="单位"},
                new DataColumn(){ ColumnName = "Price",Caption="单价"},
                new DataColumn(){ ColumnName = "Quantity",Caption="数量"},
                new DataColumn(){ ColumnName = "Amount",Caption="金额"},
                new DataColumn(){ ColumnName = "Operate_Date",Caption="赠送日期"},
                new DataColumn(){ ColumnName = "CardNo",Caption="会员卡号"},
                new DataColumn(){ ColumnName = "Name",Caption="会员姓名"},
                new DataColumn(){ ColumnName = "Remark",Caption="备注"},
                new DataColumn(){ ColumnName = "Donate_BizNo",Caption="业务单号"},
                new DataColumn(){ ColumnName = "Operator_Name",Caption="操作员"},
                new DataColumn(){ ColumnName = "Shop_Name",Caption="门店"},
                
            })
            {
                // DataType is never set on the templates, so each new column keeps the default
                // string type. Values copied in below are therefore stored as text.
                DataColumn newColumn = new DataColumn();
                newColumn.ColumnName = column.ColumnName;
                newColumn.DataType = column.DataType;
                newColumn.Caption = column.Caption;
                exportTable.Columns.Add(newColumn);
            }

            #endregion 定义表头

            #region 添加行

            // Values are copied by column name, so the source table must contain every listed
            // column, or the lookup throws.
            foreach (DataRow dr in dt.Rows)
            {
                DataRow newRow = exportTable.NewRow();
                foreach (DataColumn colu in exportTable.Columns)
                {
                    newRow[colu.ColumnName] = dr[colu.ColumnName];

                    // Type codes are replaced by their display text through the converters. For
                    // example, a Donate_Type of 1 becomes the text ChargeItemDonateTypeConverter
                    // returns for "1".
                    if (colu.ColumnName == "Donate_Type")
                    {
                        newRow[colu.ColumnName] = ChargeItemDonateTypeConverter.Convert_Value_ToText(dr[colu.ColumnName].ToString());
                    }
                    else if (colu.ColumnName == "Item_Type")
                    {
                        newRow[colu.ColumnName] = ChargeItemTypeConverter.Convert_Value_ToText(dr[colu.ColumnName].ToString());
                    }
                }
                exportTable.Rows.Add(newRow);
            }



            #endregion 添加行

            List<DataTable> tableList = new List<DataTable>();
            tableList.Add(exportTable);

            // The table name is passed as the first argument, and the table is wrapped in a
            // one-item list for ExportToExcel_AspNet.
            ExcelHelper.ExportToExcel_AspNet(exportTable.TableName, tableList, "");
        }

        /// <summary>
        /// 按赠送类型检索
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            string donateType = this.ddlDonateType.SelectedValue;
            // Text equal to the watermark keywords_ToolTip is treated as no keyword.
            string keywords = txtKeyWords.Text.Trim() == this.keywords_ToolTip ? "" : txtKeyWords.Text.Trim(); //判断输入框中是否包含水印
            string searchField = this.ddlSearchField.SelectedValue;
            string searchType = "1";//固定为相似搜索

            string dateRule = this.ddlDateRule.SelectedValue;
            string beginDate = this.txtBeginDate.Text.Trim();
            string endDate = this.txtEndDate.Text.Trim();

            // issearch=1 marks the request as a search, so Page_Load skips its today-only default.
            // Only the keyword is URL-encoded; dates go in as typed.
            string src = "donatetype=" + donateType +
                        "&keywords=" + Server.UrlEncode(keywords) +
                        "&searchfield=" + searchField +
                        "&seachtype=" + searchType +
                        "&begindate=" + beginDate +
                        "&enddate=" + endDate +
                        "&daterule=" + dateRule +
                        "&issearch=1";//通过它判断是不是运行过查询

            // A pagesize value in the current URL is carried over to the redirect.
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                src += "&pagesize=" + Request.QueryString["pagesize"];
            }

            // Passing true ends this request. The new GET rebuilds the condition in Page_Load.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + src, true);
        }

        protected void ddlDonateType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A type change runs the full search, carrying the keyword, dates and rule along with
            // the new type.
            btnSearch_Click(sender, e);
        }

        /// <summary>
        /// 加载捐赠类型下拉列表项目
        /// </summary>
        public void LoadDonateTypeItems()
        {
            // The leading item has an empty value, so choosing it sends an empty donatetype.
            this.ddlDonateType.Items.Add(new ListItem("赠送类型", ""));
            Array arr = Enum.GetValues(typeof(ChargeItemDonateType));
            ListItem li;
            // Each ChargeItemDonateType value is unboxed to its number. That number is both the
            // item value and the key the converter turns into the item text.
            foreach (int i in arr)
            {
                li = new ListItem(ChargeItemDonateTypeConverter.Convert_Value_ToText(i.ToString()), i.ToString());
                this.ddlDonateType.Items.Add(li);
            }
        }
    }
}
