/*
 * Reports stock-in quantities and amounts per item for the current shop, optionally narrowed by a
 * date range and an item category. The filters travel in the query string: btnSearch_Click, which
 * is also run when the category changes, redirects to this page with them. On the first request
 * Page_Load turns them into SqlCondition, and when issearch is absent it defaults to the current
 * month. Ajax paging in Act runs the stat query through LoadMainData, stores the amount total in
 * TotalAmount and renders rpMain. The Excel export reruns the same query and copies a fixed column
 * set.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections.Generic;
using System.Data;
using System.Globalization;

using PRINENOR.Utils;
using PRINENOR.FX.WebBase;

using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.BizComponents.CommonEntities.Enums;

using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Business;
using PRINENOR.Modules.Membershop.Core.Business.Query;

namespace PRINENOR.Modules.Membershop.leaderquery
{
    /// <summary>
    /// 创建日期：2011-08-02
    /// </summary>
    public class chargeitem_stockinsum_byclass_list : BasePage_EditList_NoFresh
    {
        #region  页部控件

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

        /// <summary>
        /// 分类统计
        /// </summary>
        private Stat statObj = new Stat();

        /// <summary>
        /// This is the sum of 入库合计_金额 over the current result, kept in ViewState so it lasts across
        /// postbacks. It reads as 0 when unset, because Convert.ToDecimal returns 0 for null.
        /// </summary>
        public decimal TotalAmount
        {
            get { return Convert.ToDecimal(ViewState["TotalAmount"]); }
            set { ViewState["TotalAmount"] = value; }
        }

        #endregion


        protected void Page_Load(object sender, System.EventArgs e)
        {
            #region 初始化查询条件

            // Filters are built only on the first request. Each one starts from the current shop's
            // code and appends AND clauses to it.
            if (!this.Page.IsPostBack)
            {
                //加载分类下拉框
                this.LoadChargeItemCategories();

                //查询
                this.IfSearch = true;

                //自提店铺编码
                this.SqlCondition = "Shop_Code='" + this.ShopCode + "'";

                TotalAmount = 0;

                // A missing issearch means a plain visit rather than a search redirect, so the
                // range defaults to the first of the current month through today.
                if (Request.QueryString["issearch"] == null)
                {
                    DateTime? beginDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
                    DateTime? endDate = DateTime.Today;

                    txtBeginDate.Text = beginDate.Value.ToString("yyyy-MM-dd");
                    txtEndDate.Text = endDate.Value.ToString("yyyy-MM-dd");

                    string sBeginDate = beginDate.Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    // The end bound is exclusive and moved one day on. For example, a range ending
                    // on day 15 becomes Check_Date < day 16, which takes in records with times
                    // late on day 15.
                    string sEndDate = endDate.Value.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

                    this.SqlCondition += " AND Check_Date>='" + sBeginDate + "' AND Check_Date<'" + sEndDate + "'";

                    // Returning here skips the query-string filters, which only the search
                    // redirect supplies.
                    return;
                }

                //开始日期
                string beginDateInQueryString = Request.QueryString["begindate"];
                if (!String.IsNullOrEmpty(beginDateInQueryString) && DataValidator.IsDateTime(beginDateInQueryString))
                {
                    // The begin date keeps any time given in the query string, while the end date
                    // below is cut back to a whole day.
                    string sBeginDate = DateTime.Parse(beginDateInQueryString).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);

                    this.IfSearch = true;
                    this.SqlCondition += " AND Check_Date>='" + sBeginDate + "'";

                    txtBeginDate.Text = beginDateInQueryString;
                }

                //结束日期
                string endDateInQueryString = Request.QueryString["enddate"];
                if (!String.IsNullOrEmpty(endDateInQueryString) && DataValidator.IsDateTime(endDateInQueryString))
                {
                    // As with the default range, the end date becomes an exclusive bound on the
                    // following day, so the whole end day is included.
                    DateTime endDate = DateTime.Parse(endDateInQueryString);
                    string sEndDate = endDate.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

                    this.IfSearch = true;
                    this.SqlCondition += " AND Check_Date<'" + sEndDate + "'";

                    txtEndDate.Text = endDateInQueryString;
                }

                //日期范围
                string dateRule = this.context.GetStringFromQueryString("daterule");
                if (!String.IsNullOrEmpty(dateRule))
                {
                    try
                    {
                        ddlDateRule.ClearSelection();
                        // daterule only restores the dropdown selection and does not change
                        // SqlCondition. FindByValue returns null for an unknown value, and the
                        // empty catch then leaves nothing selected.
                        ddlDateRule.Items.FindByValue(dateRule).Selected = true;
                    }
                    catch
                    {
                    }
                }

                //商品分类
                string categoryCode = SecurityHelper.FiltrateSqlInjectionCharacters(this.context.GetStringFromQueryString("category"));
                if (!String.IsNullOrEmpty(categoryCode))
                {
                    // Quotes are doubled so the code can sit inside a SQL string literal, both in
                    // the filter and in the Category_Path LIKE pattern.
                    string categoryLiteral = categoryCode.Replace("'", "''");
                    ChargeItemCategoryInfo category = ChargeItemCategory.GetEntity(categoryCode);
                    // IsLastNode is compared with the numeric text of YesNo.Yes. A leaf category
                    // filters by its exact code, while any other category also takes in every
                    // descendant whose Category_Path contains the code between bars.
                    if (category.IsLastNode == ((int)YesNo.Yes).ToString("d"))
                    {
                        this.SqlCondition += " AND Item_Category='" + categoryLiteral + "'";
                        this.IfSearch = true;
                    }
                    else
                    {
                        //获取指定商品分类下所有子孙分类编码
                        List<string> categories = new List<string>();
                        //查询子孙
                        DataTable categories_postdtb = ChargeItemCategory.GetDataList
                            (
                                  "Category_Path LIKE '%|" + categoryLiteral + "|%'"
                                , "Order_Index ASC"
                            );

                        //遍历
                        foreach (DataRow drow in categories_postdtb.Rows)
                        {
                            // Each descendant code is quoted and escaped in the same way so it can
                            // go into the IN list.
                            string code = drow["Category_Code"].ToString();
                            categories.Add("'" + code.Replace("'", "''") + "'");
                        }

                        //限定
                        if (categories.Count > 0)
                        {
                            // For example, category A with descendants A1 and A2 gives
                            // Item_Category='A' OR Item_Category IN('A1','A2'). If the path query
                            // finds no rows, no category filter is added at all.
                            this.SqlCondition += " AND (Item_Category='" + categoryLiteral + "' OR Item_Category IN(" + String.Join(",", categories.ToArray()) + "))";
                            this.IfSearch = true;
                        }
                    }

                    //分类
                    try
                    {
                        ddlCategory.ClearSelection();
                        // As with the date rule, an unknown category value leaves the dropdown
                        // with no selection instead of failing the page.
                        ddlCategory.Items.FindByValue(categoryCode).Selected = true;
                    }
                    catch
                    {
                    }
                }
            }

            #endregion
        }


        #region 加载数据

        /// <summary>
        /// 加载单据主要内容
        /// </summary>
        private bool LoadMainData()
        {
            try
            {
                //查询数据
                DataTable dtb = statObj.GetChargeItemStockInSumByClassDataList(this.SqlCondition);

                if (dtb != null && dtb.Rows.Count > 0)
                {
                    // Compute sums the amount column across every returned row. When no rows come
                    // back, TotalAmount keeps its earlier value, which the first request sets to
                    // 0.
                    TotalAmount = Convert.ToDecimal(dtb.Compute("SUM(入库合计_金额)", ""));
                }

                //绑定数据
                this.BindData(dtb);

                return true;
            }
            catch (Exception e)
            {
                this.result = "绑定数据时发生异常：" + e.Message;
                return false;
            }
        }


        #endregion

        /// <summary>
        /// 响应Web请求（由基类的Page_Load事件触发）：异步(Ajax)
        /// </summary>
        /// <param name="actName">请求动作</param>
        /// <param name="customArg">参数：格式为___PRM_{XXXXXXXXX}_AAAAAAAAA</param>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            //用于实现分页功能的动作
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                #region 读取明细并输出结果集

                //读取单据明细
                if (!this.LoadMainData()) return;

                // The bound repeater is rendered to HTML and returned as the Ajax result. Every
                // paging action reruns the full stat query.
                result = new PRINENOR.Utils.Control().RenderControl(rpMain);

                #endregion

                return;
            }


            //参数表
            string[] paraAry = customArg.Split(new char[] { '$' });
            // customArg is split on '$': the part before the first '$' holds comma-separated ids
            // and the next part a customer id, so at least one '$' is required.
            string customerId = paraAry[1];
            string uucidsAry = paraAry[0];

            //检测：如果值无效
            if (uucidsAry.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }

            //分拆成数组
            string[] uucids = uucidsAry.Split(new char[] { ',' });
        }


        protected override System.Web.UI.WebControls.Repeater RpMainData
        {
            get
            {
                return this.rpMain;
            }
        }

        #region 导出EXCEL

        /// <summary>
        /// 按分类统计入库单
        /// </summary>
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            //查询符合条件的数据
            DataTable dtb = statObj.GetChargeItemStockInSumByClassDataList(this.SqlCondition);

            DataTable dtbNew = new DataTable();
            // The table name also serves as the export name passed to ExcelHelper.
            dtbNew.TableName = "入库类型汇总统计";

            //列定义
            List<DataColumn> cmns = new List<DataColumn>() 
            { 
                new DataColumn(){
                    // Every listed column must exist in the stat result or the copy loop throws.
                    // Captions repeat the column names except for the two item columns.
                    ColumnName="Item_Code",
                    Caption="商品代码",
                },
                new DataColumn(){
                    ColumnName="Item_Name",
                    Caption="商品名称",
                },
                new DataColumn(){
                    ColumnName="入库合计_数量",
                    Caption="入库合计_数量",
                },
                new DataColumn(){
                    ColumnName="入库合计_金额",
                    Caption="入库合计_金额",
                },

                new DataColumn(){
                    ColumnName="初始入库_数量",
                    Caption="初始入库_数量",
                },
                new DataColumn(){
                    ColumnName="初始入库_金额",
                    Caption="初始入库_金额",
                },

                new DataColumn(){
                    ColumnName="采购入库_数量",
                    Caption="采购入库_数量",
                },
                new DataColumn(){
                    ColumnName="采购入库_金额",
                    Caption="采购入库_金额",
                },

                new DataColumn(){
                    ColumnName="盘盈入库_数量",
                    Caption="盘盈入库_数量",
                },
                new DataColumn(){
                    ColumnName="盘盈入库_金额",
                    Caption="盘盈入库_金额",
                },

                new DataColumn(){
                    ColumnName="赠送入库_数量",
                    Caption="赠送入库_数量",
                },
                new DataColumn(){
                    ColumnName="赠送入库_金额",
                    Caption="赠送入库_金额",
                },

                new DataColumn(){
                    ColumnName="退还入库_数量",
                    Caption="退还入库_数量",
                },
                new DataColumn(){
                    ColumnName="退还入库_金额",
                    Caption="退还入库_金额",
                },

                new DataColumn(){
                    ColumnName="更换入库_数量",
                    Caption="更换入库_数量",
                },
                new DataColumn(){
                    ColumnName="更换入库_金额",
                    Caption="更换入库_金额",
                },

                new DataColumn(){
                    ColumnName="其他入库_数量",
                    Caption="其他入库_数量",
                },
                new DataColumn(){
                    ColumnName="其他入库_金额",
                    Caption="其他入库_金额",
                },
            };

            //创建新表格列
            foreach (DataColumn dc in cmns)
            {
                DataColumn dcNew = new DataColumn();
                dcNew.ColumnName = dc.ColumnName;
                // The template columns were built without a type, so every exported column,
                // amounts included, has type string.
                dcNew.DataType = dc.DataType;
                dcNew.Caption = dc.Caption;

                dtbNew.Columns.Add(dcNew);
            }

            //创建新表格数据
            foreach (DataRow dr in dtb.Rows)
            {
                DataRow drNew = dtbNew.NewRow();
                foreach (DataColumn dc in dtbNew.Columns)
                {
                    // Values are copied by column name only, with no conversion, unlike the bill
                    // type handling on the adjusted bills page.
                    drNew[dc.ColumnName] = dr[dc.ColumnName];
                }

                dtbNew.Rows.Add(drNew);
            }

            List<DataTable> dtbs = new List<DataTable>();
            dtbs.Add(dtbNew);
            // The export uses the same SqlCondition as the on-screen list, so it matches the
            // filters currently applied.
            ExcelHelper.ExportToExcel_AspNet(dtbNew.TableName, dtbs, "");
        }
        #endregion


        #region 搜索


        public void btnSearch_Click(object sender, EventArgs e)
        {
            string sCategory = this.ddlCategory.SelectedValue;
            string sDateRule = this.ddlDateRule.SelectedValue;
            string sBeginDate = this.txtBeginDate.Text.Trim();
            string sEndDate = this.txtEndDate.Text.Trim();

            // Every current input is carried in the URL, and issearch=1 makes Page_Load build
            // filters from these values instead of the month default.
            string url = "category=" + sCategory + "&begindate=" + sBeginDate + "&enddate=" + sEndDate + "&daterule=" + sDateRule + "&issearch=1";
            // Passing true ends the current request, so the redirected request rebuilds
            // SqlCondition from scratch.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + url, true);
        }


        /// <summary>
        /// 根据选择的分类刷新列表
        /// </summary>
        protected void ddlCategory_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing the category acts like pressing search, and the current date inputs and
            // date rule are carried along with it.
            btnSearch_Click(sender, e);
        }

        #endregion


        #region 加载商品分类下拉列表

        /// <summary>
        /// 加载商品分类选项
        /// </summary>
        public void LoadChargeItemCategories()
        {
            // The dropdown values must be category codes, because Page_Load selects an item by the
            // category code from the query string.
            ChargeItemCategory.GetDropdownList(ddlCategory, "项目分类", "", true, true);
        }

        #endregion
    }
}
