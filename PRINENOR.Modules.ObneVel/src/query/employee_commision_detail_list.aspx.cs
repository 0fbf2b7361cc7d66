/*
 * Lists employee commission detail rows with paging, running totals and an Excel export. Page_Load
 * builds SqlCondition from the query string on the first request only, then stores the row count
 * in RdCnt and the two totals in ViewState. Later page changes arrive through Act with "PageTo".
 * Act calls LoadMainData, which reuses the stored SqlCondition and OrderBy and sends back the
 * rendered repeater HTML. The export runs the same condition without a page limit and turns coded
 * columns into display text, so the condition must be built on the first load before any callback
 * or export.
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

using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core.Business;
using PRINENOR.Modules.ObneVel.Core.Business.Consume;
using static PRINENOR.Modules.ObneVel.Core.Business.Member;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Modules.ObneVel.Core.Enums;
using Dalrora.UPMS.API;
using PRINENOR.Modules.ObneVel.Core.Business.Query;


namespace PRINENOR.Modules.ObneVel.query
{
    public partial class employee_commision_detail_list : BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// Business object shared by the count, totals, paging and export calls for commission
        /// rows.
        /// </summary>
        Stat statObj = new Stat();
        /// <summary>
        /// 消费总额
        /// </summary>
        protected decimal TotalConsumeAmount
        {
            get
            {
                // Convert.ToDecimal returns 0 for a null object, so reading the total before
                // Page_Load has stored it gives 0 rather than throwing.
                return Convert.ToDecimal(this.ViewState["TotalConsumeAmount"]);
            }
            set
            {
                // The total is kept in ViewState, so later postbacks and callbacks can show it
                // without running the totals query again.
                ViewState["TotalConsumeAmount"] = value;
            }

        }
        /// <summary>
        /// 提成总额
        /// </summary>
        protected decimal TotalCommisionAmount
        {
            get
            {
                // Like the consume total, a missing entry reads as 0.
                return Convert.ToDecimal(this.ViewState["TotalCommisionAmount"]);
            }
            set
            {
                ViewState["TotalCommisionAmount"] = value;
            }

        }
        /// <summary>
        /// Filters come only from the query string, because this page has no search controls.
        /// SqlCondition is built once, on the first request.
        /// </summary>
        private void Page_Load(object sender, EventArgs e)
        {
            // Postbacks skip this block and keep the condition, count and totals built on the
            // first request.
            if (!Page.IsPostBack)
            {
                SaveCurrentPageIndex(hfCurrPage);

                // Always marked as a search, so the list loads even when no filter is given.
                IfSearch = true;

                // The always-true seed lets each filter be appended with " AND ".
                SqlCondition = "1>0";
                // This exact string matches the first branch in LoadMainData, which rewrites it
                // for SQL2000.
                OrderBy = "RID ASC";


                #region 加载查询条件
                #region 门店
                // The shop code is filtered first, then EscapeSqlText doubles its quotes before it
                // goes into the quoted literal. A missing or empty shopcode leaves every shop
                // included.
                string shopCode = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["shopcode"]);

                if (!string.IsNullOrEmpty(shopCode))
                {
                    SqlCondition = SqlCondition + " AND Shop_Code='" + EscapeSqlText(shopCode) + "'";
                }
                #endregion
                #region 员工
                // The employee filter follows the same pattern as the shop filter and matches
                // Waiter_Code.
                string employeecode = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["employeecode"]);
                if (!string.IsNullOrEmpty(employeecode))
                {
                    SqlCondition = SqlCondition
                        + " AND Waiter_Code='" + EscapeSqlText(employeecode) + "'";
                }
                #endregion

                #region 时间范围
                // begindate is not filtered because only a value that passes IsDateTime is used,
                // and it is re-emitted through DateTime.Parse and a fixed format. For example,
                // 2024-05-01 becomes Operate_Date>='2024-05-01 00:00:00'. An invalid value drops
                // the filter without any message.
                string begindate = Request.QueryString["begindate"];
                if (!string.IsNullOrEmpty(begindate) && DataValidator.IsDateTime(begindate))
                {
                    string begindateString = DateTime.Parse(begindate).ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                    SqlCondition = SqlCondition + " AND Operate_Date>='" + begindateString + "'";
                }
                string enddate = Request.QueryString["enddate"];
                // Inclusive end date. For example, enddate 2024-05-03 becomes
                // Operate_Date<'2024-05-04'.
                if (!string.IsNullOrEmpty(enddate) && DataValidator.IsDateTime(enddate))
                {
                    DateTime enddateTemp = DateTime.Parse(enddate);
                    // Only the date part survives, so a time in enddate is discarded. For example,
                    // "2024-05-03 15:00" still gives the bound '2024-05-04'.
                    string enddateString = enddateTemp.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    SqlCondition = SqlCondition + " AND Operate_Date<'" + enddateString + "'";
                }
                #endregion

                #endregion

                // The count uses the same condition as the page and export queries, so the pager
                // total matches the rows that can be listed.
                this.RdCnt = statObj.GetEmployeeCommisionDetailDataListCnt(SqlCondition);    //出数据库

                #region
                //统计查询
                decimal ConsumeTotal = 0.0M;
                decimal CommisionTotal = 0.0M;

                // The totals come back through ref arguments; both start at 0, so 0 is shown if
                // nothing is assigned.
                statObj.GetEmployeeCommisionTotalAmount(SqlCondition,
                    out ConsumeTotal,
                    out CommisionTotal);

                // These setters write to ViewState, so the totals survive for display on later
                // requests.
                this.TotalConsumeAmount = ConsumeTotal;
                this.TotalCommisionAmount = CommisionTotal;
                #endregion
            }
        }

        /// <summary>
        /// Fetches one page, binds it with the pager, and returns true. On any exception it leaves
        /// the error text in result and returns false, so Act skips rendering.
        /// </summary>
        private bool LoadMainData(int currPage)
        {
            try
            {
                #region OrderBy 排序的数据库类型匹配
                string orderBy = this.OrderBy;
                // Only the exact strings "RID ASC" and "RID DESC" are rewritten, and any other
                // OrderBy value passes through unchanged.
                if (orderBy == "RID ASC")
                {
                    // Numeric RID ordering on SQL2000, so that 10 sorts after 9.
                    orderBy = (PRINENOR.FX.Core.Config.DBConfig.DBVersion == PRINENOR.FX.Core.Config.DBVersion.SQL2000) ? "cast(RID as int) ASC" : "RID ASC";
                }
                else if (orderBy == "RID DESC")
                {
                    // This is the descending counterpart of the cast, for the same numeric order
                    // on SQL2000.
                    orderBy = (PRINENOR.FX.Core.Config.DBConfig.DBVersion == PRINENOR.FX.Core.Config.DBVersion.SQL2000) ? "cast(RID as int) DESC" : "RID DESC";
                }
                #endregion

                DataTable dt = statObj.GetEmployeeCommisionDetailDataList(currPage, this.PageSize, SqlCondition, orderBy);   //出数据
                BindDataAndPager(currPage, dt);
                return true;

            }
            catch (Exception ex)
            {
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Callback entry point. "PageTo" returns the rendered repeater HTML in result.
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            #region 换页
            // int.Parse throws on a non-numeric pageIndex, and nothing here catches that.
            if (actName == "PageTo")
            {
                if (LoadMainData(int.Parse(pageIndex)) == false)
                {
                    return;
                }
                // Success replaces result with the repeater markup. After a failure, result keeps
                // the error message set by LoadMainData.
                result = new Utils.Control().RenderControl(this.myRepeater);
                return;
            }
            #endregion

            #region 批量设置过期时间
            // Any other action expects customArg in the form "ids$date"; without a '$', index [1]
            // throws.
            string overDueDate = customArg.Split('$')[1];
            string ids = customArg.Split('$')[0];
            // An empty ids part writes an ERROR reply, and Response.End stops the request there.
            if (ids.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }

            string[] arrIDs = ids.Split(',');
            #endregion
        }


        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            string orderBy = this.OrderBy;
            // Fetches every matching row in one page for the export, with the raw OrderBy.
            DataTable dt = statObj.GetEmployeeCommisionDetailDataList(1, int.MaxValue, SqlCondition, orderBy);
            DataTable newDataTable = new DataTable();
            newDataTable.TableName = "收银项目明细记录";

            // Each ColumnName must exist in the query result, because the copy loop reads
            // dr[dc.ColumnName]. The order of this list is the column order of the exported table.
            List<DataColumn> newColumnListFromToExport = new List<DataColumn> { 
                              new DataColumn(){ColumnName="BizNo",Caption="收银单号"}
                              , new DataColumn(){ColumnName="Item_Type",Caption="项目类型"}
                              , new DataColumn(){ColumnName="Item_Code",Caption="项目代码"}
                              , new DataColumn(){ColumnName="Item_Name",Caption="项目名称"}
                              , new DataColumn(){ColumnName="Unit",Caption="单位"}
                              , new DataColumn(){ColumnName="Price",Caption="单价"}
                              , new DataColumn(){ColumnName="Quantity",Caption="数量"}
                              , new DataColumn(){ColumnName="ItemDiscounts",Caption="优惠金额"}
                              , new DataColumn(){ColumnName="ItemCharges",Caption="优惠后金额"}
                              , new DataColumn(){ColumnName="Commision_Type",Caption="提成类型"}
                              , new DataColumn(){ColumnName="Commision_XS",Caption="提成系数"}
                              , new DataColumn(){ColumnName="Commision_Amount",Caption="提成金额"}
                              , new DataColumn(){ColumnName="Customer_Type",Caption="顾客类型"}
                              , new DataColumn(){ColumnName="Name",Caption="会员姓名"}
                              , new DataColumn(){ColumnName="CardNo",Caption="会员卡号"}
                              , new DataColumn(){ColumnName="Operate_Date",Caption="收银日期"}
                              , new DataColumn(){ColumnName="Remark",Caption="备注"}
                              , new DataColumn(){ColumnName="Operator_Name",Caption="操作员"}                             
                              , new DataColumn(){ColumnName="Shop_Name",Caption="门店"}                              
                            };


            #region  创建DataTable结构
            // Exported columns take the default string type, so every cell is written as text.
            foreach (DataColumn newColumn in newColumnListFromToExport)
            {
                // Fresh columns are created because a DataColumn can belong to only one table. The
                // list entries serve only as templates.
                DataColumn predColumn = new DataColumn();
                predColumn.ColumnName = newColumn.ColumnName;
                predColumn.DataType = newColumn.DataType;
                predColumn.Caption = newColumn.Caption;
                newDataTable.Columns.Add(predColumn);
            }
            #endregion

            #region  将值赋于新的DataTable  
            foreach (DataRow dr in dt.Rows)
            {
                DataRow newDr = newDataTable.NewRow();

                foreach (DataColumn dc in newDataTable.Columns)
                { 
                    // The raw value is copied first and then replaced with display text for the
                    // three coded columns.
                    newDr[dc.ColumnName] = dr[dc.ColumnName];

                    if (dc.ColumnName == "Item_Type")
                    {
                        // A DBNull value becomes "" through ToString before it reaches the
                        // converter.
                        newDr[dc.ColumnName] = ChargeItemTypeConverter.Convert_Value_ToText(dr[dc.ColumnName].ToString());
                    }
                    else if (dc.ColumnName == "Customer_Type")
                    {
                        newDr[dc.ColumnName] = ConsumeChargeConverter.CustomerTypeConverter.Convert_Value_ToText(dr[dc.ColumnName].ToString());
                    }
                    else if(dc.ColumnName=="Commision_Type")
                    {
                        newDr[dc.ColumnName] = ChargeItemCommisionTypeConverter.Convert_Value_ToText(dr[dc.ColumnName].ToString());
                    }
                }

                newDataTable.Rows.Add(newDr);
            }
            #endregion

            #region 导出到Excel
            List<System.Data.DataTable> listFromCopy = new List<System.Data.DataTable>();
            listFromCopy.Add(newDataTable);
            // The single table goes in a one-item list, and its TableName is passed as the first
            // argument.
            PRINENOR.Utils.ExcelHelper.ExportToExcel_AspNet(newDataTable.TableName, listFromCopy, "");
            #endregion
        }



        protected override Repeater RpMainData
        {
            // Act renders this same repeater after LoadMainData binds a page.
            get { return this.myRepeater; }
        }

        private static string EscapeSqlText(string value)
        {
            // Doubling single quotes keeps the value inside its quoted SQL literal; for example,
            // O'Neil becomes O''Neil. Null stays null.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
