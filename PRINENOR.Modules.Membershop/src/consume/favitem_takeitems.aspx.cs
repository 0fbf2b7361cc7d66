/*
 * Presents the charge items that can be picked as the current shop's favourite items, with paging,
 * keyword, item-type and category filters, and Excel export. A request carrying an act query value
 * is answered as plain text: "add" stores the posted item codes as favourites, and "get" returns
 * every matching item code as one comma list. On the first normal load, the dropdowns are filled
 * and SqlCondition is built from the query string, then saved to hfSQLCondition and counted into
 * RdCnt. The base page's Act reads that condition to serve paged repeater markup and the Del,
 * Enable and Disable actions. Search controls only redirect, so every filter is always rebuilt in
 * Page_Load from URL parameters.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;

using PRINENOR.FX.WebBase;

using PRINENOR.Utils;

using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.BizComponents.SystemBasic.Entities.Enums;

using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Modules.Membershop.Core.Business.Consume;

using ChargeItem = PRINENOR.BizComponents.SystemBasic.Entities.Enums.ChargeItem;

namespace PRINENOR.Modules.Membershop.consume
{
    /// <summary>
    /// 从项目资料中选取消费项目（收藏项目）
    /// </summary>
    public partial class favitem_takeitems : BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// This one business object does all the counting, listing, deleting and status updates
        /// against charge item data.
        /// </summary>
        Core.Business.Basic.ChargeItem chargeItem = new Core.Business.Basic.ChargeItem();

        private void Page_Load(object sender, System.EventArgs e)
        {
            // A non-empty act value means the page markup is never built for this request.
            string act = Request.QueryString["act"];

            //如果存在传递参数，则不加载页面，只执行动作
            if (!string.IsNullOrEmpty(act))
            {
                act = act.ToLower();

                bool isOK = false;
                string errorInfo = null;

                switch (act)
                {
                    case "add":
                        isOK = Add(out errorInfo);
                        break;
                    // On success, "get" writes the code list itself and ends the response, so it
                    // never reaches ResponseOk. On failure, it falls through with errorInfo
                    // already set.
                    case "get":
                        string data = null;
                        isOK = GetAll(out data, out errorInfo);

                        if (isOK)
                        {
                            Response.Write(data);
                            Response.End();

                            return;
                        }

                        break;
                }

                // An unrecognised act leaves isOK false and errorInfo null, so the reply names the
                // act value.
                if (isOK)
                {
                    ResponseOk();
                    return;
                }
                else
                {
                    if (string.IsNullOrEmpty(errorInfo))
                    {
                        errorInfo = "未知的参数值：act=" + act;
                    }

                    ResponseError(errorInfo);

                    return;
                }
            }

            //加载页面
            if (!Page.IsPostBack)
            {
                // The dropdowns must be filled first, because the filter code below selects items
                // in them by value.
                LoadChargeItemCategories();
                LoadChargeItemTypeItems();

                //**保存当前页索引
                SaveCurrentPageIndex(hfCurrPage);

                //**生成基础查询条件  
                IfSearch = false;
                //只显示 启用的项目（其中Status =1（正常使用中））、项目类型为(会员2 和通用1)、排除一些无用的项目
                SqlCondition = "Status='" + DictDataStatus.Enabled.ToString("d") + "' AND (Item_Type='" + ChargeItem.ItemType.ServiceItem.ToString("d") + "' OR Item_Type='" + ChargeItem.ItemType.Product.ToString("d") + "') AND Item_Code<>'00000' AND Item_Code<>'00001' AND Item_Code<>'00002' AND (Shop_Code='" + ShopCode + "' OR Shop_Code='000')";

                //查询条件加载
                string keyWords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                // searchField only takes effect when keywords is also present; either one alone
                // adds no clause.
                string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);

                //searchField 应为1或2（1项目名称，2项目编码），sqlField 应为Item_Name（项目名称）或 Item_Code（项目编码）
                if (!string.IsNullOrEmpty(keyWords) && !string.IsNullOrEmpty(searchField))
                {
                    // The clause is assembled in three pieces: " AND", then the column, then the
                    // operator. For example, keywords=rose with searchfield=1 and no searchtype
                    // yields " AND [Item_Name] LIKE '%rose%'".
                    SqlCondition += " AND";

                    txtKeyWords.Text = keyWords;

                    string sqlField = "";
                    if (!string.IsNullOrEmpty(searchField))
                    {
                        // Any searchField other than 1 or 2 throws here and aborts the page load.
                        if (searchField == "1")
                            sqlField = "[Item_Name]";
                        else if (searchField == "2")
                            sqlField = "[Item_Code]";
                        else
                            throw new Exception("未知的searchField:" + searchField);
                    }

                    SqlCondition += " " + sqlField;
                    //判断搜索方式：1模糊搜索（默认方式），2精确搜索
                    string searchType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                    // When searchtype is absent, the else branch falls back to a LIKE match.
                    if (!string.IsNullOrEmpty(searchType))
                    {
                        if (searchType == "1")//模糊搜索
                            SqlCondition += " LIKE '%" + keyWords + "%'";
                        else if (searchType == "2")//精确搜索
                            SqlCondition += " ='" + keyWords + "'";
                    }
                    else//默认颐模糊搜索
                    {
                        SqlCondition += " LIKE '%" + keyWords + "%'";
                    }

                    // FindByValue returns null when no item has that value; the empty catch lets
                    // the page load continue without a selection.
                    try
                    {
                        ddlSearchField.ClearSelection();
                        ddlSearchField.Items.FindByValue(searchField).Selected = true;
                    }
                    catch
                    {
                    }

                    IfSearch = true;
                }

                // -1 is treated as "no item type given", so no type clause is added.
                int itemType = context.GetIntFromQueryString("itemtype");
                if (itemType != -1)
                {
                    // The type is appended as an unquoted integer, unlike the quoted Item_Type
                    // values in the base condition.
                    SqlCondition += " AND Item_Type=" + itemType.ToString();
                    IfSearch = true;

                    try
                    {
                        ddlItemType.ClearSelection();
                        ddlItemType.Items.FindByValue(itemType.ToString()).Selected = true;
                    }
                    catch
                    { }
                }

                string categoryCode = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("category"));
                if (!string.IsNullOrEmpty(categoryCode))
                {
                    // IsLastNode is compared against the numeric string of YesNo.Yes to decide
                    // whether the category has children.
                    ChargeItemCategoryInfo categoryInfo = PRINENOR.BizComponents.SystemBasic.DataInterface.ChargeItemCategory.GetEntity(categoryCode);

                    //如果是最后一级，则按其查询
                    if (categoryInfo.IsLastNode == YesNo.Yes.ToString("d"))
                    {
                        SqlCondition += " AND Category_Code='" + categoryCode + "'";
                        IfSearch = true;
                    }
                    else//如果不是，则依次查询它的所有子类
                    {
                        List<string> categoryList = new List<string>();
                        // Any category whose Category_Path contains the code between '|'
                        // delimiters is treated as lying beneath it, at any depth.
                        DataTable categories = PRINENOR.BizComponents.SystemBasic.DataInterface.ChargeItemCategory.GetDataList("Category_Path LIKE '%|" + categoryCode + "|%'", "Order_Index ASC");
                        foreach (DataRow row in categories.Rows)
                        {
                            string subCategoryCode = row["Category_Code"].ToString();
                            // Each code is wrapped in quotes so the list can go straight into the
                            // IN clause.
                            categoryList.Add("'" + subCategoryCode + "'");
                        }

                        // If a non-leaf category has no rows beneath it, no category clause is
                        // added and IfSearch is left unchanged.
                        if (categoryList.Count > 0)
                        {
                            // For example, category A with sub-categories B and C adds AND
                            // (Category_Code='A' OR Category_Code IN('B','C')).
                            SqlCondition += " AND (Category_Code='" + categoryCode + "' OR Category_Code IN(" + string.Join(",", categoryList.ToArray()) + "))";
                            IfSearch = true;
                        }
                    }

                    try
                    {
                        ddlCategory.ClearSelection();
                        ddlCategory.Items.FindByValue(categoryCode).Selected = true;
                    }
                    catch
                    {
                    }
                }

                //待查询条件加载完毕，保存SQL查询语句
                hfSQLCondition.Value = SqlCondition;

                //获取共有多少条记录
                RdCnt = chargeItem.GetDataListCnt(SqlCondition);

            }
        }

        #region 加载数据

        /// <summary>
        /// 加载项目数据
        /// </summary>
        /// <param name="currPage"></param>
        /// <returns></returns>
        private bool LoadMainData(int currPage)
        {
            try
            {
                // Under the SQL2000 setting, RID is cast to int so rows sort as numbers; other
                // settings sort on RID directly.
                string orderBy = FX.Core.Config.DBConfig.DBVersion == FX.Core.Config.DBVersion.SQL2000 ? "cast(RID as int) ASC" : "RID ASC";
                // Only the PageSize rows of page currPage are fetched, and BindDataAndPager pairs
                // them with the pager.
                DataTable data = chargeItem.GetDataList(currPage, PageSize, SqlCondition, orderBy);

                //绑定数据
                BindDataAndPager(currPage, data);

                return true;
            }
            catch (Exception ex)
            {
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        #endregion

        #region 动作实现

        /// <summary>
        /// Paging actions return the rendered page markup in result; the other actions take ids
        /// from customArg, formatted as "ids$more".
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                // Only CompletePageTo recounts, because it follows a change of condition; plain
                // PageTo keeps the existing RdCnt.
                if (actName == "CompletePageTo")
                {
                    //查询条件改变，需重新计数
                    RdCnt = chargeItem.GetDataListCnt(SqlCondition);
                }

                // A non-numeric pageIndex throws here before any data is loaded.
                if (!LoadMainData(int.Parse(pageIndex)))
                {
                    return;
                }

                PRINENOR.Utils.Control control = new PRINENOR.Utils.Control();
                result = control.RenderControl(rpMain);

                return;
            }

            // A customArg without '$' throws when element 1 is indexed.
            string ridAndCode = customArg.Split('$')[1];
            string ids = customArg.Split('$')[0];
            if (ids.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }
            string[] arrIDs = ids.Split(',');

            if (actName == "Del")
            {
                // Deletion is limited to one id; a multi-id selection returns a message without
                // deleting anything.
                if (arrIDs.Length > 1)
                {
                    result = "每次只能选中一项进行删除！";
                    return;
                }

                try
                {
                    string errorInfo = null;
                    // ids can be parsed whole here because the check above guarantees it holds a
                    // single id.
                    if (!chargeItem.Delete(int.Parse(ids), out errorInfo))
                    {
                        result = "删除失败：" + errorInfo;
                    }
                    else
                    {
                        // After a successful delete, the count is refreshed so the pager total
                        // matches the remaining rows.
                        result = "删除成功！";

                        //查询条件改变，需重新计数
                        RdCnt = chargeItem.GetDataListCnt(SqlCondition);
                    }
                }
                catch (Exception ex)
                {
                    result = "删除失败：" + ex.Message;
                }
            }
            else if (actName == "Enable")
            {
                int cnt_update_ok = 0;
                int cnt_update_fail = 0;

                // Each id is updated independently; a false return or an exception counts as a
                // failure without stopping the remaining ids.
                foreach (string rid in arrIDs)
                {
                    try
                    {
                        if (!chargeItem.UpdateStatus(rid, DictDataStatus.Enabled.ToString("d")))
                        {
                            cnt_update_fail++;
                        }
                        else
                        {
                            cnt_update_ok++;
                        }
                    }
                    catch (Exception)
                    {
                        cnt_update_fail++;
                    }
                }
                // For example, 5 selected with 1 failure reports 5 selected, 4 updated and 1
                // failed.
                result = "操作完毕！共选中 " + arrIDs.Length.ToString() + " 条记录，更新成功 " + cnt_update_ok.ToString() + " 条，失败 " + cnt_update_fail.ToString() + " 条！";
            }
            else if (actName == "Disable")
            {
                int cnt_update_ok = 0;
                int cnt_update_fail = 0;

                // This mirrors Enable, with the Disabled status value instead.
                foreach (string rid in arrIDs)
                {
                    try
                    {
                        if (!chargeItem.UpdateStatus(rid, DictDataStatus.Disabled.ToString("d")))
                        {
                            cnt_update_fail++;
                        }
                        else
                        {
                            cnt_update_ok++;
                        }
                    }
                    catch (Exception)
                    {
                        cnt_update_fail++;
                    }
                }
                result = "操作完毕！共选中 " + arrIDs.Length.ToString() + " 条记录，更新成功 " + cnt_update_ok.ToString() + " 条，失败 " + cnt_update_fail.ToString() + " 条！";
            }
        }

        /// <summary>
        /// 导出数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            // Export takes every row matching the current condition, with no paging, in the same
            // order as LoadMainData.
            string orderBy = FX.Core.Config.DBConfig.DBVersion == FX.Core.Config.DBVersion.SQL2000 ? "cast(RID as int) ASC" : "RID ASC";
            DataTable data = chargeItem.GetDataList(this.SqlCondition, orderBy);

            DataTable dtNew = new DataTable();
            dtNew.TableName = "商品字典";

            // These entries fix both the export columns and their captions; each ColumnName must
            // exist in the fetched data, or the copy below throws.
            List<DataColumn> cols = new List<DataColumn>{
                                                            new DataColumn(){ColumnName = "Item_Type",Caption = "类型"},
                                                            new DataColumn(){ColumnName = "Item_Code",Caption = "编码"},
                                                            new DataColumn(){ColumnName = "Item_Name",Caption = "名称"},
                                                            new DataColumn(){ColumnName = "Unit",Caption = "单位"},
                                                            new DataColumn(){ColumnName = "Price",Caption =  "单价"},
                                                            new DataColumn(){ColumnName = "Commision_Type",Caption =  "提成类型"},
                                                            new DataColumn(){ColumnName = "Commision_XS",Caption = "提成系数"},
                                                            new DataColumn(){ColumnName = "Member_Discount",Caption = "会员折扣"},
                                                            new DataColumn(){ColumnName = "Create_Date",Caption =  "创建日期"},
                                                            new DataColumn(){ColumnName = "Status",Caption = "状态"}
                                                         };
            foreach (DataColumn item in cols)
            {
                DataColumn newColumn = new DataColumn();
                newColumn.ColumnName = item.ColumnName;
                // A DataColumn created without a type defaults to string, so every export column
                // is string-typed.
                newColumn.DataType = item.DataType;
                newColumn.Caption = item.Caption;

                dtNew.Columns.Add(newColumn);
            }

            foreach (DataRow row in data.Rows)
            {
                DataRow newRow = dtNew.NewRow();

                foreach (DataColumn col in dtNew.Columns)
                {
                    // The raw value is copied first, then replaced with display text for the three
                    // coded columns.
                    newRow[col.ColumnName] = row[col.ColumnName];

                    if (col.ColumnName == "Item_Type")
                    {
                        // The stored type code is replaced by the converter's text, so the export
                        // shows readable labels.
                        newRow[col.ColumnName] = ChargeItem.ItemTypeConverter.Convert_Value_ToText(row[col.ColumnName].ToString());
                    }
                    else if (col.ColumnName == "Commision_Type")
                    {
                        newRow[col.ColumnName] = ChargeItem.CommisionTypeConverter.Convert_Value_ToText(row[col.ColumnName].ToString());
                    }
                    else if (col.ColumnName == "Status")
                    {
                        newRow[col.ColumnName] = PRINENOR.BizComponents.CommonEntities.Enums.DictDataStatusConverter.Convert_Value_ToText(row[col.ColumnName].ToString());
                    }
                }

                dtNew.Rows.Add(newRow);
            }

            // The export helper takes a list of tables; here the list holds only the one built
            // above.
            List<DataTable> dataForExport = new List<DataTable>();
            dataForExport.Add(dtNew);

            ExcelHelper.ExportToExcel_AspNet(dtNew.TableName, dataForExport, "");
        }

        #endregion

        #region 查询功能

        public void btnSearch_Click(object sender, System.EventArgs e)
        {
            string itemType = ddlItemType.SelectedValue;
            string categoryCode = ddlCategory.SelectedValue;
            // Text equal to keywords_ToolTip is placeholder text, so it is sent as an empty
            // keyword.
            string keywords = txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : txtKeyWords.Text.Trim();
            string searchField = ddlSearchField.SelectedValue;
            // The search mode is fixed at 1, the value Page_Load treats as a LIKE match.
            string searchType = "1".ToString();

            // Only keywords is URL-encoded; the other values come straight from dropdown item
            // values.
            string urlString = "itemtype=" + itemType + "&category=" + categoryCode + "&keywords=" + Server.UrlEncode(keywords) + "&searchfield=" + searchField + "&seachtype=" + searchType;

            // An incoming pagesize is carried over so the page size survives the redirect.
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                urlString += "&pagesize=" + Request.QueryString["pagesize"];
            }

            // Passing true ends the current response, so nothing after the redirect runs.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + urlString, true);
        }

        /// <summary>
        /// 按项目类型查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void ddlItemType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing the dropdown reuses the search redirect, so the filter is still built only
            // from the query string.
            btnSearch_Click(sender, e);
        }

        /// <summary>
        /// 按项目分类查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void ddlCategory_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnSearch_Click(sender, e);
        }

        /// <summary>
        /// 按项目状态查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void ddlChargeItemStatus_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnSearch_Click(sender, e);
        }

        /// <summary>
        /// 加载状态
        /// </summary>
        public void LoadChargeItemStatusItems()
        {
        }

        /// <summary>
        /// 加载项目类型
        /// </summary>
        public void LoadChargeItemTypeItems()
        {
            // The leading entry has an empty value, which stands for "all item types".
            ddlItemType.Items.Add(new ListItem("项目类型", ""));
            Array items = Enum.GetValues(typeof(ChargeItem.ItemType));
            // Enum values are iterated as ints; each number's string becomes the list value, and
            // the converter supplies the display text.
            foreach (int item in items)
            {
                ListItem li = new ListItem(ChargeItem.ItemTypeConverter.Convert_Value_ToText(item.ToString()), item.ToString());
                ddlItemType.Items.Add(li);
            }
        }

        /// <summary>
        /// 加载项目分类
        /// </summary>
        public void LoadChargeItemCategories()
        {
            //绑定项目分类数据
            PRINENOR.BizComponents.SystemBasic.DataInterface.ChargeItemCategory.GetDropdownList(ddlCategory, "项目分类", "", true, true);
        }

        #endregion

        /// <summary>
        /// 绑定列表数据的Repeater
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return rpMain; }
        }

        #region AJAX方式

        protected void ResponseOk()
        {
            // The client checks for this exact "ok" text; Response.End stops any further output.
            Response.Write("ok");
            Response.End();
        }

        protected void ResponseError(string errorInfo)
        {
            // The message is written raw, with no prefix, so any code such as "01|" must already
            // be in errorInfo.
            Response.Write(errorInfo);
            Response.End();
        }

        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="errorInfo"></param>
        /// <returns></returns>
        private bool Add(out string errorInfo)
        {
            errorInfo = string.Empty;

            string keyString = "";
            try
            {
                // keyString is a comma list of the item codes chosen on the client.
                keyString = Request.Form["keyString"];
                if (string.IsNullOrEmpty(keyString))
                {
                    // The "01|" prefix matches the one GetAll uses for its failures.
                    errorInfo = "01|请选择要添加的项目!";
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            try
            {
                int cnt_ok = 0;
                FavItem favItem = new FavItem();
                // Each code is added separately for ShopCode; an exception records its message,
                // and the loop goes on with the next code.
                string[] arr_itemCode = keyString.Split(',');
                foreach (string itemCode in arr_itemCode)
                {
                    try
                    {
                        if (favItem.Add(ShopCode, itemCode))
                        {
                            cnt_ok++;
                        }
                    }
                    catch (Exception ex)
                    {
                        errorInfo = ex.Message;
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                errorInfo = "执行添加时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Builds one comma-separated string of the Item_Code of every row matching SqlCondition,
        /// unpaged and ordered by RID.
        /// </summary>
        private bool GetAll(out string data, out string errorInfo)
        {
            errorInfo = string.Empty;
            data = string.Empty;

            try
            {
                string sqlCondition = SqlCondition;

                string orderBy = "RID ASC";
                DataTable dataAll = chargeItem.GetDataList(sqlCondition, orderBy);

                foreach (DataRow row in dataAll.Rows)
                {
                    //RID,Item_Code
                    string itemCode = row["Item_Code"].ToString();

                    // Each code is prefixed with a comma. For example, codes A1 and B2 give
                    // ",A1,B2", which is then trimmed to "A1,B2".
                    data += "," + itemCode;
                }

                // With no matching rows, data stays empty and is still returned as success.
                if (data.StartsWith(","))
                {
                    data = data.Remove(0, 1);
                }

                return true;
            }
            catch (Exception ex)
            {
                errorInfo = "01|" + ex.Message;
                return false;
            }
        }
        #endregion
    }
}
