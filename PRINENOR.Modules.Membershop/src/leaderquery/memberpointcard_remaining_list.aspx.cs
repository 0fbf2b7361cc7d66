/*
 * Lists remaining uses and amounts per point card for the current shop with a grand total, and
 * exports the same list to Excel. Page_Load sets the shop condition and sort order once on the
 * first GET. Each "PageTo" or "CompletePageTo" call to Act reruns the whole statistics query,
 * recomputes TotalAmount and returns the rendered repeater. The export runs the same query with
 * the same condition and order.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.Controls;
using System.Collections.Generic;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.FX.Core.Config;
using PRINENOR.Modules.Membershop.Core.Business.Query;
using PRINENOR.Utils;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.Membershop.Core.Business;
using PRINENOR.Modules.Membershop.Core.Config;
using System.Data.SqlClient;

namespace PRINENOR.Modules.Membershop.leaderquery
{
    /// <summary>
    /// memberpointcard_remaining_list 的摘要说明
    /// </summary>
    public partial class memberpointcard_remaining_list : BasePage_EditList_NoFresh
    {
        /// <summary>
        /// Query object shared by the list and the export.
        /// </summary>
        private PRINENOR.Modules.Membershop.Core.Business.Query.Stat statObj = new PRINENOR.Modules.Membershop.Core.Business.Query.Stat();

        protected string BeginDate
        {
            get { return ViewState["BeginDate"].ToString(); }
            set { ViewState["BeginDate"] = value; }
        }
        protected string EndDate
        {
            get { return ViewState["EndDate"].ToString(); }
            set { ViewState["EndDate"] = value; }
        }
        /// <summary>
        /// Sum of PointCard_RemainingAmount over all listed cards, kept in ViewState between
        /// requests.
        /// </summary>
        public decimal TotalAmount
        {
            get { return Convert.ToDecimal(ViewState["TotalAmount"]); }
            set { ViewState["TotalAmount"] = value; }
        }

        void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                IfSearch = true;
                //载入查询参数
                SqlCondition = "Member_Shop_Code='" + ShopCode + "'";
                OrderBy = "PointCard_ID ASC";
                // Starting at 0 means an empty result shows a total of 0, because LoadMainData
                // sets the total only when rows exist.
                TotalAmount = 0;
            }
        }

        /// <summary>
        /// Loads every matching row, with no paging, and binds it; an exception becomes an error
        /// text in result and a false return.
        /// </summary>
        private bool LoadMainData()
        {
            try
            {
                //数据源
                DataTable dtbData = this.statObj.GetPointCardRemainingStatDataList(this.SqlCondition, this.OrderBy);
                if (dtbData != null && dtbData.Rows.Count > 0)
                {
                    // Compute adds the column over all rows, e.g. 30 and 12.5 give 42.5.
                    this.TotalAmount = Convert.ToDecimal(dtbData.Compute("SUM(PointCard_RemainingAmount)", ""));
                }
                //绑定数据
                base.BindData(dtbData);
                return true;
            }
            catch (Exception ex)
            {
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        protected override void Act(string actName, string customArg, string pageIndex)
        {
            // Both paging actions reload everything and return the rendered repeater; other
            // actions expect customArg as "ids$state" and throw if it has no '$'.
            if (actName == "PageTo" || actName=="CompletePageTo")
            {
                //载入数据（若载入数据失败则返回）
                if (!this.LoadMainData()) return;
                result = new PRINENOR.Utils.Control().RenderControl(this.rpMain);
                return;
            }
            string pageState = customArg.Split('$')[1];
            string ids = customArg.Split('$')[0];
            if (ids.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }
        }

        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {

            // Same condition and order as the screen, so the file lists the same cards.
            DataTable dt = this.statObj.GetPointCardRemainingStatDataList(this.SqlCondition, this.OrderBy);

            DataTable dtbExport = new DataTable();
            dtbExport.TableName = "会员计次卡余次统计";
            // These five columns are exported in this order; each name must exist in the query
            // result.
            foreach (DataColumn dc in new List<DataColumn>(){
                new DataColumn(){ ColumnName="PointCard_ID" ,Caption="计次卡ID"}
                ,new DataColumn(){ ColumnName="PointCard_Type" ,Caption="计次卡类型"}
                ,new DataColumn(){ ColumnName="PointCard_Name" ,Caption="计次卡名称"}
                ,new DataColumn(){ ColumnName="PointCard_RemainingCount" ,Caption="剩余次数"}
                ,new DataColumn(){ ColumnName="PointCard_RemainingAmount" ,Caption="合计金额"}
            })
            {
                DataColumn dataColumnNew = new DataColumn();
                dataColumnNew.ColumnName = dc.ColumnName;
                // New columns default to string, so counts and amounts are exported as text.
                dataColumnNew.DataType = dc.DataType;
                dataColumnNew.Caption = dc.Caption;
                dtbExport.Columns.Add(dataColumnNew);
            }
            foreach (DataRow drr in dt.Rows)
            {
                DataRow drNew = dtbExport.NewRow();
                foreach (DataColumn dc in dtbExport.Columns)
                {
                    drNew[dc.ColumnName] = drr[dc.ColumnName];
                }
                dtbExport.Rows.Add(drNew);
            }
            List<DataTable> listDtb = new List<DataTable>();
            listDtb.Add(dtbExport);
            ExcelHelper.ExportToExcel_AspNet(dtbExport.TableName, listDtb, "");
        }

        protected override System.Web.UI.WebControls.Repeater RpMainData
        {
            get { return this.rpMain; }
        }
    }
}
