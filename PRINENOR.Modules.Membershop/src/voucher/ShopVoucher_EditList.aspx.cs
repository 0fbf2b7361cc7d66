/*
 * Lists a shop's vouchers in a paged repeater, filtered by keyword and creation date taken from
 * the query string. On the first request the query string is turned into a SQL WHERE text kept in
 * SqlCondition, and the matching row count is stored in RdCnt. Later paging requests arrive
 * through Act, which loads one page with that same condition and puts the repeater's HTML into
 * result. The search button only rebuilds the query string and redirects, so every filter is
 * applied by the first-load path. Export reads all matching rows and writes a fixed set of columns
 * to one Excel sheet.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.FX.Core;
using PRINENOR.Modules.Membershop.Core.Business.Voucher;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Membershop.voucher
{
    /// <summary>
    /// 功能：社区版-本店代金券-本店代金券编辑-编辑界面
    /// 日期：2013-06-17 16:12
    /// </summary>
    public class shopvoucher_editlist : BasePage_EditList_Pager_NoFresh
    {
        #region Controls;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected System.Web.UI.WebControls.LinkButton lbnExportToExcel;
        protected System.Web.UI.UpdatePanel UpdatePanel1;
        protected System.Web.UI.WebControls.TextBox txtKeyWords;
        protected System.Web.UI.WebControls.DropDownList ddlDateRule;
        protected PRINENOR.Controls.TextBox txtBeginDate;
        protected PRINENOR.Controls.TextBox txtEndDate;
        protected System.Web.UI.WebControls.Button btnSearch;
        protected System.Web.UI.WebControls.Repeater rpMain;
        protected System.Web.UI.WebControls.HiddenField hfCurrPage;
        #endregion

        #region Members;
        Voucher voucher = new Voucher();
        /// <summary>
        /// Hands rpMain to the base class as its main data repeater.
        /// </summary>
        protected override System.Web.UI.WebControls.Repeater RpMainData
        {
            get { return rpMain; }
        }
        #endregion

        #region Event Handlers;
        private void Page_Load(object sender, System.EventArgs e)
        {
            // The query string is parsed only on the first request; postbacks skip this whole
            // block.
            if (!Page.IsPostBack)
            {
                #region Init Page
                SaveCurrentPageIndex(hfCurrPage);

                //1.确定查询条件
                //1.1.默认
                IfSearch = false;
                // "1>0" is always true, so every later filter can be appended as " AND ..."
                // without checking whether an earlier one exists.
                SqlCondition = "1>0";
                //Order By
                OrderBy = "Voucher_Code DESC";

                //1.2.检查URL传入的搜索条件
                string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                // A keyword filter is applied only when both keywords and searchfield are present;
                // either one alone leaves SqlCondition unchanged.
                if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(searchField))
                {
                    SqlCondition += " AND";
                    txtKeyWords.Text = keywords;

                    string sqlWhereField = "";
                    if (!string.IsNullOrEmpty(searchField))
                    {
                        // Only searchfield "1" maps to a column; any other value throws, so the
                        // page fails rather than build a condition with no column.
                        if (searchField == "1")
                        {
                            sqlWhereField = "Voucher_Name";
                        }
                        else
                        {
                            throw new Exception("未知的searchField:" + sqlWhereField);
                        }
                    }
                    // Example: keywords "gift", searchfield 1 and no searchtype give "1>0 AND
                    // Voucher_Name LIKE '%gift%'".
                    SqlCondition += " " + sqlWhereField;

                    string searchType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                    if (!string.IsNullOrEmpty(searchType))
                    {
                        // searchtype "1" gives a contains match and "2" an exact match; when
                        // searchtype is absent, a contains match is used.
                        if (searchType == "1")
                        {
                            SqlCondition += " LIKE '%" + keywords + "%'";
                        }
                        else if (searchType == "2")
                        {
                            SqlCondition += " ='" + keywords + "'";
                        }
                    }
                    else
                    {
                        SqlCondition += " LIKE '%" + keywords + "%'";
                    }

                    IfSearch = true;
                }

                string beginDate = Request.QueryString["begindate"];
                // The begin date is used only if it parses as a date, and it is copied back into
                // the text box so the form shows the active filter.
                if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                {
                    SqlCondition += " AND Create_Date>='" + beginDate + "'";
                    txtBeginDate.Text = beginDate;
                    IfSearch = true;
                }
                string endDate = Request.QueryString["enddate"];
                if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                {
                    // The end bound is moved to the following day and made exclusive, so rows
                    // created at any time on the end date itself still match; the text box keeps
                    // the date as typed.
                    DateTime tempEndDate = DateTime.Parse(endDate);
                    string newEndDate = tempEndDate.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);

                    SqlCondition += " AND Create_Date<'" + newEndDate + "'";
                    txtEndDate.Text = endDate;
                    IfSearch = true;
                }

                // daterule only restores the drop-down selection; it adds nothing to SqlCondition.
                string dateRule = context.GetStringFromQueryString("daterule");
                if (!string.IsNullOrEmpty(dateRule))
                {
                    try
                    {
                        this.ddlDateRule.ClearSelection();
                        // FindByValue returns null for an unknown value; the empty catch swallows
                        // the resulting exception, so the list is left with its selection cleared.
                        this.ddlDateRule.Items.FindByValue(dateRule).Selected = true;
                    }
                    catch
                    {
                    }
                }

                //2.1.为分页llbtnMore_Pager控件绑定记录总数
                RdCnt = this.voucher.GetShopVoucherDictDataListCnt(ShopCode, SqlCondition);
                #endregion
            }
        }

        //加载数据并绑定
        private bool LoadMainData(int currPage)
        {
            // A data error becomes a message in result and a false return instead of an exception,
            // and Act then returns without rendering.
            try
            {
                string orderBy = this.OrderBy;
                // Fetches only page currPage, PageSize rows long, using the condition and order
                // fixed at first load.
                DataTable dt = voucher.GetShopVoucherDictDataList(ShopCode, currPage, this.PageSize, SqlCondition, orderBy);
                BindDataAndPager(currPage, dt);
                return true;
            }
            catch (Exception ex)
            {
                this.result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion

        #region Events For Action;
        /// <summary>
        /// PageTo reloads the requested page; CompletePageTo first recounts the matching rows so
        /// the stored total reflects changes made since first load.
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            //2.1.PageTo
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                if (actName == "CompletePageTo")
                {
                    this.RdCnt = voucher.GetShopVoucherDictDataListCnt(base.ShopCode, base.SqlCondition);
                }

                // pageIndex must be an integer string, since int.Parse throws otherwise.
                if (!this.LoadMainData(int.Parse(pageIndex))) return;
                // On success result holds the rendered HTML of the repeater alone, not the whole
                // page.
                this.result = new PRINENOR.Utils.Control().RenderControl(rpMain);
                return;
            }

            //2.2.del
            string ids = customArg.Split('$')[1];

            // customArg is read as "codes$ids": the text before the first '$' is a comma-separated
            // code list and the second part is ids, so a customArg with no '$' throws on the ids
            // lookup. Example: "A1,A2$7" gives codes A1 and A2 and ids "7".
            string joinedCode = customArg.Split('$')[0];
            if (joinedCode.Length == 0)
            {
                // An empty code list writes an ERROR-prefixed reply and ends the response.
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }

            string[] arrJoinedCode = joinedCode.Split(',');
            string updateSql = string.Empty;
        }
        #endregion

        //导出Excel
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            string orderBy = this.OrderBy;  //排序
            // This overload takes no page arguments, so the export holds every row matching the
            // current condition, in the list's order.
            DataTable dt = voucher.GetShopVoucherDictDataList(ShopCode, this.SqlCondition, orderBy);

            DataTable dtCopy = new DataTable();
            // The table name becomes the sheet name and is also passed as the first argument of
            // the export call.
            dtCopy.TableName = "本店代金券";  //设置Excel的Sheet名

            //列定义;
            List<DataColumn> columns = new List<DataColumn>()
			{
				new DataColumn() { ColumnName = "Voucher_Code", Caption="代金券代码", },
				new DataColumn() { ColumnName = "Voucher_Name", Caption="代金券名称", },
				new DataColumn() { ColumnName = "Face_Value", Caption="代金券面值", },
				new DataColumn() { ColumnName = "Limit_MinConsumeAmount_PerBill", Caption="限最低消费金额", },
				new DataColumn() { ColumnName = "Got_Quantity", Caption="总数量", },
                new DataColumn() { ColumnName = "Distributed_Quantity", Caption="分发数量", },
                new DataColumn() { ColumnName = "Used_Quantity", Caption="已用数量", },
			};

            // Only these seven columns are copied; none of the definitions sets a DataType, so the
            // copies use DataColumn's default string type and values are stored as text.
            foreach (DataColumn column in columns)
            {
                DataColumn copyColumn = new DataColumn();
                copyColumn.ColumnName = column.ColumnName;
                copyColumn.DataType = column.DataType;
                copyColumn.Caption = column.Caption;
                dtCopy.Columns.Add(copyColumn);
            }

            //数据拷贝;
            foreach (DataRow dr in dt.Rows)
            {
                DataRow row = dtCopy.NewRow();
                foreach (DataColumn col in dtCopy.Columns)
                {
                    // Each listed column must exist in the fetched table, or the indexer throws.
                    row[col.ColumnName] = dr[col.ColumnName];
                }
                dtCopy.Rows.Add(row);
            }

            //将Excel文件输出到Web客户端;
            List<DataTable> sheetList = new List<DataTable>();
            sheetList.Add(dtCopy);

            ExcelHelper.ExportToExcel_AspNet(dtCopy.TableName, sheetList, "");
        }

        #region 搜索;
        //搜索事件
        public void btnSearch_Click(object sender, EventArgs e)
        {
            // Text equal to keywords_ToolTip counts as no keyword; an empty keyword then means the
            // next load applies no keyword filter.
            string keyWords = txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : txtKeyWords.Text.Trim();
            string seachType = "1"; //1表示模糊查询

            string dateRule = this.ddlDateRule.SelectedValue;
            string beginDate = this.txtBeginDate.Text.Trim();
            string endDate = this.txtEndDate.Text.Trim();

            // Searches always use searchfield 1, which is Voucher_Name. Only the keyword is
            // URL-encoded; the dates are passed as typed and are checked when the next load parses
            // them.
            string queryString = "keywords=" + Server.UrlEncode(keyWords)
                                + "&searchfield=1"
                                + "&seachtype=" + seachType
                                + "&begindate=" + beginDate
                                + "&enddate=" + endDate
                                + "&daterule=" + dateRule
                                + "&issearch=1";
            // An existing pagesize parameter is carried over, so the redirect keeps the chosen
            // page size.
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                queryString = queryString + "&pagesize=" + Request.QueryString["pagesize"];
            }

            // endResponse true stops this request; the fresh request runs the first-load block,
            // which applies the filters and recounts the rows.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + queryString, true);
        }
        #endregion
    }//Class_end
}//Namespace_end
