/*
 * Lists stock-out bill item rows for the current shop, with paging, search totals and Excel
 * export. Only the first GET builds the filter: SqlCondition is made from the query string, or is
 * limited to today's check date when there is no issearch. That request also stores the record
 * count and the amount and quantity totals. Later paging calls come through Act("PageTo"), which
 * reuses the stored SqlCondition and OrderBy and renders rpMain into result. The search button and
 * the class dropdown rebuild the query string and redirect, so every new search goes through
 * Page_Load again. Export reads the same condition and order to write every matching row.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.Modules.Membershop.Core.Business.Goods;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Membershop.goods
{
    /// <summary>
    /// 仓储管理-商品出库流水账数据列表
    /// </summary>
    public partial class chargeitem_out_editlist : BasePage_EditList_Pager_NoFresh
    {
        #region 模块级变量定义...

        /// <summary>
        /// One OutBill instance per page request, shared by the count, totals, paging and export
        /// calls.
        /// </summary>
        OutBill outBill = new OutBill();

        #endregion 模块级变量定义...

        #region 页面属性...

        protected override Repeater RpMainData
        {
            get { return rpMain; }
        }

        /// <summary>
        /// Kept in ViewState so the totals survive postbacks. Convert.ToDecimal returns 0 for a
        /// missing entry, so the totals read as 0 until the first load sets them.
        /// </summary>
        protected Decimal TotalAmount
        {
            get { return Convert.ToDecimal(ViewState["TotalAmount"]); }
            set { ViewState["TotalAmount"] = value; }
        }

        protected Decimal TotalQuantity
        {
            get { return Convert.ToDecimal(ViewState["TotalQuantity"]); }
            set { ViewState["TotalQuantity"] = value; }
        }

        #endregion

        #region 事件处理...

        #region 方法:Page_Load(页面加载)

        private void Page_Load(object sender, System.EventArgs e)
        {
            #region 数据加载...

            // The filter is built only on the first GET. Paging and export depend on the
            // SqlCondition stored then.
            if (!Page.IsPostBack)
            {
                LoadChargeOutClass();
                //重新设置运行过程中的当前页
                SaveCurrentPageIndex(hfCurrPage);

                IfSearch = false;
                // Every filter starts from the current shop, and each added clause begins with "
                // AND".
                SqlCondition = "Shop_Code='" + ShopCode + "'";
                //默认的排序条件
                OrderBy = "Bill_NO DESC,RID ASC";

                //检查搜索条件...
                if (Request.QueryString["issearch"] == null)
                {
                    // Without issearch, the list defaults to rows checked from the start of today
                    // onward, using an invariant yyyy-MM-dd string.
                    txtBeginDate.Text = DateTime.Now.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    SqlCondition += " AND Check_Date>='" + txtBeginDate.Text + "'";
                    IfSearch = true;
                }
                else
                {
                    #region 设置查询参数...

                    //关键字
                    string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                    //搜索字段
                    string strField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                    // The keyword filter is applied only when both the keywords and the field code
                    // are present.
                    if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(strField))
                    {
                        SqlCondition += " AND";
                        txtKeyWords.Text = keywords;
                        //搜索的字段
                        string searchField = "";
                        if (!string.IsNullOrEmpty(strField))
                        {
                            // Field codes 1 to 6 map to fixed column names. Any other code throws,
                            // which ends the page load with an error.
                            if (strField == "1")
                            {
                                searchField = "Item_Code";
                            }
                            else if (strField == "2")
                            {
                                searchField = "Item_Name";
                            }
                            else if (strField == "3")
                            {
                                searchField = "Bill_No";
                            }
                            else if (strField == "4")
                            {
                                searchField = "Checker_Name";
                            }
                            else if (strField == "5")
                            {
                                searchField = "Receiver_Name";
                            }
                            else if (strField == "6")
                            {
                                searchField = "Remark";
                            }
                            else
                            {
                                throw new Exception("未知的searchField:" + searchField);
                            }
                        }

                        //完整查询还是模糊匹配
                        string searchType = "1";
                        // Single quotes are doubled before the keyword goes into the literal. For
                        // example, keyword ab on field 2 adds " AND Item_Name LIKE '%ab%'".
                        string keywordsLiteral = keywords.Replace("'", "''");
                        SqlCondition += " " + searchField;

                        //匹配的类型
                        if (!string.IsNullOrEmpty(searchType))
                        {
                            //模糊匹配
                            if (searchType == "1")
                            {
                                SqlCondition += " LIKE '%" + keywordsLiteral + "%'";
                            }
                            //完全匹配
                            else if (searchType == "2")
                            {
                                SqlCondition += " ='" + keywordsLiteral + "'";
                            }
                        }
                        else
                        {
                            //默认为模糊匹配
                            SqlCondition += " LIKE '%" + keywordsLiteral + "%'";
                        }

                        try
                        {
                            // FindByValue returns null when the value is not listed. The resulting
                            // exception is swallowed, leaving the dropdown with nothing selected
                            // while the filter still applies.
                            ddlSearchField.ClearSelection();
                            ddlSearchField.Items.FindByValue(strField).Selected = true;
                        }
                        catch
                        {
                        }

                        IfSearch = true;
                    }

                    string classCode = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("classcode"));
                    if (!string.IsNullOrEmpty(classCode))
                    {
                        // The class code is an exact match, and the matching dropdown item is
                        // reselected when it exists.
                        SqlCondition += " AND Out_Class_Code='" + classCode.Replace("'", "''") + "'";
                        IfSearch = true;
                        try
                        {
                            ddlOutClass.ClearSelection();
                            ddlOutClass.Items.FindByValue(classCode).Selected = true;
                        }
                        catch
                        {
                        }
                    }

                    //往来单位名称（关键字查询）...
                    string tradingObjectName = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["tradingobject"]);
                    if (!string.IsNullOrEmpty(tradingObjectName))
                    {
                        // The receiver name is a substring match, with single quotes doubled.
                        SqlCondition += " AND Receiver_Name LIKE '%" + tradingObjectName.Replace("'", "''") + "%'";
                        txtTradingObject.Text = tradingObjectName;
                        IfSearch = true;
                    }

                    //出库日期（范围）...
                    string beginDate = Request.QueryString["begindate"];
                    if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                    {
                        // The begin date is added only when DataValidator.IsDateTime accepts it,
                        // and the query-string text is used as given.
                        SqlCondition += " AND Check_Date>='" + beginDate + "'";
                        txtBeginDate.Text = beginDate;
                        IfSearch = true;
                    }
                    string endDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                    {
                        // The end date is made inclusive by comparing against the next day. End
                        // date D becomes Check_Date < D + 1 day, so rows later in the day D still
                        // match.
                        DateTime dt = DateTime.Parse(endDate);
                        string dayAfterEnd = dt.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        SqlCondition += " AND Check_Date<'" + dayAfterEnd + "'";
                        txtEndDate.Text = endDate;
                        IfSearch = true;
                    }
                    // The date rule only restores the dropdown selection; it adds nothing to
                    // SqlCondition.
                    string dateRule = context.GetStringFromQueryString("daterule");
                    if (!string.IsNullOrEmpty(dateRule))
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
                    #endregion
                }

                //-----------------------------------------------------
                // 获取分页控件需要的数据，记录总数
                //-----------------------------------------------------
                RdCnt = outBill.GetBillItemDataListCnt(SqlCondition);
                decimal totalAmount = 0.0M;
                int totalQuantity = 0;
                outBill.GetBillItemTotalAmount(SqlCondition, out totalAmount, out totalQuantity);
                this.TotalAmount = totalAmount;
                this.TotalQuantity = totalQuantity;
            }
            #endregion
        }
        #endregion 方法:Page_Load(页面加载)...

        #region Ajax方式的功能处理...

        /// <summary>
        /// 自定义的子过程，页面将分发到此来处理...
        /// </summary>
        /// <param name="actName">动作名称</param>
        /// <param name="customArg">自定义的参数</param>
        /// <param name="pageIndex"></param>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            //重新加载新的页数据
            if (actName == "PageTo")
            {
                // pageIndex is parsed with int.Parse, so a non-numeric value throws. When loading
                // fails, LoadMainData has already put the message into result.
                if (!LoadMainData(int.Parse(pageIndex)))
                {
                    return;
                }

                //加载页数据的内容如下
                Utils.Control uc = new Utils.Control();
                // The bound repeater is rendered to HTML and sent back through result, instead of
                // reloading the page.
                result = uc.RenderControl(rpMain);
                return;
            }

            // For other actions, customArg must have the form "ids$filter". An argument without
            // '$' makes the [1] index throw.
            string idStr = customArg.Split('$')[0];
            string filter = customArg.Split('$')[1];
            //至少应有一个ID号
            if (idStr.Length == 0)
            {
                // An empty id list gets an "ERROR|" reply, and Response.End stops the request.
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }

            string[] idArray = idStr.Split(',');
        }

        #endregion Ajax方式的功能处理...

        #region 方法:LoadMainData(加载数据)

        /// <summary>
        /// GetMainData
        /// </summary>
        /// <param name="currPage"></param>
        /// <returns></returns>
        private bool LoadMainData(int currPage)
        {
            // Loads one page with the stored condition and order and binds the data and pager. Any
            // exception becomes a message in result and a false return.
            try
            {
                #region 加载数据...
                string orderBy = OrderBy;
                System.Data.DataTable dt = outBill.GetBillItemDataList(currPage, PageSize, SqlCondition, orderBy);
                BindDataAndPager(currPage, dt);
                return true;
                #endregion
            }
            catch (Exception exp)
            {
                result = "绑定数据时发生异常：" + exp.Message;
                return false;
            }
        }

        #endregion 方法:LoadMainData(加载数据)...

        #region 导出数据到Excel...

        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            string orderBy = OrderBy;
            // Page 1 with a page size of int.MaxValue returns every row that matches the current
            // condition, in the list's order.
            System.Data.DataTable dt = outBill.GetBillItemDataList(1, int.MaxValue, SqlCondition, orderBy);

            System.Data.DataTable dtNew = new System.Data.DataTable();
            dtNew.TableName = "商品出库记录";
            List<System.Data.DataColumn> colList = new List<System.Data.DataColumn>()
            {
                new System.Data.DataColumn() { ColumnName = "Bill_No", Caption = "出库单号" },
                new System.Data.DataColumn() { ColumnName = "Out_Class_Name", Caption = "出库类型" },
                new System.Data.DataColumn() { ColumnName = "Item_Code", Caption = "商品编码" },
                new System.Data.DataColumn() { ColumnName = "Item_Name", Caption = "商品名称" },
                new System.Data.DataColumn() { ColumnName = "Item_Spec", Caption = "规格" },
                new System.Data.DataColumn() { ColumnName = "Unit", Caption = "单位" },
                new System.Data.DataColumn() { ColumnName = "Price", Caption = "出库单价" },
                new System.Data.DataColumn() { ColumnName = "Quantity", Caption = "出库数量" },
                new System.Data.DataColumn() { ColumnName = "Amount", Caption = "出库金额" },
                new System.Data.DataColumn() { ColumnName = "Check_Date", Caption = "出库日期" },
                new System.Data.DataColumn() { ColumnName = "Receiver_Name", Caption = "往来单位" },
                new System.Data.DataColumn() { ColumnName = "Remark", Caption = "备注" },
                new System.Data.DataColumn() { ColumnName = "Checker_Name", Caption = "操作员" }
            };
            // Only the listed columns are copied, with their captions. The source columns are
            // created without a type, so each copy keeps DataColumn's default string type.
            foreach (System.Data.DataColumn col in colList)
            {
                System.Data.DataColumn dc = new System.Data.DataColumn();
                dc.ColumnName = col.ColumnName;
                dc.DataType = col.DataType;
                dc.Caption = col.Caption;
                dtNew.Columns.Add(dc);
            }
            foreach (System.Data.DataRow rw in dt.Rows)
            {
                System.Data.DataRow rwNew = dtNew.NewRow();
                foreach (System.Data.DataColumn col in dtNew.Columns)
                {
                    // Each value is copied by column name, so a listed column that is missing from
                    // the query result throws.
                    rwNew[col.ColumnName] = rw[col.ColumnName];
                }
                dtNew.Rows.Add(rwNew);
            }
            List<System.Data.DataTable> tableList = new List<System.Data.DataTable>();
            tableList.Add(dtNew);
            PRINENOR.Utils.ExcelHelper.ExportToExcel_AspNet(dtNew.TableName, tableList, "");
        }

        #endregion

        #region Header区按钮事件处理...

        #region 按钮事件：执行查询（btnSearch_Click）...

        /// <summary>
        /// 按钮事件：执行查询（btnSearch_Click）
        /// </summary>
        /// <param name="sender">事件主体</param>
        /// <param name="e">传递进来参数</param>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            // The hint text shown in the empty keyword box counts as no keyword.
            string keywords = txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : txtKeyWords.Text.Trim();
            string searchField = ddlSearchField.SelectedValue;
            string classCode = ddlOutClass.SelectedValue;
            string tradingObjectName = txtTradingObject.Text.Trim();
            string dateRule = ddlDateRule.SelectedValue;
            string beginDate = txtBeginDate.Text.Trim();
            string endDate = txtEndDate.Text.Trim();

            // Builds the query string that Page_Load reads under issearch=1. The redirect makes
            // every search a fresh GET, so the filter, count and totals are all rebuilt together.
            string tempUrl = "keywords=" + Server.UrlEncode(keywords) + "&searchfield=" + searchField + "&tradingobject=" + Server.UrlEncode(tradingObjectName) + "&classcode=" + classCode + "&begindate=" + beginDate + "&enddate=" + endDate + "&daterule=" + dateRule + "&issearch=1";
            //检查每页显示的记录数
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                // An existing pagesize value is carried over so the page size survives the
                // redirect.
                tempUrl += "&pagesize=" + Request.QueryString["pagesize"];
            }
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + tempUrl, true);
        }
        #endregion
        #endregion

        #region ddlOutClass_SelectedIndexChanged / LoadChargeOutClass / 商品出库类型...

        protected void ddlOutClass_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Choosing a class starts the same search as the button, with the new selection in
            // place.
            btnSearch_Click(sender, e);
        }

        /// <summary>
        /// 加载出库类型
        /// </summary>
        public void LoadChargeOutClass()
        {
            OutClass outClass = new OutClass();
            System.Data.DataTable dt = outClass.GetDataList("", "Class_Code ASC");
            ddlOutClass.DataSource = dt;
            ddlOutClass.DataTextField = "Class_Name";
            ddlOutClass.DataValueField = "Class_Code";
            ddlOutClass.DataBind();
            // The placeholder at index 0 has an empty value, so choosing it sends an empty
            // classcode and no class filter is applied.
            ddlOutClass.Items.Insert(0, new ListItem("出库类型", ""));
        }
        #endregion

        #endregion
    }
}
