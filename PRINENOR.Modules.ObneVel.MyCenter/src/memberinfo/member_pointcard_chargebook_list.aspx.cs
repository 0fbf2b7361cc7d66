/*
 * Lists one member's point-card consumption charges, always restricted to that member and to the
 * PointCardConsumeCharge business type, with four sums and an Excel export. Page_Load builds
 * SqlCondition from the query string only on the first request and stores the count and totals.
 * Act serves later page changes through LoadMainData, and btnSearch_Click redirects with the date
 * filters so that Page_Load rebuilds the condition.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Globalization;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core.Business.Consume;
using ChargeBizType = PRINENOR.Modules.ObneVel.Core.Enums.ConsumeCharge.ChargeBizType;
using PRINENOR.FX.Core.Config;
using PRINENOR.Modules.ObneVel.MyCenter.WebBase;

namespace PRINENOR.Modules.ObneVel.mycenter.memberinfo
{
    public partial class member_pointcard_chargebook_list : BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// Set at the top of Page_Load, which runs before button events, so btnSearch_Click can put
        /// it in the redirect URL.
        /// </summary>
        private string memberID;
        ChargeMaster chargeBook = new ChargeMaster();

        protected decimal TotalCosts
        {
            // Convert.ToDecimal gives 0 until Page_Load stores the value; all four totals come
            // from one GetTotalCharges call.
            get { return Convert.ToDecimal(ViewState["TotalCosts"]); }
            set { ViewState["TotalCosts"] = value; }
        }

        protected decimal TotalDiscounts
        {
            get { return Convert.ToDecimal(ViewState["TotalDiscounts"]); }
            set { ViewState["TotalDiscounts"] = value; }
        }

        protected decimal TotalCharges
        {
            get { return Convert.ToDecimal(ViewState["TotalCharges"]); }
            set { ViewState["TotalCharges"] = value; }
        }

        protected decimal TotalPayAmount
        {
            get { return Convert.ToDecimal(ViewState["TotalPayAmount"]); }
            set { ViewState["TotalPayAmount"] = value; }
        }

        private void Page_Load(object sender, EventArgs e)
        {
            memberID = this.MemberID;
            if (string.IsNullOrEmpty(memberID))
            {
                this.Response.Write("参数[memberid]的值无效！");
                this.Response.End();
            }

            if (!this.Page.IsPostBack)
            {
                SaveCurrentPageIndex(hfCurrPage);

                IfSearch = false;
                // ToString("d") writes the enum's numeric value, so the type filter compares
                // against the stored number rather than the name.
                SqlCondition = "MemberID='" + memberID + "' AND Charge_Biz_Type='" + ChargeBizType.PointCardConsumeCharge.ToString("d") + "'";

                if (Request.QueryString["issearch"] == null)
                {
                    // Without issearch the list starts one month back. AddMonths clamps to the
                    // month's last day, so opening on the 31st goes back to the 30th or earlier.
                    txtBeginDate.Text = DateTime.Now.AddMonths(-1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    SqlCondition += " AND Operate_Date>='" + txtBeginDate.Text + "'";
                    IfSearch = true;
                }
                else
                {
                    string begindate = Request.QueryString["begindate"];
                    if (!string.IsNullOrEmpty(begindate) && DataValidator.IsDateTime(begindate))
                    {
                        SqlCondition += " AND Operate_Date>='" + begindate + "'";
                        txtBeginDate.Text = begindate;
                        IfSearch = true;
                    }
                    string enddate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(enddate) && DataValidator.IsDateTime(enddate))
                    {
                        // The end date becomes an exclusive bound one day later, so the whole end
                        // day is included.
                        DateTime dt = DateTime.Parse(enddate);
                        string enddateStr = dt.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                        SqlCondition += " AND Operate_Date<'" + enddateStr + "'";
                        txtEndDate.Text = enddate;
                        IfSearch = true;
                    }

                    // Only the dropdown is restored; daterule does not change SqlCondition.
                    string daterule = context.GetStringFromQueryString("daterule");
                    if (!string.IsNullOrEmpty(daterule))
                    {
                        try
                        {
                            ddlDateRule.ClearSelection();
                            ddlDateRule.Items.FindByValue(daterule).Selected = true;
                        }
                        catch { }
                    }
                }

                // The count and the totals use GetDataListCnt and GetTotalCharges with the same
                // condition that LoadMainData and the export use.
                RdCnt = chargeBook.GetDataListCnt(SqlCondition);

                decimal totalCosts = 0.0m, totalDiscounts = 0.0m, totalCharges = 0.0m, totalPayAmount = 0.0m;
                chargeBook.GetTotalCharges(SqlCondition, out totalCosts, out totalDiscounts, out totalCharges, out totalPayAmount);
                TotalCosts = totalCosts;
                TotalDiscounts = totalDiscounts;
                TotalCharges = totalCharges;
                TotalPayAmount = totalPayAmount;
            }
        }

        /// <summary>
        /// Order is fixed at newest Charge_ID first, with a cast to int on SQL2000; OrderBy is not
        /// consulted. Errors land in result and the method returns false.
        /// </summary>
        private bool LoadMainData(int currPage)
        {
            try
            {
                string sortString = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(Charge_ID as int) DESC" : "Charge_ID DESC";
                DataTable dt = chargeBook.GetDataList(currPage, PageSize, SqlCondition, sortString);
                BindDataAndPager(currPage, dt);
                return true;
            }
            catch (Exception ex)
            {
                this.result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// PageTo loads the page and renders the repeater into result. Any other action expects
        /// customArg as ids$value and ends the request with an ERROR| message when ids is empty.
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            string customValue;
            string strIDs;

            if (actName == "PageTo")
            {
                if (!LoadMainData(int.Parse(pageIndex))) return;
                this.result = new PRINENOR.Utils.Control().RenderControl(myRepeater);
            }
            else
            {
                customValue = customArg.Split('$')[1];
                strIDs = customArg.Split('$')[0];
                if (strIDs.Length == 0)
                {
                    this.Response.Write("ERROR|参数[ids]的长度为0!");
                    this.Response.End();
                }
            }
        }

        protected override Repeater RpMainData
        {
            get { return myRepeater; }
        }

        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            // The export calls the unpaged GetDataList overload, so all matching rows are read,
            // with no SQL2000 cast in the sort.
            string sortString = "Charge_ID DESC";
            DataTable sourceTable = chargeBook.GetDataList(SqlCondition, sortString);

            DataTable dt = new DataTable();
            dt.TableName = "计次卡划次消费记录";

            List<DataColumn> dc = new List<DataColumn>();
            dc.Add(new DataColumn() { ColumnName = "Operate_Date", Caption = "消费时间" });
            dc.Add(new DataColumn() { ColumnName = "BizNo", Caption = "消费单号" });
            dc.Add(new DataColumn() { ColumnName = "PayType_Desc", Caption = "支付方式" });
            dc.Add(new DataColumn() { ColumnName = "PointCard_Name", Caption = "计次卡名称" });
            dc.Add(new DataColumn() { ColumnName = "PointCard_ConsumeQuantity", Caption = "划次数量" });
            dc.Add(new DataColumn() { ColumnName = "Operator_Code", Caption = "操作员" });
            dc.Add(new DataColumn() { ColumnName = "Shop_Name", Caption = "门店" });

            // The copies keep the templates' default string DataType, so every exported value is
            // stored as text; the source must contain each listed column or the row copy throws.
            foreach (DataColumn col in dc)
            {
                DataColumn dcNew = new DataColumn();
                dcNew.ColumnName = col.ColumnName;
                dcNew.DataType = col.DataType;
                dcNew.Caption = col.Caption;
                dt.Columns.Add(dcNew);
            }

            foreach (DataRow dr in sourceTable.Rows)
            {
                DataRow drNew = dt.NewRow();
                foreach (DataColumn col in dt.Columns)
                {
                    drNew[col.ColumnName] = dr[col.ColumnName];
                }
                dt.Rows.Add(drNew);
            }

            List<DataTable> dtlist = new List<DataTable>();
            dtlist.Add(dt);
            ExcelHelper.ExportToExcel_AspNet(dt.TableName, dtlist, "");
        }

        /// <summary>
        /// Only the date fields and memberid are sent. issearch=1 makes Page_Load apply these dates
        /// instead of the one-month default, and the dates go out as typed and are validated when
        /// the page reloads.
        /// </summary>
        public void btnSearch_Click(Object sender, EventArgs e)
        {
            string dateRule = ddlDateRule.SelectedValue;
            string begindate = txtBeginDate.Text.Trim();
            string enddate = txtEndDate.Text.Trim();

            string querystring = "memberid=" + memberID + "&begindate=" + begindate + "&enddate=" + enddate + "&daterule=" + dateRule + "&issearch=1";
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                querystring += "&pagesize=" + Request.QueryString["pagesize"];
            }
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + querystring, true);
        }
    }
}
