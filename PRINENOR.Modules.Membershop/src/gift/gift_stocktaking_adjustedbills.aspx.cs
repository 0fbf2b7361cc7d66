/*
 * Lists the stock bills created as adjustments for one stocktaking bill, and exports them to
 * Excel. Page_Load reads the stocktaking bill ID from the query string. On the first request it
 * stores a MasterID filter in SqlCondition. Later Act callbacks reuse that filter to rebind rpMain
 * and return its rendered HTML in result. The export button runs the same query. The whole list is
 * loaded every time, with no page size.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Business.Gift;
using PRINENOR.Modules.Membershop.Core.Models.Gift;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Enums.StockManage;

namespace PRINENOR.Modules.Membershop.gift
{
    public partial class gift_stocktaking_adjustedbills : BasePage_EditList_NoFresh
    {
        /// <summary>
        /// Gives the base page the repeater that it binds and renders for callbacks.
        /// </summary>
        protected override Repeater RpMainData
        {
            get
            {
                return this.rpMain;
            }
        }

        Stocktaking stocktaking = new Stocktaking();
        private int stockBillID;
       
        private void Page_Load(object sender, EventArgs e)
        {
            // -1 is treated as a missing or unparseable value, and Response.End stops the request
            // so that no later step runs with it.
            this.stockBillID = this.context.GetIntFromQueryString("stockBillID");
            if (this.stockBillID == -1)
            {
                Response.Write("参数[stockBillID]的值无效！");
                Response.End();
            }
            if (!this.Page.IsPostBack)
            {
                this.IfSearch = false;
                // Set only on the first request; later callbacks read SqlCondition as it then
                // stands.
                this.SqlCondition = "MasterID=" + this.stockBillID.ToString();
            }
        }

        private bool LoadMainData()
        {
            try
            {
                string order = "RID ASC";
                // Rows come back ordered by RID ascending. Any exception becomes an error text in
                // result and a false return, so Act returns without rendering.
                DataTable dt = this.stocktaking.GetAdjuestedBillDataList(this.SqlCondition, order);
                this.BindData(dt);
                return true;
            }
            catch (Exception ex)
            {
                this.result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        protected override void Act(string actName, string customArg, string pageIndex)
        {
            // CompletePageTo first recounts the matching rows into RdCnt, while PageTo reloads
            // using the count it already has. Both then render the repeater's HTML into result.
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                if (actName == "CompletePageTo")
                {
                    this.RdCnt = this.stocktaking.GetAdjuestedBillDataListCnt(this.SqlCondition);
                }
                if (!this.LoadMainData())
                {
                    return;
                }
                this.result = new PRINENOR.Utils.Control().RenderControl(this.rpMain);
                return;
            }


            // customArg holds comma-separated IDs, then '$', then a second part. An empty ID list
            // writes an ERROR-prefixed message and ends the response.
            string[] readys = customArg.Split(new char[] { '$' });
            string ids = readys[0];
            string comIds = readys[1];
            if (ids.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }
            string[] a_ids = ids.Split(new char[] { ',' });

        }

        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            string order = "RID ASC";
            // Uses the same filter and order as the on-screen list, so the file holds the same
            // rows in the same sequence.
            DataTable dt = this.stocktaking.GetAdjuestedBillDataList(this.SqlCondition, order);

            DataTable dt_excel = new DataTable();
            dt_excel.TableName = "库存校正入出库单据集";

            // Only Bill_Type and Bill_No are exported. Every source row must have both columns, or
            // the row indexer below throws.
            var columnList = new List<DataColumn>()
            {
                new DataColumn()     {  ColumnName = "Bill_Type",  Caption="单据类型"},
                new DataColumn()     {  ColumnName = "Bill_No",  Caption="单号"}
            
            };
            foreach (var c in columnList)
            {
                DataColumn column = new DataColumn();
                column.ColumnName = c.ColumnName;
                // A DataColumn created without a type defaults to string, so the copied values are
                // stored as text.
                column.DataType = c.DataType;
                column.Caption = c.Caption;
                dt_excel.Columns.Add(column);
            }
            foreach (DataRow row in dt.Rows)
            {
                DataRow dr_excel = dt_excel.NewRow();
                //填充数据
                foreach (DataColumn col in dt_excel.Columns)
                {
                    dr_excel[col.ColumnName] = row[col.ColumnName];
                    if (col.ColumnName == "Bill_Type")
                    {
                        // The copied Bill_Type code is then replaced by its display text from
                        // StockAdjustedBillTypeConverter.
                        dr_excel[col.ColumnName] = StockAdjustedBillTypeConverter.Convert_Value_ToText( row[col.ColumnName].ToString(), false);
                    }
                }
                dt_excel.Rows.Add(dr_excel);
            }
            //生成Excel文件
            List<DataTable> table_list = new List<DataTable>();
            table_list.Add(dt_excel);
            PRINENOR.Utils.ExcelHelper.ExportToExcel_AspNet(dt_excel.TableName, table_list, "");
             
        }
    }
}
