/*
 * Lists the device IDs of one donated charge item, with paging, keyword search and Excel export.
 * Page_Load reads itemid on every request, and only on the first load builds SqlCondition from the
 * query string and stores the matching row count. A search does not filter in place: it redirects
 * to this page with a new query string, so Page_Load builds the condition again. Paging arrives
 * through Act as "PageTo", which calls LoadMainData and returns the rendered repeater as the
 * result. The export reads the same SqlCondition to fetch every matching row.
 */
using System;
using System.Collections.Generic;

using PRINENOR.FX.Core;
using PRINENOR.Utils;
using PRINENOR.Controls;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core;
using PRINENOR.Modules.Membershop.Core.Business.Sale;
using PRINENOR.BizComponents.CommonEntities.Enums;

namespace PRINENOR.Modules.Membershop.sale
{
    public partial class chargeitem_donate_deviceID_list
        : PRINENOR.Modules.Membershop.WebBase.BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// One data-access object per request, used by the count, the paged list and the export.
        /// </summary>
        private ChargeItemDonate donate = new ChargeItemDonate();
        /// <summary>
        /// Set in Page_Load on each request; btnSearch_Click puts it back into the redirect so the
        /// item is kept.
        /// </summary>
        private int itemID;

        #region 初始化
        private void Page_Load(object sender, EventArgs e)
        {
            // itemid is required on every request, postbacks included. When it is -1 the response
            // ends before anything else runs.
            itemID = this.context.GetIntFromQueryString("itemid");
            if (itemID == -1)
            {
                Response.Write("参数itemid的值无效！");
                Response.End();
            }

            // The condition and count are built only here. For example, itemid=5, keywords=ab,
            // searchfield=1 and searchtype=2 give "ItemID=5 AND DeviceID ='ab'".
            if (!this.IsPostBack)
            {
                this.SaveCurrentPageIndex(hfCurrPage);
                this.IfSearch = false;

                //初始化状态

                this.SqlCondition = "ItemID=" + itemID.ToString();

                #region 初始化查询条件

                string keyWords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                // Both keywords and searchfield are needed. If either is empty the condition stays
                // "ItemID=n" and IfSearch stays false.
                if (!string.IsNullOrEmpty(keyWords) && !string.IsNullOrEmpty(searchField))
                {
                    this.SqlCondition += " AND";

                    this.txtKeyWords.Text = keyWords;

                    string searchFieldStr = "";
                    if (!string.IsNullOrEmpty(searchField))
                    {
                        #region [搜索域翻译]
                        // "1" (DeviceID) is the only valid search field. Any other code throws.
                        if (searchField == "1")
                        {
                            searchFieldStr = "DeviceID";
                        }
                        else
                        {
                            throw new Exception("未知的searchField:" + searchFieldStr);
                        }
                        #endregion
                    }
                    // With searchtype absent, the example above becomes "ItemID=5 AND DeviceID
                    // LIKE '%ab%'".
                    this.SqlCondition += " " + searchFieldStr;

                    string searchType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                    // A missing searchtype means a substring match. An unknown value leaves the
                    // condition without an operator.
                    if (!string.IsNullOrEmpty(searchType))
                    {
                        if (searchType == "1")
                        {
                            // EscapeSqlString doubles single quotes, so the keyword o'k becomes
                            // '%o''k%' and stays inside the literal.
                            this.SqlCondition += " LIKE '%" + EscapeSqlString(keyWords) + "%'";
                        }
                        else if (searchType == "2")
                        {
                            this.SqlCondition += " ='" + EscapeSqlString(keyWords) + "'";
                        }
                    }
                    else
                    {
                        this.SqlCondition += " LIKE '%" + EscapeSqlString(keyWords) + "%'";
                    }


                    // FindByValue returns null when no item has that value. The exception this
                    // raises is swallowed, so the dropdown is left with nothing selected.
                    try
                    {
                        ddlSearchField.ClearSelection();
                        ddlSearchField.Items.FindByValue(searchField).Selected = true;
                    }
                    catch { }

                    this.IfSearch = true;
                }
                #endregion


                // The count is taken once on the first load and feeds the pager on later paging
                // acts.
                this.RdCnt = donate.GetDonateItemItemDeviceIDDataListCnt(this.SqlCondition);
            }
        }

        /// <summary>
        /// 数据绑定
        /// </summary>
        private bool LoadMainData(int currPage)
        {
            try
            {
                // The device list is always sorted by RID ascending. On SQL2000 it is cast to int
                // so the order is numeric.
                string _orderBy = PRINENOR.FX.Core.Config.DBConfig.DBVersion == PRINENOR.FX.Core.Config.DBVersion.SQL2000 ? "cast(RID as int) ASC" : "RID ASC";
                // The page number and PageSize choose the slice. The filter is the condition built
                // by Page_Load.
                System.Data.DataTable dt = donate.GetDonateItemItemDeviceIDDataList(currPage, PageSize, this.SqlCondition, _orderBy);
                this.BindDataAndPager(currPage, dt);

                return true;
            }
            catch (Exception ex)
            {
                // The message goes into result, and false tells Act not to render the repeater.
                this.result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion


        #region [Act]
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo")
            {
                // int.Parse throws if pageIndex is not numeric.
                if (!LoadMainData(int.Parse(pageIndex)))
                {
                    return;
                }
                // The rendered repeater markup is the response to a paging act.
                this.result = new PRINENOR.Utils.Control().RenderControl(myRepeater);
                return;
            }

            // customArg must have the form "ids$state". With no '$', index [1] throws.
            string actionState = customArg.Split('$')[1];//提交状态值
            string ids = customArg.Split('$')[0];
            if (ids.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }
        }
        #endregion


        #region [导出到Excel]
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            // Same ordering as LoadMainData, so the export rows match the on-screen order.
            string _orderBy = PRINENOR.FX.Core.Config.DBConfig.DBVersion == PRINENOR.FX.Core.Config.DBVersion.SQL2000 ? "cast(RID as int) ASC" : "RID ASC";
            // Page 1 with int.MaxValue rows fetches everything that matches, for the export.
            System.Data.DataTable dtSource = donate.GetDonateItemItemDeviceIDDataList(1, int.MaxValue, this.SqlCondition, _orderBy);
            System.Data.DataTable dt = new System.Data.DataTable();
            dt.TableName = "赠送项目-设备ID";

            // Only DeviceID is exported. A new entry here must use the ColumnName of a source
            // column, because the copy loop reads the source row by that name.
            System.Collections.Generic.List<System.Data.DataColumn> columns = new System.Collections.Generic.List<System.Data.DataColumn>()
            {
                new System.Data.DataColumn(){ ColumnName = "DeviceID", Caption = "设备ID" }
            };

            #region [添加columns到表中]
            foreach (System.Data.DataColumn column in columns)
            {
                System.Data.DataColumn _dc = new System.Data.DataColumn();
                _dc.ColumnName = column.ColumnName;
                // A DataColumn created without a type defaults to string, so the exported column
                // is a string column.
                _dc.DataType = column.DataType;
                _dc.Caption = column.Caption;
                dt.Columns.Add(_dc);
            }
            #endregion

            foreach (System.Data.DataRow dr in dtSource.Rows)
            {
                System.Data.DataRow ndr = dt.NewRow();
                foreach (System.Data.DataColumn dcTemp in dt.Columns)
                {
                    // The DataRow indexer throws ArgumentException if dtSource has no column with
                    // this name.
                    ndr[dcTemp.ColumnName] = dr[dcTemp.ColumnName];
                }
                dt.Rows.Add(ndr);
            }

            List<System.Data.DataTable> dataSource = new List<System.Data.DataTable>();
            dataSource.Add(dt);
            // The one table is passed inside a list, and its name is given as the first argument.
            PRINENOR.Utils.ExcelHelper.ExportToExcel_AspNet(dt.TableName, dataSource, "");
        }
        #endregion


        #region [搜索]
        /// <summary>
        /// 搜索
        /// </summary>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            // If the box still shows the keywords_ToolTip text, it is treated as no keyword.
            string keyWords = this.txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : this.txtKeyWords.Text.Trim();
            string searchField = ddlSearchField.SelectedValue;
            string searchType = "1";

            // Sends "seachtype", which Page_Load doesn't read as "searchtype", so a search from
            // here always uses LIKE.
            string qs = "itemid=" + itemID.ToString() + "&keywords=" + Server.UrlEncode(keyWords) + "&searchfield=" + searchField + "&seachtype=" + searchType;
            // The pagesize parameter is passed on unchanged when present.
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                qs += "&pagesize=" + Request.QueryString["pagesize"];
            }
            // Passing true ends this request. The new GET runs Page_Load with IsPostBack false,
            // which rebuilds the condition and the count.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + qs, true);
        }
        #endregion

        /// <summary>
        /// Gives the base class the repeater it binds and pages.
        /// </summary>
        protected override System.Web.UI.WebControls.Repeater RpMainData
        {
            get { return myRepeater; }
        }

        private static string EscapeSqlString(string value)
        {
            // A null value is returned as null. Otherwise every ' becomes '', for example ab'c
            // becomes ab''c.
            return value == null ? value : value.Replace("'", "''");
        }
    }
}
