/*
 * Drives a paged supplier list that updates without full page reloads. On the first GET, Page_Load
 * builds the SqlCondition filter from the keywords and searchfield query values and stores the
 * total row count in RdCnt. Later calls arrive through Act, which either loads one page into
 * myRepeater and returns its rendered HTML in result, or deletes, enables or disables the selected
 * suppliers. SqlCondition, RdCnt, PageSize, IfSearch and result are inherited members that carry
 * state between these steps. btnSearch_Click turns a search into a redirect with query values, so
 * filtering always restarts in Page_Load, and lbnExportToExcel_Click exports every row matching
 * the same filter.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Modules.ObneVel.Core;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Modules.ObneVel.Core.Business.Gift;

namespace PRINENOR.Modules.ObneVel.gift
{
    /// <summary>
    ///注意：列表页面设置为post方式，单页面无刷新方式
    //1.Repeater中必须包含chkSubmitAll，用于全选
    //2.Repeater的选择框必须包含chkSubmit
    /// </summary>
    public class supplier_editlist : BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// One business object serves counting, paging, deletion, status changes and export.
        /// </summary>
        Supplier supplier = new Supplier();

        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected ScriptManager ScriptManager1;
        protected LinkButton lbnExportToExcel;
        protected UpdatePanel UpdatePanel1;
        protected DropDownList ddlSearchField;
        protected TextBox txtKeyWords;
        protected Button btnSearch;
        protected Repeater myRepeater;
        protected HiddenField hfCurrPage;

        private void Page_Load(object sender, EventArgs e)
        {

            if (!Page.IsPostBack)
            {
                //保存上一次请求的页码
                SaveCurrentPageIndex(hfCurrPage);

                IfSearch = false;
                // "1>0" is an always-true starting clause, so each filter can simply be appended
                // with AND.
                SqlCondition = "1>0";
                //绑定时按什么条件进行过滤
                string searchKeyWords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                // Both values pass through the injection filter before use; the keyword is also
                // written back into txtKeyWords so the search box shows it.
                string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);

                // Both values are required; if either one is missing, the list stays unfiltered
                // and IfSearch remains false.
                if (!string.IsNullOrEmpty(searchKeyWords) && !string.IsNullOrEmpty(searchField))
                {
                    SqlCondition += " AND";
                    txtKeyWords.Text = searchKeyWords;
                    // Single quotes are doubled for the SQL literal, e.g. a'b becomes a''b.
                    string sqlKeyWords = searchKeyWords.Replace("'", "''");

                    #region 根据searchField获取数据库字段名称
                    string dbField = "";
                    if (!string.IsNullOrEmpty(searchField))
                    {
                        // "1" selects Supplier_Name and "2" selects Supplier_Code; any other value
                        // throws, which ends the request with an exception.
                        if (searchField == "1") { dbField = "Supplier_Name"; }
                        else if (searchField == "2") { dbField = "Supplier_Code"; }
                        else { throw new Exception("未知的searchField:" + searchField); }

                    }
                    #endregion

                    SqlCondition += " " + dbField;

                    #region 根据ddlSearchType的值，取出模糊搜索的语句模板并附加到SqlCondition上
                    // ddlSearchType is fixed to "1", so only the LIKE branch runs: keyword abc
                    // with searchfield 1 gives "1>0 AND Supplier_Name LIKE '%abc%'".
                    string ddlSearchType = "1";
                    if (!string.IsNullOrEmpty(ddlSearchType))
                    {
                        if (ddlSearchType == "1")
                        {
                            SqlCondition += " LIKE '%" + sqlKeyWords + "%'";
                        }
                        else if (ddlSearchType == "2")
                        {
                            SqlCondition += " ='" + sqlKeyWords + "'";
                        }

                    }
                    else { SqlCondition += " LIKE '%" + sqlKeyWords + "%'"; }
                    #endregion

                    #region 记录本次搜索的搜索类型
                    try
                    {
                        ddlSearchField.ClearSelection();
                        // FindByValue returns null when the value is not in the list; the catch
                        // then leaves the dropdown with nothing selected instead of failing the
                        // page.
                        ddlSearchField.Items.FindByValue(searchField).Selected = true;
                    }
                    catch { }

                    IfSearch = true;
                    #endregion
                }

                // The count is taken once here for the pager; paging calls reuse RdCnt unless they
                // ask for CompletePageTo.
                RdCnt = supplier.GetDataListCnt(SqlCondition);
            }
        }
        #region load data

        /// <summary>
        /// 载入页面数据
        /// </summary>
        /// <returns></returns>
        private bool LoadMainData(int currPage)
        {
            // On failure the message goes into result and false is returned, so Act stops without
            // rendering the repeater.
            try
            {
                string innerOrderStr = "Supplier_Code ASC";

                // Fetches only the currPage slice of PageSize rows under the current filter,
                // ordered by code so pages follow one fixed order.
                DataTable myTable = supplier.GetDataList(currPage, PageSize, SqlCondition, innerOrderStr);

                BindDataAndPager(currPage, myTable);

                return true;
            }
            catch (Exception ex) { result = "绑定数据时发生异常：" + ex.Message; return false; }
        }
        #endregion

        #region Act

        protected override void Act(string actName, string customArg, string pageIndex)
        {
            // PageTo reloads a page using the cached count; CompletePageTo recounts first, so the
            // pager matches rows added or removed since the first load.
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                if (actName == "CompletePageTo")
                {
                    RdCnt = supplier.GetDataListCnt(SqlCondition);
                }

                // A non-numeric pageIndex makes Int32.Parse throw.
                if (!LoadMainData(Int32.Parse(pageIndex))) { return; }

                // The bound repeater is rendered to HTML and returned through result.
                result = new PRINENOR.Utils.Control().RenderControl(myRepeater);

            }
            else
            {
                // customArg must contain '$', with the comma-separated ids before it, e.g.
                // "A01,A02$x" gives the ids A01 and A02.
                string[] customArgArr = customArg.Split('$');
                string textArg = customArgArr[1];
                string values = customArgArr[0];
                // An empty id list writes an ERROR reply and ends the response.
                if (values.Length == 0) { Response.Write("ERROR|参数[ids]的长度为0!"); Response.End(); }

                string[] ids = values.Split(',');

                switch (actName)
                {
                    case "Del":
                        // Deletion accepts a single id only, so values is passed to Delete as that
                        // one id.
                        if (ids.Length > 1) { result = "每次只能选中一项进行删除！"; return; }
                        #region Del
                        try
                        {
                            //删除
                            string errorInfo = null;
                            if (!supplier.Delete(values, out errorInfo))
                            { result = "删除失败：" + errorInfo; }
                            else
                            {
                                result = "删除成功！";
                                // The count is refreshed after a successful delete so the pager
                                // reflects the removed row.
                                RdCnt = supplier.GetDataListCnt(SqlCondition);

                            }
                        }
                        catch (Exception ex)
                        { result = "删除失败：" + ex.Message; }
                        #endregion
                        break;
                    case "Enable":
                        #region Enable
                        // Each id is updated on its own, and a false return or an exception counts
                        // as one failure, so a bad id does not stop the rest: with 3 selected and
                        // 1 failing, the message reports 3 selected, 2 updated and 1 failed.
                        int enableSuccessCnt = 0, enableFailCnt = 0;
                        foreach (string id in ids)
                        {
                            try
                            {
                                if (!supplier.UpdateStatus(id, PRINENOR.Modules.ObneVel.Core.Enums.DictDataStatus.Enabled.ToString("d"))) { enableFailCnt++; }
                                else { enableSuccessCnt++; }
                            }
                            catch (Exception ex) { enableFailCnt++; }
                        }

                        result = "操作完毕！共选中 "
                        + ids.Length.ToString()
                        + " 条记录，更新成功 "
                        + enableSuccessCnt.ToString()
                        + " 条，失败 "
                        + enableFailCnt.ToString()
                        + " 条！";
                        #endregion
                        break;
                    case "Disable":
                        #region Disable
                        // Works like Enable but sets the Disabled status value.
                        int disableSuccessCnt = 0, disableFailCnt = 0;
                        foreach (string id in ids)
                        {
                            try
                            {
                                if (!supplier.UpdateStatus(id, PRINENOR.Modules.ObneVel.Core.Enums.DictDataStatus.Disabled.ToString("d"))) { disableFailCnt++; }
                                else { disableSuccessCnt++; }
                            }
                            catch (Exception ex) { disableFailCnt++; }
                        }

                        result = "操作完毕！共选中 "
                        + ids.Length.ToString()
                        + " 条记录，更新成功 "
                        + disableSuccessCnt.ToString()
                        + " 条，失败 "
                        + disableFailCnt.ToString()
                        + " 条！";
                        #endregion
                        break;
                }
            }
        }
        #endregion

        /// <summary>
        /// The base class reaches the main list repeater through this property.
        /// </summary>
        protected override Repeater RpMainData
        {
            #region 声明主列表Repeater
            get { return myRepeater; }
            #endregion
        }
        #region lbnExportToExcel_Click
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            string innerOrderStr = "Supplier_Code ASC";
            // Uses the unpaged GetDataList overload with the same filter and order, so the export
            // holds every matching row, not just the current page.
            DataTable dt = supplier.GetDataList(SqlCondition, innerOrderStr);

            DataTable exportDt = new DataTable();
            exportDt.TableName = "礼品供应商字典";
            //数据表结构定义
            List<DataColumn> dcL = new List<DataColumn>();

            // Only these two columns are exported; DataType is never set, so it keeps the
            // DataColumn default of string.
            dcL.Add(new DataColumn
            {
                ColumnName = "Supplier_Code",

                Caption = "供应商代码"

            });
            dcL.Add(new DataColumn
            {
                ColumnName = "Supplier_Name",

                Caption = "供应商名称"

            });


            foreach (DataColumn dc in dcL)
            {
                DataColumn dcTmp = new DataColumn();
                dcTmp.ColumnName = dc.ColumnName;
                dcTmp.DataType = dc.DataType;
                dcTmp.Caption = dc.Caption;
                exportDt.Columns.Add(dcTmp);
            }


            foreach (DataRow dr in dt.Rows)
            {

                DataRow newRow = exportDt.NewRow();

                foreach (DataColumn dc in exportDt.Columns)
                {
                    // Values are copied by column name, so dt must contain Supplier_Code and
                    // Supplier_Name or the indexer throws.
                    newRow[dc.ColumnName] = dr[dc.ColumnName];
                }

                exportDt.Rows.Add(newRow);
            }

            List<DataTable> ExportedDataTableList = new List<DataTable>();
            ExportedDataTableList.Add(exportDt);
            // The table name also serves as the export's name.
            ExcelHelper.ExportToExcel_AspNet(exportDt.TableName, ExportedDataTableList, "");
        }
        #endregion

        #region btnSearch_Click
        public void btnSearch_Click(object sender, EventArgs e)
        {
            //跳转到搜索结果页面
            string keywords = (txtKeyWords.Text.Trim() == keywords_ToolTip) ? "" : txtKeyWords.Text.Trim();
            // Text equal to keywords_ToolTip is treated as no keyword, and an empty keyword makes
            // Page_Load skip filtering after the redirect.
            string searchField = ddlSearchField.SelectedValue;

            string queryStr = "keywords="
            + Server.UrlEncode(keywords)
            + "&searchfield=" + searchField;

            // pagesize is carried over so the chosen page size survives the redirect.
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                queryStr += "&pagesize=" + Request.QueryString["pagesize"];
            }

            // Passing true ends the current response right after issuing the redirect.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + queryStr, true);

        }
        #endregion
    }
}
