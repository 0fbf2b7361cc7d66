/*
 * Lists the device IDs recorded against one bill item (query parameter itemid) in a paged
 * Repeater, with keyword search and export of the DeviceID column to Excel. Page_Load builds a SQL
 * filter from the query string on the first load and keeps it, with the record count, in base-page
 * state (SqlCondition, IfSearch, RdCnt). Later pager callbacks reach Act, which reuses that filter
 * through LoadMainData. The search button does not filter the list itself: it redirects to this
 * page with the terms in the query string, so every filter is built by the same Page_Load path.
 * The export handler reads the same stored filter but fetches every matching row at once.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;

using PRINENOR.Utils;
using PRINENOR.FX.Core;
using PRINENOR.FX.Core.Config;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.BizComponents.SystemBasic.Entities;
using PRINENOR.Modules.Membershop.Core.Models.Sale;
using PRINENOR.Modules.Membershop.Core.Business.Goods;
using PRINENOR.Modules.Membershop.Core.Models.Goods;

namespace PRINENOR.Modules.Membershop.goods
{
    public partial class chargeitem_outdeviceID_list : BasePage_EditList_Pager_NoFresh
    {
        #region 成员变量
        /// <summary>
        /// Bill item whose device IDs are listed. It is parsed from itemid on every request and is
        /// the base of every filter.
        /// </summary>
        int itemID;
        /// <summary>
        /// One data-access instance, shared by the count, paging and export queries.
        /// </summary>
        OutBill outBill = new OutBill();
        #endregion 成员变量

        #region 页面事件处理
        /// <summary>
        /// 页面载入事件处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Page_Load(object sender, System.EventArgs e)
        {
            itemID = context.GetIntFromQueryString("itemid");
            // An unparsable itemid ends the response here, before any filter is built.
            if (itemID == INT_PARSE_ERROR)
            {
                Response.Write("参数itemid的值无效！");
                Response.End();
            }

            // The filter and the record count are computed only on the first GET. Postbacks and
            // pager callbacks use the values the base page kept.
            if (!Page.IsPostBack)
            {
                //获取当前页码及改变页面大小时所需的属性值
                SaveCurrentPageIndex(hfCurrPage);

                IfSearch = false;
                // Every filter starts with the item restriction. For example, itemid=12 gives
                // ItemID=12, and search terms are appended after it with AND.
                SqlCondition = "ItemID=" + itemID;

                //关键字搜索
                string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                // Both keywords and searchfield are needed. With only one of them present, all
                // device IDs of the item are listed.
                if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(searchField))
                {
                    SqlCondition += " AND";
                    txtKeyWords.Text = keywords;
                    string sField = "";
                    if (!string.IsNullOrEmpty(searchField))
                    {
                        // Only searchfield 1 is mapped, to the DeviceID column; any other value
                        // throws.
                        if (searchField == "1")
                        {
                            sField = "DeviceID";
                        }
                        else
                        {
                            throw new Exception("未知的searchField:" + sField);
                        }
                    }
                    SqlCondition += " " + sField;
                    string searchType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                    // A searchtype of 1, or none at all, gives a substring LIKE match, and 2 gives
                    // an exact match. Single quotes are doubled for the SQL literal. For example,
                    // keywords ab'c with searchtype 1 gives ItemID=12 AND DeviceID LIKE '%ab''c%'.
                    if (!string.IsNullOrEmpty(searchType))
                    {
                        if (searchType == "1")
                        {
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
                    // Reselects the searched field in the dropdown. A value that is not in the
                    // list throws on Selected; that exception is swallowed so the page still
                    // renders.
                    try
                    {
                        ddlSearchField.ClearSelection();
                        ddlSearchField.Items.FindByValue(searchField).Selected = true;
                    }
                    catch
                    {
                    }
                    IfSearch = true;
                }

                //计算分页总数
                RdCnt = outBill.GetBillItemDeviceIDDataListCnt(SqlCondition);
            }
        }
        #endregion

        #region 辅助方法
        /// <summary>
        /// 执行数据绑定
        /// </summary>
        /// <param name="currPage">分页控件当前页码</param>
        private bool LoadMainData(int currPage)
        {
            try
            {
                // On SQL Server 2000 the ordering casts RID to int, so RID is compared as a number
                // there.
                string orderBy = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) ASC" : "RID ASC";
                // Fetches only the requested page of PageSize rows under the stored filter, then
                // hands it to the base class to bind the Repeater and the pager.
                DataTable dt = outBill.GetBillItemDeviceIDDataList(currPage, PageSize, SqlCondition, orderBy);
                BindDataAndPager(currPage, dt);
                return true;
            }
            catch (Exception ex)
            {
                // Failures go back through result, the text returned to the pager callback,
                // instead of being thrown.
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion 辅助方法

        #region 执行用户动作
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            // PageTo is the pager callback. It reloads that page and returns the rendered Repeater
            // HTML in result.
            if (actName == "PageTo")
            {
                //分页控件回传
                if (!LoadMainData(int.Parse(pageIndex)))
                {
                    return;
                }

                //将最新的数据呈现在Repeater 控件中
                result = new Utils.Control().RenderControl(rpMain);
                return;
            }
            // customArg is expected as ids$opType. An argument without a $ throws
            // IndexOutOfRangeException here.
            string opType = customArg.Split('$')[1];//操作类型：明细 或 明细汇总
            string ids = customArg.Split('$')[0];
            // An empty id list ends the response with a message prefixed ERROR|.
            if (ids.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }
            string[] strArr = ids.Split(',');
        }
        #endregion 执行用户动作

        #region 导出数据到Excel
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            string orderBy = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) ASC" : "RID ASC";
            // Asking for page 1 with a page size of int.MaxValue fetches the whole filtered list
            // in one call.
            DataTable dtSource = outBill.GetBillItemDeviceIDDataList(1, int.MaxValue, SqlCondition, orderBy);
            DataTable dt = new DataTable();
            dt.TableName = "出库设备ID";
            // This list decides which source columns are exported and their captions; only
            // DeviceID is in it.
            List<DataColumn> dtColumns = new List<DataColumn>();
            dtColumns.Add(new DataColumn() { ColumnName = "DeviceID", Caption = "设备ID" });
            foreach (DataColumn dc in dtColumns)
            {
                DataColumn newDC = new DataColumn();
                newDC.ColumnName = dc.ColumnName;
                newDC.DataType = dc.DataType;
                newDC.Caption = dc.Caption;
                dt.Columns.Add(newDC);
            }
            // Copies each row by column name. Every name in dtColumns must exist in the source
            // table, or the indexer throws.
            foreach (DataRow dr in dtSource.Rows)
            {
                DataRow ndr = dt.NewRow();
                foreach (DataColumn ndc in dt.Columns)
                {
                    ndr[ndc.ColumnName] = dr[ndc.ColumnName];
                }
                dt.Rows.Add(ndr);
            }
            List<DataTable> expDTList = new List<DataTable>();
            expDTList.Add(dt);
            Utils.ExcelHelper.ExportToExcel_AspNet(dt.TableName, expDTList, "");
        }
        #endregion

        #region 搜索事件
        public void btnSearch_Click(object sender, System.EventArgs e)
        {
            // Text equal to the keyword tooltip placeholder counts as no keywords.
            string keywords = txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : txtKeyWords.Text.Trim();
            string searchField = ddlSearchField.SelectedValue;
            string searchType = "1";

            // itemid is carried into the redirect URL so the reloaded page keeps the same item.
            string param = "itemid=" + itemID + "&keywords=" + Server.UrlEncode(keywords) + "&searchfield=" + searchField + "&seachtype=" + searchType;

            // A pagesize from the current query string is passed on, so the page size survives a
            // search.
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                param += "&pagesize=" + Request.QueryString["pagesize"];
            }
            // Passing true ends this request. The new GET then rebuilds SqlCondition in Page_Load
            // from these parameters.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + param, true);
        }
        #endregion

        #region 获取Repeater控件实例
        /// <summary>
        /// 获取Repeater控件
        /// </summary>
        protected override Repeater RpMainData
        {
            // Gives the base paging page this page's Repeater.
            get
            {
                return rpMain;
            }
        }
        #endregion
    }
}
