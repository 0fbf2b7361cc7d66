/*
 * Shows the current operator's own normal-status day settlements in this shop, with paging,
 * single-record revoke and Excel export. Page_Load builds SqlCondition from the shop, EmployeeID
 * and either today's date or the query-string range, then stores the row count and charge total.
 * Act serves page callbacks through LoadMainData and handles revoke requests. btnSearch_Click only
 * redirects with the criteria in the query string, so filtering happens in Page_Load on the next
 * non-postback request. Export reuses SqlCondition and OrderBy, writes its own column set and
 * turns Customer_Type codes into text.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Utils;
using System.Data;
using PRINENOR.Modules.Membershop.Core.Business.Consume;
using PRINENOR.BizComponents.SystemBasic.Entities;
using PRINENOR.BizComponents.Member.API;
using PRINENOR.FX.WebBase;
using PRINENOR.FX.Core.Config;
using System.Globalization;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Membershop.Core.Business.DayAccount;

namespace PRINENOR.Modules.Membershop.consume
{
    /// <summary>
    /// 当前操作员的日结账（分页）
    /// </summary>
    public partial class my_dayaccount_editlist : BasePage_EditList_Pager_NoFresh
    {
        #region 自定义属性

        /// <summary>
        /// 合计金额
        /// </summary>
        protected decimal TotalCharges
        {
            get
            {
                // A missing entry is null, which Convert.ToDecimal turns into 0.
                return Convert.ToDecimal(ViewState["TotalCharges"]);
            }
            set
            {
                ViewState["TotalCharges"] = value;
            }
        }
        #endregion

        #region 页面级变量

        DayAccount dayAccount = new DayAccount();

        #endregion

        #region 基本方法

        /// <summary>
        /// 页面初始化时触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                SaveCurrentPageIndex(this.hfCurrPage);

                IfSearch = false;
                // Besides shop and Normal status, rows are limited to this operator via
                // Operator_Code = EmployeeID; later clauses are only appended.
                SqlCondition = "Shop_Code='" + ShopCode + "' AND Operator_Code='" + this.EmployeeID + "' AND Status='" + ((int)DayAccountStatus.Normal).ToString("d") + "'";
                OrderBy = "RID DESC";

                string sQValue = null;

                // Without issearch the range starts at today's midnight, and the begin box shows
                // that date.
                if (Request.QueryString["issearch"] == null)
                {
                    this.txtBeginDate.Text = DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    SqlCondition += " AND SettleAccount_DateTime>='" + this.txtBeginDate.Text + "'";
                    IfSearch = true;
                }
                else
                {
                    sQValue = Request.QueryString["begindate"];
                    // Invalid or empty dates are skipped, leaving that bound open; the SQL literal
                    // is re-formatted invariantly while the box keeps the raw text.
                    if (!string.IsNullOrEmpty(sQValue) && DataValidator.IsDateTime(sQValue))
                    {
                        DateTime beginDate = DateTime.Parse(sQValue);
                        string strBeginDate = beginDate.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);

                        SqlCondition += " AND SettleAccount_DateTime>='" + strBeginDate + "'";
                        this.txtBeginDate.Text = sQValue;
                        IfSearch = true;
                    }

                    sQValue = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(sQValue) && DataValidator.IsDateTime(sQValue))
                    {
                        DateTime endDate = DateTime.Parse(sQValue);
                        // Adding one day and using '<' includes the whole end day: end date D
                        // gives < D+1 at 00:00, so a 23:59 entry on D still matches.
                        string strEndDate = endDate.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

                        SqlCondition += " AND SettleAccount_DateTime<'" + strEndDate + "'";
                        this.txtEndDate.Text = sQValue;
                        IfSearch = true;
                    }

                    //绑定时间规则下拉框
                    sQValue = context.GetStringFromQueryString("daterule");
                    // An unknown daterule makes FindByValue return null; the exception is
                    // swallowed and the list stays cleared.
                    if (!string.IsNullOrEmpty(sQValue))
                    {
                        try
                        {
                            this.ddlDateRule.ClearSelection();
                            this.ddlDateRule.Items.FindByValue(sQValue).Selected = true;
                        }
                        catch { }
                    }
                }

                // Row count and total share SqlCondition, so both describe the full filtered set
                // rather than one page.
                RdCnt = dayAccount.GetDataListCnt(SqlCondition);

                decimal totalCharges = 0.0M;
                dayAccount.GetTotalCharges(SqlCondition, out totalCharges);
                //总收款
                this.TotalCharges = totalCharges;
            }
        }

        /// <summary>
        /// 加载主数据
        /// </summary>
        /// <returns></returns>
        private bool LoadMainData(int currPage)
        {
            try
            {
                string order_by = OrderBy;
                // Only the exact "RID ASC"/"RID DESC" values change: on SQL2000 RID is cast to int
                // so '9' sorts before '10'; other orders pass through.
                if (order_by == "RID ASC")
                {
                    order_by = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) ASC" : "RID ASC";
                }
                else if (order_by == "RID DESC")
                {
                    order_by = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) DESC" : "RID DESC";
                }

                // Reads only page currPage of PageSize rows for BindDataAndPager.
                DataTable dtResultData = dayAccount.GetDataList(currPage, PageSize, SqlCondition, order_by);
                BindDataAndPager(currPage, dtResultData);
                return true;
            }
            catch (Exception ex)
            {
                // result holds the error and false keeps Act from rendering the repeater.
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 当执行调用回调函数后将触发该事件
        /// </summary>
        /// <param name="actName">操作名称，前台回调的第一个参数</param>
        /// <param name="customArg">自定义参数，前台回调的第二个参数</param>
        /// <param name="pageIndex">当前页码，前台回调的第三个参数</param>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            // PageTo needs a numeric pageIndex; otherwise int.Parse throws out of Act.
            if ("PageTo" == actName)
            {
                if (!LoadMainData(int.Parse(pageIndex)))
                {
                    return;
                }
                result = new PRINENOR.Utils.Control().RenderControl(this.rpMain);  //将绑定好的repeater，解析成html
            }
            else
            {
                // The keys sit before the first '$' in customArg; a customArg without '$' throws
                // on the [1] index.
                string ids = customArg.Split(new Char[] { '$' })[1];
                string pflags = customArg.Split(new Char[] { '$' })[0];
                if (pflags.Length == 0)
                {
                    // Response.End stops the request after the error text, so the branches below
                    // never see an empty key list.
                    Response.Write("ERROR|参数[ids]的长度为0!");
                    Response.End();
                }
                string[] arrayIDs = pflags.Split(new Char[] { ',' });
                string key = string.Empty;

                //撤销操作
                if (actName == "CX")
                {
                    // Only one record may be revoked per call.
                    if (arrayIDs.Length > 1)
                    {
                        result = CreateServerActResult("每次只能选中一项进行处理！", false);
                        return;
                    }

                    try
                    {
                        //撤消原因
                        string cxReason = "撤销原因：" + Request.Form["ddlCXReason"];

                        string msg = null;
                        // The single key is parsed from pflags; a parse error or exception from
                        // DayAccountCX lands in the catch and becomes a false result, as does a
                        // false return with msg.
                        if (!dayAccount.DayAccountCX(int.Parse(pflags), out msg))
                        {
                            result = CreateServerActResult("撤销失败：" + msg, false);
                        }
                        else
                        {
                            result = CreateServerActResult("撤销成功！", true);
                        }
                    }
                    catch (Exception ex)
                    {
                        result = CreateServerActResult("撤销失败：" + ex.Message, false);
                    }
                }
            }
        }

        /// <summary>
        /// 导出到Excel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            string order_by = OrderBy;
            // Unpaged: every row under the current filter and order is exported.
            DataTable dtResultData = dayAccount.GetDataList(SqlCondition, order_by);

            DataTable dtDest = new DataTable();
            dtDest.TableName = "我的日结账记录";
            // Columns are given only a name and caption, so each keeps the default string DataType
            // of a new DataColumn.
            List<DataColumn> cols = new List<DataColumn>{
                new DataColumn{ ColumnName="BizNo", Caption="交易流水号"},//String
                new DataColumn{ ColumnName="Charges", Caption="收款金额"},//Decimal
                new DataColumn{ ColumnName="PayType_Desc", Caption="支付方式"},//String
                new DataColumn{ ColumnName="Customer_Type", Caption="顾客类型"},//String
                new DataColumn{ ColumnName="Name", Caption="会员姓名"},//String
                new DataColumn{ ColumnName="CardNo", Caption="会员卡号"},//String
                new DataColumn{ ColumnName="Operate_Date", Caption="收银日期"},//DateTime
                new DataColumn{ ColumnName="Remark", Caption="备注"},//String
                new DataColumn{ ColumnName="Operator_Name", Caption="操作员"}//String
            };

            foreach (DataColumn dc in cols)
            {
                DataColumn col = new DataColumn();
                col.ColumnName = dc.ColumnName;
                col.DataType = dc.DataType;
                col.Caption = dc.Caption;
                dtDest.Columns.Add(col);
            }

            // Every output column is copied by name, so the source table must have all nine
            // columns or the indexer throws.
            foreach (DataRow dr in dtResultData.Rows)
            {
                DataRow drNew = dtDest.NewRow();
                foreach (DataColumn dc in dtDest.Columns)
                {
                    drNew[dc.ColumnName] = dr[dc.ColumnName];

                    // Customer_Type is first copied raw, then overwritten with the text
                    // ConsumeChargeConverter gives for the stored value.
                    if (dc.ColumnName == "Customer_Type")   //顾客类型
                    {
                        drNew[dc.ColumnName] = ConsumeChargeConverter.CustomerTypeConverter.Convert_Value_ToText(dr[dc.ColumnName].ToString());
                    }
                }
                dtDest.Rows.Add(drNew);
            }

            //导出excel
            List<DataTable> dtCollection = new List<DataTable>();
            dtCollection.Add(dtDest);
            // The table name doubles as the name passed to ExcelHelper along with the one-table
            // list.
            ExcelHelper.ExportToExcel_AspNet(dtDest.TableName, dtCollection, "");
        }

        public void btnSearch_Click(object sender, EventArgs e)
        {
            // Page_Load reads begindate, enddate, daterule and issearch from this link; issearch=1
            // replaces the today default with the entered range.
            string seachType = "1";

            //时间规则
            string daterule = this.ddlDateRule.SelectedValue;
            //查询开始结束时间
            string txtBeginDateValue = this.txtBeginDate.Text.Trim();
            string txtEndDateValue = this.txtEndDate.Text.Trim();

            string searchLink =
                "seachtype=" + seachType +
                "&begindate=" + txtBeginDateValue +
                "&enddate=" + txtEndDateValue +
                "&daterule=" + daterule +
                "&issearch=1";

            // pagesize is forwarded only if the current URL already carries it.
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                searchLink += "&pagesize=" + Request.QueryString["pagesize"];
            }

            // Ending the response here means the redirected GET, not this postback, rebuilds the
            // filter, count and total.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + searchLink, true);
        }

        /// <summary>
        /// 显示撤销图标
        /// </summary>
        /// <returns></returns>
        protected string ShowCXIcon(string key)
        {
            // Produces an undo link that calls client-side scx with key placed between single
            // quotes.
            string icon = "<a href=\"#\" onclick=\"javascript:scx('" + key + "');\"><img src=\"/admin/icons/undo.png\" alt=\"撤销\"/></a>";
            return icon;
        }

        #endregion

        #region base 抽象方法的实现

        /// <summary>
        /// rpMain is the repeater the base class binds and the callbacks render.
        /// </summary>
        protected override Repeater RpMainData { get { return rpMain; } }

        #endregion
    }
}
