/*
 * Builds an appointment statistics page for the current shop. On the first request, Page_Load
 * turns query-string values (or, by default, today onward) into the SqlCondition and OrderBy that
 * the page inherits. Act handles paging actions. It loads rows through GetAppointmentStatDataList,
 * binds them, and renders rpMain to HTML in result. Searching never filters in place: the search
 * button and dropdown handlers redirect to the same path with issearch=1, so Page_Load rebuilds
 * the filter. The Excel export reuses the same condition and order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.FX.WebBase;
using PRINENOR.FX.Core;
using PRINENOR.FX.Log;
using PRINENOR.BizComponents.CommonEntities;

using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.BizComponents.Member.API;
using PRINENOR.BizComponents.Member.Entities;
using PRINENOR.Modules.Membershop.Core.Enums;

using PRINENOR.BizComponents.SystemBasic.Entities;
using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.Utils;
using PRINENOR.Controls;
using System.Web.Script.Serialization;
using PRINENOR.Modules.Membershop.Core;
using PRINENOR.Modules.Membershop.Core.Business.Appointment;
using PRINENOR.Modules.Membershop.WebBase;

namespace PRINENOR.Modules.Membershop.appointment
{
    /// <summary>
    /// 预约服务统计页
    /// </summary>
    public partial class service_appointment_statinfo : BasePage_EditList_NoFresh
    {
        /// <summary>
        /// 服务预约实体
        /// </summary>
        private Core.Business.Appointment.ServiceAppointment srvAppointment = new Core.Business.Appointment.ServiceAppointment();

        #region 属性
        /// <summary>
        /// 开始日期
        /// </summary>
        protected String BeginDate
        {
            get
            {
                // Reading this before a value is stored throws, because ToString is called on a
                // missing ViewState entry.
                return ViewState["BeginDate"].ToString();
            }
            set
            {
                ViewState["BeginDate"] = value;
            }
        }

        /// <summary>
        /// 结束日期
        /// </summary>
        protected String EndDate
        {
            get
            {
                return ViewState["EndDate"].ToString();
            }
            set
            {
                ViewState["EndDate"] = value;
            }
        }
        #endregion

        #region 事件

        /// <summary>
        /// 页面加载事件处理
        /// </summary>
        void Page_Load(Object sender, EventArgs e)
        {


            // Because searches redirect instead of posting back, every search reaches this branch
            // as a fresh request.
            if (!Page.IsPostBack)
            {
                LoadStatusItems();

                IfSearch = true;
                // This is the base filter: the current shop, with status NewAppointment or
                // Confirmed written as their numeric values through ToString("d"). Later clauses
                // are only appended with AND, so this restriction always holds.
                SqlCondition = "Shop_Code='" + ShopCode + "' AND (" + "Status='" + PRINENOR.Modules.Membershop.Core.Enums.ServiceAppointment.AppointmentStatus.NewAppointment.ToString("d") + "'" + " OR " + "Status='" + PRINENOR.Modules.Membershop.Core.Enums.ServiceAppointment.AppointmentStatus.Confirmed.ToString("d") + "')";

                OrderBy = "Appointment_Date,Item_Name ASC";

                // A visit without issearch defaults the lower bound to today. The invariant
                // yyyy-MM-dd format keeps the text the same whatever the request culture.
                if (Request.QueryString["issearch"] == null)
                {
                    txtAppointmentDateBegin.Text = DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    SqlCondition += " AND Appointment_Date>='" + txtAppointmentDateBegin.Text + "'";

                    IfSearch = true;
                }
                else
                {
                    // The status is ANDed with the base OR clause. A status other than
                    // NewAppointment or Confirmed therefore matches no rows.
                    int statusitem_val = context.GetIntFromQueryString("status");
                    if (statusitem_val != -1)
                    {
                        SqlCondition += " AND Status=" + statusitem_val;
                        IfSearch = true;
                        try
                        {
                            // FindByValue returns null for a value not in the list. The empty
                            // catch swallows the resulting exception, so the filter still applies
                            // while the dropdown keeps its default.
                            ddlStatus.ClearSelection();
                            ddlStatus.Items.FindByValue(statusitem_val.ToString()).Selected = true;
                        }
                        catch { }
                    }



                    string appointDateBegin = Request.QueryString["appointment_date_begin"];
                    if (!String.IsNullOrEmpty(appointDateBegin) && DataValidator.IsDateTime(appointDateBegin))
                    {
                        SqlCondition += " AND Appointment_Date>='" + appointDateBegin + "'";
                        this.txtAppointmentDateBegin.Text = appointDateBegin;

                        IfSearch = true;
                    }

                    string appointDateEnd = Request.QueryString["appointment_date_end"];
                    if (!String.IsNullOrEmpty(appointDateEnd) && DataValidator.IsDateTime(appointDateEnd))
                    {
                        // The end date is made inclusive by adding one day and comparing with a
                        // strict less-than. An end of day D becomes Appointment_Date < D+1, which
                        // keeps rows at any time on D.
                        DateTime dtEnd = DateTime.Parse(appointDateEnd);
                        string endDate_end = dtEnd.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

                        SqlCondition += " AND Appointment_Date<'" + endDate_end + "'";
                        this.txtAppointmentDateEnd.Text = appointDateEnd;

                        IfSearch = true;
                    }

                    // The date rule only restores the dropdown selection; it adds nothing to
                    // SqlCondition.
                    string appointdaterule = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["appointment_date_rule"]);
                    if (!String.IsNullOrEmpty(appointdaterule))
                    {
                        IfSearch = true;
                        try
                        {
                            ddlAppointmentDateRule.ClearSelection();
                            ddlAppointmentDateRule.Items.FindByValue(appointdaterule).Selected = true;
                        }
                        catch { }
                    }



                }
            }
        }

        /// <summary>
        /// 加载主数据
        /// </summary>
        private bool LoadMainData()
        {
            try
            {
                // Any failure is caught, and its message is stored in result. Returning false lets
                // Act stop without rendering the repeater.
                DataTable dt = srvAppointment.GetAppointmentStatDataList(SqlCondition, OrderBy);
                this.BindData(dt);
                return true;
            }
            catch (Exception ex)
            {
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }


        /// <summary>
        /// 返回执行结果
        /// </summary>
        /// <param name="actName">动作名称</param>
        /// <param name="customArg">自定义参数</param>
        /// <param name="pageIndex">当前页码</param>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            // Both paging actions reload the full filtered data and return the repeater's rendered
            // markup in result.
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                if (!LoadMainData())
                {
                    return;
                }

                result = (new PRINENOR.Utils.Control()).RenderControl(rpMain);
                return;
            }

            // customArg is expected as "ids$status". Without a '$', the index 1 access throws.
            string param_status = customArg.Split('$')[1];

            string param = customArg.Split('$')[0];

            if (param.Length == 0)
            {
                // Response.End stops the request here, so an empty id list never reaches the split
                // below.
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }

            //ID序列
            string[] ids = param.Split(',');

        }


        /// <summary>
        /// 导出Excel
        /// </summary>
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            // The export uses the same SqlCondition and OrderBy as the list, so the file matches
            // the current filter.
            DataTable _DT = srvAppointment.GetAppointmentStatDataList(SqlCondition, OrderBy);

            DataTable dtExport = new DataTable();
            dtExport.TableName = "预约统计";

            // These templates set only name and caption. DataType stays at the DataColumn default
            // of string, and the copy below carries that type over.
            List<DataColumn> dList = new List<DataColumn>() {
                new DataColumn{ColumnName="Appointment_Date",Caption="预约日期"},
                new DataColumn{ColumnName="Item_Code",Caption="项目编码"},
                new DataColumn{ColumnName="Item_Name",Caption="项目名称"},
                new DataColumn{ColumnName="Appointment_Count", Caption="预约数量"}           

            };

            foreach (DataColumn item in dList)
            {
                DataColumn col = new DataColumn();
                col.ColumnName = item.ColumnName;
                col.DataType = item.DataType;
                col.Caption = item.Caption;
                dtExport.Columns.Add(col);
            }

            // Every source row must contain all four column names; a missing one makes the indexer
            // throw.
            foreach (DataRow row in _DT.Rows)
            {
                DataRow rowNew = dtExport.NewRow();
                foreach (DataColumn col in dtExport.Columns)
                {
                    rowNew[col.ColumnName] = row[col.ColumnName];
                }
                dtExport.Rows.Add(rowNew);
            }

            List<DataTable> dtList = new List<DataTable>();
            dtList.Add(dtExport);
            ExcelHelper.ExportToExcel_AspNet(dtExport.TableName, dtList, "");
        }
        #endregion

        #region 整合列表与查询

        /// <summary>
        /// 搜索
        /// </summary>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            string statusitem = ddlStatus.SelectedValue;
            string appointdaterule = ddlAppointmentDateRule.SelectedValue;
            string appointDateBegin = txtAppointmentDateBegin.Text.Trim();
            string appointDateEnd = txtAppointmentDateEnd.Text.Trim();

            // The parameter names match what Page_Load reads. With issearch=1, an empty begin date
            // leaves no lower bound instead of defaulting to today.
            string qs = "status=" + statusitem + "&appointment_date_begin=" + appointDateBegin + "&appointment_date_end=" + appointDateEnd + "&appointment_date_rule=" + appointdaterule + "&issearch=1";

            // Passing true ends the current request, so nothing after the redirect runs.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + qs, true);
        }

        protected void ddlStatus_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing the status re-runs the whole search through the same redirect.
            btnSearch_Click(sender, e);
        }

        #endregion

        #region 预约申请状态处理

        /// <summary>
        /// 加载预约申请状态选择框
        /// </summary>
        public void LoadStatusItems()
        {
            // The first item has an empty value and acts as the "any status" choice.
            ddlStatus.Items.Add(new ListItem("预约申请状态", ""));

            Array ar = Enum.GetValues(typeof(PRINENOR.Modules.Membershop.Core.Enums.ServiceAppointment.AppointmentStatus));
            // Every enum value except Canceled is listed. The comparison uses the numeric string
            // forms, and each item's value is the number that Page_Load later reads back as
            // "status".
            foreach (int d in ar)
            {
                if (d.ToString() != PRINENOR.Modules.Membershop.Core.Enums.ServiceAppointment.AppointmentStatus.Canceled.ToString("d"))
                {
                    ListItem li = new ListItem(ServiceAppointmentConverter.AppointmentStatusConverter.Convert_Value_ToText(d.ToString(), false), d.ToString());

                    this.ddlStatus.Items.Add(li);
                }
            }
        }
        #endregion

        protected void ddlOrderBy_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Like the status handler, this only redirects through btnSearch_Click.
            btnSearch_Click(sender, e);
        }

        /// <summary>
        /// Supplies rpMain to the base page wherever it asks for the main repeater.
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return this.rpMain; }
        }
    }
}
