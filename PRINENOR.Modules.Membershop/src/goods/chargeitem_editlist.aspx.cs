/*
 * Lists charge items page by page, with filters, batch actions and Excel export. Page_Load picks
 * the scope from "range": "1" uses the current shop, and any other value uses shop code "000" and
 * needs the global-data privilege. On the first load it fills the dropdowns, builds
 * base.SqlCondition from query-string filters and sets RdCnt. Searching and changing a dropdown
 * never query directly: they redirect with the criteria in the query string, and Page_Load
 * rebuilds the condition. Act handles paging, rendering rpMain through LoadMainData, and batch
 * actions on selected record ids after checking that each one belongs to the listed shop. Export
 * reuses the same condition.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.FX.WebBase;
using PRINENOR.FX.Core;
using Dalrora.UPMS.API;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core;
using PRINENOR.BizComponents.CommonEntities;
using PRINENOR.BizComponents.SystemBasic.Entities.Enums.ChargeItem;
using SELF = PRINENOR.BizComponents.SystemBasic.Entities.Enums.ChargeItem;

namespace PRINENOR.Modules.Membershop.goods
{
    /// <summary>
    /// ChargeItem - 列表
    /// </summary> 
    public partial class chargeitem_editlist : BasePage_EditList_Pager_NoFresh
    {
        #region ==============私有变量=============

        /// <summary>
        /// Data access object shared by the page load, paging, batch actions and export.
        /// </summary>
        ChargeItem chargeItem = new ChargeItem();

        #endregion
        #region ==========加载数据=================
        /// <summary>
        /// 页面加载事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Page_Load(object sender, EventArgs e)
        {
            // Only the exact value "1" selects the current shop; a missing or any other value
            // falls through to the shop code "000" list.
            string scope = this.Request.QueryString["range"];
            if (!string.IsNullOrEmpty(scope) && scope.ToLower() == "1")
            {
                this.hfShopCode.Value = base.ShopCode;
            }
            else
            {
                // The "000" list is for users with HasGlobalDataPrivs; anyone else receives a text
                // message and the response ends before any data is loaded.
                this.hfShopCode.Value = "000";
                if (!Privilege.HasGlobalDataPrivs(this.UserID))
                {
                    Response.Write("您没有管理全局经营项目字典的权限！");
                    Response.End();
                }
            }
            // The filter condition is built once here on a first GET, and the record count RdCnt
            // is computed from the finished condition at the end of this block.
            if (!Page.IsPostBack)
            {
                LoadChargeItemCategories();
                LoadChargeItemTypeItems();
                LoadChargeItemStatusItems();
                LoadChargeItemIsSupportAppointmentItems();

                //设置隐藏域的值为当前页码（当页码数超过最大页时,给的新页码不是最大页,所以隐藏域应该被记录）
                base.SaveCurrentPageIndex(this.hfCurrPage);
                
                // IfSearch stays false unless one of the filters below actually adds a clause.
                base.IfSearch = false;

                //组织一个初始的SQL查询条件语句
                base.SqlCondition = "Item_Code<>'00000' AND Item_Code<>'00001' AND Item_Code<>'00002' AND Shop_Code='"+hfShopCode.Value+"'"; 
                //读取查询参数
                     string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);//关键字
                     // The keyword and field values pass through FiltrateSqlInjectionCharacters,
                     // and the keyword is also quoted again with EscapeSqlLiteral where it is
                     // placed in the SQL.
                     string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);//搜索字段
                     
                    // A keyword filter is added only when both the keyword and the search field
                    // are present. searchfield=1 searches Item_Name, 2 searches Item_Code, and any
                    // other value throws, which nothing here catches.
                    if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(searchField))
                    {
                        // The clause is built in pieces. With keywords=tea, searchfield=1 and no
                        // searchtype, the condition gains " AND Item_Name LIKE '%tea%'".
                        base.SqlCondition += " AND";
                        this.txtKeyWords.Text = keywords;
                        string fieldName = "";
                        if (!string.IsNullOrEmpty(searchField))
                        {
                            //按名称
                            if (searchField == "1")
                            {
                                fieldName = "Item_Name";
                            }
                            //按代码
                            else if (searchField == "2")
                            {
                                fieldName = "Item_Code";
                            }
                            else
                                throw new Exception("未知的searchField:" + searchField);
                        }

                        base.SqlCondition += " " + fieldName;

                        string[] HeadAndTail = { "", "" };
                        // searchtype=1 gives a LIKE match with wildcards on both sides, 2 gives an
                        // exact match, and a missing value falls back to LIKE.
                        string searchType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);//搜索方式
                        if (!string.IsNullOrEmpty(searchType))
                        {
                            //模糊搜索
                            if (searchType == "1")
                            {
                                base.SqlCondition += " LIKE '%" + EscapeSqlLiteral(keywords) + "%'";
                            }
                            //精确搜索
                            else if (searchType == "2")
                            {
                                base.SqlCondition += " ='" + EscapeSqlLiteral(keywords) + "'";
                            }
                        }
                        else
                        {
                            //默认为模糊查询
                            base.SqlCondition += " LIKE '%" + EscapeSqlLiteral(keywords) + "%'";
                        }

                        //设置查询字段状态
                        try
                        {
                            ddlSearchField.ClearSelection();
                            // FindByValue returns null when no entry has that value; the resulting
                            // exception is swallowed, which leaves the dropdown with nothing
                            // selected.
                            ddlSearchField.Items.FindByValue(searchField).Selected = true;
                        }
                        catch { }
                        base.IfSearch = true;
                    }

                    //读取状态参数 
                    int status = context.GetIntFromQueryString("status");
                    // A value of -1 means no status filter. Any other integer is appended as an
                    // unquoted number.
                    if (status != -1)
                    {
                        base.SqlCondition += " AND Status=" + status.ToString();
                        base.IfSearch = true;

                        //设置查询字段状态
                        try
                        {
                            ddlChargeItemStatus.ClearSelection();
                            ddlChargeItemStatus.Items.FindByValue(status.ToString()).Selected = true;
                        }
                        catch { }
                    }
                    //读取商品类型参数
                    int itemType = context.GetIntFromQueryString("itemtype");
                    // The item type filter follows the same rule: -1 skips it, and any other
                    // integer is appended as an unquoted number.
                    if (itemType != -1)
                    {
                        base.SqlCondition += " AND Item_Type=" + itemType.ToString();
                        base.IfSearch = true;

                        //设置查询字段状态
                        try
                        {
                            ddlItemType.ClearSelection();
                            ddlItemType.Items.FindByValue(itemType.ToString()).Selected = true;
                        }
                        catch { }
                    }

                    //读取分类参数
                    string categoryCode = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("category"));
                    if (!string.IsNullOrEmpty(categoryCode))
                    {
                        // A leaf category filters on its own code. Any other category is expanded
                        // to every category whose Category_Path contains "|code|", together with
                        // the category itself.
                        var cat = PRINENOR.BizComponents.SystemBasic.DataInterface.ChargeItemCategory.GetEntity(categoryCode);
                        //节点属性（0非末梢节点|1末梢节点）
                        if (cat.IsLastNode == BizComponents.CommonEntities.Enums.YesNo.Yes.ToString("d"))
                        {
                            base.SqlCondition += " AND Category_Code='" + EscapeSqlLiteral(categoryCode) + "'";
                            base.IfSearch = true;
                        }
                        else
                        {
                            List<string> listSubNodeCondition = new List<string>();

                            // For code C1, the pattern '%|C1|%' matches any path that contains
                            // |C1| anywhere, so categories at every depth below it are found,
                            // ordered by Order_Index.
                            var subList = PRINENOR.BizComponents.SystemBasic.DataInterface.ChargeItemCategory.GetDataList("Category_Path LIKE '%|" + EscapeSqlLiteral(categoryCode) + "|%'", "Order_Index ASC");
                            foreach (DataRow sub in subList.Rows)
                            {
                                var code = sub["Category_Code"].ToString();
                                listSubNodeCondition.Add("'" + EscapeSqlLiteral(code) + "'");
                            }

                            // If the expansion finds no rows, no category clause is added, so the
                            // list is not limited by category.
                            if (listSubNodeCondition.Count > 0)
                            {
                                //精确指定：查询当前分类下，子节点的包括当前分类的商品
                                base.SqlCondition += " AND (Category_Code='" + EscapeSqlLiteral(categoryCode) + "' OR Category_Code IN(" + string.Join(",", listSubNodeCondition.ToArray()) + "))";
                                base.IfSearch = true;
                            }
                        }

                        //设置查询字段状态
                        try
                        {
                            ddlCategory.ClearSelection();
                            ddlCategory.Items.FindByValue(categoryCode).Selected = true;
                        }
                        catch { }
                    }

                    //读取预约状态参数
                    string appointmentSupport = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("appointmentsupport"));
                    int appointmentSupportValue;
                    // The appointment filter applies only when the value parses as an integer; the
                    // empty "no filter" entry from the dropdown is skipped here.
                    if (!string.IsNullOrEmpty(appointmentSupport) && int.TryParse(appointmentSupport, out appointmentSupportValue))
                    {
                        base.SqlCondition += " AND Is_Support_Appointment=" + appointmentSupportValue.ToString();
                        base.IfSearch = true;

                        //设置查询字段状态
                        try
                        {
                            ddlIsSupportAppointment.ClearSelection();
                            ddlIsSupportAppointment.Items.FindByValue(appointmentSupport.ToString()).Selected = true;
                        }
                        catch { }
                    }     

                //获取信息总数量
                 base.RdCnt = chargeItem.GetDataListCnt(base.SqlCondition);
            }
        }

        /// <summary>
        /// 加载指定页的数据并绑定
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <returns>是否成功</returns>
        private bool LoadMainData(int currPage)
        {
            try
            {
                // On SQL2000 the sort casts RID to int; on other versions it sorts RID directly.
                // The export uses the same choice.
                string sortField = FX.Core.Config.DBConfig.DBVersion == FX.Core.Config.DBVersion.SQL2000 ? "cast(RID as int) ASC" : "RID ASC";
                // Fetches one page of PageSize rows for the saved condition and hands it to the
                // base class to bind the repeater and pager.
                DataTable dt = chargeItem.GetDataList(currPage, PageSize, base.SqlCondition, sortField);
                base.BindDataAndPager(currPage, dt);
                return true;
            }
            catch (Exception ex)
            {
                // The error text goes into result, and returning false makes Act stop before
                // rendering.
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 转义SQL字符串常量中的单引号
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            // Doubles single quotes so a value can sit inside a '...' SQL literal: O'Brien becomes
            // O''Brien, and null is returned unchanged.
            return value == null ? value : value.Replace("'", "''");
        }
        #endregion

        /// <summary>
        /// 外部事件(注意：如果特殊情况下！，正常的方法解决时，再使用此外部事件重载)
        /// </summary>
        /// <param name="actName">事件名称</param>
        /// <param name="customArg">附加参数</param>
        /// <param name="pageIndex">当前页码</param>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            //当翻页时
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                //翻页到
                if (actName == "CompletePageTo")
                {
                    //重新计算总记录数，并记录当前总数（供下次翻页时使用）
                     base.RdCnt = chargeItem.GetDataListCnt(base.SqlCondition);
                }

                //读取数据
                if (LoadMainData(int.Parse(pageIndex)) == false) { return; }
                // The rendered HTML of rpMain becomes the reply for paging requests.
                result = new PRINENOR.Utils.Control().RenderControl(this.rpMain);
            }
            else
            {
                // customArg is split on '$'. The part before it is the comma-separated list of
                // record ids, so "12,15$x" gives ids "12,15". The argument must contain a '$',
                // because index 1 is read.
                string fileIds = customArg.Split('$')[1];
                string ids = customArg.Split('$')[0];

                // An empty id list writes an ERROR line and ends the response.
                if (ids.Length == 0)
                {
                    Response.Write("ERROR|参数[ids]的长度为0!");
                    Response.End();
                }
                string[] id = ids.Split(',');

                //只能操作当前列表范围（本店或全局）的项目
                foreach (string itemId in id)
                {
                    int rid;
                    // Every selected id must parse as an int and belong to the shop code of the
                    // current list. One failure aborts the whole action before any record is
                    // changed.
                    if (!int.TryParse(itemId, out rid) || this.chargeItem.GetEntity(rid).Shop_Code != this.hfShopCode.Value)
                    {
                        result = "操作失败，选中的记录不属于当前列表！";
                        return;
                    }
                }
                string msg = string.Empty;

                #region ================================ 执 行 动 作 =========================
                //删除
                if (actName == "Del")
                {
                    // Delete accepts exactly one id, which is why int.Parse can take the whole ids
                    // string.
                    if (id.Length > 1)
                    {
                        result = "每次只能选中一项进行删除！";
                        return;
                    }

                    try
                    {
                        string errMsg = null;
                        // A false return carries the reason in errMsg. A thrown exception is
                        // reported the same way, through the catch below.
                        if (!this.chargeItem.Delete(int.Parse(ids),out errMsg))
                        {
                            result = "删除失败：" + errMsg;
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
                //启用
                if (actName == "Enable")
                {
                    // Batch pattern used from here on: each id is updated on its own, and a false
                    // return or an exception counts as one failure. With 3 selected, 2 updated and
                    // 1 failed, the reply reads 3 / 2 / 1.
                    int success = 0, fail = 0;
                    foreach (string itemId in id)
                    {
                        try
                        {
                            // Sets Status to the Enabled value of DictDataStatus, passed as its
                            // decimal string.
                            if (!chargeItem.UpdateStatus(itemId, BizComponents.CommonEntities.Enums.DictDataStatus.Enabled.ToString("d")))
                            {
                                fail++;
                            }
                            else
                            {
                                success++;
                            }
                        }
                        catch (Exception ex)
                        {
                            fail++;
                        }
                    }

                    result = "操作完毕！共选中 " + id.Length.ToString() + " 条记录，更新成功 " + success.ToString() + " 条，失败 " + fail.ToString() + " 条！";
                }
                //禁用
                if (actName == "Disable")
                {
                    int success = 0, fail = 0;
                    foreach (string itemId in id)
                    {
                        try
                        {
                            // Same as enabling, but with the Disabled status value.
                            if (!chargeItem.UpdateStatus(itemId, BizComponents.CommonEntities.Enums.DictDataStatus.Disabled.ToString("d")))
                            {
                                fail++;
                            }
                            else
                            {
                                success++;
                            }
                        }
                        catch (Exception ex)
                        {
                            fail++;
                        }
                    }

                    result = "操作完毕！共选中 " + id.Length.ToString() + " 条记录，更新成功 " + success.ToString() + " 条，失败 " + fail.ToString() + " 条！";

                }

                //允许自动库存管理
                if (actName == "AutoStockManage_1")
                {
                    int success = 0, fail = 0;
                    foreach (string itemId in id)
                    {
                        try
                        {
                            // Turns automatic stock management on by writing the YesNo.Yes value.
                            if (!chargeItem.UpdateColumn_IsAutoStockManage(itemId, BizComponents.CommonEntities.Enums.YesNo.Yes.ToString("d")))
                            {
                                fail++;
                            }
                            else
                            {
                                success++;
                            }
                        }
                        catch (Exception ex)
                        {
                            fail++;
                        }
                    }

                    result = "操作完毕！共选中 " + id.Length.ToString() + " 条记录，更新成功 " + success.ToString() + " 条，失败 " + fail.ToString() + " 条！";
                }

                //禁止自动库存管理
                if (actName == "AutoStockManage_0")
                {
                    int success = 0, fail = 0;
                    foreach (string itemId in id)
                    {
                        try
                        {
                            // Turns automatic stock management off by writing the YesNo.No value.
                            if (!chargeItem.UpdateColumn_IsAutoStockManage(itemId, BizComponents.CommonEntities.Enums.YesNo.No.ToString("d")))
                            {
                                fail++;
                            }
                            else
                            {
                                success++;
                            }
                        }
                        catch (Exception ex)
                        {
                            fail++;
                        }
                    }

                    result = "操作完毕！共选中 " + id.Length.ToString() + " 条记录，更新成功 " + success.ToString() + " 条，失败 " + fail.ToString() + " 条！";
                }

                //启用设备ID
                if (actName == "DeviceIDEnabled_1")
                {
                    int success = 0, fail = 0;
                    foreach (string itemId in id)
                    {
                        try
                        {
                            // Turns device IDs on for each item by writing YesNo.Yes. The donation
                            // page checks this flag for product lines that arrive without device
                            // IDs.
                            if (!chargeItem.UpdateColumn_IsDeviceIDEnabled(itemId, BizComponents.CommonEntities.Enums.YesNo.Yes.ToString("d")))
                            {
                                fail++;
                            }
                            else
                            {
                                success++;
                            }
                        }
                        catch (Exception ex)
                        {
                            fail++;
                        }
                    }

                    result = "操作完毕！共选中 " + id.Length.ToString() + " 条记录，更新成功 " + success.ToString() + " 条，失败 " + fail.ToString() + " 条！";
                }

                //禁止设备ID
                if (actName == "DeviceIDEnabled_0")
                {
                    int success = 0, fail = 0;
                    foreach (string itemId in id)
                    {
                        try
                        {
                            // Turns device IDs off by writing YesNo.No.
                            if (!chargeItem.UpdateColumn_IsDeviceIDEnabled(itemId, BizComponents.CommonEntities.Enums.YesNo.No.ToString("d")))
                            {
                                fail++;
                            }
                            else
                            {
                                success++;
                            }
                        }
                        catch (Exception ex)
                        {
                            fail++;
                        }
                    }

                    result = "操作完毕！共选中 " + id.Length.ToString() + " 条记录，更新成功 " + success.ToString() + " 条，失败 " + fail.ToString() + " 条！";
                }

                //支持预约
                if (actName == "AppointmentSupport_1")
                {
                    int success = 0, fail = 0;
                    foreach (string itemId in id)
                    {
                        try
                        {
                            // Marks each item as supporting appointments. This is the column the
                            // appointmentsupport filter in Page_Load searches on.
                            if (!chargeItem.UpdateColumn_IsSupportAppointment(itemId, BizComponents.CommonEntities.Enums.YesNo.Yes.ToString("d")))
                            {
                                fail++;
                            }
                            else
                            {
                                success++;
                            }
                        }
                        catch (Exception ex)
                        {
                            fail++;
                        }
                    }

                    result = "操作完毕！共选中 " + id.Length.ToString() + " 条记录，更新成功 " + success.ToString() + " 条，失败 " + fail.ToString() + " 条！";
                }

                //不支持预约
                if (actName == "AppointmentSupport_0")
                {
                    int success = 0, fail = 0;
                    foreach (string itemId in id)
                    {
                        try
                        {
                            // Marks each item as not supporting appointments.
                            if (!chargeItem.UpdateColumn_IsSupportAppointment(itemId, BizComponents.CommonEntities.Enums.YesNo.No.ToString("d")))
                            {
                                fail++;
                            }
                            else
                            {
                                success++;
                            }
                        }
                        catch (Exception ex)
                        {
                            fail++;
                        }
                    }

                    result = "操作完毕！共选中 " + id.Length.ToString() + " 条记录，更新成功 " + success.ToString() + " 条，失败 " + fail.ToString() + " 条！";
                }


                //发布到门户
                if (actName == "ReleasedToPortal_1")
                {
                    int success = 0, fail = 0;
                    foreach (string itemId in id)
                    {
                        try
                        {
                            // Marks each item as released to the portal by writing YesNo.Yes.
                            if (!chargeItem.UpdateColumn_IsReleasedToPortal(itemId, BizComponents.CommonEntities.Enums.YesNo.Yes.ToString("d")))
                            {
                                fail++;
                            }
                            else
                            {
                                success++;
                            }
                        }
                        catch (Exception ex)
                        {
                            fail++;
                        }
                    }

                    result = "操作完毕！共选中 " + id.Length.ToString() + " 条记录，更新成功 " + success.ToString() + " 条，失败 " + fail.ToString() + " 条！";
                }

                //从门户撤销
                if (actName == "ReleasedToPortal_0")
                {
                    int success = 0, fail = 0;
                    foreach (string itemId in id)
                    {
                        try
                        {
                            // Withdraws each item from the portal by writing YesNo.No.
                            if (!chargeItem.UpdateColumn_IsReleasedToPortal(itemId, BizComponents.CommonEntities.Enums.YesNo.No.ToString("d")))
                            {
                                fail++;
                            }
                            else
                            {
                                success++;
                            }
                        }
                        catch (Exception ex)
                        {
                            fail++;
                        }
                    }

                    result = "操作完毕！共选中 " + id.Length.ToString() + " 条记录，更新成功 " + success.ToString() + " 条，失败 " + fail.ToString() + " 条！";
                }

                //转为全局
                if (actName == "ConvertToGlobal")
                {
                    // The privilege is checked again here because a shop-scope list (range=1)
                    // skips the check in Page_Load.
                    if (!Privilege.HasGlobalDataPrivs(this.UserID))
                    {
                        result = "操作失败，您没有创建全局数据字典的权限！";
                        return;
                    }

                    int success = 0, fail = 0;
                    string ConvertToGlobal_NewItemCode_Out = null;

                    foreach (string itemId in id)
                    {
                        try
                        {
                            // Each item is converted with the current shop code. The new item code
                            // returned through the out parameter is overwritten on each pass and
                            // is not reported.
                            if (!chargeItem.ConvertToGlobal(itemId, base.ShopCode, out ConvertToGlobal_NewItemCode_Out))
                            {
                                fail++;
                            }
                            else
                            {
                                success++;
                            }
                        }
                        catch (Exception ex)
                        {
                            fail++;
                        }
                    }

                    result = "操作完毕！共选中 " + id.Length.ToString() + " 条记录，转换成功 " + success.ToString() + " 条，失败 " + fail.ToString() + " 条！";
                }

            }

            #endregion
        }

        /// <summary>
        /// 导出到Excel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            // The export uses the same condition as the list but fetches every matching row, not
            // one page.
            string sortField = FX.Core.Config.DBConfig.DBVersion == FX.Core.Config.DBVersion.SQL2000 ? "cast(RID as int) ASC" : "RID ASC";
            DataTable dt = chargeItem.GetDataList(base.SqlCondition, sortField);
            DataTable dtToExport = new DataTable();

            //设置表名
            dtToExport.TableName = "商品字典";

            //添加列
            var toExportColumnsInfo = new List<DataColumn>()
            {
                new DataColumn(){ColumnName = "Item_Type",Caption="项目类型"},
                new DataColumn(){ColumnName = "Category_Name",Caption="所属分类"},
                new DataColumn(){ColumnName = "Item_Code",Caption="项目编码"},
                new DataColumn(){ColumnName = "Item_Name",Caption="项目名称"},
                new DataColumn(){ColumnName = "Unit",Caption="项目单位"},
                new DataColumn(){ColumnName = "Price",Caption="项目单价"},
                new DataColumn(){ColumnName = "Commision_Type",Caption="提成类型"},
                new DataColumn(){ColumnName = "Commision_XS",Caption="提成系数"},
                new DataColumn(){ColumnName = "Member_Discount",Caption="会员折扣"},
                new DataColumn(){ColumnName = "Remark",Caption="项目内涵"},
                new DataColumn(){ColumnName = "Is_Auto_StockManage",Caption="自动库存管理"},
                new DataColumn(){ColumnName = "Is_DeviceID_Enabled",Caption="是否启用设备ID"},
                new DataColumn(){ColumnName = "Is_Support_Appointment",Caption="是否支持预约"},
                 new DataColumn(){ColumnName = "Min_Level_Number",Caption="库存低位警戒线"},
                new DataColumn(){ColumnName = "Create_Date",Caption="创建日期"},
                new DataColumn(){ColumnName = "Status",Caption="状态"},
            };
            // The template columns set no DataType, so each copied column keeps the DataColumn
            // default of string. The coded columns can therefore hold display text.
            foreach (var columnInfo in toExportColumnsInfo)
            {
                var newCol = new DataColumn();
                newCol.ColumnName = columnInfo.ColumnName;
                newCol.DataType = columnInfo.DataType;
                newCol.Caption = columnInfo.Caption;
                dtToExport.Columns.Add(newCol);
            }

            //加载数据
            foreach (DataRow row in dt.Rows)
            {
                var newRow = dtToExport.NewRow();
                foreach (DataColumn col in dtToExport.Columns)
                {
                    // The raw value is copied first. For coded columns it is then replaced by the
                    // converter's display text, while other columns keep the value unchanged.
                    newRow[col.ColumnName] = row[col.ColumnName];

                    if(col.ColumnName == "Item_Type")
                    {
                        newRow[col.ColumnName] = ItemTypeConverter.Convert_Value_ToText(row[col.ColumnName].ToString());
                    }
                    else if(col.ColumnName == "Commision_Type")
                    {
                        newRow[col.ColumnName] = CommisionTypeConverter.Convert_Value_ToText(row[col.ColumnName].ToString());
                    }
                    else if(col.ColumnName == "Is_Auto_StockManage")
                    {
                        newRow[col.ColumnName] = PRINENOR.Modules.Membershop.Core.Enums.StockManage.IsAutoStockManageConverter.Convert_Value_ToText(row[col.ColumnName].ToString(), false);
                    }
                    else if(col.ColumnName == "Status")
                    {
                        newRow[col.ColumnName] = PRINENOR.BizComponents.CommonEntities.Enums.DictDataStatusConverter.Convert_Value_ToText(row[col.ColumnName].ToString());

                    }
                    else if(col.ColumnName == "Is_DeviceID_Enabled")
                    {
                        newRow[col.ColumnName] = PRINENOR.BizComponents.CommonEntities.Enums.YesNoConverter.Convert_Value_ToText(row[col.ColumnName].ToString(), false);
                    }
                    else if (col.ColumnName == "Is_Support_Appointment")
                    {
                        newRow[col.ColumnName] = PRINENOR.BizComponents.CommonEntities.Enums.YesNoConverter.Convert_Value_ToText(row[col.ColumnName].ToString(), false);
                    }
                }
                dtToExport.Rows.Add(newRow);
            }

            //导出
            List<DataTable> tableList = new List<DataTable>();
            tableList.Add(dtToExport);

            // The single table is exported as a workbook named after the table.
            ExcelHelper.ExportToExcel_AspNet(dtToExport.TableName, tableList, "");
        }

        #region ==========查询======================
        /// <summary>
        /// 查询（检索）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            string itemType = this.ddlItemType.SelectedValue;//项目类型
            string categoryCode = this.ddlCategory.SelectedValue;
            // Text equal to the keyword tooltip is treated as no keyword.
            string keywords = this.txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : this.txtKeyWords.Text.Trim();//关键字
            string searchField = this.ddlSearchField.SelectedValue;//搜索字段

            //查询方式（默认模糊查询）
            string searchType = "1";

            //查询状态
            string status = this.ddlChargeItemStatus.SelectedValue;

            //预约
            string appointmentSupport = ddlIsSupportAppointment.SelectedValue;

            // All criteria go into the query string so that Page_Load can rebuild the condition
            // from it; only the keyword and range are URL-encoded.
            string searchCondition = "itemtype=" + itemType
                + "&category=" + categoryCode
                + "&keywords=" + Server.UrlEncode(keywords)
                + "&searchfield=" + searchField
                + "&seachtype=" + searchType
                + "&status=" + status
                + "&appointmentsupport=" + appointmentSupport;

            //如果分页数不是默认的，使其继续保持
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                // A non-default page size and the list scope are carried over, so the redirect
                // keeps the same page size and the same shop or global list.
                searchCondition += "&pagesize=" + Request.QueryString["pagesize"];
            }
            if (!string.IsNullOrEmpty(Request.QueryString["range"]))
            {
                searchCondition += "&range=" + Server.UrlEncode(Request.QueryString["range"]);
            }

            // Redirects with the response ended, so the page runs again as a GET and Page_Load
            // builds the new filter.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + searchCondition, true);
        }
        #endregion

        /// <summary>
        /// Each filter dropdown change runs the same redirect as the search button, so the filter
        /// takes effect at once.
        /// </summary>
        protected void ddlItemType_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.btnSearch_Click(sender, e);
        }

        protected void ddlCategory_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.btnSearch_Click(sender, e);
        }

        protected void ddlChargeItemStatus_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.btnSearch_Click(sender, e);
        }

        protected void ddlIsSupportAppointment_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.btnSearch_Click(sender, e);
        }

        /// <summary>
        /// 加载项目状态
        /// </summary>
        public void LoadChargeItemStatusItems()
        {
            // The first entry has an empty value, which stands for no status filter.
            ddlChargeItemStatus.Items.Add(new ListItem("项目状态", ""));
            Array arrStatus = Enum.GetValues(typeof(PRINENOR.BizComponents.CommonEntities.Enums.DictDataStatus));

            ListItem one;
            foreach (int status in arrStatus)
            {
                one = new ListItem(PRINENOR.BizComponents.CommonEntities.Enums.DictDataStatusConverter.Convert_Value_ToText(status.ToString()), status.ToString());
                ddlChargeItemStatus.Items.Add(one);
            }
        }

        /// <summary>
        /// 加载预约状态
        /// </summary>
        public void LoadChargeItemIsSupportAppointmentItems()
        {
            // The empty first entry fails int.TryParse in Page_Load, so choosing it applies no
            // appointment filter.
            ddlIsSupportAppointment.Items.Add(new ListItem("是否支持预约", ""));

            Array arrStatus = Enum.GetValues(typeof(PRINENOR.BizComponents.CommonEntities.Enums.YesNo));
            
            ListItem one;
            foreach (int status in arrStatus)
            {
                one = new ListItem(PRINENOR.BizComponents.CommonEntities.Enums.YesNoConverter.Convert_Value_ToText(status.ToString(),false), status.ToString());
                ddlIsSupportAppointment.Items.Add(one);
            }
        }

        /// <summary>
        /// 加载项目类型
        /// </summary>
        public void LoadChargeItemTypeItems()
        {
            // The empty first entry stands for no item type filter. Each enum value is listed as
            // its decimal string, the same form Page_Load appends to the SQL.
            ddlItemType.Items.Add(new ListItem("项目类型", ""));

            Array arrStatus = Enum.GetValues(typeof(PRINENOR.BizComponents.SystemBasic.Entities.Enums.ChargeItem.ItemType));

            ListItem one;
            foreach (int status in arrStatus)
            {
                one = new ListItem(PRINENOR.BizComponents.SystemBasic.Entities.Enums.ChargeItem.ItemTypeConverter.Convert_Value_ToText(status.ToString()), status.ToString());
                ddlItemType.Items.Add(one);
            }
        }

        /// <summary>
        /// 加载项目分类
        /// </summary>
        public void LoadChargeItemCategories()
        {
            PRINENOR.BizComponents.SystemBasic.DataInterface.ChargeItemCategory.GetDropdownList(this.ddlCategory, "项目分类", "", true, false);
        }

        /// <summary>
        /// 指定明细绑定控件对象
        /// </summary>
        protected override Repeater RpMainData
        {
            // Gives the base page rpMain as the repeater this override asks for.
            get { return this.rpMain; }
        }
    }
}
