/*
 * Lists gift-shop gifts in a paged repeater, with filters, Excel export and Ajax actions. On the
 * first load, Page_Load fills the dropdowns, builds SqlCondition from the query string and stores
 * the matching record count in RdCnt. The overridden Act then handles paging, which renders the
 * repeater's HTML into result, and the Del, Release and UnRelease actions on ids sent as
 * "ids$rest". The search button and the dropdown changes do not query directly: they redirect to
 * the same page with the filter in the query string, so Page_Load always rebuilds the filter. The
 * export uses the same SqlCondition without paging and copies selected columns into a new table
 * with display captions.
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
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core.Business.Gift;
using PRINENOR.Modules.ObneVel.Core.Business.GiftShop;

namespace PRINENOR.Modules.ObneVel.giftshop
{
    public partial class gift_editlist :BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// One Gift business object, shared by listing, counting, deleting and release-status
        /// updates.
        /// </summary>
        Gift gift = new Gift();

        /// <summary>
        /// 绑定数据
        /// </summary>
        /// <param name="currPage"></param>
        /// <returns></returns>
        private bool LoadMainData(int currPage)
        {
            try
            {
                // When DBVersion is SQL2000, the sort casts RID to int so it orders numerically;
                // otherwise it sorts on RID as it is.
                string sortExpression = (PRINENOR.FX.Core.Config.DBConfig.DBVersion == PRINENOR.FX.Core.Config.DBVersion.SQL2000) ? "cast(RID as int) ASC" : "RID ASC";
                // Fetches only page currPage, with PageSize rows, that match SqlCondition.
                DataTable dtRes = gift.GetDataList(currPage, this.PageSize, this.SqlCondition, sortExpression);
                BindDataAndPager(currPage, dtRes);
                return true;
            }
            catch (Exception e)
            {
                // The error text is left in result, and the false return makes Act return before
                // it renders anything.
                result = "绑定数据时发生异常：" + e.Message;
                return false;
            }
        }

        /// <summary>
        /// 供Ajax调用的自定义方法
        /// </summary>
        /// <param name="actName">方法名</param>
        /// <param name="customArg">参数</param>
        /// <param name="pageIndex">参数</param>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            #region 加载数据
            // CompletePageTo first recounts the matching rows so the pager total reflects any
            // changes; PageTo reuses the stored RdCnt.
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                if (actName == "CompletePageTo")
                {
                    this.RdCnt = gift.GetDataListCnt(this.SqlCondition);
                }

                if (!LoadMainData(int.Parse(pageIndex)))
                {
                    return;
                }

                // Renders the repeater to an HTML string that becomes the Ajax reply.
                PRINENOR.Utils.Control c = new PRINENOR.Utils.Control();
                result = c.RenderControl(this.myRepeater);
                return;
            }
            #endregion

            // customArg must contain a '$'; the part before it is a comma-separated list of ids,
            // for example "3,7,12$...".
            string primaryKeyValues = customArg.Split('$')[0];
            string restArgs = customArg.Split('$')[1];
            // An empty id list writes an ERROR reply and ends the response right away.
            if (primaryKeyValues.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }
            string[] ids = primaryKeyValues.Split(',');
            string errMsg = string.Empty;

            if (actName == "Del")
            {
                // Deletion accepts exactly one id; several selected ids are refused as a group.
                if (ids.Length > 1)
                {
                    result = "每次只能选中一项进行删除！";
                    return;
                }
                try
                {
                    string _errMsg = null;
                    // int.Parse throws on a non-numeric id; the catch reports that as a failed
                    // delete.
                    if (!gift.Delete(int.Parse(primaryKeyValues), out _errMsg))
                    {
                        result = "删除失败：" + _errMsg;
                        return;
                    }
                    result = "删除成功！";
                }
                catch (Exception e)
                {
                    result = "删除失败：" + e.Message;
                }

                return;
            }

            if (actName == "Release")
            {
                // Every id is tried, even after a failure. An exception counts as a failure. For
                // ids 3,7,12 where 7 fails, the reply is 3 selected, 2 updated, 1 failed.
                int ok = 0;
                int fail = 0;
                foreach (string id in ids)
                {
                    try
                    {
                        // ToString("d") gives the enum's numeric value as a string, which is what
                        // UpdateReleaseStatus receives.
                        if (!gift.UpdateReleaseStatus(id, PRINENOR.Modules.ObneVel.Core.Enums.GiftShop.Gift.ReleaseStatus.Released.ToString("d")))
                        {
                            fail++;
                        }
                        else
                        {
                            ok++;
                        }
                    }
                    catch (Exception)
                    {
                        fail++;
                    }
                }

                result = "操作完毕！共选中 " + ids.Length + " 条记录，更新成功 " + ok + " 条，失败 " + fail + " 条！";

                return;
            }

            if (actName == "UnRelease")
            {
                // Same counting as Release, but sets each id to UnReleased.
                int ok = 0;
                int fail = 0;
                foreach (string id in ids)
                {
                    try
                    {
                        if (!gift.UpdateReleaseStatus(id, PRINENOR.Modules.ObneVel.Core.Enums.GiftShop.Gift.ReleaseStatus.UnReleased.ToString("d")))
                        {
                            fail++;
                        }
                        else
                        {
                            ok++;
                        }
                    }
                    catch (Exception)
                    {
                        fail++;
                    }
                }

                result = "操作完毕！共选中 " + ids.Length + " 条记录，更新成功 " + ok + " 条，失败 " + fail + " 条！";

                return;
            }
        }

        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            // Same ordering rule as LoadMainData, but this overload returns every matching row,
            // with no paging.
            string sortExpression = (PRINENOR.FX.Core.Config.DBConfig.DBVersion == PRINENOR.FX.Core.Config.DBVersion.SQL2000) ? "cast(RID as int) ASC" : "RID ASC";
            DataTable dtRes = gift.GetDataList(this.SqlCondition, sortExpression);

            DataTable dsToExport = new DataTable();
            // The table name is also passed to the Excel export as its first argument.
            dsToExport.TableName = "会员自助兑换平台礼品字典";

            //为虚拟DataTable创建字段
            foreach (DataColumn dc in new List<DataColumn>()
            {
                new DataColumn() {
                    // These columns have no DataType set, so each defaults to string and the
                    // exported values are stored as text.
                    ColumnName = "Item_Code",
                    Caption=  "代码"
                },
                new DataColumn() {
                    ColumnName = "Item_Name",
                    Caption=  "名称"
                },
                new DataColumn() {
                    ColumnName = "Unit",
                    Caption=  "单位"
                },
                new DataColumn() {
                    ColumnName = "Cost_Points_OnShop",
                    Caption=  "兑换分值"
                },
                new DataColumn() {
                    ColumnName = "Stock_Count",
                    Caption=  "库存数量"
                },
                new DataColumn() {
                    ColumnName = "Total_Order_Times",
                    Caption=  "累计兑换人次"
                },
                new DataColumn() {
                    ColumnName = "Total_Order_Count",
                    Caption=  "累计兑换数量"
                },
                new DataColumn() {
                    ColumnName = "Add_Date",
                    Caption=  "添加日期"
                },
                new DataColumn() {
                    ColumnName = "Is_Released",
                    Caption=  "是否上架"
                },
            })
            {
                DataColumn cloned = new DataColumn();
                cloned.ColumnName = dc.ColumnName;
                cloned.DataType = dc.DataType;
                cloned.Caption = dc.Caption;

                dsToExport.Columns.Add(cloned);
            }

            //从dtRes里获取数据复制到dsToExport中
            foreach (DataRow dr in dtRes.Rows)
            {
                DataRow newDataRow = dsToExport.NewRow();

                foreach (DataColumn dataColumn in dsToExport.Columns)
                {
                    // Every export column must exist in the source rows; a missing column name
                    // makes the indexer throw.
                    newDataRow[dataColumn.ColumnName] = dr[dataColumn.ColumnName];

                    if (dataColumn.ColumnName == "Item_Type")
                    {
                        newDataRow[dataColumn.ColumnName] = PRINENOR.Modules.ObneVel.Core.Enums.ChargeItemTypeConverter.Convert_Value_ToText(dr[dataColumn.ColumnName].ToString());
                    }
                    else if (dataColumn.ColumnName == "Is_Released")
                    {
                        // Replaces the stored release value with its display text for the
                        // spreadsheet.
                        newDataRow[dataColumn.ColumnName] = PRINENOR.Modules.ObneVel.Core.Enums.GiftShop.GiftConverter.ReleaseStatusConverter.Convert_Value_ToText(dr[dataColumn.ColumnName].ToString());
                    }
                }

                dsToExport.Rows.Add(newDataRow);
            }

            // The export helper takes a list of tables; here it holds only the one built above.
            List<DataTable> dtList = new List<DataTable>();
            dtList.Add(dsToExport);

            //然后导出Excel
            PRINENOR.Utils.ExcelHelper.ExportToExcel_AspNet(dsToExport.TableName, dtList, "");
        }

        /// <summary>
        /// 搜索数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            string itemType = this.ddlItemType.SelectedValue;
            string category = this.ddlCategory.SelectedValue;
            // Text equal to keywords_ToolTip is the box's placeholder, so it counts as no
            // keywords.
            string keyWords = (this.txtKeyWords.Text.Trim() == keywords_ToolTip) ? "" : this.txtKeyWords.Text.Trim();
            string searchField = this.ddlSearchField.SelectedValue;
            // The search type is fixed at fuzzy matching; the dropdowns do not offer a choice.
            string searchType = "1";//模糊查询：1；精确查询：2，默认采取模糊查询
            string giftStatus = this.ddlGiftStatus.SelectedValue;

            // Only the keywords are URL-encoded; the other values come from dropdown item values.
            string url = "itemtype=" + itemType
                + "&category=" + category
                + "&keywords=" + Server.UrlEncode(keyWords)
                + "&searchfield=" + searchField
                + "&seachtype=" + searchType
                + "&status=" + giftStatus;

            // Passing true ends the current request after the redirect, so the new GET rebuilds
            // the filter in Page_Load.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + url, true);
        }

        protected void ddlItemType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing a dropdown goes through the same redirect as the search button, so the
            // filter applies at once.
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

        private void Page_Load(object sender, EventArgs e)
        {
            // The filter is built only on the initial GET; postbacks and Ajax calls keep whatever
            // state the base page holds.
            if (!this.Page.IsPostBack)
            {
                // The lists are filled first so that the FindByValue calls below can find the
                // values from the query string.
                this.LoadGiftCategories();
                this.LoadGiftTypeItems();
                this.LoadGiftReleaseStatusItems();

                this.SaveCurrentPageIndex(hfCurrPage);
                this.IfSearch = false;

                // "1>0" is always true, so each filter below can simply append " AND ...".
                this.SqlCondition = "1>0";

                //从QueryString初始化搜索条件，为了方便从外部的链接跳转进来的，也稍微做了下SQL注入攻击的过滤
                string keywords = PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(this.Request.QueryString["keywords"]);
                string searchField = PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(this.Request.QueryString["searchfield"]);
                // A keyword filter is applied only when both keywords and searchfield are present.
                if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(searchField))
                {
                    this.SqlCondition += " AND";

                    this.txtKeyWords.Text = keywords;

                    string sqlFieldName = "";
                    if (!string.IsNullOrEmpty(searchField))
                    {
                        if (searchField == "1")
                        {
                            sqlFieldName = "Item_Name";
                        }
                        else if (searchField == "2")
                        {
                            sqlFieldName = "Item_Code";
                        }
                        else
                        {
                            // Any searchfield other than 1 or 2 throws, and the page fails to
                            // load.
                            throw new System.Exception("未知的searchField:" + searchField);
                        }
                    }

                    this.SqlCondition += " " + sqlFieldName;

                    // Doubling single quotes keeps the keyword inside the SQL string literal: it's
                    // becomes it''s.
                    string sqlKeywords = keywords.Replace("'", "''");
                    // searchtype 1 appends LIKE '%kw%', 2 appends an exact '=' match, and an
                    // absent value falls back to LIKE.
                    string searchType = PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(this.Request.QueryString["searchtype"]);
                    if (!string.IsNullOrEmpty(searchType))
                    {
                        if (searchType == "1")
                        {
                            this.SqlCondition += " LIKE '%" + sqlKeywords + "%'";
                        }
                        else if (searchType == "2")
                        {
                            this.SqlCondition += " ='" + sqlKeywords + "'";
                        }
                    }
                    else
                    {
                        this.SqlCondition += " LIKE '%" + sqlKeywords + "%'";
                    }
                    try
                    {
                        this.ddlSearchField.ClearSelection();
                        // Restores the dropdown selection; a value with no matching item throws,
                        // which is swallowed.
                        this.ddlSearchField.Items.FindByValue(searchField).Selected = true;
                    }
                    catch
                    {
                    }

                    this.IfSearch = true;
                }

                // -1 means no status filter; status=1 appends " AND Status=1".
                int giftStatus = context.GetIntFromQueryString("status");
                if (giftStatus != -1)
                {
                    this.SqlCondition += " AND Status=" + giftStatus;
                    this.IfSearch = true;
                    try
                    {
                        this.ddlGiftStatus.ClearSelection();
                        this.ddlGiftStatus.Items.FindByValue(giftStatus.ToString()).Selected = true;
                    }
                    catch
                    {
                    }
                }

                int itemType = context.GetIntFromQueryString("itemtype");
                if (itemType != -1)
                {
                    // itemtype is parsed as an integer before it is appended, so only a number
                    // reaches the condition.
                    this.SqlCondition += " AND Item_Type=" + itemType;
                    this.IfSearch = true;
                    try
                    {
                        this.ddlItemType.ClearSelection();
                        this.ddlItemType.Items.FindByValue(itemType.ToString()).Selected = true;
                    }
                    catch
                    {
                    }
                }

                string category = PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("category"));
                if (!string.IsNullOrEmpty(category))
                {
                    // The category code goes inside quotes, with single quotes doubled in the same
                    // way as the keywords.
                    this.SqlCondition += " AND Category_Code='" + category.Replace("'", "''") + "'";
                    this.IfSearch = true;
                    try
                    {
                        this.ddlCategory.ClearSelection();
                        this.ddlCategory.Items.FindByValue(category.ToString()).Selected = true;
                    }
                    catch
                    {
                    }
                }

                // Counted once with the finished condition, so the pager knows the total before
                // the first page is requested.
                this.RdCnt = gift.GetDataListCnt(this.SqlCondition);
            }
        }

        /// <summary>
        /// 装载上架状态列表框
        /// </summary>
        public void LoadGiftReleaseStatusItems()
        {
            // The first item has an empty value and acts as the "no status selected" choice.
            this.ddlGiftStatus.Items.Add(new ListItem("是否上架", ""));

            Array values = Enum.GetValues(typeof(PRINENOR.Modules.ObneVel.Core.Enums.GiftShop.Gift.ReleaseStatus));
            // foreach with int casts each enum value, so this requires the enum to use int as its
            // underlying type.
            foreach (int i in values)
            {
                string statusText = PRINENOR.Modules.ObneVel.Core.Enums.GiftShop.GiftConverter.ReleaseStatusConverter.Convert_Value_ToText(i.ToString());
                this.ddlGiftStatus.Items.Add(new ListItem(statusText, i.ToString()));
            }
        }

        /// <summary>
        /// 装载项目类型列表框
        /// </summary>
        public void LoadGiftTypeItems()
        {
            this.ddlItemType.Items.Add(new ListItem("项目类型", ""));

            // Same pattern as the status list: a placeholder with an empty value, then one item
            // per enum value with its display text.
            Array values = Enum.GetValues(typeof(PRINENOR.Modules.ObneVel.Core.Enums.GiftType));
            foreach (int i in values)
            {
                string typeText = PRINENOR.Modules.ObneVel.Core.Enums.GiftTypeConverter.Convert_Value_ToText(i.ToString());
                this.ddlItemType.Items.Add(new ListItem(typeText, i.ToString()));
            }
        }

        /// <summary>
        /// 装载礼品分类列表框
        /// </summary>
        public void LoadGiftCategories()
        {
            this.ddlCategory.Items.Add(new ListItem("礼品分类", ""));

            // An empty condition fetches every category, ordered by code.
            DataTable dtCategories = new PRINENOR.Modules.ObneVel.Core.Business.Gift.GiftCategoryDict().GetDataList("", "Category_Code ASC");
            foreach (DataRow dr in dtCategories.Rows)
            {
                string categoryCode = dr["Category_Code"].ToString();
                string categoryName = dr["Category_Name"].ToString();
                this.ddlCategory.Items.Add(new ListItem(categoryName, categoryCode));
            }
        }

        /// <summary>
        /// Gives the base pager class the repeater it binds and renders.
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return this.myRepeater; }
        }
    }
}
