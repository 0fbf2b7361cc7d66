/*
 * Manages the gift dictionary as a paged, filterable list with bulk actions and Excel export. The
 * range query value picks the scope: "1" means the current shop's gifts, and anything else means
 * the global list under shop code "000", which requires the global-data privilege. On the first
 * request, Page_Load fills the filter dropdowns, builds the inherited SqlCondition from the query
 * string (starting with the scope's shop code) and stores the matching count in RdCnt. Act serves
 * paging by rendering the repeater, and runs the delete, enable, disable, auto-stock and
 * convert-to-global actions on selected ids after checking that they belong to the current scope.
 * Searching and dropdown changes redirect back here, so Page_Load rebuilds the filter.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using PRINENOR.FX.WebBase;
using PRINENOR.FX.Core;
using PRINENOR.Utils;
using PRINENOR.BizComponents.SystemBasic.Entities.Enums.Gift;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Modules.Membershop.Core.Enums.StockManage;
using Dalrora.UPMS.API;


namespace PRINENOR.Modules.Membershop.gift
{
    public partial class gift_editlist : BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// Business object shared by the count, the paged list, the export and every bulk action on
        /// this page.
        /// </summary>
        private Gift gift = new Gift();

        /// <summary>
        /// The scope check runs before the IsPostBack test, so hfShopCode is set on every request,
        /// postbacks included.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            string range = Request.QueryString["range"];

            //判断是否为全局数据字典管理，还是门店数据字典管理
            if (!string.IsNullOrEmpty(range) && range.ToLower() == "1")
            {
                //说明是门店层次的数据字典
                hfShopCode.Value = this.ShopCode;
            }
            else
            {
                //说明是全局层次的数据字典
                hfShopCode.Value = "000";   //销售门店编号:0 表示全局


                //又由于存在权限验证关系只有管理员才能进入全局管理界面，否则提示无权限
                if (!Privilege.HasGlobalDataPrivs(this.UserID))
                {
                    // Response.End stops the request here, so nothing below in Page_Load runs for
                    // a user without the global-data privilege.
                    Response.Write("您没有管理全局礼品字典的权限！");
                    Response.End();
                }
            }

            //只在初始加载时才进行
            if (!Page.IsPostBack)
            {
                //加载礼品分类
                this.LoadGiftCategories();

                //加载项目类型
                this.LoadGiftTypeItems();

                //加载项目状态
                this.LoadGiftStatusItems();

                this.SaveCurrentPageIndex(hfCurrPage);  //保存当前页码，新建刷新时方便回至当前页
                IfSearch = false;   //别的页面调用有过滤条件的情况

                //读取查询条件，进行过滤
                SqlCondition = "Shop_Code='" + hfShopCode.Value + "'";

                //1、keywords验证codeName
                string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                // The keyword clause is added only when both a keyword and a search field are
                // present. Field 1 searches Item_Name, field 2 searches Item_Code, and any other
                // value throws, which ends the page with an error.
                if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(searchField))
                {
                    SqlCondition += " AND";
                    this.txtKeyWords.Text = keywords;

                    string field = "";

                    if (!string.IsNullOrEmpty(searchField))
                    {
                        if (searchField == "1")
                        {
                            field = "Item_Name";
                        }
                        else if (searchField == "2")
                        {
                            field = "Item_Code";
                        }
                        else
                        {
                            throw new Exception("未知的searchField:" + searchField);
                        }
                    }

                    SqlCondition += " " + field;
                    // Quotes are doubled before the keyword goes into a string literal. With no
                    // searchtype value the match is a LIKE '%keyword%' substring match, and
                    // searchtype 2 compares for exact equality.
                    string sqlKeywords = keywords.Replace("'", "''");
                    //serachType为1：模糊查询；默认为1
                    //serachType为2：精确查询(用于会员卡转增的数据选择)
                    string searchType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                    if (!string.IsNullOrEmpty(searchType))
                    {
                        if (searchType == "1")
                        {
                            SqlCondition += " LIKE " + "'%" + sqlKeywords + "%'";
                        }
                        else if (searchType == "2")
                        {
                            SqlCondition += " ='" + sqlKeywords + "'";
                        }
                    }
                    else
                    {
                        SqlCondition += " LIKE " + "'%" + sqlKeywords + "%'";
                    }

                    //直接根据文本控件值,绑定查询条件
                    try
                    {
                        this.ddlSearchField.ClearSelection();
                        // FindByValue returns null for a value not in the list. The catch swallows
                        // the resulting exception and leaves the dropdown cleared.
                        this.ddlSearchField.Items.FindByValue(searchField).Selected = true;
                    }
                    catch { }

                    IfSearch = true;
                }

                //2、status状态值验证
                int status = this.context.GetIntFromQueryString("status");
                // The code treats -1 as no status filter. Any other integer becomes an unquoted
                // Status= clause.
                if (status != -1)
                {
                    SqlCondition += " AND Status=" + status;
                    IfSearch = true;

                    //直接根据文本控件值,绑定查询条件
                    try
                    {
                        // Same restore pattern as for the search field, applied to the status
                        // dropdown.
                        this.ddlGiftStatus.ClearSelection();
                        this.ddlGiftStatus.Items.FindByValue(status.ToString()).Selected = true;
                    }
                    catch { }
                }


                //3、item_type验证
                int itemType = this.context.GetIntFromQueryString("itemtype");
                // The item type follows the same rule: -1 means no filter, and any other integer
                // is appended unquoted.
                if (itemType != -1)
                {
                    SqlCondition += " AND Item_Type=" + itemType;
                    IfSearch = true;

                    //直接根据文本控件值,绑定查询条件
                    try
                    {
                        this.ddlItemType.ClearSelection();
                        this.ddlItemType.Items.FindByValue(itemType.ToString()).Selected = true;
                    }
                    catch { }
                }

                string category = SecurityHelper.FiltrateSqlInjectionCharacters(this.context.GetStringFromQueryString("category"));
                if (!string.IsNullOrEmpty(category))
                {
                    // The category code must match exactly, with quotes doubled inside the
                    // literal.
                    SqlCondition += " AND Category_Code='" + category.Replace("'", "''") + "'";
                    IfSearch = true;

                    //直接根据文本控件值,绑定查询条件
                    try
                    {
                        this.ddlCategory.ClearSelection();
                        this.ddlCategory.Items.FindByValue(category.ToString()).Selected = true;
                    }
                    catch { }
                }

                // RdCnt counts rows under the finished filter and gives the pager its total.
                RdCnt = gift.GetDataListCnt(SqlCondition);
            }
        }

        /// <summary>
        /// Loads one page ordered by RID ascending. Under the SQL2000 configuration the ORDER BY
        /// casts RID to int; otherwise RID is ordered as stored. It returns false with the error
        /// text in result, so Act renders nothing.
        /// </summary>
        private bool LoadMainData(int currPage)
        {
            try
            {
                string orderBy = PRINENOR.FX.Core.Config.DBConfig.DBVersion == PRINENOR.FX.Core.Config.DBVersion.SQL2000 ?
                    "cast(RID as int) ASC" : "RID ASC";
                DataTable dtGifts = gift.GetDataList(currPage, PageSize, SqlCondition, orderBy);
                BindDataAndPager(currPage, dtGifts);
                return true;
            }
            catch (Exception ex)
            {
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                //根据页码返回当前页数据
                //推荐使用"完整版的PageTo"，以便大多数统计信息查询时候，由于不设置RdCnt的结果而出错；特别是全局统计信息的统计，最好是使用"完整版的PageTo"重新生成一次当前页面。
                if (actName == "CompletePageTo")
                {
                    RdCnt = gift.GetDataListCnt(SqlCondition);
                }
                if (!LoadMainData(Int32.Parse(pageIndex)))
                {
                    return;
                }
                // On success, result carries the rendered repeater HTML; on failure, it already
                // holds the message set by LoadMainData.
                result = new PRINENOR.Utils.Control().RenderControl(RpMainData);
            }
            else
            {


                //customArg自定义参数规范：[操作到的记录ids]$[限制的记录ids]，其中有两项，之间以"$"为分隔符
                string opeLimitIds = customArg.Split(new char[] { '$' })[1]; //限制的记录ids
                string opeIds = customArg.Split(new char[] { '$' })[0];      //操作到的记录ids

                // An empty id list writes an ERROR| line and ends the response before any record
                // is touched.
                if (opeIds.Length == 0)
                {
                    Response.Write("ERROR|参数[ids]的长度为0!");
                    Response.End();
                }

                string[] arrId = opeIds.Split(new char[] { ',' });

                //只能操作当前列表范围（本店或全局）的礼品
                foreach (string id in arrId)
                {
                    int rid;
                    // Every id must parse as an integer and name a gift whose Shop_Code equals the
                    // scope in hfShopCode. One failing id refuses the whole action before any
                    // change: for ids "5,abc", id 5 is only read, and the action stops at "abc".
                    if (!Int32.TryParse(id, out rid) || gift.GetEntity(rid).Shop_Code != hfShopCode.Value)
                    {
                        result = "操作失败，选中的记录不属于当前列表！";
                        return;
                    }
                }

                //要操作的字段值
                string op_FieldValue = String.Empty;

                //删除需要判断是否存在关联性
                if (actName == "Del")
                {
                    // Deletion takes exactly one id, so opeIds can be parsed whole as a single
                    // integer. Any refusal reason from the business layer comes back through
                    // strErr.
                    if (arrId.Length > 1)
                    {
                        result = "每次只能选中一项进行删除！";
                        return;
                    }

                    try
                    {
                        string strErr = null;
                        if (!gift.Delete(Int32.Parse(opeIds), out strErr))
                        {
                            result = "删除失败：" + strErr;
                        }
                        else
                        {
                            result = "删除成功！";
                        }
                    }
                    catch (Exception ex)
                    {
                        result = "删除失败：" + ex.Message;
                    }
                }

                //批量启用
                else if (actName == "Enable")
                {
                    // Each id is updated on its own. A false return or an exception counts as one
                    // failure and the loop goes on, so for 3 ids with one failure the message
                    // reports 3 selected, 2 updated and 1 failed.
                    int okCnt = 0;
                    int errCnt = 0;

                    foreach (string id in arrId)
                    {
                        try
                        {
                            //启用
                            if (!gift.UpdateStatus(id, DictDataStatus.Enabled.ToString("d")))
                            {
                                errCnt++;
                            }
                            else
                            {
                                okCnt++;
                            }
                        }
                        catch (Exception)
                        {
                            errCnt++;
                        }
                    }
                    result = "操作完毕！共选中 " + arrId.Length + " 条记录，更新成功 " + okCnt + " 条，失败 " + errCnt + " 条！";
                }

                //批量停用
                else if (actName == "Disable")
                {
                    // Same per-id loop and counting as Enable, but writing the numeric Disabled
                    // status.
                    int okCnt = 0;
                    int errCnt = 0;

                    foreach (string id in arrId)
                    {
                        try
                        {
                            //停用
                            if (!gift.UpdateStatus(id, DictDataStatus.Disabled.ToString("d")))
                            {
                                errCnt++;
                            }
                            else
                            {
                                okCnt++;
                            }
                        }
                        catch (Exception)
                        {
                            errCnt++;
                        }
                    }
                    result = "操作完毕！共选中 " + arrId.Length + " 条记录，更新成功 " + okCnt + " 条，失败 " + errCnt + " 条！";
                }

                //批量为积分兑换礼品启用自动进销存管理动作
                else if (actName == "AutoStockManage_1")
                {
                    // Sets the auto stock management flag to the numeric Yes value for each id,
                    // counting successes and failures the same way.
                    int okCnt = 0;
                    int errCnt = 0;

                    foreach (string id in arrId)
                    {
                        try
                        {
                            //积分兑换礼品启用自动进销存管理动作
                            if (!gift.UpdateColumn_IsAutoStockManage(id, YesNo.Yes.ToString("d")))
                            {
                                errCnt++;
                            }
                            else
                            {
                                okCnt++;
                            }
                        }
                        catch (Exception)
                        {
                            errCnt++;
                        }
                    }
                    result = "操作完毕！共选中 " + arrId.Length + " 条记录，更新成功 " + okCnt + " 条，失败 " + errCnt + " 条！";
                }

                //批量为积分兑换礼品停用自动进销存管理动作
                else if (actName == "AutoStockManage_0")
                {
                    // Same loop with the numeric No value, which turns the flag off.
                    int okCnt = 0;
                    int errCnt = 0;

                    foreach (string id in arrId)
                    {
                        try
                        {
                            //积分兑换礼品停用自动进销存管理动作
                            if (!gift.UpdateColumn_IsAutoStockManage(id, YesNo.No.ToString("d")))
                            {
                                errCnt++;
                            }
                            else
                            {
                                okCnt++;
                            }
                        }
                        catch (Exception)
                        {
                            errCnt++;
                        }
                    }
                    result = "操作完毕！共选中 " + arrId.Length + " 条记录，更新成功 " + okCnt + " 条，失败 " + errCnt + " 条！";
                }

                //批量转换至全局字典（只有管理员有此权限，否则转换不成功）
                else if (actName == "ConvertToGlobal")
                {
                    //全局数据字典管理权限认证
                    if (!Privilege.HasGlobalDataPrivs(this.UserID))
                    {
                        // Converting requires the global-data privilege even from the shop list;
                        // without it nothing is converted.
                        result = "操作失败，您没有创建全局数据字典的权限！";
                        return;
                    }

                    int okCnt = 0;
                    int errCnt = 0;
                    string strErr = null;

                    // Each id is converted using the current employee's ShopCode and is counted
                    // like in the other bulk actions.
                    foreach (string id in arrId)
                    {
                        try
                        {
                            //转换至全局字典
                            if (!gift.ConvertToGlobal(id, this.ShopCode, out strErr))
                            {
                                errCnt++;
                            }
                            else
                            {
                                okCnt++;
                            }
                        }
                        catch (Exception)
                        {
                            errCnt++;
                        }
                    }

                    result = "操作完毕！共选中 " + arrId.Length + " 条记录，转换成功 " + okCnt + " 条，失败 " + errCnt + " 条！";
                }
            }

        }

        /// <summary>
        /// Exports every row matching the current SqlCondition, without paging and in the list's
        /// RID order, to a one-sheet Excel file named after the table.
        /// </summary>
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            //查询未分页的所有符合条件的记录
            string orderBy = PRINENOR.FX.Core.Config.DBConfig.DBVersion == PRINENOR.FX.Core.Config.DBVersion.SQL2000 ?
                    "cast(RID as int) ASC" : "RID ASC";
            DataTable dt_Export = gift.GetDataList(SqlCondition, orderBy);


            //自行决定Excel数据表格的字段内容，否则将显示所有数据库表格的所有字段
            DataTable dtExcel = new DataTable();
            dtExcel.TableName = "礼品字典";
            foreach (var item in new List<DataColumn>() { 
                new DataColumn(){ColumnName = "Category_Name",Caption="所属分类"}, //所属分类
                new DataColumn(){ColumnName = "Item_Code",Caption="礼品编码"},
                new DataColumn(){ColumnName = "Item_Name",Caption="礼品名称"},
                new DataColumn(){ColumnName = "Unit",Caption="单位"},
                new DataColumn(){ColumnName = "Cost_Points",Caption="兑换分值"},
                new DataColumn(){ColumnName = "Is_Auto_StockManage",Caption="自动库存管理"},
                new DataColumn(){ColumnName = "Create_Date",Caption="创建日期"},
                new DataColumn(){ColumnName = "Status",Caption="状态"},
                new DataColumn(){ColumnName = "Remark",Caption="备注"}
            })
            {
                // Each column is rebuilt from the template list, so only these nine columns and
                // their captions reach the file. The template columns were created without a type
                // and so keep the default string type.
                DataColumn dctemp = new DataColumn();
                dctemp.ColumnName = item.ColumnName;
                dctemp.DataType = item.DataType;
                dctemp.Caption = item.Caption;
                dtExcel.Columns.Add(dctemp);
            }

            foreach (DataRow dr in dt_Export.Rows)
            {
                DataRow excelRow = dtExcel.NewRow();
                foreach (DataColumn column in dtExcel.Columns)
                {
                    // Every listed column must exist in the query result, or the indexer throws
                    // and the export fails. Coded columns are then overwritten with display text.
                    excelRow[column.ColumnName] = dr[column.ColumnName];

                    if (column.ColumnName == "Item_Type")
                    {
                        excelRow[column.ColumnName] = GiftTypeConverter.Convert_Value_ToText(dr[column.ColumnName].ToString());
                    }
                    else if (column.ColumnName == "Is_Auto_StockManage")
                    {
                        // The stock flag and the status are stored as codes and are written out as
                        // text through their converters.
                        excelRow[column.ColumnName] = IsAutoStockManageConverter.Convert_Value_ToText(dr[column.ColumnName].ToString(), false);
                    }
                    else if (column.ColumnName == "Status")
                    {
                        excelRow[column.ColumnName] = PRINENOR.BizComponents.CommonEntities.Enums.DictDataStatusConverter.Convert_Value_ToText(dr[column.ColumnName].ToString());
                    }
                }
                dtExcel.Rows.Add(excelRow);
            }

            List<DataTable> dtList = new List<DataTable>();
            dtList.Add(dtExcel);
            //第一个参数：导出Excel文件名称；第二个参数：Excel表格里面的工作簿名(Sheet);第三个参数：要显示的字段列名
            ExcelHelper.ExportToExcel_AspNet(dtExcel.TableName, dtList, "");
        }


        /// <summary>
        /// Builds the filter as a query string and redirects, so the listing always comes from
        /// Page_Load's non-postback path. The keyword is URL-encoded, and placeholder text equal to
        /// the tooltip counts as empty.
        /// </summary>
        public void btnSearch_Click(object sender, System.EventArgs e)
        {
            string itemType = this.ddlItemType.SelectedValue;
            string category = this.ddlCategory.SelectedValue;
            string keywords = txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : txtKeyWords.Text.Trim();
            string searchField = this.ddlSearchField.SelectedValue;
            string searchType = "1";      //模糊查询
            string status = this.ddlGiftStatus.SelectedValue;

            string para = "itemtype=" + itemType + "&category=" + category + "&keywords=" + Server.UrlEncode(keywords) + "&searchfield=" + searchField + "&seachtype=" + searchType + "&status=" + status;
            string range = Request.QueryString["range"];
            // range is carried over so the redirect stays in the same scope. Without it, Page_Load
            // would treat the request as global and apply the privilege check.
            if (!string.IsNullOrEmpty(range))
                para += "&range=" + Server.UrlEncode(range);

            Response.Redirect(Request.CurrentExecutionFilePath + "?" + para, true);
        }

        /// <summary>
        /// Each filter dropdown change runs the same search redirect at once.
        /// </summary>
        protected void ddlItemType_SelectedIndexChanged(object sender, EventArgs e)
        {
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

        /// <summary>
        /// 加载礼品状态
        /// </summary>
        public void LoadGiftStatusItems()
        {
            // The first item has an empty value and serves as the no-filter choice. Each enum
            // value follows, with its converter text as the label and its number as the value;
            // iterating the values as int relies on the enum's int underlying type.
            this.ddlGiftStatus.Items.Add(new ListItem("项目状态", ""));
            Array items = Enum.GetValues(typeof(DictDataStatus));
            ListItem item;
            foreach (int statusValue in items)
            {
                item = new ListItem((PRINENOR.BizComponents.CommonEntities.Enums.DictDataStatusConverter.Convert_Value_ToText(statusValue.ToString())), statusValue.ToString());
                this.ddlGiftStatus.Items.Add(item);
            }
        }

        /// <summary>
        /// 加载项目类型
        /// </summary>
        public void LoadGiftTypeItems()
        {
            // Built the same way from GiftType, after a leading empty-valued prompt item.
            this.ddlItemType.Items.Add(new ListItem("项目类型", ""));
            Array items = Enum.GetValues(typeof(GiftType));
            ListItem item;
            foreach (int typeValue in items)
            {
                item = new ListItem((GiftTypeConverter.Convert_Value_ToText(typeValue.ToString())), typeValue.ToString());
                this.ddlItemType.Items.Add(item);
            }
        }

        /// <summary>
        /// 加载数据记录的所属分类，通常从基础数据表动态加载分类
        /// </summary>
        public void LoadGiftCategories()
        {
            this.ddlCategory.Items.Add(new ListItem("礼品分类", ""));

            // Categories are loaded with an empty condition and ordered by code. Each is listed by
            // name, with its code as the value that the category filter compares against.
            DataTable dt = new GiftCategory().GetDataList("", "Category_Code ASC");
            foreach (DataRow dr in dt.Rows)
            {
                string code = dr["Category_Code"].ToString();
                string name = dr["Category_Name"].ToString();
                this.ddlCategory.Items.Add(new ListItem(name, code));
            }
        }

        /// <summary>
        /// 可以在派生类重写以实现自定义的主数据显示控件。
        /// </summary>
        protected override Repeater RpMainData
        {
            get
            {
                return rpMain;
            }
        }
    }
}
