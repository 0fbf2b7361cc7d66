/*
 * Lists one member's wallet withdrawals in a date range, together with their summed amount. It
 * pages them through the base class's Act callback and can export them to Excel. Page_Load reads
 * memberid on every request. On the first request it builds SqlCondition on MemberID and
 * Withdraw_Date from a default one-month start or the query-string filters, then stores the row
 * count and total. Searching redirects back with the filters in the URL, so they are rebuilt on
 * the next first load. ShowCXIcon builds the per-row undo link HTML and leaves it out for canceled
 * bills and for bills of type CXBill.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using PRINENOR.FX.Core.Config;
using PRINENOR.FX.Log;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Modules.ObneVel.Core.Enums;

namespace PRINENOR.Modules.ObneVel.member.memberinfo
{
    public partial class member_walletwithdraw_list : BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// Business object behind the count, the total, paged rows and the unpaged export query.
        /// </summary>
        private PRINENOR.Modules.ObneVel.Core.Business.Charge.WalletWithdraw walletWithdraw = new PRINENOR.Modules.ObneVel.Core.Business.Charge.WalletWithdraw();
        /// <summary>
        /// Raw memberid; set on every request so btnSearch_Click can rebuild the redirect URL on
        /// postback.
        /// </summary>
        private string memberID;

        /// <summary>
        /// Stored in ViewState because it is computed only on the first load. A missing entry reads
        /// as 0.
        /// </summary>
        protected decimal TotalAmount
        {
            get { return Convert.ToDecimal(ViewState["TotalAmount"]); }
            set { ViewState["TotalAmount"] = value; }
        }


        private void Page_Load(object sender, System.EventArgs e)
        {
            this.memberID = context.GetStringFromQueryString("memberid");
            // A missing or empty memberid writes an error message and ends the response.
            if (string.IsNullOrEmpty(this.memberID))
            {
                Response.Write("参数[memberid]的值无效！");
                Response.End();
            }

            // The redirect from btnSearch_Click arrives as a fresh GET, so search results are also
            // built here.
            if (!this.Page.IsPostBack)
            {
                // SqlCondition then starts as MemberID='...' with single quotes in the id doubled,
                // so a'b becomes 'a''b'.
                this.SaveCurrentPageIndex(hfCurrPage);

                //是否检索
                this.IfSearch = false;
                //查询条件
                this.SqlCondition = "MemberID='" + this.memberID.Replace("'", "''") + "'";
                //判断是否带有检索信息
                if (Request.QueryString["issearch"] == null)
                {
                    // The default start date is one month back, formatted yyyy-MM-dd with the
                    // invariant culture, and is applied to Withdraw_Date.
                    txtBeginDate.Text = DateTime.Now.AddMonths(-1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    SqlCondition += " AND Withdraw_Date>='" + txtBeginDate.Text + "'";
                    //是否检索
                    this.IfSearch = true;
                }
                else
                {
                    // Each filter applies only if present and accepted by
                    // DataValidator.IsDateTime. A rejected value is dropped silently and does not
                    // set IfSearch.
                    string _begin_date = Request.QueryString["begindate"];
                    if (!string.IsNullOrEmpty(_begin_date) && DataValidator.IsDateTime(_begin_date))
                    {
                        this.SqlCondition += " AND Withdraw_Date>='" + _begin_date + "'";
                        txtBeginDate.Text = _begin_date;
                        //是否检索
                        this.IfSearch = true;
                    }
                    string _end_date = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(_end_date) && DataValidator.IsDateTime(_end_date))
                    {
                        // The end bound is the start of the next day, exclusive, so withdrawals at
                        // any time on the chosen day are kept. An end date on the 15th adds
                        // Withdraw_Date<'...-16'.
                        DateTime end_date = DateTime.Parse(_end_date);
                        string end_date_string = end_date.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        this.SqlCondition += " AND Withdraw_Date<'" + end_date_string + "'";
                        txtEndDate.Text = _end_date;
                        //是否检索
                        this.IfSearch = true;
                    }
                    // daterule only restores the dropdown's selection and never touches
                    // SqlCondition.
                    string _date_rule = context.GetStringFromQueryString("daterule");
                    if (!string.IsNullOrEmpty(_date_rule))
                    {
                        try
                        {
                            this.ddlDateRule.ClearSelection();
                            // An unknown value makes FindByValue return null; the exception is
                            // caught and the selection stays cleared.
                            this.ddlDateRule.Items.FindByValue(_date_rule).Selected = true;
                        }
                        catch { }
                    }
                }

                // The count and the total use the same SqlCondition, so they describe the same
                // rows LoadMainData pages through.
                this.RdCnt = this.walletWithdraw.GetDataListCnt(this.SqlCondition);

                decimal total_amount = 0.0M;
                // The sum arrives through the out parameter and is kept in ViewState for later
                // postbacks.
                this.walletWithdraw.GetTotalAmount(this.SqlCondition, out total_amount);
                this.TotalAmount = total_amount;
            }
        }

        /// <summary>
        /// 加载数据
        /// </summary>
        /// <param name="currPage"></param>
        /// <returns></returns>
        private bool LoadMainData(int currPage)
        {
            // Pages rows under SqlCondition ordered by RID, cast to int on SQL2000 so 9 sorts
            // before 10. On an exception the message goes into result and false is returned, so
            // Act sends that text.
            try
            {
                //orderBy
                string _order_by = (DBConfig.DBVersion == DBVersion.SQL2000) ? "cast(RID as int) ASC" : "RID ASC";
                //------------------------
                DataTable _dt = this.walletWithdraw.GetDataList(currPage, this.PageSize, this.SqlCondition, _order_by);
                //绑定数据
                this.BindDataAndPager(currPage, _dt);

                return true;
            }
            catch (Exception ex)
            {
                this.result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// PageTo returns the rendered repeater in result. Other actions expect customArg in the
        /// form ids$note.
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo")
            {
                //换页
                if (!this.LoadMainData(int.Parse(pageIndex)))
                {
                    return;
                }
                this.result = new Utils.Control().RenderControl(myRepeater);
                return;
            }
            else
            {
                //操作备注说明
                string _exp = customArg.Split('$')[1];
                // Other actions only validate ids. An empty part before '$' writes an ERROR| line
                // and ends the response, and a customArg without '$' throws when the note is read.
                string idsString = customArg.Split('$')[0];
                if (idsString.Length == 0)
                {
                    Response.Write("ERROR|参数[ids]的长度为0!");
                    Response.End();
                }
                string[] arrIds = idsString.Split(',');
            }
        }

        /// <summary>
        /// Unlike LoadMainData, the export uses the page's OrderBy and the unpaged GetDataList
        /// overload, so every row matching SqlCondition is included.
        /// </summary>
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            //orderBy
            string _order_by = this.OrderBy;
            //------------------------
            DataTable dtEx = walletWithdraw.GetDataList(this.SqlCondition, _order_by);

            DataTable dtExPort = new DataTable();
            dtExPort.TableName = "提现记录";
            // The nine template columns fix the export's order and captions. Their copies are
            // string-typed, because a new DataColumn defaults to string.
            foreach (DataColumn col in new List<DataColumn>() { 
            new DataColumn(){ColumnName="BizNo",Caption="提现单号"},
            new DataColumn(){ColumnName="CardNo",Caption="会员卡号"},
            new DataColumn(){ColumnName="Name",Caption="会员姓名"},
            new DataColumn(){ColumnName="Withdraw_Amount",Caption="提现金额"},
            new DataColumn(){ColumnName="PayType_Name",Caption="支付方式"},
            new DataColumn(){ColumnName="Withdraw_Date",Caption="提现日期"},
            new DataColumn(){ColumnName="Remark",Caption="备注"},
            new DataColumn(){ColumnName="Operator_Name",Caption="操作员"},
            new DataColumn(){ColumnName="Shop_Name",Caption="门店"}
            })
            {
                DataColumn colNew = new DataColumn();
                colNew.ColumnName = col.ColumnName;
                colNew.DataType = col.DataType;
                colNew.Caption = col.Caption;
                dtExPort.Columns.Add(colNew);
            }

            foreach (DataRow drEx in dtEx.Rows)
            {
                DataRow dr = dtExPort.NewRow();
                foreach (DataColumn col in dtExPort.Columns)
                {
                    // Values are copied by name, so the fetched table must contain each template
                    // column or the lookup throws.
                    dr[col.ColumnName] = drEx[col.ColumnName];
                }
                dtExPort.Rows.Add(dr);
            }

            List<DataTable> dtList = new List<DataTable>();
            dtList.Add(dtExPort);

            ExcelHelper.ExportToExcel_AspNet(dtExPort.TableName, dtList, "");
        }

        /// <summary>
        /// Redirects to this page with the filters in the query string, so Page_Load's issearch
        /// branch applies them on the next request. seachtype is always 1 and is not read by
        /// Page_Load.
        /// </summary>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            string type = "1";
            string dateRule = this.ddlDateRule.SelectedValue;
            string beginDate = this.txtBeginDate.Text.Trim();
            string endDate = this.txtEndDate.Text.Trim();
            string queryString = "memberid=" + memberID + "&seachtype=" + type + "&begindate=" + beginDate + "&enddate=" + endDate + "&daterule=" + dateRule + "&issearch=1";

            //记住每页显示限制数，以便下次访问时可以自动加载
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                // Carries the current pagesize over so it survives the redirect.
                queryString = queryString + "&pagesize=" + Request.QueryString["pagesize"];
            }

            // Passing true ends this request once the redirect is issued.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + queryString, true);
        }

        /// <summary>
        /// Compares against each enum member's integer value as a string (ToString("d")), so
        /// billType and billStatus must be the numeric codes, not member names. A match on either
        /// test returns an empty string; otherwise the result is an anchor whose click calls scx
        /// with key and bizNo.
        /// </summary>
        protected string ShowCXIcon(string key, string bizNo, string billStatus, string billType)
        {
            if (billType == BillType.CXBill.ToString("d") || billStatus == BillStatus.Canceled.ToString("d"))
            {
                return string.Empty;
            }
            else
            {
                return "<a href=\"#\" onclick=\"javascript:scx('" + key + "','" + bizNo + "');\"><img src=\"/admin/icons/undo.png\" alt=\"撤单\"/></a>";
            }
        }

        /// <summary>
        /// Exposes myRepeater to the base class; Act renders this same repeater after paging.
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return this.myRepeater; }
        }
    }
}
