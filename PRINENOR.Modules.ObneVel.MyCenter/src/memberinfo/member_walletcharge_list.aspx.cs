/*
 * Shows one member's wallet charge records as a paged list, with date filters, charge and donation
 * totals, and an Excel export. On first load, Page_Load builds a SQL filter string from the member
 * ID and the query-string dates. It then stores the record count and the totals. Later, the base
 * pager calls Act with "PageTo", which fetches and renders one page using that same filter.
 * Searching does not query directly; it redirects back here with the filter in the query string,
 * so every search runs through the first-load path.
 */
using System;
using System.Data;
using PRINENOR.FX.WebBase;
using System.Collections.Generic;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.MyCenter.WebBase;
using System.Globalization;
using PRINENOR.Modules.ObneVel.Core.Business.Charge;
using PRINENOR.FX.Core.Config;


namespace PRINENOR.Modules.ObneVel.mycenter.memberinfo
{
	public class member_walletcharge_list : BasePage_EditList_Pager_NoFresh
	{
        #region "变量声明..."
        /// <summary>
        /// Business object for counts, totals, paged lists and full lists, all driven by the
        /// SqlCondition string built in Page_Load.
        /// </summary>
        private PRINENOR.Modules.ObneVel.Core.Business.Charge.WalletCharge charge = new PRINENOR.Modules.ObneVel.Core.Business.Charge.WalletCharge();
        private string memberID;

        /// <summary>
        /// Totals live in ViewState because Page_Load only computes them on the first request;
        /// Convert.ToDecimal turns a missing entry (null) into 0.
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
        #endregion

        #region "控件声明..."
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected System.Web.UI.WebControls.LinkButton lbnExportToExcel;
        protected System.Web.UI.UpdatePanel UpdatePanel1;
        protected System.Web.UI.WebControls.DropDownList ddlDateRule;
        protected PRINENOR.Controls.TextBox txtBeginDate;
        protected PRINENOR.Controls.TextBox txtEndDate;
        protected System.Web.UI.WebControls.Button btnSearch;
        protected System.Web.UI.WebControls.Repeater myRepeater;
        protected System.Web.UI.WebControls.HiddenField hfCurrPage;
        #endregion

        #region "Page_Load..."
        private void Page_Load(object sender, System.EventArgs e)
        {
            // With no member ID the request is ended here, so no filter is ever built without a
            // member clause.
            memberID = MemberID;
            if (string.IsNullOrEmpty(memberID))
            {
                Response.Write("参数[memberid]的值无效！");
                Response.End();
            }

            if (!this.Page.IsPostBack)
            {
                base.SaveCurrentPageIndex(hfCurrPage);
                base.IfSearch = false;
                // The member clause always comes first; each date clause below is appended to it
                // with " AND ".
                base.SqlCondition = "MemberID='" + memberID + "'";

                #region "初始化时绑定数据..."
                string beginDate;
                string endDate;
                string dateRule;
                // Without the issearch flag (a plain visit), the range defaults to the last month:
                // the begin date is one month before now and there is no end bound.
                if (Request.QueryString["issearch"] == null)
                {
                    this.txtBeginDate.Text = System.DateTime.Now.AddMonths(-1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    SqlCondition += " AND Charge_Date>='" + this.txtBeginDate.Text + "'";
                    base.IfSearch = true;
                }
                else
                {
                    #region "开始日期..."
                    beginDate = Request.QueryString["begindate"];
                    if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                    {
                        SqlCondition += " AND Charge_Date>='" + beginDate + "'";
                        this.txtBeginDate.Text = beginDate;
                        base.IfSearch = true;
                    }
                    #endregion

                    #region "结束日期..."
                    endDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                    {
                        // The end day is moved forward one day and compared with "<", so records
                        // at any time on the chosen end day still match. For example, end day D
                        // becomes Charge_Date < D+1.
                        System.DateTime endDateTime = System.DateTime.Parse(endDate);
                        endDate = endDateTime.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                        SqlCondition += " AND Charge_Date<'" + endDate + "'";
                        // The textbox shows the day the user chose, not the shifted bound used in
                        // the filter.
                        this.txtEndDate.Text = endDateTime.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                        base.IfSearch = true;
                    }
                    #endregion

                    dateRule = this.context.GetStringFromQueryString("daterule");
                    if (!string.IsNullOrEmpty(dateRule))
                    {
                        // FindByValue returns null for a value not in the list; the resulting
                        // exception is swallowed, leaving the dropdown with no selection.
                        try
                        {
                            ddlDateRule.ClearSelection();
                            ddlDateRule.Items.FindByValue(dateRule).Selected = true;
                        }
                        catch { }
                    }
                }
                // RdCnt gives the base pager the total row count for the current filter.
                RdCnt = charge.GetDataListCnt(SqlCondition);
                #endregion

                #region "统计充值合计和赠送合计..."

                decimal totalCharges = 0.0m;
                decimal totalDonates = 0.0m;
                // Totals cover every row matching the filter, not just the page shown.
                charge.GetTotalCharges(SqlCondition, out totalCharges, out totalDonates);

                TotalCharges = totalCharges;
                TotalDonates = totalDonates;
                #endregion
            }
        }
        #endregion

        private bool LoadMainData(int currPage)
        {
            try
            {
                // Rows are ordered newest-first by RID; under the SQL2000 setting, RID is cast to
                // int first so the order is numeric.
                string sortExpression = DBConfig.DBVersion == PRINENOR.FX.Core.Config.DBVersion.SQL2000 ? "cast(RID as int) DESC" : "RID DESC";
                DataTable dt = charge.GetDataList(currPage, this.PageSize, SqlCondition, sortExpression);
                base.BindDataAndPager(currPage, dt);

                return true;
            }
            catch (Exception ex)
            {
                // On failure the message goes into result and false is returned, so Act skips
                // rendering and result carries the error instead.
                this.result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }


        #region Act(动作指派)
        /// <summary>
        /// 动作指派
        /// </summary>
        /// <param name="actName">动作名称</param>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            // "PageTo" renders the repeater's HTML into result; pageIndex must parse as an int, or
            // int.Parse throws.
            if (actName == "PageTo")
            {
                if (!this.LoadMainData(int.Parse(pageIndex)))
                {
                    return;
                }

                result = new PRINENOR.Utils.Control().RenderControl(myRepeater);
            }
            else
            {
                // customArg is expected as "ids$arg"; with no '$', index 1 throws. An empty ids
                // part ends the response with an "ERROR|" message.
                string actArg = customArg.Split('$')[1];
                string ids = customArg.Split('$')[0];
                if (ids.Length == 0)
                {
                    Response.Write("ERROR|参数[ids]的长度为0!");
                    Response.End();
                }
            }
        }
        #endregion

        protected void lbnExportToExcel_Click(object sender, System.EventArgs e)
        {
            string sortExpression = DBConfig.DBVersion == PRINENOR.FX.Core.Config.DBVersion.SQL2000 ? "cast(RID as int) DESC" : "RID DESC";
            // This overload takes no page arguments, so the export covers every row matching the
            // current filter.
            DataTable dataSource = charge.GetDataList(this.SqlCondition, sortExpression);

            //转换数据为自定义的列名与自定义的列的显示顺序
            DataTable dtResult = new DataTable();
            dtResult.TableName = "充值记录";
            List<DataColumn> dcs = new List<DataColumn>();
            // Each ColumnName must exist in the source table because values are copied by name
            // below; Caption holds the header label. The list order sets the column order.
            dcs.Add(new DataColumn()
            {
                ColumnName = "BizNo",
                Caption = "充值单号"
            });
            dcs.Add(new DataColumn()
            {
                ColumnName = "Pay_Amount",
                Caption = "充值金额"
            });
            dcs.Add(new DataColumn()
            {
                ColumnName = "Donate_Amount",
                Caption = "赠送金额"
            });
            dcs.Add(new DataColumn()
            {
                ColumnName = "Charge_Amount",
                Caption = "充值合计"
            });
            dcs.Add(new DataColumn()
            {
                ColumnName = "PayType_Name",
                Caption = "支付方式"
            });
            dcs.Add(new DataColumn()
            {
                ColumnName = "Charge_Date",
                Caption = "充值日期"
            });
            dcs.Add(new DataColumn()
            {
                ColumnName = "Operator_Code",
                Caption = "操作员"
            });
            dcs.Add(new DataColumn()
            {
                ColumnName = "Shop_Name",
                Caption = "门店"
            });
            foreach (DataColumn dc in dcs)
            {
                // The template columns were created without a type, so DataType is the default
                // string and the copied values are stored as text.
                DataColumn c = new DataColumn();
                c.ColumnName = dc.ColumnName;
                c.DataType = dc.DataType;
                c.Caption = dc.Caption;
                dtResult.Columns.Add(c);
            }

            //巡查每一行中的列，只有包含在预先设置的自定义列的DataColumn才选取出来。
            foreach (DataRow dr in dataSource.Rows)
            {
                DataRow newRow = dtResult.NewRow();

                foreach (DataColumn dc in dtResult.Columns)
                {
                    // A column missing from the source row makes this indexer throw, aborting the
                    // export.
                    newRow[dc.ColumnName] = dr[dc.ColumnName];
                }
                dtResult.Rows.Add(newRow);
            }
            List<DataTable> dts = new List<DataTable>();
            dts.Add(dtResult);
            // The table name doubles as the export's name; the list allows more than one table per
            // export.
            ExcelHelper.ExportToExcel_AspNet(dtResult.TableName, dts, "");
        }

        #region btnSearch_Click(搜索)
        /// <summary>
        /// 搜索
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            // The search values are not applied here; they are put into the query string for the
            // redirect below.
            string dateRule = this.ddlDateRule.SelectedValue;
            string beginDate = this.txtBeginDate.Text.Trim();
            string endDate = this.txtEndDate.Text.Trim();

            //构成新的URL
            string strArg = "memberid=" + memberID +
                "&begindate=" + beginDate +
                "&enddate=" + endDate +
                "&daterule=" + dateRule +
            "&issearch=1";

            // Page size is carried over so the redirected page keeps the same paging.
            if (!string.IsNullOrEmpty(base.Request.QueryString["pagesize"]))
            {
                strArg += "&pagesize=" + base.Request.QueryString["pagesize"];
            }
            // Passing true ends this request; the new GET runs Page_Load with issearch=1 and
            // rebuilds the filter, count and totals.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + strArg, true);
        }
        #endregion

        /// <summary>
        /// Gives the base paging code the repeater that BindDataAndPager fills and Act renders.
        /// </summary>
        protected override System.Web.UI.WebControls.Repeater RpMainData
        {
            get { return myRepeater; }
        }
    }
}
