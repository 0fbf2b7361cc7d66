/*
 * Lists per-item stock-in totals for the current shop over a date range and an optional
 * charge-item category, with a grand total and an Excel export. On the first GET, Page_Load fills
 * the category list and builds base.SqlCondition from the shop code plus a default month-to-date
 * range. Searching redirects back to this page with the filters in the query string, and Page_Load
 * rebuilds the condition from them. Later "PageTo" calls reach Act, which runs the stock-in
 * summary query with that condition and returns the rendered repeater. The export reruns the same
 * query into a five-column sheet.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using PRINENOR.FX.Core;

using PRINENOR.Utils;
using PRINENOR.Modules.Payonline.Core;

using PRINENOR.Modules.Membershop.Core.Business;
using PRINENOR.Modules.Membershop.Core.Business.Query;

using PRINENOR.Modules.Membershop.WebBase;

using PRINENOR.BizComponents.SystemBasic.Entities;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.BizComponents.SystemBasic.DataInterface;

using PRINENOR.Controls;
using PRINENOR.FX.Core.Config;

namespace PRINENOR.Modules.Membershop.leaderquery
{
    public class chargeitem_stockinsum_list : BasePage_EditList_NoFresh
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected System.Web.UI.WebControls.LinkButton lbnExportToExcel;
        protected System.Web.UI.UpdatePanel UpdatePanel1;
        protected System.Web.UI.WebControls.DropDownList ddlCategory;
        protected System.Web.UI.WebControls.DropDownList ddlDateRule;
        protected PRINENOR.Controls.TextBox txtBeginDate;
        protected PRINENOR.Controls.TextBox txtEndDate;
        protected System.Web.UI.WebControls.Button btnSearch;
        protected System.Web.UI.WebControls.Repeater rpMain;

        #region 属性
        /// <summary>
        /// Query object shared by LoadMainData and the export, so both read the stock-in summary
        /// through the same method and condition.
        /// </summary>
        private Stat statObj = new Stat();

        protected override System.Web.UI.WebControls.Repeater RpMainData
        {
            get
            {
                return this.rpMain;
            }
        }

        /// <summary>
        /// Grand total of the TotalAmount column, kept in ViewState so it lasts between requests;
        /// reading it before anything is stored gives 0, because Convert.ToDecimal of null returns
        /// 0.
        /// </summary>
        public decimal TotalAmount
        {
            get
            {
                return Convert.ToDecimal(this.ViewState["TotalAmount"]);
            }
            set
            {
                this.ViewState["TotalAmount"] = value;
            }
        }
        #endregion

        #region Page_Load
        private void Page_Load(object sender, System.EventArgs e)
        {
            // The filter is built only on a non-postback request; postbacks and Act calls reuse
            // the SqlCondition the base page already holds.
            if (!Page.IsPostBack)
            {
                LoadChargeItemCategories();

                base.IfSearch = true;
                // Every query starts with the shop restriction and each filter below is appended
                // with AND, so this assignment must come before them.
                base.SqlCondition = "Shop_Code='" + base.ShopCode + "'";

                // No issearch parameter means a plain visit rather than the redirect from
                // btnSearch_Click, so a default range from the first day of this month through
                // today is applied.
                if (Request.QueryString["issearch"] == null)//第一次加载
                {
                    DateTime today = DateTime.Today;

                    DateTime bd = new DateTime(today.Year, today.Month, 1);//当月第一天  
                    DateTime ed = DateTime.Today;//当天

                    txtBeginDate.Text = bd.ToString("yyyy-MM-dd");
                    txtEndDate.Text = ed.ToString("yyyy-MM-dd");

                    //拼装结束日期搜索条件
                    string beginDateSearch = bd.ToString("yyyy-MM-dd", global::System.Globalization.CultureInfo.InvariantCulture);
                    // The end bound is the day after today, used with a strict less-than so rows
                    // at any time today are included; a run on the 15th gives Check_Date >= the
                    // 1st and < the 16th.
                    string endDateSearch = ed.AddDays(1.00).ToString("yyyy-MM-dd", global::System.Globalization.CultureInfo.InvariantCulture);

                    base.SqlCondition += " AND Check_Date>='" + beginDateSearch + "' AND Check_Date<'" + endDateSearch + "'";
                }
                else
                {
                    #region 处理日期
                    string beginDate = Request.QueryString["begindate"];
                    // A missing or unparseable begindate adds no lower bound and leaves the text
                    // box as rendered; any time part given is kept in the comparison.
                    if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                    {
                        string beginDateSearch = DateTime.Parse(beginDate).ToString("yyyy-MM-dd HH:mm:ss", global::System.Globalization.CultureInfo.InvariantCulture);
                        base.IfSearch = true;
                        base.SqlCondition += " AND Check_Date>='" + beginDateSearch + "'";

                        txtBeginDate.Text = beginDate;
                    }

                    string endDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                    {
                        // Any time in enddate is dropped: the next calendar day is used with a
                        // strict less-than so the whole end day counts, e.g. an end date of the
                        // 9th becomes Check_Date < the 10th.
                        DateTime endDateTime = DateTime.Parse(endDate);
                        //拼装结束日期搜索条件
                        string endDateSearch = endDateTime.AddDays(1.00).ToString("yyyy-MM-dd", global::System.Globalization.CultureInfo.InvariantCulture);
                        base.IfSearch = true;
                        base.SqlCondition += " AND Check_Date<'" + endDateSearch + "'";

                        txtEndDate.Text = endDate;
                    }

                    string dateRule = context.GetStringFromQueryString("daterule");
                    if (!string.IsNullOrEmpty(dateRule))
                    {
                        try
                        {
                            // FindByValue returns null for a value not in the list, so the
                            // resulting exception is swallowed and the rule list stays unselected.
                            ddlDateRule.ClearSelection();
                            ddlDateRule.Items.FindByValue(dateRule).Selected = true;
                        }
                        catch { }
                    }
                    #endregion

                    #region 处理项目分类
                    string categoryCode = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("category"));
                    if (!string.IsNullOrEmpty(categoryCode))
                    {
                        ChargeItemCategoryInfo pCategoryInfo = PRINENOR.BizComponents.SystemBasic.DataInterface.ChargeItemCategory.GetEntity(categoryCode);
                        // Single quotes are doubled before the code is placed inside a SQL string
                        // literal.
                        string categoryCodeSql = categoryCode.Replace("'", "''");

                        // IsLastNode is compared with the numeric string form of YesNo.Yes; a leaf
                        // category matches only its own code.
                        if (pCategoryInfo.IsLastNode == PRINENOR.BizComponents.CommonEntities.Enums.YesNo.Yes.ToString("d"))//直接查找
                        {
                            base.SqlCondition += " AND Item_Category='" + categoryCodeSql + "'";
                            base.IfSearch = true;
                        }
                        else//找下级分类
                        {
                            List<string> catelist = new List<string>();

                            // For a non-leaf category, every category whose Category_Path holds
                            // the code between pipe characters is collected and quoted for an IN
                            // list; if none are found, no category filter is added at all.
                            DataTable dataList = PRINENOR.BizComponents.SystemBasic.DataInterface.ChargeItemCategory.GetDataList("Category_Path LIKE '%|" + categoryCodeSql + "|%'", "Order_Index ASC");
                            foreach (DataRow dr in dataList.Rows)
                            {
                                string _code = dr["Category_Code"].ToString();

                                catelist.Add("'" + _code.Replace("'", "''") + "'");
                            }

                            if (catelist.Count > 0)
                            {
                                base.SqlCondition += " AND (Item_Category='" + categoryCodeSql + "' OR Item_Category IN(" + string.Join(",", catelist.ToArray()) + "))";
                                base.IfSearch = true;
                            }
                        }

                        // Shows the searched category in the dropdown again; an unknown value
                        // leaves it cleared, as with the date rule.
                        try
                        {
                            ddlCategory.ClearSelection();
                            ddlCategory.Items.FindByValue(categoryCode.ToString()).Selected = true;
                        }
                        catch { }
                    }
                    #endregion
                }
            }
        }
        #endregion

        #region LoadData
        /// <summary>
        /// Runs the summary query with the current condition, updates TotalAmount and binds through
        /// the base page; any exception becomes an error text in result and a false return, so Act
        /// skips rendering.
        /// </summary>
        private bool LoadMainData()
        {
            try
            {
                DataTable dt = statObj.GetChargeItemStockInSumDataList(base.SqlCondition);
                // With no rows TotalAmount is left alone and keeps whatever ViewState already
                // held.
                if (dt != null && dt.Rows.Count>0)
                {
                    this.TotalAmount = Convert.ToDecimal(dt.Compute("SUM(TotalAmount)", ""));
                }

                base.BindData(dt);
                return true;
            }
            catch (Exception ex)
            {
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion

        /// <summary>
        /// Paging actions reload and render rpMain as the response text; any other action expects
        /// customArg shaped as "ids$method", and a customArg without '$' throws on the index.
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                if (!LoadMainData()) { return; }
                PRINENOR.Utils.Control ctrl = new PRINENOR.Utils.Control();
                result = ctrl.RenderControl(this.rpMain);
                return;
            }

            string method = customArg.Split('$')[1];

            string ids = customArg.Split('$')[0];
            // An empty ids part writes an ERROR line and ends the response.
            if (ids.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }

            string[] checkedIds = ids.Split(',');
        }

        #region ExportToExcel
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            // Reruns the query with the condition from the last search, so the file matches what
            // the list shows.
            DataTable dt = statObj.GetChargeItemStockInSumDataList(base.SqlCondition);
            DataTable dtValue = new DataTable();
            dtValue.TableName = "商品入库汇总";

            // Only these five columns are copied, in this order, each with its caption; the query
            // result must contain every name or the copy below throws.
            List<DataColumn> colList = new List<DataColumn>()
            {
                new DataColumn(){ColumnName="Item_Code",Caption="项目编码"},
                new DataColumn(){ColumnName="Item_Name",Caption="项目名称"},
                new DataColumn(){ColumnName="Unit",Caption="单位"},
                new DataColumn(){ColumnName="TotalQuantity",Caption="入库数量"},
                new DataColumn(){ColumnName="TotalAmount",Caption="入库金额"},
            };

            foreach (DataColumn c in colList)
            {
                DataColumn col = new DataColumn();
                col.ColumnName = c.ColumnName;
                // A new DataColumn defaults to string, so this copies string as the type and
                // quantities and amounts are written as text.
                col.DataType = c.DataType;
                col.Caption = c.Caption;
                dtValue.Columns.Add(col);
            }

            //写入列表内容
            foreach (DataRow dr in dt.Rows)
            {
                DataRow drNewValue = dtValue.NewRow();

                foreach (DataColumn c in dtValue.Columns)
                {
                    // Values are matched by column name, so the column order of the query result
                    // does not matter.
                    drNewValue[c.ColumnName] = dr[c.ColumnName];
                }

                dtValue.Rows.Add(drNewValue);
            }

            List<DataTable> dtList = new List<DataTable>();
            dtList.Add(dtValue);
            PRINENOR.Utils.ExcelHelper.ExportToExcel_AspNet(dtValue.TableName, dtList, "");
        }
        #endregion

        #region 搜索
        /// <summary>
        /// Puts the current filters into the query string and redirects with endResponse true, so
        /// the next request is a fresh GET that Page_Load handles in its issearch branch.
        /// </summary>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            string categoryCode = ddlCategory.SelectedValue;
            string dateRule = ddlDateRule.SelectedValue;

            string beginDate = this.txtBeginDate.Text.Trim();
            string endDate = this.txtEndDate.Text.Trim();

            string url = "category=" + categoryCode + "&begindate=" + beginDate + "&enddate=" + endDate + "&daterule=" + dateRule + "&issearch=1";

            Response.Redirect(Request.CurrentExecutionFilePath + "?" + url, true);
            return;
        }

        /// <summary>
        /// Changing the category starts the same search at once.
        /// </summary>
        protected void ddlCategory_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnSearch_Click(sender, e);
        }
        #endregion

        /// <summary>
        /// Fills ddlCategory with charge-item categories; this has to run before Page_Load selects
        /// the category named in the query string.
        /// </summary>
        public void LoadChargeItemCategories()
        {
            PRINENOR.BizComponents.SystemBasic.DataInterface.ChargeItemCategory.GetDropdownList((System.Web.UI.WebControls.DropDownList)this.ddlCategory, "项目分类", "", true, true);
        }
    }
}
