/*
 * Lists the signed-in member's wallet charge records page by page, with charge and bonus totals, a
 * date filter and an Excel export. On the first request Page_Load builds SqlCondition from the
 * member ID and the query string, then stores the record count and the totals in ViewState. Paging
 * runs through the callback action "PageTo": it loads one page and renders rpMain to markup as the
 * callback result. The search button redirects with the filter in the query string, so the next
 * first-time load rebuilds the condition.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.Membershop.Core.Business.Charge;
using PRINENOR.Modules.MyCenter.WebBase;
using PRINENOR.Utils;


namespace PRINENOR.Modules.MyCenter.account
{
    public partial class member_walletcharge_list : BasePage_EditList_Pager_NoFresh
    {
        #region Model & ViewState

        protected decimal TotalCharges
        {
            get
            {
                // Convert.ToDecimal turns a missing ViewState entry (null) into 0, so this reads 0
                // until Page_Load stores a total.
                return Convert.ToDecimal(this.ViewState["TotalCharges"]);
            }
            set
            {
                this.ViewState["TotalCharges"] = value;
            }
        }

        protected decimal TotalDonates
        {
            get
            {
                return Convert.ToDecimal(this.ViewState["TotalDonates"]);
            }
            set
            {
                this.ViewState["TotalDonates"] = value;
            }
        }
        #endregion Model & ViewState

        string memberID;


        WalletCharge charge = new WalletCharge();
      
        /// <summary>
        /// Always returns 10, so the page size used for paging here ignores any pagesize query
        /// value.
        /// </summary>
        protected override int PageSize
        {
            get
            {
                return 10;
            }
        }


        private void Page_Load(object sender, EventArgs e)
        {
            this.memberID = this.MemberID;

            // Without a signed-in member ID the page writes an error and stops; every query below
            // is scoped to this ID.
            if (string.IsNullOrEmpty(this.memberID))
            {
                Response.Write("参数[memberid]的值无效！");
                Response.End();
            }

            // The filter, count and totals are built only on the first request. Later callbacks
            // and postbacks read them back from ViewState.
            if (!Page.IsPostBack)
            {
                this.SaveCurrentPageIndex(this.hfCurrPage);

                this.IfSearch = false;
                this.SqlCondition = "MemberID='" + this.memberID + "'";
                #region Filter
                if (Request.QueryString["issearch"] == null)
                {
                    // With no issearch flag the list defaults to the last six months, formatted
                    // yyyy-MM-dd with the invariant culture. For example, with today as the 15th
                    // of July, the filter starts on the 15th of January. IfSearch is set even for
                    // this default window.
                    this.txtBeginDate.Text = DateTime.Now.AddMonths(-6).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    this.SqlCondition += " AND Charge_Date>='" + this.txtBeginDate.Text + "'";
                    this.IfSearch = true;
                }
                else
                {
                    string beginDate = Request.QueryString["begindate"];
                    // A begin date is applied only when the validator accepts it as a date;
                    // otherwise that bound is dropped.
                    if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                    {
                        this.SqlCondition += " AND Charge_Date>='" + beginDate + "'";
                        this.txtBeginDate.Text = beginDate;
                        this.IfSearch = true;
                    }
                    string endDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                    {
                        DateTime originDate = DateTime.Parse(endDate);
                        // The end bound is made exclusive on the following day, so an end date of
                        // the 10th becomes Charge_Date < the 11th and records from any time on the
                        // 10th are included.
                        string nextDate = originDate.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                        this.SqlCondition += " AND Charge_Date<'" + nextDate + "'";
                        this.txtEndDate.Text = endDate;
                        this.IfSearch = true;
                    }
                    string dateRule = context.GetStringFromQueryString("daterule");
                    if (!string.IsNullOrEmpty(dateRule))
                    {
                        
                        // FindByValue returns null for an unknown rule, and the resulting
                        // exception is swallowed, so a bad daterule only leaves the dropdown
                        // unselected.
                        try
                        {
                            this.ddlDateRule.ClearSelection();
                            this.ddlDateRule.Items.FindByValue(dateRule).Selected = true;
                        }
                        catch
                        { }
                    }
                }

                #endregion Filter

                this.RdCnt = charge.GetDataListCnt(this.SqlCondition);
                decimal totalCharges = -0.1m;
                decimal totalDonates = -0.1m;
                // The -0.1 starting values are never observed, because out parameters must be
                // assigned by the callee before it returns.
                this.charge.GetTotalCharges(this.SqlCondition, out totalCharges, out totalDonates);
                this.TotalCharges = totalCharges;
                this.TotalDonates = totalDonates;
               
            }
        }

        private bool LoadMainData(int currPage)
        {
            try
            {
                // On SQL2000 the sort key is wrapped in cast(RID as int); on other versions RID is
                // sorted directly, newest first.
                string orderBy = FX.Core.Config.DBConfig.DBVersion == FX.Core.Config.DBVersion.SQL2000 ? "cast(RID as int) DESC" : "RID DESC";
                DataTable dt = this.charge.GetDataList(currPage, this.PageSize, this.SqlCondition, orderBy);
                this.BindDataAndPager(currPage, dt);

                return true;
            }
            catch (Exception ex)
            {
                // The error text becomes the callback result, so the client receives it in place
                // of the rendered rows.
                this.result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        protected override void Act(string actName, string customArg, string pageIndex)
        {
            // For paging, the requested page is loaded and bound, and the rendered repeater markup
            // becomes the callback reply. A failed load leaves the error text in result.
            if (actName == "PageTo")
            {
                if (!this.LoadMainData(int.Parse(pageIndex)))
                {
                    return;
                }
                this.result = new PRINENOR.Utils.Control().RenderControl(rpMain);
                return;
            }

            // Other actions expect customArg as "ids$arg"; an empty ids part writes an error and
            // ends the response.
            string arg = customArg.Split(new char[] { '$' })[1];
            string ids = customArg.Split(new char[] { '$' })[0];
            if (ids.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }
            string[] arrIds = ids.Split(',');
            string userIdOfCurrPosition = string.Empty;
            if (arrIds.Length != 0)
            {
                userIdOfCurrPosition = arrIds[0];
            }

        }



        #region Export to Excel


        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            string orderBy = FX.Core.Config.DBConfig.DBVersion == FX.Core.Config.DBVersion.SQL2000 ? "cast(RID as int) DESC" : "RID DESC";
            // This overload is called without a page number or size, and it uses the same
            // SqlCondition and order as the list, so the export follows the current filter.
            var data = charge.GetDataList(this.SqlCondition, orderBy);

            DataTable dtForExport = new DataTable();
            dtForExport.TableName = "充值记录";

            var exportColumns = new List<DataColumn>
                {
                    new DataColumn {ColumnName = "Charge_Date", Caption = "充值时间"},
                    new DataColumn {ColumnName = "Pay_Amount",  Caption = "充值金额"},
                    new DataColumn {ColumnName = "Donate_Amount",  Caption = "赠送金额"},
                    new DataColumn {ColumnName = "Charge_Amount",  Caption = "充值合计"},
                    new DataColumn {ColumnName = "PayType_Name",  Caption = "支付方式"},
                    new DataColumn {ColumnName = "Shop_Name",  Caption = "充值门店"},
                    new DataColumn {ColumnName = "BizNo",  Caption = "充值单号"},
                };

            // The template columns were created without a DataType, so each export column gets the
            // DataColumn default type, string, together with its display caption.
            foreach (var columnInfo in exportColumns)
            {
                var newColumn = new DataColumn();
                newColumn.ColumnName = columnInfo.ColumnName;
                newColumn.DataType = columnInfo.DataType;
                newColumn.Caption = columnInfo.Caption;
                dtForExport.Columns.Add(newColumn);
            }

            foreach (DataRow dataRow in data.Rows)
            {
                var dr = dtForExport.NewRow();
                foreach (DataColumn dataColumn in dtForExport.Columns)
                {
                    // Copies values by column name; a source table missing any of these names
                    // makes this indexer throw.
                    dr[dataColumn.ColumnName] = dataRow[dataColumn.ColumnName];
                }
                dtForExport.Rows.Add(dr);
            }

            var dataForExport = new List<DataTable> { dtForExport };
            ExcelHelper.ExportToExcel_AspNet(dtForExport.TableName, dataForExport,
                                             "");
        }

        #endregion Export to Excel

        public void btnSearch_Click(object sender, EventArgs e)
        {
            string dateRule = this.ddlDateRule.SelectedValue;
            string beginDate = txtBeginDate.Text.Trim();
            string endDate = txtEndDate.Text.Trim();

            // The filter travels in the query string with issearch=1, so the redirected request is
            // a first load and Page_Load rebuilds SqlCondition from it. A pagesize parameter is
            // carried along when present.
            string para = "begindate=" + beginDate + "&enddate=" + endDate + "&daterule=" + dateRule + "&issearch=1";
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                para = para + "&pagesize=" + Request.QueryString["pagesize"];
            }
            // Passing true ends the current response immediately after the redirect.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + para, true);
        }

        

        protected override System.Web.UI.WebControls.Repeater RpMainData
        {
            get
            {
                // Hands rpMain to the base page so shared binding code fills this page's repeater.
                return this.rpMain;
            }
        }
    }
}
