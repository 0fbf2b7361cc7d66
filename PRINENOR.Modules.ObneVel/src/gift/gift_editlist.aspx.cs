/*
 * Lists gifts for one shop scope, either the user's own shop or the global "000" dictionary chosen
 * through range. The first load builds SqlCondition from query-string filters: keywords, search
 * field and type, status, item type and category. It stores the total row count, then fills the
 * filter dropdowns. Search controls never filter directly; they redirect back with the filters in
 * the query string. The base class calls Act for paging, delete, enable, disable and
 * convert-to-global actions, and writes result back to the client. The Excel export reuses the
 * same condition but takes all matching rows.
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
using PRINENOR.Utils;

using PRINENOR.Modules.ObneVel.WebBase;

using PRINENOR.Modules.ObneVel.Core.Business;
using PRINENOR.Modules.ObneVel.Core.Business.Gift;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Modules.ObneVel.Core.Model;
using PRINENOR.Modules.ObneVel.Core.Model.Gift;

using Dalrora.UPMS.API;
using PRINENOR.FX.Core.Config;

namespace PRINENOR.Modules.ObneVel.gift
{
public class gift_editlist : PRINENOR.Modules.ObneVel.WebBase.BasePage_EditList_Pager_NoFresh
{
    /// <summary>
    /// GiftDict business object behind listing, counting, deleting, status changes and conversion
    /// to global.
    /// </summary>
    private GiftDict chargeItem = new GiftDict();

    protected HtmlForm Form1;
    protected ScriptManager ScriptManager1;
    protected LinkButton lbnExportToExcel;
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

    private void Page_Load(object sender, EventArgs e)
    {
        // Runs on every request, including AJAX calls, so the privilege check for the global scope
        // is always applied. Only range=1 selects the user's own shop.
        string range = Request.QueryString["range"];
        if (!string.IsNullOrEmpty(range) && range.ToLower() == "1")
        {
            hfShopCode.Value = this.ShopCode;
        }
        else
        {
            hfShopCode.Value = "000";
            if (!Privilege.HasGlobalDataPrivs(this.UserID))
            {
                Response.Write("您没有管理全局礼品字典的权限！");
                Response.End();
            }
        }

        if (!this.Page.IsPostBack)
        {
            #region 读取数据
            LoadGiftCategories();
            LoadGiftTypeItems();
            LoadGiftStatusItems();
            
            // Keeps the current page index in ViewState through the hidden field.
            this.SaveCurrentPageIndex(hfCurrPage);//保存当抢页面到ViewState中

            //--根据条件读取数据，默认无任何条件--start
            this.IfSearch = false;
            // The shop restriction always comes first, and every later filter is appended with
            // AND.
            this.SqlCondition = "Shop_Code='" + hfShopCode.Value + "'";
            string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
            string field = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);//1:名称 2:代码
            //add works condition
            if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(field))
            {
                this.SqlCondition = this.SqlCondition + " AND";
                this.txtKeyWords.Text = keywords;
                string searchField = "";
                if (!string.IsNullOrEmpty(field))
                {
                    // Field 1 searches Item_Name and 2 searches Item_Code; any other value throws.
                    if (field == "1")
                        searchField = "Item_Name";
                    else if (field == "2")
                        searchField = "Item_Code";
                    else
                        throw new Exception("未知的searchField:" + searchField);
                }
                this.SqlCondition = this.SqlCondition + " " + searchField;
                string searchType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                if (!string.IsNullOrEmpty(searchType))
                {
                    if (searchType == "1")
                        this.SqlCondition = this.SqlCondition + " LIKE '%" + keywords.Replace("'", "''") + "%'";
                    else if (searchType == "2")
                        this.SqlCondition = this.SqlCondition + " ='" + keywords.Replace("'", "''") + "'";
                }
                else
                {
                    // Without a searchtype, the search falls back to a substring match.
                    this.SqlCondition = this.SqlCondition + " LIKE '%" + keywords.Replace("'", "''") + "%'";
                }
                try
                {
                    this.ddlSearchField.ClearSelection();
                    // Restores the dropdown selection; an unmatched value makes FindByValue return
                    // null, and the catch ignores it.
                    this.ddlSearchField.Items.FindByValue(field).Selected = true;
                }
                catch { }
                this.IfSearch = true;
            }
            //status
            int status = this.context.GetIntFromQueryString("status");
            // A value of -1 is taken to mean no status filter was given.
            if (status != -1)
            {
                //append condition
                this.SqlCondition = this.SqlCondition + " AND Status=" + status.ToString();

                this.IfSearch = true;
                try
                {
                    this.ddlGiftStatus.ClearSelection();
                    this.ddlGiftStatus.Items.FindByValue(status.ToString()).Selected = true;
                }
                catch { }
            }
            //item type
            int itemType = this.context.GetIntFromQueryString("itemtype");
            // The item type filter follows the same pattern as the status filter.
            if (itemType != -1)
            {
                //append condition
                this.SqlCondition = this.SqlCondition + " AND Item_Type=" + itemType.ToString();

                this.IfSearch = true;
                try
                {
                    this.ddlItemType.ClearSelection();
                    this.ddlItemType.Items.FindByValue(itemType.ToString()).Selected = true;
                }
                catch { }
            }
            //charge item category
            string category = SecurityHelper.FiltrateSqlInjectionCharacters(this.context.GetStringFromQueryString("category"));
            if (!string.IsNullOrEmpty(category))
            {
                //append condition
                this.SqlCondition = this.SqlCondition + " AND Category_Code='" + category.Replace("'", "''") + "'";

                this.IfSearch = true;
                try
                {
                    this.ddlCategory.ClearSelection();
                    this.ddlCategory.Items.FindByValue(category.ToString()).Selected = true;
                }
                catch { }
            }
            //--根据条件读取数据，默认无任何条件-end
            this.RdCnt = this.chargeItem.GetDataListCnt(SqlCondition);

            #endregion
        }
    }

    private bool LoadMainData(int currPage)
    {
        try
        {
            // On SQL2000 the RID is cast to int so it sorts numerically; other versions sort RID
            // directly.
            string sOrder = (DBConfig.DBVersion == DBVersion.SQL2000
                ? "cast(RID as int) ASC" : "RID ASC");
            // Fetches only the requested page, using the inherited page size and the current
            // condition.
            DataTable dt = this.chargeItem.GetDataList(currPage, this.PageSize,
                                                    this.SqlCondition, sOrder);

            this.BindDataAndPager(currPage, dt);

            return true;
        }
        catch (Exception e)
        {
            result = "绑定数据时发生异常：" + e.Message;
            return false;
        }
    }

    protected override void Act(string actName, string customArg, string pageIndex)
    {
        
        if (actName == "PageTo" || actName == "CompletePageTo")
        {
            // Only CompletePageTo recounts the total; PageTo reuses the stored count.
            if (actName == "CompletePageTo")
            {
                this.RdCnt = chargeItem.GetDataListCnt(SqlCondition);
            }
            if (!this.LoadMainData(int.Parse(pageIndex)))
                return;

            // The rendered Repeater markup is returned as the text of the paging response.
            result = new PRINENOR.Utils.Control().RenderControl(myRepeater);

            return;
        }

        string[] newArgs = customArg.Split(new char[] { '$' });

        // customArg must contain a '$'. The ids come before it and the part after it is stored in
        // pageParams.
        string pageParams = newArgs[1];
        string sourceParams = newArgs[0];
        if (sourceParams.Length == 0)
        {
            Response.Write("ERROR|参数[ids]的长度为0!");
            Response.End();
        }
        string[] sValueList = sourceParams.Split(',');

        #region 删除
        if (actName == "Del")
        {
            // Deletion accepts exactly one selected gift per request.
            if (sValueList.Length > 1)
            {
                result = "每次只能选中一项进行删除！";
                return;
            }
            try
            {
                string ErrMsg = null;
                // The single id is parsed as an int RID; a value that does not parse is reported
                // through the catch.
                bool success = chargeItem.Delete(int.Parse(sourceParams), out ErrMsg);
                if (!success)
                {
                    result = "删除失败：" + ErrMsg;
                    return;
                }


                    result = "删除成功！";
                
            }
            catch (Exception e)
            {
                result = "删除失败：" + e.Message;
                return;
            }
        }
        #endregion
        #region 置为有效
        else if (actName == "Enable")
        {
            // Each id is processed independently; a false return or an exception counts as a
            // failure, and the loop moves on.
            int success = 0, faild = 0;
            foreach (string eachId in sValueList)
            {
                try
                {
                    bool updated = chargeItem.UpdateStatus(eachId, ((int)GiftStatus.Enabled).ToString("d"));
                    if (!updated)
                    {
                        faild++;
                        continue;
                    }
                    else  success++;
                }
                catch (Exception e)
                {
                    faild++;
                    continue;
                }
                finally { }
            }

            // The summary compares the number selected with the success and failure counts.
            result = "操作完毕！共选中 " + sValueList.Length.ToString() + " 条记录，更新成功 " + success.ToString()
                + " 条，失败 " + faild.ToString() + " 条！";

            return;
        }
        #endregion
        #region 置为无效
        else if (actName == "Disable")
        {
            // Mirrors Enable, but sets the Disabled status value.
            int success = 0, faild = 0;
            foreach (string eachId in sValueList)
            {
                try
                {
                    bool updated = chargeItem.UpdateStatus(eachId, ((int)GiftStatus.Disabled).ToString("d"));
                    if (!updated)
                    {
                        faild++;
                        continue;
                    }
                    else success++;
                }
                catch (Exception e)
                {
                    faild++;
                    continue;
                }
                finally { }
            }

            result = "操作完毕！共选中 " + sValueList.Length.ToString() + " 条记录，更新成功 " + success.ToString()
                + " 条，失败 " + faild.ToString() + " 条！";

            return;
        }
        #endregion
        #region 将礼品转换为全局礼品
        else if (actName == "ConvertToGlobal")
        {
            // The global-data privilege is checked again on the server before any conversion.
            if (!Dalrora.UPMS.API.Privilege.HasGlobalDataPrivs(this.UserID))
            {
                result = "操作失败，您没有创建全局数据字典的权限！";
                return;
            }

            int success = 0, faild = 0;
            string errMsg = null;
            foreach (string eachId in sValueList)
            {
                try
                {
                    // Each gift is converted using the user's own shop code; errMsg is overwritten
                    // on every item and does not appear in the summary.
                    if (!chargeItem.ConvertToGlobal(eachId, this.ShopCode, out errMsg))
                    {
                        faild++;
                        continue;
                    }
                    else success++;
                }
                catch (Exception e)
                {
                    faild++;
                    continue;
                }
                finally { }
            }

            result = "操作完毕！共选中 " + sValueList.Length.ToString() + " 条记录，转换成功 " + success.ToString()
                + " 条，失败 " + faild.ToString() + " 条！";

            return;
        }
        #endregion
    }

    //导出Excel
    protected void lbnExportToExcel_Click(object sender, EventArgs e)
    {
        // Uses the same ordering rule as paging, but without a page size, so every row matching
        // the condition is exported.
        string sOrder = (DBConfig.DBVersion == DBVersion.SQL2000
            ? "cast(RID as int) ASC" : "RID ASC");
        DataTable dt = this.chargeItem.GetDataList(this.SqlCondition, sOrder);
        //显示列名转换
        DataTable dtOut = new DataTable();
        dtOut.TableName = "礼品字典";
        // The export is limited to these five columns, in this order; Caption holds the display
        // heading for each one.
        foreach (DataColumn dc in new List<DataColumn>{
            new DataColumn(){ColumnName="Item_Code",Caption="代码"},
            new DataColumn(){ColumnName="Item_Name",Caption="名称"},
            new DataColumn(){ColumnName="Unit",Caption="单位"},
            new DataColumn(){ColumnName="Create_Date",Caption="创建日期"},
            new DataColumn(){ColumnName="Status",Caption="状态"}})
        {
            DataColumn dctemp = new DataColumn();
            dctemp.ColumnName = dc.ColumnName;
            dctemp.DataType = dc.DataType;
            dctemp.Caption = dc.Caption;
            dtOut.Columns.Add(dctemp);
        }
        foreach (DataRow sr in dt.Rows)
        {
            DataRow dcr = dtOut.NewRow(); 
            foreach (DataColumn dc in dtOut.Columns)
            {
                // Copies the raw value first; a matching branch below then replaces it with
                // display text.
                dcr[dc.ColumnName] = sr[dc.ColumnName];
                if (dc.ColumnName == "Item_Type")
                {
                    dcr[dc.ColumnName] = ChargeItemTypeConverter.Convert_Value_ToText(sr[dc.ColumnName].ToString());
                }
                else if (dc.ColumnName == "Commision_Type")
                {
                    dcr[dc.ColumnName] = ChargeItemCommisionTypeConverter.Convert_Value_ToText(sr[dc.ColumnName].ToString());
                }
                else if (dc.ColumnName == "Status")
                {
                    // Status values are shown as text produced by ChargeItemStatusConverter.
                    dcr[dc.ColumnName] = ChargeItemStatusConverter.Convert_Value_ToText(sr[dc.ColumnName].ToString());
                }
            }
            dtOut.Rows.Add(dcr);
        }

        List<DataTable> listDT = new List<DataTable>();
        listDT.Add(dtOut);
        // The table name is passed along with the one-table list to ExcelHelper.
        ExcelHelper.ExportToExcel_AspNet(dtOut.TableName, listDT, "");
    }

    /// <summary>
    /// 查询按钮事件
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public void btnSearch_Click(object sender, EventArgs e)
    {
        string itemType = this.ddlItemType.SelectedValue;
        string category = this.ddlCategory.SelectedValue;
        // Text that equals the tooltip placeholder is treated as no keywords.
        string keywords = (this.txtKeyWords.Text.Trim() == this.keywords_ToolTip) ? "" : this.txtKeyWords.Text.Trim();
        string field = this.ddlSearchField.SelectedValue;
        string searchType = "1";//模糊匹配(like '%word%')
        string status = this.ddlGiftStatus.SelectedValue;
        // The filters are sent as query-string values; Page_Load rebuilds SqlCondition from them
        // after the redirect.
        string urlParam = "itemtype=" + itemType +
            "&category=" + category +
            "&keywords=" + Server.UrlEncode(keywords) +
            "&searchfield=" + field +
            "&seachtype=" + searchType +
            "&status=" + status;
        string range = Request.QueryString["range"];
        // range is carried over so the redirect stays in the same shop scope.
        if (!string.IsNullOrEmpty(range))
            urlParam += "&range=" + Server.UrlEncode(range);
        // Passing true ends the current response once the redirect is issued.
        Response.Redirect(this.Request.CurrentExecutionFilePath + "?" + urlParam, true);
    }

    protected void ddlItemType_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Changing any filter dropdown runs the same redirect as the search button.
        this.btnSearch_Click(sender, e);
    }

    protected void ddlCategory_SelectedIndexChanged(object sender, EventArgs e)
    {
        this.btnSearch_Click(sender, e);
    }

    protected void ddlGiftStatus_SelectedIndexChanged(object sender, EventArgs e)
    {
        this.btnSearch_Click(sender, e);
    }

    public void LoadGiftStatusItems()
    {
        // The first entry has an empty value, meaning no status filter.
        ddlGiftStatus.Items.Add(new ListItem("项目状态", ""));
        Array aggType = Enum.GetValues(typeof(GiftStatus));
        // Enum values are enumerated as ints, and their display text comes from
        // GiftStatusConverter.
        foreach (int item in aggType)
        {
            ListItem li = new ListItem(GiftStatusConverter.Convert_Value_ToText(item.ToString()), item.ToString());
            ddlGiftStatus.Items.Add(li);
        }
    }

    public void LoadGiftTypeItems()
    {
        // The first entry has an empty value, meaning no item type filter.
        ddlItemType.Items.Add(new ListItem("项目类型", ""));
        Array aggType = Enum.GetValues(typeof(GiftType));
        foreach (int item in aggType)
        {
            ListItem li = new ListItem(GiftTypeConverter.Convert_Value_ToText(item.ToString()), item.ToString());
            ddlItemType.Items.Add(li);
        }
    }

    public void LoadGiftCategories()
    {
        ddlCategory.Items.Add(new ListItem("礼品分类", ""));

        // The empty condition loads every category, disabled ones included, while the edit page
        // offers only enabled ones.
        DataTable dt = new GiftCategoryDict().GetDataList("", "Category_Code ASC");

        foreach (DataRow dr in dt.Rows)
        {
            string itemCode = dr["Category_Code"].ToString();
            string itemName = dr["Category_Name"].ToString();
            ddlCategory.Items.Add(new ListItem(itemName, itemCode));
        }
    }

    protected override Repeater RpMainData
    {
        // The paging base class reaches the list's Repeater through this property.
        get { return this.myRepeater; }
    }
}
}
