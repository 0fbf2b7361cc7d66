/*
 * Lists the charge items granted to one member, with paging, an optional "available only" filter
 * and an Excel export. On the first GET, Page_Load builds SqlCondition from the member ID. When
 * view_only_avaiable is 1, the condition is narrowed to product items with quantity left, and the
 * row count is stored. Pages come through Act("PageTo"), which calls LoadMainData and renders the
 * repeater. Toggling the checkbox or pressing search redirects back with the flag, so the next
 * load rebuilds the condition.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;

using PRINENOR.Utils;
using PRINENOR.FX.Core;
using PRINENOR.Modules.ObneVel.Core.Business;
using Config = PRINENOR.FX.Core.Config;

namespace PRINENOR.Modules.ObneVel.mycenter.memberinfo
{
    public partial class member_chargeitem_list : MyCenter.WebBase.BasePage_EditList_Pager_NoFresh
    {
        string memberID;
        private MemberChargeItem memberChargeItem = new MemberChargeItem();
        
        private void Page_Load(object sender, System.EventArgs e)
        {
            this.memberID = this.MemberID;
            // An empty member ID writes an error text and Response.End stops the request.
            if (string.IsNullOrEmpty(this.memberID))
            {
                this.Response.Write("参数[memberid]的值无效！");
                this.Response.End();
            }

            if (!Page.IsPostBack)
            {
                SaveCurrentPageIndex(hfCurrPage);

                IfSearch = false;
                // Single quotes are doubled for the SQL literal, so ab'c becomes ab''c.
                this.SqlCondition = "MemberID='" + (this.memberID ?? string.Empty).Replace("'", "''") + "'";

                string ViewOnlyAvaiable = Request.QueryString["view_only_avaiable"];//1--查可用量
                // The flag goes through the SecurityHelper filter, and only the exact value "1"
                // turns the filter on.
                ViewOnlyAvaiable = SecurityHelper.FiltrateSqlInjectionCharacters(ViewOnlyAvaiable);
                if (!string.IsNullOrEmpty(ViewOnlyAvaiable) && ViewOnlyAvaiable == "1")
                {
                    // A row stays only if its quantity is not used up and it is a product:
                    // quantity 5 with 5 consumed is dropped, with 3 consumed it is kept.
                    this.SqlCondition += " AND Quantity>Consumed_Quantity AND Item_Type='" 
                        + (int)PRINENOR.Modules.ObneVel.Core.Enums.ChargeItemType.Product + "'";//1--产品
                    ckbViewAvaiable.Checked = true;
                    IfSearch = true;
                }

                // The count uses the same SqlCondition as the page query, so the pager matches the
                // listed rows.
                RdCnt = memberChargeItem.GetDataListCnt(SqlCondition);//从数据库中取得记录数
            }
        }
        protected override Repeater RpMainData
        {
            get { return myRepeater; }
        }
        private bool LoadMainData(int currPage)
        {
            try
            {
                string orderByClause;
                // On the SQL2000 configuration RID is cast to int so newest-first order is
                // numeric.
                if (Config.DBConfig.DBVersion == PRINENOR.FX.Core.Config.DBVersion.SQL2000)
                    orderByClause = "cast(RID as int) DESC";
                else
                    orderByClause = "RID DESC";

                //取最新页的数据
                DataTable dt = memberChargeItem.GetDataList(currPage, this.PageSize, this.SqlCondition//条件
                    , orderByClause);

                BindDataAndPager(currPage, dt);
                return true;
            }
            catch (System.Exception ex)
            {
                // A failure becomes a message in result and false, so Act skips rendering.
                this.result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// "PageTo" reloads the requested page; int.Parse throws on a non-numeric pageIndex.
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo")
            {
                //切换页
                if (!LoadMainData(int.Parse(pageIndex)))
                    return;
                result = new PRINENOR.Utils.Control().RenderControl(this.myRepeater);
                return;
            }
            // customArg must be shaped ids$args, with a comma-separated id list before the first
            // '$'; without a '$' the [1] index throws.
            string controlArgs = customArg.Split('$')[1];
            string ids = customArg.Split('$')[0];

            if (ids.Length == 0)
            {
                this.Response.Write("ERROR|参数[ids]的长度为0!");
                this.Response.End();
            }
            string[] arrayID = ids.Split(',');

            string singleOpType = string.Empty;
        }

        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            string orderByClause;
            if (Config.DBConfig.DBVersion == PRINENOR.FX.Core.Config.DBVersion.SQL2000)
                orderByClause = "cast(RID as int) DESC";
            else
                orderByClause = "RID DESC";

            // Page 1 with a page size of int.MaxValue fetches every matching row at once, in list
            // order.
            DataTable sourceDataTable = memberChargeItem.GetDataList(1, int.MaxValue//最大条数
                , this.SqlCondition, orderByClause);
            //创建空表结构
            DataTable dt = new DataTable();
            dt.TableName = "受赠项目合计";//设置表名
            List<DataColumn> listCols = new List<DataColumn>();
            listCols.Add(new DataColumn() { ColumnName = "Item_Type", Caption = "项目类型" });
            listCols.Add(new DataColumn() { ColumnName = "Item_Code", Caption = "项目代码" });
            listCols.Add(new DataColumn() { ColumnName = "Item_Name", Caption = "项目名称" });
            listCols.Add(new DataColumn() { ColumnName = "Unit", Caption = "单位" });
            listCols.Add(new DataColumn() { ColumnName = "Quantity", Caption = "受赠数量" });
            listCols.Add(new DataColumn() { ColumnName = "Consumed_Quantity", Caption = "已消费数量" });

            foreach (DataColumn dc in listCols)
            {
                // The copied columns keep the DataColumn default type of string, and each name
                // must exist in the source table.
                DataColumn newCol = new DataColumn();
                newCol.ColumnName = dc.ColumnName;
                newCol.DataType = dc.DataType;
                newCol.Caption = dc.Caption;
                dt.Columns.Add(newCol);
            }

            //填充数据
            foreach (DataRow dr in sourceDataTable.Rows)//原始数据
            {
                DataRow newdr = dt.NewRow();
                foreach (DataColumn c in dt.Columns)
                {
                    newdr[c.ColumnName] = dr[c.ColumnName];
                    if (c.ColumnName == "Item_Type")
                    {
                        // The stored Item_Type value is replaced by the converter's text, so the
                        // sheet shows a name rather than the integer.
                        newdr[c.ColumnName] = PRINENOR.Modules.ObneVel.Core.Enums.ChargeItemTypeConverter.Convert_Value_ToText(dr[c.ColumnName].ToString());
                    }
                }
                dt.Rows.Add(newdr);
            }

            List<DataTable> tables = new List<DataTable>();
            tables.Add(dt);

            ExcelHelper.ExportToExcel_AspNet(dt.TableName, tables, "");
            //--输出完毕          
        }

        public void btnSearch_Click(object sender, EventArgs e)
        {
            // The checkbox maps to "0" or "1"; a redirect with "0" gives the unfiltered list.
            string ViewOnlyAvaiable = "0";
            if (ckbViewAvaiable.Checked)
                ViewOnlyAvaiable = "1";
            string qStr = "memberid=" + this.memberID + "&view_only_avaiable=" + ViewOnlyAvaiable;
            //分页参数处理start--凡有条件查询，要保留分页参数
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
                qStr += "&pagesize=" + Request.QueryString["pagesize"];
            //--end
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + qStr, true);
        }

        /// <summary>
        /// Reuses the search handler, so toggling the checkbox redirects at once.
        /// </summary>
        protected void ckbViewAvaiable_CheckedChanged(object sender, EventArgs e)
        {
            btnSearch_Click(sender, e);
        }
 
    }
}
