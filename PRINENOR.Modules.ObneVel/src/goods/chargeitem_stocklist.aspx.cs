/*
 * Lists the current shop's product stock records with paging, keyword search and Excel export. On
 * first load, Page_Load builds SqlCondition from the product item type, the shop code and the
 * optional keywords, searchfield and searchtype query values, then stores the matching count in
 * RdCnt. AJAX "PageTo" calls load one page through LoadMainData and return the repeater's rendered
 * HTML. The search button doesn't filter directly: it redirects with query values so Page_Load
 * rebuilds the condition, and export reads every row under that condition.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using PRINENOR.FX.Core;
using PRINENOR.FX.Core.Config;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Modules.ObneVel.Core.Business.Goods;
using PRINENOR.Modules.ObneVel.Core;
namespace PRINENOR.Modules.ObneVel.goods
{
    public partial class chargeitem_stocklist : PRINENOR.Modules.ObneVel.WebBase.BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// One business object serves the count, the paged loads and the export.
        /// </summary>
        private PRINENOR.Modules.ObneVel.Core.Business.Goods.Stock stock = new PRINENOR.Modules.ObneVel.Core.Business.Goods.Stock();
        #region 事件响应

        private void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                SaveCurrentPageIndex(hfCurrPage);
                //==================================
                IfSearch = false;
                // Every query on this page starts from this base of product items stocked by the
                // current shop. Search clauses are appended to it with AND.
                SqlCondition = "Item_Type='" + ((int)Core.Enums.ChargeItemType.Product).ToString("d") + "' AND Stock_Shop_Code='"+ShopCode+"'";
                //==================================
                string keyWords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                if (!string.IsNullOrEmpty(keyWords) && !string.IsNullOrEmpty(searchField))
                {
                    SqlCondition += " AND";
                    txtKeyWords.Text = keyWords;
                    string searchFieldName = "";
                    if (!string.IsNullOrEmpty(searchField))
                    {
                        // A searchfield of 1 searches Item_Name and 2 searches Item_Code; any
                        // other value throws.
                        if (searchField == "1")
                        { searchFieldName = "Item_Name"; }
                        else if (searchField == "2")
                        { searchFieldName = "Item_Code"; }
                        else
                        { throw new Exception("未知的searchField:" + searchField); }
                    }
                    SqlCondition += " " + searchFieldName;

                    string searchType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                    // Trace: keywords=abc, searchfield=2 and no searchtype gives "... AND
                    // Item_Code LIKE '%abc%'". With searchtype 2 it gives "Item_Code ='abc'"
                    // instead.
                    if (!string.IsNullOrEmpty(searchType))
                    {
                        if (searchType == "1")//模糊
                        {
                            SqlCondition += " LIKE '%" + keyWords + "%'";
                        }
                        else if (searchType == "2")//精确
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
                        // FindByValue returns null when no item has this value. The empty catch
                        // swallows the resulting exception so the page still loads.
                        ddlSearchField.Items.FindByValue(searchField).Selected = true;
                    }
                    catch { }
                    IfSearch = true;
                }
                //==================================

                //获取当前查询条件下的记录数
                RdCnt = stock.GetDataListCnt(SqlCondition);
            }
        }
        #endregion

        #region 加载数据
        /// <summary>
        /// 加载主数据
        /// </summary>
        /// <param name="currPage">指定页</param>
        /// <returns>true：成功；false：失败</returns>
        private  bool LoadMainData(int currPage)
        {
            try
            {
                // Under SQL2000, RID is cast to int so rows sort by number, e.g. 9 before 10.
                string sqlOrderBy = DBConfig.DBVersion == PRINENOR.FX.Core.Config.DBVersion.SQL2000 ? "cast(RID as int) ASC" : "RID ASC";
                DataTable dt = stock.GetDataList(currPage, PageSize, SqlCondition, sqlOrderBy);

                BindDataAndPager(currPage, dt);
                return true;
            }
            catch (Exception ex)
            {
                // On failure the message goes into result, and returning false makes Act skip
                // rendering the repeater.
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion

        #region AJAX方法响应
        /// <summary>
        /// AJAX方法响应
        /// </summary>
        /// <param name="actName">方法名称</param>
        /// <param name="customArg">若参数多于1个，以逗号","分开</param>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo")
            {
                if (!LoadMainData(int.Parse(pageIndex))) { return; }
                result = new PRINENOR.Utils.Control().RenderControl(this.myRepeater);
            }
            else
            {
                // Other actions expect customArg as "ids$status" with comma-separated ids. An
                // empty ids part writes an ERROR reply and ends the response.
                string changeStatus = customArg.Split(new char[] { '$' })[1];
                string ids = customArg.Split(new char[] { '$' })[0];
                if (ids.Length == 0)
                {
                    Response.Write("ERROR|参数[ids]的长度为0!");
                    Response.End();
                }
                string[] arrIds = ids.Split(new char[] { ',' });
            }
        }
        #endregion

        /// <summary>
        /// 导出到EXCEL文件
        /// <remarks>经测试在ASP.NET中导出中文名称不能正常导出，可以考虑使用Npoi组建</remarks>
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            string sqlOrderBy = DBConfig.DBVersion == PRINENOR.FX.Core.Config.DBVersion.SQL2000 ? "cast(RID as int) ASC" : "RID ASC";
            // Page 1 with int.MaxValue rows fetches every record under the current condition.
            DataTable dt = stock.GetDataList(1, int.MaxValue, SqlCondition, sqlOrderBy);

            DataTable result = new DataTable();
            result.TableName = "商品库存";
            List<DataColumn> dcs = new List<DataColumn>();
            // Each value is copied by these column names below, so the stock table must have all
            // three.
            dcs.Add(new DataColumn() { ColumnName = "Item_Code", Caption = "商品代码", });
            dcs.Add(new DataColumn() { ColumnName = "Item_Name", Caption = "商品名称", });
            dcs.Add(new DataColumn() { ColumnName = "Stock_Count", Caption = "库存数量" });
            foreach (DataColumn dc in dcs)
            {
                DataColumn newColumn = new DataColumn();
                newColumn.ColumnName = dc.ColumnName;
                newColumn.DataType = dc.DataType;
                newColumn.Caption = dc.Caption;
                result.Columns.Add(newColumn);
            }
            foreach (DataRow dr in dt.Rows)
            {
                DataRow tempResultDr = result.NewRow();
                foreach (DataColumn dc in result.Columns)
                {
                    tempResultDr[dc.ColumnName] = dr[dc.ColumnName];
                }
                result.Rows.Add(tempResultDr);
            }
            List<DataTable> dts = new List<DataTable>();
            dts.Add(result);
            ExcelHelper.ExportToExcel_AspNet(result.TableName, dts, "");
        }

        public void btnSearch_Click(object sender, EventArgs e)
        {
            //去掉查询关键字提示文本
            string keyWords = txtKeyWords.Text.Trim() == this.keywords_ToolTip ? "" : txtKeyWords.Text.Trim();
            string searchField = ddlSearchField.SelectedValue;
            string seachtype = "1";
            // The search type is fixed at 1, and the keyword is URL-encoded before it goes into
            // the query string.
            string urlParam = "keywords=" + this.Server.UrlEncode(keyWords)
                + "&searchfield=" + searchField
                + "&seachtype=" + seachtype;
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            { urlParam += "&pagesize=" + Request.QueryString["pagesize"]; }
            // endResponse true stops this request. The new GET runs Page_Load's non-postback
            // branch, which builds the filter from these values.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + urlParam, true);
        }
        /// <summary>
        /// 主数据列表控件
        /// </summary>
        protected override Repeater RpMainData { get { return myRepeater; } }
    }
}
