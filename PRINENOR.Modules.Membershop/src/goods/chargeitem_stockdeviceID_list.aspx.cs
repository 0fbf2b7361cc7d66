/*
 * Lists the device IDs held under one stock record, chosen by the stockid query value, with
 * paging, keyword search, single-row delete and Excel export. Page_Load checks stockid and copies
 * it into hfStockID. On the first GET it builds SqlCondition and OrderBy from the query string and
 * stores the record count. Act then serves paging, with an optional recount, and the delete
 * action, and it reports back through result. The search button redirects with the criteria in the
 * URL so the next Page_Load rebuilds the filter, and the export uses the same filter and order as
 * the list.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Xml.XPath;
using System.Data;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.Security;
using PRINENOR.FX.WebBase;
using PRINENOR.Utils;
using PRINENOR.FX.Core.Config;
using PRINENOR.Controls;
using PRINENOR.Modules.Payonline.Core.Config;
using PRINENOR.Modules.Payonline.Core.Models;
using PRINENOR.FX.Log;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using System.Reflection.Emit;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Business.Goods;
using PRINENOR.Modules.Membershop.Core.Models.Goods;
using PRINENOR.BizComponents.SystemBasic.DataInterface;


namespace PRINENOR.Modules.Membershop.goods
{
    /// <summary>
    /// 库存设备ID管理
    /// </summary>	
    public class chargeitem_stockdeviceID_list : BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// Read from the stockid query value on each request; btnSearch_Click writes it back into
        /// the redirect URL.
        /// </summary>
        private int stockID;
        /// <summary>
        /// Data access used for the count, page, export and delete calls.
        /// </summary>
        private StockDeviceID stockDeviceID = new StockDeviceID();
        #region 页面变量声明

        /// <summary>
        /// 表单
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.ScriptManager ScriptManager1;
        /// <summary>
        /// 导出Excel
        /// </summary>
        protected System.Web.UI.WebControls.LinkButton lbnExportToExcel;
        protected System.Web.UI.UpdatePanel UpdatePanel1;
        /// <summary>
        /// 搜索字段清单
        /// </summary>
        protected System.Web.UI.WebControls.DropDownList ddlSearchField;
        /// <summary>
        /// 查询条件
        /// </summary>
        protected System.Web.UI.WebControls.TextBox txtKeyWords;
        /// <summary>
        /// 查询
        /// </summary>
        protected System.Web.UI.WebControls.Button btnSearch;
        protected System.Web.UI.WebControls.Repeater rpMain;

        /// <summary>
        /// 当前页码
        /// </summary>
        protected System.Web.UI.WebControls.HiddenField hfCurrPage;

        /// <summary>
        /// Filled with the stock ID on every request, postbacks included.
        /// </summary>
        protected System.Web.UI.WebControls.HiddenField hfStockID;
        #endregion


        #region Pager\Repeater



        protected override Repeater RpMainData
        {
            get { return rpMain; }
        }
      

        #endregion

        #region ======来自父类的方法=====
        private void Page_Load(object sender, System.EventArgs e)
        {
            // -1 is treated as an invalid or missing value, and Response.End stops the request
            // before any list work.
            stockID = this.context.GetIntFromQueryString("stockid");
            if (stockID == -1)
            {
                this.Response.Write("参数stockid的值无效！");
                this.Response.End();
            }
            this.hfStockID.Value = this.stockID.ToString();
            if (!this.Page.IsPostBack)
            {
                SaveCurrentPageIndex(this.hfCurrPage);
                IfSearch = false;
                // e.g. stockid=7 gives "StockID=7"; search terms are appended after " AND".
                SqlCondition = "StockID=" + this.stockID.ToString();
                // LoadMainData and the Excel export both read this ordering.
                OrderBy = "DeviceID ASC";
                string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);//查询关键词
                string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);//搜索字段
                // Both keywords and searchfield are required; otherwise the filter stays on the
                // stock record and IfSearch stays false.
                if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(searchField))
                {
                    SqlCondition += " AND";
                    this.txtKeyWords.Text = keywords;

                    string searchFieldName = "";
                    if (!string.IsNullOrEmpty(searchField))
                    {
                        // "1" is the only accepted field code and maps to DeviceID; any other code
                        // throws.
                        if (searchField == "1")
                        {
                            searchFieldName = "DeviceID";
                        }
                        else
                        {
                            throw new Exception("未知的searchField:" + searchFieldName);
                        }
                    }
                    SqlCondition += " " + searchFieldName;
                    // Quotes left after filtering are doubled so the keyword cannot close the SQL
                    // literal early.
                    string keywordsLiteral = keywords.Replace("'", "''");
                    string searchType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);//查询类型
                    // With stockid=7, keywords=ab and searchfield=1, a missing searchtype or "1"
                    // gives "StockID=7 AND DeviceID LIKE '%ab%'", and "2" gives "StockID=7 AND
                    // DeviceID ='ab'".
                    if (!string.IsNullOrEmpty(searchType))
                    {
                        if (searchType == "1")
                        {
                            SqlCondition += " LIKE '%" + keywordsLiteral + "%'";
                        }
                        else if (searchType == "2")
                        {
                            SqlCondition += " ='" + keywordsLiteral + "'";
                        }
                    }
                    else
                    {
                        SqlCondition += " LIKE '%" + keywordsLiteral + "%'";
                    }

                    try
                    {
                        // A value missing from the list makes FindByValue return null; the empty
                        // catch swallows the exception, so the page renders with no field
                        // selected.
                        this.ddlSearchField.ClearSelection();
                        this.ddlSearchField.Items.FindByValue(searchField).Selected = true;
                    }
                    catch
                    { }
                    IfSearch = true;
                }
                // The pager uses this stored count until a "CompletePageTo" action counts again.
                RdCnt = this.stockDeviceID.GetDataListCnt(this.SqlCondition);//记录总数   
            }
        }
        /// <summary>
        /// On failure returns false with the exception text in result, and Act returns that text
        /// instead of rendered rows.
        /// </summary>
        private bool LoadMainData(int currPage)
        {
            try
            {
                string orderBy = OrderBy;
                DataTable dtResult = this.stockDeviceID.GetDataList(currPage, PageSize, SqlCondition, orderBy);
                BindDataAndPager(currPage, dtResult);
                return true;
            }
            catch (Exception ex)
            {
                base.result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }
        

        protected override void Act(string actName, string customArg, string pageIndex)
        {
            // "PageTo" reloads only the page. "CompletePageTo" first counts again so the pager
            // reflects rows added or removed since the first load.
            if (actName == "PageTo" || actName == "CompletePageTo")//PageTo:分页控件调用:不重新加载记录总数,CompletePageTo:点击页面中标签:重新加载记录总数
            {
                if (actName == "CompletePageTo")
                {
                    RdCnt = this.stockDeviceID.GetDataListCnt(SqlCondition);//记录总数   
                }
                if (!LoadMainData(int.Parse(pageIndex)))
                {
                    //得到结果                   
                    return;
                }
                else
                {
                    //得到结果
                    result = new PRINENOR.Utils.Control().RenderControl(rpMain);
                    return;
                }
            }
            // customArg has the form "ids$key", e.g. "42$x"; an empty ids part ends the response
            // with an "ERROR|" message before any action runs.
            string key = customArg.Split('$')[1];
            string ids = customArg.Split('$')[0];
            if (ids.Length == 0)
            {
                this.Response.Write("ERROR|参数[ids]的长度为0!");
                this.Response.End();
            }
            // ids may hold several comma-separated values, but delete accepts only one.
            string[] arrObjs = ids.Split(',');

            if (actName == "Del")
            {
                // e.g. "42,43" splits into two entries and is refused with a message, so nothing
                // is deleted.
                if (arrObjs.Length > 1)
                {
                    this.result = "每次只能选中一项进行删除！";
                    return;
                }
                try
                {
                    string errInfo = null;
                    // int.Parse throws on a non-numeric id, and the catch below reports that as a
                    // failed delete. The current employee's ID and name go along with the record
                    // ID, and any errInfo from Delete is shown after the failure prefix.
                    if (!this.stockDeviceID.Delete(int.Parse(ids), this.EmployeeID,this.EmployeeName, out errInfo))
                    {
                        this.result = "删除失败：" + errInfo;
                        return;
                    }
                    this.result = "删除成功！";
                    return;
                }
                catch (Exception ex)
                {

                    this.result = "删除失败：" + ex.Message;
                    return;
                }
            }
        }
        #endregion


        #region 页面加载时加载数据
        #region "绑定控件"

        #endregion
        #region 按钮事件
        /// <summary>
        /// Writes all rows under the current filter and order to a sheet with the device ID, add
        /// date and remark columns.
        /// </summary>
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            string orderBy = OrderBy;
            // Page 1 with int.MaxValue rows per page returns every matching row.
            DataTable dtExport = this.stockDeviceID.GetDataList(1, int.MaxValue, SqlCondition, orderBy);

            DataTable dt = new DataTable();
            dt.TableName = "库存设备ID";
            List<DataColumn> originalColumns = new List<DataColumn>();
            originalColumns.Add(new DataColumn { ColumnName = "DeviceID", Caption = "设备ID" });
            originalColumns.Add(new DataColumn { ColumnName = "Create_Date", Caption = "添加日期" });
            originalColumns.Add(new DataColumn { ColumnName = "Remark", Caption = "备注" });
            // Values are copied by column name, so each listed name must exist in the query
            // result. Captions become the headers, and the new columns keep the default string
            // data type.
            foreach (DataColumn d in originalColumns)
            {
                DataColumn dc = new DataColumn();
                dc.ColumnName = d.ColumnName;
                dc.DataType = d.DataType;
                dc.Caption = d.Caption;
                dt.Columns.Add(dc);
            }
            foreach (DataRow fromDr in dtExport.Rows)
            {
                DataRow drNew = dt.NewRow();
                foreach (DataColumn dc in dt.Columns)
                {
                    drNew[dc.ColumnName] = fromDr[dc.ColumnName];
                }
                dt.Rows.Add(drNew);
            }
            List<DataTable> tables = new List<DataTable>();
            tables.Add(dt);
            ExcelHelper.ExportToExcel_AspNet(dt.TableName, tables, "");
        }

        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            // Text equal to the placeholder tooltip counts as empty.
            string keywords = this.txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : this.txtKeyWords.Text.Trim();
            string searchField = this.ddlSearchField.SelectedValue;
            string searchType = "1";//查询类型（目前包括1=模糊搜索，2=精确搜索
            // stockid and any pagesize are carried in the URL so the next load keeps the same
            // stock record and page size; the true flag on the redirect ends this request.
            string addUrl = "stockid=" + this.stockID.ToString() + "&keywords=" + Server.UrlEncode(keywords)
                + "&searchfield=" + searchField
                + "&seachtype=" + searchType;
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                addUrl = addUrl + "&pagesize=" + Request.QueryString["pagesize"];
            }
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + addUrl, true);
        }
        #endregion
        #endregion


    }
}
