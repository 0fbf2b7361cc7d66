/*
 * Lists the current shop's charge items returned by the stock-insufficient query, with an optional
 * category filter, and exports them to Excel. The filter is a SQL condition string in
 * SqlCondition, built once on the first request from ShopCode and the category query parameter.
 * LoadMainData, reached through Act's paging actions, and the export both pass that condition with
 * a fixed order by category code and then item name. Searching redirects with only the category,
 * so the condition is rebuilt on the next first load.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using PRINENOR.Modules.ObneVel.Core.Business.Goods;
using PRINENOR.Modules.ObneVel.Core.Business.Query;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.WebBase;

namespace PRINENOR.Modules.ObneVel.welcome
{
    public partial class chargeitem_stockinsufficient_list : BasePage_EditList_NoFresh
    {
        /// <summary>
        /// Shared by LoadMainData and the export, which issue the same call with the same condition
        /// and order.
        /// </summary>
        Stat statObj = new Stat();

        #region 页面属性
      
        #endregion

        private void Page_Load(object sender, System.EventArgs e)
        {

            // The condition is built only on the first request; later postbacks reuse SqlCondition
            // from the base page.
            if (!Page.IsPostBack)
            {
                LoadChargeItemCategories();

                this.IfSearch = true;

                // The shop restriction always comes first. With shop "S1" and category "A01", the
                // condition becomes "Stock_Shop_Code='S1' AND Category_Code='A01'".
                this.SqlCondition = "Stock_Shop_Code='" + this.ShopCode + "'";
                string str_ItemCategory = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("category"));
                // The category is appended only if it matches an existing dropdown value, with
                // single quotes doubled inside the literal. Otherwise every category of the shop
                // is listed.
                if (!string.IsNullOrEmpty(str_ItemCategory) && ddlCategory.Items.FindByValue(str_ItemCategory) != null)
                {
                    this.SqlCondition += " AND Category_Code='" + str_ItemCategory.Replace("'", "''") + "'";
                    this.IfSearch = true;
                    try
                    {
                        ddlCategory.ClearSelection();
                        ddlCategory.Items.FindByValue(str_ItemCategory.ToString()).Selected = true;
                    }
                    catch { }
                }

            }

        }


        /// <summary>
        /// 加载数据
        /// </summary>
        /// <returns></returns>
        private bool LoadMainData()
        {
            try
            {
                // On failure, the message goes into result and false makes Act return without
                // rendering.
                DataTable dt = statObj.GetChargeItemStockInsufficientDataList(this.SqlCondition, "Category_Code ASC, Item_Name ASC");
                base.BindData(dt);
                return true;
            }
            catch (Exception ex)
            {
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }


        /// <summary>
        /// Paging actions reload and render the repeater into result. Other actions read customArg
        /// as an "ids$arg" pair, and an empty id list writes an ERROR line and ends the response.
        /// </summary>
        protected override void Act(string actName,string customArg , string pageIndex)
        {
            switch (actName)
            {
                case "PageTo":
                case "CompletePageTo":
                    if (!LoadMainData())
                        return;
                    PRINENOR.Utils.Control h = new PRINENOR.Utils.Control();
                    result = h.RenderControl(this.myRepeater);

                    return;

                default:
                    break;
            }

            string customArgFirst = customArg.Split('$')[1];

            string Ids = customArg.Split('$')[0].ToString();
            if (Ids.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();

            }
            string[] dispIds = Ids.Split(',');

        }

        /// <summary>
        /// 导出本地XLS文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            // The export repeats the list's condition and order, so it contains the same rows.
            DataTable dt = statObj.GetChargeItemStockInsufficientDataList(this.SqlCondition, "Category_Code ASC, Item_Name ASC");
            //生成导出数据
            DataTable dt_export = new DataTable();
            dt_export.TableName = "库存预警商品";
            // Only names and captions are taken from these entries, so all five exported columns
            // get the default string type. The query result must contain each name.
            List<DataColumn> expColumns = new List<DataColumn>(){
                  new DataColumn(){ColumnName="Category_Name",Caption="所属分类"},
                   new DataColumn(){ColumnName="Item_Code",Caption="项目代码"},
                   new DataColumn(){ColumnName="Item_Name",Caption="项目名称"},
                 
                   new DataColumn(){ColumnName="Stock_Count",Caption="当前库存"},
                   new DataColumn(){ColumnName="Min_Level_Number",Caption="低位警戒线"}

               };

            foreach (DataColumn col in expColumns)
            {
                DataColumn newCol = new DataColumn();
                newCol.ColumnName = col.ColumnName;
                newCol.DataType = col.DataType;
                newCol.Caption = col.Caption;
                dt_export.Columns.Add(newCol);
            }
            foreach (DataRow dr in dt.Rows)
            {
                DataRow newdr = dt_export.NewRow();
                foreach (DataColumn col in dt_export.Columns)
                {
                    newdr[col.ColumnName] = dr[col.ColumnName];
                }
                dt_export.Rows.Add(newdr);
            }

            //输出
            List<DataTable> dataTables = new List<DataTable>();
            dataTables.Add(dt_export);
            ExcelHelper.ExportToExcel_AspNet(dt_export.TableName, dataTables, "");



        }
        /// <summary>
        /// 唯一关键数据表
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return myRepeater; }
        }

        #region 搜索

        /// <summary>
        /// Only the category survives the redirect; Page_Load rebuilds SqlCondition from it.
        /// </summary>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            string ddlCategoryValue = ddlCategory.SelectedValue;


            string url = "category=" + ddlCategoryValue;
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + url, true);
        }


        /// <summary>
        /// 类别改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void ddlCategory_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnSearch_Click(sender, e);
        }



        public void LoadChargeItemCategories()
        {
            // The empty-valued first item means no category filter. The remaining items come from
            // ChargeItemCategoryDict in Category_Code order.
            ddlCategory.Items.Add(new ListItem("项目分类", ""));
            ChargeItemCategoryDict category = new ChargeItemCategoryDict();
            DataTable dt = category.GetDataList("", "Category_Code ASC");
            foreach (DataRow dr in dt.Rows)
            {
                string categoryCode = dr["Category_Code"].ToString();
                string categoryName = dr["Category_Name"].ToString();
                ddlCategory.Items.Add(new ListItem(categoryName, categoryCode));


            }

        }


        #endregion
    }
}
