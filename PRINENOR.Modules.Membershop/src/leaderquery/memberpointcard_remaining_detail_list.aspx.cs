/*
 * Shows a paged list of remaining-use details for member point cards in the current shop,
 * optionally limited to the card given by pointcardID in the query string, and exports it to
 * Excel. On the first GET, Page_Load builds SqlCondition and stores the matching row count in
 * RdCnt. Later "PageTo" calls to Act load only the requested page through LoadMainData and return
 * the rendered repeater. The export fetches every matching row in one call by asking for page 1
 * with int.MaxValue rows.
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
    /// memberpointcard_remaining_detail_list 的摘要说明
    /// </summary>
    public partial class memberpointcard_remaining_detail_list : BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// Query object used for the row count, each page and the export.
        /// </summary>
        private PRINENOR.Modules.Membershop.Core.Business.Query.Stat statObj = new PRINENOR.Modules.Membershop.Core.Business.Query.Stat();

        protected decimal TotalCount
        {
            get { return Convert.ToDecimal(ViewState["TotalCount"]); }
            set { ViewState["TotalCount"] = value; }
        }
        protected decimal TotalAmount
        {
            get { return Convert.ToDecimal(ViewState["TotalAmount"]); }
            set { ViewState["TotalAmount"] = value; }
        }
        void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                SaveCurrentPageIndex(hfCurrPage);
                IfSearch = true;
                //载入查询参数
                SqlCondition = "1>0";
                OrderBy = "RID ASC";
                // SqlCondition starts as the always-true "1>0" so every optional filter can be
                // appended with AND; with no shop code and no card id, no rows are excluded.
                string shopcode = this.ShopCode;
                if (!string.IsNullOrEmpty(shopcode))
                {
                    this.SqlCondition += " AND Member_Shop_Code='" + shopcode + "'";
                }
                // The card id is filtered and its quotes doubled before it goes into a literal; a
                // missing parameter adds no card filter.
                string stragent = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["pointcardID"]) ;
                if (stragent != null)
                {
                    stragent = stragent.Replace("'", "''");
                }
                if (!string.IsNullOrEmpty(stragent))
                {
                    this.SqlCondition += " AND PointCard_ID='" + stragent + "'";
                }
                // The row count is worked out once, on the first load, with the same condition the
                // pages use.
                RdCnt = this.statObj.GetPointCardRemainingDetailDataListCnt(this.SqlCondition);

            }
        }

        /// <summary>
        /// Fetches one page of PageSize rows in the current order and binds rows and pager
        /// together; a failure becomes an error text in result and a false return.
        /// </summary>
        private bool LoadMainData(int currPage)
        {
            try
            {
                string orderBy = this.OrderBy;
                if (orderBy == "RID ASC")
                {
                    // On a SQL2000 database RID is cast to int so it sorts numerically, e.g. 2
                    // before 10; any other order is passed on unchanged.
                    orderBy = (PRINENOR.FX.Core.Config.DBConfig.DBVersion == DBVersion.SQL2000) ? "cast(RID as int) ASC" : "RID ASC";
                }
                else if (orderBy == "RID DESC")
                {
                    orderBy = (PRINENOR.FX.Core.Config.DBConfig.DBVersion == DBVersion.SQL2000) ? "cast(RID as int) DESC" : "RID DESC";
                }
                //数据源
                DataTable dt = this.statObj.GetPointCardRemainingDetailDataList(currPage, PageSize, this.SqlCondition, orderBy);
                //绑定数据
                base.BindDataAndPager(currPage, dt);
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
            // Only "PageTo" is handled; pageIndex must be an integer string, since Int32.Parse
            // runs outside LoadMainData's try and throws on anything else.
            if (actName == "PageTo")
            {
                //载入数据（若载入数据失败则返回）
                if (!this.LoadMainData(Int32.Parse(pageIndex))) return;
                result = new PRINENOR.Utils.Control().RenderControl(this.rpMain);
                return;
            }
            string pageState = customArg.Split('$')[1];
            // Other actions expect customArg as "ids$state"; a customArg without '$' throws on the
            // index, and an empty ids part ends the response with an ERROR line.
            string ids = customArg.Split('$')[0];
            if (ids.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }
        }

        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {

            string orderBy = this.OrderBy;
            // Page 1 with int.MaxValue rows returns every match; OrderBy is passed as stored,
            // without the SQL2000 cast.
            DataTable dt = this.statObj.GetPointCardRemainingDetailDataList(1, int.MaxValue, this.SqlCondition, orderBy);

            DataTable dtbExport = new DataTable();
            dtbExport.TableName = "会员计次卡余次明细";
            foreach (DataColumn dc in new List<DataColumn>(){
                 new DataColumn(){ ColumnName="MemberID" ,Caption="会员ID"}
                  ,new DataColumn(){ ColumnName="CardNo" ,Caption="会员卡号"}
                  ,new DataColumn(){ ColumnName="MobileNo" ,Caption="会员手机号"}
                  ,new DataColumn(){ ColumnName="Member_Name" ,Caption="会员姓名"}
                  ,new DataColumn(){ ColumnName="Got_Date" ,Caption="购卡日期"}
                  ,new DataColumn(){ ColumnName="PointCard_Price" ,Caption="购卡金额"}
                  ,new DataColumn(){ ColumnName="PointCard_SrvCount" ,Caption="总次数"}
                  ,new DataColumn(){ ColumnName="PointCard_RemainingCount" ,Caption="剩余次数"}
                  ,new DataColumn(){ ColumnName="PointCard_RemainingAmount" ,Caption="剩余金额"}
            })
            {
                DataColumn dataColumnNew = new DataColumn();
                dataColumnNew.ColumnName = dc.ColumnName;
                // A new DataColumn is string-typed, so dates, prices and counts go into the export
                // as text.
                dataColumnNew.DataType = dc.DataType;
                dataColumnNew.Caption = dc.Caption;
                dtbExport.Columns.Add(dataColumnNew);
            }
            foreach (DataRow drr in dt.Rows)
            {
                DataRow drNew = dtbExport.NewRow();
                foreach (DataColumn dc in dtbExport.Columns)
                {
                    // Copied by name; every one of the nine names must exist in the query result.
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
