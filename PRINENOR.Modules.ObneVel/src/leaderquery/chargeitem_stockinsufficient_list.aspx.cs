/*
 * Lists charge items flagged as low in stock for the current shop, optionally narrowed to one
 * category, and can export the list to Excel. On first load Page_Load fills the category list and
 * builds SqlCondition from the shop code and the category query parameter. LoadMainData and the
 * export both pass that condition to Stat, with a fixed order by category code and then item name.
 * Act renders the bound repeater to HTML for PageTo and CompletePageTo, while the search button
 * and category list reload the page with the category in the query string.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Resources;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml.Xsl;
using System.Xml.XPath;
using PRINENOR.FX.WebBase;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Modules.ObneVel.Core.Business;
using PRINENOR.Modules.ObneVel.Core.Business.Goods;
using PRINENOR.Modules.ObneVel.Core.Business.Query;


namespace PRINENOR.Modules.ObneVel.leaderquery
{
    public class chargeitem_stockinsufficient_list : BasePage_EditList_NoFresh
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected ScriptManager ScriptManager1;
        protected LinkButton lbnExportToExcel;
        protected UpdatePanel UpdatePanel1;
        protected DropDownList ddlCategory;
        protected Repeater myRepeater;

        Stat statObj = new Stat();

        //绑定页面数据:显示在主列表中的数据
        private void Page_Load(object sender, System.EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                LoadChargeItemCategories();
                //搜索条件过滤器
                IfSearch = true;
                // The condition starts with the shop filter, so each later clause is appended with
                // AND. LoadMainData and the export reuse this condition.
                SqlCondition = "Stock_Shop_Code='" + ShopCode + "'";
                //-- ↓↓↓↓↓↓ 搜索将添加的语句 ↓↓↓↓↓↓ --//
                String INPUT_CATEGORY = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("category"));
                if (!string.IsNullOrEmpty(INPUT_CATEGORY))
                {
                    // The value passes the SecurityHelper filter, then its single quotes are
                    // doubled before it is placed inside the quoted literal.
                    SqlCondition += " AND Category_Code='" + INPUT_CATEGORY.Replace("'", "''") + "'";
                    IfSearch = true;
                    // An unknown code makes FindByValue return null. The resulting exception is
                    // swallowed, so the page still loads with no item selected.
                    try { ddlCategory.ClearSelection(); ddlCategory.Items.FindByValue(INPUT_CATEGORY.ToString()).Selected = true; }
                    catch { }
                }
                //-- ↑↑↑↑↑↑ --//
            }
        }

        //加载主数据
        private bool LoadMainData()
        {
            try
            {
                // The order by category and then item name is the same here and in the export, so
                // both show rows in the same sequence.
                DataTable dataList = statObj.GetChargeItemStockInsufficientDataList(SqlCondition, "Category_Code ASC, Item_Name ASC");
                BindData(dataList);
                return true;
            }
            catch (Exception exp)
            {
                this.result = "绑定数据时发生异常：" + exp.Message;
                return false;
            }
        }

        #region 操作请求响应处理
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                //加载主表数据...
                if (!this.LoadMainData()) return;

                //渲染控件为HTML结果输出
                PRINENOR.Utils.Control ctlRender = new PRINENOR.Utils.Control();
                // Runs only after a successful load. On failure, result already holds the error
                // text.
                this.result = ctlRender.RenderControl(this.myRepeater);
                return;
            }

            // Other actions need customArg in the form ids$values. With no $, the index 1 lookup
            // throws.
            string VALUES = customArg.Split('$')[1];
            string ARG = customArg.Split('$')[0];
            if (ARG.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                // Response.End stops the request, so the split below runs only when the id part is
                // not empty.
                Response.End();
            }

            string[] IDS = ARG.Split(',');
        }
        #endregion


        //导出
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            DataTable dtSource = statObj.GetChargeItemStockInsufficientDataList(SqlCondition, "Category_Code ASC, Item_Name ASC");
            DataTable table = new DataTable();
            table.TableName = "库存预警商品";
            List<DataColumn> _colList = new List<DataColumn>() { 
                new DataColumn(){ ColumnName="Category_Name",Caption="所属分类"},
                new DataColumn(){ ColumnName="Item_Code",Caption="项目代码"},
                new DataColumn(){ ColumnName="Item_Name",Caption="项目名称"},
                new DataColumn(){ ColumnName="Stock_Count",Caption="当前库存"},
                new DataColumn(){ ColumnName="Min_Level_Number",Caption="低位警戒线"}
            };

            // Fresh columns are built from the template list. A DataColumn created without a type
            // is string, so every exported cell holds text.
            foreach (DataColumn c in _colList)
            {
                DataColumn column = new DataColumn();
                column.ColumnName = c.ColumnName;
                column.DataType = c.DataType;
                column.Caption = c.Caption;
                table.Columns.Add(column);
            }
            //--赋表数据--//
            foreach (DataRow originRow in dtSource.Rows)
            {
                DataRow row = table.NewRow();
                foreach (DataColumn c in table.Columns)
                {
                    // Each template column name must exist in the query result, or the indexer
                    // throws.
                    row[c.ColumnName] = originRow[c.ColumnName];
                }
                table.Rows.Add(row);
            }
            List<DataTable> dtList = new List<DataTable>();
            dtList.Add(table);
            ExcelHelper.ExportToExcel_AspNet(table.TableName, dtList, "");
        }

        public void btnSearch_Click(object sender, EventArgs e)
        {
            String InputCategory = this.ddlCategory.SelectedValue;

            String INPUT = "category=" + InputCategory;
            // The true argument ends this response. The category parameter then drives Page_Load
            // on the new request.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + INPUT, true);
        }

        protected void ddlCategory_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.btnSearch_Click(sender, e);
        }

        /// <summary>
        /// 获取分类
        /// </summary>
        public void LoadChargeItemCategories()
        {
            // The empty-valued placeholder lets the user choose no category, which leaves only the
            // shop filter.
            ddlCategory.Items.Add(new ListItem("项目分类", ""));

            ChargeItemCategoryDict ciCategoryDictObj = new ChargeItemCategoryDict();
            DataTable dataList = ciCategoryDictObj.GetDataList("", "Category_Code ASC");
            string categoryCode, categoryName;
            foreach (DataRow row in dataList.Rows)
            {
                categoryCode = row["Category_Code"].ToString();
                categoryName = row["Category_Name"].ToString();

                ddlCategory.Items.Add(new ListItem(categoryName, categoryCode));
            }
        }

        #region Funcs. Props.

        protected override System.Web.UI.WebControls.Repeater RpMainData { get { return this.myRepeater; } }

        #endregion
    }
}
