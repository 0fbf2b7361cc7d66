/*
 * Lists one member's consume-charge records of the normal and simple charge business types, with
 * an optional date window, paging, running totals and an Excel export. On the first GET, Page_Load
 * builds SqlCondition from the member ID and the query string. It then asks ChargeMaster for the
 * row count and four summed amounts, and keeps the sums in ViewState. Pages are fetched later
 * through Act("PageTo"), which calls LoadMainData and returns the rendered repeater in result.
 * Searching does not filter in place: it redirects back with issearch=1 and the form values, so
 * the next Page_Load rebuilds the condition.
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
using PRINENOR.Modules.ObneVel.Core.Business.Consume;
using Config = PRINENOR.FX.Core.Config;

namespace PRINENOR.Modules.ObneVel.mycenter.memberinfo
{
    public partial class member_chargebook_list : MyCenter.WebBase.BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// Copied from the base class's MemberID on each load; used in SqlCondition and in the
        /// search redirect.
        /// </summary>
        string memberID;
        ChargeMaster chargeBook = new ChargeMaster();

        #region ViewState
        /// <summary>
        /// 消费总额
        /// </summary>
        protected decimal TotalCosts
        {
            // Convert.ToDecimal returns 0 for a missing ViewState entry, so each total reads as 0
            // until the first load stores it.
            get { return Convert.ToDecimal(ViewState["TotalCosts"]); }
            set { ViewState["TotalCosts"] = value; }
        }

        /// <summary>
        /// 优惠总额
        /// </summary>
        protected decimal TotalDiscounts
        {
            get { return Convert.ToDecimal(ViewState["TotalDiscounts"]); }
            set { ViewState["TotalDiscounts"] = value; }
        }

        /// <summary>
        /// 优惠后消费总额
        /// </summary>
        protected decimal TotalCharges
        {
            get { return Convert.ToDecimal(ViewState["TotalCharges"]); }
            set { ViewState["TotalCharges"] = value; }
        }

        /// <summary>
        /// 收银总额
        /// </summary>
        protected decimal TotalPayAmount
        {
            get { return Convert.ToDecimal(ViewState["TotalPayAmount"]); }
            set { ViewState["TotalPayAmount"] = value; }
        }
        #endregion

        private void Page_Load(object sender, System.EventArgs e)
        {
            this.memberID = this.MemberID;
            // An empty member ID writes an error text, and Response.End stops the request, so
            // nothing below runs without a member.
            if (string.IsNullOrEmpty(this.memberID))
            {
                this.Response.Write("参数[memberid]的值无效！");
                this.Response.End();
            }

            // The condition, count and totals are built only on the first GET; postbacks and
            // paging callbacks reuse SqlCondition and the ViewState totals.
            if (!Page.IsPostBack)
            {
                SaveCurrentPageIndex(hfCurrPage);

                IfSearch = false;
                // Single quotes in the member ID are doubled for the SQL literal, so ab'c becomes
                // ab''c; both business types are compared as their integer enum values.
                this.SqlCondition = "MemberID='" + (this.memberID ?? string.Empty).Replace("'", "''")
                    + "' AND (Charge_Biz_Type='" + (int)PRINENOR.Modules.ObneVel.Core.Enums.ConsumeCharge.ChargeBizType.NormalConsumeCharge + "' OR Charge_Biz_Type='" + (int)PRINENOR.Modules.ObneVel.Core.Enums.ConsumeCharge.ChargeBizType.SimpleConsumeCharge + "')";
                //设置日期查询文本框初值-1
                if (Request.QueryString["issearch"] == null)
                {
                    // A plain visit without issearch defaults to one month back from now,
                    // formatted with the invariant culture so the text does not depend on server
                    // culture; only a lower bound is added.
                    txtBeginDate.Text = System.DateTime.Now.AddMonths(-1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    SqlCondition += " AND Operate_Date>='" + txtBeginDate.Text + "'";
                    IfSearch = true;
                }
                else//系统判断     
                {
                    // With issearch set, each bound is applied only when present and accepted by
                    // DataValidator.IsDateTime; otherwise that side stays open.
                    string begindate = Request.QueryString["begindate"];
                    if (!string.IsNullOrEmpty(begindate) && DataValidator.IsDateTime(begindate))
                    {
                        SqlCondition += " AND Operate_Date>='" + begindate + "'";//use for a timespan
                        txtBeginDate.Text = begindate;
                        IfSearch = true;
                    }

                    string enddate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(enddate) && DataValidator.IsDateTime(enddate))
                    {
                        // The end bound is exclusive and moved one day later so the whole end day
                        // matches: a row at 23:59 on day D passes Operate_Date < D+1.
                        DateTime endtime = DateTime.Parse(enddate);
                        string newendtimeStr = endtime.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                        SqlCondition += " AND Operate_Date<'" + newendtimeStr + "'";//use for a timespan
                        txtEndDate.Text = enddate;
                        IfSearch = true;
                    }

                    string daterule = this.context.GetStringFromQueryString("daterule");
                    if (!string.IsNullOrEmpty(daterule))
                    {
                        try
                        {
                            ddlDateRule.ClearSelection();
                            // FindByValue returns null for an unknown value; the resulting
                            // exception is swallowed and leaves the dropdown with nothing
                            // selected, since ClearSelection already ran.
                            ddlDateRule.Items.FindByValue(daterule).Selected = true;
                        }
                        catch { }
                    }
                }

                RdCnt = chargeBook.GetDataListCnt(SqlCondition);//从数据库中取得记录数
                //计算页面合计字段
                decimal totalCosts = 0M, totalDiscounts = 0M, totalCharges = 0M, totalPayAmount = 0M;
                // The sums cover every matching row, not just the visible page, and are stored so
                // postbacks need no second query.
                chargeBook.GetTotalCharges(SqlCondition, out totalCosts, out totalDiscounts, out totalCharges, out totalPayAmount);
                TotalCosts = totalCosts;
                TotalDiscounts = totalDiscounts;
                TotalCharges = totalCharges;
                TotalPayAmount = totalPayAmount;
            }
        }
        protected override Repeater RpMainData
        {
            get { return myRepeater; }
        }
        private bool LoadMainData(int currPage)
        {
            try
            {
                string orderByClause;
                // On the SQL2000 configuration Charge_ID is cast to int so newest-first order is
                // numeric; the export uses the same rule.
                if (Config.DBConfig.DBVersion == PRINENOR.FX.Core.Config.DBVersion.SQL2000)
                    orderByClause = "cast(Charge_ID as int) DESC";
                else
                    orderByClause = "Charge_ID DESC";

                //取最新页的数据
                DataTable dt = chargeBook.GetDataList(currPage, this.PageSize, this.SqlCondition//条件
                    , orderByClause);

                BindDataAndPager(currPage, dt);
                return true;
            }
            catch (System.Exception ex)
            {
                // A failure becomes a message in result and false, so Act returns without
                // rendering the repeater.
                this.result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// "PageTo" reloads the requested page; int.Parse throws on a non-numeric pageIndex.
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo")
            {
                //切换页
                if (!LoadMainData(int.Parse(pageIndex)))
                    return;
                result = new PRINENOR.Utils.Control().RenderControl(this.myRepeater);
                return;
            }
            // Other actions need customArg shaped ids$args: a comma-separated id list before the
            // first '$', control arguments after it; without a '$' the [1] index throws.
            string controlArgs = customArg.Split('$')[1];
            string ids = customArg.Split('$')[0];

            if (ids.Length == 0)
            {
                this.Response.Write("ERROR|参数[ids]的长度为0!");
                this.Response.End();
            }
            string[] arrayID = ids.Split(',');

            string singleOpType = string.Empty;
        }

        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            string orderByClause;
            if (Config.DBConfig.DBVersion == PRINENOR.FX.Core.Config.DBVersion.SQL2000)
                orderByClause = "cast(Charge_ID as int) DESC";
            else
                orderByClause = "Charge_ID DESC";

            // The export uses the full SqlCondition without paging, so it holds every row the list
            // can page through, in the same order.
            DataTable sourceDataTable = chargeBook.GetDataList(this.SqlCondition, orderByClause);
            //创建空表结构
            DataTable dt = new DataTable();
            dt.TableName = "消费收银记录";//设置表名
            List<DataColumn> listCols = new List<DataColumn>();
            listCols.Add(new DataColumn() { ColumnName = "Operate_Date", Caption = "消费时间" });
            listCols.Add(new DataColumn() { ColumnName = "BizNo", Caption = "消费单号" });
            listCols.Add(new DataColumn() { ColumnName = "Costs", Caption = "本单金额" });
            listCols.Add(new DataColumn() { ColumnName = "Discounts", Caption = "优惠金额" });
            listCols.Add(new DataColumn() { ColumnName = "Charges", Caption = "优惠后金额" });
            listCols.Add(new DataColumn() { ColumnName = "PayType_Desc", Caption = "付款方式" });
            listCols.Add(new DataColumn() { ColumnName = "Operator_Code", Caption = "操作员" });
            listCols.Add(new DataColumn() { ColumnName = "Shop_Name", Caption = "门店" });

            foreach (DataColumn dc in listCols)
            {
                // Columns are rebuilt from the templates, whose DataType is the DataColumn default
                // of string, and the source table must contain each name or the copy below throws.
                DataColumn newCol = new DataColumn();
                newCol.ColumnName = dc.ColumnName;
                newCol.DataType = dc.DataType;
                newCol.Caption = dc.Caption;
                dt.Columns.Add(newCol);
            }

            //填充数据
            foreach (DataRow dr in sourceDataTable.Rows)//原始数据
            {
                DataRow newdr = dt.NewRow();
                foreach (DataColumn c in dt.Columns)
                {
                    newdr[c.ColumnName] = dr[c.ColumnName];
                    if (c.ColumnName == "Customer_Type")
                    {
                        newdr[c.ColumnName] = PRINENOR.Modules.ObneVel.Core.Enums.ConsumeChargeConverter.CustomerTypeConverter.Convert_Value_ToText(dr[c.ColumnName].ToString());
                    }
                }
                dt.Rows.Add(newdr);
            }

            List<DataTable> tables = new List<DataTable>();
            tables.Add(dt);

            ExcelHelper.ExportToExcel_AspNet(dt.TableName, tables, "");
            //--输出完毕          
        }

        /// <summary>
        /// Redirects to this page with the form values and issearch=1, and Page_Load rebuilds
        /// SqlCondition from them on a fresh GET; an empty date box sends an empty value, which
        /// that load skips.
        /// </summary>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            string rule = ddlDateRule.SelectedValue;
            string begindate = txtBeginDate.Text.Trim();
            string enddate = txtEndDate.Text.Trim();
            string qStr = "memberid=" + this.memberID + "&begindate=" + begindate + "&enddate=" + enddate + "&daterule=" + rule + "&issearch=1";
            //分页参数处理start--凡有条件查询，要保留分页参数
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
                qStr += "&pagesize=" + Request.QueryString["pagesize"];
            //--end
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + qStr, true);
        }
    }
}
