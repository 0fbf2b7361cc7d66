/*
 * Lists shop gifts with filters, paging, bulk actions and Excel export. On first load, Page_Load
 * turns the query string filters (keywords, searchfield, searchtype, status, itemtype, category)
 * into the inherited SqlCondition and stores the match count in RdCnt. Rows are fetched later
 * through Act: "PageTo" and "CompletePageTo" bind one page and put the rendered repeater into
 * result. Act also handles Del, Release and UnRelease on a comma-separated list of IDs. The search
 * button and filter dropdowns redirect with their values in the query string, so every filter
 * change goes back through first-load parsing. Export reuses the same SqlCondition without paging.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using PRINENOR.Utils;
using PRINENOR.FX.Core.Config;
using PRINENOR.Modules.Membershop.WebBase;

using PRINENOR.Modules.Membershop.Core.Enums.GiftShop;
using PRINENOR.Modules.Membershop.Core.Business.GiftShop;

using PRINENOR.BizComponents.SystemBasic.Entities.Enums;
using GFT = PRINENOR.BizComponents.SystemBasic.Entities.Enums.Gift;

namespace PRINENOR.Modules.Membershop.giftshop
{
    /// <summary>
    /// 【礼品自助兑换平台】礼品-编辑列表
    /// </summary>
    public class gift_editlist : PRINENOR.Modules.Membershop.WebBase.BasePage_EditList_Pager_NoFresh
    {
        #region 页面控件

        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected System.Web.UI.WebControls.LinkButton lbnExportToExcel;
        protected System.Web.UI.UpdatePanel UpdatePanel1;
        protected System.Web.UI.WebControls.DropDownList ddlItemType;
        protected System.Web.UI.WebControls.DropDownList ddlCategory;
        protected System.Web.UI.WebControls.DropDownList ddlGiftStatus;
        protected System.Web.UI.WebControls.DropDownList ddlSearchField;
        protected System.Web.UI.WebControls.TextBox txtKeyWords;
        protected System.Web.UI.WebControls.Button btnSearch;
        protected System.Web.UI.WebControls.Repeater rpMain;
        protected System.Web.UI.WebControls.HiddenField hfCurrPage;
        protected System.Web.UI.WebControls.HiddenField hfShopCode;
        #endregion

        /// <summary>
        /// A single business object serves counting, paging, deletion, release updates and export.
        /// </summary>
        private PRINENOR.Modules.Membershop.Core.Business.GiftShop.Gift gift = new PRINENOR.Modules.Membershop.Core.Business.GiftShop.Gift();

        #region Events
        /// <summary>
        /// 礼品-编辑列表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Page_Load(object sender, EventArgs e)
        {
            // The dropdowns are filled first, because the query string values below select items
            // in them.
            if (!Page.IsPostBack)
            {
                //礼品类别
                LoadGiftCategories();
                //礼品类型
                LoadGiftTypeItems();
                //使用状态
                LoadGiftReleaseStatusItems();

                //保存当前页码（p）到本页隐藏字段控件（HiddenField）中（用于CS回发后恢复当前页码）
                SaveCurrentPageIndex(hfCurrPage);

                IfSearch = false;
                // "1>0" is always true, so every filter can simply append " AND ...". For example,
                // keyword tea with searchfield 1 and no searchtype gives "1>0 AND Item_Name LIKE
                // '%tea%'".
                SqlCondition = "1>0";//构造初始查询条件


                string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                // Both keywords and searchfield are required; if either is empty, no keyword
                // filter is added.
                if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(searchField))
                {                   

                    SqlCondition += " AND";
                    txtKeyWords.Text = keywords;

                    string _searchField = "";

                    if (!string.IsNullOrEmpty(searchField))
                    {
                        // "1" searches Item_Name and "2" searches Item_Code. Any other value
                        // throws, which aborts the page load.
                        if (searchField == "1")
                        {
                            _searchField = "Item_Name";
                        }
                        else if (searchField == "2")
                        {
                            _searchField = "Item_Code";
                        }
                        else
                        {
                            throw new Exception("未知的searchField:" + searchField);
                        }

                    }

                    SqlCondition += " " + _searchField;

                    string searchType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                    // searchtype "1" means contains (LIKE), "2" means exact equality, and an
                    // absent value falls back to contains.
                    if (!string.IsNullOrEmpty(searchType))
                    {
                        if (searchType == "1")
                        {
                            // Single quotes are doubled inside the SQL literal, so O'Neil becomes
                            // O''Neil.
                            SqlCondition += " LIKE '%" + keywords.Replace("'", "''") + "%'";
                        }
                        else if (searchType == "2")
                        {
                            SqlCondition += " ='" + keywords.Replace("'", "''") + "'";
                        }
                    }
                    else
                    {
                        SqlCondition += " LIKE '%" + keywords.Replace("'", "''") + "%'";
                    }

                    try
                    {
                        ddlSearchField.ClearSelection();
                        // FindByValue returns null for an unknown value; the exception is
                        // swallowed and the list keeps no selection.
                        ddlSearchField.Items.FindByValue(searchField).Selected = true;
                    }
                    catch { }

                    // IfSearch records that at least one filter was applied from the query string.
                    IfSearch = true;

                }

                //绑定
                int status = context.GetIntFromQueryString("status");
                // -1 means the parameter is absent. The number is appended unquoted, e.g. status=1
                // gives " AND Status=1".
                if (status != -1)
                {
                    SqlCondition += " AND Status=" + status.ToString();
                    IfSearch = true;

                    try
                    {
                        ddlGiftStatus.ClearSelection();
                        ddlGiftStatus.Items.FindByValue(status.ToString()).Selected = true;
                    }
                    catch { }
                }

                //绑定
                int itemtype = context.GetIntFromQueryString("itemtype");
                if (itemtype != -1)
                {
                    // Item type is appended the same way as status, as a bare number.
                    SqlCondition += " AND Item_Type=" + itemtype.ToString();
                    IfSearch = true;

                    try
                    {
                        ddlItemType.ClearSelection();
                        ddlItemType.Items.FindByValue(itemtype.ToString()).Selected = true;
                    }
                    catch { }
                }

                // Category is a code string, so unlike the numeric filters it is quoted and has
                // its single quotes doubled.
                string category = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("category"));
                if (!string.IsNullOrEmpty(category))
                {
                    SqlCondition += " AND Category_Code='" + category.Replace("'", "''") + "'";
                    IfSearch = true;

                    try
                    {
                        ddlCategory.ClearSelection();
                        ddlCategory.Items.FindByValue(category.ToString()).Selected = true;
                    }
                    catch { }
                }



                


                //总记录数
                RdCnt = gift.GetDataListCnt(SqlCondition);
            }
        }

        #region 加载主表数据
        /// <summary>
        /// 加载主表数据
        /// </summary>
        /// <param name="currPage"></param>
        private bool LoadMainData(int currPage)
        {
            try
            {
                // Under SQL2000 the sort casts RID to int; for other database versions it sorts on
                // RID directly.
                string sortExpression = DBConfig.DBVersion == PRINENOR.FX.Core.Config.DBVersion.SQL2000
                ? "cast(RID as int) ASC" : "RID ASC";

                // Fetches only page currPage, of PageSize rows, that matches the current
                // condition.
                DataTable dataSource = gift.GetDataList(currPage, this.PageSize, SqlCondition, sortExpression);
                
                BindDataAndPager(currPage, dataSource);

                return true;
            }
            catch (Exception ex)
            {
                // The error text goes into result and false is returned, so Act skips rendering.
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion


        #region Act事件
        /// <summary>
        /// 执行的操作
        /// </summary>
        /// <param name="actName"></param>
        protected override void Act(string actName, string customArg, string pageIndex)
        {

            #region PageTo,CompletePageTo

            // PageTo keeps the existing RdCnt. CompletePageTo recounts first, so the pager
            // reflects rows added or removed since the last count.
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                if (actName == "CompletePageTo")
                {
                    //总记录数重新计数
                    RdCnt = gift.GetDataListCnt(SqlCondition);
                }

                // pageIndex arrives as a string; if binding fails, result already holds the error
                // text.
                if (!LoadMainData(int.Parse(pageIndex)))//绑定主表数据
                    return;

                // result receives the repeater's rendered markup for the caller to insert.
                result = new PRINENOR.Utils.Control().RenderControl(RpMainData);

                return;
            }

            #endregion

            //自定义参数不为空时-开始处理--------------------------------------------------------

            //自定义参数：带额外数据（格式：ExtraData$Args）
            string eData = customArg.Split('$')[1];//eData-额外数据
            // customArg has the form "ids$extra". For example, "3,7,9$" gives args "3,7,9" and
            // eData "".
            string args = customArg.Split('$')[0];//ags-命令参数          

            //自定义参数：不带额外数据
            if (args.Length == 0)//情况：若为空数组，则说明没有选择数据。
            {
                // An empty ID list writes an ERROR line and ends the response, so no action runs.
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }

            string[] idsArray = args.Split(',');


            #region 根据操作名称-处理数据
            if (actName == "Del")
            {
                // Deletion takes exactly one ID; args is then parsed whole as an int.
                if (idsArray.Length > 1)
                {
                    result = "每次只能选中一项进行删除！";
                    return;
                }
                try
                {
                    string errInfo = null;
                    if (!gift.Delete(int.Parse(args), out errInfo))
                    {
                        result = "删除失败：" + errInfo;
                    }
                    else
                    {
                        result = "删除成功！";
                    }
                }
                catch (Exception e)
                {
                    result = "删除失败：" + e.Message;
                }

            }
            else if (actName == "Release")//发布
            {
                // Each ID is updated separately. A false return or an exception counts as a
                // failure and the loop goes on. For example, 3 IDs with one failure gives "共选中 3
                // 条记录，更新成功 2 条，失败 1 条".
                int succeedCnt = 0, failedCnt = 0;


                foreach (string rid in idsArray)
                {

                    // ToString("d") passes the enum's numeric value as a string, not its name.
                    try
                    {
                        //修改礼品的发布状态
                        bool ifSucceed = gift.UpdateReleaseStatus(rid, PRINENOR.Modules.Membershop.Core.Enums.GiftShop.Gift.ReleaseStatus.Released.ToString("d"));
                        if (!ifSucceed)
                        {
                            failedCnt++;
                        }
                        else
                        {
                            succeedCnt++;
                        }
                    }
                    catch (Exception)
                    {
                        failedCnt++;

                    }
                }

                result = "操作完毕！共选中 " + idsArray.Length + " 条记录，更新成功 " + succeedCnt + " 条，失败 " + failedCnt + " 条！";
               
            }
            else if (actName == "UnRelease")//取消发布
            {

                // Same counting as Release, but it sets the UnReleased status.
                int succeedCnt = 0, failedCnt = 0;

                foreach (string rid in idsArray)
                {
                    try
                    {
                        bool ifSucceed = gift.UpdateReleaseStatus(rid, PRINENOR.Modules.Membershop.Core.Enums.GiftShop.Gift.ReleaseStatus.UnReleased.ToString("d"));
                        if (!ifSucceed)
                        {
                            failedCnt++;
                        }
                        else
                        {
                            succeedCnt++;
                        }
                    }
                    catch (Exception)
                    {
                        failedCnt++;
                    }
                }


                result = "操作完毕！共选中 " + idsArray.Length + " 条记录，更新成功 " + succeedCnt + " 条，失败 " + failedCnt + " 条！";
                
            }

            #endregion

            //自定义参数不为空时-结束处理++++++++++++++++++++++++++++++++++++++++++++++++

        }
        #endregion



        /// <summary>
        /// Export ignores paging: it fetches every row matching the current SqlCondition, in the
        /// same order as the list.
        /// </summary>
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            string sortExpression = DBConfig.DBVersion == PRINENOR.FX.Core.Config.DBVersion.SQL2000
                   ? "cast(RID as int) ASC" : "RID ASC";

            DataTable dtbl = gift.GetDataList(SqlCondition, sortExpression);

            System.Data.DataTable dataTable = new DataTable();
            dataTable.TableName = "礼品商城-礼品字典";

            // These initializers leave DataType unset, so it defaults to string. Every name listed
            // must exist in the fetched table, or the copy below throws.
            List<DataColumn> columns = new List<DataColumn>
            {
                new DataColumn{ ColumnName = "Item_Code", Caption = "编码"},
                new DataColumn{ ColumnName = "Item_Name", Caption = "名称"},
                new DataColumn{ ColumnName = "Unit", Caption = "单位"},
                new DataColumn{ ColumnName = "Cost_Points_OnShop", Caption = "兑换分值"},
                new DataColumn{ ColumnName = "Stock_Count", Caption = "库存数量"},
                new DataColumn{ ColumnName = "Total_Order_Times", Caption = "累计兑换人次"},
                new DataColumn{ ColumnName = "Total_Order_Count", Caption = "累计兑换数量"},
                new DataColumn{ ColumnName = "Add_Date", Caption = "添加日期"},
                new DataColumn{ ColumnName = "Is_Released", Caption = "是否上架"}
            };

            foreach (DataColumn col in columns)
            {
                DataColumn column = new DataColumn();
                column.ColumnName = col.ColumnName;
                column.DataType = col.DataType;
                column.Caption = col.Caption;
                dataTable.Columns.Add(column);
            }


            foreach (DataRow row in dtbl.Rows)
            {
                //创建一个行
                DataRow rowN = dataTable.NewRow();

                foreach (DataColumn column in dataTable.Columns)
                {
                    // The raw value is copied first and then replaced with display text for the
                    // status column.
                    rowN[column.ColumnName] = row[column.ColumnName];

                    //项目类型
                    if (column.ColumnName == "Item_Type")
                    {
                        rowN[column.ColumnName] = PRINENOR.BizComponents.SystemBasic.Entities.Enums.ChargeItem.ItemTypeConverter.Convert_Value_ToText(row[column.ColumnName].ToString());
                    }
                    else if (column.ColumnName == "Is_Released")
                    {
                        // Is_Released is exported as the converter's text instead of the stored
                        // value.
                        rowN[column.ColumnName] = GiftConverter.ReleaseStatusConverter.Convert_Value_ToText(row[column.ColumnName].ToString());
                    }
                }
                //加入到表中
                dataTable.Rows.Add(rowN);
            }


            List<DataTable> tables = new List<DataTable>();
            tables.Add(dataTable);
            // The export uses a single sheet, named after the table name set above.
            ExcelHelper.ExportToExcel_AspNet(dataTable.TableName, tables, "");

        }





        /// <summary>
        /// Search never filters in place. It encodes the current selections into the query string
        /// and redirects, so Page_Load's first-load path rebuilds SqlCondition.
        /// </summary>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            string itemType = ddlItemType.SelectedValue;
            string category = ddlCategory.SelectedValue;
            // Text equal to keywords_ToolTip is the placeholder, so it counts as no keyword.
            string keywords = txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : txtKeyWords.Text.Trim();
            string searchField = ddlSearchField.SelectedValue;
            string searchType = "1";//等于：2；包含：1
            string status = ddlGiftStatus.SelectedValue;

            // Only keywords is URL-encoded; the other values are dropdown values.
            string qString = ("itemtype=" + itemType + "&category=" + category + "&keywords=" + Server.UrlEncode(keywords) + "&searchfield=" + searchField + "&seachtype=" + searchType + "&status=" + status);
            // Passing true ends the current response immediately after the redirect.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + qString, true);
        }

        protected void ddlItemType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing a filter dropdown runs the same redirect as the search button.
            btnSearch_Click(sender, e);
        }

        protected void ddlCategory_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnSearch_Click(sender, e);
        }

        protected void ddlGiftStatus_SelectedIndexChanged(object sender, EventArgs e)
        { 
            btnSearch_Click(sender, e);         
        }

        #region 下拉列表
        /// <summary>
        /// 绑定礼品发布状态下拉列表
        /// </summary>
        public void LoadGiftReleaseStatusItems()
        {
            // The leading item has an empty value, so choosing it means no status filter.
            ddlGiftStatus.Items.Add(new ListItem("是否上架", ""));

            Array itemValues = Enum.GetValues(typeof(PRINENOR.Modules.Membershop.Core.Enums.GiftShop.Gift.ReleaseStatus));
            // Each enum value becomes an item whose value is the number and whose text comes from
            // the converter.
            foreach (int itemValue in itemValues)
            {
                ListItem lItem = new ListItem(GiftConverter.ReleaseStatusConverter.Convert_Value_ToText(itemValue.ToString()), itemValue.ToString());
                ddlGiftStatus.Items.Add(lItem);
            }
        }

        /// <summary>
        /// 绑定礼品类型下拉列表
        /// </summary>
        public void LoadGiftTypeItems()
        {
            ddlItemType.Items.Add(new ListItem("项目类型", ""));

            //礼品类型
            Array itemValues = Enum.GetValues(typeof(GFT.GiftType));
            foreach (int itemValue in itemValues)
            {
                ListItem lItem = new ListItem(GFT.GiftTypeConverter.Convert_Value_ToText(itemValue.ToString()), itemValue.ToString());
                ddlItemType.Items.Add(lItem);
            }
        }

        /// <summary>
        /// 绑定礼品分类下拉列表
        /// </summary>
        public void LoadGiftCategories()
        {
            ddlCategory.Items.Add(new ListItem("礼品分类", ""));

            // An empty condition loads all categories, sorted by code; the code is the item value
            // used as the filter.
            DataTable dtbl = new PRINENOR.Modules.Membershop.Core.Business.Basic.GiftCategory().GetDataList("", "Category_Code ASC");

            foreach (DataRow item in dtbl.Rows)
            {
                string val = item["Category_Code"].ToString();
                string txt = item["Category_Name"].ToString();
                ListItem lItem = new ListItem(txt, val);

                ddlCategory.Items.Add(lItem);
            }
        }
        #endregion

        #endregion



        #region BasePage_EditList 抽象成员

        /// <summary>
        /// The repeater returned here is the one Act renders into result after binding a page.
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return this.rpMain; }
        }
        #endregion
    }
}
