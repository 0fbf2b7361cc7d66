/*
 * Shows the stock movement ledger of the current shop, optionally limited to one gift item and a
 * date range, with paging and Excel export. On the first request Page_Load looks up the item named
 * by itemcode, builds the SQL WHERE fragment SqlCondition from it and the dates, and stores the
 * row count. Act handles paging: it loads one page through StockBook and renders the repeater. The
 * export handler reruns the same condition without paging. btnSearch_Click redirects with the form
 * values in the query string, so each search is handled as a fresh first request.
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

using PRINENOR.BizComponents.CommonEntities;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core;

using PRINENOR.Modules.Membershop.Core.Models.Gift;
using PRINENOR.Modules.Membershop.Core.Business.Gift;

namespace PRINENOR.Modules.Membershop.gift
{
    public partial class gift_stockbook : BasePage_EditList_Pager_NoFresh
    {
        #region 自有属性

        /// <summary>
        /// 根据Item_Code获取礼品实体记录（给控件设初始值用）
        /// </summary>
        public GiftInfo giftInfo = new GiftInfo();
        #endregion
        #region 私有变量

        /// <summary>
        /// Used only to resolve the itemcode query value to a gift record.
        /// </summary>
        private Core.Business.Basic.Gift gift = new Core.Business.Basic.Gift();

        /// <summary>
        /// Runs the count query and the paged and unpaged ledger queries, all with the SqlCondition
        /// built in Page_Load.
        /// </summary>
        PRINENOR.Modules.Membershop.Core.Business.Gift.StockBook stockBook = new PRINENOR.Modules.Membershop.Core.Business.Gift.StockBook();

        /// <summary>
        /// Doubles single quotes so a value can sit inside a quoted SQL literal, e.g. ab'c becomes
        /// ab''c; null is returned unchanged.
        /// </summary>
        private static string EscapeSqlString(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }
        #endregion

        #region 事件处理

        private void Page_Load(object sender, EventArgs e)
        {
            //在此事件中只需处理有关权限的操作，数据加载放到JS中动态异步进行
            if (!Page.IsPostBack)
            {
                //记录当前页码
                this.SaveCurrentPageIndex(hfCurrPage);

                this.IfSearch = false;
                // The base clause that every later " AND ..." is appended to.
                this.SqlCondition = "Shop_Code='" + this.ShopCode + "'";

                this.OrderBy = "RID ASC";

                string itemCode = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["itemcode"]);
                if (!string.IsNullOrEmpty(itemCode))
                {
                    // A RID of 0 is treated as no such gift: the message is written and
                    // Response.End stops the request.
                    giftInfo = gift.GetEntityByCode(itemCode);
                    if (giftInfo.RID == 0)
                    {
                        Response.Write("该记录不存在或已经删除!");
                        Response.End();
                    }

                    // The item filter is added before the dates, and the hidden field keeps the
                    // code so that a later search redirect carries it along.
                    this.SqlCondition += " AND (Item_Code='" + EscapeSqlString(itemCode) + "' AND Shop_Code='" + this.ShopCode + "')";
                    txtItemName_hiddenValue.Value = itemCode;
                    txtItemName.Text = giftInfo.Item_Name;
                    this.IfSearch = true;
                }

                #region 搜索条件处理
                // Without issearch the ledger defaults to entries on or after yesterday, which
                // covers all of yesterday and today so far.
                if (Request.QueryString["issearch"] == null)
                {
                    txtBeginDate.Text = DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    this.SqlCondition += " AND Operate_Date>='" + txtBeginDate.Text + "'";

                    this.IfSearch = true;
                }
                else
                {
                    //日期
                    string queryBeginDate = Request.QueryString["begindate"];
                    string queryEndDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(queryBeginDate) && DataValidator.IsDateTime(queryBeginDate))
                    {
                        this.SqlCondition += " AND Operate_Date>='" + queryBeginDate + "'";
                        txtBeginDate.Text = queryBeginDate;
                        this.IfSearch = true;
                    }
                    // The end bound moves one day forward and is compared with <, so day D becomes
                    // Operate_Date < D+1 and the whole end day counts.
                    if (!string.IsNullOrEmpty(queryEndDate) && DataValidator.IsDateTime(queryEndDate))
                    {
                        DateTime endDate = DateTime.Parse(queryEndDate);
                        string searchEndDateText = endDate.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);

                        this.SqlCondition = SqlCondition + " AND Operate_Date<'" + searchEndDateText + "'";

                        txtEndDate.Text = queryEndDate;
                        this.IfSearch = true;
                    }

                }//搜索条件处理结束
                #endregion
                //获取分页数据总数
                this.RdCnt = stockBook.GetDataListCnt(this.SqlCondition);

            }
        }
        #endregion

        #region 绑定数据

        #region 公用数据绑定

        /// <summary>
        /// 加载数据
        /// </summary>
        /// <param name="currPage"></param>
        private bool LoadMainData(int currPage)
        {
            try
            {
                string SqlOrderBy = this.OrderBy;
                // Only the two default RID orders are rewritten; when the configured database is
                // SQL2000, RID is cast to int so the rows sort numerically.
                if (SqlOrderBy == "RID ASC")
                {
                    //按主键排序时转换
                    SqlOrderBy = (PRINENOR.FX.Core.Config.DBConfig.DBVersion == PRINENOR.FX.Core.Config.DBVersion.SQL2000) ? "cast(RID as int) ASC" : "RID ASC";
                }
                else if (SqlOrderBy == "RID DESC")
                {
                    //按主键排序时转换
                    SqlOrderBy = (PRINENOR.FX.Core.Config.DBConfig.DBVersion == PRINENOR.FX.Core.Config.DBVersion.SQL2000) ? "cast(RID as int) DESC" : "RID DESC";
                }

                System.Data.DataTable dt = stockBook.GetDataList(currPage, this.PageSize, this.SqlCondition, SqlOrderBy);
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
        ///异步回发操作
        /// </summary>
        /// <param name="actName"></param>
        /// <param name="customArg"></param>
        /// <param name="pageIndex"></param>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            #region 翻页
            // A paging request renders the repeater markup into result and returns before the
            // argument parsing below.
            if (actName == "PageTo")
            {
                if (!this.LoadMainData(Int32.Parse(pageIndex)))
                {
                    return;
                }
                this.result = new PRINENOR.Utils.Control().RenderControl(this.rpMain);
                return;
            }
            #endregion

            #region 数据处理
            // customArg is expected as "ids$operation", and arg[1] throws if there is no '$'; an
            // empty ids part ends the response with an ERROR| message.
            string[] arg = customArg.Split('$');
            string operateArg = arg[1];
            string ids = arg[0];
            if (ids.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }
            string[] idList = ids.Split(',');
            #endregion

        }
        #endregion

        #endregion

        #region 页面事件

        #region 数据导出
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            //开始按搜索条件查询数据
            string SqlOrderBy = this.OrderBy;

            // An empty end date is shown as today, but only in the export title; the query still
            // uses SqlCondition as built.
            string endDate = txtEndDate.Text;
            if (string.IsNullOrEmpty(endDate))
            {
                endDate = DateTime.Today.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
            }
            // The overload without paging arguments is used here, and every matching row is
            // copied.
            DataTable sourceDt = stockBook.GetDataList(this.SqlCondition, SqlOrderBy);

            #region 处理表头

            DataTable reportSourceDt = new DataTable();
            // The title combines the item name and the date range, and it also serves as the
            // export name.
            reportSourceDt.TableName = txtItemName.Text + "库存流水（" + txtBeginDate.Text + "至" + endDate + "）";

            List<DataColumn> columnHeadList = new List<DataColumn>()
            {
                new DataColumn(){ColumnName="Operate_Date",Caption="业务发生时间" },
                new DataColumn(){ColumnName="Pre_Quantity",Caption="上期结存" },
                new DataColumn(){ColumnName="This_Quantity",Caption="发生数量" },
                new DataColumn(){ColumnName="After_Quantity",Caption="本期结存" },
                new DataColumn(){ColumnName="Remark",Caption="摘要" },
                new DataColumn(){ColumnName="Operator_Name",Caption="操作员" },
                new DataColumn(){ColumnName="TradingObject_Name",Caption="往来单位" }
            };
            foreach (DataColumn columnHead in columnHeadList)
            {
                DataColumn dc = new DataColumn();
                dc.ColumnName = columnHead.ColumnName;
                dc.DataType = columnHead.DataType;
                dc.Caption = columnHead.Caption;
                reportSourceDt.Columns.Add(dc);
            }
            #endregion

            #region 填充行
            // Copies only the listed columns, in list order, from each source row; a name missing
            // from the source table throws.
            foreach (DataRow dr in sourceDt.Rows)
            {
                DataRow drReport = reportSourceDt.NewRow();
                foreach (DataColumn dc in reportSourceDt.Columns)
                {
                    drReport[dc.ColumnName] = dr[dc.ColumnName];
                }
                reportSourceDt.Rows.Add(drReport);
            }
            #endregion

            List<DataTable> dtList = new List<DataTable>();
            dtList.Add(reportSourceDt);
            PRINENOR.Utils.ExcelHelper.ExportToExcel_AspNet(reportSourceDt.TableName, dtList, "");
        }
        #endregion

        #region 搜索
        public void btnSearch_Click(object sender, EventArgs e)
        {
            // The item code comes from the hidden field, so an empty value gives no item filter
            // after the redirect; canedit is passed back unchanged.
            string itemCode = txtItemName_hiddenValue.Value;
            string searchBeginDateText = txtBeginDate.Text.Trim();
            string searchEndDateText = txtEndDate.Text.Trim();
            string canEdit = Request.QueryString["canedit"];

            string searchUrl = "itemcode=" + itemCode + "&begindate=" + searchBeginDateText + "&enddate=" + searchEndDateText + "&canedit=" + canEdit + "&issearch=1";

            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                searchUrl += "&pagesize=" + Request.QueryString["pagesize"];
            }
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + searchUrl, true);
        }
        #endregion

        #endregion

        #region 主界面数据绑定的数据绑定的数据控件

        /// <summary>
        /// Hands rpMain to the base page, which binds the data and the pager to this repeater.
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return this.rpMain; }
        }

        #endregion
    }
}
