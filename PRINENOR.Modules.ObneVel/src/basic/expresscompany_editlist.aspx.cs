/*
 * Shows a paged list of express companies with a search on company name or code, single delete,
 * bulk enable or disable, and Excel export. Page_Load builds SqlCondition from the keywords and
 * searchfield query parameters on the first request and stores the total count in RdCnt. Act
 * serves paging and the record actions with that condition. The export reads the same condition
 * unpaged and writes only the code and name columns. Searching redirects with the query
 * parameters, so the condition is always rebuilt from the URL.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.Modules.ObneVel.Core.Business.Basic;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Modules.ObneVel.Core.Model.Basic;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Utils;

namespace PRINENOR.Modules.ObneVel.basic

{
    public partial class expresscompany_editlist : BasePage_EditList_Pager_NoFresh
    {
        ExpressCompanyDict company = new ExpressCompanyDict();

        #region 页面加载

        private void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                base.SaveCurrentPageIndex(hfCurrPage); //保存当前分页的页码

                #region 数据初始化

                IfSearch = false;
                // "1>0" is always true, so every filter can be appended with a leading AND.
                SqlCondition = "1>0";

                //查询关键词和搜索字段
                string keyWords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                // The filter is only applied when both a keyword and a search field are given.
                // Otherwise all companies are listed.
                if (!string.IsNullOrEmpty(keyWords) && !string.IsNullOrEmpty(searchField))
                {
                    SqlCondition += " AND";
                    txtKeyWords.Text = keyWords;

                    string field = "";
                    if (!string.IsNullOrEmpty(searchField))
                    {
                        // "1" searches Company_Name and "2" searches Company_Code. Any other value
                        // throws, and the request ends with that exception.
                        if (searchField == "1")
                        {
                            field = "Company_Name"; 
                        }
                        else if (searchField == "2")
                        {
                            field = "Company_Code";
                        }
                       else
                        {
                            throw new Exception("未知的searchField:" + field);
                        }
                    }
                    SqlCondition += " " + field;

                    string matchMethod = "1";
                    if (!string.IsNullOrEmpty(matchMethod))
                    {
                        if (matchMethod == "1")
                        {
                            // The keyword is matched as a substring. For example, keywords "air"
                            // with searchfield 1 give 1>0 AND Company_Name LIKE '%air%'.
                            SqlCondition += " LIKE '%" + keyWords + "%'";
                        }
                        else if (matchMethod == "2")
                        {
                            SqlCondition += " ='" + keyWords + "'";
                        }
                    }
                    else
                    {
                        SqlCondition += " LIKE '%" + keyWords + "%'";
                    }
                    try
                    {
                        ddlSearchField.ClearSelection();
                        // If no dropdown item has this value, the exception is swallowed and the
                        // dropdown is left unselected.
                        ddlSearchField.Items.FindByValue(searchField).Selected = true;
                    }
                    catch { }
                    IfSearch = true;
                }

                // Counted once here for the pager. CompletePageTo counts again.
                RdCnt = this.company.GetDataListCnt(SqlCondition);

                #endregion
            }
        }

        #endregion

        #region 加载主体数据

        /// <summary>
        /// 加载主体数据，并且进行数据的搜索
        /// </summary>
        /// <returns>处理成功返回true，否则返回false</returns>
        private bool LoadMainData(int currPage)
        {
            try
            {
               // Ordering by code ascending gives stable pages. The export uses the same order.
               string order = "Company_Code ASC";
               DataTable dtbMainData = this.company.GetDataList(currPage, this.PageSize, SqlCondition, order);
                BindDataAndPager(currPage, dtbMainData);
                return true;
            }
            catch (Exception err)
            {
                result = "绑定数据时发生异常：" + err.Message;
                return false;
            }
        }

        #endregion

        #region 输出操作提示MakeResult

        protected override void  Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo" || actName == "CompletePageTo")  //翻页
            {
                if (actName == "CompletePageTo")
                {
                    // A full page-to recounts first, so the page count follows rows added or
                    // deleted since the first load.
                    RdCnt = this.company.GetDataListCnt(SqlCondition);
                }
                if (!LoadMainData(int.Parse(pageIndex)))
                {
                    return;
                }
                // The rendered repeater HTML becomes the reply.
                result = new Utils.Control().RenderControl(this.myRepeater);
            }
            else
            {

                // customArg holds the comma-separated ids before '$' and the shown values after
                // it.
                string Ids = customArg.Split('$')[0];            //这个获取到的是ID
                string ShowIds = customArg.Split('$')[1];        //这个获取到的是显示的值
                if (Ids.Length == 0)
                {
                    // An empty id list ends the response with an ERROR line, and no action runs.
                    Response.Write("ERROR|参数[ids]的长度为0!");
                    Response.End();
                }

                string[] arrInfo = Ids.Split(',');

                if (actName == "Del")   //如果是删除，则删除
                {
                    //只有选择了一项数据才能删除
                    if (arrInfo.Length > 1)
                    {
                        
                        // Delete accepts only one id per request.
                        result = "每次只能选中一项进行删除！";
                        return;
                    }

                    try
                    {
                        string errInfo = null;
                        // The id string is passed through without parsing. A false return puts the
                        // error text into result.
                        bool deleted = this.company.Delete(Ids, out errInfo);//此处传入的是要删除记录的ID
                        if (!deleted)
                        {
                            result = "删除失败：" + errInfo;
                            return;
                        }
                        else
                        {
                            result = "删除成功！";
                        }
                    }
                    catch (Exception err)
                    {
                        result = "删除失败：" + err.Message;
                    }
                }
                else if (actName == "Enable")  //修改为可用
                { 
                    int countSuccess = 0, countFail = 0;
                    foreach (string p in arrInfo)
                    {
                        try
                        {
                           // Each id is enabled on its own using the decimal form of
                           // DictDataStatus.Enabled. A false return or an exception counts as a
                           // failure and the loop goes on.
                           if (!this.company.UpdateStatus(p, DictDataStatus.Enabled.ToString("d")))
                            {
                                countFail++;
                                continue;
                            }
                            countSuccess++;
                        }
                        catch (Exception)
                        {
                            countFail++;
                            continue;
                        }
                    }
                    // For example, 4 selected with 1 failure reports 3 succeeded and 1 failed.
                    result = "操作完毕！共选中 " + arrInfo.Length + " 条记录，更新成功 " + countSuccess + " 条，失败 " + countFail + " 条！";
                }
                else if (actName == "Disable")   //修改为禁用
                {
                    int countSuccess = 0, countFail = 0;

                    foreach (string p in arrInfo)
                    {
                       
                        try
                        {
                          // This mirrors Enable, using the Disabled status value.
                          if (!this.company.UpdateStatus(p, DictDataStatus.Disabled.ToString("d")))
                            {
                                countFail++;
                                continue;
                            }
                            countSuccess++;
                        }
                        catch (Exception)
                        {
                            countFail++;
                            continue;
                        }
                    }
                    result = "操作完毕！共选中 " + arrInfo.Length + " 条记录，更新成功 " + countSuccess + " 条，失败 " + countFail + " 条！";
                }
                
            }
        }
        #endregion

        #region Excel导出

        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            string order = "Company_Code ASC";
            // Uses the same condition and order as the list, but unpaged, so the export holds
            // every row matching the current search.
            DataTable sourceData = this.company.GetDataList(SqlCondition, order);
            DataTable dtbData = new DataTable();
            dtbData.TableName = "物流公司字典";

            List<DataColumn> columns = new List<DataColumn>();
            // Only these two columns are exported. The caption holds the header text and the
            // DataType is left at its default.
            columns.Add(new DataColumn() { ColumnName = "Company_Code", Caption = "物流公司代码" });
            columns.Add(new DataColumn() { ColumnName = "Company_Name", Caption = "物流公司名称" });
            foreach (DataColumn dc in columns)
            {
                // Each template column is copied into a new column of the export table. The
                // template itself is not added.
                DataColumn dcs = new DataColumn();
                dcs.ColumnName = dc.ColumnName;
                dcs.DataType = dc.DataType;
                dcs.Caption = dc.Caption;
                dtbData.Columns.Add(dcs);
            }

            foreach (DataRow dr in sourceData.Rows)
            {
                DataRow row = dtbData.NewRow();
                foreach (DataColumn dc in dtbData.Columns)
                {
                    // Values are copied by column name. The source rows must contain Company_Code
                    // and Company_Name, or the indexer throws.
                    row[dc.ColumnName] = dr[dc.ColumnName];
                }
                dtbData.Rows.Add(row);
            }
            List<DataTable> dtblist = new List<DataTable>();
            dtblist.Add(dtbData);
            // The table name is passed as the first argument, and the single table is passed in a
            // list.
            Utils.ExcelHelper.ExportToExcel_AspNet(dtbData.TableName, dtblist, "");
        }

        #endregion

        #region 查询列表

        public void btnSearch_Click(object sender, EventArgs e)
        {
            // Text equal to the tooltip placeholder counts as an empty keyword. An empty keyword
            // then disables the filter in Page_Load.
            string keyWords = txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : txtKeyWords.Text.Trim();
            string searchField = ddlSearchField.SelectedValue;
            
            // The keyword is URL-encoded and the field value is passed as is. Page_Load reads both
            // back from the query string.
            string query = "?" + "keywords=" + Server.UrlEncode(keyWords) + "&searchfield=" + searchField;
             if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                query += "&pagesize=" + Request.QueryString["pagesize"];
            }
            // Any pagesize in the query string is kept. The redirect ends this request.
            Response.Redirect(Request.CurrentExecutionFilePath + query, true);
        }
        #endregion

        #region 主体数据控件

        protected override Repeater RpMainData
        {
            get
            {
                return this.myRepeater;
            }
        }
        #endregion

    }
}
