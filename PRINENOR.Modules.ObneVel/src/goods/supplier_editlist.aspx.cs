/*
 * Lists suppliers in a paged repeater with keyword search, single-item delete, bulk enable and
 * disable, and Excel export. A search click redirects to the same page with keywords and
 * searchfield in the query string. The next first load turns them into SqlCondition and stores the
 * matching row count in RdCnt. Paging and row actions then arrive through the Act override, which
 * loads one page through LoadMainData and returns the rendered repeater HTML, or a status message,
 * in result. Export reads the same SqlCondition without paging.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.FX.WebBase;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core.Business.Goods;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.FX.Core;

namespace PRINENOR.Modules.ObneVel.goods
{
    /// <summary>
    /// SqlCondition, IfSearch, RdCnt, PageSize, result and the pager binding are inherited from
    /// BasePage_EditList_Pager_NoFresh; this class supplies the supplier query logic and the
    /// repeater.
    /// </summary>
    public class supplier_editlist : BasePage_EditList_Pager_NoFresh
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected ScriptManager ScriptManager1;
        protected LinkButton lbnExportToExcel;
        protected UpdatePanel UpdatePanel1;
        protected DropDownList ddlSearchField;
        protected TextBox txtKeyWords;
        protected Button btnSearch;
        protected Repeater myRepeater;
        protected HiddenField hfCurrPage;

        /// <summary>
        /// A single business object is shared by every handler in a request, for counting, paging,
        /// deleting, status updates and export.
        /// </summary>
        Supplier supplier = new Supplier();
        /// <summary>
        /// Hands myRepeater to the base class as the list it binds and renders.
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return myRepeater; }
        }

        private void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                // This block runs only on a non-postback request, so SqlCondition and RdCnt are
                // built here from the query string rather than from form fields.
                SaveCurrentPageIndex(this.hfCurrPage);
                this.IfSearch = false;

                // "1>0" is an always-true seed, so every filter can be appended with " AND"; with
                // no search the count and list cover all suppliers.
                this.SqlCondition = "1>0";
                string kw = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                string sf = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                // Both values must be non-empty; a keyword without a field, or a field without a
                // keyword, leaves the list unfiltered.
                if (!string.IsNullOrEmpty(kw) && !string.IsNullOrEmpty(sf))
                {
                    this.SqlCondition += " AND";
                    this.txtKeyWords.Text = kw;
                    string sField = "";
                    if (!string.IsNullOrEmpty(sf))
                    {
                        // searchfield "1" filters on Supplier_Name and "2" on Supplier_Code; any
                        // other value throws and the page load fails.
                        if (sf == "1")
                        { sField = "Supplier_Name"; }
                        else if (sf == "2")
                        { sField = "Supplier_Code"; }
                        else { throw new Exception("未知的searchField:" + sField); }
                    }
                    this.SqlCondition += " " + sField;
                    // With sRule set to "1" the keyword is matched as a substring, e.g. keywords
                    // "ab" with searchfield "2" gives "1>0 AND Supplier_Code LIKE '%ab%'".
                    string sRule = "1";
                    if (!string.IsNullOrEmpty(sRule))
                    {
                        if (sRule == "1")
                        { this.SqlCondition += " LIKE '%" + kw + "%'"; }
                        else if (sRule == "2")
                        { this.SqlCondition += " ='" + kw + "'"; }
                    }
                    else
                    {
                        this.SqlCondition += " LIKE '%" + kw + "%'";
                    }

                    try
                    {
                        // Restores the dropdown to the searched field; if no item has value sf,
                        // FindByValue returns null and the resulting exception is swallowed,
                        // leaving the dropdown with no selection.
                        this.ddlSearchField.ClearSelection();
                        this.ddlSearchField.Items.FindByValue(sf).Selected = true;
                    }
                    catch { }
                    this.IfSearch = true;
                }

                //HACK: 得到查询结果的记录数
                this.RdCnt = supplier.GetDataListCnt(this.SqlCondition);
            }
        }


        #region 绑定数据

        /// <summary>
        /// 从数据表中取出，绑定到repeater中
        /// </summary>
        /// <param name="currPage"></param>
        /// <returns></returns>
        private bool LoadMainData(int currPage)
        {
            // Fetches one page sorted by Supplier_Code using the base PageSize, then binds the
            // rows and the pager; any failure becomes a message in result and false, which makes
            // Act skip rendering.
            try
            {
                string sort = "Supplier_Code ASC";
                System.Data.DataTable dt = supplier.GetDataList(currPage, this.PageSize, this.SqlCondition, sort);

                this.BindDataAndPager(currPage, dt);
                return true;
            }
            catch (Exception ex)
            {
                this.result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 执行行为操作
        /// 被Page_Load、DoPostBack事件方法调用
        /// </summary>
        /// <param name="actName"></param>
        /// <param name="customArg"></param>
        /// <param name="pageIndex"></param>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            // Both paging actions load and render the requested page; only "CompletePageTo" first
            // recounts the matching rows, refreshing RdCnt for the pager.
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                if (actName == "CompletePageTo")
                {
                    //HACK: 得到查询结果的记录数
                    this.RdCnt = supplier.GetDataListCnt(this.SqlCondition);
                }

                // pageIndex must parse as an integer; a non-numeric value throws FormatException
                // out of Act.
                if (LoadMainData(int.Parse(pageIndex)))
                {
                    PRINENOR.Utils.Control utilsControl = new PRINENOR.Utils.Control();
                    // The repeater is rendered to an HTML string and handed back through result
                    // rather than through the normal page output.
                    this.result = utilsControl.RenderControl(this.myRepeater);
                }
                else
                {
                    return;
                }
            }
            else
            {
                // For row actions customArg must contain a '$'; the part before it is a
                // comma-separated id list, e.g. "12,15$x" gives ids "12,15", and a string without
                // '$' throws at index [1].
                string delType = customArg.Split('$')[1];

                string ids = customArg.Split('$')[0];
                // An empty id list writes an ERROR line and ends the response, so no action runs.
                if (ids.Length == 0)
                {
                    Response.Write("ERROR|参数[ids]的长度为0!");
                    Response.End();
                }
                string[] selIds = ids.Split(',');

                if (actName == "Del")
                {
                    //删除操作
                    if (selIds.Length > 1)
                    {
                        this.result = "每次只能选中一项进行删除！";
                        return;
                    }
                    else
                    {
                        try
                        {
                            string err = null;
                            // Delete can fail through a false return with err set, or by throwing;
                            // both cases end as a "删除失败" message.
                            bool ret = supplier.Delete(ids, out err);
                            if (!ret)
                            {
                                this.result = "删除失败：" + err;
                            }
                            else
                            {
                                this.result = "删除成功！";
                            }
                        }
                        catch (Exception ex)
                        {
                            this.result = "删除失败：" + ex.Message;
                        }
                    }
                }
                else if (actName == "Enable")
                {
                    // Each id is updated on its own, so one failure does not stop the rest, and a
                    // thrown exception counts the same as a false return; e.g. "1,2,3" with id 2
                    // failing reports 3 selected, 2 updated, 1 failed.
                    int nSucess = 0;
                    int nFailed = 0;
                    foreach (string id in selIds)
                    {
                        try
                        {
                            // The Enabled status is passed as its integer value in decimal text.
                            bool updated = supplier.UpdateStatus(id, ((int)Core.Enums.DictDataStatus.Enabled).ToString("d"));
                            if (!updated)
                            {
                                nFailed++;
                            }
                            else
                            {
                                nSucess++;
                            }
                        }
                        catch (Exception)
                        {
                            nFailed++;
                        }
                    }
                    this.result = "操作完毕！共选中 " + selIds.Length.ToString() + " 条记录，更新成功 " + nSucess.ToString() + " 条，失败 " + nFailed.ToString() + " 条！";
                }
                else if (actName == "Disable")
                {
                    // Same per-id loop and tally as Enable, but it writes the Disabled status
                    // value.
                    int nSucess = 0;
                    int nFailed = 0;
                    foreach (string id in selIds)
                    {
                        try
                        {
                            bool updated = supplier.UpdateStatus(id, ((int)Core.Enums.DictDataStatus.Disabled).ToString("d"));
                            if (!updated)
                            {
                                nFailed++;
                            }
                            else
                            {
                                nSucess++;
                            }
                        }
                        catch (Exception)
                        {
                            nFailed++;
                        }
                    }
                    this.result = "操作完毕！共选中 " + selIds.Length.ToString() + " 条记录，更新成功 " + nSucess.ToString() + " 条，失败 " + nFailed.ToString() + " 条！";
                }
            }
        }

        #endregion

        #region --业务操作--

        protected void lbnExportToExcel_Click(object sender, System.EventArgs e)
        {
            // Export fetches every row matching SqlCondition, in Supplier_Code order, with no
            // paging.
            string sort = "Supplier_Code ASC";
            System.Data.DataTable dt = supplier.GetDataList(this.SqlCondition, sort);

            DataTable dtCopy = new DataTable();
            dtCopy.TableName = "商品供应商字典";
            // Only these two columns go into the export, and Caption holds each column's display
            // heading.
            List<DataColumn> colArray = new List<DataColumn>() {
                new DataColumn(){ ColumnName="Supplier_Code",  Caption="供应商代码"  },
                new DataColumn(){ ColumnName="Supplier_Name",  Caption="供应商名称"  }
            };
            foreach (DataColumn driCol in colArray)
            {
                // The templates set no DataType, so each new column gets DataColumn's default
                // type, string.
                DataColumn dc = new DataColumn();
                dc.ColumnName = driCol.ColumnName;
                dc.DataType = driCol.DataType;
                dc.Caption = driCol.Caption;
                dtCopy.Columns.Add(dc);
            }
            //复制指定列再导出
            foreach (DataRow drx in dt.Rows)
            {
                // Each source row must contain Supplier_Code and Supplier_Name by name, or the
                // indexer throws.
                DataRow dr = dtCopy.NewRow();
                foreach (DataColumn dcy in dtCopy.Columns)
                {
                    dr[dcy.ColumnName] = drx[dcy.ColumnName];
                }
                dtCopy.Rows.Add(dr);
            }

            //绑定表列表
            List<DataTable> dtList = new List<DataTable>();
            dtList.Add(dtCopy);
            ExcelHelper.ExportToExcel_AspNet(dtCopy.TableName, dtList);
        }

        public void btnSearch_Click(object sender, EventArgs e)
        {
            // Text equal to keywords_ToolTip is treated as no keyword, so an untouched placeholder
            // never becomes a search term.
            string kw = this.txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : txtKeyWords.Text.Trim();
            string sf = this.ddlSearchField.SelectedValue;
            // The keyword is URL-encoded; searchfield is a dropdown value and is passed as is.
            string parms = "keywords=" + Server.UrlEncode(kw) + "&searchfield=" + sf;

            // An existing pagesize query value is carried over into the redirect.
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                //第N页数，没实际用
                parms += "&pagesize=" + Request.QueryString["pagesize"];
            }

            // Redirecting with endResponse true stops this request; the new GET runs Page_Load's
            // first-load branch, which parses these parameters.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + parms, true);
        }
        #endregion
    }
}
