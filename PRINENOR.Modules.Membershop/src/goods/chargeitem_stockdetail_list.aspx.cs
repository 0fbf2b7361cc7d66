/*
 * Shows the stock detail rows of one master stock record, chosen by the masterstockID query value,
 * and exports them to Excel with a totals row. Page_Load checks the id on every request. On the
 * first request it also seeds two running totals kept in ViewState. Paging requests reach Act,
 * which reloads all detail rows, binds them to rpMain, recomputes the totals and returns the
 * repeater's rendered HTML in result. The export button reads the same rows, appends a totals row
 * and copies five named columns into a new table for ExcelHelper.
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


using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Membershop.Core.Models;

using PRINENOR.Modules.Membershop.Core.Business;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Membershop.goods
{
    public partial class chargeitem_stockdetail_list : BasePage_EditList_NoFresh
    {
        /// <summary>
        /// A single business object serves loading, paging and export. All three read rows through
        /// GetStockDetailDataList with the same MasterStockID.
        /// </summary>
        Core.Business.Goods.Stock stock = new Core.Business.Goods.Stock();

        /// <summary>
        /// The value is kept in ViewState and unboxed with a cast, so reading it before it is
        /// stored would fail. Page_Load assigns it on every request before any handler reads it.
        /// </summary>
        public int MasterStockID
        {
            get { return (int)this.ViewState["MasterStockID"]; }
            set { this.ViewState["MasterStockID"] = value; }
        }
        /// <summary>
        /// TotalCount and TotalAmount are seeded with 0 on the first request so their casts succeed
        /// later. LoadMainData overwrites them only when rows come back, so an empty result leaves
        /// the previous values in place.
        /// </summary>
        public decimal TotalCount
        {
            get { return (decimal)this.ViewState["TotalCount"]; }
            set { this.ViewState["TotalCount"] = value; }
        }
        public decimal TotalAmount
        {
            get { return (decimal)this.ViewState["TotalAmount"]; }
            set { this.ViewState["TotalAmount"] = value; }
        }
        #region 页面加载
        private void Page_Load(object sender, EventArgs e)
        {
            // -1 is the value treated as missing or invalid. Response.End stops the request, so
            // nothing below runs without a usable id.
            MasterStockID = context.GetIntFromQueryString("masterstockID");
            if (MasterStockID == -1)
            {
                Response.Write("参数[masterstockID]的值无效！");
                Response.End();
            }

            if (!Page.IsPostBack)
            {
                this.IfSearch = false;

                // Both totals must exist in ViewState before LoadMainData or the page markup reads
                // them.
                this.TotalCount = 0.0M;
                this.TotalAmount = 0.0M;
            }
        }
        #endregion

        #region 加载商品列表
        /// <summary>
        /// Loads every detail row of the master record in one call, with no page number. It binds
        /// them through the base BindData and sums the two stock columns. On an exception it puts
        /// the message in result and returns false, so Act stops before rendering.
        /// </summary>
        private bool LoadMainData()
        {
            try
            {
                DataTable dt = stock.GetStockDetailDataList(MasterStockID);
                BindData(dt);

                // DataTable.Compute over zero rows yields DBNull, which Convert.ToDecimal cannot
                // convert, hence the row check. Example: Stock_Count values 2 and 3.5 give
                // TotalCount 5.5.
                if (dt != null && dt.Rows.Count > 0)
                {
                    this.TotalCount = Convert.ToDecimal(dt.Compute("SUM(Stock_Count)", ""));
                    this.TotalAmount = Convert.ToDecimal(dt.Compute("SUM(Stock_Amount)", ""));
                }

                return true;                
            }
            catch (Exception ex)
            {
                this.result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion

        #region 执行交互的入口

        /// <summary>
        /// Paging actions answer with the rendered repeater markup. Any other action expects
        /// customArg as "ids$pageIndex"; for example "12,15$3" yields ids "12,15" and page index
        /// "3".
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo" || actName == "CompletePageTo")     // 翻页查询动作
            {               
                // CompletePageTo also refreshes RdCnt from a separate fetch of the same rows
                // before they are loaded again for binding.
                if (actName == "CompletePageTo")
                {
                    this.RdCnt = stock.GetStockDetailDataList(MasterStockID).Rows.Count;
                }

                if (!LoadMainData())
                    return;

                string htmlstr = new PRINENOR.Utils.Control().RenderControl(this.rpMain);
                this.result = htmlstr;
                return;
            }

            // The value must contain a '$', or the index [1] is out of range and throws.
            string pageIndexOri = customArg.Split('$')[1];   // 当前页索引
            string ids = customArg.Split('$')[0];   // 选中的记录Id
            if (ids.Length == 0)
            {
                // The "ERROR|" prefix marks the response text as a failure to the caller.
                Response.Write("ERROR|参数[ids]的长度为0!"); Response.End();
            }
            string[] idAry = ids.Split(',');
        }
        #endregion

        protected override Repeater RpMainData
        {
            get { return rpMain; }
        }

        /// <summary>
        /// Exports all detail rows of the master record plus one totals row to an Excel sheet named
        /// after the table.
        /// </summary>
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            DataTable resultDt = stock.GetStockDetailDataList(MasterStockID);

            DataTable dt = new DataTable();
            dt.TableName = "商品库存明细";

            // AddHjRow changes resultDt itself, so the totals row must be added before the copy
            // loop to end up as the last exported row.
            this.AddHjRow(resultDt);

            // Each ColumnName must match a column in resultDt, since the copy indexes source rows
            // by name. The new columns never set DataType, so every exported column is
            // string-typed.
            List<DataColumn> lstCols = new List<DataColumn>
            {
                    new DataColumn() { ColumnName="Item_SpecCode",Caption="规格标识"},
                    new DataColumn() { ColumnName="Item_Spec",Caption="规格描述"},
                    new DataColumn() { ColumnName="Spec_Price",Caption="零售单价"},
                    new DataColumn() { ColumnName="Stock_Count",Caption="库存数量"},
                    new DataColumn() { ColumnName="Stock_Amount",Caption="库存金额"},
            };

            foreach (DataColumn dc in lstCols)
            {
                DataColumn newDc = new DataColumn();
                newDc.ColumnName = dc.ColumnName;
                newDc.DataType = dc.DataType;
                newDc.Caption = dc.Caption;
                dt.Columns.Add(newDc);
            }

            // Only the five listed columns are copied, row by row, keeping the source order.
            foreach (DataRow dr in resultDt.Rows)
            {
                DataRow nDr = dt.NewRow();
                foreach (DataColumn dc in dt.Columns)
                {
                    nDr[dc.ColumnName] = dr[dc.ColumnName];
                }
                dt.Rows.Add(nDr);
            }

            List<DataTable> dtLst = new List<DataTable>();
            dtLst.Add(dt);
            // The table name serves both as the first argument and as the name of the single
            // exported table.
            ExcelHelper.ExportToExcel_AspNet(dt.TableName, dtLst);
        }

        #region 添加合计行
        // 该方法应在Datatable的内容已确定，Column已经添加之后再调用
        private void AddHjRow(DataTable dtb)
        {
            // The sums are taken before the totals row is added, so that row is not counted in
            // itself. An empty table gives two zeros. Example: amounts 10.00 and 5.50 give 15.50
            // under the "合计：" label. Item_Spec and Spec_Price stay empty on that row.
            decimal sumCount = 0.0M;
            decimal sumAmount = 0.0M;
            if (dtb != null && dtb.Rows.Count > 0)
            {
                sumCount = Convert.ToDecimal(dtb.Compute("SUM(Stock_Count)", ""));
                sumAmount = Convert.ToDecimal(dtb.Compute("SUM(Stock_Amount)", ""));
            }

            DataRow dr = dtb.NewRow();
            dr["Item_SpecCode"] = "合计：";
            dr["Stock_Count"] = sumCount;
            dr["Stock_Amount"] = sumAmount;

            dtb.Rows.Add(dr);
        }
        #endregion
    }
}
