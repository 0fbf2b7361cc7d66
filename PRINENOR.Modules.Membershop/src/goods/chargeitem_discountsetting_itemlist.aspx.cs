/*
 * Lists the current shop's charge items in a paged repeater, with filters by keyword, item type
 * and category, and actions to delete, enable or disable items. On the first request Page_Load
 * turns the query-string parameters into a SQL WHERE fragment, stores it in base.SqlCondition and
 * puts the matching row count in RdCnt. Act handles paging and the row actions and reuses that
 * same condition. Filters are never applied in place: btnSearch_Click and the dropdown handlers
 * redirect back with the choices in the query string, so the condition is always rebuilt from the
 * URL. Messages and rendered HTML go back through the inherited result field.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using System.Collections.Generic;
using PRINENOR.FX.Core;
using PRINENOR.FX.Core.Config;
using PRINENOR.BizComponents.CommonEntities.Models;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.BizComponents.SystemBasic.Entities;
using PRINENOR.Modules.Payonline.Core.Enums;
using PRINENOR.BizComponents.Member.Entities.Models;
using System.Web.UI.WebControls;
using PRINENOR.FX.WebBase;

namespace PRINENOR.Modules.Membershop.goods
{
    public partial class chargeitem_discountsetting_itemlist : PRINENOR.Modules.Membershop.WebBase.BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// One business object shared by Page_Load, LoadMainData and Act for counting, paging,
        /// deleting and status updates. It holds no filter of its own, so every call passes in
        /// base.SqlCondition or an ID.
        /// </summary>
        private PRINENOR.Modules.Membershop.Core.Business.Basic.ChargeItem chargeItem = new PRINENOR.Modules.Membershop.Core.Business.Basic.ChargeItem();

        private void Page_Load(object sender, EventArgs e)
        {
            // The filter is built only on the initial GET. A new search never posts back into this
            // block, because btnSearch_Click redirects with a new query string, so each filter
            // change arrives as a fresh request.
            if (!Page.IsPostBack)
            {
                LoadChargeItemTypeItems();
                LoadChargeItemCategories();

                //记录开始时的“当前页数”
                SaveCurrentPageIndex(hfCurrPage);

                // Starts false and is set true by each filter below that adds a clause, so it ends
                // true only when the list is narrowed.
                IfSearch = false;
                
                // Every listing keeps this condition: enabled status, three fixed item codes
                // excluded, and items of the current shop or of shop code 000. Later filters are
                // appended with AND, so they can only narrow this set.
                base.SqlCondition = "Status='" + ((int)DictDataStatus.Enabled).ToString("d") + "' AND Item_Code<>'00000' AND Item_Code<>'00001' AND Item_Code<>'00002' AND (Shop_Code='" + ShopCode + "' OR Shop_Code='000')";
                string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                if (!string.IsNullOrEmpty(keywords))
                {
                    // The clause is assembled in pieces: this AND, then the column chosen by
                    // searchfield, then the comparison. For keyword abc and searchfield 1 the
                    // appended text is " AND Item_Name LIKE '%abc%'".
                    base.SqlCondition += " AND";
                    this.txtKeyWords.Text = keywords;
                    string searchByField_sqlword = "";
                    string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                    // A searchfield of 1 selects Item_Name and 2 selects Item_Code. Any other
                    // non-empty value throws, and the page request fails.
                    if (!string.IsNullOrEmpty(searchField))
                    {
                        //项目名称
                        if (searchField == "1")
                        {
                            searchByField_sqlword = "Item_Name";
                        }
                        //项目编码 
                        else if (searchField == "2")
                        {
                            searchByField_sqlword = "Item_Code";
                        }
                        else
                        {
                            throw new Exception("未知的searchField:" + searchByField_sqlword);
                        }
                    }
                    base.SqlCondition = base.SqlCondition + " " + searchByField_sqlword;

                    // Single quotes are doubled so the keyword stays inside the SQL string
                    // literal. For example, O'Neil becomes O''Neil.
                    string keywordsLiteral = keywords.Replace("'", "''");
                    string searchMethod = "1";
                    if (!string.IsNullOrEmpty(searchMethod))
                    {
                        if (searchMethod == "1")
                        {
                            // This matches the keyword anywhere in the column, so abc matches both
                            // abc01 and xabc.
                            base.SqlCondition = base.SqlCondition + " LIKE '%" + keywordsLiteral + "%'";
                        }
                        else if (searchMethod == "2")
                        {
                            base.SqlCondition = base.SqlCondition + " ='" + keywordsLiteral + "'";
                        }
                    }
                    else
                    {
                        base.SqlCondition = base.SqlCondition + " LIKE '%" + keywordsLiteral + "%'";
                    }

                    //选中搜索下拉框
                    try
                    {
                        // FindByValue returns null when the value is not in the list. The
                        // resulting exception is swallowed by the empty catch and the dropdown is
                        // left with nothing selected. The SQL filter is already applied either
                        // way.
                        this.ddlSearchField.ClearSelection();
                        this.ddlSearchField.Items.FindByValue(searchField).Selected = true;
                    }
                    catch { }

                    IfSearch = true;
                }

                //计费项目类型
                int itemType = context.GetIntFromQueryString("itemtype");
                // A value of -1 means no item type was given. The value is an int, so it is
                // appended without quotes.
                if (itemType != -1)
                {
                    base.SqlCondition = base.SqlCondition + " AND Item_Type=" + itemType;
                    IfSearch = true;

                    //选中搜索下拉框
                    try
                    {
                        this.ddlItemType.ClearSelection();
                        this.ddlItemType.Items.FindByValue(itemType.ToString()).Selected = true;
                    }
                    catch { }
                }

                //分类
                string category = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("category"));
                if (!string.IsNullOrEmpty(category))
                {
                    var categoryEntity = PRINENOR.BizComponents.SystemBasic.DataInterface.ChargeItemCategory.GetEntity(category);
                    // This escaped copy is used only in SQL. The raw code is still used for
                    // GetEntity and for reselecting the dropdown.
                    string categoryLiteral = category.Replace("'", "''");
                    //单一分类
                    if (categoryEntity.IsLastNode == ((int)YesNo.Yes).ToString("d"))
                    {
                        base.SqlCondition = base.SqlCondition + " AND Category_Code='" + categoryLiteral + "'";
                        IfSearch = true;
                    }
                    //有下级分类
                    else
                    {
                        List<string> categroyTempList = new List<string>();
                        //查询所有下级分类
                        DataTable dtCategory = PRINENOR.BizComponents.SystemBasic.DataInterface.ChargeItemCategory.GetDataList("Category_Path LIKE '%|" + categoryLiteral + "|%'", "Order_Index ASC");
                        foreach (DataRow dr in dtCategory.Rows)
                        {
                            string tempCategoryCode = dr["Category_Code"].ToString();
                            // Each code is quoted and escaped so the list joins into an IN clause
                            // such as IN('A01','A0101').
                            categroyTempList.Add("'" + tempCategoryCode.Replace("'", "''") + "'");
                        }

                        // When no category path matches, no category clause is added and IfSearch
                        // is left unchanged.
                        if (categroyTempList.Count > 0)
                        {
                            base.SqlCondition = base.SqlCondition + " AND Category_Code IN(" + string.Join(",", categroyTempList.ToArray()) + ")";
                            IfSearch = true;
                        }
                    }

                    //选中搜索下拉框
                    try
                    {
                        this.ddlCategory.ClearSelection();
                        this.ddlCategory.Items.FindByValue(category).Selected = true;
                    }
                    catch { }
                }

                //查询总记录数
                RdCnt = chargeItem.GetDataListCnt(base.SqlCondition);
            }
        }


        #region 数据列表

        /// <summary>
        /// Reads one page of rows with the stored SqlCondition and binds them with the simple pager
        /// style. On an exception it puts the message in result and returns false, so Act stops
        /// before rendering the repeater.
        /// </summary>
        private bool LoadMainData(int currPage)
        {
            try
            {
                // Rows are ordered by RID ascending. Under the SQL2000 setting, RID is cast to int
                // so that the ordering is numeric.
                string priceOrderString = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) ASC" : "RID ASC";
                DataTable dt = chargeItem.GetDataList(currPage, PageSize, base.SqlCondition, priceOrderString);

                BindDataAndPager(currPage, dt, PRINENOR.Controls.Pager.Stlye.SIMPLE);
                return true;
            }
            catch (Exception exp)
            {
                result = "绑定数据时发生异常：" + exp.Message;
                return false;
            }
        }
        #endregion


        #region 数据操作

        /// <summary>
        /// PageTo reloads the requested page and returns the rendered repeater HTML in result. The
        /// other actions expect customArg in the form "ids$id"; for example, "12,15$7" gives ids
        /// "12,15" and id "7".
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo")
            {
                if (!LoadMainData(int.Parse(pageIndex)))
                {
                    return;
                }
                result = new PRINENOR.Utils.Control().RenderControl(RpMainData);
                return;
            }

            string id = customArg.Split('$')[1];
            string ids = customArg.Split('$')[0];
            // Response.End stops the request here, so the actions below never run with an empty ID
            // list.
            if (ids.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }
            string[] idsArray = ids.Split(',');
            string idWrap = string.Empty;

            //删除列表
            if (actName == "Del")
            {
                // Delete accepts exactly one ID. A multi-selection is rejected before anything is
                // deleted.
                if (idsArray.Length > 1)
                {
                    result = "每次只能选中一项进行删除！";
                    return;
                }

                try
                {
                    string errorInfo = null;
                    // A non-numeric ID makes int.Parse throw, and the catch reports it as a delete
                    // failure.
                    bool delResult = chargeItem.Delete(int.Parse(ids), out errorInfo);
                    if (!delResult)
                    {
                        result = "删除失败：" + errorInfo;
                        return;
                    }
                    else
                    {
                        result = "删除成功！";
                        // After a successful delete the total is recounted, so the pager shows one
                        // row fewer.
                        base.RdCnt = chargeItem.GetDataListCnt(base.SqlCondition);
                    }
                }
                catch (Exception exp)
                {
                    result = "删除失败：" + exp.Message;
                    return;
                }
            }
            else if (actName == "Enable")
            {
                int successCount = 0;
                int failedCount = 0;
                // Each ID is updated on its own. A false return or an exception counts as a
                // failure and the loop continues. Three IDs with one failure report 3 selected, 2
                // succeeded and 1 failed.
                foreach (string currId in idsArray)
                {
                    try
                    {
                        bool result_UpdateStatus = chargeItem.UpdateStatus(currId, ((int)DictDataStatus.Enabled).ToString("d"));
                        if (!result_UpdateStatus)
                        {
                            failedCount = failedCount + 1;
                            continue;
                        }

                        successCount = successCount + 1;
                    }
                    catch (Exception updExp)
                    {
                        failedCount = failedCount + 1;
                    }
                }

                result = "操作完毕！共选中 " + idsArray.Length.ToString() + " 条记录，更新成功 " + successCount + " 条，失败 " + failedCount + " 条！";
                return;
            }
            else if (actName == "Disable")
            {
                int successCount = 0;
                int failedCount = 0;
                // Uses the same per-ID counting as Enable but sets the Disabled status.
                foreach (string currId in idsArray)
                {
                    try
                    {
                        bool result_UpdateStatus = chargeItem.UpdateStatus(currId, ((int)DictDataStatus.Disabled).ToString("d"));
                        if (!result_UpdateStatus)
                        {
                            failedCount = failedCount + 1;
                            continue;
                        }

                        successCount = successCount + 1;
                    }
                    catch (Exception updExp)
                    {
                        failedCount = failedCount + 1;
                    }
                }

                result = "操作完毕！共选中 " + idsArray.Length.ToString() + " 条记录，更新成功 " + successCount + " 条，失败 " + failedCount + " 条！";
            }
        }

        #endregion

        /// <summary>
        /// 搜索项目
        /// </summary>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            string itemType_value = this.ddlItemType.SelectedValue;
            string category_value = this.ddlCategory.SelectedValue;
            // Text equal to keywords_ToolTip is treated as an empty keyword, so the box's hint
            // text is never searched for.
            string keywords_value = this.txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : this.txtKeyWords.Text.Trim();
            string fieldType_value = this.ddlSearchField.SelectedValue;

            // For type 1, category A01, keyword "a b" and field 1 this gives
            // itemtype=1&category=A01&keywords=a+b&searchfield=1. Only the keyword is URL-encoded.
            string urlQuery = "itemtype=" + itemType_value + "&category=" + category_value + "&keywords=" + Server.UrlEncode(keywords_value) + "&searchfield=" + fieldType_value;
            // A pagesize already in the URL is carried over, so the redirect keeps the current
            // page size.
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                urlQuery = urlQuery + "&pagesize=" + Request.QueryString["pagesize"];
            }
            // Passing true ends this request. Page_Load then rebuilds the filter from the new
            // query string.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + urlQuery, true);
        }

        /// <summary>
        /// Changing this dropdown runs the same redirect, so the list refreshes at once.
        /// </summary>
        protected void ddlItemType_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnSearch_Click(sender, e);
        }

        protected void ddlCategory_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnSearch_Click(sender, e);
        }


        protected void ddlChargeItemStatus_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnSearch_Click(sender, e);
        }

        /// <summary>
        /// Runs only on the first request. The leading item has an empty value, which
        /// btnSearch_Click sends as itemtype when no type is picked. Each enum member follows with
        /// its converted display text and its integer as the value, which is what the itemtype
        /// filter compares with Item_Type.
        /// </summary>
        public void LoadChargeItemTypeItems()
        {
            //空项
            this.ddlItemType.Items.Add(new ListItem("项目类型", ""));

            var values = Enum.GetValues(typeof(PRINENOR.BizComponents.SystemBasic.Entities.Enums.ChargeItem.ItemType));
            foreach (var value in values)
            {
                ListItem listItem = new ListItem(PRINENOR.BizComponents.SystemBasic.Entities.Enums.ChargeItem.ItemTypeConverter.Convert_Value_ToText(((int)value).ToString()), ((int)value).ToString());
                this.ddlItemType.Items.Add(listItem);
            }
        }

        public void LoadChargeItemCategories()
        {
            PRINENOR.BizComponents.SystemBasic.DataInterface.ChargeItemCategory.GetDropdownList(this.ddlCategory, "项目分类", "", true, true);
        }

        #region 数据绑定接口
        /// <summary>
        /// Gives the base page the repeater that rows are bound to. Act also renders it for PageTo
        /// replies.
        /// </summary>
        protected override Repeater RpMainData
        {
            get
            {
                return rpMain;
            }
        }
        #endregion
    }
}
