/*
 * Lists the outbound stock item records of the current shop, filtered by query-string parameters,
 * with paging, totals and an Excel export. On the first GET, Page_Load builds SqlCondition from
 * the query string, or defaults to the current month when no search was made. It then stores the
 * record count, total amount and total quantity in ViewState. The base page calls Act with
 * "PageTo" to bind a page and render the repeater as HTML into result. The search button and class
 * dropdown redirect with a new query string, so the filter is always rebuilt by Page_Load. The
 * export re-runs the same SqlCondition.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.FX.WebBase;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core.Business.Goods;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.FX.Core;
using PRINENOR.FX.Core.Config;

namespace PRINENOR.Modules.ObneVel.goods
{
    public class chargeitem_out_editlist : BasePage_EditList_Pager_NoFresh
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected ScriptManager ScriptManager1;
        protected LinkButton lbnExportToExcel;
        protected UpdatePanel UpdatePanel1;
        protected DropDownList ddlOutClass;
        protected DropDownList ddlSearchField;
        protected TextBox txtKeyWords;
        protected DropDownList ddlDateRule;
        protected PRINENOR.Controls.TextBox txtBeginDate;
        protected PRINENOR.Controls.TextBox txtEndDate;
        protected Button btnSearch;
        protected Repeater myRepeater;
        protected HiddenField hfCurrPage;

        /// <summary>
        /// Shared by the count, the totals, page loading and the export, which all query with the
        /// same SqlCondition.
        /// </summary>
        OutBill outBill = new PRINENOR.Modules.ObneVel.Core.Business.Goods.OutBill();
        protected override Repeater RpMainData
        {
            get { return myRepeater; }
        }

        /// <summary>
        /// Held in ViewState so the total survives postbacks; an entry that was never set converts
        /// from null to 0.
        /// </summary>
        protected decimal TotalAmount
        {
            get { return Convert.ToDecimal(ViewState["TotalAmount"]); }
            set { ViewState["TotalAmount"] = value; }
        }

        /// <summary>
        /// Stored as decimal, although GetBillItemTotalAmount returns the quantity as an int.
        /// </summary>
        protected decimal TotalQuantity
        {
            get { return Convert.ToDecimal(ViewState["TotalQuantity"]); }
            set { ViewState["TotalQuantity"] = value; }
        }

        /// <summary>
        /// The filter and totals are built only on the first GET; postbacks reuse what the base
        /// page keeps.
        /// </summary>
        private void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                LoadChargeOutClass();
                SaveCurrentPageIndex(this.hfCurrPage);
                this.IfSearch = false;

                // Every filter starts with the shop restriction, and each later clause is appended
                // with a leading " AND".
                this.SqlCondition = "Shop_Code='" + this.ShopCode + "'";
                // Without issearch the list defaults to the current month. For example, a request
                // on the 17th sets the begin date to the 1st of that month, with no upper bound.
                if (Request.QueryString["issearch"] == null)
                {
                    //默认绑定当前月的记录
                    this.txtBeginDate.Text = DateTime.Now.ToString(@"yyyy-MM-01", System.Globalization.CultureInfo.InvariantCulture);    //当前月第一天
                    this.SqlCondition += " AND Check_Date>='" + this.txtBeginDate.Text+"'";
                    this.IfSearch = true;
                }
                else
                {
                    string kw = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                    string sf = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                    // The keyword clause is added only when both the keyword and the search field
                    // code are present.
                    if (!string.IsNullOrEmpty(kw) && !string.IsNullOrEmpty(sf))
                    {
                        // The clause is built in three parts: " AND", then the column, then the
                        // match. For example, searchfield=2 and keywords=abc give " AND Item_Name
                        // LIKE '%abc%'".
                        this.SqlCondition += " AND";
                        this.txtKeyWords.Text = kw;
                        string sField = "";
                        if (!string.IsNullOrEmpty(sf))
                        {
                            // Maps search field codes 1 to 5 onto columns; any other code throws
                            // and aborts the page load.
                            if (sf == "1")
                            { sField = "Item_Code"; }
                            else if (sf == "2")
                            { sField = "Item_Name"; }
                            else if (sf == "3")
                            { sField = "Bill_No"; }
                            else if (sf == "4")
                            { sField = "Checker_Name"; }
                            else if (sf == "5")
                            { sField = "Receiver_Name"; }
                            else { throw new Exception("未知的searchField:" + sField); }
                        }
                        this.SqlCondition += " " + sField;
                        string sRule = "1";
                        if (!string.IsNullOrEmpty(sRule))
                        {
                            if (sRule == "1")
                            { this.SqlCondition += " LIKE '%" + kw + "%'"; }
                            else if (sRule == "2")
                            { this.SqlCondition += " ='" + kw + "'"; }
                        }
                        else
                        {
                            this.SqlCondition += " LIKE '%" + kw + "%'";
                        }

                        // FindByValue returns null for an unknown value, so the resulting
                        // exception is swallowed and the dropdown is left with nothing selected.
                        try
                        {
                            this.ddlSearchField.ClearSelection();
                            this.ddlSearchField.Items.FindByValue(sf).Selected = true;
                        }
                        catch { }
                        this.IfSearch = true;
                    }

                    // An empty class code, which is the value of the "出库类型" placeholder item, adds
                    // no class filter.
                    string classCode = SecurityHelper.FiltrateSqlInjectionCharacters(RequestHelper.GetStringFromQueryString("classcode"));
                    if (!string.IsNullOrEmpty(classCode))
                    {
                        this.SqlCondition += " AND Out_Class_Code='" + classCode + "'";
                        this.IfSearch = true;

                        try
                        {
                            this.ddlOutClass.ClearSelection();
                            this.ddlOutClass.Items.FindByValue(classCode).Selected = true;
                        }
                        catch { }
                    }

                    string beginDate = Request.QueryString["begindate"];
                    // The begin date is used only when DataValidator accepts it; otherwise it is
                    // ignored silently.
                    if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                    {
                        SqlCondition += " AND Check_Date>='" + beginDate + "'";
                        this.txtBeginDate.Text = beginDate;
                        this.IfSearch = true;
                    }

                    string endDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                    {
                        // Adds one day and compares with "<" so that records at any time on the
                        // end day are included. For example, an end date of the 31st becomes
                        // "Check_Date < the 1st of the next month".
                        DateTime endDay = DateTime.Parse(endDate);
                        string dayAfterEndText = endDay.AddDays(1).ToString(@"yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        SqlCondition += " AND Check_Date<'" + dayAfterEndText + "'";
                        this.txtEndDate.Text = endDate;
                        this.IfSearch = true;
                    }

                    // daterule only restores the dropdown selection and adds nothing to
                    // SqlCondition.
                    string dateRule = Request.QueryString["daterule"];
                    if (!string.IsNullOrEmpty(dateRule))
                    {
                        try
                        {
                            this.ddlDateRule.ClearSelection();
                            this.ddlDateRule.Items.FindByValue(dateRule).Selected = true;
                        }
                        catch { }
                    }
                }

                //HACK: 得到查询结果的记录数
                this.RdCnt = this.outBill.GetBillItemDataListCnt(this.SqlCondition);
                // The count and totals are computed once, after all clauses have been appended, so
                // they match the filtered list.
                decimal outTotalAmount = 0m;
                int outTotalQuantity = 0;
                this.outBill.GetBillItemTotalAmount(this.SqlCondition, out outTotalAmount, out outTotalQuantity);
                TotalAmount = outTotalAmount;
                TotalQuantity = (decimal)outTotalQuantity;
            }
        }

        #region 绑定数据
        /// <summary>
        /// 从数据表中取出，绑定到repeater中
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <returns></returns>
        private bool LoadMainData(int currPage)
        {
            try
            {
                //HACK "cast(RID as int) ASC"
                string sort = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) ASC" : "RID ASC";
                System.Data.DataTable dt = outBill.GetBillItemDataList(currPage, this.PageSize, this.SqlCondition, sort);

                this.BindDataAndPager(currPage, dt);
                return true;
            }
            catch (Exception ex)
            {
                this.result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 执行行为操作
        /// 被Page_Load、DoPostBack事件方法调用
        /// </summary>
        /// <param name="actName"></param>
        /// <param name="customArg"></param>
        /// <param name="pageIndex"></param>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            // For "PageTo", the rebound repeater is rendered to an HTML string and returned to the
            // caller through result; on failure result already holds the error message.
            if (actName == "PageTo")
            {
                if (LoadMainData(int.Parse(pageIndex)))
                {
                    PRINENOR.Utils.Control utilsControl = new PRINENOR.Utils.Control();
                    this.result = utilsControl.RenderControl(this.myRepeater);
                }
                else
                {
                    return;
                }
            }
            else
            {
                // For other actions, customArg is expected as "ids$type". An empty ids part writes
                // an "ERROR|" response and ends the request.
                string delType = customArg.Split('$')[1];

                string ids = customArg.Split('$')[0];
                if (ids.Length == 0)
                {
                    Response.Write("ERROR|参数[ids]的长度为0!");
                    Response.End();
                }
            }
        }


        #endregion

        #region --业务操作--

        /// <summary>
        /// Exports every matching row: page 1 with a page size of int.MaxValue returns the whole
        /// filtered set.
        /// </summary>
        protected void lbnExportToExcel_Click(object sender, System.EventArgs e)
        {
            //HACK "cast(RID as int) ASC"
            string sort = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) ASC" : "RID ASC";
            System.Data.DataTable dt = outBill.GetBillItemDataList(1, int.MaxValue, this.SqlCondition, sort);

            // Only the listed columns are exported, and each keeps its Chinese caption. The
            // template columns have no type set, so each copy gets the DataColumn default of
            // string.
            DataTable dtCopy = new DataTable();
            dtCopy.TableName = "商品出库记录";
            List<DataColumn> colArray = new List<DataColumn>() {
                new DataColumn(){ ColumnName="Bill_No",  Caption="出库单号"  },
                new DataColumn(){ ColumnName="Out_Class_Name",  Caption="出库类型"  },

                new DataColumn(){ ColumnName="Item_Code",  Caption="商品代码"  },
                new DataColumn(){ ColumnName="Item_Name",  Caption="商品名称"  },
                new DataColumn(){ ColumnName="Unit",  Caption="单位"  },
                new DataColumn(){ ColumnName="Price",  Caption="出库单价"  },
                new DataColumn(){ ColumnName="Quantity",  Caption="出库数量"  },
                new DataColumn(){ ColumnName="Amount",  Caption="出库金额"  },
                
                new DataColumn(){ ColumnName="Check_Date",  Caption="出库日期" },
                new DataColumn(){ ColumnName="Remark",  Caption="备注" },
                new DataColumn(){ ColumnName="Checker_Name",  Caption="操作员" },
                new DataColumn(){ ColumnName="Shop_Name",  Caption="门店"  }
            };
            foreach (DataColumn driCol in colArray)
            {
                DataColumn dc = new DataColumn();
                dc.ColumnName = driCol.ColumnName;
                dc.DataType = driCol.DataType;
                dc.Caption = driCol.Caption;
                dtCopy.Columns.Add(dc);
            }
            //复制指定列再导出
            foreach (DataRow drx in dt.Rows)
            {
                // Copies values by column name, so the source table must contain every listed
                // column, or the indexer throws.
                DataRow dr = dtCopy.NewRow();
                foreach (DataColumn dcy in dtCopy.Columns)
                {
                    dr[dcy.ColumnName] = drx[dcy.ColumnName];
                }
                dtCopy.Rows.Add(dr);
            }

            //绑定表列表
            List<DataTable> dtList = new List<DataTable>();
            dtList.Add(dtCopy);
            // The table name doubles as the name of the exported file or sheet passed to
            // ExcelHelper.
            ExcelHelper.ExportToExcel_AspNet(dtCopy.TableName, dtList);
        }

        /// <summary>
        /// Turns the form inputs into a query string and redirects, so Page_Load rebuilds the
        /// filter from the URL. Keyword text equal to the tooltip placeholder counts as an empty
        /// keyword.
        /// </summary>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            string kw = this.txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : txtKeyWords.Text.Trim();
            string sf = this.ddlSearchField.SelectedValue;

            string datarule = this.ddlDateRule.SelectedValue;
            string classCode = this.ddlOutClass.SelectedValue;
            string begindate = this.txtBeginDate.Text.Trim();
            string enddate = this.txtEndDate.Text.Trim();

            string parms = "keywords=" + Server.UrlEncode(kw) + "&searchfield=" + sf + "&classcode=" + classCode
                + "&begindate=" + begindate + "&enddate=" + enddate
                 + "&daterule=" + datarule + "&issearch=1";

            // pagesize is passed through unchanged when the current URL already carries it.
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                //第N页数，没实际用
                parms += "&pagesize=" + Request.QueryString["pagesize"];
            }

            Response.Redirect(Request.CurrentExecutionFilePath + "?" + parms, true);
        }
        #endregion

        /// <summary>
        /// Changing the outbound class runs the same redirect as the search button.
        /// </summary>
        protected void ddlOutClass_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.btnSearch_Click(sender, e);
        }

        /// <summary>
        /// 加载出库分类
        /// </summary>
        /// <returns></returns>
        public void LoadChargeOutClass()
        {
            Core.Business.Goods.OutClass outClassB = new Core.Business.Goods.OutClass();
            System.Data.DataTable dt = outClassB.GetDataList("", "Class_Code ASC");
            this.ddlOutClass.DataSource = dt;
            this.ddlOutClass.DataTextField = "Class_Name";
            this.ddlOutClass.DataValueField = "Class_Code";
            this.ddlOutClass.DataBind();
            this.ddlOutClass.Items.Insert(0, new ListItem("出库类型", ""));
        }

    }
}
