/*
 * Shows a paged list of per-merchant transaction totals for the current shop, with a date range, a
 * sort order and an Excel export. On first load it builds SqlCondition from the shop code and the
 * date bounds, either month-to-date by default or from the issearch query parameters. It then
 * stores the matching record count in RdCnt. Paging arrives through Act with PageTo, which loads
 * one page and returns the rendered repeater as the result. Searching and changing the sort
 * redirect to the same page with the filters in the URL, so each search is a fresh first load. The
 * export reuses the same condition and order.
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
using System.Security.Cryptography;
using System.Globalization;
using PRINENOR.Modules.Membershop.Core.Business.Query;
using PRINENOR.Utils;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.Modules.Membershop.Core.Enums;

namespace PRINENOR.Modules.Membershop.leaderquery
{
    /// <summary>
    ///功能：商户营收统计列表
    /// </summary>
    public partial class merchant_trans_stat_list : PRINENOR.Modules.Membershop.WebBase.BasePage_EditList_Pager_NoFresh
    {
        #region 窗体级参数定义

        /// <summary>
        /// One query object serves the record count, the paged loads and the export, so all three
        /// use the same SqlCondition and OrderBy.
        /// </summary>
        Stat statObj = new Stat();

        #endregion

        private void Page_Load(object sender, EventArgs e)
        {
            #region 页面初始化

            if (!Page.IsPostBack)
            {
                //记录当前页码
                base.SaveCurrentPageIndex(this.hfCurrPage);

                //实时搜索条件
                base.IfSearch = true;
                //默认只查询本商户的帐户资料
                this.SqlCondition = "Shop_Code='" + base.ShopCode + "'";
                // The default sort is by merchant code; the query string below can replace it only
                // with a value listed in ddlOrderBy.
                base.OrderBy = "Merchant_Code ASC";

                DateTime dateBegin;
                DateTime dateEnd;
                // Without issearch the range defaults to month-to-date: on the 15th, for example,
                // the bounds are the 1st inclusive and the 16th exclusive.
                if (Request.QueryString["issearch"] == null)
                {
                    dateBegin = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
                    dateEnd = DateTime.Today;

                    txtBeginDate.Text = dateBegin.ToString("yyyy-MM-dd");
                    txtEndDate.Text = dateEnd.ToString("yyyy-MM-dd");

                    string strDateStart = dateBegin.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    // The end bound is the next day and compared with <, so every time on the end
                    // day is included.
                    string strDateEnd = dateEnd.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    base.SqlCondition = base.SqlCondition + (" AND Operate_Date>='" + strDateStart + "' AND Operate_Date<'" + strDateEnd + "'");
                }
                else
                {
                    //按日期范围查询
                    string strBeginDate = Request.QueryString["begindate"];
                    if (!string.IsNullOrEmpty(strBeginDate) && DataValidator.IsDateTime(strBeginDate))
                    {
                        base.IfSearch = true;
                        // The begin date is appended as typed once IsDateTime accepts it, as an
                        // inclusive bound.
                        base.SqlCondition = base.SqlCondition + " AND Operate_Date>='" + strBeginDate + "'";
                        this.txtBeginDate.Text = strBeginDate;
                    }
                    string strEndDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(strEndDate) && DataValidator.IsDateTime(strEndDate))
                    {
                        // The typed end date is parsed and moved forward one day, giving the same
                        // exclusive next-day bound as the default branch.
                        DateTime endDate = DateTime.Parse(strEndDate);
                        string queryEnDate = endDate.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);

                        base.IfSearch = true;
                        base.SqlCondition = base.SqlCondition + " AND Operate_Date<'" + queryEnDate + "'";
                        this.txtEndDate.Text = strEndDate;
                    }

                    //时间规则
                    string strDateRule = context.GetStringFromQueryString("daterule");
                    if (!string.IsNullOrEmpty(strDateRule))
                    {
                        try
                        {
                            this.ddlDateRule.ClearSelection();
                            // FindByValue returns null for an unknown value, so the access throws,
                            // the empty catch swallows it, and the list is left with nothing
                            // selected after ClearSelection.
                            this.ddlDateRule.Items.FindByValue(strDateRule).Selected = true;
                        }
                        catch
                        {
                        }
                    }

                    //排序方式（仅接受下拉列表中已定义的排序方式）
                    string strOrderBy = context.GetStringFromQueryString("orderby");
                    strOrderBy = SecurityHelper.FiltrateSqlInjectionCharacters(strOrderBy);
                    // Only sort values defined in the dropdown are accepted, which keeps arbitrary
                    // text out of OrderBy.
                    if (!string.IsNullOrEmpty(strOrderBy) && this.ddlOrderBy.Items.FindByValue(strOrderBy) != null)
                    {
                        // Dropdown values separate column and direction with "|", so a value like
                        // Merchant_Code|DESC becomes "Merchant_Code DESC".
                        base.OrderBy = strOrderBy.Replace("|", " ");
                        try
                        {
                            this.ddlOrderBy.ClearSelection();
                            this.ddlOrderBy.Items.FindByValue(strOrderBy).Selected = true;
                        }
                        catch
                        {
                        }
                    }
                }

                #region 记录总数
                // The count is taken once on first load with the final condition, for the base
                // class to use when paging.
                base.RdCnt = statObj.GetMerchantTransStatDataCnt(base.SqlCondition);
                #endregion
            }

            #endregion
        }



        #region 列表数据绑定

        /// <summary>
        /// 加载列表数据
        /// </summary>
        /// <param name="currPage"></param>
        private bool LoadMainData(int currPage)
        {
            // On failure the message is placed in result and false is returned, so Act returns
            // without rendering the repeater.
            try
            {
                string orderBy = base.OrderBy;

                // Fetches just one page of PageSize rows with the current condition and order,
                // then binds it together with the pager.
                DataTable dtbData = statObj.GetMerchantTransStatData(currPage, PageSize, base.SqlCondition, orderBy);
                // 绑定数据到Repeater
                base.BindDataAndPager(currPage, dtbData);

            }
            catch (Exception ex)
            {
                this.result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Exposes this page's repeater to the base class for binding and paging.
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return rpMain; }
        }

        #endregion

        #region 数据交互处理

        /// <summary>
        /// 回调处理
        /// </summary>
        /// <param name="actName"></param>
        /// <param name="customArg"></param>
        /// <param name="pageIndex"></param>
        protected override void Act(string actName, string customArg, string pageIndex)
        {            
            #region 业务处理--翻页操作
            // Paging renders only the repeater's HTML into result, so the page is updated without
            // reloading everything.
            if (actName == "PageTo")
            {
                //显示翻到的那一页的内容
                if (!this.LoadMainData(int.Parse(pageIndex)))
                {
                    return;
                }

                this.result = new PRINENOR.Utils.Control().RenderControl(this.rpMain);
                return;
            }
            #endregion

            #region 检测传入的ids值
            //其他操作统一检查参数
            string ids = customArg.Split('$')[1];
            // Other actions send customArg as tag$ids; an empty tag writes an error line and ends
            // the response.
            string tag = customArg.Split('$')[0];
            if (tag.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }
            string[] idsArr = ids.Split(',');
            #endregion
        }

        #endregion

        #region 控件事件处理 (导出按钮)

        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            // Page 1 with int.MaxValue as the page size fetches every matching row for the export,
            // not just the visible page.
            DataTable dtbSource = statObj.GetMerchantTransStatData( 1, int.MaxValue, SqlCondition, OrderBy);


            DataTable dtbTarget = new DataTable();
            dtbTarget.TableName = "商户营收核算表";
            List<DataColumn> lstColumns = new List<DataColumn>();
            // Only these three columns are exported, and their captions hold the headings shown in
            // the sheet.
            lstColumns.Add(new DataColumn { ColumnName = "Merchant_Code", Caption = "商户代码" });
            lstColumns.Add(new DataColumn { ColumnName = "Merchant_Name", Caption = "商户名称" });
            lstColumns.Add(new DataColumn { ColumnName = "Transaction_Amount", Caption = "营业金额" });
            foreach (DataColumn column in lstColumns)
            {
                DataColumn newColumn = new DataColumn();
                newColumn.ColumnName = column.ColumnName;
                // The template columns keep DataColumn's default string type, so every export
                // column is created as string.
                newColumn.DataType = column.DataType;
                newColumn.Caption = column.Caption;
                dtbTarget.Columns.Add(newColumn);
            }

            foreach (DataRow rowSource in dtbSource.Rows)
            {
                DataRow rowTarget = dtbTarget.NewRow();
                foreach(DataColumn cloumn in dtbTarget.Columns)
                {
                    // Each export column is copied by name, so the source rows must contain a
                    // column with every one of these names.
                    rowTarget[cloumn.ColumnName] = rowSource[cloumn.ColumnName];
                }
                dtbTarget.Rows.Add(rowTarget);
            }
            

            List<DataTable> lstDtbs = new List<DataTable>();
            lstDtbs.Add(dtbTarget);
            PRINENOR.Utils.ExcelHelper.ExportToExcel_AspNet(dtbTarget.TableName, lstDtbs, "");
        }

        #endregion


        #region 查询功能

        /// <summary>
        /// Rebuilds the page URL from the current filters and redirects, so the reload takes the
        /// issearch branch of Page_Load.
        /// </summary>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            string strDateRule = this.ddlDateRule.SelectedValue;
            string strBeginDate = txtBeginDate.Text.Trim();
            string strEndDate = txtEndDate.Text.Trim();

            string strOrderBy = ddlOrderBy.SelectedValue;

            string strQuery = "begindate=" + strBeginDate + "&enddate=" + strEndDate + "&daterule=" + strDateRule
                + "&orderby=" + strOrderBy + "&issearch=1";

            Response.Redirect(Request.CurrentExecutionFilePath + "?" + strQuery, true);
        }

        protected void ddlOrderBy_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A sort change runs a search with the new order, so the order is applied through the
            // same redirect.
            btnSearch_Click(sender, e);
        }
        #endregion
    }
}
