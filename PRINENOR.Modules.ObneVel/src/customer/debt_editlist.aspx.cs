/*
 * Lists debt records for the current shop with search, paging, settle and cancel-settle actions,
 * and an Excel export. The first load builds SqlCondition from one of two sources. A plain visit
 * uses defaults: unrepaid debts consumed within the last year. A visit from btnSearch_Click uses
 * the criteria in the query string. The first load then stores the row count in RdCnt and the
 * consume-amount total in view state. Paging and the JZ and CXJZ actions come in through the Act
 * override. The export reads all rows matching the same SqlCondition, so it follows the current
 * search.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using PRINENOR.FX.Core.Config;
using PRINENOR.Modules.ObneVel.Core.Business.Customer;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Modules.ObneVel.Core.Model.Customer;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Utils;

namespace PRINENOR.Modules.ObneVel.customer
{
    /// <summary>
    /// 挂账编辑列表控件
    /// </summary>
    public class debt_editlist : BasePage_EditList_Pager_NoFresh
    {
        protected HtmlForm Form1;
        protected ScriptManager ScriptManager1;
        protected LinkButton lbnExportToExcel;
        protected UpdatePanel UpdatePanel1;
        protected DropDownList ddlIsRepaied;
        protected DropDownList ddlSearchField;
        protected System.Web.UI.WebControls.TextBox txtKeyWords;
        protected DropDownList ddlDateRule;
        protected PRINENOR.Controls.TextBox txtBeginDate;
        protected PRINENOR.Controls.TextBox txtEndDate;
        protected Button btnSearch;
        protected Repeater myRepeater;
        protected HiddenField hfCurrPage;

        private CustomerDebt debt = new CustomerDebt();
        /// <summary>
        /// Kept in ViewState so the total from the first load survives postbacks. An unset entry
        /// reads as 0, because Convert.ToDecimal of null is 0.
        /// </summary>
        protected decimal TotalConsumeAmount
        {
            get { return Convert.ToDecimal(ViewState["TotalConsumeAmount"]); }
            set { ViewState["TotalConsumeAmount"] = value; }
        }
        #region 页面装载事件

        /// <summary>
        /// 默认页面装载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Page_Load(object sender, EventArgs e)
        {
            //页面加载事件
            if (!Page.IsPostBack)
            {
                //装入应收状态
                this.LoadIsRepaiedItems();

                //记录当前页码
                SaveCurrentPageIndex(hfCurrPage);

                IfSearch = false;
                // Every query starts scoped to the current shop.
                SqlCondition = "Shop_Code='" + base.ShopCode + "'";

                //后台绑定
                if (Request.QueryString["issearch"] == null)
                {
                    // 设置结账状态为“否”，结账日期为最近1年
                    string isRepaied = ((int)CustomerDebtIsRepaied.No).ToString("d");
                    // Without issearch in the query string, the list defaults to unrepaid debts
                    // consumed on or after one year ago. The date is formatted invariantly as
                    // yyyy-MM-dd and is also shown in the begin-date box.
                    txtBeginDate.Text = DateTime.Now.AddYears(-1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);

                    SqlCondition += " AND Consume_Date>='" + txtBeginDate.Text + "' AND Is_Repaied='" + isRepaied + "'";
                    IfSearch = true;

                    try
                    {
                        this.ddlIsRepaied.ClearSelection();
                        // Preselects the "No" item. If no item has that value, the exception is
                        // swallowed.
                        this.ddlIsRepaied.Items.FindByValue(isRepaied).Selected = true;
                    }
                    catch
                    { }
                }
                else
                {
                    // Both values pass through SecurityHelper's filter, and the keyword clause is
                    // added only when both are present.
                    string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                    string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);

                    if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(searchField))
                    {
                        // The clause is built in pieces: " AND", then the column, then the match.
                        // For example, field "2" with keyword "138" gives " AND MobileNo LIKE
                        // '%138%'".
                        SqlCondition += " AND";

                        this.txtKeyWords.Text = keywords;
                        string seachField = "";

                        if (!string.IsNullOrEmpty(searchField))
                        {
                            // Field codes 1, 2 and 3 map to Customer_Name, MobileNo and
                            // Consume_BizNo. Any other code throws and aborts the page load.
                            if (searchField == "1") //挂账人姓名
                            {
                                seachField = "Customer_Name";
                            }
                            else if (searchField == "2")  //手机号
                            {
                                seachField = "MobileNo";
                            }
                            else if (searchField == "3")  //消费单号
                            {
                                seachField = "Consume_BizNo";
                            }
                            else
                            {
                                throw new Exception("未知的searchField:" + seachField);
                            }
                        }

                        SqlCondition += " " + seachField;

                        // A searchtype of "2" requires an exact match, while "1" or an absent
                        // value gives a contains match.
                        string seachType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                        if (!string.IsNullOrEmpty(seachType))
                        {
                            if (seachType == "1")
                            {
                                // EscapeSqlString doubles single quotes, so a keyword a'b is
                                // written as a''b inside the literal.
                                SqlCondition += " LIKE '%" + EscapeSqlString(keywords) + "%'";
                            }
                            else if (seachType == "2")
                            {
                                SqlCondition += " ='" + EscapeSqlString(keywords) + "'";
                            }
                        }
                        else
                        {
                            SqlCondition += " LIKE '%" + EscapeSqlString(keywords) + "%'";
                        }

                        try
                        {
                            ddlSearchField.ClearSelection();
                            this.ddlSearchField.Items.FindByValue(searchField).Selected = true;
                        }
                        catch { }

                        IfSearch = true;
                    }

                    string beginDate = Request.QueryString["begindate"];
                    // The begin date is applied only when DataValidator accepts it, and it is
                    // inserted as typed.
                    if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                    {
                        SqlCondition += " AND Consume_Date>='" + EscapeSqlString(beginDate) + "'";
                        txtBeginDate.Text = beginDate;

                        IfSearch = true;
                    }

                    string endDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                    {
                        // One day is added and compared with <, so the end date is inclusive. An
                        // end date of day D admits every record up to midnight starting D+1.
                        DateTime dtEndDate = DateTime.Parse(endDate);
                        string edDate = dtEndDate.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);

                        SqlCondition += " AND Consume_Date<'" + edDate + "'";
                        txtEndDate.Text = endDate;

                        IfSearch = true;
                    }

                    // daterule only restores the dropdown selection and adds nothing to
                    // SqlCondition.
                    string dateRule = context.GetStringFromQueryString("daterule");
                    if (!string.IsNullOrEmpty(dateRule))
                    {
                        try
                        {
                            this.ddlDateRule.ClearSelection();
                            this.ddlDateRule.Items.FindByValue(dateRule).Selected = true;
                        }
                        catch { }
                    }

                    // An empty value means no repaid filter, which shows both settled and
                    // unsettled debts.
                    string isRepaied = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("isrepaied"));
                    if (!string.IsNullOrEmpty(isRepaied))
                    {
                        SqlCondition += " AND Is_Repaied='" + EscapeSqlString(isRepaied) + "'";
                        IfSearch = true;

                        try
                        {
                            this.ddlIsRepaied.ClearSelection();
                            this.ddlIsRepaied.Items.FindByValue(isRepaied).Selected = true;
                        }
                        catch
                        { }
                    }
                }

                //记录总数
                RdCnt = debt.GetDataListCnt(SqlCondition);

                // The count and the total use the final condition and are computed once per first
                // load. Paging requests reuse both.
                decimal totalConsumeAmount = 0;
                debt.GetTotalConsumeAmount(SqlCondition, out totalConsumeAmount);
                this.TotalConsumeAmount = totalConsumeAmount;
            }
        }
        #endregion


        #region 绑定数据

        /// <summary>
        /// 根据条件查询、翻页载入数据
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <returns></returns>
        private bool LoadMainData(int currPage)
        {
            try
            {
                // Oldest first, by RID. On SQL2000 RID is cast to int before sorting.
                string orderStr = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) ASC" : "RID ASC";

                // Pages through the condition fixed on the first load; PageSize comes from the
                // base class.
                DataTable dtb = debt.GetDataList(currPage, PageSize, SqlCondition, orderStr);
                BindDataAndPager(currPage, dtb);

                return true;
            }
            catch (Exception ex)
            {
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        #endregion


        #region 服务器端事件处理
        /// <summary>
        /// 事件处理
        /// </summary>
        /// <param name="actName">动作名称</param>
        /// <param name="customArg">自定义参数</param>
        /// <param name="pageIndex">页码</param>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            #region 绑定数据
            // Only PageTo is handled for paging here. The rendered repeater HTML becomes result,
            // and the action branches below are skipped.
            if (actName == "PageTo") //绑定数据、翻页
            {
                if (!LoadMainData(int.Parse(pageIndex)))
                {
                    return;
                }

                PRINENOR.Utils.Control ctrl = new PRINENOR.Utils.Control();
                result = ctrl.RenderControl(this.myRepeater);
                return;
            }
            #endregion


            //参数拆分
            string separator = "$";
            // customArg has the form "ids$type", so "7$x" gives ids "7".
            string optType = customArg.Split(separator.ToCharArray())[1];
            string ids = customArg.Split(separator.ToCharArray())[0];
            // An empty id list writes an ERROR reply and ends the request.
            if (ids.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }
            string[] idsArr = ids.Split(',');

            #region 结账、取消结账

            if (actName == "JZ") //结账
            {
                // Settling works on one debt at a time. A multiple selection returns a failure
                // result without calling Repay.
                if (idsArr.Length > 1)
                {
                    result = CreateServerActResult("每次只能选中一项进行处理！", false);
                    return;
                }

                try
                {
                    string errInfo = null;
                    // Repay receives the parsed id, the current operator and the current time. A
                    // false return yields a failure result, and a non-numeric id throws into the
                    // catch below.
                    if (!debt.Repay(int.Parse(ids), base.EmployeeID, base.EmployeeName, DateTime.Now))
                    {
                        result = CreateServerActResult("结账失败：" + errInfo, false);
                    }
                    else
                    {
                        result = CreateServerActResult("结账成功！", true);
                    }
                }
                catch (Exception exp)
                {
                    result = CreateServerActResult("结账失败：" + exp.Message, false);
                }
            }
            else if (actName == "CXJZ") //取消结账
            {
                // Cancelling a settlement also takes exactly one id.
                if (idsArr.Length > 1)
                {
                    result = CreateServerActResult("每次只能选中一项进行处理！", false);
                    return;
                }

                try
                {
                    string errInfo = null;
                    // CxRepay takes the same arguments as Repay, and its result is reported the
                    // same way.
                    if (!debt.CxRepay(int.Parse(ids), base.EmployeeID, base.EmployeeName, DateTime.Now))
                    {
                        result = CreateServerActResult("撤销结账失败：" + errInfo, false);
                    }
                    else
                    {
                        result = CreateServerActResult("撤销结账成功！", true);
                    }

                }
                catch (Exception exp)
                {
                    result = CreateServerActResult("撤销结账失败：" + exp.Message, false);
                }
            }
            #endregion
        }

        #endregion

        #region 绑定下载动作
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            // The export ignores paging: it takes every row matching SqlCondition, sorted by RID
            // ascending.
            string sortString = "RID ASC";
            DataTable dtb = debt.GetDataList(SqlCondition, sortString);
            DataTable dt = new DataTable();
            dt.TableName = "挂账记录";

            // This list fixes the export's column order and captions. Each name must exist in the
            // source table, or the row copy below throws.
            List<DataColumn> columnList = new List<DataColumn> 
            { 
               new DataColumn(){ColumnName="Consume_BizNo",Caption="消费单号"},                
               new DataColumn(){ColumnName="Customer_Name",Caption="姓名"},
               new DataColumn(){ColumnName="MobileNo",Caption="手机号"},
               new DataColumn(){ColumnName="Consume_Amount",Caption="挂账金额"},
               new DataColumn(){ColumnName="Consume_Date",Caption="挂账时间"},
               new DataColumn(){ColumnName="Consume_Operator_Name",Caption="挂账操作员"},
               new DataColumn(){ColumnName="Is_Repaied",Caption="是否已结账"},
               new DataColumn(){ColumnName="Repay_Date",Caption="结账时间"},
               new DataColumn(){ColumnName="Repay_Operator_Name",Caption="结账操作员"},
            };

            foreach (DataColumn column in columnList)
            {
                DataColumn newColumn = new DataColumn();
                newColumn.ColumnName = column.ColumnName;
                // The template columns leave DataType at its default of string, so each copied
                // value is stored as text.
                newColumn.DataType = column.DataType;
                newColumn.Caption = column.Caption;

                dt.Columns.Add(newColumn);
            }

            foreach (DataRow dr in dtb.Rows)
            {
                DataRow newDr = dt.NewRow();
                foreach (DataColumn column in dt.Columns)
                {
                    newDr[column.ColumnName] = dr[column.ColumnName];
                    // After the raw copy, Is_Repaied is replaced with its display text from
                    // CustomerDebtIsRepaiedConverter.
                    if (column.ColumnName == "Is_Repaied")
                    {
                        newDr[column.ColumnName] = CustomerDebtIsRepaiedConverter.Convert_Value_ToText(dr[column.ColumnName].ToString());
                    }
                }

                dt.Rows.Add(newDr);
            }

            List<DataTable> dts = new List<DataTable>();
            dts.Add(dt);

            // Exports the single table, using its TableName as the export name.
            ExcelHelper.ExportToExcel_AspNet(dt.TableName, dts, "");
        }

        #endregion

        #region 调用检索

        /// <summary>
        /// 查询按钮单击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            // The placeholder text from keywords_ToolTip counts as an empty keyword.
            string keywords = this.txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : this.txtKeyWords.Text.Trim();
            string searchField = this.ddlSearchField.SelectedValue;
            // The button always requests a contains match.
            string seachType = "1";

            string daterule = ddlDateRule.SelectedValue;
            string beginDate = this.txtBeginDate.Text.Trim();
            string endDate = this.txtEndDate.Text.Trim();
            string isRepaied = this.ddlIsRepaied.SelectedValue;

            // Only the keyword is URL-encoded. issearch=1 makes the next load take the
            // query-string branch instead of the defaults.
            string queryString = "keywords=" + Server.UrlEncode(keywords) + "&searchfield=" + searchField + "&seachtype=" + seachType + "&begindate=" + beginDate + "&enddate=" + endDate + "&daterule=" + daterule + "&isrepaied=" + isRepaied + "&issearch=1";
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                queryString += "&pagesize=" + Request.QueryString["pagesize"];
            }

            // endResponse true stops this request, and the redirected request rebuilds the
            // condition and totals.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + queryString, true);
        }
        #endregion

        protected void ddlIsRepaied_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing the repaid filter reruns the search straight away.
            this.btnSearch_Click(sender, e);
        }

        /// <summary>
        /// Fills ddlIsRepaied; Page_Load calls it before selecting any value.
        /// </summary>
        public void LoadIsRepaiedItems()
        {
            // The empty value stands for no filter, so picking it shows debts of any repaid
            // status.
            this.ddlIsRepaied.Items.Add(new ListItem("是否已结账", ""));
            // Adds one item per CustomerDebtIsRepaied value, with the number as the item value and
            // the converter's text as the label.
            Array values = System.Enum.GetValues(typeof(CustomerDebtIsRepaied));
            foreach (int value in values)
            {
                ListItem item = new ListItem(CustomerDebtIsRepaiedConverter.Convert_Value_ToText(value.ToString()), value.ToString());
                this.ddlIsRepaied.Items.Add(item);
            }
        }

        /// <summary>
        /// 显示结账图标
        /// </summary>
        /// <param name="key"></param>
        /// <param name="ConsumeBizNo"></param>
        /// <param name="isRepaied"></param>
        /// <returns></returns>
        protected string ShowSettleIcon(string key, string ConsumeBizNo, string isRepaied)
        {
            // Any value other than Yes, including empty, shows the settle icon. ShowCxSettleIcon
            // shows its icon only for Yes, so each row shows exactly one of the two.
            if (isRepaied != ((int)CustomerDebtIsRepaied.Yes).ToString("d"))
            {
                // key and ConsumeBizNo are passed as string arguments to the page's settle()
                // script.
                return "<a href=\"#\" onclick=\"javascript:settle('" + key + "','" + ConsumeBizNo + "');\"><img src=\"/admin/icons/settle.png\" alt=\"结账\"/></a>";
            }

            return "";
        }

        /// <summary>
        /// 显示撤销结账图标
        /// </summary>
        /// <param name="key"></param>
        /// <param name="ConsumeBizNo"></param>
        /// <param name="isRepaied"></param>
        /// <returns></returns>
        protected string ShowCxSettleIcon(string key, string ConsumeBizNo, string isRepaied)
        {
            if (isRepaied == ((int)CustomerDebtIsRepaied.Yes).ToString("d"))
            {
                // The id and business number go to cxSettle() in the same way as for settling.
                return "<a href=\"#\" onclick=\"javascript:cxSettle('" + key + "','" + ConsumeBizNo + "');\"><img src=\"/admin/icons/cxsettle.png\" alt=\"撤销结账\"/></a>";
            }
            return "";
        }

        /// <summary>
        /// Gives the base pager class the repeater it binds and renders.
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return this.myRepeater; }
        }

        private static string EscapeSqlString(string value)
        {
            // Doubles each single quote so the value stays inside a quoted SQL literal. A null
            // value is returned unchanged as null.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
