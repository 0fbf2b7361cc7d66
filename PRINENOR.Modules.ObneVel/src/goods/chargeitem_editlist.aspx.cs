/*
 * Lists charge items (goods and services) from either the current shop's dictionary or the global
 * one, and supports filtering, paging, enabling, disabling, deleting, converting to global and
 * exporting to Excel. On the first GET, Page_Load picks the shop scope from the range query value
 * and fills the three filter lists. It then builds base.SqlCondition from the query string and
 * stores the match count in base.RdCnt. Client actions arrive through Act, which reads the same
 * base.SqlCondition when paging through LoadMainData, or works on the selected ids. Searches never
 * filter on postback: btnSearch_Click and the dropdown handlers redirect back here with the
 * filters in the URL, so Page_Load rebuilds the condition from scratch.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.FX.Core;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Modules.ObneVel.Core.Business.Goods;
using PRINENOR.Modules.ObneVel.Core.Enums;
using Dalrora.UPMS.API;

using Config = PRINENOR.FX.Core.Config;
namespace PRINENOR.Modules.ObneVel.goods
{
    public class chargeitem_editlist : BasePage_EditList_Pager_NoFresh
    {
        #region 控件引用
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.WebControls.LinkButton lbnExportToExcel;
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.WebControls.DropDownList ddlItemType;
        protected global::System.Web.UI.WebControls.DropDownList ddlCategory;
        protected global::System.Web.UI.WebControls.DropDownList ddlChargeItemStatus;
        protected global::System.Web.UI.WebControls.DropDownList ddlSearchField;
        protected global::System.Web.UI.WebControls.TextBox txtKeyWords;
        protected global::System.Web.UI.WebControls.Button btnSearch;
        protected global::System.Web.UI.WebControls.Repeater myRepeater;
        protected global::System.Web.UI.WebControls.HiddenField hfCurrPage;
        protected global::System.Web.UI.WebControls.HiddenField hfShopCode;
        #endregion

        /// <summary>
        /// One ChargeItemDict instance serves every count, list, delete, status and convert call on
        /// this page.
        /// </summary>
        private ChargeItemDict chargeItem = new ChargeItemDict();
        private void Page_Load(object sender, System.EventArgs e)
        {
            #region 根据访问域不同，使用不同的店铺代码

            //range=1：店铺字典库
            //range=0：全局数据字典库
            string requestRange = this.Request.QueryString["range"];
            // The comparison ignores case, so only "1" selects the shop scope; a missing or any
            // other range value falls into the global branch, which also demands the global-data
            // privilege.
            if (!string.IsNullOrEmpty(requestRange) && requestRange.ToLower() == "1")
            {
                // This runs on every request, postbacks included, because it sits outside the
                // IsPostBack check; hfShopCode.Value is the shop code embedded in the SQL filter
                // below.
                hfShopCode.Value = base.ShopCode;
            }
            else
            {
                hfShopCode.Value = "000";

                if (!Privilege.HasGlobalDataPrivs(base.UserID))
                {
                    this.Response.Write("您没有管理全局商品/服务项目字典的权限！");
                    // Response.End stops the request here, so neither the rest of Page_Load nor
                    // any event handler runs for a user without the privilege.
                    this.Response.End();
                }
            }
            #endregion

            // The dropdowns, the filter and the row count are built only on a GET; every search
            // redirects to a fresh GET, so this block runs once per search.
            if (!this.Page.IsPostBack)
            {
                LoadChargeItemCategories();
                LoadChargeItemTypeItems();
                LoadChargeItemStatusItems();

                base.SaveCurrentPageIndex(hfCurrPage);

                #region 创建UrlQueryString条件

                //IfSearch = False
                base.IfSearch = false;
                // Every later clause starts with AND, so this shop restriction must stay first and
                // is present in every query.
                base.SqlCondition = "Item_Code<>'00000' AND Item_Code<>'00001' AND Shop_Code='" + hfShopCode.Value + "'";//通配项目(赠送、卡折扣)不显示

                string keyWords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                string searchFiled = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                string searchType;

                // Keyword search applies only when both keywords and searchfield are given; for
                // example keywords=ab and searchfield=1 with no searchtype appends " AND Item_Name
                // LIKE '%ab%'".
                if (!string.IsNullOrEmpty(keyWords) && !string.IsNullOrEmpty(searchFiled))
                {
                    #region 
                    base.SqlCondition = base.SqlCondition + " AND";

                    this.txtKeyWords.Text = keyWords;

                    string colName = "";
                    if (!string.IsNullOrEmpty(searchFiled))
                    {
                        // searchfield 1 maps to Item_Name and 2 to Item_Code; any other value
                        // throws, and the page load fails with that exception.
                        if (searchFiled == "1")
                        {
                            colName = "Item_Name";
                        }
                        else if (searchFiled == "2")
                        {
                            colName = "Item_Code";
                        }
                        else
                            throw new Exception("未知的searchField:" + searchFiled);
                    }
                    base.SqlCondition = base.SqlCondition + " " + colName;


                    searchType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                    // A searchtype of 1 gives a contains match and 2 gives an exact match; when
                    // searchtype is absent, the search defaults to contains.
                    if (!string.IsNullOrEmpty(searchType))
                    {
                        if (searchType == "1")
                        {
                            base.SqlCondition = base.SqlCondition + " LIKE '%" + keyWords + "%'";
                        }
                        else if (searchType == "2")
                        {
                            base.SqlCondition = base.SqlCondition + " ='" + keyWords + "'";
                        }
                    }
                    else
                    {
                        base.SqlCondition = base.SqlCondition + " LIKE '%" + keyWords + "%'";
                    }

                    // FindByValue returns null for a value that is not among the items; the empty
                    // catch then leaves the list unselected instead of failing the page.
                    try
                    {
                        this.ddlSearchField.ClearSelection();
                        this.ddlSearchField.Items.FindByValue(searchFiled).Selected = true;
                    }
                    catch { }

                    base.IfSearch = true;
                    #endregion
                }

                // A value of -1 from GetIntFromQueryString skips the status filter; the number is
                // appended unquoted because it is already an int.
                int itemstatus = this.context.GetIntFromQueryString("status");
                if (itemstatus != -1)
                {
                    base.SqlCondition = base.SqlCondition + " AND Status=" + itemstatus.ToString();
                    base.IfSearch = true;

                    try
                    {
                        this.ddlChargeItemStatus.ClearSelection();
                        this.ddlChargeItemStatus.Items.FindByValue(itemstatus.ToString()).Selected = true;
                    }
                    catch { }
                }

                int itemtype = this.context.GetIntFromQueryString("itemtype");
                if (itemtype != -1)
                {
                    base.SqlCondition = base.SqlCondition + " AND Item_Type=" + itemtype.ToString();
                    base.IfSearch = true;

                    try
                    {
                        this.ddlItemType.ClearSelection();
                        this.ddlItemType.Items.FindByValue(itemtype.ToString()).Selected = true;
                    }
                    catch { }
                }

                string category = SecurityHelper.FiltrateSqlInjectionCharacters(this.context.GetStringFromQueryString("category"));
                if (!string.IsNullOrEmpty(category))
                {
                    // Single quotes are doubled before the value is wrapped in quotes.
                    base.SqlCondition = base.SqlCondition + " AND Category_Code='" + category.Replace("'", "''") + "'";
                    base.IfSearch = true;

                    try
                    {
                        this.ddlCategory.ClearSelection();
                        this.ddlCategory.Items.FindByValue(category.ToString()).Selected = true;
                    }
                    catch { }
                }

                #endregion

                #region 查询数据

                // RdCnt is the total the pager shows; it is recomputed only here and on
                // CompletePageTo, and plain PageTo does not recompute it.
                base.RdCnt = chargeItem.GetDataListCnt(base.SqlCondition);

                #endregion
            }
        }
        /// <summary>
        /// Fetches one page of PageSize rows under base.SqlCondition and hands it to
        /// BindDataAndPager; on failure it stores the message in result and returns false, so Act
        /// returns without rendering.
        /// </summary>
        private bool LoadMainData(int currPage)
        {
            try
            {
                // On SQL Server 2000 configurations RID is cast to int, which forces numeric
                // ordering on that branch.
                string strOrderBy = Config.DBConfig.DBVersion == Config.DBVersion.SQL2000 ? "cast(RID as int) ASC" : "RID ASC";
                DataTable dt = chargeItem.GetDataList(currPage, PageSize, base.SqlCondition, strOrderBy);

                base.BindDataAndPager(currPage, dt);

                return true;
            }
            catch (Exception exp)
            {
                result = "绑定数据时发生异常：" + exp.Message;
                return false;
            }
        }
        #region 基窗体类抽象方法
        /// <summary>
        /// 处理客户端请求的操作：翻页、删除、启用、停用、转换为全局
        /// </summary>
        /// <param name="actName">操作码，如"PageTo"、"Del"、"Enable"、"Disable"、"ConvertToGlobal"</param>
        /// <param name="customArg">以"$"分隔的选中ids及操作参数</param>
        /// <param name="pageIndex">翻页时的页码</param>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            #region 指定页翻页功能

            // Both paging actions bind the requested page and return the repeater's rendered HTML
            // in result; CompletePageTo first recounts rows so the pager matches data that has
            // changed.
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                if (actName == "CompletePageTo") //CompletePageTo刷新总条数
                {
                    base.RdCnt = chargeItem.GetDataListCnt(base.SqlCondition);
                }

                if (LoadMainData(int.Parse(pageIndex)) == false)
                {
                    return;
                }
                result = new PRINENOR.Utils.Control().RenderControl(myRepeater);
                return;
            }

            #endregion

            // customArg has the form "ids$arg"; for example "12,15$x" gives ids "12,15" and
            // actionArg "x".
            string actionArg = customArg.Split('$')[1];
            string ids = customArg.Split('$')[0];//选中的ids

            // An empty ids part writes an ERROR| reply and ends the response before any action
            // runs.
            if (ids.Length == 0)
            {
                this.Response.Write("ERROR|参数[ids]的长度为0!");
                this.Response.End();
            }

            string[] selIds = ids.Split(',');

            if (actName == "Del")
            {
                // Delete works on exactly one id; int.Parse on a non-numeric id throws, and the
                // catch below reports that as a failed delete.
                if (selIds.Length > 1)
                {
                    result = "每次只能选中一项进行删除！";
                    return;
                }

                try
                {
                    string operater_ErrorDesc = null;
                    bool delSucceeded = chargeItem.Delete(int.Parse(ids), out operater_ErrorDesc);
                    if (delSucceeded == false)
                    {
                        result = "删除失败：" + operater_ErrorDesc;
                        return;
                    }
                    result = "删除成功！";
                    return;
                }
                catch (Exception exp)
                {
                    result = "删除失败：" + exp.Message;
                    return;
                }
            }
            else if (actName == "Enable")
            {
                //actionArg不用
                int success = 0;
                int failed = 0;
                // Each id is updated on its own, and a false return or an exception counts as a
                // failure, so one bad id never stops the rest; for example three ids where one
                // throws give 2 succeeded and 1 failed.
                foreach (string id in selIds)
                {
                    try
                    {
                        // The status is passed as the enum's numeric value in string form, the
                        // same form the status filter in Page_Load appends.
                        if (chargeItem.UpdateStatus(id,
                            ((int)ChargeItemStatus.Enabled).ToString("d")) == false)
                        {
                            failed++;
                            continue;
                        }
                        success++;
                    }
                    catch (Exception)
                    {
                        failed++;
                    }
                }

                result = "操作完毕！共选中 " + selIds.Length
                    + " 条记录，更新成功 " + success + " 条，失败 " + failed + " 条！";
            }
            else if (actName == "Disable")
            {
                //actionArg不用
                int success = 0;
                int failed = 0;
                // Same per-id counting as Enable, but sets the Disabled status.
                foreach (string id in selIds)
                {
                    try
                    {
                        if (chargeItem.UpdateStatus(id,
                            ((int)ChargeItemStatus.Disabled).ToString("d")) == false)
                        {
                            failed++;
                            continue;
                        }
                        success++;
                    }
                    catch (Exception)
                    {
                        failed++;
                    }
                }

                result = "操作完毕！共选中 " + selIds.Length
                    + " 条记录，更新成功 " + success + " 条，失败 " + failed + " 条！";
            }
            else if (actName == "ConvertToGlobal")
            {
                //允许有全局数据字典管理权限的门店，把本店最好的商品/服务转换为全局的。
                if (!Privilege.HasGlobalDataPrivs(base.UserID))
                {
                    result = "操作失败，您没有创建全局数据字典的权限！";
                    return;
                }

                int success = 0;
                int failed = 0;
                string operater_ErrorDesc = null;
                foreach (string id in selIds)
                {
                    try
                    {
                        // Each id is converted using the current user's ShopCode; failures are
                        // counted the same way as in the status loops.
                        if (chargeItem.ConvertToGlobal(id, base.ShopCode, out operater_ErrorDesc) == false)
                        {
                            failed++;
                            continue;
                        }
                        success++;
                    }
                    catch (Exception)
                    {
                        failed++;
                    }
                }

                result = "操作完毕！共选中 " + selIds.Length
                    + " 条记录，转换成功 " + success + " 条，失败 " + failed + " 条！";

            }
        }
        #endregion

        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            // Uses the same RID ordering rule as LoadMainData.
            string strOrderBy = Config.DBConfig.DBVersion == Config.DBVersion.SQL2000 ? "cast(RID as int) ASC" : "RID ASC";

            // This overload takes no page arguments, so the export holds every row that matches
            // base.SqlCondition, not just the page on screen.
            DataTable dt = chargeItem.GetDataList(base.SqlCondition, strOrderBy);

            DataTable outputTable = new DataTable();
            outputTable.TableName = "商品字典";

            #region 构建表结构
            // These template columns carry only a name and a caption, so each copy keeps the
            // DataColumn default type of string and any value stored in it is held as text.
            foreach (DataColumn c in new List<DataColumn>()
            {
                #region 构建列集合
                new DataColumn(){ ColumnName="Item_Type",Caption="类型"},
                new DataColumn(){ ColumnName="Item_Code",Caption="代码"},
                new DataColumn(){ ColumnName="Item_Name",Caption="名称"},
                new DataColumn(){ ColumnName="Unit",Caption="单位"},
                new DataColumn(){ ColumnName="Price",Caption="单价"},
                new DataColumn(){ ColumnName="Commision_Type",Caption="提成类型"},
                new DataColumn(){ ColumnName="Commision_XS",Caption="提成系数"},
                new DataColumn(){ ColumnName="Member_Discount",Caption="会员折扣"},
                new DataColumn(){ ColumnName="Create_Date",Caption="创建日期"},
                new DataColumn(){ ColumnName="Status",Caption="状态"}
                #endregion
            })
            {
                DataColumn columnX = new DataColumn();
                columnX.ColumnName = c.ColumnName;
                columnX.DataType = c.DataType;
                columnX.Caption = c.Caption;
                outputTable.Columns.Add(columnX);
            }
            #endregion
            #region 构建数据
            foreach (DataRow originalRow in dt.Rows)
            {
                DataRow newRow = outputTable.NewRow();
                foreach (DataColumn col in outputTable.Columns)
                {
                    // The raw value is copied first; the three coded columns below are then
                    // overwritten with display text, and the other columns keep their raw values.
                    // Each name must exist in the query result, or the indexer throws.
                    newRow[col.ColumnName] = originalRow[col.ColumnName];

                    #region 具体字段数据的特殊格式化
                    if (col.ColumnName == "Item_Type")
                    {
                        newRow[col.ColumnName] = ChargeItemTypeConverter.Convert_Value_ToText(originalRow[col.ColumnName].ToString());
                    }
                    else if (col.ColumnName == "Commision_Type")
                    {
                        newRow[col.ColumnName] = ChargeItemCommisionTypeConverter.Convert_Value_ToText(originalRow[col.ColumnName].ToString());
                    }
                    else if (col.ColumnName == "Status")
                    {
                        newRow[col.ColumnName] = ChargeItemStatusConverter.Convert_Value_ToText(originalRow[col.ColumnName].ToString());
                    }
                    #endregion

                }

                outputTable.Rows.Add(newRow);
            }
            #endregion

            List<DataTable> dataList = new List<DataTable>();
            dataList.Add(outputTable);
            PRINENOR.Utils.ExcelHelper.ExportToExcel_AspNet(outputTable.TableName, dataList, "");
        }
        #region 按钮单击
        /// <summary>
        /// 查询
        /// </summary>
        public void btnSearch_Click(Object sender, System.EventArgs e)
        {
            string itemType = this.ddlItemType.SelectedValue;
            string category = this.ddlCategory.SelectedValue;

            // Text equal to keywords_ToolTip counts as no keyword.
            string keyWords = this.txtKeyWords.Text.Trim() == this.keywords_ToolTip ? "" : this.txtKeyWords.Text.Trim();
            string searchField = this.ddlSearchField.SelectedValue;
            string searchType = "1";
            string itemStatus = this.ddlChargeItemStatus.SelectedValue;

            // Empty dropdown values produce empty query values; Page_Load skips an empty category
            // and an empty keyword.
            string retUrl = "itemtype=" + itemType + "&category=" + category +
                    "&keywords=" + Server.UrlEncode(keyWords) + "&searchfield=" + searchField + "&seachtype=" + searchType +
                     "&status=" + itemStatus;

            // pagesize and range are carried over so that the redirect keeps the page size and the
            // shop or global scope.
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                retUrl = retUrl + "&pagesize=" + Request.QueryString["pagesize"];
            }
            if (!string.IsNullOrEmpty(Request.QueryString["range"]))
            {
                retUrl = retUrl + "&range=" + Server.UrlEncode(Request.QueryString["range"]);
            }

            // Passing true ends the current request, so Page_Load rebuilds the filter from this
            // URL on a fresh GET.
            this.Response.Redirect(this.Request.CurrentExecutionFilePath + "?" + retUrl, true);
        }
        #endregion
        #region 下拉列表选项改变事件
        /// <summary>
        /// Changing any filter list runs the search immediately, without waiting for the search
        /// button.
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
        #endregion
        #region 加载下拉列表选项

        /// <summary>
        /// 加载商品/服务【状态】下拉列表选项
        /// </summary>
        public void LoadChargeItemStatusItems()
        {
            // The leading entry has an empty value and serves as the "any status" choice.
            ddlChargeItemStatus.Items.Add(new ListItem("项目状态", ""));
            Array kinds = Enum.GetValues(typeof(ChargeItemStatus));
            ListItem item;
            // Enum values are enumerated as ints, so each item's value is the numeric string that
            // Page_Load appends as Status=.
            foreach (int k in kinds)
            {
                item = new ListItem(ChargeItemStatusConverter.Convert_Value_ToText(k.ToString()), k.ToString());
                ddlChargeItemStatus.Items.Add(item);
            }
        }
        /// <summary>
        /// 加载商品/服务【类型】下拉列表选项
        /// </summary>
        public void LoadChargeItemTypeItems()
        {
            ddlItemType.Items.Add(new ListItem("项目类型", ""));
            Array kinds = Enum.GetValues(typeof(ChargeItemType));
            ListItem item;
            foreach (int k in kinds)
            {
                item = new ListItem(ChargeItemTypeConverter.Convert_Value_ToText(k.ToString()), k.ToString());
                ddlItemType.Items.Add(item);
            }
        }
        /// <summary>
        /// 加载商品/服务【分类】下拉列表选项
        /// </summary>
        public void LoadChargeItemCategories()
        {
            ddlCategory.Items.Add(new ListItem("项目分类", ""));
            // Each item's value is Category_Code, which is what Page_Load matches against the
            // category query value.
            DataTable dt = new ChargeItemCategoryDict().GetDataList("", "Category_Code ASC");
            foreach (DataRow row in dt.Rows)
            {
                string categoryCode = row["Category_Code"].ToString();
                string categoryName = row["Category_Name"].ToString();
                ddlCategory.Items.Add(new ListItem(categoryName, categoryCode));
            }
        }
        #endregion

        /// <summary>
        /// Gives the base pager class access to this page's repeater.
        /// </summary>
        protected override Repeater RpMainData
        {
            get
            {
                return myRepeater;
            }
        }
    }
}
