/*
 * Shows each member's commission for one month, with a month picker and an Excel export of the
 * same list. On the first request, Page_Load fills the picker from the months in the database and
 * defaults to the current month, or to a month given in the query string. It then stores the month
 * and its commission total in ViewState. The search button and a picker change both redirect with
 * the chosen month, so every new month goes through Page_Load again. List requests are handled by
 * Act, which binds the whole month's rows without paging, sorted by commission descending.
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
namespace PRINENOR.Modules.Membershop.leaderquery
{
    public partial class member_commission_monthreport : BasePage_EditList_NoFresh
    {
        private Stat statObj = new Stat();

        /// <summary>
        /// Read back from ViewState on postbacks. It is 0 until Page_Load has stored a total.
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

        /// <summary>
        /// The getter calls ToString on the stored value, so it throws if read before Page_Load has
        /// set the month.
        /// </summary>
        protected string MonthStr
        {
            get
            {
                return ViewState["MonthStr"].ToString();
            }
            set
            {
                ViewState["MonthStr"] = value;
            }
        }

        private void Page_Load(object sender, System.EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                // The database months are bound first, and the current month is then appended
                // after them and selected.
                LoadMonthStr();
                IfSearch = true;
                OrderBy = "Commissions DESC";
                MonthStr = DateTime.Today.ToString("yyyyMM",CultureInfo.InvariantCulture);
                ddlMonthStr.Items.Add(MonthStr);
                ddlMonthStr.SelectedValue = MonthStr;
                //判断URL中是否带入了查询条件
                string _monthstr = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["MonthStr"]);
                if (!string.IsNullOrEmpty(_monthstr))
                {
                    // The query value is taken as the month even when the picker has no such item.
                    MonthStr = _monthstr;
                    try
                    {
                        ddlMonthStr.ClearSelection();
                        // FindByValue returns null for a month not in the list, so setting
                        // Selected throws, and the empty catch ignores it. The picker is then left
                        // with nothing selected.
                        ddlMonthStr.Items.FindByValue(_monthstr).Selected = true;
                    }
                    catch { }
                }

                //查询出月提成总金额
                decimal _totalAmount = 0.0M;
                // The total is computed once per month load and kept in ViewState for later
                // postbacks.
                statObj.GetMemberCommissionMonthReportTotalAmount(MonthStr, out _totalAmount);
                this.TotalCommisionAmount = _totalAmount;
            }
        }

        private void LoadMonthStr()
        {
            DataTable dt = statObj.GetMemberCommissionMonthStrDataList();
            ddlMonthStr.DataSource = dt;
            ddlMonthStr.DataTextField = "MonthStr";
            ddlMonthStr.DataValueField = "MonthStr";
            ddlMonthStr.DataBind();
        }

        #region LoadMainData
        private bool LoadMainData()
        {
            try
            {
                // Binds the whole month with no page index, so every request returns all rows for
                // MonthStr.
                DataTable dtbData = statObj.GetMemberCommissionMonthReportDataList(MonthStr,OrderBy);
                //绑定到列表
                BindData(dtbData);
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
            // Both action names reload the same full list. The result is the rendered Repeater, or
            // the error text if loading failed.
            if (actName == "PageTo" || actName == "CompletePageTo")//列表单击换页
            {
                if (!LoadMainData())
                {
                    return;
                }

                //控件输出
                result = new PRINENOR.Utils.Control().RenderControl(rpMain);
            }
            else
            {
                // customArg is split into ids and a page index. An empty id segment writes an
                // ERROR-prefixed reply and ends the response.
                string[] args = customArg.Split('$');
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

            // The export fetches the same month and sort order as the on-screen list.
            DataTable _dtbData = statObj.GetMemberCommissionMonthReportDataList(MonthStr, OrderBy);
    
            //生成导出的数据源表
            DataTable exportTable = new DataTable();
            // The month appears in the table name, which is passed as the export's name.
            exportTable.TableName = "会员提成（" + MonthStr + "）";
            foreach (DataColumn column in new List<DataColumn>()
            {
                 new DataColumn(){ ColumnName="MemberID", Caption="会员ID"},
                 new DataColumn(){ ColumnName="Member_Name", Caption="会员姓名"},
                 new DataColumn(){ ColumnName="MobileNo", Caption="手机号"},
                 new DataColumn(){ ColumnName="IDCardNo", Caption="身份证号"},
                 new DataColumn(){ ColumnName="Commissions", Caption="提成金额"}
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
                }
                exportTable.Rows.Add(newdr);
            }

            //写入发表的导出列表的信息
            List<System.Data.DataTable> _lstDt = new List<DataTable>();
            _lstDt.Add(exportTable);
            PRINENOR.Utils.ExcelHelper.ExportToExcel_AspNet(exportTable.TableName, _lstDt, "");
        }
        #endregion

        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void btnSearch_Click(object sender, System.EventArgs e)

        {
            string _monthstr = ddlMonthStr.SelectedValue;//月份
            
            string url = "monthstr=" + _monthstr ;
            // The redirect ends the current response and starts a fresh request. Page_Load then
            // reads the month from the query string, whose key lookup ignores case.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + url, true);
        }

        protected void ddlMonthStr_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A picker change runs the same redirect as the search button.
            btnSearch_Click(sender, e);
        }

        #region 泛型列表页类属性 您必须实现 RpMainData 属性
        /// <summary>
        /// 获取列表数据 Repeater 控件
        /// </summary>
        protected override Repeater RpMainData { get { return rpMain; } }
        #endregion
    }
}
