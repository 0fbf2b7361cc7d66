/*
 * Lists vouchers for editing with paging, keyword and date search, single-item delete and Excel
 * export. On the first GET, Page_Load turns query-string values into a SQL WHERE fragment kept in
 * SqlCondition, echoes them back into the search controls and counts the matching rows.
 * btnSearch_Click only rebuilds that query string and redirects, so every search passes through
 * Page_Load. Later callbacks reach Act, which reuses SqlCondition and OrderBy either to load one
 * page through LoadMainData or to delete a voucher. The export reads every matching row with the
 * same filter and sort.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;
using PRINENOR.Utils;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Business.Voucher;
using PRINENOR.FX.Log;


namespace PRINENOR.Modules.Membershop.voucher
{
    /// <summary>
    /// 代金券-代金券信息-列表页
    /// </summary>
    public partial class voucher_editlist : BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// Business object shared by every handler here for the count, the paged read, the unpaged
        /// export read and the delete.
        /// </summary>
        readonly Core.Business.Voucher.Voucher voucher = new Core.Business.Voucher.Voucher();
        /// <summary>
        /// 页面加载
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // The filter is built only on the first request; postbacks and callbacks reuse the
            // SqlCondition, OrderBy and RdCnt kept by the base page.
            if (!Page.IsPostBack)
            {
                SaveCurrentPageIndex(hfCurrPage);

                //分页
                IfSearch = false;
                // Always-true seed, so each later filter can be appended as " AND ..." without
                // checking whether it is the first one.
                SqlCondition = "1>0";
                OrderBy = "Voucher_Code DESC";

                //关键字，查询字段及查询方式
                string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);

                // A keyword filter needs both a keyword and a field, and with either missing no
                // name filter is added. Example: keywords=abc, searchfield=1, searchtype=2 builds
                // "1>0 AND Voucher_Name ='abc'".
                if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(searchField))
                {
                    SqlCondition += " AND";

                    txtKeyWords.Text = keywords;

                    // Doubling single quotes keeps a keyword such as it's inside the SQL string
                    // literal as it''s; the undoubled value is what goes back into the text box.
                    string keywordsSql = keywords.Replace("'", "''");

                    string fieldName = "";
                    if (!string.IsNullOrEmpty(searchField))
                    {
                        // Only field 1 is known; any other value throws, so the request fails
                        // instead of producing a condition with no column.
                        if (searchField == "1")
                        {
                            fieldName = "Voucher_Name";
                        }
                        else
                        {
                            throw new Exception("未知的searchField:" + searchField);
                        }
                    }
                    SqlCondition += " " + fieldName;

                    string searchType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                    //1表示LIKE操作，2表示=
                    if (!string.IsNullOrEmpty(searchType))
                    {
                        if (searchType == "1")
                        {
                            SqlCondition += " LIKE '%" + keywordsSql + "%'";
                        }
                        else if (searchType == "2")
                        {
                            SqlCondition += " ='" + keywordsSql + "'";
                        }
                    }
                    else
                    {
                        // Without a searchtype the search falls back to a contains match, the same
                        // as searchtype=1.
                        SqlCondition += " LIKE '%" + keywordsSql + "%'";
                    }
                    IfSearch = true;
                }

                //起止日期
                string beginDate = Request.QueryString["begindate"];
                // A begin date is applied only when the validator accepts it; otherwise it is
                // ignored and the text box stays empty.
                if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                {
                    DateTime dtBegin = DateTime.Parse(beginDate);
                    // The invariant culture gives a fixed yyyy-MM-dd HH:mm:ss literal whatever the
                    // server culture is; the lower bound is inclusive.
                    string rangeBeginDt = dtBegin.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                    SqlCondition += " AND Create_Date>='" + rangeBeginDt + "'";

                    txtBeginDate.Text = beginDate;

                    IfSearch = true;
                }

                string endDate = Request.QueryString["enddate"];
                if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                {
                    DateTime dt = DateTime.Parse(endDate);
                    // The end bound is the midnight after the given day and is exclusive, so an
                    // end date of day D becomes Create_Date < D+1 and rows created at any time on
                    // D are still included.
                    string dayAfterEnd = dt.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    SqlCondition += " AND Create_Date<'" + dayAfterEnd + "'";

                    txtEndDate.Text = endDate;

                    IfSearch = true;
                }

                //近期
                string strDdl = this.context.GetStringFromQueryString("daterule");
                // This only restores the dropdown selection; the date rule adds nothing to
                // SqlCondition here.
                if (!string.IsNullOrEmpty(strDdl))
                {
                    try
                    {
                        ddlDateRule.ClearSelection();
                        // FindByValue returns null for an unknown value, and the resulting
                        // exception is swallowed, which leaves nothing selected after
                        // ClearSelection.
                        ddlDateRule.Items.FindByValue(strDdl).Selected = true;
                    }
                    catch
                    { }
                }

                // The total is counted once with the finished filter, and paging uses it until a
                // CompletePageTo callback counts again.
                RdCnt = voucher.GetVoucherDictDataListCnt(SqlCondition);
            }
        }

        /// <summary>
        /// 加载主数据表格
        /// </summary>
        bool LoadMainData(int currPage)
        {
            try
            {
                string orderBy = OrderBy;

                // Reads page currPage at the base page's PageSize with the stored filter and sort,
                // then BindDataAndPager binds the rows and builds the navigation.
                DataTable dtData = voucher.GetVoucherDictDataList(currPage, PageSize, SqlCondition, orderBy);

                BindDataAndPager(currPage, dtData);
                return true;
            }
            catch (Exception ex)
            {
                // Failures are reported through result rather than thrown, so Act can return the
                // message without rendering the repeater.
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        #region 业务逻辑方法
        /// <summary>
        /// 执行动作
        /// </summary>
        /// <param name="actName">动作名称</param>
        /// <param name="customArg">回调参数</param>
        /// <param name="pageIndex">页码</param>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            //切换页码
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                #region
                // CompletePageTo counts again before loading, in case rows were added or removed
                // since Page_Load; PageTo keeps the old count.
                if (actName == "CompletePageTo")
                {
                    //总页码发生改变
                    RdCnt = voucher.GetVoucherDictDataListCnt(SqlCondition);
                }

                // pageIndex must be numeric or Int32.Parse throws. A false return means result
                // already holds the error text.
                if (!LoadMainData(Int32.Parse(pageIndex)))
                {
                    //有异常错误信息
                    return;
                }

                // On success, result becomes the string RenderControl returns for rpMain.
                result = new PRINENOR.Utils.Control().RenderControl(rpMain);
                return;
                #endregion
            }
            else
            {
                #region
                // customArg has the form ids$value, and without a '$' indexing [1] throws before
                // any other check runs.
                string searchFieldValue = customArg.Split('$')[1];

                //需要操作的选项ID列表 转化成sql字段in的参数值
                string strIds = customArg.Split('$')[0];
                // Response.End stops the request here, so an empty id list never reaches the
                // delete.
                if (strIds.Length == 0)
                {
                    Response.Write("ERROR|参数[ids]的长度为0!");
                    Response.End();
                }

                // Example: "7" gives one id, while "7,9" gives two and is refused below.
                string[] ids = strIds.Split(',');

                #region 删除操作
                if (actName == "Del")
                {
                    // Delete handles exactly one id, and strIds is passed on whole, so
                    // DeleteVoucher always receives a single id.
                    if (ids.Length > 1)
                    {
                        result = "每次只能选中一项进行删除！";
                        return;
                    }
                    try
                    {
                        //调用删除操作
                        string sRet = null;
                        // DeleteVoucher reports failure either by returning false with a reason in
                        // sRet or by throwing, and both paths end up in result.
                        if (!voucher.DeleteVoucher(strIds, out sRet))
                        {
                            result = "删除失败：" + sRet;
                        }
                        else
                        {
                            result = "删除成功！";
                        }
                    }
                    catch (Exception ex)
                    {
                        result = "删除失败：" + ex.Message;
                    }
                }
                #endregion

                #endregion
            }
        }

        /// <summary>
        /// 导出到Excel
        /// </summary>
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            string orderBy = OrderBy;

            // This overload takes no page arguments and reads every row that matches the current
            // filter and sort.
            DataTable dtData = voucher.GetVoucherDictDataList(SqlCondition, orderBy);

            #region 构造与实际数据列不同的dataTable用于导出到excel
            DataTable dt = new DataTable();
            dt.TableName = "代金券";

            // Fixes which source columns are exported and in what order; each column carries a
            // Chinese Caption for the export.
            List<DataColumn> cols = new List<DataColumn>(){
                new DataColumn(){ ColumnName="Voucher_Code"
                    , Caption = "代金券代码"
                },
                new DataColumn(){ ColumnName="Voucher_Name"
                    , Caption = "代金券名称"
                },
                new DataColumn(){ ColumnName="Face_Value"
                    , Caption = "代金券面值"
                },
                new DataColumn(){ ColumnName="Limit_MinConsumeAmount_PerBill"
                    , Caption = "限最低消费金额"
                },
                new DataColumn(){ ColumnName="Create_Date"
                    , Caption = "创建时间"
                },
                new DataColumn(){ ColumnName="Operator_Name"
                    , Caption = "操作员"
                },
                new DataColumn(){ ColumnName="Released_Quantity"
                    , Caption = "发行数量"
                },
                new DataColumn(){ ColumnName="Distributed_Quantity"
                    , Caption = "分发数量"
                },
                new DataColumn(){ ColumnName="Used_Quantity"
                    , Caption = "已用数量"
                },
			};

            foreach (DataColumn dc in cols)
            {
                DataColumn col = new DataColumn();
                col.ColumnName = dc.ColumnName;
                // These DataColumns were created without a DataType, so every export column has
                // the default type, string.
                col.DataType = dc.DataType;
                col.Caption = dc.Caption;

                dt.Columns.Add(col);
            }

            //添加数据
            foreach (DataRow dr in dtData.Rows)
            {
                DataRow newRow = dt.NewRow();

                foreach (DataColumn dc in dt.Columns)
                {
                    // Values are copied by name, so each listed column must exist in the source
                    // table or the indexer throws.
                    newRow[dc.ColumnName] = dr[dc.ColumnName];
                }

                dt.Rows.Add(newRow);
            }
            #endregion

            //导出到Excel
            List<DataTable> sheets = new List<DataTable>();
            sheets.Add(dt);

            // The table name is passed as the export name, and the single table is the only sheet.
            ExcelHelper.ExportToExcel_AspNet(dt.TableName, sheets, "");
        }

        /// <summary>
        /// 基本搜索
        /// </summary>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            // Text that equals the tooltip placeholder counts as no keyword.
            string keywords = txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : txtKeyWords.Text.Trim();
            // The basic search always uses the name field (searchfield=1) with a contains match.
            string searchType = "1";
            string dateRule = ddlDateRule.SelectedValue;
            string beginDate = txtBeginDate.Text.Trim();
            string endDate = txtEndDate.Text.Trim();

            string timeName = "keywords=" + Server.UrlEncode(keywords) + "&searchfield=1&searchtype=" + searchType + "&begindate=" + beginDate + "&enddate=" + endDate + "&daterule=" + dateRule + "&issearch=1";
            // A page size given in the current URL is kept across the search.
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                timeName += "&pagesize=" + Request.QueryString["pagesize"];
            }

            // Redirecting turns the search into a GET, so Page_Load rebuilds the filter from the
            // query string as a first request; true ends this response at once.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + timeName, true);
        }
        #endregion

        #region 属性

        /// <summary>
        /// 绑定数据的Repeater控件
        /// </summary>
        protected override Repeater RpMainData
        {
            get
            {
                // Points the base page's binding at this page's repeater.
                return rpMain;
            }
        }
        #endregion
    }

}
