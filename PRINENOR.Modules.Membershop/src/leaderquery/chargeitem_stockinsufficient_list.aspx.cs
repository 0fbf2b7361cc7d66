/*
 * Lists the current shop's charge items whose stock is flagged as insufficient, filtered by an
 * optional item category taken from the query string. On the first GET, Page_Load fills the
 * category dropdown and builds SqlCondition from the shop code and the category. Later list
 * requests go through Act, which calls LoadMainData with that condition and returns the rendered
 * repeater HTML in result. The Excel export runs the same query and copies a fixed set of columns.
 * Changing the category redirects with the choice in the URL, so each filter starts from a fresh
 * non-postback load.
 */
#region NameSpace
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Collections.Generic;
using System.Data;

using PRINENOR.Utils;
using PRINENOR.Controls;
using PRINENOR.FX.Core;
using PRINENOR.BizComponents.CommonEntities;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.BizComponents.SystemBasic.Entities;
using PRINENOR.BizComponents.SystemBasic.Entities.Enums;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.BizComponents.Member.Entities;
using PRINENOR.BizComponents.Member.Entities.Enums;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.BizComponents.Member.API;
using PRINENOR.Modules.Membershop.Core;
using PRINENOR.Modules.Membershop.Core.Business;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Modules.Membershop.Core.Business.Query;
using PRINENOR.Modules.Membershop.WebBase;
#endregion

#region NameSpace
namespace PRINENOR.Modules.Membershop.leaderquery {
    public class chargeitem_stockinsufficient_list : BasePage_EditList_NoFresh {
        protected HtmlForm Form1;
        protected ScriptManager ScriptManager1;
        protected LinkButton lbnExportToExcel;
        protected UpdatePanel UpdatePanel1;
        protected DropDownList ddlCategory;
        protected Repeater rpMain;

        /// <summary>
        /// Query helper shared by the list binding and the Excel export, so both read the same rows
        /// in the same order.
        /// </summary>
        private Stat statObj = new Stat();

        #region 主列表
        /// <summary>
        /// 页面初始事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Page_Load(object sender, EventArgs e) {
            if (!Page.IsPostBack) {
                LoadChargeItemCategories();
                this.IfSearch = true;
                //默认操作条件
                this.SqlCondition = "Stock_Shop_Code='" + this.ShopCode + "'";

                //分类
                string category = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("category"));
                if (!string.IsNullOrEmpty(category)) {
                    // Quotes are doubled before the value goes inside the SQL literals built
                    // below.
                    string sqlCategory = category.Replace("'", "''");
                    ChargeItemCategoryInfo cat = PRINENOR.BizComponents.SystemBasic.DataInterface.ChargeItemCategory.GetEntity(category);
                    // IsLastNode is stored as text, so it is compared with the string form of
                    // YesNo.Yes. A leaf category matches its items exactly. Any other category is
                    // widened to its descendants in the else branch.
                    if (cat.IsLastNode == ((int)YesNo.Yes).ToString()) {
                        this.SqlCondition += " AND Category_Code='" + sqlCategory + "'";
                        this.IfSearch = true;
                    }
                    else {
                        List<string> catSqlList = new List<string>();
                        // Descendants are found by their path containing "|code|". For example, a
                        // category at path |A|A01|A0105| is matched when the category is A01.
                        DataTable dtbCatList4SC = PRINENOR.BizComponents.SystemBasic.DataInterface.ChargeItemCategory.GetDataList("Category_Path LIKE '%|" + sqlCategory + "|%'", "Order_Index ASC");
                        foreach (DataRow rowCat in dtbCatList4SC.Rows) {
                            string catCode = rowCat["Category_Code"].ToString();
                            catSqlList.Add("'" + catCode.Replace("'", "''") + "'");
                        }
                        // If no category path matches, no category clause is added, and the list
                        // shows every item of the shop.
                        if (catSqlList.Count > 0) {
                            string sqlCondition = this.SqlCondition;
                            // The chosen code is tested with OR as well as IN, so the category's
                            // own items are kept next to its descendants' items.
                            this.SqlCondition = sqlCondition + " AND (Category_Code='" + sqlCategory + "' OR Category_Code IN(" + string.Join(",", catSqlList.ToArray()) + "))";
                            this.IfSearch = true;
                        }
                    }

                    try {
                        ddlCategory.ClearSelection();
                        // FindByValue returns null for a value not in the list. The swallowed
                        // exception then leaves the dropdown with no selection.
                        ddlCategory.Items.FindByValue(category).Selected = true;
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// 绑定主数据
        /// </summary>
        /// <returns></returns>
        private bool LoadMainData() {
            try {
                // Uses SqlCondition as built in Page_Load and sorts by category, then by item
                // name.
                DataTable dtbAll = statObj.GetChargeItemStockInsufficientDataList(this.SqlCondition, "Category_Code ASC, Item_Name ASC");

                BindData(dtbAll);
                return true;
            }
            catch (Exception ex) {
                // On failure the message is put in result and false is returned, so Act stops
                // before rendering.
                this.result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 主列表数据源数据操作
        /// </summary>
        /// <param name="actName"></param>
        /// <param name="customArg"></param>
        protected override void Act(string actName, string customArg, string pageIndex) {
            switch (actName) {
                case "PageTo":
                case "CompletePageTo":
                    // Both paging actions rebind the full result; the query itself applies no
                    // paging.
                    if (!LoadMainData()) {
                        return;
                    }

                    //呈现
                    PRINENOR.Utils.Control objCtrl = new PRINENOR.Utils.Control();
                    // The repeater's rendered HTML is returned as the response text instead of a
                    // full page postback.
                    this.result = objCtrl.RenderControl(rpMain);
                    break;
                default:
                    // customArg is split on '$': the part before the first '$' is the id list and
                    // the part after it is taken as hid.
                    string hid = customArg.Split('$')[1];
                    string ids = customArg.Split('$')[0];
                    if (ids.Length == 0) {
                        // Response.End ends the request right after the error text, so nothing
                        // further is written.
                        Response.Write("ERROR|参数[ids]的长度为0!");
                        Response.End();
                    }
                    break;
            }
        }
        #endregion

        #region 导出Excel
        protected void lbnExportToExcel_Click(object sender, EventArgs e) {
            // Same query and sort as LoadMainData, so the export matches the on-screen list.
            DataTable dtbSrc = statObj.GetChargeItemStockInsufficientDataList(this.SqlCondition, "Category_Code ASC, Item_Name ASC");
            DataTable dtbExportSrc = new DataTable();
            dtbExportSrc.TableName = "库存预警商品";

            #region 构建结构
            // The list fixes which source columns are exported and their order. Caption carries
            // the Chinese header text.
            foreach (DataColumn col in new List<DataColumn>() {
                new DataColumn () {
                    ColumnName="Category_Name",Caption="所属分类"
                }
                ,new DataColumn () {
                    ColumnName="Item_Code",Caption="项目编码"
                }
                ,new DataColumn () {
                    ColumnName="Item_Name",Caption="项目名称"
                }
                ,new DataColumn () {
                    ColumnName="Stock_Count",Caption="当前库存"
                }
                ,new DataColumn () {
                    ColumnName="Min_Level_Number",Caption="低位警戒线"
                }
            }) {
                DataColumn dc = new DataColumn();
                dc.ColumnName = col.ColumnName;
                // The template columns never set DataType, so each copied column keeps the
                // DataColumn default of string.
                dc.DataType = col.DataType;
                dc.Caption = col.Caption;
                dtbExportSrc.Columns.Add(dc);
            }
            #endregion

            //数据抛光
            foreach (DataRow rowSrc in dtbSrc.Rows) {
                DataRow rowExport = dtbExportSrc.NewRow();
                
                foreach (DataColumn col in dtbExportSrc.Columns) {
                    // Values are copied by column name, so each exported name must exist in the
                    // query result or the indexer throws.
                    rowExport[col.ColumnName] = rowSrc[col.ColumnName];
                }
                dtbExportSrc.Rows.Add(rowExport);
            }

            List<DataTable> listTables = new List<DataTable>();
            listTables.Add(dtbExportSrc);
            ExcelHelper.ExportToExcel_AspNet(dtbExportSrc.TableName, listTables, "");
        }
        #endregion

        #region btnClear_Click		搜索
        /// <summary>
        /// btnSearch(搜索)鼠标单击触发的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void btnSearch_Click(object sender, EventArgs e) {
            string category = ddlCategory.SelectedValue;
            
            string SSC = "category=" + category;
            // Redirecting with endResponse true stops this postback. The new GET rebuilds the
            // filter from the category parameter.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + SSC, true);
        }

        protected void ddlCategory_SelectedIndexChanged(object sender, EventArgs e) {
            // A dropdown change performs the same redirect as the search button.
            btnSearch_Click(sender, e);
        }
        #endregion

        #region 其他
        public void LoadChargeItemCategories() {
            PRINENOR.BizComponents.SystemBasic.DataInterface.ChargeItemCategory.GetDropdownList(ddlCategory, "项目分类", "", true, true);
        }

        /// <summary>
        /// main列表控件的Repeater控件
        /// </summary>
        protected override Repeater RpMainData {
            // Hands the base list page the repeater it binds and renders.
            get { return rpMain; }
        }
        #endregion
    }
}
#endregion
