/*
 * Lists one member's wallet withdrawal records, filtered by a date range, with a running total,
 * paging and Excel export. On the first, non-postback request Page_Load builds SqlCondition, then
 * stores the record count in RdCnt and the total amount in ViewState. The search button does not
 * filter in place: it redirects to this page with the filters in the query string and issearch=1,
 * so filters are always rebuilt on a fresh GET. Act renders page callbacks, and the export reads
 * every matching row.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using PRINENOR.FX.WebBase;
using PRINENOR.FX.Core;
using PRINENOR.FX.Core.Config;
using PRINENOR.Utils;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.Controls;
using PRINENOR.Modules.Membershop.Core.Business.Charge;
using PRINENOR.Modules.Membershop.Core.Enums.Transaction;

namespace PRINENOR.Modules.MyCenter.account
{
   public partial class member_walletwithdraw_list : WebBase.BasePage_EditList_Pager_NoFresh
    {
        #region 内部变量、属性

        /// <summary>
        /// 会员ID
        /// </summary>
        string memberID;

        /// <summary>
        /// A single business object supplies the count, the total, the paged rows and the export
        /// rows.
        /// </summary>
        PRINENOR.Modules.Membershop.Core.Business.Charge.WalletWithdraw walletWithdraw = new PRINENOR.Modules.Membershop.Core.Business.Charge.WalletWithdraw();

        /// <summary>
        /// 合计金额
        /// </summary>
        protected decimal TotalAmount
        {
            get
            {
                // Kept in ViewState so that it survives postbacks. Before it is set,
                // Convert.ToDecimal(null) gives 0.
                return Convert.ToDecimal(this.ViewState["TotalAmount"]);
            }
            set
            {
                this.ViewState["TotalAmount"] = value;
            }
        }

        #endregion

        #region 页面LoadDataToPage

        private void Page_Load(object sender, System.EventArgs e)
        {
            memberID = MemberID;
            // A missing member id writes the error text and ends the request.
            if (string.IsNullOrEmpty(memberID))
            {
                Response.Write("参数[memberid]的值无效！");
                Response.End();
            }

            if (!Page.IsPostBack)
            {
                SaveCurrentPageIndex(hfCurrPage);
                IfSearch = false;
                SqlCondition = "MemberID='" + memberID + "'";

                // With no issearch value (a first visit), the start date defaults to six months
                // before today and is shown in the box. AddMonths clamps to the end of the month,
                // so a 31st can become a 30th or a 28th.
                if (Request.QueryString["issearch"] == null)
                {
                    // 只初始化一次

                    this.txtBeginDate.Text = System.DateTime.Today.AddMonths(-6).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    SqlCondition += " AND Withdraw_Date>='" + this.txtBeginDate.Text + "'";
                    IfSearch = true;
                }
                else
                {
                    // 查询条件一：日期
                    string beginDate = Request.QueryString["begindate"];
                    // The begin date is used only when DataValidator accepts it as a date;
                    // otherwise no lower bound is added.
                    if ((!string.IsNullOrEmpty(beginDate) && PRINENOR.Utils.DataValidator.IsDateTime(beginDate)))
                    {
                        SqlCondition += " AND Withdraw_Date>='" + beginDate + "'";
                        this.txtBeginDate.Text = beginDate;
                        IfSearch = true;
                    }
                    string endDate = Request.QueryString["enddate"];
                    if ((!string.IsNullOrEmpty(endDate) && PRINENOR.Utils.DataValidator.IsDateTime(endDate)))
                    {
                        // The end day is made inclusive by comparing with the next day using "<".
                        // For example, enddate on the 10th becomes Withdraw_Date < the 11th at
                        // midnight.
                        DateTime endTime = DateTime.Parse(endDate);
                        string dayAfterEndString = endTime.AddDays(1).ToString("yyyy-MM-dd",System.Globalization.CultureInfo.InvariantCulture);
                        SqlCondition += " AND Withdraw_Date<'" + dayAfterEndString + "'";
                        this.txtEndDate.Text = endDate;
                        IfSearch = true;
                    }
                    // daterule only restores the dropdown selection. An unknown value makes
                    // FindByValue return null, and the resulting exception is swallowed.
                    string dateRule = base.context.GetStringFromQueryString("daterule");
                    if (!string.IsNullOrEmpty(dateRule))
                    {
                        try
                        {
                            this.ddlDateRule.ClearSelection();
                            this.ddlDateRule.Items.FindByValue(dateRule).Selected = true;
                        }
                        catch
                        { }
                    }
                }

                RdCnt = this.walletWithdraw.GetDataListCnt(SqlCondition);

                //记录当前查询的合计金额
                decimal TotalAmount = new decimal(0.0);
                walletWithdraw.GetTotalAmount(SqlCondition, out TotalAmount);
                this.TotalAmount = TotalAmount;
            }
        }

        /// <summary>
        /// 绑定主数据
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <returns>true表示成功，false表示失败</returns>
        private bool LoadMainData(int currPage)
        {
            try
            {
                // On SQL 2000, RID is cast to int so that descending order is numeric rather than
                // text order. Other versions sort RID directly.
                string sortExpression = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) DESC" : "RID DESC";
                DataTable pageResult = this.walletWithdraw.GetDataList(currPage, PageSize, SqlCondition, sortExpression);
                BindDataAndPager(currPage, pageResult);
                return true;
            }
            catch (Exception ex)
            {
                this.result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        #endregion

        #region AJAX回调函数处理(Action事件处理)

        protected override void Act(string actName, string customArg, string pageIndex)
        {
            // Only "PageTo" renders a page. The stored count is not refreshed here.
            if (actName == "PageTo")
            {
                if (!LoadMainData(int.Parse(pageIndex)))
                {
                    return;
                }
                result = new PRINENOR.Utils.Control().RenderControl(this.rpMain);
                return;
            }

            // customArg is split on '$': part 0 is a comma-separated id list and part 1 is a page
            // id.
            string _currPageID = customArg.Split('$')[1];
            string _ids = customArg.Split('$')[0];
            // An empty id list writes an "ERROR|" reply and ends the response.
            if (_ids.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }
            string[] ids_arr = _ids.Split(new char[] { ',' });
        }

        #endregion

        #region 导出到EXCEL

        /// <summary>
        /// Exports every withdrawal that matches SqlCondition, using the same RID order as the
        /// pages, to one sheet named after the table.
        /// </summary>
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            string sortExpression = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) DESC" : "RID DESC";
            DataTable pageResult = this.walletWithdraw.GetDataList(SqlCondition, sortExpression);
            DataTable dataSheet = new DataTable();
            dataSheet.TableName = "提现记录";

            // 创建新的列头
            List<DataColumn> columns = new List<DataColumn>();
            columns.Add(new DataColumn() { ColumnName = "Withdraw_Date", Caption = "提现时间" });
            columns.Add(new DataColumn() { ColumnName = "Withdraw_Amount", Caption = "提现金额" });
            columns.Add(new DataColumn() { ColumnName = "Shop_Name", Caption = "提现门店" });
            columns.Add(new DataColumn() { ColumnName = "BizNo", Caption = "提现单号" });

            // 附加列头
            foreach (DataColumn sourceCol in columns)
            {
                // A fresh column is made for each template because a DataColumn can belong to only
                // one table. The default string DataType means values are copied as text.
                DataColumn newCol = new DataColumn();
                newCol.ColumnName = sourceCol.ColumnName;
                newCol.DataType = sourceCol.DataType;
                newCol.Caption = sourceCol.Caption;
                dataSheet.Columns.Add(newCol);
            }

            // 附加行
            foreach (DataRow row in pageResult.Rows)
            {
                DataRow newRow = dataSheet.NewRow();
                foreach (DataColumn col in dataSheet.Columns)
                {
                    // Each source row must contain every listed column, or the indexer throws.
                    newRow[col.ColumnName] = row[col.ColumnName];
                }
                dataSheet.Rows.Add(newRow);
            }

            List<DataTable> lstDtSheets = new List<DataTable>();
            lstDtSheets.Add(dataSheet);

            ExcelHelper.ExportToExcel_AspNet(dataSheet.TableName, lstDtSheets, "");
            return;
        }

        #endregion

        #region 页面控件事件

        /// <summary>
        /// Builds a query string from the form and redirects with endResponse true, so Page_Load
        /// runs again with issearch=1 and applies the filters. The page size is carried over only
        /// when it is present.
        /// </summary>
        public void btnSearch_Click(object sender, System.EventArgs e)
        {
            string SearchType = "1";
            string _daterule = this.ddlDateRule.SelectedValue;  // 1：提现时间
            string beginDate = this.txtBeginDate.Text.Trim();
            string endDate = this.txtEndDate.Text.Trim();
            string pageQueryString =
                "seachtype=" + SearchType + "&begindate=" + beginDate + "&enddate=" + endDate + "&daterule=" + _daterule
                + "&issearch=1";
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                pageQueryString += "&pagesize=" + Request.QueryString["pagesize"];
            }
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + pageQueryString, true);
        }

        /// <summary>
        /// 显示撤单图标
        /// </summary>
        protected string ShowCXIcon(string key, string bizNo, string billStatus, string billType)
        {
            // 只有整单退货及客户订单才提供撤单操作
            if (billType == BillType.CXBill.ToString("d")
                || billStatus == BillStatus.Canceled.ToString("d"))
            {
                // No undo icon is shown for rows of type CXBill or with status Canceled. Both are
                // compared as the numeric text produced by ToString("d").
                return "";
            }
            // The link calls the client function scx with the row key and the business number.
            return "<a href=\"#\" onclick=\"javascript:scx('" + key + "','" + bizNo + "');\"><img src=\"/app_themes/icons/undo.png\" alt=\"撤单\"/></a>";
        }
        #endregion

        #region 公共方法及属性重载
        protected override System.Web.UI.WebControls.Repeater RpMainData
        {
            get { return rpMain; }
        }
        #endregion
    }
}
