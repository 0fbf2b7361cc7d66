/*
 * Code-behind for the member gift-shop list. On first load it fills the item type, category and
 * release-status filter lists, turns query-string values into a SQL WHERE fragment in
 * SqlCondition, and counts matching rows into RdCnt. Act, called by the base page for actions,
 * renders a page of the repeater or deletes, releases or unreleases selected gifts, leaving its
 * reply in result. The search button and filter lists only redirect back with a new query string,
 * so every search is rebuilt by Page_Load. The Excel export reuses SqlCondition for the full
 * result set.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Data;

using PRINENOR.Utils;
using PRINENOR.FX.Core;
using PRINENOR.FX.Core.Config;
using PRINENOR.Modules.ObneVel.Core;
using PRINENOR.Modules.ObneVel.Core.Business;
using PRINENOR.Modules.ObneVel.Core.Business.GiftShop;
using PRINENOR.Modules.ObneVel.Core.Business.Gift;

namespace PRINENOR.Modules.ObneVel.mycenter.giftshop
{
    public class gift_list : MyCenter.WebBase.BasePage_EditList_Pager_NoFresh
    {
        protected HtmlForm Form1;
        protected ScriptManager ScriptManager1;
        protected HtmlGenericControl searchBar;
        protected UpdatePanel UpdatePanel1;
        protected DropDownList ddlItemType;
        protected DropDownList ddlCategory;
        protected DropDownList ddlGiftStatus;
        protected DropDownList ddlSearchField;
        protected TextBox txtKeyWords;
        protected Button btnSearch;
        protected Repeater myRepeater;
        protected HiddenField hfCurrPage;
        protected HiddenField hfShopCode;

        /// <summary>
        /// One business object serves counting, paging, deleting, release updates and export for
        /// this page.
        /// </summary>
        private PRINENOR.Modules.ObneVel.Core.Business.GiftShop.Gift gift = new PRINENOR.Modules.ObneVel.Core.Business.GiftShop.Gift();

        #region 事件处理

        private void Page_Load(object sender, System.EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                this.LoadGiftCategories();
                this.LoadGiftTypeItems();
                this.LoadGiftReleaseStatusItems();
                //初始化当前页码
                this.SaveCurrentPageIndex(this.hfCurrPage);

                // IfSearch records whether any filter beyond the base condition was applied; each
                // branch below sets it to true.
                this.IfSearch = false;
                //添加基本控制条件
                this.SqlCondition = "Is_Released='"+ PRINENOR.Modules.ObneVel.Core.Enums.GiftShop.Gift.ReleaseStatus.Released.ToString("d") + "' AND Stock_Count>0";
                string strKeyWords = SecurityHelper.FiltrateSqlInjectionCharacters(this.Request.QueryString["keywords"]);
                string strSearchField = SecurityHelper.FiltrateSqlInjectionCharacters(this.Request.QueryString["searchfield"]);
                // The keyword filter needs both keywords and searchfield; either one alone is
                // ignored.
                if (!string.IsNullOrEmpty(strKeyWords) && !string.IsNullOrEmpty(strSearchField))
                {
                    this.SqlCondition += " AND";
                    this.txtKeyWords.Text = strKeyWords;
                    string strSearchFiledName = "";
                    if (!string.IsNullOrEmpty(strSearchField))
                    {
                        // searchfield 1 filters on Item_Name and 2 filters on Item_Code; any other
                        // value throws and fails the page.
                        if (strSearchField == "1")
                            strSearchFiledName = "Item_Name";
                        else if (strSearchField == "2")
                            strSearchFiledName = "Item_Code";
                        else
                            throw new Exception("未知的searchField:" + strSearchFiledName);
                    }
                    this.SqlCondition += " " + strSearchFiledName;
                    string strSearchType = SecurityHelper.FiltrateSqlInjectionCharacters(this.Request.QueryString["searchtype"]);
                    // searchtype 2 gives an exact match, and 1 or an absent value gives a LIKE
                    // match. Example: keywords=tea with searchfield=1 gives "... AND Stock_Count>0
                    // AND Item_Name LIKE '%tea%'".
                    if (!string.IsNullOrEmpty(strSearchType))
                    {
                        if (strSearchType == "1")
                            this.SqlCondition += " LIKE '%" + strKeyWords + "%'";
                        else if (strSearchType == "2")
                            this.SqlCondition += " ='" + strKeyWords + "'";
                    }
                    else
                    {
                        this.SqlCondition += " LIKE '%" + strKeyWords + "%'";
                    }

                    try
                    {
                        // FindByValue returns null when the value is not in the list, so the empty
                        // catch just leaves the list unselected; the same holds for the filter
                        // lists below.
                        ddlSearchField.ClearSelection();
                        ddlSearchField.Items.FindByValue(strSearchField).Selected = true;
                    }
                    catch { }

                    this.IfSearch = true;
                }

                //状态
                int status = this.context.GetIntFromQueryString("status");
                // -1 is treated as "not given"; any other number is appended unquoted as Status
                // and preselected in ddlGiftStatus.
                if (status != -1)
                {
                    this.SqlCondition += string.Format(" AND Status={0}", status);
                    this.IfSearch = true;

                    try
                    {
                        this.ddlGiftStatus.ClearSelection();
                        this.ddlGiftStatus.Items.FindByValue(status.ToString()).Selected = true;
                    }
                    catch { }
                }

                //项目类型
                int itemType = this.context.GetIntFromQueryString("itemtype");
                // Item type follows the same -1 rule and is appended as a number.
                if (itemType != -1)
                {
                    this.SqlCondition += string.Format(" AND Item_Type={0}", itemType);
                    this.IfSearch = true;

                    try
                    {
                        this.ddlItemType.ClearSelection();
                        this.ddlItemType.Items.FindByValue(itemType.ToString()).Selected = true;
                    }
                    catch { }
                }

                //礼品分类
                string categoryCode = SecurityHelper.FiltrateSqlInjectionCharacters(this.context.GetStringFromQueryString("category"));
                // The category code is text, so it is quoted; an empty value adds no filter.
                if (!string.IsNullOrEmpty(categoryCode))
                {
                    this.SqlCondition += string.Format(" AND Category_Code='{0}'", categoryCode);
                    this.IfSearch = true;

                    try
                    {
                        this.ddlCategory.ClearSelection();
                        this.ddlCategory.Items.FindByValue(categoryCode.ToString()).Selected = true;
                    }
                    catch { }
                }
                // 记录总数
                this.RdCnt = this.gift.GetDataListCnt(this.SqlCondition);
            }
        }

        /// <summary>
        /// actName picks the action. For Del, Release and UnRelease, customArg carries the selected
        /// ids before a '$'.
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                // CompletePageTo recounts rows first, so the pager reflects records added or
                // removed since the last count; PageTo keeps the old count.
                if (actName == "CompletePageTo")
                {//记录总数
                    this.RdCnt = this.gift.GetDataListCnt(this.SqlCondition);
                }
                // On failure, LoadMainData has already put the error text in result, so returning
                // keeps that text.
                if (!this.LoadMainData(int.Parse(pageIndex)))
                    return;

                // The reply is the repeater's rendered HTML after the new page is bound.
                this.result = new PRINENOR.Utils.Control().RenderControl(this.myRepeater);
                return;
            }
            // customArg must contain '$', or indexing [1] throws. The part before it is the
            // comma-separated id list; for example, "12,15$x" gives ids 12 and 15.
            string id = customArg.Split('$')[1];
            string strIds = customArg.Split('$')[0];
            // An empty id list ends the response with an ERROR| text instead of setting result.
            if (strIds.Length == 0)
            {
                this.Response.Write("ERROR|参数[ids]的长度为0!");
                this.Response.End();
            }
            string[] ids = strIds.Split(',');
            if (actName == "Del")
            {
                // Delete takes exactly one id; selecting more returns a message without deleting
                // anything.
                if (ids.Length > 1)
                {
                    this.result = "每次只能选中一项进行删除！";
                    return;
                }
                try
                {
                    string errorInfo = null;
                    // int.Parse throws on a non-numeric id, and the catch reports that exception
                    // as a delete failure.
                    if (!this.gift.Delete(int.Parse(strIds), out errorInfo))
                        this.result = "删除失败：" + errorInfo;
                    else
                        this.result = "删除成功！";
                }
                catch (Exception ex)
                {
                    this.result = "删除失败：" + ex.Message;
                }
            }
            else if (actName == "Release")
            {
                int successCount = 0;
                int failCount = 0;
                // Each id is updated on its own, and an exception counts as a failure rather than
                // stopping the loop, so earlier successes stay. Example: 3 selected, 2 updated and
                // 1 failed gives a message with 3, 2 and 1.
                foreach (string giftId in ids)
                {
                    try
                    {
                        if (!this.gift.UpdateReleaseStatus(giftId, PRINENOR.Modules.ObneVel.Core.Enums.GiftShop.Gift.ReleaseStatus.Released.ToString("d")))
                            failCount++;
                        else
                            successCount++;
                    }
                    catch (Exception)
                    {
                        failCount++;
                    }
                }
                this.result = "操作完毕！共选中 " + ids.Length.ToString() + " 条记录，更新成功 " + successCount.ToString() + " 条，失败 " + failCount.ToString() + " 条！";
            }
            else if (actName == "UnRelease")
            {
                // Same per-id loop as Release, but it sets the UnReleased status value.
                int successCount = 0;
                int failCount = 0;
                foreach (string giftId in ids)
                {
                    try
                    {
                        if (!this.gift.UpdateReleaseStatus(giftId, PRINENOR.Modules.ObneVel.Core.Enums.GiftShop.Gift.ReleaseStatus.UnReleased.ToString("d")))
                            failCount++;
                        else
                            successCount++;
                    }
                    catch (Exception)
                    {
                        failCount++;
                    }
                }
                this.result = "操作完毕！共选中 " + ids.Length.ToString() + " 条记录，更新成功 " + successCount.ToString() + " 条，失败 " + failCount.ToString() + " 条！";
            }
        }
        #endregion

        #region 辅助方法
        /// <summary>
        /// 绑定记录列表到myRepeater并输出结果
        /// </summary>
        private bool LoadMainData(int currPage)
        {
            try
            {
                // Sorts by RID ascending. On SQL2000, RID is cast to int first, so the order is
                // numeric.
                string strSortField = PRINENOR.FX.Core.Config.DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) ASC" : "RID ASC";
                //SQL语句查询条件
                DataTable dt = this.gift.GetDataList(currPage, this.PageSize, this.SqlCondition, strSortField);

                // Binds the page and pager through the base class; any exception becomes result
                // text and a false return.
                this.BindDataAndPager(currPage, dt);
                return true;
            }
            catch (Exception ex)
            {
                this.result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion

        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            // Uses the same sort as LoadMainData but no page index, so every row matching
            // SqlCondition is exported.
            string strSortField = PRINENOR.FX.Core.Config.DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) ASC" : "RID ASC";
            //SQL语句查询条件
            DataTable dt = this.gift.GetDataList(this.SqlCondition, strSortField);
            #region 处理待导出DataTable
            DataTable exportedDataTable = new DataTable();
            exportedDataTable.TableName = "会员自助兑换平台礼品字典";
            // These templates set only the name and caption. DataType stays at the DataColumn
            // default of string, so the export table holds text columns.
            List<DataColumn> columns = new List<DataColumn>()
            {
                new DataColumn(){ ColumnName="Item_Code", 
                    Caption="代码"},
                new DataColumn(){ ColumnName="Item_Name", 
                    Caption="名称"},
                new DataColumn(){ ColumnName="Unit", 
                    Caption="单位"},
                new DataColumn(){ ColumnName="Cost_Points_OnShop", 
                    Caption="兑换分值"},
                new DataColumn(){ ColumnName="Stock_Count", 
                    Caption="库存数量"},
                new DataColumn(){ ColumnName="Total_Order_Times", 
                    Caption="累计兑换人次"},
                new DataColumn(){ ColumnName="Total_Order_Count", 
                    Caption="累计兑换数量"},
                new DataColumn(){ ColumnName="Add_Date", 
                    Caption="添加日期"},
                new DataColumn(){ ColumnName="Is_Released", 
                    Caption="是否上架"}
            };
            foreach (DataColumn c in columns)
            {
                DataColumn newColumn = new DataColumn();
                newColumn.ColumnName = c.ColumnName;
                newColumn.DataType = c.DataType;
                newColumn.Caption = c.Caption;
                exportedDataTable.Columns.Add(newColumn);
            }
            // Every listed column must exist in the source table, or the indexer throws and the
            // export fails.
            foreach (DataRow sourceDataRow in dt.Rows)
            {
                DataRow newDataRow = exportedDataTable.NewRow();
                foreach (DataColumn c in exportedDataTable.Columns)
                {
                    newDataRow[c.ColumnName] = sourceDataRow[c.ColumnName];
                    if (c.ColumnName == "Item_Type")
                    {
                        newDataRow[c.ColumnName] = Core.Enums.ChargeItemTypeConverter.Convert_Value_ToText(sourceDataRow[c.ColumnName].ToString());
                    }
                    else if (c.ColumnName == "Is_Released")
                    {
                        // Is_Released is replaced by its display text from the release-status
                        // converter.
                        newDataRow[c.ColumnName] = Core.Enums.GiftShop.GiftConverter.ReleaseStatusConverter.Convert_Value_ToText(sourceDataRow[c.ColumnName].ToString());
                    }
                }
                exportedDataTable.Rows.Add(newDataRow);
            }
            List<DataTable> exportedTables = new List<DataTable>();
            exportedTables.Add(exportedDataTable);
            #endregion
            PRINENOR.Utils.ExcelHelper.ExportToExcel_AspNet(exportedDataTable.TableName, exportedTables, "");
        }

        #region 查询
        /// <summary>
        /// 查询操作
        /// </summary>
        public void btnSearch_Click(Object sender, EventArgs e)
        {
            string itemType = this.ddlItemType.SelectedValue;
            string category = this.ddlCategory.SelectedValue;
            // Text equal to the keyword tooltip is treated as empty, so the placeholder is never
            // searched for.
            string keywords = this.txtKeyWords.Text.Trim() == this.keywords_ToolTip ? "" : this.txtKeyWords.Text.Trim();
            string searchField = this.ddlSearchField.SelectedValue;
            // The search type is always 1, the LIKE match.
            string searchType = "1";
            string status = this.ddlGiftStatus.SelectedValue;
            // Only the keywords are URL-encoded; the other values come from the drop-down lists.
            string queryString = "itemtype=" + itemType + "&category=" + category + "&keywords=" + Server.UrlEncode(keywords) + "&searchfield=" + searchField + "&seachtype=" + searchType + "&status=" + status;
            // Redirecting makes the query string the single source of the filters, so a search
            // result can be bookmarked and is rebuilt by Page_Load. Passing true ends the current
            // response.
            this.Response.Redirect(this.Request.CurrentExecutionFilePath + "?" + queryString, true);
        }
        #endregion
        #region 礼品类型、分类、上架状态联动跳转
        #region 礼品类型筛选联动跳转
        /// <summary>
        /// 礼品类型筛选联动跳转
        /// </summary>
        protected void ddlItemType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing a filter list runs the same redirect as the search button.
            this.btnSearch_Click(sender, e);
        }
        #endregion
        #region 礼品分类筛选联动跳转
        /// <summary>
        /// 礼品分类筛选联动跳转
        /// </summary>
        protected void ddlCategory_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.btnSearch_Click(sender, e);
        }
        #endregion
        #region 礼品上架状态筛选联动跳转
        /// <summary>
        /// 礼品上架状态筛选联动跳转
        /// </summary>
        protected void ddlGiftStatus_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.btnSearch_Click(sender, e);
        }
        #endregion
        #endregion
        #region 加载列表条件下拉框

        /// <summary>
        /// 加载列表条件下拉框，空值表示不限
        /// </summary>
        public void LoadGiftReleaseStatusItems()
        {
            // The empty-valued first item means no restriction. The other items use the enum's
            // numeric value as the list value and its converter text as the label, matching the
            // numbers Page_Load reads.
            this.ddlGiftStatus.Items.Add(new ListItem("是否上架",""));
            Array arrType = System.Enum.GetValues(typeof(PRINENOR.Modules.ObneVel.Core.Enums.GiftShop.Gift.ReleaseStatus));
            foreach (int i in arrType)
            {
                ListItem li = new ListItem(PRINENOR.Modules.ObneVel.Core.Enums.GiftShop.GiftConverter.ReleaseStatusConverter.Convert_Value_ToText(i.ToString()), i.ToString());
                this.ddlGiftStatus.Items.Add(li);
            }
        }
        /// <summary>
        /// 加载列表中的项目类型下拉框
        /// </summary>
        public void LoadGiftTypeItems()
        {
            // Same pattern for item types: an empty first item, then each GiftType value with its
            // display text.
            this.ddlItemType.Items.Add(new ListItem("项目类型",""));
            Array arrType = System.Enum.GetValues(typeof(PRINENOR.Modules.ObneVel.Core.Enums.GiftType));
            foreach (int i in arrType)
            {
                ListItem li = new ListItem(PRINENOR.Modules.ObneVel.Core.Enums.GiftTypeConverter.Convert_Value_ToText(i.ToString()), i.ToString());
                this.ddlItemType.Items.Add(li);
            }
        }
        /// <summary>
        /// 加载礼品分类列表下拉框
        /// </summary>
        public void LoadGiftCategories()
        {
            this.ddlCategory.Items.Add(new ListItem("礼品分类",""));
            GiftCategoryDict category = new GiftCategoryDict();
            // Loads every category ordered by code, using the code as the value and the name as
            // the label.
            DataTable dt = category.GetDataList("", "Category_Code ASC");
            foreach (DataRow dr in dt.Rows)
            {
                string Category_Code = dr["Category_Code"].ToString();
                string Category_Name = dr["Category_Name"].ToString();
                this.ddlCategory.Items.Add(new ListItem(Category_Name, Category_Code));
            }
        }
        #endregion
        #region 辅助方法
        /// <summary>
        /// 显示礼品图像
        /// </summary>
        /// <param name="itemImage"></param>
        /// <param name="imageWidth"></param>
        /// <param name="imageHeight"></param>
        /// <returns></returns>
        protected string ShowItemImage(string itemImage, string imageWidth, string imageHeight)
        {
            // An empty image name falls back to a fixed placeholder picture; width and height are
            // written as given.
            if (!string.IsNullOrEmpty(itemImage))
                return "<img src=\"/resources/pics/gift/m/" + itemImage + "\" width=\"" + imageWidth + "\" height=\"" + imageHeight + "\" />";
            else
                return "<img src=\"/app_themes/images/itemimage/noImage.jpg\" width=\"" + imageWidth + "\" height=\"" + imageHeight + "\" />";
        }
        #endregion
        #region 抽象属性
        /// <summary>
        /// 主数据Repeater
        /// </summary>
        protected override Repeater RpMainData
        {
            // Supplies the repeater that the base class binds page data into.
            get { return this.myRepeater; }
        }
        #endregion
    }
}
