/*
 * Lists one member's wallet withdrawals with date filters, paging, a total amount and an Excel
 * export. On the first request, Page_Load builds SqlCondition from the member ID and the query
 * string dates, then stores the record count and the summed amount in view state. Later page
 * changes arrive through Act as "PageTo", which reloads one page with the saved condition and
 * returns the rendered repeater markup in result. The search button does not filter in place: it
 * redirects with a new query string, so the filter is rebuilt by the next first-request Page_Load.
 * The export reuses the same condition without paging.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using System.Collections.Generic;
using System.Globalization;

using PRINENOR.Utils;
using PRINENOR.FX.Core;
using PRINENOR.FX.Core.Config;

using PRINENOR.Modules.ObneVel.Core;
using PRINENOR.Modules.ObneVel.Core.Model;
using PRINENOR.Modules.ObneVel.Core.Config;
using PRINENOR.Modules.ObneVel.Core.Business.Basic;
using PRINENOR.Modules.ObneVel.Core.Business.Query;
using PRINENOR.Modules.ObneVel.Core.Business.Charge;
using System.Data.SqlClient;
using Enums = PRINENOR.Modules.ObneVel.Core.Enums;
using DBConfig = PRINENOR.FX.Core.Config.DBConfig;

namespace PRINENOR.Modules.ObneVel.mycenter.memberinfo
{
    public partial class member_walletwithdraw_list : PRINENOR.Modules.ObneVel.MyCenter.WebBase.BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// Data object behind the counts, the totals, the paged list and the export list; every
        /// query passes it the SqlCondition string built in Page_Load.
        /// </summary>
        PRINENOR.Modules.ObneVel.Core.Business.Charge.WalletWithdraw walletWithdraw = new PRINENOR.Modules.ObneVel.Core.Business.Charge.WalletWithdraw();

        #region 自定义属性
        /// <summary>
        /// Kept in view state so the total survives postbacks; before anything is stored,
        /// Convert.ToDecimal of a null entry gives 0.
        /// </summary>
        protected decimal TotalAmount
        {
            get { return Convert.ToDecimal(ViewState["TotalAmount"]); }
            set { ViewState["TotalAmount"] = value; }
        }
        #endregion

        /// <summary>
        /// Filled again on every request from the MemberID property, including postbacks, so the
        /// search redirect can put it back into the URL.
        /// </summary>
        private string memberID;

        #region 页面初始化
        private void Page_Load(object sender, System.EventArgs e)
        {
            memberID = this.MemberID;
            // An empty member ID writes an error text and ends the response, so nothing below runs
            // for that request.
            if (string.IsNullOrEmpty(memberID))
            {
                Response.Write("参数[memberid]的值无效！");
                Response.End();
            }

            // Condition, count and total are built only on a first request; postbacks and
            // callbacks use the values saved in view state.
            if (!Page.IsPostBack)
            {
                base.SaveCurrentPageIndex(hfCurrPage);
                base.IfSearch = false;

                // Single quotes in the ID are doubled so they stay inside the SQL literal, e.g.
                // a'b becomes 'a''b'.
                SqlCondition = "MemberID='" + memberID.Replace("'", "''") + "'";
                //从URL的查询字符串中获取查询条件数据，如果没有（QueryString["issearch"]==null），
                //则默认只显示最近一个月的数据
                if (Request.QueryString["issearch"] == null)
                {
                    //只显示一个月内的
                    txtBeginDate.Text = DateTime.Now.AddMonths(-1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    // Default filter with no issearch parameter: a start date one month before
                    // today, in invariant yyyy-MM-dd form, which is also shown in the text box.
                    SqlCondition += " AND Withdraw_Date>='" + txtBeginDate.Text + "'";
                    // Marks the list as filtered even though the user never searched, because the
                    // one-month limit is itself a condition.
                    base.IfSearch = true;   //如果是只显示最近一个月的情况，要在隐藏域中记录
                }
                else
                {
                    #region 从URL的查询字符串中获取查询条件数据

                    // The same variable is reused in turn for begindate, enddate and daterule.
                    String strValue;
                    strValue = Request.QueryString["begindate"];
                    if (!string.IsNullOrEmpty(strValue) && DataValidator.IsDateTime(strValue))
                    {
                        DateTime dtBegin = DateTime.Parse(strValue);

                        // The date is normalised to yyyy-MM-dd for the SQL text, while the text
                        // box below keeps the string exactly as it came in the URL.
                        string stdBeginValue = dtBegin.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

                        SqlCondition += " AND Withdraw_Date>='" + stdBeginValue + "'";
                        txtBeginDate.Text = strValue;
                        base.IfSearch = true;
                    }

                    strValue = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(strValue) && DataValidator.IsDateTime(strValue))
                    {
                        DateTime dt = DateTime.Parse(strValue);

                        // The end date becomes an exclusive bound on the next day: an end date of
                        // day D gives Withdraw_Date < D+1, so records at any time on day D are
                        // still included.
                        string stdValue = dt.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

                        SqlCondition += " AND Withdraw_Date<'" + stdValue + "'";
                        txtEndDate.Text = strValue;
                        base.IfSearch = true;
                    }

                    // Restores the dropdown choice only for display; the value is not added to
                    // SqlCondition.
                    strValue = context.GetStringFromQueryString("daterule");
                    if (!string.IsNullOrEmpty(strValue))
                    {
                        try
                        {
                            ddlDateRule.ClearSelection();
                            // FindByValue returns null for an unknown value, so .Selected throws;
                            // the empty catch swallows it and leaves no item selected, because
                            // ClearSelection already ran.
                            ddlDateRule.Items.FindByValue(strValue).Selected = true;
                        }
                        catch
                        { }
                    }
                    #endregion
                }

                #region 处理统计数据
                // Count and total use the same final condition, so the pager count and the summed
                // amount always describe the same set of rows.
                base.RdCnt = walletWithdraw.GetDataListCnt(SqlCondition);
                decimal _TotalAmount = new decimal(0.0);
                // The total comes back through the out parameter; the initial zero is only a
                // placeholder until the call fills it.
                walletWithdraw.GetTotalAmount(SqlCondition, out _TotalAmount);
                TotalAmount = _TotalAmount;

                #endregion
            }
        }

        /// <summary>
        /// 加载主表数据
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <returns>成功返回true，失败返回false</returns>
        private bool LoadMainData(int currPage)
        {
            try
            {
                // On a SQL2000 configuration RID is cast to int before the descending sort;
                // otherwise RID is sorted as stored. The export uses the same rule.
                String strOrderBy = (DBConfig.DBVersion == DBVersion.SQL2000) ? "cast(RID as int) DESC" : "RID DESC";
                // Fetches only the rows of currPage, sized by PageSize, under the condition saved
                // on the first request.
                DataTable dt = walletWithdraw.GetDataList(currPage, PageSize, SqlCondition, strOrderBy);

                base.BindDataAndPager(currPage, dt);
                return true;
            }
            catch (Exception Exp)
            {
                // On failure, result carries the error text instead of markup, and false tells Act
                // not to render the repeater.
                result = "绑定数据时发生异常：" + Exp.Message;
                return false;
            }
        }
        #endregion

        #region 动作事件处理
        /// <summary>
        /// Handles callback actions. "PageTo" loads the requested page and puts the repeater's HTML
        /// into result; any other action expects customArg in the form signs$rids.
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo")
            {
                // pageIndex must be an integer string; Int32.Parse throws otherwise.
                if (LoadMainData(Int32.Parse(pageIndex)) == false)
                {
                    return;
                }

                // The rendered repeater HTML becomes the callback's return text.
                result = new PRINENOR.Utils.Control().RenderControl(myRepeater);
                return;
            }

            // customArg must contain a '$', otherwise index [1] throws; the part before the '$' is
            // the comma-separated sign list and the part after it is the RID list.
            string rids = customArg.Split('$')[1];
            string signs = customArg.Split('$')[0];
            // An empty sign list writes an ERROR| text and ends the response.
            if (signs.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }
            string[] arrSigns = signs.Split(',');


        }
        #endregion

        #region 导出到EXCEL文档
        /// <summary>
        /// 导出到EXCEL
        /// </summary>
        protected void lbnExportToExcel_Click(object sender, System.EventArgs e)
        {
            // The same order rule as paging, but GetDataList without a page number is called, so
            // every row matching the condition is exported.
            String strOrderBy = (DBConfig.DBVersion == DBVersion.SQL2000) ? "cast(RID as int) DESC" : "RID DESC";
            DataTable dt = walletWithdraw.GetDataList(SqlCondition, strOrderBy);

            // The table name is also what is handed to ExcelHelper as the export's name.
            DataTable dtExcel = new DataTable();
            dtExcel.TableName = "提现记录";

            // These columns are only templates for name and caption, so each keeps the default
            // DataColumn type, string.
            List<DataColumn> columnNameList = new List<DataColumn>();
            columnNameList.Add(new DataColumn() { ColumnName = "BizNo", Caption = "提现单号" });
            columnNameList.Add(new DataColumn() { ColumnName = "Withdraw_Amount", Caption = "提现金额" });
            columnNameList.Add(new DataColumn() { ColumnName = "PayType_Name", Caption = "支付方式" });
            columnNameList.Add(new DataColumn() { ColumnName = "Withdraw_Date", Caption = "提现日期" });
            columnNameList.Add(new DataColumn() { ColumnName = "Operator_Code", Caption = "操作员" });
            columnNameList.Add(new DataColumn() { ColumnName = "Shop_Name", Caption = "门店" });

            foreach (DataColumn column in columnNameList)
            {
                // A fresh DataColumn is built because a DataColumn can belong to only one table,
                // and this copies just the fields that are needed.
                DataColumn cln = new DataColumn();
                cln.ColumnName = column.ColumnName;
                cln.DataType = column.DataType;
                cln.Caption = column.Caption;
                dtExcel.Columns.Add(cln);
            }

            // Copies only the six listed columns from each source row; a listed column that is
            // missing from the query result makes the indexer throw.
            foreach (DataRow dr in dt.Rows)
            {
                DataRow newRow = dtExcel.NewRow();

                foreach (DataColumn column in dtExcel.Columns)
                {
                    newRow[column.ColumnName] = dr[column.ColumnName];
                }

                dtExcel.Rows.Add(newRow);
            }

            List<DataTable> dtList = new List<DataTable>();
            dtList.Add(dtExcel);
            // A list is passed because the helper takes several tables; here it holds just the one
            // table.
            ExcelHelper.ExportToExcel_AspNet(dtExcel.TableName, dtList, "");

        }

        #endregion

        #region 查询

        /// <summary>
        /// Turns the form into a query string and redirects; issearch=1 makes Page_Load take the
        /// query string branch. The seachtype value is not read by Page_Load.
        /// </summary>
        public void btnSearch_Click(Object sender, System.EventArgs e)
        {
            string seachType = "1";

            string daterule = ddlDateRule.SelectedValue;

            string begindate = txtBeginDate.Text.Trim();
            string enddate = txtEndDate.Text.Trim();

            string queryString = "memberid=" + memberID +
                                "&seachtype=" + seachType +
                                "&begindate=" + begindate +
                                "&enddate=" + enddate +
                                 "&daterule=" + daterule +
                                "&issearch=1";

            // Carries an existing pagesize parameter over, so the page size stays the same after
            // the search.
            if (!string.IsNullOrEmpty(base.Request.QueryString["pagesize"]))
            {
                queryString += ("&pagesize=" + base.Request.QueryString["pagesize"]);
            }
            // Passing true ends the current response after the redirect.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + queryString, true);
        }
        #endregion

        #region 其他业务
        /// <summary>
        /// Gives the base page this page's repeater for binding and rendering.
        /// </summary>
        protected override Repeater RpMainData
        {
            get
            {
                return myRepeater;
            }
        }
        /// <summary>
        /// 显示撤单图标
        /// </summary>
        protected string ShowCXIcon(String key, String bizNo, string billStatus, string billType)
        {
            // Returns no link for reversal bills or canceled bills. ToString("d") gives the enum's
            // number as text, so the bill fields must hold numeric strings, e.g. "3" rather than a
            // name.
            if (billType == Enums.BillType.CXBill.ToString("d") || billStatus == Enums.BillStatus.Canceled.ToString("d"))
            {
                return "";
            }
            // Otherwise returns an undo icon whose click calls the client function scx with the
            // record key and bill number.
            return "<a href=\"#\" onclick=\"javascript:scx('" + key + "','" + bizNo + "');\"><img src=\"/app_themes/icons/undo.png\" alt=\"撤单\"/></a>";
        }
        #endregion
    }
}
