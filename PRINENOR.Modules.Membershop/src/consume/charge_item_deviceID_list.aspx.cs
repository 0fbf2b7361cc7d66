/*
 * Lists the device IDs that belong to one charge item, chosen by the itemid query string, with
 * paging, a keyword search and an Excel export. On the first load, Page_Load builds a SQL
 * condition in base.SqlCondition from the item ID and an optional DeviceID filter taken from the
 * query string, then stores the matching row count in RdCnt. Paging requests reach Act as
 * "PageTo", which calls LoadMainData to fetch one page under that condition and returns rpMain
 * rendered as markup. Searching does not query directly: btnSearch_Click redirects back to this
 * page with the criteria in the query string, and Page_Load rebuilds the condition from them.
 */
using System;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using PRINENOR.Modules.Membershop.WebBase;
using System.Data;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Membershop.Core.Business;
using PRINENOR.Modules.Membershop.Core.Models.Consume;
using PRINENOR.Utils;
using PRINENOR.BizComponents.CommonEntities;
using PRINENOR.BizComponents.Member.API;
using PRINENOR.FX.Core;
using PRINENOR.FX.Core.Config;

namespace PRINENOR.Modules.Membershop.consume
{
    public partial class charge_item_deviceID_list: BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// One data object serves the count, the paged query and the export, so all three use the
        /// same SqlCondition.
        /// </summary>
        Core.Business.Consume.ChargeMaster charge = new PRINENOR.Modules.Membershop.Core.Business.Consume.ChargeMaster();
        /// <summary>
        /// Set on every request in Page_Load, so btnSearch_Click can read it when it builds the
        /// redirect.
        /// </summary>
        int itemID;
        private void Page_Load(object sender, System.EventArgs e)
        {
            // A value of -1 is treated as invalid, and the response ends with an error message, so
            // none of the code below runs for it.
            itemID = context.GetIntFromQueryString("itemid");
            if (itemID == -1)
            {
                Response.Write("参数itemid的值无效！");
                Response.End();
            }

            if (!Page.IsPostBack)
            {
                SaveCurrentPageIndex(hfCurrPage);
                base.IfSearch = false;

                // The item filter starts every condition, and the search clause is appended after
                // it with AND. For example, itemid 7, searchfield 1 and keywords A1 give "ItemID=7
                // AND DeviceID LIKE '%A1%'".
                base.SqlCondition = "ItemID=" + itemID.ToString();

                string tmpKeyWords = Utils.SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                string tmpSearchFiled = Utils.SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                // Both keywords and searchfield must be non-empty; otherwise the condition stays
                // at the item filter alone and IfSearch stays false.
                if (!string.IsNullOrEmpty(tmpKeyWords) && !string.IsNullOrEmpty(tmpSearchFiled))
                {
                    base.SqlCondition += " AND";
                    this.txtKeyWords.Text = tmpKeyWords;
                    string searchField = "";
                    if (!string.IsNullOrEmpty(tmpSearchFiled))
                    {
                        if (tmpSearchFiled == "1")
                        {
                            searchField = "DeviceID";
                        }
                        else
                        {
                            throw new Exception("未知的searchField:" + searchField);
                        }
                    }
                    base.SqlCondition += " " + searchField;

                    // A searchtype of "1", or a missing one, gives a substring LIKE match, and "2"
                    // gives an exact equality match.
                    string tmpSearchType = Utils.SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                    if (!string.IsNullOrEmpty(tmpSearchType))
                    {
                        if (tmpSearchType == "1")//模糊查询
                        {
                            base.SqlCondition += " LIKE '%" + tmpKeyWords + "%'";
                        }
                        else if (tmpSearchType == "2")
                        {
                            base.SqlCondition += " ='" + tmpKeyWords + "'";
                        }
                    }
                    else
                    {
                        base.SqlCondition += " LIKE '%" + tmpKeyWords + "%'";
                    }

                    //设置SEARCHFIELD
                    try
                    {
                        // The empty catch covers the case where no dropdown item has that value,
                        // because FindByValue then returns null and setting Selected throws.
                        this.ddlSearchField.ClearSelection();
                        this.ddlSearchField.Items.FindByValue(tmpSearchFiled).Selected = true;
                    }
                    catch { }
                    
                    base.IfSearch = true;
                }
                // The count is taken only on the first load, using the final condition including
                // any search clause.
                RdCnt = charge.GetChargeItemDeviceIDDataListCnt(SqlCondition);
            }//IsPostBack
        }

        /// <summary>
        /// 加载主数据并绑定
        /// </summary>
        /// <param name="currPage"></param>
        /// <returns></returns>
        private bool LoadMainData(int currPage)
        {
            try
            {
                // On SQL2000, RID is cast to int before sorting; on other versions it is sorted as
                // stored.
                string orderByStr = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) ASC" : "RID ASC";
                DataTable mainData = charge.GetChargeItemDeviceIDDataList(currPage, this.PageSize, SqlCondition,orderByStr);
                //绑定数据并返回
                BindDataAndPager(currPage, mainData);
                return true;
            }
            catch (Exception ex)
            {
                // On failure the message goes into result and false is returned, so Act skips
                // rendering and the message becomes the reply.
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        //操作
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo")
            {
                //加载主数据并绑定
                if (!LoadMainData(int.Parse(pageIndex))) {
                    return;
                }

                //返回结果
                result = new PRINENOR.Utils.Control().RenderControl(rpMain);

            }//PageTo
            else
            {
                // Other actions pass customArg as '$'-separated fields with the ids first; an
                // empty ids field ends the response with an ERROR| message.
                string[] fd = customArg.Split('$');
                string ids = fd[0];

                if (ids.Length == 0)
                {
                    Response.Write("ERROR|参数[ids]的长度为0!");
                    Response.End();
                }
            }
        }

        /// <summary>
        /// 导出到Excel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            string orderByStr = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) ASC" : "RID ASC";
            // Asking for page 1 with a page size of Int32.MaxValue returns every row under the
            // current condition, not just the visible page.
            DataTable srcData = charge.GetChargeItemDeviceIDDataList(1, Int32.MaxValue, SqlCondition, orderByStr);
            DataTable newData = new DataTable();
            newData.TableName = "设备ID";
            List<DataColumn> listColumns_NewData = new List<DataColumn>();
            // Only the columns listed here are copied into the export, matched by name, so every
            // source row must have a DeviceID column.
            listColumns_NewData.Add(new DataColumn{ ColumnName="DeviceID",Caption="设备ID"});
            foreach (DataColumn dc in listColumns_NewData)
            {
                DataColumn newCol = new DataColumn();
                newCol.ColumnName = dc.ColumnName;
                newCol.DataType = dc.DataType;
                newCol.Caption = dc.Caption;
                newData.Columns.Add(newCol);
            }

            foreach (DataRow sourceRow in srcData.Rows)
            {
                DataRow newRow = newData.NewRow();
                foreach (DataColumn dataCnl in newData.Columns)
                {
                    newRow[dataCnl.ColumnName] = sourceRow[dataCnl.ColumnName];
                }
                newData.Rows.Add(newRow);
            }
            List<DataTable> listNewData = new List<DataTable>();
            listNewData.Add(newData);
            Utils.ExcelHelper.ExportToExcel_AspNet(newData.TableName, listNewData, "");
        }

        public void btnSearch_Click(object sender, EventArgs e)
        {
            // The tooltip placeholder text left in the box counts as no keywords.
            string keywords = this.txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : this.txtKeyWords.Text.Trim();
            string searchField = this.ddlSearchField.SelectedValue;
            string searchType = "1";//默认模糊查找
            // Keywords are URL-encoded, while the search type is always "1", meaning substring
            // matching.
            string urlArgs = "itemid=" + itemID.ToString() + "&keywords=" + Server.UrlEncode(keywords) + "&searchfield=" + searchField + "&seachtype=" + searchType;
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                // Carrying pagesize over keeps the chosen page size after the redirect.
                urlArgs += "&pagesize=" + Request.QueryString["pagesize"];
            }
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + urlArgs, true);
        }
        /// <summary>
        /// Gives the base page class the repeater it binds paged data to.
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return rpMain; }
        }
    }
}
