/*
 * Lists a shop's service appointments with paging, search and Excel export, and cancels,
 * reschedules or confirms the selected appointments. On the first request Page_Load builds a SQL
 * filter in the inherited SqlCondition from the query string and then counts the matching rows.
 * Without a search query it shows only appointments from today onward. Paging and row actions
 * arrive through the Act override, which reuses the stored condition, while the search button
 * encodes every criterion into the query string and redirects. Cancelled appointments are always
 * excluded, both from the list and from the status choices.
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
    /// 服务预约列表页
    /// </summary>
    public partial class service_appointment_editlist : BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// 服务预约实体
        /// </summary>
        private Core.Business.Appointment.ServiceAppointment srvAppointment = new Core.Business.Appointment.ServiceAppointment();

        #region 事件

        /// <summary>
        /// 页面加载事件处理
        /// </summary>
		void Page_Load(Object sender, EventArgs e)
		{
            // When SoftLevel reports "1", the page shows only the function-limit note and the
            // response is ended.
            if (PRINENOR.FX.Core.SystemInfo.SoftInfo.SoftLevel == "1")
            {
                ShowSoftFunctionLimitNote(PRINENOR.FX.Core.SystemInfo.SoftInfo.SoftLevelName);
                Response.End();
            }
            if (!Page.IsPostBack)
            {
               

                LoadStatusItems();

                SaveCurrentPageIndex(hfCurrPage);//保存当前页面号

                IfSearch = false;

                // Base filter: the current shop's rows, excluding the Canceled status written as
                // its decimal code.
                SqlCondition = "Shop_Code='" + ShopCode + "' AND " + "Status<>'" + PRINENOR.Modules.Membershop.Core.Enums.ServiceAppointment.AppointmentStatus.Canceled.ToString("d") + "'";

                // Lists appointments with the earliest first.
                OrderBy = "Appointment_Date ASC";

                // A visit without issearch fills the start box with today's date and limits the
                // list to appointments on or after it. InvariantCulture keeps the yyyy-MM-dd text
                // the same whatever the server culture is.
                if (Request.QueryString["issearch"] == null)
                {
                    txtAppointmentDateBegin.Text = DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    SqlCondition += " AND Appointment_Date>='" + txtAppointmentDateBegin.Text + "'";

                    IfSearch = true;
                }
                else
                {
                    // -1 means no status was given; any other code is appended as a numeric
                    // equality test.
                    int statusitem_val = context.GetIntFromQueryString("status");
                    if (statusitem_val != -1)
                    {
                        SqlCondition += " AND Status=" + statusitem_val;
                        IfSearch = true;
                        try
                        {
                            ddlStatus.ClearSelection();
                            // If no item has this value, the null lookup throws and is swallowed,
                            // so the list simply shows no selection.
                            ddlStatus.Items.FindByValue(statusitem_val.ToString()).Selected = true;
                        }
                        catch { }
                    }



                    string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                    string searchfield = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                    // A keyword filter is added only when both the keyword and the field code are
                    // present.
                    if ((!String.IsNullOrEmpty(keywords)) && !String.IsNullOrEmpty(searchfield))
                    {
                        SqlCondition += " AND";
                        this.txtKeyWords.Text = keywords;
                        string searchfield_sql = "";
                        if (!String.IsNullOrEmpty(searchfield))
                        {
                            // Codes 1 to 5 map to fixed column names. Any other code throws, and
                            // that exception escapes Page_Load.
                            if (searchfield == "1")
                            {
                                searchfield_sql = "[Name]";//姓名
                            }
                            else if (searchfield == "2")
                            {
                                searchfield_sql = "CardNo";//卡号
                            }
                            else if (searchfield == "3")
                            {
                                searchfield_sql = "MobileNo";//手机
                            }
                            else if (searchfield == "4")
                            {
                                searchfield_sql = "Item_Name";//服务名称
                            }
                            else if (searchfield == "5")
                            {
                                searchfield_sql = "Shop_Name";//门店名称
                            }
                            else
                            {
                                throw new Exception("未知的searchField:" + searchfield_sql);
                            }
                        }
                        // SqlCondition now ends in a bare column, for example " AND [Name]", and
                        // the comparison is appended next.
                        this.SqlCondition += " " + searchfield_sql;

                        // Single quotes are doubled so the keyword stays inside its SQL literal;
                        // for example, O'Neil becomes O''Neil.
                        string keywords_literal = keywords.Replace("'", "''");
                        string searchtype = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                        // searchtype "1" gives a contains match and "2" an exact match; when
                        // searchtype is absent, a contains match is used.
                        if (!String.IsNullOrEmpty(searchtype))
                        {
                            if (searchtype == "1")
                            {
                                SqlCondition += " LIKE '%" + keywords_literal + "%'";
                            }
                            else if (searchtype == "2")
                            {
                                SqlCondition += " ='" + keywords_literal + "'";
                            }

                        }
                        else
                        {
                            SqlCondition += " LIKE '%" + keywords_literal + "%'";
                        }

                        try
                        {
                            ddlSearchField.ClearSelection();
                            // Restores the field selection so the form matches the filter that was
                            // applied.
                            ddlSearchField.Items.FindByValue(searchfield).Selected = true;
                        }
                        catch { }

                        IfSearch = true;
                    }

                    string beginDate = Request.QueryString["begindate"];
                    // The start date is inclusive and compared against Order_Date as the text that
                    // was given.
                    if (!String.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                    {
                        SqlCondition += " AND Order_Date>='" + beginDate + "'";
                        this.txtBeginDate.Text = beginDate;

                        IfSearch = true;
                    }

                    string endDate = Request.QueryString["enddate"];
                    if (!String.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                    {
                        // The end date is made exclusive by moving it one day forward, so a given
                        // day D becomes Order_Date < D+1 and the whole of day D is included.
                        DateTime dtOrderEnd = DateTime.Parse(endDate);
                        DateTime dtOrderEndNext = dtOrderEnd.AddDays(1);
                        string orderDate_end = dtOrderEndNext.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

                        SqlCondition += " AND Order_Date<'" + orderDate_end + "'";
                        this.txtEndDate.Text = endDate;

                        IfSearch = true;
                    }

                    // The date rule only restores its dropdown; it does not change the SQL
                    // condition.
                    string date_rule = ((BaseRoot)this).context.GetStringFromQueryString("daterule");
                    if (!String.IsNullOrEmpty(date_rule))
                    {
                        try
                        {
                            ddlDateRule.ClearSelection();
                            ddlDateRule.Items.FindByValue(date_rule).Selected = true;
                        }
                        catch { }
                    }

                    string appointDateBegin = Request.QueryString["appointment_date_begin"];
                    if (!String.IsNullOrEmpty(appointDateBegin) && DataValidator.IsDateTime(appointDateBegin))
                    {
                        // The appointment start bound is inclusive and also replaces the today
                        // default in the box.
                        SqlCondition += " AND Appointment_Date>='" + appointDateBegin + "'";
                        this.txtAppointmentDateBegin.Text = appointDateBegin;

                        IfSearch = true;
                    }

                    string appointDateEnd = Request.QueryString["appointment_date_end"];
                    if (!String.IsNullOrEmpty(appointDateEnd) && DataValidator.IsDateTime(appointDateEnd))
                    {
                        // Like the order end date, the day is moved forward and compared with "<"
                        // so the whole end day is included.
                        DateTime dtEnd = DateTime.Parse(appointDateEnd);
                        string endDate_end = dtEnd.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

                        SqlCondition += " AND Appointment_Date<'" + endDate_end + "'";
                        this.txtAppointmentDateEnd.Text = appointDateEnd;

                        IfSearch = true;
                    }
                    
                    // The rule marks the request as a search and restores its dropdown, but adds
                    // no condition.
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
                // The total is counted once for the final condition, after all filters have been
                // appended.
                RdCnt = this.srvAppointment.GetDataListCnt(SqlCondition);
            }
		}

        /// <summary>
        /// 加载主数据
        /// </summary>
        private bool LoadMainData(int currPage)
        {
            try
            {
                string defaultOrderBy = OrderBy;
                // The stored sort order is used exactly as it is; errors become a message in
                // result and a false return.
                DataTable dt = srvAppointment.GetDataList(currPage, PageSize, SqlCondition, defaultOrderBy);

                this.BindDataAndPager(currPage, dt);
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
            // PageTo renders one page of the repeater into result. CompletePageTo counts the rows
            // again first, because an action may have changed the total.
            if (actName == "PageTo" || actName == "CompletePageTo")
            {

                if (actName == "CompletePageTo")
                {
                    RdCnt = this.srvAppointment.GetDataListCnt(SqlCondition);
                }
                if (!LoadMainData(int.Parse(pageIndex)))
                {
                    return;
                }

                result = (new PRINENOR.Utils.Control()).RenderControl(rpMain);
                return;
            }

            // The second segment has a different meaning for each action: the reason for CX, the
            // new date for AppointmentChange, and nothing for Confirm. It must be present or
            // indexing throws.
            string param_status = customArg.Split('$')[1];

            // The first segment holds the comma-separated appointment IDs.
            string param = customArg.Split('$')[0];

            if (param.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }

            //ID序列
            string[] ids = param.Split(',');

            //作废
            if (actName == "CX")
            {
                // Each ID is cancelled separately with the current employee, the Operator type
                // code, the filtered reason and the current time, so one bad ID does not block the
                // others.
                string reason = SecurityHelper.FiltrateSqlInjectionCharacters(param_status);
                int success = 0;
                int failure = 0;
                foreach (string id in ids)
                {
                    try
                    {
                        string resultMsg = null;
                        if (!srvAppointment.Cancel(Int32.Parse(id), EmployeeID, EmployeeName, PRINENOR.BizComponents.CommonEntities.Enums.BasicData.OperatorType.Operator.ToString("d"), reason, DateTime.Now, out resultMsg))
                        {
                            failure++;
                        }
                        else
                        {
                            success++;
                        }
                    }
                    catch (Exception)
                    {
                        failure++;
                    }
                }

                // The summary counts every selected ID, counting parse errors and exceptions as
                // failures.
                this.result = "操作完毕！共选中 " + ids.Length + " 条记录，更新成功 " + success.ToString() + " 条，失败 " + failure.ToString() + " 条！";

            }
            else if (actName == "AppointmentChange")
            {
                string appointmentDate = param_status;
                // The placeholder date is replaced by the parse below; a parse failure returns
                // before any row is changed.
                DateTime dt = new DateTime(1900, 1, 1);
                try
                {
                    // DateTime.Parse uses the server's current culture to read the date text.
                    dt = DateTime.Parse(appointmentDate);
                }
                catch
                {
                    this.result = "预约日期的格式错误！";
                    return;
                }

                int success = 0;
                int failure = 0;
                foreach (string id in ids)
                {
                    try
                    {
                        // The same date is applied to every selected appointment, and each one is
                        // counted on its own.
                        if (!srvAppointment.UpdateAppointmentDate(Int32.Parse(id), dt))
                        {
                            failure++;
                        }
                        else
                        {
                            success++;
                        }
                    }
                    catch (Exception)
                    {
                        failure++;
                    }
                }

                this.result = "操作完毕！共选中 " + ids.Length + " 条记录，更新成功 " + success.ToString() + " 条，失败 " + failure.ToString() + " 条！";

            }
            else if (actName == "Confirm")
            {
                int success = 0;
                int failure = 0;
                foreach (string id in ids)
                {
                    try
                    {
                        // Confirmation records the current employee as the confirming operator.
                        if (!srvAppointment.Confirm(Int32.Parse(id), EmployeeID, EmployeeName))
                        {
                            failure++;
                        }
                        else
                        {
                            success++;
                        }
                    }
                    catch (Exception)
                    {
                        failure++;
                    }
                }

                this.result = "操作完毕！共选中 " + ids.Length + " 条记录，更新成功 " + success.ToString() + " 条，失败 " + failure.ToString() + " 条！";

            }

        }


        /// <summary>
        /// 导出Excel
        /// </summary>
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            string defaultOrderBy = OrderBy;
            // Uses the overload without page arguments, so the export covers every row that
            // matches the current filter and sort.
            DataTable _DT = srvAppointment.GetDataList(SqlCondition, defaultOrderBy);
            DataTable dtExport = new DataTable();
            dtExport.TableName = "预约申请记录";

            // These template columns set only names and captions, so their DataType stays at the
            // DataColumn default of string.
            List<DataColumn> dList = new List<DataColumn>() {
                new DataColumn{ColumnName="Appointment_Date",Caption="预约服务日期"},
                new DataColumn{ColumnName="Item_Name",Caption="预约项目"},
                new DataColumn{ColumnName="Customer_Remark", Caption="预约备注"},            
                new DataColumn{ColumnName="MemberID",Caption="会员ID"},
                new DataColumn{ColumnName="Member_Name", Caption="会员姓名"},
                new DataColumn{ColumnName="MobileNo",Caption="手机号"},
                new DataColumn{ColumnName="Order_Date",Caption="预约申请提交时间"},
                new DataColumn{ColumnName="Status",Caption="申请状态"},
                new DataColumn{ColumnName="Confirm_Operator_Name",Caption="确认人"}
            };

            // New columns are created because the template objects are only used as a list of
            // names and captions.
            foreach (DataColumn item in dList)
            {
                DataColumn col = new DataColumn();
                col.ColumnName = item.ColumnName;
                col.DataType = item.DataType;
                col.Caption = item.Caption;             
                dtExport.Columns.Add(col);
            }
            foreach (DataRow row in _DT.Rows)
            {
                DataRow rowNew = dtExport.NewRow();
                foreach (DataColumn col in dtExport.Columns)
                {
                    // Every export column must exist in the source table, or the row indexer
                    // throws.
                    rowNew[col.ColumnName] = row[col.ColumnName];
                    if (col.ColumnName == "Status")
                    {
                        // The numeric status code is replaced by its display text in the export.
                        rowNew[col.ColumnName] = ServiceAppointmentConverter.AppointmentStatusConverter.Convert_Value_ToText(row[col.ColumnName].ToString(), false);
                    }
                }              
                dtExport.Rows.Add(rowNew);
             
            }

            List<DataTable> dtList = new List<DataTable>();
            dtList.Add(dtExport);
            // The export table is passed in a one-item list, with its table name as the first
            // argument.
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
            string keywords = txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : txtKeyWords.Text.Trim();
            string searchfield = ddlSearchField.SelectedValue;
            // Search type is always "1", a contains match.
            string searchtype = "1";
            string daterule = ddlDateRule.SelectedValue;
            string begindate = txtBeginDate.Text.Trim();
            string enddate = txtEndDate.Text.Trim();

            string apdaterule = ddlAppointmentDateRule.SelectedValue;
            string appointDateBegin = txtAppointmentDateBegin.Text.Trim();
            string appointDateEnd = txtAppointmentDateEnd.Text.Trim();
            

            // All criteria travel in the query string, so after the redirect Page_Load rebuilds
            // the whole filter; issearch=1 stops the today default from being applied.
            string qs = "status=" + statusitem + "&keywords=" + Server.UrlEncode(keywords) + "&searchfield=" + searchfield + "&seachtype=" + searchtype + "&begindate=" + begindate + "&enddate=" + enddate + "&daterule=" + daterule + "&appointment_date_begin=" + appointDateBegin + "&appointment_date_end=" + appointDateEnd + "&appointment_date_rule=" + apdaterule + "&issearch=1";

            // Any page size in the current URL is carried over to the redirected request.
            if (!String.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                qs = qs + "&pagesize=" + Request.QueryString["pagesize"];
            }

            // Passing true ends the current request after the redirect.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + qs, true);
        }

        protected void ddlStatus_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing the status dropdown runs the same search as the button.
            btnSearch_Click(sender, e);
        }

        #endregion

        #region 预约申请状态处理

        /// <summary>
        /// 加载预约申请状态选择框
        /// </summary>
        public void LoadStatusItems()
        {
            // The empty-valued first item serves as the caption.
            ddlStatus.Items.Add(new ListItem("申请状态", ""));
            Array ar = Enum.GetValues(typeof(PRINENOR.Modules.Membershop.Core.Enums.ServiceAppointment.AppointmentStatus));
            foreach (int d in ar)
            {
                // Canceled is left out of the choices, to match the base filter that hides
                // cancelled rows.
                if (d.ToString() != PRINENOR.Modules.Membershop.Core.Enums.ServiceAppointment.AppointmentStatus.Canceled.ToString("d"))
                {
                    ListItem li = new ListItem(ServiceAppointmentConverter.AppointmentStatusConverter.Convert_Value_ToText(d.ToString(), false), d.ToString());

                    this.ddlStatus.Items.Add(li);
                }
            }
        }
        #endregion

        /// <summary>
        /// 输出作废Icon
        /// </summary>
        protected string ShowCXIcon(string key, string bizNo, string status)
        {
            // Cancelled rows get no cancel icon; every other row gets a link that calls the
            // client-side scx function with the row key.
            if (status == PRINENOR.Modules.Membershop.Core.Enums.ServiceAppointment.AppointmentStatus.Canceled.ToString("d"))
            {
                return "";
            }

            return "<a href=\"#\" onclick=\"javascript:scx('" + key + "');\"><img src=\"/admin/icons/undo.png\" alt=\"作废\"/></a>";
        }

        /// <summary>
        /// Hands the repeater to the base class, which binds the data and pager to it.
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return this.rpMain; }
        }
    }
}
