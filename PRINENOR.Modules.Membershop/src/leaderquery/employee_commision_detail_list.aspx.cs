/*
 * Lists one employee's commission detail rows for the current shop, pages through them, and
 * exports them to Excel. On the first request Page_Load builds a SQL filter from the shop code and
 * the query string (employee code, begin date, end date) and stores it in the base page's
 * SqlCondition. It then stores the row count and the consumption and commission totals. Paging
 * requests reach Act, which loads one page through LoadMainData and returns the rendered repeater
 * HTML in result. The export button runs the same filter with no page limit and turns code columns
 * into display text.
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
using PRINENOR.FX.Core;

using PRINENOR.Utils;
using PRINENOR.Modules.Payonline.Core;

using PRINENOR.Modules.Membershop.Core.Business;
using PRINENOR.Modules.Membershop.Core.Business.Query;

using PRINENOR.Modules.Membershop.WebBase;

using PRINENOR.BizComponents.SystemBasic.Entities;
using PRINENOR.BizComponents.SystemBasic.DataInterface;

using PRINENOR.Controls;
using PRINENOR.FX.Core.Config;

namespace PRINENOR.Modules.Membershop.leaderquery
{
    public class employee_commision_detail_list : BasePage_EditList_Pager_NoFresh
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected System.Web.UI.WebControls.LinkButton lbnExportToExcel;
        protected System.Web.UI.WebControls.Repeater rpMain;
        protected System.Web.UI.WebControls.HiddenField hfCurrPage;

        #region 属性
        /// <summary>
        /// One query object serves the count, the totals, each page and the export, so all four use
        /// the same SqlCondition.
        /// </summary>
        private Stat statObj = new Stat();

        /// <summary>
        /// Gives the base pager the repeater, so BindDataAndPager binds each page's rows to rpMain.
        /// </summary>
        protected override System.Web.UI.WebControls.Repeater RpMainData
        {
            get
            {
                return this.rpMain;
            }
        }

        /// <summary>
        /// Kept in ViewState so the total survives postbacks. Before Page_Load sets it, the entry
        /// is missing and Convert.ToDecimal(null) reads it as 0.
        /// </summary>
        protected decimal TotalConsumeAmount
        {
            get
            {
                return Convert.ToDecimal(this.ViewState["TotalConsumeAmount"]);
            }
            set
            {
                this.ViewState["TotalConsumeAmount"] = value;
            }
        }

        /// <summary>
        /// Stored and read the same way as TotalConsumeAmount; it reads 0 until it is set.
        /// </summary>
        protected decimal TotalCommisionAmount
        {
            get
            {
                return Convert.ToDecimal(this.ViewState["TotalCommisionAmount"]);
            }
            set
            {
                this.ViewState["TotalCommisionAmount"] = value;
            }
        }
        #endregion

        #region Page_Load
        private void Page_Load(object sender, System.EventArgs e)
        {
            // The filter, count and totals are built only on the first request. Later paging and
            // export reuse SqlCondition and OrderBy as the base page holds them.
            if (!Page.IsPostBack)
            {
                base.SaveCurrentPageIndex(hfCurrPage);

                base.IfSearch = true;
                // The condition starts as "1>0", which is always true, so each later filter can be
                // appended with " AND ..." without checking whether it is the first.
                base.SqlCondition = "1>0";
                base.OrderBy = "RID ASC";

                string sCode = base.ShopCode;
                if (!string.IsNullOrEmpty(sCode))
                {
                    // An empty shop code adds no shop restriction.
                    base.SqlCondition += " AND Shop_Code='" + sCode + "'";
                }

                #region 处理范围
                // The employee code goes through the helper, and its single quotes are doubled
                // before it is placed in a quoted literal. If the parameter is absent, rows for
                // all employees are listed.
                string empcode = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["employeecode"]);
                if (!string.IsNullOrEmpty(empcode))
                {
                    base.SqlCondition += " AND Waiter_Code='" + empcode.Replace("'", "''") + "'";
                }

                string beginDate = Request.QueryString["begindate"];
                // The begin date is used only if it passes IsDateTime. It is rewritten in
                // invariant yyyy-MM-dd HH:mm:ss form, so the literal does not depend on server
                // culture, and it is an inclusive lower bound.
                if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                {
                    string beginDateSearch = DateTime.Parse(beginDate).ToString("yyyy-MM-dd HH:mm:ss", global::System.Globalization.CultureInfo.InvariantCulture);
                    base.SqlCondition += " AND Operate_Date>='" + beginDateSearch + "'";
                }

                string endDate = Request.QueryString["enddate"];
                if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                {
                    // The end date becomes an exclusive bound on the next day with the time
                    // dropped. An end date of day D at 15:00 becomes Operate_Date < D+1 at 00:00,
                    // so every time on day D is included.
                    DateTime endDateTime = DateTime.Parse(endDate);
                    //拼装结束日期搜索条件
                    string endDateSearch = endDateTime.AddDays(1.00).ToString("yyyy-MM-dd", global::System.Globalization.CultureInfo.InvariantCulture);
                    base.SqlCondition += " AND Operate_Date<'" + endDateSearch + "'";
                }
                #endregion

                // RdCnt is the total number of matching rows, which the pager uses to work out the
                // number of pages.
                base.RdCnt = statObj.GetEmployeeCommisionDetailDataListCnt(base.SqlCondition);

                //统计
                decimal totalConsumeAmount = 0.0M;
                decimal totalCommisionAmount = 0.0M;
                // The totals are computed over the whole filtered set, not just the current page,
                // and are returned through the two out parameters.
                statObj.GetEmployeeCommisionTotalAmount(base.SqlCondition, out totalConsumeAmount, out totalCommisionAmount);

                this.TotalConsumeAmount = totalConsumeAmount;
                this.TotalCommisionAmount = totalCommisionAmount;
            }
        }
        #endregion

        #region LoadData
        /// <summary>
        /// Returns true after binding the requested page and the pager. On any exception it puts
        /// the message in result and returns false.
        /// </summary>
        private bool LoadMainData(int currPage)
        {
            try
            {
                string calOrderBy = base.OrderBy;
                // Only the exact strings "RID ASC" and "RID DESC" are rewritten. On SQL2000 the
                // ordering casts RID to int; any other ordering passes through unchanged.
                if (calOrderBy == "RID ASC")
                {
                    calOrderBy = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) ASC" : "RID ASC";
                }
                else if (calOrderBy == "RID DESC")
                {
                    calOrderBy = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) DESC" : "RID DESC";
                }

                // Fetches a single page: page number currPage, with PageSize rows.
                DataTable dt = statObj.GetEmployeeCommisionDetailDataList(currPage, base.PageSize, base.SqlCondition, calOrderBy);

                base.BindDataAndPager(currPage, dt);
                return true;
            }
            catch (Exception ex)
            {
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion

        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo")
            {
                // pageIndex must parse as an int. If loading fails, result already holds the error
                // message.
                if (!LoadMainData(int.Parse(pageIndex)))
                {
                    return;
                }
                // The repeater's HTML becomes the response to the paging request.
                PRINENOR.Utils.Control ctrl = new PRINENOR.Utils.Control();
                result = ctrl.RenderControl(this.rpMain);
                return;
            }


            // Any other action expects customArg in the form "ids$method", so it must contain a
            // '$'.
            string method = customArg.Split('$')[1];

            string ids = customArg.Split('$')[0];
            // An empty id list writes an ERROR reply and ends the response.
            if (ids.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }

            string[] checkedIds = ids.Split(',');
        }

        #region ExportToExcel
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            string orderby = base.OrderBy;

            // Page 1 with a page size of int.MaxValue pulls every matching row into one table. The
            // order is base.OrderBy without the SQL2000 cast rewrite.
            DataTable dt = statObj.GetEmployeeCommisionDetailDataList(1, int.MaxValue, base.SqlCondition, orderby);
            DataTable dtValue = new DataTable();
            dtValue.TableName = "员工提成明细";

            List<DataColumn> colList = new List<DataColumn>()
            {
                new DataColumn(){ColumnName="BizNo",Caption="交易流水号"},
                new DataColumn(){ColumnName="Item_Type",Caption="项目类型"},
                new DataColumn(){ColumnName="Item_Code",Caption="项目编码"},
                new DataColumn(){ColumnName="Item_Name",Caption="项目名称"},
                new DataColumn(){ColumnName="Unit",Caption="单位"},
                new DataColumn(){ColumnName="Price",Caption="单价"},
                new DataColumn(){ColumnName="Quantity",Caption="数量"},
                new DataColumn(){ColumnName="ItemDiscounts",Caption="优惠金额"},
                new DataColumn(){ColumnName="ItemCharges",Caption="优惠后金额"},
                new DataColumn(){ColumnName="Commision_Type",Caption="提成类型"},
                new DataColumn(){ColumnName="Commision_XS",Caption="提成系数"},
                new DataColumn(){ColumnName="Commision_Amount",Caption="提成金额"},
                new DataColumn(){ColumnName="Customer_Type",Caption="顾客类型"},
                new DataColumn(){ColumnName="Name",Caption="会员姓名"},
                new DataColumn(){ColumnName="CardNo",Caption="会员卡号"},
                new DataColumn(){ColumnName="Operate_Date",Caption="消费时间"},
                new DataColumn(){ColumnName="Remark",Caption="备注"},
                new DataColumn(){ColumnName="Operator_Name",Caption="操作员"},
            };

            // Only the name and caption matter here. A DataColumn created without a type is a
            // string column, so every exported column holds strings.
            foreach (DataColumn c in colList)
            {
                DataColumn col = new DataColumn();
                col.ColumnName = c.ColumnName;
                col.DataType = c.DataType;
                col.Caption = c.Caption;
                dtValue.Columns.Add(col);
            }

            //写入列表内容
            foreach (DataRow dr in dt.Rows)
            {
                DataRow drNewValue = dtValue.NewRow();

                foreach (DataColumn c in dtValue.Columns)
                {
                    // Every listed column must exist in the query result. Each value is copied
                    // first, and the three code columns are overwritten below.
                    drNewValue[c.ColumnName] = dr[c.ColumnName];

                    // Item_Type, Customer_Type and Commision_Type hold codes, which are replaced
                    // with their display text from the converters.
                    if (c.ColumnName == "Item_Type")
                    {
                        drNewValue[c.ColumnName] = PRINENOR.BizComponents.SystemBasic.Entities.Enums.ChargeItem.ItemTypeConverter.Convert_Value_ToText(dr[c.ColumnName].ToString());
                    }
                    else if (c.ColumnName == "Customer_Type")
                    {
                        drNewValue[c.ColumnName] = PRINENOR.Modules.Membershop.Core.Enums.ConsumeChargeConverter.CustomerTypeConverter.Convert_Value_ToText(dr[c.ColumnName].ToString());
                    }
                    else if (c.ColumnName == "Commision_Type")
                    {
                        drNewValue[c.ColumnName] = PRINENOR.BizComponents.SystemBasic.Entities.Enums.ChargeItem.CommisionTypeConverter.Convert_Value_ToText(dr[c.ColumnName].ToString());
                    }
                }

                dtValue.Rows.Add(drNewValue);
            }

            List<DataTable> dtList = new List<DataTable>();
            dtList.Add(dtValue);
            // Exports one table, named after dtValue.TableName, and passes an empty string as the
            // last argument.
            PRINENOR.Utils.ExcelHelper.ExportToExcel_AspNet(dtValue.TableName, dtList, "");
        }
        #endregion
    }
}
