/*
 * Lists gift stock-in bill items for the current shop, with filtering, paging, running totals and
 * Excel export. btnSearch_Click turns the search choices into a query string with issearch=1. On
 * the first load, Page_Load rebuilds the SQL filter from that query string into SqlCondition,
 * counts the matching rows for the pager and totals their amount and quantity. Later paging
 * requests go through Act, which loads one page with the same condition and order and renders the
 * repeater markup into result. Export reads every row under the same condition.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Membershop.gift
{
    public partial class gift_in_editlist : WebBase.BasePage_EditList_Pager_NoFresh
    {
        #region 页面属性
        //类定义实例化
        private PRINENOR.Modules.Membershop.Core.Business.Gift.InBill inBill = new Core.Business.Gift.InBill();

        /// <summary>
        /// 入库总金额
        /// </summary>
        protected decimal TotalAmount
        {
            // ViewState keeps the totals across postbacks. Before any assignment the stored value
            // is null, and Convert.ToDecimal turns that into 0.
            get { return Convert.ToDecimal(ViewState["TotalAmount"]); }
            set { ViewState["TotalAmount"] = value; }
        }
        /// <summary>
        /// 入库总数量
        /// </summary>
        protected decimal TotalQuantity
        {
            // Stored the same way as TotalAmount, with null read back as 0.
            get { return Convert.ToDecimal(ViewState["TotalQuantity"]); }
            set { ViewState["TotalQuantity"] = value; }
        }
        #endregion

        private void Page_Load(object sender, System.EventArgs e)
        {
            // All filter building, counting and totalling happens only on the first load.
            if (!Page.IsPostBack)
            {
                // The class dropdown is bound first because the search branch below selects the
                // item matching classcode.
                LoadChargeInClass();

                //保存当前页码，以便返回时恢复到该页
                this.SaveCurrentPageIndex(hfCurrPage);

                //处理搜索
                this.IfSearch = false;
                // Every query is scoped to the current shop, and each later criterion is appended
                // with AND.
                this.SqlCondition = "Shop_Code='" + this.ShopCode + "'";
                // Rows are sorted by bill number descending, then by RID within a bill.
                OrderBy = "Bill_NO DESC,RID ASC";
                // Without issearch the list defaults to records checked from today onward.
                if (Request.QueryString["issearch"] == null)
                {
                    //默认只显示当天起的记录
                    txtBeginDate.Text = System.DateTime.Now.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);

                    // The date is formatted as yyyy-MM-dd with the invariant culture, so the
                    // literal has the same form whatever the server culture.
                    this.SqlCondition += " AND Check_Date>='" + txtBeginDate.Text + "'";
                    this.IfSearch = true;

                }
                else
                {
                    string keywords = PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                    string searchField = PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                    // The keyword filter applies only when both the keyword and the search field
                    // are given; either one alone is ignored.
                    if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(searchField))
                    {
                        this.SqlCondition += " AND";
                        txtKeyWords.Text = keywords;
                        string fieldName = "";
                        if (!string.IsNullOrEmpty(searchField))
                        {
                            // Codes 1 to 6 pick the column to search. Any other value throws,
                            // which fails the request.
                            if (searchField == "1")//礼品编码
                            {
                                fieldName = "Item_Code";
                            }
                            else if (searchField == "2")//礼品名称
                            {
                                fieldName = "Item_Name";
                            }
                            else if (searchField == "3")//入库单号
                            {
                                fieldName = "Bill_No";
                            }
                            else if (searchField == "4")//经办人
                            {
                                fieldName = "Checker_Name";
                            }
                            else if (searchField == "5")//往来单位
                            {
                                fieldName = "Supplier_Name";
                            }
                            else if (searchField == "6")//备注
                            {
                                fieldName = "Remark";
                            }
                            else
                            {
                                throw new Exception("未知的searchField:" + searchField);
                            }
                        }
                        this.SqlCondition += " " + fieldName;
                        // searchMode is fixed at "1", so the keyword always becomes a contains
                        // match. For example, keyword tea with field 2 gives Item_Name LIKE
                        // '%tea%'.
                        string searchMode = "1";
                        if (!string.IsNullOrEmpty(searchMode))
                        {
                            if (searchMode == "1")//包含keyword
                            {
                                this.SqlCondition += " LIKE '%" + keywords + "%'";
                            }
                            else if (searchMode == "2")//等于keyword
                            {
                                this.SqlCondition += " ='" + keywords + "'";
                            }
                        }
                        else//默认模糊匹配
                        {
                            this.SqlCondition += " LIKE '%" + keywords + "%'";
                        }
                        try
                        {
                            ddlSearchField.ClearSelection();
                            // FindByValue returns null for a value not in the list. The resulting
                            // exception is swallowed and the dropdown is left with no selection.
                            ddlSearchField.Items.FindByValue(searchField).Selected = true;
                        }
                        catch { }


                        this.IfSearch = true;
                    }

                    //入库类型
                    string classCode = PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("classcode"));
                    if (!string.IsNullOrEmpty(classCode))
                    {
                        // The class filter is an exact match on IN_Class_Code. The dropdown is set
                        // to the same value so the form shows the active filter.
                        this.SqlCondition += " AND IN_Class_Code='" + classCode + "'";
                        this.IfSearch = true;
                        try
                        {
                            ddlInClass.ClearSelection();
                            ddlInClass.Items.FindByValue(classCode).Selected = true;
                        }
                        catch { }
                    }


                    //往来单位
                    string tradingObject = PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["tradingobject"]);
                    if (!string.IsNullOrEmpty(tradingObject))
                    {
                        // The supplier filter is a contains match on the name, separate from the
                        // keyword search.
                        this.SqlCondition += " AND Supplier_Name LIKE '%" + tradingObject + "%'";

                        txtTradingObject.Text = tradingObject;
                        this.IfSearch = true;
                    }


                    //入库日期
                    string beginDate = Request.QueryString["begindate"];
                    if (!string.IsNullOrEmpty(beginDate))
                    {
                        // A begin date that fails DataValidator.IsDateTime is ignored instead of
                        // rejected.
                        if (DataValidator.IsDateTime(beginDate))
                        {
                            this.SqlCondition += " AND Check_Date>='" + beginDate + "'";
                            txtBeginDate.Text = beginDate;
                            this.IfSearch = true;
                        }
                    }
                    string endDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(endDate))
                    {
                        if (DataValidator.IsDateTime(endDate))
                        {
                            // The end date becomes an exclusive bound on the following day, so
                            // rows checked at any time on the end day are included. For example,
                            // an end date of the 5th becomes Check_Date before the 6th.
                            DateTime tmpDate = System.DateTime.Parse(endDate);
                            string nextDate = tmpDate.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                            this.SqlCondition += " AND Check_Date<'" + nextDate + "'";
                            txtEndDate.Text = endDate;
                            this.IfSearch = true;
                        }
                    }

                    //日期查询规则
                    string dateRule = context.GetStringFromQueryString("daterule");
                    // The date rule only restores the dropdown selection here; it adds nothing to
                    // SqlCondition.
                    if (!string.IsNullOrEmpty(dateRule))
                    {
                        try
                        {
                            ddlDateRule.ClearSelection();
                            ddlDateRule.Items.FindByValue(dateRule).Selected = true;
                        }
                        catch { }
                    }
                }

                // The count and the totals use the full condition, so they cover all matching
                // rows, not just the page shown.
                this.RdCnt = inBill.GetBillItemDataListCnt(this.SqlCondition);

                decimal totalAmount = 0.0M;
                int totalQuantity = 0;
                // Quantity comes back as an integer and is widened to decimal when stored.
                inBill.GetBillItemTotalAmount(this.SqlCondition, out totalAmount, out totalQuantity);
                TotalAmount = totalAmount;
                TotalQuantity = totalQuantity;
            }
        }

        /// <summary>
        /// 绑定主记录
        /// </summary>
        private bool LoadMainData(int currPage)
        {
            try
            {
                string orderBy = OrderBy;
                // The page number and PageSize select which slice of the ordered, filtered rows is
                // fetched.
                DataTable dt = inBill.GetBillItemDataList(currPage, this.PageSize, this.SqlCondition, orderBy);

                BindDataAndPager(currPage, dt);
                return true;
            }
            catch (Exception e)
            {
                // On failure the message is left in result, and false tells Act not to render the
                // repeater.
                result = "绑定数据时发生异常：" + e.Message;

                return false;
            }
        }


        protected override void Act(string actName, string customArg, string pageIndex)
        {
            // PageTo loads the requested page and returns the repeater's rendered HTML through
            // result. pageIndex must parse as an int, or int.Parse throws.
            if (actName == "PageTo")
            {
                bool success = LoadMainData(int.Parse(pageIndex));
                if (!success)
                {
                    // result already holds the error text set by LoadMainData.
                    return;
                }

                result = new PRINENOR.Utils.Control().RenderControl(this.rpMain);
                return;
            }

            // Any other action expects customArg in the form ids$pageState. Without a '$', the [1]
            // index throws.
            string pageState = customArg.Split('$')[1];
            string IDs = customArg.Split('$')[0];
            if (IDs.Length == 0)
            {
                // An empty id list is answered with an ERROR-prefixed text reply, and the response
                // is ended.
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
                return;
            }
            string[] IDList = IDs.Split(',');
        }


        #region 导出
        /// <summary>
        /// 导出离线数据到Excel
        /// </summary>
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            string orderBy = OrderBy;
            // Page 1 with int.MaxValue as the page size fetches every row matching the current
            // condition and order.
            DataTable dt = inBill.GetBillItemDataList(1, int.MaxValue, this.SqlCondition, orderBy);
            DataTable tb = new DataTable();
            tb.TableName = "礼品入库记录";

            //复制表结构
            List<DataColumn> list = new List<DataColumn>() 
            { 
                new DataColumn(){ColumnName="Bill_No",Caption="入库单号"},
                new DataColumn(){ColumnName="In_Class_Name",Caption="入库类型"},
                new DataColumn(){ColumnName="Item_Code",Caption="礼品编码"},
                new DataColumn(){ColumnName="Item_Name",Caption="礼品名称"},
                new DataColumn(){ColumnName="Unit",Caption="单位"},
                new DataColumn(){ColumnName="Price",Caption="入库单价"},
                new DataColumn(){ColumnName="Quantity",Caption="入库数量"},
                new DataColumn(){ColumnName="Amount",Caption="入库金额"},
                new DataColumn(){ColumnName="Check_Date",Caption="入库日期"},
                new DataColumn(){ColumnName="Supplier_Name",Caption="往来单位"},
                new DataColumn(){ColumnName="Remark",Caption="备注"},
                new DataColumn(){ColumnName="Checker_Name",Caption="操作员"}
            };
            // Only the listed columns are copied, with their captions kept. Each column name must
            // exist in the source table, or the row copy below throws.
            foreach (DataColumn item in list)
            {
                DataColumn col = new DataColumn();
                col.ColumnName = item.ColumnName;
                col.DataType = item.DataType;
                col.Caption = item.Caption;
                tb.Columns.Add(col);
            }

            foreach (DataRow row in dt.Rows)
            {
                DataRow newRow = tb.NewRow();
                foreach (DataColumn col in tb.Columns)
                {
                    // Values are copied by column name, so the exported column order follows the
                    // list above instead of the query.
                    newRow[col.ColumnName] = row[col.ColumnName];
                }
                tb.Rows.Add(newRow);
            }
            List<DataTable> tables = new List<DataTable>();
            tables.Add(tb);
            ExcelHelper.ExportToExcel_AspNet(tb.TableName, tables, "");
        }

        #endregion


        #region Repeater绑定相关

        protected override System.Web.UI.WebControls.Repeater RpMainData
        {
            // rpMain is the repeater that LoadMainData binds and Act renders for paging.
            get { return rpMain; }
        }
        #endregion


        public void btnSearch_Click(object sender, EventArgs e)
        {
            // Text equal to keywords_ToolTip is placeholder text and counts as no keyword.
            string keywords = txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : txtKeyWords.Text.Trim();

            string searchField = ddlSearchField.SelectedValue;
            string classCode = ddlInClass.SelectedValue;
            string tradingObject = txtTradingObject.Text.Trim();
            string dateRule = ddlDateRule.SelectedValue;
            string beinDate = txtBeginDate.Text.Trim();
            string endDate = txtEndDate.Text.Trim();

            // Free-text values are URL-encoded, while dropdown values and date text are passed as
            // they are. issearch=1 makes Page_Load take the search branch on the redirected
            // request.
            string reUrl = "keywords=" + Server.UrlEncode(keywords) + "&searchfield=" + searchField + "&tradingobject=" + Server.UrlEncode(tradingObject) + "&classcode=" + classCode + "&begindate=" + beinDate + "&enddate=" + endDate + "&daterule=" + dateRule + "&issearch=1";


            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                // The page size from the current URL is carried over, so the search keeps it.
                reUrl += "&pagesize=" + Request.QueryString["pagesize"];
            }



            // Redirecting to the same page turns the search into a plain GET. The filtered list
            // can then be reloaded from its URL.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + reUrl, true);
        }

        /// <summary>
        /// 绑定入库类型
        /// </summary>
        public void LoadChargeInClass()
        {
            DataTable dt = new Core.Business.Gift.InClass().GetDataList("", "Class_Code ASC");
            ddlInClass.DataSource = dt;
            ddlInClass.DataTextField = "Class_Name";
            ddlInClass.DataValueField = "Class_Code";
            ddlInClass.DataBind();
            // A first item with an empty value stands for no class filter, since Page_Load ignores
            // an empty classcode.
            ddlInClass.Items.Insert(0, new ListItem("入库分类", ""));
        }

        protected void ddlInClass_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing the class runs the search at once, redirecting with all the current
            // criteria.
            this.btnSearch_Click(sender, e);
        }

    }
}
