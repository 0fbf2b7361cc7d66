/*
 * Lists navigation menu items page by page and lets an admin filter, reorder, delete, enable or
 * disable them. A first, non-postback load fills the drop-downs, turns the itemtype, itemstatus
 * and keywords query values into SqlCondition, and sets RdCnt to the record count. The overridden
 * Act loads and renders page rows for PageTo or CompletePageTo; other action names run bulk
 * actions on the selected ids and leave a summary in result. Search and drop-down changes redirect
 * with the filters in the query string, and an act=updateOrderIndex request saves posted order
 * numbers as an AJAX call.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using PRINENOR.Modules.Shop.Core.Business.Basic;
using PRINENOR.Modules.Shop.Core.Config;
using PRINENOR.Modules.Shop.Core.Enums.NavMenuItem;
using PRINENOR.Modules.Shop.Core.Enums;

namespace PRINENOR.Modules.Shop.Admin.cm
{
    /// <summary>
    /// navmenuitem_editlist 的摘要说明。
    /// </summary>
    public partial class navmenuitem_editlist : WebBase.BasePage_EditList_Pager_NoFresh
    {
        #region 定义变量
        /// <summary>
        /// A single NavMenuItem business object serves every query and update made during a
        /// request.
        /// </summary>
        private Core.Business.Basic.NavMenuItem menuItem = new Core.Business.Basic.NavMenuItem();
        #endregion

        #region PageLoad
        /// <summary>
        /// A non-empty "act" value turns the request into an AJAX call that replies and returns;
        /// otherwise the first load sets up the filters and the record count.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            //AJAX异步执行的操作
            string actType = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(actType))
            {
                // Starting from false, an unmatched act value ends in ResponseError with a message
                // naming it.
                bool result = false;
                string resultInfo = null;
                #region 异步处理
                switch (actType)
                {
                    case "updateOrderIndex"://更新
                        result = UpdateOrderIndex(out resultInfo);
                        break;
                    default:
                        break;
                }
                if (result)
                {
                    ResponseOk();
                }
                else
                {
                    if (string.IsNullOrEmpty(resultInfo))
                    {
                        resultInfo = "未知的参数值：act=" + actType;
                    }
                    ResponseError(resultInfo);
                }
                return;
                #endregion
            }

            if (!Page.IsPostBack)// 第一次读页面
            {
                #region 绑定数据
                // The drop-downs are filled before the filters below, because selecting a
                // query-string value needs the items to exist already.
                LoadSiteTypeItems();
                LoadItemTypeItems();
                LoadItemStatusItems();
                //记忆当前页
                SaveCurrentPageIndex(this.hfCurrPage);
                // IfSearch records whether any filter was applied.
                IfSearch = false;

                // The always-true seed lets every filter append " AND ..." unconditionally;
                // keywords "home" with itemtype "2" yield "1>0 AND Item_Name LIKE '%home%' AND
                // Item_Type='2'". Act reads the finished string again when paging.
                SqlCondition = "1>0";
                //关键字查询
                string keywords = PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                if (!string.IsNullOrEmpty(keywords))
                {
                    // Single quotes are doubled after filtering, and the filtered keyword is
                    // echoed back into the search box.
                    SqlCondition = SqlCondition + " AND Item_Name LIKE '%" + keywords.Replace("'", "''") + "%'";
                    this.txtKeyWords.Text = keywords;
                    IfSearch = true;
                }
                //菜单类型
                string itemType = PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("itemtype"));
                if (!string.IsNullOrEmpty(itemType))
                {
                    SqlCondition = SqlCondition + " AND Item_Type='" + itemType.Replace("'", "''") + "'";
                    IfSearch = true;
                    // FindByValue returns null when no item has the value, so setting Selected
                    // throws, and the empty catch leaves the list with nothing selected; the
                    // filter itself still applies.
                    try
                    {
                        this.ddlItemType.ClearSelection();
                        this.ddlItemType.Items.FindByValue(itemType).Selected = true;
                    }
                    catch { ;}
                }
                //状态
                string itemStatus = PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("itemstatus"));
                if (!String.IsNullOrEmpty(itemStatus))
                {
                    SqlCondition = SqlCondition + " AND Status='" + itemStatus.Replace("'", "''") + "'";
                    IfSearch = true;
                    // The status list is handled like the type list above.
                    try
                    {
                        this.ddlItemStatus.ClearSelection();
                        this.ddlItemStatus.Items.FindByValue(itemStatus).Selected = true;
                    }
                    catch { ;}
                }

                //取总记录数
                base.RdCnt = menuItem.GetDataListCnt(SqlCondition);
                #endregion
            }
        }
        #endregion

        #region LoadMainData
        /// <summary>
        /// 数据绑定
        /// </summary>
        /// <param name="currPage"></param>
        /// <returns></returns>
        private bool LoadMainData(int currPage)
        {
            // Returns one page of PageSize rows under the current SqlCondition, sorted by site
            // type, item type and order index; on error the message goes into result, and false
            // tells Act to skip rendering.
            try
            {
                string sortExp = "Site_Type ASC,Item_Type ASC,Order_Index ASC";
                DataTable dt = menuItem.GetDataList(currPage, PageSize, this.SqlCondition, sortExp);
                BindDataAndPager(currPage, dt);
                return true;
            }
            catch (Exception E)
            {
                result = "绑定数据时发生异常：" + E.Message;
                return false;
            }
        }
        #endregion

        #region Act
        /// <summary>
        /// Act
        /// </summary>
        /// <param name="actName"></param>
        /// <param name="customArg"></param>
        /// <param name="pageIndex"></param>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            // PageTo only rebinds the requested page, while CompletePageTo first recounts with the
            // same condition so the pager total follows the current rows; the bound repeater is
            // then rendered to HTML into result.
            if (actName == "PageTo" || actName == "CompletePageTo")			//自定义翻页事件
            {
                //更新总记录数
                if (actName == "CompletePageTo")
                {
                    base.RdCnt = menuItem.GetDataListCnt(this.SqlCondition);
                }
                //绑定数据
                if (!LoadMainData(int.Parse(pageIndex)))
                {
                    // result already holds the error message from LoadMainData.
                    return;
                }
                //数据生成html
                result = new PRINENOR.Utils.Control().RenderControl(this.rpMain);
            }
            else
            {
                // customArg must contain a '$', or index 1 throws; the text before the first '$'
                // is the comma list of ids, so "3,7,9$x" selects ids 3, 7 and 9.
                string[] ids_Code = customArg.Split('$')[1].Split('$');

                string ids = customArg.Split('$')[0];

                //判断是否有选中项
                if (ids.Length == 0)
                {
                    // Response.End ends the request when nothing was selected.
                    Response.Write("ERROR|参数[ids]的长度为0!");
                    Response.End();
                }
                string[] id_arr = ids.Split(',');
                string errDesc = string.Empty;

                // Each id is handled on its own: a false return or any exception, such as one from
                // a non-numeric id, counts as a failure, and result gets the selected, succeeded
                // and failed counts.
                if (actName == "Del")
                {
                    int suc_cnt = 0;
                    int err_cnt = 0;

                    string operaterID = base.EmployeeID;
                    string operater = base.EmployeeName;
                    DateTime operDate = DateTime.Now;

                    string logRemark = null;
                    foreach (string value in id_arr)
                    {
                        try
                        {
                            if (menuItem.Delete(int.Parse(value), out logRemark))
                            {
                                suc_cnt++;
                            }
                            else
                            {
                                err_cnt++;
                            }
                        }
                        catch (Exception ex)
                        {
                            err_cnt++;
                        }
                    }
                    //end loop
                    this.result = "操作完毕！共选中 " + id_arr.Length + " 条记录，删除成功 " + suc_cnt + " 条，失败 " + err_cnt + " 条！";
                }
                else if (actName == "Enable")
                {
                    int suc_cnt = 0;
                    int err_cnt = 0;

                    string operaterID = base.EmployeeID;
                    string operater = base.EmployeeName;
                    DateTime operDate = DateTime.Now;

                    foreach (string value in id_arr)
                    {
                        try
                        {
                            // Enable passes status "1" to UpdateStatus; the Disable branch below
                            // is the same loop with "2".
                            if (menuItem.UpdateStatus(int.Parse(value), "1"))
                            {
                                suc_cnt++;
                            }
                            else
                            {
                                err_cnt++;
                            }
                        }
                        catch (Exception ex)
                        {
                            err_cnt++;
                        }
                    }
                    //end loop
                    this.result = "操作完毕！共选中 " + id_arr.Length + " 条记录，更新成功 " + suc_cnt + " 条，失败 " + err_cnt + " 条！";
                }
                else if (actName == "Disable")
                {
                    int suc_cnt = 0;
                    int err_cnt = 0;

                    string operaterID = base.EmployeeID;
                    string operater = base.EmployeeName;
                    DateTime operDate = DateTime.Now;

                    foreach (string value in id_arr)
                    {
                        try
                        {
                            if (menuItem.UpdateStatus(int.Parse(value), "2"))
                            {
                                suc_cnt++;
                            }
                            else
                            {
                                err_cnt++;
                            }
                        }
                        catch (Exception ex)
                        {
                            err_cnt++;
                        }
                    }
                    //end loop
                    this.result = "操作完毕！共选中 " + id_arr.Length + " 条记录，更新成功 " + suc_cnt + " 条，失败 " + err_cnt + " 条！";
                }
            }
        }
        #endregion

        #region 异步处理
        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="errorInfo"></param>
        /// <returns></returns>
        private bool UpdateOrderIndex(out string errorInfo)
        {
            errorInfo = string.Empty;

            try
            {
                string idStr = Request.Form["txtItemID"];
                string orderIndexStr = Request.Form["txtOrderIndex"];

                // txtItemID and txtOrderIndex are parallel comma lists matched by position; a
                // missing txtItemID field makes Split throw into the outer catch.
                string[] id_arr = idStr.Split(',');
                string[] orderIndex_arr = orderIndexStr.Split(',');

                string itemID = null;
                string orderIndex = null;

                if (id_arr.Length > 0)
                {
                    for (var i = 0; i < id_arr.Length; i++)
                    {
                        itemID = id_arr[i];
                        // A missing order entry falls back to "0": ids "4,5,6" with orders "10,20"
                        // set 4→10, 5→20 and 6→0.
                        orderIndex = "0";
                        try
                        {
                            orderIndex = orderIndex_arr[i];
                        }
                        catch { ;}
                        //更新
                        menuItem.UpdateOrderIndex(int.Parse(itemID), int.Parse(orderIndex));
                    }//end loop
                }
                return true;
            }
            catch (Exception ex)
            {
                // A non-numeric id or order also lands here, so updates already made stay and the
                // rest are skipped.
                errorInfo = "执行处理时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion

        #region btnSearch_Click
        /// <summary>
        /// btnSearch_Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void btnSearch_Click(object sender, System.EventArgs e)
        {
            // Builds the filter query string and redirects to this page, so the next first load
            // rebuilds SqlCondition from it. Search text equal to keywords_ToolTip counts as
            // empty, siteType is always sent empty, and only the keyword is URL-encoded.
            string siteType = "";
            string itemType = this.ddlItemType.SelectedValue;
            string itemStatus = this.ddlItemStatus.SelectedValue;
            string keywords = this.txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : this.txtKeyWords.Text.Trim();


            string para = "sitetype=" + siteType
                + "&itemtype=" + itemType
                + "&itemstatus=" + itemStatus
                + "&keywords=" + Server.UrlEncode(keywords)
                + "&issearch=1";
            // A pagesize in the current URL is carried over into the redirect.
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                para = para + "&pagesize=" + Request.QueryString["pagesize"];
            }


            // Passing true ends the current request once the redirect is issued.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + para, true);
        }
        #endregion

        #region ddlSiteType_SelectedIndexChanged
        /// <summary>
        /// ddlSiteType_SelectedIndexChanged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void ddlSiteType_SelectedIndexChanged(object sender, EventArgs e)
        {
        }
        #endregion

        #region ddlItemType_SelectedIndexChanged
        /// <summary>
        /// ddlItemType_SelectedIndexChanged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void ddlItemType_SelectedIndexChanged(object sender, EventArgs e)
        {
           // Changing the type runs the same redirect as the search button, so the new filter
           // applies at once.
           this.btnSearch_Click(sender,e);
        }
        #endregion

        #region ddlItemStatus_SelectedIndexChanged
        /// <summary>
        /// ddlItemStatus_SelectedIndexChanged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void ddlItemStatus_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing the status redirects the same way.
            this.btnSearch_Click(sender,e);
        }
        #endregion

        #region LoadSiteTypeItems
        /// <summary>
        /// LoadSiteTypeItems
        /// </summary>
        public void LoadSiteTypeItems()
        {
        }
        #endregion

        #region LoadItemTypeItems
        /// <summary>
        /// LoadItemTypeItems
        /// </summary>
        public void LoadItemTypeItems()
        {
            // Each value from ItemType.GetList becomes a list item labelled with its converted
            // text. The blank-value placeholder is inserted at index 0 after the loop and is the
            // default choice; Page_Load skips its empty value, so it means no type filter.
            List<string> typeList = Core.Enums.NavMenuItem.ItemType.GetList();
            ListItem listItem;
            foreach (string txtValue in typeList)
            {
                listItem = new ListItem(Core.Enums.NavMenuItem.Converter.ItemTypeConverter.Convert_Value_ToText(txtValue), txtValue);
                this.ddlItemType.Items.Add(listItem);
            }
            this.ddlItemType.Items.Insert(0, new ListItem("菜单类型", ""));
        }
        #endregion

        #region LoadItemStatusItems
        /// <summary>
        /// LoadItemStatusItems
        /// </summary>
        public void LoadItemStatusItems()
        {
            // Follows the pattern of LoadItemTypeItems with DictDataStatus values; the blank "状态"
            // placeholder means no status filter.
            List<string> typeList = Core.Enums.DictDataStatus.GetList();
            ListItem listItem;
            foreach (string txtValue in typeList)
            {
                listItem = new ListItem(Core.Enums.DictDataStatus.Converter.Convert_Value_ToText(txtValue), txtValue);
                this.ddlItemStatus.Items.Add(listItem);
            }
            this.ddlItemStatus.Items.Insert(0, new ListItem("状态", ""));
        }
        #endregion

        /// <summary>
        /// Exposes rpMain to the base class through this overridden property.
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return rpMain; }
        }
    }
}
