/*
 * Serves the paged list of payment methods, limited to rows whose Is_Show flag is Yes. On first
 * load it builds the inherited SqlCondition from the keywords and searchfield query values and
 * counts the matches into RdCnt. Client calls then reach Act, which renders pages of rpMain
 * through LoadMainData or deletes, enables or disables the selected payment codes. Searching
 * redirects back with a new query string so the filter is rebuilt on the next non-postback load,
 * and the Excel export lists every matching row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI.WebControls;
using PRINENOR.BizComponents.CommonEntities;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.BizComponents.Member.API;
using PRINENOR.BizComponents.Member.Entities;
using PRINENOR.Modules.Membershop.Core;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Membershop.basic
{
    public partial class payment_editlist : BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// The business object used throughout the request for counting, paging, export and status
        /// changes.
        /// </summary>
        private Payment payment = new Payment();
        private void Page_Load(object sender, EventArgs e)
        {
            /*
             * 注意：
             * 1、如果是多个控件共用此脚本，必须根据不同的hiddenfieldKeyID赋值不同的hiddenfieldSaveCurrentPageIndex值（页面索引隐藏控件的ID）
             * 2、如果一个页面有两个grid，其对的RepeaterID必须唯一（最好设置不同的CustomArg，并在搜索中更具CustomArg判断执行何种操作）
             */
            if (!Page.IsPostBack)
            {
                SaveCurrentPageIndex(hfCurrPage);
                IfSearch = false;
                // The base condition hides records not marked for display; it reads Is_Show='n',
                // where n is the integer value of DictDataIsShow.Yes, and search clauses are
                // appended after it with AND.
                SqlCondition = "Is_Show='" + ((int)DictDataIsShow.Yes).ToString("d") + "'";
                string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                // Filtering needs both values; with either one missing, only the Is_Show condition
                // applies.
                if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(searchField))
                {
                    this.SqlCondition += " AND";
                    this.txtKeyWords.Text = keywords;
                    // Doubling single quotes keeps the keyword inside the SQL literal, e.g. a'b
                    // becomes a''b.
                    string sqlKeywords = keywords.Replace("'", "''");
                    string sqlField = "";
                    if (!string.IsNullOrEmpty(searchField))
                    {
                        // Only "1" (name) and "2" (code) are recognised; any other value throws
                        // and the page fails.
                        if (searchField == "1")
                        {
                            sqlField = "PayType_Name";
                        }
                        else if (searchField == "2")
                        {
                            sqlField = "PayType_Code";
                        }
                        else
                        {
                            throw new Exception("未知的searchField:" + searchField);
                        }
                    }
                    SqlCondition += " " + sqlField;

                    // Because matchFashion is fixed at "1", the contains-match LIKE clause is
                    // appended, e.g. "... AND PayType_Name LIKE '%card%'".
                    string matchFashion = "1";//默认为模糊
                    //处理匹配方式
                    if (!string.IsNullOrEmpty(matchFashion))
                    {
                        if (matchFashion == "1")
                        {
                            SqlCondition += " LIKE '%" + sqlKeywords + "%'";
                        }
                        else if (matchFashion == "2")
                        {
                            SqlCondition += " ='" + sqlKeywords + "'";
                        }
                    }
                    else
                    {
                        SqlCondition += " LIKE '%" + sqlKeywords + "%'";
                    }
                    try
                    {
                        this.ddlSearchField.ClearSelection();
                        // When the dropdown lacks the value, FindByValue returns null and the
                        // empty catch leaves the selection cleared.
                        this.ddlSearchField.Items.FindByValue(searchField).Selected = true;
                    }
                    catch { }
                    IfSearch = true;
                }

                // Counted once on first load; plain PageTo calls reuse this total.
                RdCnt = this.payment.GetDataListCnt(SqlCondition);
            }
        }


        #region 取得主列表数据
        /// <summary>
        /// 取得主列表数据
        /// </summary>
        /// <param name="currPage"></param>
        /// <returns></returns>
        private bool LoadMainData(int currPage)
        {
            try
            {
                // The cast sorts codes numerically, so 10 follows 9. A code that cannot convert to
                // int makes the query fail, and the catch reports it through result.
                string sqlOrderBy = "Cast(PayType_Code as Int) ASC";

                DataTable dtbData = this.payment.GetDataList(currPage, PageSize, SqlCondition, sqlOrderBy);
                this.BindDataAndPager(currPage, dtbData);

                return true;
            }
            catch (Exception ex)
            {
                // Returning false makes Act stop, leaving this message as the response.
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion

        #region 列表功能
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                //CompletePageTo：全量换页--需更新分页总条数，PageTo换页不需更新
                if (actName == "CompletePageTo")
                {
                    RdCnt = this.payment.GetDataListCnt(SqlCondition);
                }
                //加载数据
                if (!LoadMainData(int.Parse(pageIndex)))
                {
                    return;
                }

                //成功
                result = new Utils.Control().RenderControl(rpMain);
                return;
            }

            // customArg has the form "ids$extra"; without a '$' this indexing throws.
            string entityName = customArg.Split('$')[1]; //操作的实体类型
            string idField = customArg.Split('$')[0];

            //判断ID是否为空
            if (idField.Length == 0)
            {
                // Response.End ends the request, so nothing below runs for an empty id list.
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }
            // Ids are comma-separated payment codes, e.g. "1,3" yields two.
            string[] arr_ids = idField.Split(',');
            string errorInfo = string.Empty;

            // Actions other than Del, Enable and Disable match none of these branches and leave
            // result unset.
            if (actName == "Del")
            {
                // Delete accepts one record at a time, so "1,3" is rejected with a message.
                if (arr_ids.Length > 1)
                {
                    result = "每次只能选中一项进行删除！";
                    return;
                }

                try
                {
                    string deleteErrorInfo = null;
                    bool deleteFlag = this.payment.Delete(idField, out deleteErrorInfo);
                    if (!deleteFlag)
                    {
                        result = "删除失败：" + deleteErrorInfo;
                    }
                    else
                    {
                        result = "删除成功！";
                    }
                }
                catch (Exception ex)
                {
                    result = "删除失败：" + ex.Message;
                }
            }
            else if (actName == "Enable")
            {
                ///循环内更新
                int successFlag = 0;
                int failedFlag = 0;
                // Each code is updated on its own and exceptions count as failures, so one bad id
                // does not stop the rest. For example, 4 ids where 1 update throws and the others
                // return true give 3 succeeded and 1 failed.
                foreach (string _id in arr_ids)
                {
                    try
                    {
                        bool updateFlag = this.payment.UpdateStatus(_id, ((int)DictDataStatus.Normal).ToString("d"));
                        if (!updateFlag)
                        {
                            failedFlag++;
                        }
                        else
                        {
                            successFlag++;
                        }
                    }
                    catch (Exception)
                    {
                        failedFlag++;
                    }
                }
                result = "操作完毕！共选中 " + arr_ids.Length +
                    " 条记录，更新成功 " + successFlag + " 条，失败 " + failedFlag + " 条！";
            }
            else if (actName == "Disable")
            {
                ///循环内更新
                int successFlag = 0;
                int failedFlag = 0;
                // Same loop as Enable, using the Disabled status value.
                foreach (string _id in arr_ids)
                {
                    try
                    {
                        bool updateFlag = this.payment.UpdateStatus(_id, ((int)DictDataStatus.Disabled).ToString("d"));
                        if (!updateFlag)
                        {
                            failedFlag++;
                        }
                        else
                        {
                            successFlag++;
                        }
                    }
                    catch (Exception)
                    {
                        failedFlag++;
                    }
                }
                result = "操作完毕！共选中 " + arr_ids.Length +
                    " 条记录，更新成功 " + successFlag + " 条，失败 " + failedFlag + " 条！";
            }
        }
        #endregion

        /// <summary>
        /// Gives the base class the repeater that paging binds and renders.
        /// </summary>
        protected override Repeater RpMainData
        {
            get
            {
                return rpMain;
            }
        }

        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            // The export sorts by the code as text, so "10" comes before "9", unlike the numeric
            // order of the on-screen list.
            string sqlOrder = "PayType_Code ASC";
            DataTable dt = this.payment.GetDataList(SqlCondition, sqlOrder);

            #region 导出Excel

            //创建表结构
            DataTable excelTable = new DataTable();
            excelTable.TableName = "支付方式字典";
            //创建表列
            List<DataColumn> columns = new List<DataColumn>()
            {
                new DataColumn(){ColumnName="PayType_Code",Caption="支付方式编码"},
                new DataColumn(){ColumnName="PayType_Name",Caption="支付方式名称"}
            };
            foreach (DataColumn dc in columns)
            {
                // Columns are rebuilt from name and caption only; DataType is never set, so it
                // stays the default string.
                DataColumn dcNew = new DataColumn();
                dcNew.ColumnName = dc.ColumnName;
                dcNew.DataType = dc.DataType;
                dcNew.Caption = dc.Caption;
                excelTable.Columns.Add(dcNew);
            }

            //填充数据
            DataRow drNew;
            foreach (DataRow dr in dt.Rows)
            {
                drNew = excelTable.NewRow();
                foreach (DataColumn dc in excelTable.Columns)
                {
                    // Values are copied by column name, so both columns must exist in the source
                    // table or the indexer throws.
                    drNew[dc.ColumnName] = dr[dc.ColumnName];
                }
                excelTable.Rows.Add(drNew);
            }
            List<DataTable> tables = new List<DataTable>();
            tables.Add(excelTable);
            ExcelHelper.ExportToExcel_AspNet(excelTable.TableName, tables, "");

            #endregion
        }
        #region 搜索
        public void btnSearch_Click(object sender, EventArgs e)
        {
            // Text equal to the keywords_ToolTip hint counts as no keyword.
            string keywords = this.txtKeyWords.Text.Trim() == this.keywords_ToolTip ? "" : this.txtKeyWords.Text.Trim();
            string searchField = this.ddlSearchField.SelectedValue;
            string queryString = "keywords=" + Server.UrlEncode(keywords) + "&searchfield=" + searchField;
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                queryString += "&pagesize=" + Request.QueryString["pagesize"];
            }
            // Redirecting makes the next load a GET, so Page_Load rebuilds the filter from the
            // query string, with pagesize carried over when present.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + queryString, true);
        }
        #endregion
    }
}
