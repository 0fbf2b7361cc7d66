/*
 * Serves the paged list of express companies. On first load it turns the keywords and searchfield
 * query values into a SQL filter held in the inherited SqlCondition, and counts the matching rows
 * into RdCnt. Later client requests arrive through Act, which either renders a page of rpMain via
 * LoadMainData or deletes, enables or disables the companies whose codes are passed in customArg.
 * The search button only redirects back with a new query string, so filtering always happens in
 * Page_Load. The Excel export reuses the same SqlCondition without paging.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using PRINENOR.Utils;
using PRINENOR.BizComponents.SystemBasic.Entities.Enums;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.Modules.Membershop.Core.Business;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.BizComponents.CommonEntities.Enums;

namespace PRINENOR.Modules.Membershop.basic
{
    public class expresscompany_editlist : BasePage_EditList_Pager_NoFresh
    {
        protected HtmlForm Form1;
        protected ScriptManager ScriptManager1;
        protected LinkButton lbnExportToExcel;
        protected UpdatePanel UpdatePanel1;
        protected DropDownList ddlSearchField;
        protected TextBox txtKeyWords;
        protected Button btnSearch;
        protected Repeater rpMain;
        protected HiddenField hfCurrPage;

        /// <summary>
        /// Every handler on the page uses this one instance for counting, paging, export and status
        /// changes; it is created anew with each page instance.
        /// </summary>
        private ExpressCompanies company = new ExpressCompanies();

        private void Page_Load(object sender, EventArgs e)
        {
            // Filter setup runs only on a non-postback load; Act calls and the export postback use
            // the SqlCondition built here.
            if (!this.Page.IsPostBack)
            {
                base.SaveCurrentPageIndex(hfCurrPage);
                base.IfSearch = false;
                // An always-true seed, so each filter can be appended with a leading AND without
                // checking whether it is the first clause.
                base.SqlCondition = "1>0";

                /*---查询处理 start---*/

                string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(base.Request.QueryString["keywords"]);
                string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(base.Request.QueryString["searchfield"]);
                // Both values are needed; with either one missing the condition stays "1>0" and
                // every company is listed.
                if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(searchField))
                {
                    base.SqlCondition += " AND";
                    txtKeyWords.Text = keywords;
                    // Doubling single quotes keeps the keyword inside the SQL string literal, e.g.
                    // O'Hare becomes O''Hare.
                    string sqlKeywords = keywords.Replace("'", "''");

                    string strWhere = "";
                    if (!string.IsNullOrEmpty(searchField))
                    {
                        // Only "1" and "2" map to columns; any other value throws, so the request
                        // ends with an error.
                        if (searchField == "1")
                        {
                            strWhere = "Company_Name";
                        }
                        else if (searchField == "2")
                        {
                            strWhere = "Company_Code";
                        }
                        else
                        {
                            throw new Exception("未知的searchField:" + searchField);
                        }
                    }
                    // For searchfield=2 and keywords=SF the condition is now "1>0 AND
                    // Company_Code"; the match operator is appended next.
                    base.SqlCondition = base.SqlCondition + " " + strWhere;

                    // With searchType fixed at "1", the LIKE branch is taken, giving "1>0 AND
                    // Company_Code LIKE '%SF%'".
                    string searchType = "1";
                    if (!string.IsNullOrEmpty(searchType))
                    {
                        if (searchType == "1")
                        {
                            base.SqlCondition = base.SqlCondition + " LIKE '%" + sqlKeywords + "%'";
                        }
                        else if (searchType == "2")
                        {
                            base.SqlCondition = base.SqlCondition + " ='" + sqlKeywords + "'";
                        }
                    }
                    else
                    {
                        base.SqlCondition = base.SqlCondition + " LIKE '%" + sqlKeywords + "%'";
                    }

                    try
                    {
                        // FindByValue returns null when the dropdown lacks the value, and the
                        // empty catch then leaves nothing selected instead of failing the page.
                        ddlSearchField.ClearSelection();
                        ddlSearchField.Items.FindByValue(searchField).Selected = true;
                    }
                    catch { }

                    base.IfSearch = true;
                }

                /*---查询处理 end---*/


                base.RdCnt = company.GetDataListCnt(base.SqlCondition);
            }
        }

        /// <summary>
        /// Fetches one page ordered by company code and hands it to BindDataAndPager. Any exception
        /// becomes a message in result and false is returned, so the caller stops before rendering.
        /// </summary>
        private bool LoadMainData(int currPage)
        {
            try
            {
                string orderBy = "Company_Code ASC";


                DataTable dt = company.GetDataList(currPage, PageSize, base.SqlCondition, orderBy);
                base.BindDataAndPager(currPage, dt);
                return true;
            }
            catch (Exception ex)
            {
                this.result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Entry point for client-side requests. actName selects paging or a data operation,
        /// customArg carries "ids$extra", and pageIndex is the requested page number used for
        /// paging.
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            switch (actName)
            {
                #region 客户端刷新页码分页

                case "PageTo":
                case "CompletePageTo":
                    {
                        if (actName == "CompletePageTo")
                        {
                            // Recounting lets the pager show rows added or removed since the first
                            // load.
                            base.RdCnt = company.GetDataListCnt(base.SqlCondition);
                        }

                        // int.Parse throws on a non-numeric pageIndex; when loading fails, result
                        // already holds the error text.
                        if (!LoadMainData(int.Parse(pageIndex)))
                            return;

                        // The rendered repeater markup becomes the response text that replaces the
                        // list on the client.
                        result = new PRINENOR.Utils.Control().RenderControl(this.rpMain);
                    }
                    break;

                #endregion

                #region 数据操作

                default:
                    {
                        // customArg must contain a '$'; without one, indexing element 1 throws
                        // before the ids are checked.
                        string actArg1 = customArg.Split('$')[1];   //actArg1为扩展属性（如：商家编码）
                        string actArg0 = customArg.Split('$')[0];   //actArg0为存储过程参数（如：id）

                        if (actArg0.Length == 0)
                        {
                            // Response.End stops the request here, so an empty id list never
                            // reaches the operations below.
                            Response.Write("ERROR|参数[ids]的长度为0!");
                            Response.End();
                        }

                        // Ids are comma-separated company codes, e.g. "EMS,SF" gives two entries.
                        string[] ids = actArg0.Split(',');

                        // Any other actName matches no case and leaves result unchanged.
                        switch (actName)
                        {
                            case "Del":
                                // Deletion handles a single item only, so "EMS,SF" is rejected
                                // while "EMS" alone goes ahead.
                                if (ids.Length > 1)
                                {
                                    this.result = "每次只能选中一项进行删除！";
                                    return;
                                }
                                try
                                {
                                    string errorInfo = null;
                                    // Delete receives the whole first segment, which is the same
                                    // as ids[0] once the single-item check has passed.
                                    if (!company.Delete(actArg0, out errorInfo))
                                    {
                                        this.result = "删除失败：" + errorInfo;
                                    }
                                    else
                                    {
                                        this.result = "删除成功！";
                                    }
                                }
                                catch (Exception ex)
                                {
                                    result = "删除失败：" + ex.Message;
                                }
                                break;
                            case "Enable":
                                {
                                    int successCount = 0;
                                    int faildCount = 0;

                                    // Each code is updated on its own, and a thrown exception
                                    // counts as a failure so the rest of the batch still runs.
                                    foreach (string companycode in ids)
                                    {
                                        try
                                        {
                                            if (!company.UpdateStatus(companycode, ((int)DictDataStatus.Normal).ToString("d")))
                                            {
                                                faildCount++;
                                            }
                                            else
                                            {
                                                successCount++;
                                            }
                                        }
                                        catch (Exception)
                                        {
                                            faildCount++;
                                        }
                                    }

                                    // Example: three codes where one update returns false and one
                                    // throws produce a summary of 3 selected, 1 succeeded and 2
                                    // failed.
                                    this.result = "操作完毕！共选中 " + ids.Length + " 条记录，更新成功 " + successCount + " 条，失败 " + faildCount + " 条！";
                                }
                                break;
                            // Same loop as Enable, but it writes the Disabled status value.
                            case "Disable":
                                {
                                    int successCount = 0;
                                    int faildCount = 0;

                                    foreach (string companycode in ids)
                                    {
                                        try
                                        {
                                            if (!company.UpdateStatus(companycode, ((int)DictDataStatus.Disabled).ToString("d")))
                                            {
                                                faildCount++;
                                            }
                                            else
                                            {
                                                successCount++;
                                            }
                                        }
                                        catch (Exception)
                                        {
                                            faildCount++;
                                        }
                                    }

                                    this.result = "操作完毕！共选中 " + ids.Length + " 条记录，更新成功 " + successCount + " 条，失败 " + faildCount + " 条！";
                                }
                                break;
                        }
                    }
                    break;

                #endregion
            }
        }

        /// <summary>
        /// Exports every row that matches SqlCondition, not just the current page, as one sheet
        /// named after the table.
        /// </summary>
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            string orderBy = "Company_Code ASC";

            DataTable dt = company.GetDataList(base.SqlCondition, orderBy);

            DataTable targetDt = new DataTable();
            targetDt.TableName = "物流公司字典";

            // Each column pairs a source column name with its display caption.
            List<DataColumn> columns = new List<DataColumn>();
            columns.Add(new DataColumn { ColumnName = "Company_Code", Caption = "物流公司编码" });
            columns.Add(new DataColumn { ColumnName = "Company_Name", Caption = "物流公司名称" });

            foreach (DataColumn k in columns)
            {
                DataColumn dc = new DataColumn();
                dc.ColumnName = k.ColumnName;
                // These template columns never set DataType, so it keeps the DataColumn default of
                // string.
                dc.DataType = k.DataType;
                dc.Caption = k.Caption;
                targetDt.Columns.Add(dc);
            }

            foreach (DataRow dr in dt.Rows)
            {
                DataRow newRow = targetDt.NewRow();
                foreach (DataColumn dc in targetDt.Columns)
                {
                    // Values are copied by name, so the source table must contain both columns or
                    // the indexer throws.
                    newRow[dc.ColumnName] = dr[dc.ColumnName];
                }
                targetDt.Rows.Add(newRow);
            }

            List<DataTable> sheetTableList = new List<DataTable>();
            sheetTableList.Add(targetDt);

            ExcelHelper.ExportToExcel_AspNet(targetDt.TableName, sheetTableList, "");
        }

        public void btnSearch_Click(object sender, EventArgs e)
        {
            // Text equal to keywords_ToolTip counts as an empty search, so the hint shown in the
            // box is never searched for.
            string keywords = txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : txtKeyWords.Text.Trim();
            string searchField = ddlSearchField.SelectedValue;

            string strParam = "keywords=" + Server.UrlEncode(keywords) + "&searchfield=" + searchField;

            //pagesize
            string strPageSize = Request.QueryString["pagesize"];
            if (!string.IsNullOrEmpty(strPageSize))
            {
                strParam += "&pagesize=" + Request.QueryString["pagesize"];
            }

            // Redirecting turns the search into a fresh GET, so Page_Load rebuilds SqlCondition
            // from the query string. A pagesize value, when present, is carried over so the page
            // size survives the search.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + strParam, true);
        }

        /// <summary>
        /// Gives the base class the repeater that pages are bound into.
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return this.rpMain; }
        }
    }
}
