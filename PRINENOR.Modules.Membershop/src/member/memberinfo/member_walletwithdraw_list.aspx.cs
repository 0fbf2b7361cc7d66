/*
 * Lists one member's wallet withdrawals with paging, a date-range filter, a total amount and an
 * Excel export. On the first request Page_Load builds SqlCondition from the memberid and date
 * values in the query string, then stores the record count and the total. Act handles the "PageTo"
 * action by calling LoadMainData, which fetches one page in RID order, binds it and renders the
 * repeater into result. btnSearch_Click puts the form values into a query string and redirects
 * back to this page, so Page_Load rebuilds the filter from them. The Excel export uses the same
 * SqlCondition and OrderBy to fetch every matching row.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Data.OleDb;
using System.Web.Security;
using System.Web.UI.HtmlControls;
using System.Globalization;
using PRINENOR.FX.WebBase;
using PRINENOR.FX.Core;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Enums.Transaction;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Membershop.Core.Business.Charge;
using PRINENOR.Modules.Membershop.Core.Business;


namespace PRINENOR.Modules.Membershop.member.memberinfo
{
    public partial class member_walletwithdraw_list : BasePage_EditList_Pager_NoFresh
    {
        WalletWithdraw walletWithdraw = new WalletWithdraw();
        private string memberID;

        #region 自定义视图状态(ViewState)属性

        /// <summary>
        /// Holds the total withdrawal amount of all rows matching the filter, not only the current
        /// page, in view state so it survives postbacks.
        /// </summary>
        protected decimal TotalAmount
        {
            // Convert.ToDecimal turns a missing view state entry into zero.
            get { return Convert.ToDecimal(this.ViewState["TotalAmount"]); }
            set { this.ViewState["TotalAmount"] = value; }
        }

        #endregion

        #region 加载时执行

        protected void Page_Load(object sender, EventArgs e)
        {
            memberID = context.GetStringFromQueryString("memberid");
            // Response.End stops the page here, so no query is built without a member.
            if (string.IsNullOrEmpty(memberID))
            {
                Response.Write("参数[memberid]的值无效！");
                Response.End();
            }
            if (!this.Page.IsPostBack)
            {
                //保存当前页码
                SaveCurrentPageIndex(hfCurrPage);

                IfSearch = false;
                // The member filter is always present, and every later condition is appended to it
                // with AND.
                SqlCondition = "MemberID='" + (memberID ?? "").Replace("'", "''") + "'";
                OrderBy = "RID DESC";

                // A request without issearch is a plain visit rather than the result of the search
                // button, so it defaults to the last six months of withdrawals.
                if (Request.QueryString["issearch"] == null)
                {
                    txtBeginDate.Text = DateTime.Now.AddMonths(-6).ToString("yyyy-MM-dd",
                                                                                     CultureInfo.InvariantCulture);

                    SqlCondition += " AND Withdraw_Date>='" + txtBeginDate.Text + "'";
                    IfSearch = true;
                }
                else
                {
                    string beginDate = Request.QueryString["begindate"];
                    // A begin date that fails DataValidator.IsDateTime is dropped silently, which
                    // leaves no lower bound and an empty text box.
                    if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                    {
                        SqlCondition += " AND Withdraw_Date>='" + beginDate + "'";
                        txtBeginDate.Text = beginDate;
                        IfSearch = true;
                    }

                    string endDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                    {
                        // The end date becomes an exclusive bound on the following day, so
                        // withdrawals made at any time on the end day itself still match.
                        DateTime dt = DateTime.Parse(endDate);
                        string dayAfterEnd = dt.AddDays(1).ToString("yyyy-MM-dd",
                                                                   CultureInfo.InvariantCulture);
                        SqlCondition += " AND Withdraw_Date<'" + dayAfterEnd + "'";
                        txtEndDate.Text = endDate;
                        IfSearch = true;
                    }

                    // The date rule only restores the dropdown selection and adds nothing to
                    // SqlCondition; an unknown value makes FindByValue return null, and the empty
                    // catch leaves nothing selected.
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
                }


                // 获取符合条件的数据总数
                RdCnt = walletWithdraw.GetDataListCnt(SqlCondition);

                // The total is computed with the same SqlCondition as the count, so it covers
                // every matching row.
                decimal totalamount = new decimal(0.0);
                walletWithdraw.GetTotalAmount(SqlCondition, out totalamount);

                TotalAmount = totalamount;
            }
        }

        /// <summary>
        /// 绑定主表格数据
        /// </summary>
        private bool LoadMainData(int currPage)
        {
            try
            {
                string orderby = OrderBy;

                // On SQL2000 RID is cast to int so that it sorts as a number; on other versions
                // RID is used as stored.
                if (orderby == "RID ASC")
                {
                    orderby = PRINENOR.FX.Core.Config.DBConfig.DBVersion == PRINENOR.FX.Core.Config.DBVersion.SQL2000 ? "cast(RID as int) ASC" : "RID ASC";
                }
                else if (orderby == "RID DESC")
                {
                    orderby = PRINENOR.FX.Core.Config.DBConfig.DBVersion == PRINENOR.FX.Core.Config.DBVersion.SQL2000 ? "cast(RID as int) DESC" : "RID DESC";
                }

                DataTable dtAllRecords = walletWithdraw.GetDataList(currPage, PageSize, SqlCondition, orderby);


                BindDataAndPager(currPage, dtAllRecords);


                return true;
            }
            catch (System.Exception ex)
            {
                // On failure the message goes into result and false tells Act to stop before
                // rendering.
                result = ("绑定数据时发生异常：" + ex.Message);
                return false;
            }
        }
        #endregion

        #region 必须实现的抽象方法

        /// <summary>
        /// For any action other than "PageTo", customArg is read as "ids$key": the ids come before
        /// the '$' and the key after it. A customArg with no '$' makes the [1] index throw
        /// IndexOutOfRangeException.
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo")
            {

                if (!LoadMainData(int.Parse(pageIndex)))
                    return;


                // The rendered HTML of the repeater becomes the response text for the paging
                // request.
                result = new PRINENOR.Utils.Control().RenderControl(rpMain);
            }
            else
            {
                string[] arrCustomArgs = customArg.Split('$');
                string keys = arrCustomArgs[1];
                string ids = arrCustomArgs[0];//可能是多条id，用逗号隔开
                if (ids.Length == 0)
                {
                    // An empty id list writes an ERROR-prefixed message and ends the response.
                    Response.Write("ERROR|参数[ids]的长度为0!");
                    Response.End();
                }
                string[] idss = ids.Split(',');
            }

        }

        /// <summary>
        /// 导出Excel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            #region  取得数据
            string orderby = OrderBy;
            // This call takes no page arguments, so the export holds every row that matches the
            // current filter.
            DataTable dtAllRecords = walletWithdraw.GetDataList(SqlCondition, orderby);
            #endregion

            #region 导出
            DataTable dtExportToExcel = new DataTable();
            dtExportToExcel.TableName = "提现记录";
            List<DataColumn> cols =
                new List<DataColumn>()
                    {
                     new DataColumn() { ColumnName = "BizNo", Caption = "交易流水号" },
                     new DataColumn() { ColumnName = "CardNo", Caption = "会员卡号" },
                     new DataColumn() { ColumnName = "Name", Caption = "会员姓名" },
                     new DataColumn() { ColumnName = "Withdraw_Amount", Caption = "提现金额" },
                     new DataColumn() { ColumnName = "PayType_Name", Caption = "支付方式" },
                     new DataColumn() { ColumnName = "Withdraw_Date", Caption = "提现日期" },
                     new DataColumn() { ColumnName = "Remark", Caption = "备注" },
                     new DataColumn() { ColumnName = "Operator_Name", Caption = "操作员" }
                    };

            foreach (DataColumn col in cols)
            {
                // Each column is copied from the template list; the template columns set no
                // DataType, so the copies keep the string type a new DataColumn has by default.
                DataColumn column = new DataColumn();

                column.ColumnName = col.ColumnName;
                column.DataType = col.DataType;
                column.Caption = col.Caption;

                dtExportToExcel.Columns.Add(column);
            }

            foreach (DataRow dr in dtAllRecords.Rows)
            {
                DataRow excelRow = dtExportToExcel.NewRow();

                foreach (DataColumn col in dtExportToExcel.Columns)
                {
                    // Values are copied by column name, so each of the eight names must exist in
                    // the source table, or the indexer throws.
                    excelRow[col.ColumnName] = dr[col.ColumnName];
                }
                dtExportToExcel.Rows.Add(excelRow);
            }

            // 导出   

            List<DataTable> dts = new List<DataTable>();
            dts.Add(dtExportToExcel);
            ExcelHelper.ExportToExcel_AspNet(dtExportToExcel.TableName, dts, "");

            #endregion
            
        }

        /// <summary>
        /// 搜索
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            // The value is sent under the key seachtype; the Page_Load shown here reads neither
            // that key nor searchtype.
            string searchType = "1";
            string dateRule = ddlDateRule.SelectedValue;

            string beginDate = txtBeginDate.Text.Trim();
            string endDate = txtEndDate.Text.Trim();

            // memberid must be sent again because Page_Load ends the response without it, and
            // issearch=1 makes Page_Load take the search branch instead of the six-month default.
            string qs = "memberid=" + memberID + "&seachtype=" + searchType +
                                   "&begindate=" + beginDate +
                                   "&enddate=" + endDate +
                                   "&daterule=" + dateRule +
                                   "&issearch=1";

            // A page size already in the query string is carried over, so searching keeps the
            // current page size.
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                qs += "&pagesize=" + Request.QueryString["pagesize"];
            }

            Response.Redirect(Request.CurrentExecutionFilePath + "?" + qs, true);
        }

        protected string ShowCXIcon(string key, string bizNo, string billStatus, string billType)
        {
            // No cancel link is shown for a bill that is itself a CX bill or that is already
            // canceled. The enum values are compared as their decimal numbers in text form.
            if ((billType == ((int)BillType.CXBill).ToString("d")) || (billStatus == ((int)BillStatus.Canceled).ToString("d")))
            {
                return "";
            }
            else
            {
                // Otherwise an undo icon is returned that calls the client script function scx
                // with the row key and business number.
                return "<a href=\"#\" onclick=\"javascript:scx('" + key + "','" + bizNo + "');\"><img src=\"/admin/icons/undo.png\" alt=\"撤单\"/></a>";
            }
        }

        protected override Repeater RpMainData
        {
            get { return rpMain; }
        }
        #endregion

    }
}
