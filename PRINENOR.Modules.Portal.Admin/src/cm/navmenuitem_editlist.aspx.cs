/*
 * Admin list for navigation menu items. It supports filtering by site type, item type, status and
 * keyword, plus paging, bulk delete, enable and disable, and saving display order. Filters travel
 * only in the query string: searching redirects with them, and the first load rebuilds
 * SqlCondition and the record count RdCnt from them. The rows themselves are bound later, through
 * Act's PageTo and CompletePageTo, which render rpMain into result. A request with
 * act=updateOrderIndex bypasses all of this and is answered through ResponseOk or ResponseError.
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
using PRINENOR.Modules.Portal.Core.Business.Basic;

namespace PRINENOR.Modules.Portal.Admin.cm
{
    public partial class navmenuitem_editlist : PRINENOR.Modules.Portal.WebBase.BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// One business object serves every handler of a request: counting, paging, deleting,
        /// status changes and ordering.
        /// </summary>
        private Core.Business.Basic.NavMenuItem menuItem = new Core.Business.Basic.NavMenuItem();

        private void Page_Load(object sender, EventArgs e)
        {
            string strAct = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(strAct))
            {
                bool resultOk = false;
                string errInfo=null;
                switch (strAct)
                {
                    case "updateOrderIndex":
                        resultOk = UpdateOrderIndex(out errInfo);
                        break;
                }

                if (resultOk)
                {
                    this.ResponseOk();
                }
                else
                {
                    if (string.IsNullOrEmpty(strAct))
                    {
                        errInfo = "未知的参数值：act=" + strAct;
                    }
                    this.ResponseError(errInfo);
                }

                return;
            }

            if (!Page.IsPostBack)
            {
                LoadSiteTypeItems();
                LoadItemTypeItems();
                LoadItemStatusItems();
                SaveCurrentPageIndex(hfCurrPage);

                IfSearch = false;
                // "1>0" is always true, so every filter can be appended uniformly as " AND …".
                // Example: keywords "home" with sitetype "pc" gives "1>0 AND Item_Name LIKE
                // '%home%' AND Site_Type='pc'".
                SqlCondition = "1>0";

                string strKeyWords = PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);

                if (!string.IsNullOrEmpty(strKeyWords))
                {
                    // After filtering, single quotes are doubled so the value stays inside its SQL
                    // string literal. For example, a'b becomes a''b.
                    SqlCondition = SqlCondition + " AND Item_Name LIKE '%" + strKeyWords.Replace("'", "''") + "%'";
                    txtKeyWords.Text = strKeyWords;
                    IfSearch = true;
                }
                string strSiteType = PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("sitetype"));
                if (!string.IsNullOrEmpty(strSiteType))
                {
                    SqlCondition = SqlCondition + " AND Site_Type='" + strSiteType.Replace("'", "''") + "'";
                    IfSearch = true;
                    // FindByValue returns null when the value is not in the list. The empty catch
                    // swallows the resulting exception, so an unknown value still filters the data
                    // but leaves the dropdown unselected.
                    try
                    {
                        ddlSiteType.ClearSelection();
                        ddlSiteType.Items.FindByValue(strSiteType).Selected = true;
                    }
                    catch { }
                }
                string strItemType = PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("itemtype"));
                if (!string.IsNullOrEmpty(strItemType))
                {
                    SqlCondition = SqlCondition + " AND Item_Type='" + strItemType.Replace("'", "''") + "'";
                    IfSearch = true;

                    try
                    {
                        ddlItemType.ClearSelection();
                        ddlItemType.Items.FindByValue(strItemType).Selected = true;
                    }
                    catch { }
                }
                string strItemStatus = PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("itemstatus"));
                if (!string.IsNullOrEmpty(strItemStatus))
                {
                    SqlCondition = SqlCondition + " AND Status='" + strItemStatus.Replace("'", "''") + "'";
                    IfSearch = true;

                    try
                    {
                        ddlItemStatus.ClearSelection();
                        ddlItemStatus.Items.FindByValue(strItemStatus).Selected = true;
                    }
                    catch { }
                }

                // Only the total count is computed here. The first page of rows is loaded later
                // through Act.
                RdCnt = menuItem.GetDataListCnt(SqlCondition);
            }
        }

        /// <summary>
        /// On failure it puts the error text into result and returns false. Act then returns, so
        /// the caller receives that text instead of rendered rows.
        /// </summary>
        private bool LoadMainData(int currPage)
        {
            try
            {
                // Rows are grouped by site type, then by menu type, and ordered by Order_Index
                // within each group.
                string sortCondition = "Site_Type ASC,Item_Type ASC,Order_Index ASC";
                DataTable dtb = menuItem.GetDataList(currPage, PageSize, SqlCondition, sortCondition);

                BindDataAndPager(currPage, dtb);

                return true;
            }
            catch (Exception ex)
            {
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Paging actions carry the target page in pageIndex. The bulk actions expect customArg in
        /// the form "ids$arg", for example "3,7,9$x", which gives ids "3,7,9". A customArg without
        /// '$' makes Split('$')[1] throw.
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                // CompletePageTo follows a change such as a delete. The total is recounted so the
                // pager matches the remaining rows.
                if (actName == "CompletePageTo")
                {
                    //当数据项发生变动时，需要重新统计记录数
                    RdCnt = menuItem.GetDataListCnt(SqlCondition);
                }

                if (!LoadMainData(Int32.Parse(pageIndex)))
                    return;

                result = new PRINENOR.Utils.Control().RenderControl(rpMain);
                return;
            }

            string actArg = customArg.Split('$')[1];
            string ids = customArg.Split('$')[0];
            if (ids.Length == 0)
            {
                // An empty id list writes an "ERROR|" reply and ends the response before any item
                // is touched.
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }

            string[] idArray = ids.Split(',');

            string succIds = string.Empty;

            if (actName == "Del")
            {
                int cnt_ok = 0;
                int cnt_error = 0;

                string operatorId = EmployeeID;
                string operatorName = EmployeeName;
                DateTime operateTime = DateTime.Now;
                string errorInfo = null;
                string id;

                // Each id is handled on its own. An id that fails Int32.Parse, a false return and
                // an exception each count as one failure. Example: ids "4,x,6" where 4 and 6
                // delete gives 3 selected, 2 succeeded, 1 failed.
                for (int i = 0; i < idArray.Length; i++)
                {
                    id = idArray[i];

                    try
                    {
                        if (!menuItem.Delete(Int32.Parse(id), ref errorInfo))
                        {
                            cnt_error++;
                            continue;
                        }
                        cnt_ok++;
                    }
                    catch (Exception ex)
                    {
                        cnt_error++;
                    }
                }

                result = "操作完毕！共选中 " + idArray.Length + " 条记录，删除成功 " + cnt_ok + " 条，失败 " + cnt_error + " 条！";
            }
            else if (actName == "Enable")
            {
                int cnt_ok = 0;
                int cnt_error = 0;
                string operatorId = EmployeeID;
                string operatorName = EmployeeName;
                DateTime operateTime = DateTime.Now;

                foreach (string id in idArray)
                {
                    try
                    {
                        // Enable writes status "1" and Disable below writes "2". The counting
                        // works the same way as for Delete.
                        if (!menuItem.UpdateStatus(Int32.Parse(id), "1"))
                        {
                            cnt_error++;
                            continue;
                        }
                        cnt_ok++;
                    }
                    catch (Exception ex)
                    {
                        cnt_error++;
                    }
                }

                result = "操作完毕！共选中 " + idArray.Length + " 条记录，更新成功 " + cnt_ok + " 条，失败 " + cnt_error + " 条！";
            }
            else if (actName == "Disable")
            {
                int cnt_ok = 0;
                int cnt_error = 0;
                string operatorId = EmployeeID;
                string operatorName = EmployeeName;
                DateTime operateTime = DateTime.Now;

                foreach (string id in idArray)
                {
                    try
                    {
                        if (!menuItem.UpdateStatus(Int32.Parse(id), "2"))
                        {
                            cnt_error++;
                            continue;
                        }
                        cnt_ok++;
                    }
                    catch (Exception ex)
                    {
                        cnt_error++;
                    }
                }

                result = "操作完毕！共选中 " + idArray.Length + " 条记录，更新成功 " + cnt_ok + " 条，失败 " + cnt_error + " 条！";
            }

        }

        /// <summary>
        /// Pairs two posted comma lists by position: txtItemID and txtOrderIndex. Example: ids
        /// "5,6,7" with orders "1,2" sets 5→1 and 6→2. Item 7 gets "0" because the missing index
        /// throws and is caught. A non-numeric value stops the loop with false, but updates already
        /// made stay applied.
        /// </summary>
        private bool UpdateOrderIndex(out string errorInfo)
        {
            errorInfo = string.Empty;

            try
            {
                string itemIDs = Request.Form["txtItemID"];
                string orderIndexs = Request.Form["txtOrderIndex"];

                string[] datAryID = itemIDs.Split(',');
                string[] orids = orderIndexs.Split(',');

                if (datAryID.Length > 0)
                {
                    for (int j = 0; j < datAryID.Length; j++)
                    {
                        string itemID = datAryID[j];
                        string orderIndex = "0";
                        try
                        {
                            orderIndex = orids[j];
                        }
                        catch
                        {
                        }
                        menuItem.UpdateOrderIndex(int.Parse(itemID), int.Parse(orderIndex));
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                errorInfo = "执行处理时发生异常：" + ex.Message;
                return false;
            }
        }

        public void btnSearch_Click(object sender, System.EventArgs e)
        {
            string siteType = ddlSiteType.SelectedValue;
            string itemType = ddlItemType.SelectedValue;
            string itemStatus = ddlItemStatus.SelectedValue;
            // Text equal to the keywords tooltip counts as an empty search, so the placeholder is
            // never used as a keyword.
            string sqlKeyWords = txtKeyWords.Text.Trim() == this.keywords_ToolTip ? "" : txtKeyWords.Text.Trim();

            // Only the free-text keyword is URL-encoded; the other three values come from the
            // dropdowns. An existing pagesize is carried over so the redirected list keeps the
            // same page size.
            string arg = "sitetype=" + siteType + "&itemtype=" + itemType + "&itemstatus=" + itemStatus + "&keywords=" + Server.UrlEncode(sqlKeyWords) + "&issearch=1";
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                arg = arg + "&pagesize=" + Request.QueryString["pagesize"];
            }
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + arg, true);
        }

        /// <summary>
        /// Each dropdown change runs the same redirect as the search button, so filters apply as
        /// soon as a value is picked.
        /// </summary>
        protected void ddlSiteType_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.btnSearch_Click(sender, e);
        }

        protected void ddlItemType_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.btnSearch_Click(sender, e);
        }

        protected void ddlItemStatus_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.btnSearch_Click(sender, e);
        }

        public void LoadSiteTypeItems()
        {
            List<string> arrSiteType = PRINENOR.Modules.Portal.Core.Enums.NavMenuItem.SiteType.GetList();
            foreach (string type_key in arrSiteType)
            {
                ListItem li = new ListItem(PRINENOR.Modules.Portal.Core.Enums.NavMenuItem.Converter.SiteTypeConverter.Convert_Value_ToText(type_key), type_key);
                ddlSiteType.Items.Add(li);
            }
            // The inserted first item has value "". That value adds no SQL condition on reload, so
            // it means "no filter".
            ddlSiteType.Items.Insert(0, new ListItem("网站类型", ""));
        }

        public void LoadItemTypeItems()
        {
            List<string> arrItemType = PRINENOR.Modules.Portal.Core.Enums.NavMenuItem.ItemType.GetList();
            foreach (string type_key in arrItemType)
            {
                ListItem li = new ListItem(PRINENOR.Modules.Portal.Core.Enums.NavMenuItem.Converter.ItemTypeConverter.Convert_Value_ToText(type_key), type_key);
                ddlItemType.Items.Add(li);
            }

            ddlItemType.Items.Insert(0, new ListItem("菜单类型", ""));
        }

        public void LoadItemStatusItems()
        {
            List<string> arrStatus = PRINENOR.Modules.Portal.Core.Enums.DictDataStatus.GetList();
            foreach (string type_key in arrStatus)
            {
                ListItem li = new ListItem(PRINENOR.Modules.Portal.Core.Enums.DictDataStatus.Converter.Convert_Value_ToText(type_key), type_key);
                ddlItemStatus.Items.Add(li);
            }

            ddlItemStatus.Items.Insert(0, new ListItem("状态", ""));
        }

        /// <summary>
        /// Hands rpMain to the base page class through the overridden RpMainData property.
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
