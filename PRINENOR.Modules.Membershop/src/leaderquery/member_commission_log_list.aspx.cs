/*
 * Shows a paged list of member commission log records, filtered by member and transaction date,
 * and exports the same list to Excel. On the first request Page_Load builds the SQL filter from
 * the query string, stores it in the base page's SqlCondition and OrderBy, and computes the row
 * count and commission total once. Later paging calls arrive through Act, which uses LoadMainData
 * to fetch one page and render the repeater markup into result. The export button reads every row
 * under the same stored filter and order.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using PRINENOR.FX.WebBase;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Business.Query;

using System.Globalization;
using System.Collections.Generic;
using PRINENOR.FX.Core.Config;
namespace PRINENOR.Modules.Membershop.leaderquery
{
    public partial class member_commission_log_list : BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// One Stat instance serves all handlers; each of its queries receives the same
        /// SqlCondition string.
        /// </summary>
        private Stat statObj = new Stat();

        /// <summary>
        /// Kept in ViewState so the total survives postbacks; Convert.ToDecimal turns a missing
        /// entry (null) into 0.
        /// </summary>
        protected decimal TotalCommisionAmount
        {
            get
            {
                return Convert.ToDecimal(ViewState["TotalCommisionAmount"]);
            }
            set
            {
                ViewState["TotalCommisionAmount"] = value;
            }
        }

        private void Page_Load(object sender, System.EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                SaveCurrentPageIndex(hfCurrPage);
                IfSearch = true;
                // "1>0" is always true, so each optional filter can be appended as " AND ..."
                // without checking whether it is the first clause.
                SqlCondition = "1>0";
                OrderBy = "RID ASC";

                //判断URL中是否带入了查询条件
                string _memberid = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["memberid"]);
                if (!string.IsNullOrEmpty(_memberid))
                {
                    // Doubling single quotes keeps the member id inside the SQL string literal.
                    SqlCondition += " AND MemberID='" + _memberid.Replace("'", "''") + "'";
                }
                string _begindate = Request.QueryString["begindate"];
                if (!string.IsNullOrEmpty(_begindate))
                {
                    // A begin date that fails validation is skipped, leaving that bound
                    // unfiltered; a valid one is rewritten in invariant yyyy-MM-dd HH:mm:ss form.
                    if (DataValidator.IsDateTime(_begindate))
                        SqlCondition += " AND Transaction_Date>='" + DateTime.Parse(_begindate).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "'";
                }
                string _enddate = Request.QueryString["enddate"];
                if (!string.IsNullOrEmpty(_enddate))
                {
                    if (DataValidator.IsDateTime(_enddate))
                    {
                        DateTime dt = DateTime.Parse(_enddate);
                        // The end date is made inclusive by comparing strictly against midnight of
                        // the next day: an end date of day D becomes "< D+1", so records at any
                        // time on D are kept.
                        string _nextday = dt.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                        SqlCondition += " AND Transaction_Date<'" + _nextday + "'";
                    }
                }

                // Count and total are computed only on the first request, so they match the filter
                // built just above.
                RdCnt = statObj.GetMemberCommissionLogDataListCnt(SqlCondition);
                decimal _totalCommisionAmount = 0;
                statObj.GetMemberCommissionTotalAmount(SqlCondition, out _totalCommisionAmount);
                this.TotalCommisionAmount = _totalCommisionAmount;
            }
        }

        #region LoadMainData
        private bool LoadMainData(int currPage)
        {
            try
            {
                string _orderby = OrderBy;
                // On SQL Server 2000 RID is cast to int so the sort follows its numeric value;
                // other versions and other sort expressions are used as they stand.
                if (_orderby == "RID ASC")
                {
                    _orderby = DBConfig.DBVersion == DBVersion.SQL2000
                        ? "cast(RID as int) ASC"
                        : "RID ASC";
                }
                else if (_orderby == "RID DESC")
                {
                    _orderby = DBConfig.DBVersion == DBVersion.SQL2000
                        ? "cast(RID as int) DESC"
                        : "RID DESC";
                }

                DataTable dtbData = statObj.GetMemberCommissionLogDataList(currPage, PageSize, SqlCondition, _orderby);
                //绑定到列表
                BindDataAndPager(currPage, dtbData);
                return true;
            }
            catch (Exception ex)
            {
                // The message is stored in result and false is returned, so Act stops before
                // rendering and result carries the error instead.
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// customArg is expected as "ids$pageIndex"; an empty ids part writes an ERROR reply and
        /// ends the response.
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            // For paging, pageIndex must parse as an integer or int.Parse throws.
            if (actName == "PageTo")//列表单击换页
            {
                //单击换页
                if (!LoadMainData(int.Parse(pageIndex)))
                {
                    return;
                }

                //控件输出
                result = new PRINENOR.Utils.Control().RenderControl(rpMain);
            }
            else
            {
                string[] args = customArg.Split('$');
                // Reading args[1] requires a '$' in customArg; without one this throws.
                string newPageIndex = args[1];

                string ids = args[0];
                if (ids.Length == 0)//判断需要删除的数据是否为空
                {
                    Response.Write("ERROR|参数[ids]的长度为0!");
                    Response.End();
                }

                string[] arrId = ids.Split(',');
            }
        }

        protected void lbnExportToExcel_Click(object sender, System.EventArgs e)
        {
            string _orderby = OrderBy;

            // Asking for page 1 with int.MaxValue rows returns every matching row in a single
            // page.
            DataTable _dtbData = statObj.GetMemberCommissionLogDataList(1, int.MaxValue, SqlCondition, _orderby);
        
            //生成导出的数据源表
            DataTable exportTable = new DataTable();
            exportTable.TableName = "会员提成明细";
            // These template columns set the names, captions and order of the exported columns;
            // every ColumnName must also exist in the source table, or the row copy below throws.
            foreach (DataColumn column in new List<DataColumn>()
            {
                 new DataColumn(){ ColumnName="ConsumerID", Caption="消费人ID"},
                 new DataColumn(){ ColumnName="ConsumerName", Caption="消费人姓名"},
                 new DataColumn(){ ColumnName="Consumer_Life_Level", Caption="推荐级别"},
                 new DataColumn(){ ColumnName="Transaction_Type", Caption="交易类型"},
                 new DataColumn(){ ColumnName="Transaction_Amount", Caption="交易金额"},
                 new DataColumn(){ ColumnName="Transaction_Date", Caption="交易时间"},
                 new DataColumn(){ ColumnName="Commissions", Caption="提成金额"},
                 new DataColumn(){ ColumnName="MemberID", Caption="提成给（会员ID）"},
                 new DataColumn(){ ColumnName="Transaction_ReceiptNo", Caption="交易凭证"},
                 new DataColumn(){ ColumnName="Transaction_Shop_Name", Caption="交易门店"}
            })
            {
                DataColumn exportColumn = new DataColumn();
                exportColumn.ColumnName = column.ColumnName;
                exportColumn.DataType = column.DataType;
                exportColumn.Caption = column.Caption;
                exportTable.Columns.Add(exportColumn);
            }
            foreach (DataRow dr in _dtbData.Rows)
            {
                DataRow newdr = exportTable.NewRow();
                foreach (DataColumn column in exportTable.Columns)
                {
                    newdr[column.ColumnName] = dr[column.ColumnName];
                    if (column.ColumnName == "Transaction_Type")
                    {
                        // Overwrites the raw value just copied with its display text.
                        newdr[column.ColumnName] = FormatTransactionType(dr[column.ColumnName].ToString());
                    }
                }
                exportTable.Rows.Add(newdr);
            }

            //写入发表的导出列表的信息
            List<System.Data.DataTable> _lstDt = new List<DataTable>();
            _lstDt.Add(exportTable);
            // The single table is wrapped in a list and its TableName is passed along with it to
            // the Excel helper.
            PRINENOR.Utils.ExcelHelper.ExportToExcel_AspNet(exportTable.TableName, _lstDt, "");
        }
        /// <summary>
        /// Maps the code "1" to the label 消费; any other value, including an empty string, is
        /// returned unchanged.
        /// </summary>
        public string FormatTransactionType(string typeValue)
        {
            if (typeValue == "1")
            {
                return "消费";
            }
 
            return typeValue;
        }
        #endregion

        #region 泛型列表页类属性 您必须实现 RpMainData 属性
        /// <summary>
        /// 获取列表数据 Repeater 控件
        /// </summary>
        protected override Repeater RpMainData { get { return rpMain; } }
        #endregion
    }
}
