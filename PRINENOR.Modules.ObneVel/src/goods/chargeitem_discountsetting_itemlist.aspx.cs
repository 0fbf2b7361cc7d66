/*
 * Lists enabled charge items for the current shop, and for shop code "000", in a paged repeater,
 * and handles Ajax actions that delete, enable or disable them. On the first load, Page_Load
 * builds SqlCondition from the keywords, searchfield and itemtype query values and stores the
 * count in RdCnt. Act serves paging, with the SIMPLE pager style, and the status actions on ids
 * sent as "ids$rest". The search controls redirect to the same page with the filter in the query
 * string, carrying pagesize along, so the filter is always rebuilt from the URL.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using PRINENOR.Utils;
using PRINENOR.FX.Core.Config;
using PRINENOR.Controls;

using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Modules.ObneVel.Core.Business.Goods;
using PRINENOR.Modules.ObneVel.WebBase;


namespace PRINENOR.Modules.ObneVel.goods
{
    /// <summary>
    /// Not partial, so the control fields below are declared here; their names must match the
    /// control IDs in the markup for ASP.NET to assign them.
    /// </summary>
    public class chargeitem_discountsetting_itemlist : PRINENOR.Modules.ObneVel.WebBase.BasePage_EditList_Pager_NoFresh
    {
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected System.Web.UI.UpdatePanel UpdatePanel1;
        protected System.Web.UI.WebControls.DropDownList ddlItemType;
        protected System.Web.UI.WebControls.DropDownList ddlSearchField;
        protected System.Web.UI.WebControls.TextBox txtKeyWords;
        protected System.Web.UI.WebControls.Button btnSearch;
        protected System.Web.UI.WebControls.Repeater myRepeater;
        protected System.Web.UI.WebControls.HiddenField hfCurrPage;

        #region 变量

        /// <summary>
        /// One business object shared by counting, paging, deleting and status updates.
        /// </summary>
        PRINENOR.Modules.ObneVel.Core.Business.Goods.ChargeItemDict chargeItem = new PRINENOR.Modules.ObneVel.Core.Business.Goods.ChargeItemDict();

        #endregion

        #region 属性

        /// <summary>
        /// Gives the base pager class the repeater it binds and renders.
        /// </summary>
        protected override System.Web.UI.WebControls.Repeater RpMainData { get { return myRepeater; } }

        #endregion

        #region 页面事件

        private void Page_Load(object sender, System.EventArgs e)
        {         
            // The filter and count are set up only on the initial GET.
            if (!Page.IsPostBack)
            {              
                LoadChargeItemTypeItems();

                SaveCurrentPageIndex(hfCurrPage);

                IfSearch = false;

                // Base filter: enabled items only, leaving out item codes 00000 and 00001, and
                // limited to the current ShopCode or shop 000.
                SqlCondition = "Status='" + ((int)ChargeItemStatus.Enabled).ToString("d") + "' AND Item_Code<>'00000' AND Item_Code<>'00001' AND (Shop_Code='" + ShopCode + "' OR Shop_Code='000')";

                string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                // Keywords alone start a keyword filter here; searchfield picks the column.
                if (!string.IsNullOrEmpty(keywords))
                {
                    SqlCondition += " AND";
                    txtKeyWords.Text = keywords;

                    #region

                    string searchField = string.Empty;

                    string searchFieldValue = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                    if (!string.IsNullOrEmpty(searchFieldValue))
                    {
                        // Searchfield 1 searches Item_Name and 2 searches Item_Code; any other
                        // non-empty value throws.
                        if (searchFieldValue == "1")//项目名称
                            searchField = "Item_Name";
                        else if (searchFieldValue == "2")//项目代码
                            searchField = "Item_Code";
                        else
                            throw new Exception("未知的searchField:" + searchField);
                    }

                    SqlCondition += " " + searchField;
                    // filterMethod is fixed at "1", so the fuzzy LIKE branch is the one taken.
                    string filterMethod = "1";
                    if (!string.IsNullOrEmpty(filterMethod))
                    {
                        if (filterMethod == "1")//模糊匹配
                            SqlCondition += " LIKE '%" + keywords + "%'";
                        else if (filterMethod == "2")//精确匹配
                            SqlCondition += " ='" + keywords + "'";
                    }
                    else
                    {
                        SqlCondition += " LIKE '%" + keywords + "%'";
                    }
                    try
                    {
                        this.ddlSearchField.ClearSelection();
                        // Restores the dropdown selection; a value with no matching item throws,
                        // which is swallowed.
                        this.ddlSearchField.Items.FindByValue(searchFieldValue).Selected = true;
                    }
                    catch
                    {
                    }
                    #endregion

                    IfSearch = true;
                }

                // -1 means no item-type filter; otherwise the parsed integer is appended to the
                // condition.
                int itemType = context.GetIntFromQueryString("itemtype");
                if (itemType != -1)
                {
                    SqlCondition += " AND Item_Type=" + itemType;
                    IfSearch = true;

                    try
                    {
                        this.ddlItemType.ClearSelection();
                        this.ddlItemType.Items.FindByValue(itemType.ToString()).Selected = true;
                    }
                    catch
                    {
                    }
                }
                
                // Counted once with the finished condition so the pager knows the total before the
                // first page is requested.
                RdCnt = chargeItem.GetDataListCnt(SqlCondition);
            }
            
        }
       

        #endregion


        #region 方法函数

        #region 数据源绑定方法

        private bool LoadMainData(int currPage)
        {
            try
            {
                // When DBVersion is SQL2000, the sort casts RID to int so it orders numerically;
                // otherwise it sorts on RID as it is.
                string order = (DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) ASC" : "RID ASC");
                DataTable dt = chargeItem.GetDataList(currPage, PageSize, SqlCondition, order);
                // Binds the page and draws the pager in its SIMPLE style.
                BindDataAndPager(currPage, dt, PRINENOR.Controls.Pager.Stlye.SIMPLE);
                return true;
            }
            catch (Exception ex)
            {
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }

        }

        #endregion

        /// <summary>
        /// 执行动作
        /// </summary>
        /// <param name="actName">动作名称</param>
        /// <param name="customArg">自定义参数</param>
        /// <param name="pageIndex">页码</param>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            // Only PageTo is handled here, with no recount, so the pager uses the stored RdCnt.
            if (actName == "PageTo")
            {
                if (!LoadMainData(int.Parse(pageIndex))) return;
                result = new PRINENOR.Utils.Control().RenderControl(myRepeater);
                return;
            }
            #region 检查参数
            // customArg must contain a '$'; the part before it is the comma-separated id list.
            string checkActions = customArg.Split('$')[1];
            string ids = customArg.Split('$')[0];
            // An empty id list writes an ERROR reply and ends the response right away.
            if (ids.Length == 0)
            {
                Response.Write("ERROR|" + "参数[ids]的长度为0!");
                Response.End();
            }
            string[] arrIds = ids.Split(',');
            string btnId = string.Empty;

            #endregion
            //◆◆◆删除◆◆◆
            if (actName == "Del")
            {
                // Deletion accepts exactly one id.
                if (arrIds.Length > 1)
                {
                    result = "每次只能选中一项进行删除！";
                    return;
                }

                try
                {
                    string delErrorInfo = null;
                    if (!chargeItem.Delete(int.Parse(ids), out delErrorInfo))
                    {
                        result = "删除失败：" + delErrorInfo;
                    }
                    else
                    {
                        result = "删除成功！";
                        // Recounts after a successful delete so the pager total drops by one.
                        RdCnt = chargeItem.GetDataListCnt(SqlCondition);
                    }
                }
                catch (Exception ex)
                {
                    result = "删除失败：" + ex.Message;
                }
            }
            //◆◆◆启用◆◆◆
            else if (actName == "Enable")
            {
                // i counts successful updates and j failed ones; an exception counts as a failure,
                // and the loop goes on to the next id.
                int i = 0;
                int j = 0;
                foreach (string id in arrIds)
                {
                    try
                    {
                        // ToString("d") on the int cast gives the status's decimal value as the
                        // string that UpdateStatus receives.
                        bool success = chargeItem.UpdateStatus(id, ((int)ChargeItemStatus.Enabled).ToString("d"));
                        if (!success)
                        {
                            j++;
                            continue;
                        }

                        i++;
                    }
                    catch (Exception ex)
                    {
                        j++;
                    }
                }

                result = "操作完毕！共选中 " + arrIds.Length + " 条记录，更新成功 " + i + " 条，失败 " + j + " 条！";

            }
            //◆◆◆停用◆◆◆
            else if (actName == "Disable")
            {
                int i = 0;
                int j = 0;
                foreach (string id in arrIds)
                {
                    try
                    {
                        // Same loop as Enable, but writes the Disabled status value.
                        bool success = chargeItem.UpdateStatus(id, ((int)ChargeItemStatus.Disabled).ToString("d"));
                        if (!success)
                        {
                            j++;
                            continue;
                        }

                        i++;
                    }
                    catch (Exception ex)
                    {
                        j++;
                    }
                }

                // Example: 4 ids with one refused gives 4 selected, 3 updated, 1 failed.
                result = "操作完毕！共选中 " + arrIds.Length + " 条记录，更新成功 " + i + " 条，失败 " + j + " 条！";

            }
        }


        #region 点击查询按钮事件

        public void btnSearch_Click(object sender, EventArgs e)
        {
            string str_itemtype = this.ddlItemType.SelectedValue;
            // Text equal to keywords_ToolTip is the box's placeholder, so it counts as no
            // keywords.
            string str_keyWords = this.txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : this.txtKeyWords.Text.Trim();
            string str_searchField = this.ddlSearchField.SelectedValue;

            string urlQuery = "itemtype=" + str_itemtype + "&keywords=" + Server.UrlEncode(str_keyWords) + "&searchfield=" + str_searchField;
            // Carries any pagesize from the current URL so the redirect keeps the same page size.
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
                urlQuery += "&pagesize=" + Request.QueryString["pagesize"];

            // Passing true ends this request; the new GET rebuilds the filter in Page_Load.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + urlQuery, true);
        }
        protected void ddlItemType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A type change goes through the same redirect as the search button.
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
        /// Adds a placeholder with an empty value, then one item per ChargeItemType value; foreach
        /// with int requires int as the enum's underlying type.
        /// </summary>
        public void LoadChargeItemTypeItems()
        {
            this.ddlItemType.Items.Add(new ListItem("项目类型", ""));
            Array arEnumType = Enum.GetValues(typeof(ChargeItemType));
            ListItem li;
            foreach (int intType in arEnumType)
            {
                li = new ListItem(ChargeItemTypeConverter.Convert_Value_ToText(intType.ToString()), intType.ToString());
                this.ddlItemType.Items.Add(li);
            }
        }
        #endregion

        #endregion

    }
}
